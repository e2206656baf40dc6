using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model; 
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
                    ((MasterDeviceTypes)SelectedMasterDeviceType.ToList()[0]).BaseType;


                if (this.DeviceModel.DeviceCategory == DevCategory.Alarm ||
                    this.DeviceModel.DeviceCategory == DevCategory.NonAlarm)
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
                case BaseType.OpticalSmoke:
                    this.DeviceImage = "OpticalSmokeSensor.png";
                    break;

                case BaseType.Heat:
                    this.DeviceImage = "HeatSensor.png";
                    break;

                case BaseType.MultiSensor:
                    this.DeviceImage = "MultiSensor.png";
                    break;

                case BaseType.Laser:
                    this.DeviceImage = "LaserSensor.png";
                    break;

                case BaseType.Sounder:
                    this.DeviceImage = "Sounder.png";
                    break;

                case BaseType.BeamPir:
                    this.DeviceImage = "MCP.png";
                    break;

                case BaseType.InputOutput:
                    this.DeviceImage = "IOUnit.png";
                    break;

                case BaseType.MultiSensorPlus:
                    this.DeviceImage = "IOUnit.png";
                    break;

                case BaseType.GeneralPanelRelay:
                    this.DeviceImage = "Relay.png";
                    break;

                case BaseType.GeneralPanelInput:
                    this.DeviceImage = "InputUnit.png";
                    break;

                case BaseType.ControlPanel:
                    this.DeviceImage = "ControlModule.png";
                    break;
                case BaseType.ControlMonitorPanel:
                    this.DeviceImage = "ZoneMonitor.png";
                    break;
                case BaseType.SensorUndefined:
                    this.DeviceImage = "GenericModule.png";
                    break;
                default:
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

        public string DeviceDescription
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.DeviceModel.Description))
                {
                    return "Unassigned Label";
                }
                else
                {
                    return this.DeviceModel.Description;
                }
            }

            set
            {
                if (string.IsNullOrWhiteSpace(value) || value.Contains("Unassigned"))
                {
                    this.DeviceModel.Description = string.Empty;
                    this.LabelColor = "#B9261C";
                }
                else
                {
                    this.DeviceModel.Description = value;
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
                    if (BaseType != BaseType.SensorUndefined)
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
