using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.StringResources;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Panel entry shown under a job site. It adds connection, serial number and layout state to
    /// the panel model.
    /// </summary>
    public class PlutoPanelSiteViewModel : PanelModel, INotifyPropertyChanged
    {
        private bool isPanelSelected;
        private bool isPanelConnected;
        private bool isPanelEverConnected;
        /// <summary>
        /// Starts true to match isPanelEverConnected being false. IsPanelEverConnected keeps the
        /// two flags opposite after that.
        /// </summary>
        private bool isPanelNotConnected = true;
        private object selectedConrol;
        private string jobSiteName;
        /// <summary>
        /// "-" is the placeholder meaning no serial number. PanelSerialNumber treats it the same as
        /// empty.
        /// </summary>
        private string panelSerialNumber = "-";
        private string level3AccessCode = "0000";
        private string nextServiceDateString;
        private string lastConnectedString = AppResources.notconnected;
        private int noOfDevices;
        /// <summary>
        /// 130 is the row height for a panel with no serial number. PanelSerialNumber switches it
        /// to 165 once a real serial is set.
        /// </summary>
        private int panelRowHeight = 130;
        private ObservableCollection<PlutoLoopDetailsViewModel> listofLoops;
        private ObservableCollection<EventDetailsViewModel> listOfEventLogs;

        public bool IsPanelSelected
        {
            get => isPanelSelected;
            set
            {
                isPanelSelected = value;
                OnPropertyChanged(nameof(IsPanelSelected));

                if (value)
                {
                    // Sent only on selection, never on deselection. Subscribers listen for this
                    // message string with this type as the sender.
                    MessagingCenter.Send(this, "PlutoPanelSelected");
                }
            }
        }
        public bool IsPanelConnected
        {
            get => isPanelConnected;
            set
            {
                isPanelConnected = value;
                OnPropertyChanged(nameof(IsPanelConnected));
            }
        }
        /// <summary>
        /// Property to hold the status of Panel weather its ever been connected or not.
        /// This will be used to hide or show the icons and values on the UI for no serial number value.
        /// </summary>
        /// <value><c>true</c> if is panel ever connected; otherwise, <c>false</c>.</value>
        public bool IsPanelEverConnected
        {
            get => isPanelEverConnected;
            set
            {
                isPanelEverConnected = value;
                // Keeps IsPanelNotConnected the inverse of this flag. Setting IsPanelNotConnected
                // directly can break that pairing.
                IsPanelNotConnected = !value;
                OnPropertyChanged(nameof(IsPanelEverConnected));
            }
        }
        /// <summary>
        /// Property that holds the panel state if its not connected. Used to control the column section of the
        /// GridLayout to show the text for Serial number group header.
        /// </summary>
        /// <value><c>true</c> if panel is not connected; otherwise, <c>false</c>.</value>
        public bool IsPanelNotConnected
        {
            get => isPanelNotConnected;
            set
            {
                isPanelNotConnected = value;
                OnPropertyChanged(nameof(IsPanelNotConnected));
            }
        }
        public object SelectedControl
        {
            get => selectedConrol;
            set
            {
                selectedConrol = value;
                OnPropertyChanged(nameof(SelectedControl));
            }
        }
        public string JobSiteName
        {
            get => jobSiteName;
            set
            {
                jobSiteName = value;
                OnPropertyChanged(nameof(JobSiteName));
            }
        }
        public string PanelSerialNumber
        {
            get => panelSerialNumber;
            set
            {
                panelSerialNumber = value;
                // A null, blank or "-" value resets the panel to the never-connected layout. The
                // null check is already covered by IsNullOrWhiteSpace.
                if ((string.IsNullOrWhiteSpace(value)) || (value == "-") || (value == null))
                {
                    IsPanelEverConnected = false;
                    PanelRowHeight = 130;
                    // Normalises blank or null input to "-", so the getter never returns null or
                    // whitespace after this setter runs.
                    panelSerialNumber = "-";
                    // Drops any earlier last-connected text, because a panel without a serial is
                    // shown as not connected.
                    LastConnectedString = AppResources.notconnected;
                }
                else
                {
                    IsPanelEverConnected = true;
                    // The taller row makes room for the serial number and its icons. The
                    // last-connected text is left as it was.
                    PanelRowHeight = 165;
                }
                // Raised last, so the flags and height above are already updated when bindings
                // re-read the serial number.
                OnPropertyChanged(nameof(PanelSerialNumber));
            }
        }
        public string Level3AccessCode
        {
            get => level3AccessCode;
            set
            {
                level3AccessCode = value;
                OnPropertyChanged(nameof(Level3AccessCode));
            }
        }
        public string NextServiceDateString
        {
            get => nextServiceDateString;
            set
            {
                nextServiceDateString = value;
                OnPropertyChanged(nameof(NextServiceDateString));
            }
        }
        public string LastConnectedString
        {
            get => lastConnectedString;
            set
            {
                lastConnectedString = value;
                OnPropertyChanged(nameof(LastConnectedString));
            }
        }
        /// <summary>
        /// Controls the height of panel label and icons row in the job details tab view for Hydra
        /// </summary>
        /// <value>The height of the panel row.</value>
        public int PanelRowHeight
        {
            get => panelRowHeight;
            set
            {
                panelRowHeight = value;
                OnPropertyChanged(nameof(PanelRowHeight));
            }
        }
        public int NoOfDevices
        {
            get { return noOfDevices; }
            set
            {
                noOfDevices = value;
                OnPropertyChanged(nameof(NoOfDevices));
            }
        }

        /// <summary>
        /// The Collection of loops that holds the devices detected in the loops.
        /// </summary>
        /// <value>The loops.</value>
        public ObservableCollection<PlutoLoopDetailsViewModel> Loops
        {
            get
            {
                // Lazy creation guarantees a non-null collection for bindings. A null set is
                // replaced with a new empty list on the next get.
                if (listofLoops == null)
                {
                    listofLoops = new ObservableCollection<PlutoLoopDetailsViewModel>();
                }
                return listofLoops;
            }
            set
            {
                listofLoops = value;
                OnPropertyChanged(nameof(Loops));
            }
        }

        /// <summary>
        /// List of event to display in the UI.
        /// </summary>
        /// <value>The event table collection.</value>
        public ObservableCollection<EventDetailsViewModel> ListOfEventLogs
        {
            get
            {
                // Same lazy pattern as Loops, so the event log view always binds to a collection.
                if (listOfEventLogs == null)
                {
                    listOfEventLogs = new ObservableCollection<EventDetailsViewModel>();
                }
                return listOfEventLogs;
            }
            set
            {
                listOfEventLogs = value;
                OnPropertyChanged(nameof(ListOfEventLogs));
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
