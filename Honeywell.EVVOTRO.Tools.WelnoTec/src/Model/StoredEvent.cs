/*
 * Holds one stored event as a date string and a description, both kept exactly as passed in.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class StoredEvent
    {
        public StoredEvent(string dt, string desc)
        {
            evtDate = dt;
            description = desc;
        }

        public string evtDate { get; set; }

        public string description { get; set; }
    }
}
