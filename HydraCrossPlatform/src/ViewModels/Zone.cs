/*
 * Holds one zone's address, description, image and selection state for data binding. Each setter
 * raises a change notification, and setting the selection also broadcasts a message.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class Zone : ViewModelBase
    {
        /// <summary>
        /// Text fields start empty rather than null, so bound labels show nothing until they are
        /// set.
        /// </summary>
        string description = string.Empty;
        int address;
        string imageUrl = string.Empty;
        bool isSelected;

        public int Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                RaisePropertyChanged(() => Address);
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // The message goes out on every set, whether true, false or unchanged, with this
                // zone as sender. Subscribers must read IsSelected themselves to tell selection
                // from deselection.
                MessagingCenter.Send(this, "ZoneSelected");
            }
        }

        public string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

    }
}
