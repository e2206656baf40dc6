using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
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
