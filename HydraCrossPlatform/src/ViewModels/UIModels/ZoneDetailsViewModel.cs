/*
 * Wraps a zone for the pattern and programmable zone screens. It adds bindable display state on
 * top of the ZoneDetailsModel base: names, the delay as a number and as text, two device lists,
 * counts, and the flags and label colours for choosing programmable zone types. A Pluto zone comes
 * in through the ZoneModel constructor and stays reachable as ZoneDetailsPlutoModel. Every setter
 * stores its value and raises PropertyChanged under its own name, even when the value is
 * unchanged. No setter updates any other property, so callers must keep paired values in step.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Zone details view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.ZoneDetailsModel" />
    public class ZoneDetailsViewModel : ZoneDetailsModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneDetailsViewModel"/> class.
        /// </summary>
        public ZoneDetailsViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneDetailsViewModel"/> class for a Pluto
        /// zone.
        /// </summary>
        /// <param name="zone">The zone.</param>
        public ZoneDetailsViewModel(ZoneModel zone)
        {
            // Goes through the property, so PropertyChanged fires, though nothing can be
            // subscribed yet; names, counts, lists and flags keep their defaults until the caller
            // sets them.
            this.ZoneDetailsPlutoModel = zone;
        }

        #region Public Properties

        #region Private Fields
        /// <summary>
        /// The short and full names are stored separately; setting one never derives or changes the
        /// other.
        /// </summary>
        private string zoneName;
        private string zoneFullName;
        /// <summary>
        /// The delay as a number and its display text are independent fields; setting
        /// PatternZoneDelayTime leaves PatternZoneDelayTimeStr as it was, so both must be set to
        /// keep the shown delay right.
        /// </summary>
        private int patternZoneDelayTime;
        /// <summary>
        /// Starts empty, not null, so the delay text is blank before any delay is assigned.
        /// </summary>
        private string patternZoneDelayTimeStr = string.Empty;
        /// <summary>
        /// Not derived from the delay time; it keeps whatever the caller last set, even when the
        /// delay is zero.
        /// </summary>
        private bool isDelayedVisible;
        /// <summary>
        /// The two lists are separate instances, so adding a device to ListOfDevicesViewModel never
        /// adds it to ListOfAllDevicesViewModel.
        /// </summary>
        private ObservableCollection<DeviceDetailsViewModel> listOfDevices;
        private ObservableCollection<DeviceDetailsViewModel> listOfAllDevices;
        /// <summary>
        /// DeviceCountText and DeviceCount are separate, and neither follows the size of the device
        /// lists; callers recount and set them.
        /// </summary>
        private string deviceCountText;
        private int deviceCount;
        #endregion

        public string ZoneName
        {
            get
            {
                return this.zoneName;
            }
            set
            {
                this.zoneName = value;
                this.OnPropertyChanged("ZoneName");
            }
        }

        public string ZoneFullName
        {
            get
            {
                return this.zoneFullName;
            }
            set
            {
                this.zoneFullName = value;
                this.OnPropertyChanged("ZoneFullName");
            }
        }

        public int PatternZoneDelayTime
        {
            get
            {
                return this.patternZoneDelayTime;
            }
            set
            {

                // No range check: zero, negative or very large values are stored as given.
                this.patternZoneDelayTime = value;

                this.OnPropertyChanged("PatternZoneDelayTime");
            }
        }

        public string PatternZoneDelayTimeStr
        {
            get
            {
                return this.patternZoneDelayTimeStr;
            }
            set
            {

                this.patternZoneDelayTimeStr = value;

                this.OnPropertyChanged("PatternZoneDelayTimeStr");
            }
        }

        public bool IsDelayedVisible
        {
            get
            {
                return this.isDelayedVisible;
            }
            set
            {
                this.isDelayedVisible = value;
                this.OnPropertyChanged("IsDelayedVisible");
            }
        }

        /// <summary>
        /// Reads and writes patternMode, a field declared in the ZoneDetailsModel base, so this
        /// property and the base model share one stored value.
        /// </summary>
        public PatternMode SelectedPatternMode
        {
            get
            {
                return this.patternMode;
            }

            set
            {
                this.patternMode = value;
                this.OnPropertyChanged("SelectedPatternMode");
            }
        }

        public ObservableCollection<DeviceDetailsViewModel> ListOfDevicesViewModel
        {
            get
            {
                // Created on first read, so the getter never returns null; if null is assigned,
                // the next read swaps in a fresh empty collection without raising PropertyChanged
                // for it.
                if (this.listOfDevices == null)
                {
                    this.listOfDevices = new ObservableCollection<DeviceDetailsViewModel>();
                }

                return this.listOfDevices;
            }

            set
            {
                this.listOfDevices = value;
                this.OnPropertyChanged("ListOfDevicesViewModel");
            }
        }

        public ObservableCollection<DeviceDetailsViewModel> ListOfAllDevicesViewModel
        {
            get
            {
                // Same lazy creation as ListOfDevicesViewModel, with the same silent replacement
                // after null is assigned.
                if (this.listOfAllDevices == null)
                {
                    this.listOfAllDevices = new ObservableCollection<DeviceDetailsViewModel>();
                }

                return this.listOfAllDevices;
            }

            set
            {
                this.listOfAllDevices = value;
                this.OnPropertyChanged("ListOfAllDevicesViewModel");
            }
        }

        public string DeviceCountText
        {
            get
            {
                return this.deviceCountText;
            }

            set
            {
                this.deviceCountText = value;
                this.OnPropertyChanged("DeviceCountText");
            }
        }
        public int DeviceCount
        {
            get
            {
                return this.deviceCount;
            }

            set
            {
                this.deviceCount = value;
                this.OnPropertyChanged("DeviceCount");
            }
        }

        #region Programmable zone selection

        /// <summary>
        /// The Pluto zone this row shows on the programmable zone screens.
        /// </summary>
        private ZoneModel zoneDetailsPlutoModel;
        /// <summary>
        /// Null for a zone built with the parameterless constructor, since only the ZoneModel
        /// constructor assigns it.
        /// </summary>
        public ZoneModel ZoneDetailsPlutoModel
        {
            get { return this.zoneDetailsPlutoModel; }
            set
            {
                this.zoneDetailsPlutoModel = value;
                this.OnPropertyChanged("ZoneDetailsPlutoModel");
            }
        }

        /// <summary>
        /// Which programmable zone types (on, off, pulse, delay, coincidence, coincidence x3) can be
        /// picked for this zone and which are picked.
        /// </summary>
        private bool isZoneSelected;
        /// <summary>
        /// The setter does not check IsZoneSelectedEnabled, so the view or caller must avoid
        /// selecting a zone whose selection is disabled.
        /// </summary>
        public bool IsZoneSelected
        {
            get { return this.isZoneSelected; }
            set
            {
                this.isZoneSelected = value;
                this.OnPropertyChanged("IsZoneSelected");
            }
        }

        private bool isZoneSelectedEnabled;
        /// <summary>
        /// Gates the zone's own selection, apart from the per-type flags below; setting it false
        /// leaves IsZoneSelected unchanged.
        /// </summary>
        public bool IsZoneSelectedEnabled
        {
            get { return this.isZoneSelectedEnabled; }
            set
            {
                this.isZoneSelectedEnabled = value;
                this.OnPropertyChanged("IsZoneSelectedEnabled");
            }
        }

        private bool isZoneONSelectedEnabled;
        /// <summary>
        /// There is one enabled flag per type (ON, Off, Pulse, Delay, Coinc and Coincx3), six in
        /// all; each stands alone, and none clears another when set.
        /// </summary>
        public bool IsZoneONSelectedEnabled
        {
            get { return this.isZoneONSelectedEnabled; }
            set
            {
                this.isZoneONSelectedEnabled = value;
                this.OnPropertyChanged("IsZoneONSelectedEnabled");
            }
        }

        private bool isZoneOffSelectedEnabled;
        public bool IsZoneOffSelectedEnabled
        {
            get { return this.isZoneOffSelectedEnabled; }
            set
            {
                this.isZoneOffSelectedEnabled = value;
                this.OnPropertyChanged("IsZoneOffSelectedEnabled");
            }
        }

        private bool isZonePulseSelectedEnabled;
        public bool IsZonePulseSelectedEnabled
        {
            get { return this.isZonePulseSelectedEnabled; }
            set
            {
                this.isZonePulseSelectedEnabled = value;
                this.OnPropertyChanged("IsZonePulseSelectedEnabled");
            }
        }

        private bool isZoneDelaySelectedEnabled;
        public bool IsZoneDelaySelectedEnabled
        {
            get { return this.isZoneDelaySelectedEnabled; }
            set
            {
                this.isZoneDelaySelectedEnabled = value;
                this.OnPropertyChanged("IsZoneDelaySelectedEnabled");
            }
        }

        private bool isZoneCoincSelectedEnabled;
        public bool IsZoneCoincSelectedEnabled
        {
            get { return this.isZoneCoincSelectedEnabled; }
            set
            {
                this.isZoneCoincSelectedEnabled = value;
                this.OnPropertyChanged("IsZoneCoincSelectedEnabled");
            }
        }

        private bool isZoneCoincx3SelectedEnabled;
        public bool IsZoneCoincx3SelectedEnabled
        {
            get { return this.isZoneCoincx3SelectedEnabled; }
            set
            {
                this.isZoneCoincx3SelectedEnabled = value;
                this.OnPropertyChanged("IsZoneCoincx3SelectedEnabled");
            }
        }

        private bool isZonePulseSelectionAvailable;
        /// <summary>
        /// Availability is tracked only for pulse and coincidence; setting it does not change
        /// IsZonePulseSelectedEnabled or IsZoneCoincSelectedEnabled, which callers set on their
        /// own.
        /// </summary>
        public bool IsZonePulseSelectionAvailable
        {
            get { return this.isZonePulseSelectionAvailable; }
            set
            {
                this.isZonePulseSelectionAvailable = value;
                this.OnPropertyChanged("IsZonePulseSelectionAvailable");
            }
        }

        private bool isZoneCoincSelectionAvailable;
        public bool IsZoneCoincSelectionAvailable
        {
            get { return this.isZoneCoincSelectionAvailable; }
            set
            {
                this.isZoneCoincSelectionAvailable = value;
                this.OnPropertyChanged("IsZoneCoincSelectionAvailable");
            }
        }

        /// <summary>
        /// Text colours of the on, pulse, delay, coincidence and coincidence x3 labels.
        /// </summary>
        private string textColor01;
        /// <summary>
        /// Colours are plain strings with no check here, so whatever text is assigned reaches the
        /// binding unchanged; there is no colour property for the off type.
        /// </summary>
        public string TextColor01
        {
            get { return this.textColor01; }
            set
            {
                this.textColor01 = value;
                this.OnPropertyChanged("TextColor01");
            }
        }

        private string textColor02;
        public string TextColor02
        {
            get { return this.textColor02; }
            set
            {
                this.textColor02 = value;
                this.OnPropertyChanged("TextColor02");
            }
        }

        private string textColor03;
        public string TextColor03
        {
            get { return this.textColor03; }
            set
            {
                this.textColor03 = value;
                this.OnPropertyChanged("TextColor03");
            }
        }

        private string textColor04;
        public string TextColor04
        {
            get { return this.textColor04; }
            set
            {
                this.textColor04 = value;
                this.OnPropertyChanged("TextColor04");
            }
        }

        private string textColor05;
        public string TextColor05
        {
            get { return this.textColor05; }
            set
            {
                this.textColor05 = value;
                this.OnPropertyChanged("TextColor05");
            }
        }

        #endregion
        #endregion Public Properties

        #region INPC Pattern
        /// <summary>
        /// INotifyPropertyChanged Members
        /// </summary>
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // With no subscribers the null-conditional call does nothing, so setters can run
            // before any view binds; the name each setter passes overrides CallerMemberName.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
