using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model; 
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Class Device details view model.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class DeviceDetailsViewModel : INotifyPropertyChanged
    {
        private int deviceCount;
        private bool isEditLabelVisible;
        private bool isDeviceSelected;

        private int deviceIndex;

        private DeviceDetailModel deviceModel = new DeviceDetailModel();

        /// <summary>
        /// Cross platform Device Class, initialized with default value.
        /// </summary>
        public DeviceDetailModel DeviceModel
        {
            get
            {
                return this.deviceModel;
            }
            set
            {
                this.deviceModel = value;
                this.OnPropertyChanged("DeviceModel");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDetailsViewModel"/> class.
        /// </summary>
        /// <param name="DeviceModel">The device model.</param>
        public DeviceDetailsViewModel(DeviceDetailModel DeviceModel)
        {
            this.DeviceModel = DeviceModel;
        }

        private DetectorsModel detectorDeviceModel = new DetectorsModel();
        private ModulesModel modulesDeviceModel = new ModulesModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDetailsViewModel"/> class for a Pluto
        /// detector or module.
        /// </summary>
        /// <param name="plutoDevice">The DetectorsModel or ModulesModel.</param>
        public DeviceDetailsViewModel(BaseDataModel plutoDevice)
        {
            this.DetectorDeviceModel = plutoDevice as DetectorsModel ?? this.DetectorDeviceModel;
            this.ModulesDeviceModel = plutoDevice as ModulesModel ?? this.ModulesDeviceModel;
        }

        /// <summary>
        /// Gets or sets the Pluto detector this row shows; a row holds a detector when its
        /// DeviceAddress is set.
        /// </summary>
        public DetectorsModel DetectorDeviceModel
        {
            get { return this.detectorDeviceModel; }
            set { this.detectorDeviceModel = value; this.OnPropertyChanged("DetectorDeviceModel"); }
        }

        /// <summary>
        /// Gets or sets the Pluto module this row shows; a row holds a module when its
        /// DeviceAddress is set.
        /// </summary>
        public ModulesModel ModulesDeviceModel
        {
            get { return this.modulesDeviceModel; }
            set { this.modulesDeviceModel = value; this.OnPropertyChanged("ModulesDeviceModel"); }
        }

        private bool IsPlutoDetector { get { return !string.IsNullOrEmpty(this.DetectorDeviceModel.DeviceAddress); } }

        private bool IsPlutoModule { get { return !string.IsNullOrEmpty(this.ModulesDeviceModel.DeviceAddress); } }

        /// <summary>
        /// Gets the device address of the Pluto detector or module, else of the Hydra device.
        /// </summary>
        public string DeviceAddress
        {
            get { return this.IsPlutoDetector ? this.DetectorDeviceModel.DeviceAddress : this.IsPlutoModule ? this.ModulesDeviceModel.DeviceAddress : this.DeviceModel.DeviceAddress; }
        }

        /// <summary>
        /// Gets the loop number of the Pluto detector or module, else of the Hydra device.
        /// </summary>
        public int LoopNumber
        {
            get { return this.IsPlutoDetector ? this.DetectorDeviceModel.LoopNumber : this.IsPlutoModule ? this.ModulesDeviceModel.LoopNumber : this.DeviceModel.LoopNumber; }
        }

        /// <summary>
        /// Gets or sets the type of the Pluto detector or module; setting it also sets the image
        /// and the type text.
        /// </summary>
        public DeviceType PlutoModulesBaseType
        {
            get
            {
                return this.IsPlutoDetector ? this.DetectorDeviceModel.DeviceTypeId : this.ModulesDeviceModel.DeviceTypeId;
            }
            set
            {
                if (this.IsPlutoDetector)
                {
                    this.DetectorDeviceModel.DeviceTypeId = value;
                }
                else
                {
                    this.ModulesDeviceModel.DeviceTypeId = value;
                }
                this.ChangeImage(value);
                this.OnPropertyChanged("PlutoModulesBaseType");
            }
        }

        private ObservableCollection<ProgZoneMapModel> listOfProgZonesTypes = new ObservableCollection<ProgZoneMapModel>();
        private string progZonesText = string.Empty;
        private int progZoneDeviceGridHeight = 90;
        private object selectedControl;

        /// <summary>
        /// Gets or sets the programmable zones assigned to the Pluto module.
        /// </summary>
        public ObservableCollection<ProgZoneMapModel> ListOfProgZonesTypes
        {
            get { return this.listOfProgZonesTypes; }
            set { this.listOfProgZonesTypes = value; this.OnPropertyChanged("ListOfProgZonesTypes"); }
        }

        /// <summary>
        /// Gets or sets the text listing the module's programmable zones.
        /// </summary>
        public string ProgZonesText
        {
            get { return this.progZonesText; }
            set { this.progZonesText = value; this.OnPropertyChanged("ProgZonesText"); }
        }

        /// <summary>
        /// Gets or sets the height of the module's row in the programmable zone list.
        /// </summary>
        public int ProgZoneDeviceGridHeight
        {
            get { return this.progZoneDeviceGridHeight; }
            set { this.progZoneDeviceGridHeight = value; this.OnPropertyChanged("ProgZoneDeviceGridHeight"); }
        }

        /// <summary>
        /// Gets or sets the control the row was tapped on, where its menu opens.
        /// </summary>
        public object SelectedControl
        {
            get { return this.selectedControl; }
            set { this.selectedControl = value; this.OnPropertyChanged("SelectedControl"); }
        }

        /// <summary>
        /// Gets or sets the configuration status a status filter matches; empty matches none.
        /// </summary>
        public string ExpectedBasedeviceStatus { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the device requires service.
        /// </summary>
        public bool IsRequiresService { get; set; }

        /// <summary>
        /// Gets or sets the number of bytes last received for the device.
        /// </summary>
        public int BytesLengthReceived { get; set; }

        /// <summary>
        /// Gets or sets when the device last answered.
        /// </summary>
        public System.DateTime LastResponseDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device's configuration is invalid.
        /// </summary>
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Gets or sets the type of the base.
        /// </summary>
        /// <value>The type of the base.</value>
        public BaseType BaseType
        {
            get
            {
                return this.DeviceModel.BaseType;
            }
            set
            {
                this.DeviceModel.BaseType = value;
                this.ChangeImage(value);
                this.OnPropertyChanged("BaseType");
            }
        }

        // <summary>
        /// Gets or sets the device count.
        /// </summary>
        /// <value>The device count.</value>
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

        /// <summary>
        /// Gets or sets a value indicating whether this instance is device selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is device selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceSelected
        {
            get
            {
                return this.isDeviceSelected;
            }

            set
            {
                this.isDeviceSelected = value;
                this.OnPropertyChanged("IsDeviceSelected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is edit label visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is edit label visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditLabelVisible
        {
            get
            {
                return this.isEditLabelVisible;
            }

            set
            {
                this.isEditLabelVisible = value;
                this.OnPropertyChanged("IsEditLabelVisible");
            }
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int DeviceIndex
        {
            get
            {
                return this.deviceIndex;
            }

            set
            {
                this.deviceIndex = value;
                this.OnPropertyChanged("DeviceIndex");
            }
        }

        private string deviceImage;

        /// <summary>
        /// Gets or sets the device image.
        /// </summary>
        /// <value>The device image.</value>
        public string DeviceImage
        {
            get
            {
                return this.deviceImage;
            }
            set
            {
                this.deviceImage = value;
                this.OnPropertyChanged("DeviceImage");
            }
        }

        private string zone;
        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>The zone.</value>
        public string Zone
        {
            get { return this.zone; }
            set { this.zone = value;
                this.OnPropertyChanged("Zone");
            }
        }

        private string formattedZoneDescription = string.Empty;

        public string FormattedZoneDescription
        {
            get
            {
                if (this.formattedZoneDescription == null)
                {
                    this.formattedZoneDescription = string.Empty;
                }
                return this.formattedZoneDescription;
            }

            set
            {
                this.formattedZoneDescription = value;
                this.OnPropertyChanged("FormattedZoneDescription");
            }
        }

        private ObservableCollection<string> sensorList;

        /// <summary>
        /// Gets or sets the sensor list.
        /// </summary>
        /// <value>The sensor list.</value>
        public ObservableCollection<string> SensorList
        {
            get
            {
                return this.sensorList;
            }

            set
            {
                this.sensorList = value;
                this.OnPropertyChanged("SensorList");
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected.
        /// </summary>
        /// <value>The type of the selected.</value>
        public string SelectedType
        {
            get
            {
                return MDeviceType ;
            }

            set
            {
                MDeviceType = value;
                this.OnPropertyChanged("SelectedType");
            }
        }

        /// <summary>
        /// Updates the type of the device category.
        /// </summary>
        private void UpdateDeviceCategory()
        {
            IEnumerable<BaseDataModel> SelectedMasterDeviceType = DatabaseUtility.GetAllMasterDeviceTableDetails()
                .Where(device => ((MasterDeviceTypes)device).DType == this.DeviceModel.DeviceType);
            if (SelectedMasterDeviceType != null && SelectedMasterDeviceType.ToList().Count > 0)
            {
                this.DeviceModel.DeviceCategory =
                  ((MasterDeviceTypes)SelectedMasterDeviceType.ToList()[0]).DeviceCategory;
                this.BaseType =
                    System.Enum.Parse<BaseType>(((MasterDeviceTypes)SelectedMasterDeviceType.ToList()[0]).BaseType);


                if (this.DeviceModel.DeviceCategory == DevCategory.OutputModules ||
                    this.DeviceModel.DeviceCategory == DevCategory.IOModules)
                {
                    this.DeviceModel.PatternID = this.DeviceModel.PatternID <= 0 ? 1 : this.DeviceModel.PatternID;
                }
            }
        }

        /// <summary>
        /// Changes the image.
        /// </summary>
        /// <param name="type">The type.</param>
        private void ChangeImage(BaseType type)
        {
            switch (type)
            {
                case BaseType.OPT:
                    this.DeviceImage = "OpticalSmokeSensor.png";
                    break;

                case BaseType.TMP:
                    this.DeviceImage = "HeatSensor.png";
                    break;

                case BaseType.MLT:
                    this.DeviceImage = "MultiSensor.png";
                    break;

                case BaseType.LSR:
                    this.DeviceImage = "LaserSensor.png";
                    break;

                case BaseType.SND:
                    this.DeviceImage = "Sounder.png";
                    break;

                case BaseType.MCP:
                    this.DeviceImage = "MCP.png";
                    break;

                case BaseType.IO:
                    this.DeviceImage = "IOUnit.png";
                    break;

                case BaseType.MultiSensorPlus:
                    this.DeviceImage = "IOUnit.png";
                    break;

                case BaseType.RLY:
                    this.DeviceImage = "Relay.png";
                    break;

                case BaseType.MON:
                    this.DeviceImage = "InputUnit.png";
                    break;

                case BaseType.CTL:
                    this.DeviceImage = "ControlModule.png";
                    break;
                case BaseType.ZMX:
                    this.DeviceImage = "ZoneMonitor.png";
                    break;
                case BaseType.UNASSIGNED:
                    this.DeviceImage = "GenericModule.png";
                    break;
                default:
                    this.DeviceImage = "GenericModule.png";
                    break;
            }
        }

        /// <summary>
        /// Changes the type text and then the image for a Pluto device type (setting the text
        /// looks the type up in the Hydra type table, which may set another image).
        /// </summary>
        /// <param name="type">The type.</param>
        private void ChangeImage(DeviceType type)
        {
            switch (type)
            {
                case DeviceType.Optical_Smoke:
                    this.MDeviceType = AppResources.opticalsensor;
                    this.DeviceImage = "OpticalSmokeSensor.png";
                    break;
                case DeviceType.Heat_Sensor:
                    this.MDeviceType = AppResources.heatsensor;
                    this.DeviceImage = "HeatSensor.png";
                    break;
                case DeviceType.Multi_Sensor:
                    this.MDeviceType = AppResources.multisensor;
                    this.DeviceImage = "MultiSensor.png";
                    break;
                case DeviceType.Sounder:
                    this.MDeviceType = AppResources.sounders;
                    this.DeviceImage = "Sounder.png";
                    break;
                case DeviceType.CallPoint:
                    this.MDeviceType = AppResources.callinputunit;
                    this.DeviceImage = "MCP.png";
                    break;
                case DeviceType.Duct_Sensor:
                    this.MDeviceType = "DUCT SENSOR";
                    this.DeviceImage = "IOUnit.png";
                    break;
                case DeviceType.Relay:
                    this.MDeviceType = AppResources.relay;
                    this.DeviceImage = "Relay.png";
                    break;
                case DeviceType.Beam_Sensor:
                    this.MDeviceType = "BEAM SENSOR";
                    this.DeviceImage = "InputUnit.png";
                    break;
                case DeviceType.CTRL:
                    this.MDeviceType = AppResources.controlmodule;
                    this.DeviceImage = "ControlModule.png";
                    break;
                case DeviceType.ZoneMonitor:
                    this.MDeviceType = AppResources.zonemonitor;
                    this.DeviceImage = "ZoneMonitor.png";
                    break;
                case DeviceType.MON:
                    this.MDeviceType = AppResources.mon;
                    this.DeviceImage = "MCP.png";
                    break;
                default:
                    this.MDeviceType = "GENERIC MODULE";
                    this.DeviceImage = "GenericModule.png";
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the label text.
        /// </summary>
        /// <value>The label text.</value>
        public string labelText = string.Empty;
        public string LabelText
        {
            get
            {
                this.labelText = this.DeviceDescription.Equals("Unassigned Label") ? string.Empty : this.DeviceDescription;
                return this.labelText;
            }

            set
            {
                this.DeviceDescription = value;
                this.labelText = value;
                this.OnPropertyChanged("LabelText");
            }
        }

        private string labelColor;

        public string LabelColor
        {
            get
            {
                return this.labelColor;
            }

            set
            {
                this.labelColor = value;
                this.OnPropertyChanged("LabelColor");
            }
        }

        /// <summary>
        /// The label of the Pluto detector or module, else of the Hydra device.
        /// </summary>
        private string Description
        {
            get
            {
                return this.IsPlutoDetector ? this.DetectorDeviceModel.Description : this.IsPlutoModule ? this.ModulesDeviceModel.Description : this.DeviceModel.Description;
            }
            set
            {
                if (this.IsPlutoDetector)
                {
                    this.DetectorDeviceModel.Description = value;
                }
                else if (this.IsPlutoModule)
                {
                    this.ModulesDeviceModel.Description = value;
                }
                else
                {
                    this.DeviceModel.Description = value;
                }
            }
        }

        public string DeviceDescription
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Description))
                {
                    return "Unassigned Label";
                }
                else
                {
                    return this.Description;
                }
            }

            set
            {
                if (string.IsNullOrWhiteSpace(value) || value.Contains("Unassigned"))
                {
                    this.Description = string.Empty;
                    this.LabelColor = "#B9261C";
                }
                else
                {
                    this.Description = value;
                    this.LabelColor = ((Color)Application.Current.Resources["GrayShade6"]).ToHexString();
                }

                this.OnPropertyChanged("DeviceDescription");
            }
        }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string MDeviceType
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.DeviceModel.DeviceType))
                {
                    // Return default dropdown option if Optical Smoke Sensor
                    if (BaseType != BaseType.UNASSIGNED)
                    {
                        return "Optical Smoke";
                    }
                    else
                    {
                        return "Choose Module Type";
                    }
                }
                else
                {
                    return this.DeviceModel.DeviceType;
                }
            }

            set
            {
                this.DeviceModel.DeviceType = value;
                this.UpdateDeviceCategory();
                this.OnPropertyChanged("MDeviceType");
            }
        }

        #region INPC Fields
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
