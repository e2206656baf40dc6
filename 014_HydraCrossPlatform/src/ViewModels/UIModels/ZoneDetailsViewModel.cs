using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.Utils;
using WelnoTec.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Zone details view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.ZoneDetailsModel" />
    public class ZoneDetailsViewModel : ZoneDetailsModel, INotifyPropertyChanged
    {
        #region Public Properties

        #region Private Fields
        private string zoneName;
        private string zoneFullName;
        private int patternZoneDelayTime;
        private string patternZoneDelayTimeStr = string.Empty;
        private bool isDelayedVisible;
        private ObservableCollection<DeviceDetailsViewModel> listOfDevices;
        private ObservableCollection<DeviceDetailsViewModel> listOfAllDevices;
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
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
