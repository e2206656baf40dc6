/*
 * Binding view model for one zone. It extends ZoneModel with display text, a device count,
 * detector and module collections, and a set of selection and enable flags. Every setter stores
 * its value and raises PropertyChanged for that property only, even when the value is unchanged;
 * unlike the loop view model, no setter here updates another property. The collections are created
 * on first read, so the getters never hand bindings a null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class PlutoZoneDetailsViewModel : ZoneModel, INotifyPropertyChanged
    {
        private string zoneName;
        private string zoneFullName;
        private bool isZoneSelected;
        /// <summary>
        /// IsZoneSelectedEnabled starts true, while IsZoneSelected and the other enable flags start
        /// false.
        /// </summary>
        private bool isZoneSelectedEnabled = true;
        private bool isZoneONSelectedEnabled;
        private bool isZonePulseSelectedEnabled;
        private bool isZoneDelaySelectedEnabled;
        private bool isZoneCoincSelectedEnabled;
        private bool isZoneCoincx3SelectedEnabled;
        ObservableCollection<DetectorDetailsViewModel> listOfDetectors;
        ObservableCollection<ModulesDetailsViewModel> listOfModules;
        /// <summary>
        /// The count text and the numeric count are separate fields; setting DeviceCount does not
        /// rebuild DeviceCountText.
        /// </summary>
        private string deviceCountText;
        private int deviceCount;

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name, or with the calling member's name when none
        /// is passed; with no subscribers, nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets or sets the name of the detail view list.
        /// </summary>
        /// <value>The name of the detail view list.</value>
        public string ZoneName
        {
            get => zoneName;
            set
            {
                // ZoneName and ZoneFullName are independent; setting one leaves the other as it
                // was.
                zoneName = value;
                OnPropertyChanged(nameof(ZoneName));
            }
        }
        public string ZoneFullName
        {
            get => zoneFullName;
            set
            {
                zoneFullName = value;
                OnPropertyChanged(nameof(ZoneFullName));
            }
        }

        /// <summary>
        /// Gets or sets the detectors in the Zone.
        /// </summary>
        /// <value>The detectors.</value>
        public ObservableCollection<DetectorDetailsViewModel> Detectors
        {
            get
            {
                // The first read creates an empty collection without a change notification, so
                // items can be added through the getter straight away.
                if (listOfDetectors == null)
                {
                    listOfDetectors = new ObservableCollection<DetectorDetailsViewModel>();
                }
                return listOfDetectors;
            }
            set
            {
                // Replacing the collection raises Detectors. Assigning null is allowed, and the
                // next read then returns a new empty collection.
                listOfDetectors = value;
                OnPropertyChanged(nameof(Detectors));
            }
        }

        /// <summary>
		/// Gets or sets the Modules in the Zone.
		/// </summary>
		/// <value>The modules.</value>
		public ObservableCollection<ModulesDetailsViewModel> Modules
        {
            get
            {
                // Uses the same lazy creation as Detectors, kept in its own field.
                if (listOfModules == null)
                {
                    listOfModules = new ObservableCollection<ModulesDetailsViewModel>();
                }
                return listOfModules;
            }
            set
            {
                listOfModules = value;
                OnPropertyChanged(nameof(Modules));
            }
        }

        /// <summary>
        /// Gets or sets the device count text.
        /// </summary>
        /// <value>The device count text.</value>
        public string DeviceCountText
        {
            get => deviceCountText;
            set
            {
                deviceCountText = value;
                OnPropertyChanged(nameof(DeviceCountText));
            }
        }

        /// <summary>
        /// Gets or sets the device count.
        /// </summary>
        /// <value>The device count.</value>
        public int DeviceCount
        {
            get => deviceCount;
            set
            {
                // Not tied to the sizes of Detectors or Modules; the value is whatever was last
                // assigned.
                deviceCount = value;
                OnPropertyChanged(nameof(DeviceCount));
            }
        }

        public bool IsZoneSelected
        {
            get => isZoneSelected;
            set
            {
                // Setting IsZoneSelected does not consult IsZoneSelectedEnabled or any other flag.
                isZoneSelected = value;
                OnPropertyChanged(nameof(IsZoneSelected));
            }
        }
        
        public bool IsZoneSelectedEnabled
        {
            get => isZoneSelectedEnabled;
            set
            {
                // Changing this flag does not clear IsZoneSelected.
                isZoneSelectedEnabled = value;
                OnPropertyChanged(nameof(IsZoneSelectedEnabled));
            }
        }

        public bool IsZoneONSelectedEnabled
        {
            get => isZoneONSelectedEnabled;
            set
            {
                // This flag and the four enable flags that follow are independent booleans;
                // enabling one does not disable any other.
                isZoneONSelectedEnabled = value;
                OnPropertyChanged(nameof(IsZoneONSelectedEnabled));
            }
        }
        
        public bool IsZonePulseSelectedEnabled
        {
            get => isZonePulseSelectedEnabled;
            set
            {
                isZonePulseSelectedEnabled = value;
                OnPropertyChanged(nameof(IsZonePulseSelectedEnabled));
            }
        }

        public bool IsZoneDelaySelectedEnabled
        {
            get => isZoneDelaySelectedEnabled;
            set
            {
                isZoneDelaySelectedEnabled = value;
                OnPropertyChanged(nameof(IsZoneDelaySelectedEnabled));
            }
        }

        public bool IsZoneCoincSelectedEnabled
        {
            get => isZoneCoincSelectedEnabled;
            set
            {
                isZoneCoincSelectedEnabled = value;
                OnPropertyChanged(nameof(IsZoneCoincSelectedEnabled));
            }
        }

        public bool IsZoneCoincx3SelectedEnabled
        {
            get => isZoneCoincx3SelectedEnabled;
            set
            {
                // Like the other flags below IsZoneSelectedEnabled, it starts false and its
                // private field changes only through this setter.
                isZoneCoincx3SelectedEnabled = value;
                OnPropertyChanged(nameof(IsZoneCoincx3SelectedEnabled));
            }
        }
    }
}
