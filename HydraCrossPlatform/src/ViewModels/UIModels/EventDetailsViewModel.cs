/*
 * Holds one event's display fields for a bound list row: name, image, date, time, category, and
 * the device or zone it came from. Each setter stores the value and raises PropertyChanged under
 * that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Display properties of an event in UI
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class EventDetailsViewModel : INotifyPropertyChanged
    {
        #region Private Fields
        private string eventName;
        private string  eventImage;
        private string eventDate;
        private string eventTime;
        /// <summary>
        /// Starts as an empty string, while the other text fields stay null until they are set.
        /// </summary>
        private string eventFromDeviceZone = string.Empty;
        private EventCategory eventCategory;
        #endregion

        #region Public Properties
        public string EventName
        {
            get
            {
                return eventName;
            }
            set
            {
                // The change is raised even when the new value equals the old one, so every
                // assignment refreshes the bindings.
                this.eventName = value;
                OnPropertyChanged("EventName");
            }
        }

        public string EventImage
        {
            get
            {
                return eventImage;
            }
            set
            {
                this.eventImage = value;
                OnPropertyChanged("EventImage");
            }
        }

        /// <summary>
        /// Date and time are kept as text that is already formatted; nothing here parses, checks or
        /// reformats them.
        /// </summary>
        public string EventDate
        {
            get
            {
                return eventDate;
            }
            set
            {
                this.eventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        public string EventTime
        {
            get
            {
                return eventTime;
            }
            set
            {
                this.eventTime = value;
                OnPropertyChanged("EventTime");
            }
        }

        public EventCategory EventCategory
        {
            get
            {
                return eventCategory;
            }
            set
            {
                this.eventCategory = value;
                OnPropertyChanged("EventCategory");
            }
        }

        public string EventFromDeviceZone
        {
            get
            {
                return this.eventFromDeviceZone;
            }

            set
            {
                this.eventFromDeviceZone = value;
                this.OnPropertyChanged("EventFromDeviceZone");
            }
        }
        #endregion

        #region INPC RElated Methods
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Each setter passes its name explicitly, which overrides CallerMemberName; a mistyped
        /// name would leave that binding stale.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
