/*
 * Holds one event as a date string and a description, both taken unchanged from the constructor.
 */
namespace WelnoTec.Model
{
    public class StoredEvent
    {
        public StoredEvent(string dt, string desc)
        {
            this.evtDate = dt;
            this.description = desc;
        }

        public string evtDate { get; set; }

        public string description { get; set; }

    }
}
