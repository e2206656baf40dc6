/*
 * Plain holder for three text values: address, name and status.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class ScannedDevices
    {

        public string Address { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }

    }
}
