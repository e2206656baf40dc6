using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    using Xamarin.Forms;

    /// <summary>
    /// Pattern detail view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.PatternDetailsModel" />
    /// <seealso cref="INotifyPropertyChanged" />
    public class PatternsDetailsViewModel : PatternDetailsModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternsDetailsViewModel"/> class.
        /// </summary>
        public PatternsDetailsViewModel()
        {
        }

        #region Public Properties

        private ObservableCollection<DeviceDetailsViewModel> listOfDevices;

        /// <summary>
        /// Gets or sets the list of devices view model.
        /// </summary>
        /// <value>The list of devices view model.</value>
        public ObservableCollection<DeviceDetailsViewModel> ListOfDevicesViewModel
        {
            get
            {
                if (listOfDevices == null)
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

        private string deviceCount;

        /// <summary>
        /// Gets or sets the device count.
        /// </summary>
        /// <value>The device count.</value>
        public string DeviceCount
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


        private Color deviceCountTextColor;

        /// <summary>
        /// Gets or sets the color of the device count text.
        /// </summary>
        /// <value>The color of the device count text.</value>
        public Color DeviceCountTextColor
        {
            get
            {
                return this.deviceCountTextColor;
            }
            set
            {
                this.deviceCountTextColor = value;
                this.OnPropertyChanged("DeviceCountTextColor");
            }
        }

        public string patternName;

        /// <summary>
        /// Gets or sets the name of the pattern.
        /// </summary>
        /// <value>The name of the pattern.</value>
        public string PatternName
        {
            get
            {
                return this.patternName;
            }

            set
            {
                this.patternName = value;
                this.OnPropertyChanged("PatternName");
            }
        }

        private ObservableCollection<DeviceDetailsViewModel> listOfAllDevices;

        /// <summary>
        /// Gets or sets the list of all devices.
        /// </summary>
        /// <value>The list of all devices.</value>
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
        #endregion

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
