/*
 * Binding view model for one loop: it extends LoopModel with display state, and every setter
 * raises PropertyChanged. NumberOfDevices drives IsDevicesVisible, which in turn sets
 * IsNoDevicesVisible to the opposite value, so a single count update refreshes both visibility
 * flags. The Detectors and Modules collections are created on first read, so bindings get an empty
 * collection rather than null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class PlutoLoopDetailsViewModel : LoopModel, INotifyPropertyChanged
    {

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the property name when none is given; the setters here pass
        /// nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool deviceDetailsVisible;
        private int numberOfDevices;
        private int sensorCount;
        private int moduleCount;
        /// <summary>
        /// Both visibility fields start false. Until NumberOfDevices or IsDevicesVisible is first
        /// set, neither the device view nor the empty view is flagged visible.
        /// </summary>
        private bool isDevicesVisible = false;
        private bool isNoDevicesVisible;

        ObservableCollection<DetectorDetailsViewModel> listofDetectors;
        ObservableCollection<ModulesDetailsViewModel> listofModules;

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel.PlutoLoopDetailsViewModel"/> devices details visible.
        /// </summary>
        /// <value><c>true</c> if devices details visible; otherwise, <c>false</c>.</value>
        public bool DevicesDetailsVisible
        {
            get { return deviceDetailsVisible; }
            set
            {
                // Setters raise PropertyChanged even when the new value equals the old one.
                deviceDetailsVisible = value;
                OnPropertyChanged(nameof(DevicesDetailsVisible));
            }
        }

        /// <summary>
        /// Gets or sets the number of devices.
        /// </summary>
        /// <value>The number of devices.</value>
        public int NumberOfDevices
        {
            get { return numberOfDevices; }
            set
            {
                numberOfDevices = value;
                // Example: setting 3 makes IsDevicesVisible true and IsNoDevicesVisible false, and
                // setting 0 reverses both. The notifications fire in the order IsNoDevicesVisible,
                // IsDevicesVisible, NumberOfDevices.
                if (value != 0)
                {
                    IsDevicesVisible = true;
                }
                else
                {
                    IsDevicesVisible = false;
                }
                OnPropertyChanged(nameof(NumberOfDevices));
            }
        }

        /// <summary>
        /// Gets or sets the sensor count.
        /// </summary>
        /// <value>The sensor count.</value>
        public int SensorCount
        {
            get { return sensorCount; }
            set
            {
                // SensorCount and ModuleCount are stored independently of NumberOfDevices; nothing
                // here sums them.
                sensorCount = value;
                OnPropertyChanged(nameof(SensorCount));
            }
        }

        /// <summary>
        /// Gets or sets the module count.
        /// </summary>
        /// <value>The module count.</value>
        public int ModuleCount
        {
            get { return moduleCount; }
            set
            {
                moduleCount = value;
                OnPropertyChanged(nameof(ModuleCount));
            }
        }
        public bool IsDevicesVisible
        {
            get => isDevicesVisible;
            set
            {
                isDevicesVisible = value;
                // Keeps the two flags opposite. Setting IsNoDevicesVisible directly skips this
                // step and can leave the two flags equal.
                IsNoDevicesVisible = !value;
                OnPropertyChanged(nameof(IsDevicesVisible));
            }
        }
        public bool IsNoDevicesVisible
        {
            get => isNoDevicesVisible;
            set
            {
                isNoDevicesVisible = value;
                OnPropertyChanged(nameof(IsNoDevicesVisible));
            }
        }

        public ObservableCollection<DetectorDetailsViewModel> Detectors
        {
            get
            {
                // The collection is created lazily without raising PropertyChanged. Assigning null
                // through the setter raises a notification, and the next read returns a fresh
                // empty collection.
                if (listofDetectors == null)
                {
                    listofDetectors = new ObservableCollection<DetectorDetailsViewModel>();
                }
                return listofDetectors;
            }
            set
            {
                listofDetectors = value;
                OnPropertyChanged(nameof(Detectors));
            }
        }

        public ObservableCollection<ModulesDetailsViewModel> Modules
        {
            get
            {
                if (listofModules == null)
                {
                    listofModules = new ObservableCollection<ModulesDetailsViewModel>();
                }
                return listofModules;
            }
            set
            {
                listofModules = value;
                OnPropertyChanged(nameof(Modules));
            }
        }
    }
}
