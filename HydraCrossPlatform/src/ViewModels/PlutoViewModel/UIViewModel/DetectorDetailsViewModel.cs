/*
 * Wraps one detector model for data binding and raises a change notification from every property
 * setter. Setting BaseType writes the device type into the model, then ChangeImage picks an image
 * file and a localized type name. LabelText reads and writes through DeviceDescription.
 * DeviceDescription reads and writes the model's Description and chooses LabelColor. BaseType and
 * the description properties read DeviceModel directly, so a non-null model must be in place
 * before they are used.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class DetectorDetailsViewModel : INotifyPropertyChanged
    {
        #region Propertyies

        public DetectorsModel DeviceModel {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                OnPropertyChanged("DeviceModel");
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes the model's DeviceTypeId. The setter runs
        /// ChangeImage first, so DeviceImage and MDeviceType notifications are raised before the
        /// BaseType notification.
        /// </summary>
        public DeviceType BaseType {
            get
            {
                return DeviceModel.DeviceTypeId;
            }
            set
            {
                DeviceModel.DeviceTypeId = value;
                ChangeImage(value);
                OnPropertyChanged("BaseType");
            }
        }

        public int DeviceCount
        {
            get { return deviceCount; }
            set
            {
                deviceCount = value;
                OnPropertyChanged("DeviceCount");
            }
        }

        public bool IsDeviceSelected
        {
            get { return isDeviceSelected; }
            set
            {
                isDeviceSelected = value;
                OnPropertyChanged("IsDeviceSelected");
            }
        }

        public bool IsEditLabelVisible
        {
            get { return isEditLabelVisible; }
            set
            {
                isEditLabelVisible = value;
                OnPropertyChanged("IsEditLabelVisible");
            }
        }

        public int DeviceIndex
        {
            get { return deviceIndex; }
            set
            {
                deviceIndex = value;
                OnPropertyChanged("DeviceIndex");
            }
        }

        public string DeviceImage
        {
            get { return deviceImage; }
            set
            {
                deviceImage = value;
                OnPropertyChanged("DeviceImage");
            }
        }

        public string Zone
        {
            get { return zone; }
            set
            {
                zone = value;
                OnPropertyChanged("Zone");
            }
        }
        public string FormattedZoneDescription
        {
            // The getter replaces a null value with an empty string and stores it, so bindings
            // never receive null. The setter can still store null, which the next read turns back
            // into an empty string.
            get { return formattedZoneDescription == null ? formattedZoneDescription = string.Empty : formattedZoneDescription; }
            set
            {
                formattedZoneDescription = value;
                OnPropertyChanged("FormattedZoneDescription");
            }
        }

        public ObservableCollection<string> SensorList
        {
            get { return sensorList; }
            set
            {
                sensorList = value;
                OnPropertyChanged("SensorList");
            }
        }

        /// <summary>
        /// Shares its value with MDeviceType, so setting it raises both notifications. ChangeImage
        /// sets MDeviceType only, so it raises no SelectedType notification.
        /// </summary>
        public string SelectedType
        {
            get { return MDeviceType; }
            set
            {
                MDeviceType = value;
                OnPropertyChanged("SelectedType");
            }
        }
        #endregion
        #region PremitiveFields

        DetectorsModel deviceModel = new DetectorsModel();
        int deviceCount;
        bool isEditLabelVisible;
        bool isDeviceSelected;
        int deviceIndex;
        string deviceImage;
        string zone;
        string formattedZoneDescription = string.Empty;
        ObservableCollection<string> sensorList;
        #endregion

        /// <summary>
        /// Assigns through the property, so a notification is raised while nothing can be
        /// subscribed yet. BaseType is not set here, so DeviceImage stays null and MDeviceType
        /// stays empty until BaseType is assigned.
        /// </summary>
        public DetectorDetailsViewModel(DetectorsModel DeviceModel)
        {
            this.DeviceModel = DeviceModel;
        }
        string labelText = string.Empty;
        string labelColor;
        string mDeviceType = string.Empty;
        /// <summary>
        /// Maps a device type to an image file and a display name. Some types share an image:
        /// CallPoint and MON both use "MCP.png". For example, BaseType = DeviceType.Relay gives
        /// "Relay.png" and AppResources.relay. Any value without a case gets the generic image and
        /// a fixed name that does not come from AppResources.
        /// </summary>
        private void ChangeImage(DeviceType type)
        {
            switch (type)
            {
                case DeviceType.Optical_Smoke:
                    DeviceImage = "OpticalSmokeSensor.png";
                    MDeviceType = AppResources.opticalsensor;
                    break;

                case DeviceType.Heat_Sensor:
                    DeviceImage = "HeatSensor.png";
                    MDeviceType = AppResources.heatsensor;
                    break;

                case DeviceType.Multi_Sensor:
                    DeviceImage = "MultiSensor.png";
                    MDeviceType = AppResources.multisensor;
                    break;

                case DeviceType.Sounder:
                    DeviceImage = "Sounder.png";
                    MDeviceType = AppResources.sounders;
                    break;

                case DeviceType.CallPoint:
                    DeviceImage = "MCP.png";
                    MDeviceType = AppResources.callinputunit;
                    break;
                case DeviceType.Duct_Sensor:
                    DeviceImage = "IOUnit.png";
                    MDeviceType = AppResources.ductsensor;
                    break;
                case DeviceType.Relay:
                    DeviceImage = "Relay.png";
                    MDeviceType = AppResources.relay;
                    break;

                case DeviceType.Beam_Sensor:
                    DeviceImage = "InputUnit.png";
                    MDeviceType = AppResources.beamsensor;
                    break;

                case DeviceType.CTRL:
                    DeviceImage = "ControlModule.png";
                    MDeviceType = AppResources.controlmodule;
                    break;

                case DeviceType.ZoneMonitor:
                    DeviceImage = "ZoneMonitor.png";
                    MDeviceType = AppResources.zonemonitor;
                    break;

                case DeviceType.MON:
                    DeviceImage = "MCP.png";
                    MDeviceType = AppResources.mon;
                    break;

                default:
                    DeviceImage = "GenericModule.png";
                    MDeviceType = "GENERIC MODULE";
                    break;
            }
        }


        #region View Model Property
        public string LabelText
        {
            get
            {
                // Recomputed on every read from DeviceDescription, which turns a blank model
                // description into the placeholder; this maps the placeholder back to empty. For
                // example, a Description of "  " gives a DeviceDescription of "Unassigned Label"
                // and a LabelText of "".
                labelText = DeviceDescription.Equals("Unassigned Label") ? string.Empty : DeviceDescription;
                return labelText;
            }
            set
            {
                // Goes through DeviceDescription so the model and LabelColor are updated. The
                // DeviceDescription notification, and a LabelColor notification, are raised before
                // the LabelText notification.
                DeviceDescription = value;
                labelText = value;
                OnPropertyChanged("LabelText");
            }
        }
        /// <summary>
        /// Stays null until DeviceDescription or this setter assigns it.
        /// </summary>
        public string LabelColor
        {
            get
            {
                return labelColor;
            }
            set
            {
                labelColor = value;
                OnPropertyChanged("LabelColor");
            }
        }


        public string DeviceDescription
        {
            get
            {
                // A null, empty or whitespace Description is shown as the placeholder text, never
                // as blank.
                return string.IsNullOrWhiteSpace(DeviceModel.Description) ? "Unassigned Label" : DeviceModel.Description;
            }
            set
            {
                // Any blank input, or any text containing "Unassigned" (a case-sensitive match),
                // is stored as an empty description with the fixed colour value. Entering
                // "Unassigned Label" therefore clears the description rather than saving the
                // placeholder.
                if (string.IsNullOrWhiteSpace(value) || value.Contains("Unassigned")) {
                    DeviceModel.Description = string.Empty;
                    LabelColor = "#B9261C";
                } else {
                    DeviceModel.Description = value;
                    // Looks up the "GrayShade6" entry in the application resources, casts it to
                    // Color and converts it to a hex string. This needs Application.Current to
                    // exist and that entry to hold a Color.
                    LabelColor = ((Color)Application.Current.Resources["GrayShade6"]).ToHexString();
                }
                OnPropertyChanged("DeviceDescription");
            }
        }

        public string MDeviceType
        {
            get
            {
                return mDeviceType;
            }
            set
            {
                mDeviceType = value;
                OnPropertyChanged("MDeviceType");
            }
        }

        #endregion
        #region INotify Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter here passes its name explicitly; CallerMemberName supplies the name only
        /// when a caller leaves it out. With no subscribers, the null-conditional call does
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
