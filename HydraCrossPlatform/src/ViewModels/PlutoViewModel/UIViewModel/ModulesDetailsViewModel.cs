/*
 * Wraps a ModulesModel for display and editing of one device. BaseType reads and writes the
 * model's device type and, through ChangeImage, picks the image file and type label shown for it.
 * DeviceDescription maps a blank model description to the placeholder "Unassigned Label" and back,
 * and sets LabelColor to match. LabelText hides that placeholder from the editor. The other
 * properties are plain fields that raise PropertyChanged when set. The constructor does not call
 * ChangeImage, so DeviceImage stays null and MDeviceType empty until BaseType is assigned.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Modules details view model.
    /// </summary>
    public class ModulesDetailsViewModel : INotifyPropertyChanged
    {
		private int deviceCount;
		private bool isEditLabelVisible;
		private bool isDeviceSelected;
		private int deviceIndex;
		private string deviceImage;
        private string zone;
        private ObservableCollection<string> sensorList;
		private string labelColor;
        private object selectedConrol;

        public ModulesModel DeviceModel { get => deviceModel; set
            {
				deviceModel = value;
				OnPropertyChanged();
            }
        }

		/// <summary>
		/// This default is replaced by the constructor's argument; a null argument would make
		/// BaseType and DeviceDescription throw when read.
		/// </summary>
		private ModulesModel deviceModel = new ModulesModel();
        private string formattedZoneDescription = string.Empty;
        private string labelText = string.Empty;
        private string mDeviceType = string.Empty;
        /// <summary>
        /// Grid height starts at 90 until a caller sets it.
        /// </summary>
        private int progZoneDeviceGridHeight = 90;
        private string progZonesText = string.Empty;
        private ObservableCollection<ProgZoneMapModel> listOfProgZonesTypes = new ObservableCollection<ProgZoneMapModel>();

        /// <param name="DeviceModel">Modules model.</param>
        public ModulesDetailsViewModel(ModulesModel DeviceModel)
        {
            // Assigned through the property, so the DeviceModel notification is raised.
            this.DeviceModel = DeviceModel;
        }

        public DeviceType BaseType
        {
            get => DeviceModel.DeviceTypeId;
            set
            {
                // The model is updated first; ChangeImage then raises DeviceImage and MDeviceType
                // notifications before BaseType's own.
                DeviceModel.DeviceTypeId = value;
                ChangeImage(value);
				OnPropertyChanged();
            }
        }

		/// <summary>
		/// Gets or sets the device count.
		/// </summary>
		/// <value>The device count.</value>
		public int DeviceCount { get => deviceCount; set
            {
				deviceCount = value;
                OnPropertyChanged();
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is device selected.
		/// </summary>
		/// <value><c>true</c> if this instance is device selected; otherwise, <c>false</c>.</value>
		public bool IsDeviceSelected { get => isDeviceSelected; set
            {
				isDeviceSelected = value;
                OnPropertyChanged();
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is edit label visible.
		/// </summary>
		/// <value><c>true</c> if this instance is edit label visible; otherwise, <c>false</c>.</value>
		public bool IsEditLabelVisible { get => isEditLabelVisible; set
            {
				isEditLabelVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the device index.
        /// </summary>
        /// <value>The device index.</value>
        public int DeviceIndex { get => deviceIndex; set
            {
				deviceIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the device image.
        /// </summary>
        /// <value>The device image.</value>
        public string DeviceImage { get => deviceImage; set
            {
                deviceImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>The zone.</value>
        public string Zone { get => zone; set
            {
                zone = value;
                OnPropertyChanged();
            }
        }

        public string FormattedZoneDescription 
        {
            get
            {
                // A null value is replaced by an empty string and stored without raising a
                // notification, so bindings never receive null.
                if (formattedZoneDescription == null)
                    formattedZoneDescription = string.Empty;

                return formattedZoneDescription;
            }
            set
            {
                formattedZoneDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the sensor list.
        /// </summary>
        /// <value>The sensor list.</value>
        public ObservableCollection<string> SensorList { get => sensorList; set
            {
                sensorList = value;
                OnPropertyChanged();
            }
        }

        public string SelectedType
        {
            // SelectedType reads and writes the same backing value as MDeviceType.
            get => MDeviceType;
            set
            {
                MDeviceType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Changes the image according to the type.
        /// </summary>
        /// <param name="type">Type.</param>
        private void ChangeImage(DeviceType type)
        {
            // Each known type maps to an image file and a label; most labels are localized
            // resources, while the duct sensor, beam sensor and generic labels are fixed English
            // text. MON reuses the call point image, and any unlisted type falls back to the
            // generic module image.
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

                    MDeviceType = "DUCT SENSOR";

                    break;

                case DeviceType.Relay:
                    DeviceImage = "Relay.png";

                    MDeviceType = AppResources.relay;

                    break;

                case DeviceType.Beam_Sensor:
                    DeviceImage = "InputUnit.png";

                    MDeviceType = "BEAM SENSOR";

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

        /// <summary>
        /// Gets or sets the label text.
        /// </summary>
        /// <value>The label text.</value>
        public string LabelText
        {
            get
            {
                // The placeholder is turned into an empty string so the edit field shows nothing,
                // e.g. a model with no description yields "" here but "Unassigned Label" from
                // DeviceDescription.
                if (DeviceDescription.Equals("Unassigned Label"))
                {
                    labelText = string.Empty;
                }
                else
                {
                    labelText = DeviceDescription;
                }

				return labelText;
            }
            set
            {
                // Routing through DeviceDescription normalizes the value and updates LabelColor;
                // the getter recomputes from the model anyway.
                DeviceDescription = value;
                labelText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color of the label.
        /// </summary>
        /// <value>The color of the label.</value>
        public string LabelColor { get => labelColor; set
            {
				labelColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        /// <value>The device description.</value>
        public string DeviceDescription
        {
            get
            {
                // Whitespace-only text counts as blank and shows the placeholder too.
                if (string.IsNullOrWhiteSpace(DeviceModel.Description))
                {
                    return "Unassigned Label";
                }
                else
                {
                    return DeviceModel.Description;
                }
            }

            set
            {
                // Any value containing "Unassigned", matched case-sensitively, is treated as
                // blank. Typing back "Unassigned Label" or "Unassigned area" therefore clears the
                // model description and selects the red label colour.
                if (string.IsNullOrWhiteSpace(value) || value.Contains("Unassigned"))
                {
					DeviceModel.Description = string.Empty;

					LabelColor = "#B9261C";
                }
                else
                {
                    DeviceModel.Description = value;

                    // A real description uses the GrayShade6 resource colour converted to a hex
                    // string, which needs Application.Current and that key present.
                    LabelColor = ColorHelper.ToHexString((Color)Application.Current.Resources["GrayShade6"]);
                }

                OnPropertyChanged();
            }
        }

        public string MDeviceType 
        {
            get => mDeviceType;set
            {
                mDeviceType = value;
                OnPropertyChanged();
            }
        }

        public int ProgZoneDeviceGridHeight
        {
            get => progZoneDeviceGridHeight;
            set
            {
                progZoneDeviceGridHeight = value;
                OnPropertyChanged();
            }
        }

        public string ProgZonesText
        {
            get => progZonesText;
            set
            {
                progZonesText = value;
                // The property name is passed explicitly here but matches what CallerMemberName
                // would supply.
                OnPropertyChanged(nameof(ProgZonesText));
            }
        } 

        public ObservableCollection<ProgZoneMapModel> ListOfProgZonesTypes
        {
            get => listOfProgZonesTypes; set
            {
                listOfProgZonesTypes = value;
                OnPropertyChanged();
            }
        }

        public object SelectedControl
        {
            get => selectedConrol;
            set
            {
                selectedConrol = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
