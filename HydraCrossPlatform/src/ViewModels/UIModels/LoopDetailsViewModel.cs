using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Loop details view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.LoopDetailsModel" />
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class LoopDetailsViewModel : LoopDetailsModel, INotifyPropertyChanged
    {
        private LoopModel loopPlutoModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoopDetailsViewModel"/> class.
        /// </summary>
        public LoopDetailsViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoopDetailsViewModel"/> class for a Pluto
        /// loop, named by its description.
        /// </summary>
        /// <param name="loop">The loop.</param>
        public LoopDetailsViewModel(LoopModel loop)
        {
            this.LoopPlutoModel = loop;
            this.LoopName = loop.LoopDescription;
        }

        /// <summary>
        /// Gets or sets the stored Pluto loop this entry shows; null for a Hydra loop.
        /// </summary>
        public LoopModel LoopPlutoModel
        {
            get { return this.loopPlutoModel; }
            set { this.loopPlutoModel = value; this.OnPropertyChanged("LoopPlutoModel"); }
        }

        /// <summary>
        /// Gets the loop's rows that hold a Pluto detector.
        /// </summary>
        public List<DeviceDetailsViewModel> DetectorDevices
        {
            get { return this.ListofDevices.Where(device => !string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress)).ToList(); }
        }

        /// <summary>
        /// Gets the loop's rows that hold a Pluto module.
        /// </summary>
        public List<DeviceDetailsViewModel> ModulesDevices
        {
            get { return this.ListofDevices.Where(device => !string.IsNullOrEmpty(device.ModulesDeviceModel.DeviceAddress)).ToList(); }
        }

        #region Public Field
        #region INPC Pattern
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public Property
        #region Device Details

        private bool deviceDetailsVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether [devices details visible].
        /// </summary>
        /// <value><c>true</c> if [devices details visible]; otherwise, <c>false</c>.</value>
        public bool DevicesDetailsVisible
        {
            get
            {
                return this.deviceDetailsVisible;
            }

            set
            {
                this.deviceDetailsVisible = value;
                this.OnPropertyChanged("DevicesDetailsVisible");
            }
        }


        private int numberOfDevices;

        /// <summary>
        /// Gets or sets the number of devices.
        /// </summary>
        /// <value>The number of devices.</value>
        public int NumberOfDevices
        {
            get
            {
                return this.numberOfDevices;
            }
            set
            {
                this.numberOfDevices = value;
                if (value != 0)
                {
                    IsDevicesVisible = true;
                }
                else
                {
                    IsDevicesVisible = false;
                }

                this.OnPropertyChanged("NumberOfDevices");
            }
        }

        private int sensorCount;

        /// <summary>
        /// Gets or sets the sensor count.
        /// </summary>
        /// <value>The sensor count.</value>
        public int SensorCount
        {
            get
            {
                return this.sensorCount;
            }
            set
            {
                this.sensorCount = value;
                this.OnPropertyChanged("SensorCount");
            }
        }

        private int moduleCount;

        /// <summary>
        /// Gets or sets the module count.
        /// </summary>
        /// <value>The module count.</value>
        public int ModuleCount
        {
            get
            {
                return this.moduleCount;
            }

            set
            {
                this.moduleCount = value;
                this.OnPropertyChanged("ModuleCount");
            }
        }

        private bool isDevicesVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether [is devices visible].
        /// </summary>
        /// <value><c>true</c> if [is devices visible]; otherwise, <c>false</c>.</value>
        public bool IsDevicesVisible
        {
            get
            {
                return this.isDevicesVisible;
            }

            set
            {
                this.isDevicesVisible = value;
                this.IsNoDevicesVisible = !value;
                this.OnPropertyChanged("IsDevicesVisible");
            }
        }

        private bool isNoDevicesVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether [is no devices visible].
        /// </summary>
        /// <value><c>true</c> if [is no devices visible]; otherwise, <c>false</c>.</value>
        public bool IsNoDevicesVisible
        {
            get
            {
                return this.isNoDevicesVisible;
            }

            set
            {
                this.isNoDevicesVisible = value;
                this.OnPropertyChanged("IsNoDevicesVisible");
            }
        }

        private ObservableCollection<DeviceDetailsViewModel> listofDevices;

        /// <summary>
        /// Gets or sets the listof devices.
        /// </summary>
        /// <value>The listof devices.</value>
        public ObservableCollection<DeviceDetailsViewModel> ListofDevices
        {
            get
            {
                if (this.listofDevices == null)
                {
                    this.listofDevices = new ObservableCollection<DeviceDetailsViewModel>();
                }

                return this.listofDevices;
            }

            set
            {
                this.listofDevices = value;
                this.OnPropertyChanged("ListofDevices");
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
