/*
 * Holds a scanned device's address, name and status, all as strings.
 */
namespace WelnoTec.Model
{
    public class ScannedDevices
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
    }
}
