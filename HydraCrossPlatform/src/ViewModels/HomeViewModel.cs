/*
 * Drives the home screen, which has two jobs: the list of saved projects and the Bluetooth panel
 * connection. Projects are read from the local database on a worker thread into ListofJobsSites.
 * The search text filters that list, and each project has native popup actions to open, edit,
 * delete it or import a JSON configuration into it. A connection goes through these steps:
 * discovery, selecting a device, pairing or connecting, and parking the device under
 * "ConnectedPanel". A serial number and licence profile request follows, and ConnectedDevice
 * accepts or rejects the panel. Request ids from DeviceCommInstance.command are kept in fields, so
 * the shared onSuccess and onFailure callbacks, including the nested requestor's, can tell which
 * command finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using XamStorage;

using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator.CommandImplementors;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices;

using Xamarin.Forms;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.PopupControl;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Validations;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Localization;

using Honeywell.EVVOTRO.Tools.DataAccess;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System.Text;

using Newtonsoft.Json;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// The view model is itself the requestor for discovery and pairing commands, which both return
    /// a device list. It is also the progress sink that receives devices one at a time while a scan
    /// runs.
    /// </summary>
    public class HomeViewModel :ViewModelBase , IRequestor<IList<IConnectedDevice>>, IProgress<Object>
    {
        #region Constants and Members

        

        /// <summary>
        /// Compared against MAXPANELCREATED, a panel count, when creating projects and importing
        /// configurations. Both warning alerts state the limit as 10 panels.
        /// </summary>
        public const int MAXPROJECT = 10;
        /// <summary>
        /// Panel count from the PanelAccess "getCount" operation. It is refreshed in OnPageAppeared
        /// and at the start of ImportConfiguration, and DeleteProject lowers it by the deleted
        /// project's NumberOfPanels.
        /// </summary>
        public int MAXPANELCREATED;

        /// <summary>
        /// Overwritten for every project during LoadDataAsync, so once loading ends it holds the
        /// panel rows of the last project read.
        /// </summary>
        public List<BaseDataModel> ListOfPanels1;

        bool isCancelEnabled;
        /// <summary>
        /// Id of the latest connect command. ConnectToDeviceRequestor compares incoming request ids
        /// with it to tell a connect reply from a disconnect reply.
        /// </summary>
        int mConnectToDeviceRequest;
        /// <summary>
        /// Id of the latest disconnect command, set by DisconnectPanel and by the disconnect branch
        /// of ConnectPanelAsync. A successful reply with this id leads to DisconnectedDevice.
        /// </summary>
        int mDisconnectFromDeviceRequest;
        /// <summary>
        /// Id of the latest serial number profile request, set each time GetPanelSerialNumber sends
        /// one.
        /// </summary>
        public int mGetSerialNoProfileRequest;
        bool isSearchLayoutVisible;
        string panelSerialNumber = string.Empty;

        /// <summary>
        /// Id of the latest discovery command. CancelCommandAsync passes it to cancelCommand;
        /// before any scan has run it is still 0.
        /// </summary>
        int mDiscoveryRequest;
        bool isHeaderLayoutVisible;
        string activityLabel = AppResources.searchingforpanel;
        string panelImage = "PanelNotConnected.png";
        bool createProjEnabled = true;
        string panelName = string.Empty;
        string macAddress = string.Empty;
        private string filterText;
        bool projectAvailable = true;
        ObservableCollection<IConnectedDevice> devices;
        /// <summary>
        /// Full project list saved when search opens. Assignment shares the same collection object
        /// rather than copying it. It stays null until SearchJobSiteAsync runs, which is why
        /// DeleteProject removes from it with a null check.
        /// </summary>
        ObservableCollection<JobSiteViewModel> AllJobsSites;
        /// <summary>
        /// Public backing field for ListofJobsSites. Writing it directly skips the change
        /// notification the property setter raises.
        /// </summary>
        public ObservableCollection<JobSiteViewModel> listofJobsSites;
        bool isValid;
        bool isLoadingPage;
        ValidatableObject<string> licenseKey;
        int numberOfPanels;

        #endregion


        #region Properties

        #region for pairing request number
        /// <summary>
        /// Id of the latest pairing command. Pairing and discovery both report to this class's
        /// onSuccess, and matching this id is what sends the flow on to a connect.
        /// </summary>
        public int mpairRequest { 
            get; 
            private set; 
        }
#endregion for pairing request number

        /// <summary>
        /// False while the device list first appears in Report, and true again once discovery
        /// succeeds or fails. CloseApplication hides the device list only when this is true.
        /// </summary>
        public bool IsCancelEnabled
        {
            get
            {
                return isCancelEnabled;
            }
            set
            {
                isCancelEnabled = value;
                this.RaisePropertyChanged<bool>(() => this.IsCancelEnabled);
            }
        }

        public bool IsSearchLayoutVisible
        {
            get
            {
                return isSearchLayoutVisible;
            }
            set
            {
                isSearchLayoutVisible = value;
                OnPropertyChanged("IsSearchLayoutVisible");
            }
        }

        public bool IsHeaderLayoutVisible
        {
            get
            {
                return isHeaderLayoutVisible;
            }
            set
            {
                isHeaderLayoutVisible = value;
                OnPropertyChanged("IsHeaderLayoutVisible");
            }
        }
        /// <summary>
        /// Project chosen through the per-project popup in MoreInfoAsync. Open, edit, delete and
        /// import all act on this value, so it must be set before any of them runs.
        /// </summary>
        public JobSiteViewModel EditedJob { get; set; }

        /// <summary>
        /// Device currently used for panel traffic. It is null until a connect succeeds, and
        /// several methods fall back to the device parked under "ConnectedPanel" when it is null.
        /// </summary>
        public IConnectedDevice deviceForCommunication { get; set; }

        /// <summary>
        /// Only a changed value does anything, so assigning the current text again runs no
        /// filtering. The setter announces ListofJobsSites before FilterProject replaces it, and
        /// the replacement raises its own notification as well.
        /// </summary>
        public string FilterText
        {
            get => filterText;
            set
            {
                if (filterText != value)
                {
                    filterText = value;
                    OnPropertyChanged("FilterText");
                    this.RaisePropertyChanged(() => this.ListofJobsSites);
                    FilterProject();
                }
            }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null and Report and ConnectPanelAsync
        /// can use it directly.
        /// </summary>
        public ObservableCollection<IConnectedDevice> Devices
        {
            get
            {
                if (devices == null)
                {
                    devices = new ObservableCollection<IConnectedDevice>();
                }
                return devices;
            }
            set
            {
                devices = value;
                this.RaisePropertyChanged(() => this.Devices);
            }
        }

        public JobSiteViewModel SelectedJob { get; set; }

        /// <summary>
        /// Created on first read, so callers never see null before LoadDataAsync or a CreatedJob
        /// message supplies a list.
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ListofJobsSites
        {
            get
            {
                if (listofJobsSites == null)
                {
                    listofJobsSites = new ObservableCollection<JobSiteViewModel>();
                }
                return listofJobsSites;
            }
            set
            {
                listofJobsSites = value;
                this.RaisePropertyChanged(() => this.ListofJobsSites);
            }
        }

        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
                this.RaisePropertyChanged(() => this.IsValid);
            }
        }

        public bool IsLoadingPage
        {
            get
            {
                return isLoadingPage;
            }
            set
            {
                isLoadingPage = value;
                this.RaisePropertyChanged(() => this.IsLoadingPage);
            }
        }
        /// <summary>
        /// Null until LoadDataAsync finishes; the field is assigned directly there, without this
        /// setter's notification.
        /// </summary>
        public ValidatableObject<string> LicenseKey
        {
            get => licenseKey;
            set
            {
                licenseKey = value;
                this.RaisePropertyChanged(() => this.LicenseKey);
            }
        }
        public int NumberOfPanels
        {
            get => numberOfPanels;
            set
            {
                numberOfPanels = value;
                this.RaisePropertyChanged(() => this.NumberOfPanels);
            }
        }
        public string PanelSerialNumber
        {
            get => panelSerialNumber;
            set
            {
                panelSerialNumber = value;
                this.RaisePropertyChanged(() => this.PanelSerialNumber);
            }
        }

        public string ActivityLabel
        {
            get => activityLabel;
            set
            {
                activityLabel = value;
                this.RaisePropertyChanged(() => this.ActivityLabel);
            }
        }

        public string PanelImage
        {
            get => panelImage;
            set
            {
                panelImage = value;
                this.RaisePropertyChanged(() => this.PanelImage);
            }
        }

        public bool CreateProjEnabled
        {
            get => createProjEnabled;
            set
            {
                createProjEnabled = value;
                this.RaisePropertyChanged(() => this.CreateProjEnabled);
            }
        }

        public string PanelName
        {
            get => panelName;
            set
            {
                panelName = value;
                this.RaisePropertyChanged(() => this.PanelName);
            }
        }

        public string MacAddress
        {
            get=> macAddress;
            set
            {
                macAddress = value;
                this.RaisePropertyChanged(() => this.MacAddress);
            }
        }

        bool isPanelFound;
        public bool IsPanelFound
        {
            get
            {
                return isPanelFound;
            }
            set
            {
                isPanelFound = value;
                this.RaisePropertyChanged(() => this.IsPanelFound);
            }
        }

        bool noProjectAvailable = false;
        public bool NoProjectAvailable
        {
            get
            {
                return noProjectAvailable;
            }
            set
            {
                noProjectAvailable = value;
                this.RaisePropertyChanged(() => this.NoProjectAvailable);
            }
        }

        public bool ProjectAvailable
        {
            get
            {
                return projectAvailable;
            }
            set
            {
                projectAvailable = value;
                this.RaisePropertyChanged(() => this.ProjectAvailable);
            }
        }

        /// <summary>
        /// Hidden by VerifyLicenseCommandAsync, CloseLicensePopupCommandAsync, CloseApplication and
        /// by the Bluetooth-off handler.
        /// </summary>
        bool showLicenseKeyPopUp;
        public bool ShowLicenseKeyPopUp
        {
            get
            {
                return showLicenseKeyPopUp;
            }
            set
            {
                showLicenseKeyPopUp = value;
                this.RaisePropertyChanged(() => this.ShowLicenseKeyPopUp);
            }
        }

        /// <summary>
        /// Shown by the first device reported during a scan. It is hidden on cancel, when the
        /// serial number request is sent, and when a panel is accepted or rejected.
        /// </summary>
        bool showPairedDevicesList;
        public bool ShowPairedDevicesList
        {
            get
            {
                return showPairedDevicesList;
            }
            set
            {
                showPairedDevicesList = value;
                this.RaisePropertyChanged(() => this.ShowPairedDevicesList);
            }
        }

        /// <summary>
        /// Set to true by onFailure when the error is BluetoothOff, which shows the
        /// enable-Bluetooth prompt. A tap on an empty area, the enable command and back navigation
        /// clear it.
        /// </summary>
        bool switchBluetooth;
        public bool SwitchBluetooth
        {
            get
            {
                return switchBluetooth;
            }
            set
            {
                switchBluetooth = value;
                this.RaisePropertyChanged(() => this.SwitchBluetooth);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The three subscriptions keep this list in step with other pages: "SelectedJob" zeroes a
        /// project's panel count, "CreatedJob" swaps in a whole new list, and "PanelList" attaches
        /// panels to their project. LoadDataAsync is started but not awaited, so the constructor
        /// returns before any project is loaded.
        /// </summary>
        public HomeViewModel()
        {
            Xamarin.Forms.MessagingCenter.Subscribe<JobSiteViewModel>(this, "SelectedJob", (obj) =>
            {
                SelectedJobSite(obj);
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ObservableCollection<JobSiteViewModel>>(this, "CreatedJob", (obj) =>
            {
                ShowListOfCreatedJobs(obj);
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ObservableCollection<PanelSiteViewModel>>(this, "PanelList", (obj) =>
            {
                ShowListOfCreatedPanels(obj);
            });
            LoadDataAsync();
        }

        /// <summary>
        /// Runs every time the page appears.
        /// </summary>
        public override async Task OnPageAppeared()
        {
            // Re-reads the panel count every time the page appears, so the creation limit check in
            // CreateJobSiteAsync uses current data.
            MAXPANELCREATED = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "getCount");
            // A non-empty Application.Current.Properties is taken to mean a panel is connected;
            // DeleteProject compares the panel-id key against panel ids for the same reason.
            if (Application.Current.Properties.Count > 0)
            {
                PanelImage = "PanelConnected.png";
            }
            else
            {
                PanelImage = "PanelNotConnected.png";
            }
            ActivityLabel = "Loading...";
            // IsBusy is set and then cleared right away, so no loading indicator stays visible.
            IsBusy = true;
            IsBusy = false;
        }

        /// <summary>
        /// Runs on a worker thread. Projects are inserted at index 0, so the list shows them in
        /// reverse of the order the database returns them.
        /// </summary>
        private Task LoadDataAsync()
        {
            // The whole load runs on a thread-pool thread, so every property below is set off the
            // main thread.
            return Task.Run(() =>
            {
                try
                {
                    var jobsites = DatabaseUtility.GetAllJobSites();

                    // A new collection is assigned before the loop, so the page sees an empty list
                    // while it fills and earlier items are dropped.
                    ListofJobsSites = new ObservableCollection<JobSiteViewModel>();

                    foreach (JobSiteModel job in jobsites)
                    {
                        ActivityLabel = "Loading Jobs";
                        JobSiteViewModel jobsite=new JobSiteViewModel();
                        jobsite.AppVersion = job.AppVersion;
                        jobsite.CreatedTimeStamp = job.CreatedTimeStamp;
                        jobsite.Id = job.Id;
                        jobsite.ISDeleted = job.ISDeleted;
                        jobsite.ISMigrated = job.ISMigrated;
                        jobsite.LastModifiedTimeStamp = job.LastModifiedTimeStamp;
                        jobsite.ProjectType = job.ProjectType;
                        jobsite.SiteLocation = job.SiteLocation;
                        jobsite.SiteName = job.SiteName;
                        // A GeneralOptionsID of zero means the project has no general settings, so
                        // no settings or timers are loaded.
                        if (job.GeneralOptionsID != 0)
                        {
                            // The general settings row and its detection timers are both looked up
                            // by the project's GeneralOptionsID. The timers are copied into a
                            // fresh list so each one is typed as DetectionTimerDetailsModel.
                            BaseDataModel generalOptions = DatabaseUtility.GetPanelGeneralSettings(job.GeneralOptionsID);
                            List<BaseDataModel> timer = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", job.GeneralOptionsID);
                            jobsite.JobSiteGeneralSettings = generalOptions as GeneralOptionsDataModel;
                            jobsite.JobSiteGeneralSettings.ListofTimers = new List<DetectionTimerDetailsModel>();
                            foreach (var item in timer)
                            {
                                jobsite.JobSiteGeneralSettings.ListofTimers.Add((DetectionTimerDetailsModel)item);
                            }
                        }
                        // The panel count shown for each project is the number of rows
                        // GetListOfPanels returns for its id.
                        ListOfPanels1 = DatabaseUtility.GetListOfPanels(job.Id);
                        jobsite.NumberOfPanels = ListOfPanels1.Count();
                        
                        
                        ListofJobsSites.Insert(0,jobsite);
                        
                    }
                    // The empty layout is chosen when the database returned no projects.
                    if (ListofJobsSites.Count == 0)
                    {
                        MainGridBackColor = "#FFFFFF";
                        NoProjectAvailable = true;
                        ProjectAvailable = false;
                    }
                    else
                    {
                        MainGridBackColor = "#F2F2F2";
                        NoProjectAvailable = false;
                        ProjectAvailable = true;
                    }
                    IsSearchLayoutVisible = false;
                    IsHeaderLayoutVisible = true;
                    // The licence key field and its non-empty rule are created here, after
                    // loading, so Validate depends on this having run.
                    licenseKey = new ValidatableObject<string>();
                    AddValidations();
                }
                catch (Exception ex)
                {
                     // Only the stack trace is logged. The list keeps whatever projects were added
                     // before the failure, and the layout flags and licence key stay as they were.
                     DependencyService.Get<ILogger>().Error("HomeViewModel", "LoadDataAsync exception: " + ex.StackTrace);
                }
                
            });
        }

        /// <summary>
        /// Sets the panel count of the matching project to zero.
        /// </summary>
        private void SelectedJobSite(JobSiteViewModel obj)
        {

            // The loop does not stop at the first match, so every entry with that id is zeroed.
            foreach (JobSiteViewModel job in ListofJobsSites)
            {
                if (job.Id == obj.Id)
                {
                    job.NumberOfPanels = 0;
                }
            }
        }

        /// <summary>
        /// The panels in the list are assumed to belong to one project; the first item's ProjectID
        /// picks which project is updated.
        /// </summary>
        private void ShowListOfCreatedPanels(ObservableCollection<PanelSiteViewModel> obj)
        {
            // An empty list is ignored, since there is no first item to read the project id from.
            if (obj.Count > 0)
            {
                foreach (JobSiteViewModel job in ListofJobsSites)
                {
                    if (job.Id == obj[0].ProjectID)
                    {
                        job.ListOfJobSitePanels = obj;
                        job.NumberOfPanels = obj.Count;
                    }
                
                }
            }
        }

        /// <summary>
        /// Navigation data is ignored, and an already completed task is returned.
        /// </summary>
        public override Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            return Task.FromResult(false);
        }

        public void PopulateMessageToUI(string messagetitle, string message)
        {
            // IsBusy is cleared before the visibility check, so a hidden page still drops its busy
            // state.
            IsBusy = false;
            // Alerts are shown only while the page is visible, but IsBusy is always cleared.
            if (IsVisible)
            {
                DialogService.ShowAlertAsync(messagetitle, message, "OK");
            }
        }

        /// <summary>
        /// Marshalled to the main thread, so device callbacks on other threads can call it.
        /// </summary>
        public void PopulateToastMessageToUI(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<DependencyServices.INativeSnackBarPopup>().ShowToast(message);
            });
        }

        void AddValidations()
        {
            // The non-empty rule is the only rule added, so Validate fails just for a null or
            // empty key.
            licenseKey.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "License key should not be empty" });
        }

        public ICommand ValidateCommand
        {
            // A new Command is created on every read. The bool from Validate is discarded, and the
            // result stays in LicenseKey's own validation state.
            get { return new Command(() => { Validate(); }); }
        }

        public bool Validate()
        {
            return licenseKey.Validate();
        }
        #endregion

        #region Private functions

        /// <summary>
        /// The list is replaced by the collection another page sends, and the populated layout is
        /// chosen whatever that collection holds.
        /// </summary>
        private void ShowListOfCreatedJobs(ObservableCollection<JobSiteViewModel> obj)
        {
                ListofJobsSites = obj;
                NoProjectAvailable = false;
                ProjectAvailable = true; 
        }

        public ICommand CancelCommand
        {
            get { return new Command(CancelCommandAsync); }
        }

        /// <summary>
        /// Hides the busy state and device list, then cancels whatever command has the last
        /// discovery id.
        /// </summary>
        private void CancelCommandAsync()
        {
            try
            {
                IsBusy = false;
                ShowPairedDevicesList = false;
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mDiscoveryRequest);                

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "CancelCommandAsync exception: " + ex.StackTrace);
            }
        }

       /// <summary>
       /// Disconnects the current device, or the parked one if none is held. When neither exists it
       /// does nothing, and callers still show their alerts.
       /// </summary>
       void DisconnectPanel()
        {
            // A device held by this instance is used first, and the parked "ConnectedPanel" device
            // only when none is held.
            if(deviceForCommunication == null)
            {
                deviceForCommunication= Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
            }
            if (deviceForCommunication != null) {
                ActivityLabel = "Disconnecting...";
                String DISCONNECT = NativeCommandConstants.DISCONNECT_FROM_DEVICE;
                Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                parameters.Add("DeviceCommunicator.DEVICE_KEY", deviceForCommunication);
                IPayloadBuilder payloadBuilder = new Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder(deviceForCommunication);
                // The disconnect uses ConnectToDeviceRequestor, so its reply is routed by
                // mDisconnectFromDeviceRequest to onDeviceDisconnected or, on failure, to
                // onDeviceConnectionFailed.
                IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                CommunicationCommand<IConnectedDevice> connectDevice = new CommunicationCommand<IConnectedDevice>(DISCONNECT, payloadBuilder, responseParser, requestor);
                mDisconnectFromDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(connectDevice);
            
        }
        }
        /// <summary>
        /// Back handler. It closes whatever overlay is open, and asks to close the app only when
        /// nothing is open.
        /// </summary>
        public void CloseApplication()
        {
            try
            {
                // Back first closes any open overlay or busy state and cancels discovery. The
                // close-app confirmation appears only when nothing is open.
                if (SwitchBluetooth == true || IsBusy == true || IsPanelFound == true || ShowPairedDevicesList == true || ShowLicenseKeyPopUp == true)
                {
                    if (IsCancelEnabled)
                    {
                        ShowPairedDevicesList = false;
                    }
                    SwitchBluetooth = false;
                    IsBusy = false;
                    IsPanelFound = false;
                    IsBusy = false;
                    ShowLicenseKeyPopUp = false;
                    CancelCommandAsync();
                }
                else
                {
                    // The confirmation runs on the main thread. CheckRequirements is awaited
                    // before CloseApp, so its alert can be seen, but the app closes whatever it
                    // finds.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await DialogService.ConfirmAlertAsync("Do you want to close the app?", "Close App", "CLOSE", "CANCEL"))
                        {
                            await CheckRequirements();
                            DependencyService.Get<ICloseApplication>().CloseApp();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "CloseApplication exception: " + ex.StackTrace);
            }
        }

        private async Task CheckRequirements()
        {
            // Only one requirement is checked, free space. The device's free space is compared
            // with the threshold string from IRequirementsService.
            var requirements = new[]
            {
                new RequirementData
                {
                    Type = RequirementType.FreeSpace,
                    Message = AppResources.free_space_alert,
                    Title = AppResources.free_space_alert_title,
                    Requirement = DependencyService.Get<IRequirementsService>().GetRequirement(RequirementType.FreeSpace),
                    Value = DependencyService.Get<IDeviceInfoService>().GetFreeSpace(),
                    Fatal = true
                }
            };
            foreach (var requirement in requirements)
            {
                // A requirement applies only when its threshold parses as an integer; otherwise it
                // is skipped.
                if (int.TryParse(requirement.Requirement, out int requirementValue) && requirement.Value < requirementValue)
                {
                    await DialogService.ShowAlertAsync(AppResources.free_space_alert, AppResources.free_space_alert_title, "OK");
                }
            }
        }

        /// <summary>
        /// The command parameter is the tapped project, which MoreInfoAsync casts to
        /// JobSiteViewModel.
        /// </summary>
        public ICommand MoreInfoPanelCommand => new Command<object>(MoreInfoAsync);

        public ICommand PageSettingsCommand => new Command<object>(OpenPageSettings);
        /// <summary>
        /// The parameter is the view the native popup is anchored to. Each label maps to the action
        /// run when it is chosen, and "Export Logs" is listed only while logging is enabled.
        /// </summary>
        private void OpenPageSettings(object value)
        {
            Dictionary<string, System.Action> buttonAndCommand = new Dictionary<string, Action>();
            buttonAndCommand.Add("About Us", AboutUs);
            buttonAndCommand.Add("Contact Us", ContactUs);
            buttonAndCommand.Add("FAQs", Faqs);
            buttonAndCommand.Add("Privacy Policy", PrivacyPolicy);
            if (Helpers.Settings.LoggerEnabled)
            {
                buttonAndCommand.Add("Export Logs", ExportLogs);
            }

            DependencyService.Get<INativePopup>().DisplayNativePopup((View)value, buttonAndCommand);
        }

        private void MoreInfoAsync(Object value)
        {
            try
            {
				// Stored first, because every popup action reads EditedJob instead of taking an
				// argument. A parameter that is not a JobSiteViewModel throws here, and the
				// exception is caught and logged.
				EditedJob = (JobSiteViewModel)value;
				Dictionary<string, System.Action> buttonAndCommand = new Dictionary<string, Action>();
                buttonAndCommand.Add("Open Project", OpenProject);
				buttonAndCommand.Add("Edit Project", EditProject);
				buttonAndCommand.Add("Delete Project", DeleteProject);
				buttonAndCommand.Add("Open Saved Configuration File", ImportConfiguration);
				// The popup is anchored to the control saved on the project item.
				View view = (View)(value as JobSiteViewModel).SelectedControl;
				DependencyService.Get<INativePopup>().DisplayNativePopup(view, buttonAndCommand);
			}
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "MoreInfoAsync exception: " + ex.StackTrace);
            }
        }

       

		private void OpenProject()
		{
			// Runs the same path as tapping the project in the list.
			OnSelectItem(EditedJob);
		}
        private async void AboutUs()
        {
            await NavigationService.NavigateToAsync<HelpPageViewModel>();
        }

        private async void ContactUs()
        {
            await NavigationService.NavigateToAsync<ContactUsPageViewModel>();
        }

        private async void Faqs()
        {
            // Shows a bundled HTML page in the web view page under a localised title.
            await NavigationService.NavigateToAsync<WebPageViewModel>(
                new WebPageViewModelParams(
                    L10n.Localize("faqs", null),
                    "FAQ/Hydra_FAQs.htm",
                    false,
                   false)
                );
        }

        private async void PrivacyPolicy()
        {            
            await NavigationService.NavigateToAsync<WebPageViewModel>(
                new WebPageViewModelParams(
                    L10n.Localize("privacypolicy", null),
                    "EULA_V04.htm",                    
                    false,
                    false)
                );
        }

        /// <summary>
        /// Zips the database file at PersistencePath into the backup folder, with the loading
        /// overlay shown for the duration. The name is precise only to the second, and
        /// ReplaceExisting means a second backup in the same second overwrites the first.
        /// </summary>
        private async void BackupDatabase()
        {
            DialogService.ShowLoading();

            var folderService = DependencyService.Get<IFolderProvider>();
			
            IFolder backupFolder = folderService.BackupFolder();
            string dbPath = DataPersistence.HydraPersistenceInstance.PersistencePath;
            IFile dbFile = await FileSystem.Current.GetFileFromPathAsync(dbPath);

			// The sortable "s" timestamp contains ':', which is replaced with '_' to keep the file
			// name valid, e.g. 2020-01-02T03:04:05 becomes 2020-01-02T03_04_05.
			string backupFilename = "Hydra_Database_Backup_" + DateTime.Now.ToString("s") + ".zip";
            backupFilename = backupFilename.Replace(':', '_');
			IFile backupFile = await backupFolder.CreateFileAsync(backupFilename, CreationCollisionOption.ReplaceExisting);

            // The database file is read as it is on disk, with no step in this method that pauses
            // other database access during the copy.
            Stream readStream = await dbFile.OpenAsync(XamStorage.FileAccess.Read);
			Stream writeStream = await backupFile.OpenAsync(XamStorage.FileAccess.ReadAndWrite);

            // A single zip entry is written, named after the database file.
            ZipOutputStream zipout = new ZipOutputStream(writeStream);
            ZipEntry entry = new ZipEntry(dbFile.Name);
            zipout.PutNextEntry(entry);

            // Copies in 4096-byte chunks.
            StreamUtils.Copy(readStream, zipout, new byte[4096]);

            zipout.CloseEntry();

            // The zip stream is marked as not owning writeStream, so Finish does not close it
            // before the flush that follows.
            zipout.IsStreamOwner = false;

            zipout.Finish();

            // The flush runs after Finish, so the zip's central directory is pushed to the file
            // before the success alert.
            await writeStream.FlushAsync();
            
			DialogService.HideLoading();

            await DialogService.ShowAlertAsync("Database backup has been sucessfully saved to " + backupFile.Path + ".", "Backup", "OK");
        }

        private async void RestoreDatabase()
        {
        }

      /// <summary>
      /// Opens the page used for creating projects. Here it gets the edited project and true, where
      /// CreateJobSiteAsync passes null and false.
      /// </summary>
      private void EditProject()
		{ 
			Device.BeginInvokeOnMainThread(async () =>
			{
				await NavigationService.NavigateToAsync(typeof(CreateJobSiteViewModel), ListofJobsSites, EditedJob, true);
		   });
		}

        /// <summary>
        /// All prompts and the delete run on the main thread. Every branch ends in a confirmation,
        /// and only a confirmed answer deletes anything.
        /// </summary>
        private async void DeleteProject()
		{
			Device.BeginInvokeOnMainThread(async() =>
			{
				bool deleteProject = false;
				// This branch is taken while a panel is connected, since a non-empty Properties is
				// the connected marker.
				if (Application.Current.Properties.Count > 0)
				{
					// Panel rows of the project being deleted, read from the database rather than
					// from the in-memory item.
					List<BaseDataModel> panel = DatabaseUtility.GetListOfPanels(EditedJob.Id);
					if (panel.Count > 0)
					{
						// The connected panel is identified by comparing each panel Id, as text,
						// against the id key (not "PanelVariant") of Application.Current.Properties. If it belongs
						// to this project, the user is warned and the panel is disconnected before
						// the project is deleted.
						if (panel.FirstOrDefault(row => row.Id.ToString().Equals(Application.Current.Properties.FirstOrDefault(p => p.Key != "PanelVariant").Key)) != null)
						{
							deleteProject = await DialogService.ConfirmAlertAsync("Project " + EditedJob.SiteName + " which you are trying to delete has a panel connected. Do you still want to delete the Project?", "Delete Project", "DELETE", "CANCEL");
							if (deleteProject)
							{
								DisconnectPanel();
							}
						}
						else
						{
							deleteProject = await DialogService.ConfirmAlertAsync("Are you sure you want to delete the project - " + EditedJob.SiteName + "?", "Delete Project", "DELETE", "CANCEL");
						}
					}
					else
					{
						deleteProject = await DialogService.ConfirmAlertAsync("Are you sure you want to delete the project - " + EditedJob.SiteName + "?", "Delete Project", "DELETE", "CANCEL");
					}
				}
				else
				{
					deleteProject = await DialogService.ConfirmAlertAsync("Are you sure you want to delete the project - " + EditedJob.SiteName + "?", "Delete Project", "DELETE", "CANCEL");
				}

				if (deleteProject)
				{
					ActivityLabel = "Deleting Project...";
					IsBusy = true;
                    // The panel count is lowered by this project's panels, so the limit of
                    // MAXPROJECT panels frees up without reading the count again.
                    MAXPANELCREATED -= EditedJob.NumberOfPanels;
					// The project row is deleted by id through JobSiteAccess before it leaves the
					// in-memory lists.
					DataPersistence.HydraPersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.DELETE, EditedJob.Id);
					// Decides between the empty and populated layouts after removal; the same rule
					// is used in LoadDataAsync.
					ListofJobsSites.Remove(EditedJob);
					// While search is open, ListofJobsSites may be a filtered copy, so removing
					// from AllJobsSites as well keeps the deleted project from coming back when
					// the filter is cleared.
					AllJobsSites?.Remove(EditedJob);
                    if(ListofJobsSites.Count==0)
                    {
                        MainGridBackColor = "#FFFFFF";                        
                        NoProjectAvailable = true;
                        ProjectAvailable = false;
                    }
                    else
                    {
                        MainGridBackColor = "#F2F2F2";                       
                        NoProjectAvailable = false;
                        ProjectAvailable = true;
                    }
					IsBusy = false;
					// Cleared only on the delete path. A cancelled confirmation leaves the label
					// unchanged.
					ActivityLabel = string.Empty;
				}
			});
		}

		private async void ImportConfiguration()
		{
			// The limit covers panels, not projects: with the limit of 10, a count of 9 still
			// allows one import and 10 blocks it.
			MAXPANELCREATED = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "getCount");
            if (MAXPANELCREATED < MAXPROJECT)
			{
				DialogService.ShowLoading();

				// Storage permission is needed before picking a file. If it is refused, the
				// loading overlay is hidden before returning so it does not stay on screen.
				var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
				if (status != PermissionStatus.Granted)
				{
					var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
					if (results[Permission.Storage] != PermissionStatus.Granted)
					{
						DialogService.HideLoading();
						await DialogService.ShowAlertAsync("Do not have access to the storage. Please grant the permission in your phone settings.", "Warning", "OK");
						return;
					}
				}

				// Captured by both continuations below. It stays null when the pick is cancelled
				// or the import throws, and the success check relies on that.
				Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel newPanel = null;

				bool filePicked = true;

				// The picker result is read with ContinueWith and Unwrap, so exceptions thrown
				// inside (unreadable JSON, schema mismatch) end up in the second continuation's
				// task.Exception and are shown in the failure alert.
				await CrossFilePicker.Current.PickFile().ContinueWith(async task =>
				{
					// Task.Result rethrows a faulted pick, so a picker failure also ends up in the
					// failure alert.
					var file = task.Result;
					if (file != null)
					{
						var bytes = file.DataArray;
						// The whole file is decoded as UTF-8 text and parsed as a single
						// ExportModel object.
						ExportModel config = JsonConvert.DeserializeObject<ExportModel>(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
						if (config == null)
						{
							throw new System.Exception("Could not read a configuration file");
						}
						// The import runs only when the file's DatabaseVersion equals the local
						// database version; any difference is rejected.
						if (Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.HydraPersistenceInstance.GetDBVersion() != config.DatabaseVersion)
						{
							throw new System.Exception("Data scheme of configuration file does not match local database scheme");
						}
						else
						{
							var panelImporter = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter();

                            // The imported panel is attached to the project the popup was opened
                            // on.
                            newPanel = await panelImporter.ImportModelAsync(EditedJob.Id, 0, config);
						}
					}
					else
					{
						// A cancelled pick sets filePicked to false, so no failure alert is shown.
						filePicked = false;
					}
				}).Unwrap().ContinueWith(task =>
				{
					// The second continuation may run on a thread-pool thread, so hiding the
					// overlay and every alert is marshalled to the main thread.
					Device.BeginInvokeOnMainThread(() =>
					{
						DialogService.HideLoading();
						// Success needs both a completed task and a panel that was created; the
						// panel is added to the edited project and its count goes up by one.
						if (task.Status == TaskStatus.RanToCompletion && newPanel != null)
						{
							// The panel is read back through GetUpdatedPanelDetails before it is
							// added, so the project shows the stored form of the new panel.
							EditedJob.ListOfJobSitePanels.Add(DatabaseUtility.GetUpdatedPanelDetails(newPanel));
							// First needs the edited project to be in the current list.
							// MAXPANELCREATED is not changed here, and the next import or page
							// appearance re-reads it.
							ListofJobsSites.First(j => j.Id == EditedJob.Id).NumberOfPanels++;
							DialogService.ShowAlertAsync("Configuration has been successfully imported.", "Import Successful", "OK");
						}
						else if (filePicked == true)
						{
							string message = string.Empty;
							if (task.Exception != null)
							{
								message = task.Exception.Message;
							}
							DialogService.ShowAlertAsync("Failed to import configuration file." + message, "Failure", "OK");
						}
					});
				});
			}
			else
			{
				// Reached when the stored panel count is already at or above MAXPROJECT. No picker
				// or permission request is shown.
				await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
			}
		}

		public ICommand EmptyAreaTapGesture
        {
            get { return new Command(EmptyAreaTapGestureAsync); }
        }

        /// <summary>
        /// A tap on an empty area only dismisses the enable-Bluetooth prompt.
        /// </summary>
        private void EmptyAreaTapGestureAsync()
        {
            SwitchBluetooth = false;
        }
        public ICommand CreateJobSiteCommand
        {
            get { return new Command(CreateJobSiteAsync); }
        }

        /// <summary>
        /// The limit check uses MAXPANELCREATED as last read in OnPageAppeared or lowered by
        /// DeleteProject. It is not re-read here.
        /// </summary>
        private void CreateJobSiteAsync()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {

                    if(MAXPANELCREATED < MAXPROJECT)
                    {
                        // CreateProjEnabled is false while the create page is being opened. A
                        // second tap in that window is ignored, and the flag is restored once
                        // navigation returns.
                        if (CreateProjEnabled == true)
                        {
                            CreateProjEnabled = false;
                            await NavigationService.NavigateToAsync(typeof(CreateJobSiteViewModel), ListofJobsSites, null, false);
                            CreateProjEnabled = true;
                        }
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
                    }
                });

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "CreateJobSiteAsync exception: " + ex.StackTrace);
            }
        }

        public ICommand ConnectPanelCommand
        {
            get { return new Command(ConnectPanelAsync); }
        }

        private async void ConnectPanelAsync()
        {
            // Panel connection state is tracked by the image file name, so these two strings are
            // both the displayed state and the branch selector. Changing either name breaks this
            // switch.
            if (PanelImage == "PanelNotConnected.png")
            {
                // Listens for the Bluetooth adapter turning off while a scan or connection is in
                // progress. On "TurnedOff" it resets all popups, clears the connected-panel marker
                // in Application.Current.Properties, drops the device, and unsubscribes itself so
                // later events are ignored.
                MessagingCenter.Subscribe<string>(this, "BLEAdapterStatus", (sender) =>
                {
                if (sender.Equals("TurnedOff"))
                    {
                        SwitchBluetooth = false;
                        IsBusy = false;
                        ShowPairedDevicesList = false;
                        ShowLicenseKeyPopUp = false;
                        PopulateToastMessageToUI("Panel disconnected...");
                        PanelImage = "PanelNotConnected.png";
                        Application.Current.Properties.Clear();
                        if (deviceForCommunication != null)
                        {
                            Error deviceConState;
                            deviceForCommunication.Disconnect(out deviceConState);
                            deviceForCommunication = null;
                        }
                        MessagingCenter.Unsubscribe<String>(this, "BLEAdapterStatus");
                    }
                });
                // Cleared so the list shows only devices reported during this scan. The duplicate
                // check in Report compares against this list.
                Devices.Clear();
                IsBusy = true;
                IsDiscovering = true;
                ActivityLabel = "Discovering...";
                String name = NativeCommandConstants.DISCOVER_DEVICES;
                var parameters = new Dictionary<String, Object>();
                // Limits discovery to devices whose id matches "Zenrerio".
                parameters.Add("DeviceDiscovery.DeviceIdFilter", "Zenrerio");
             
                // This view model is the requestor, so the final result of the scan comes back to
                // onSuccess or onFailure with the id stored in mDiscoveryRequest.
                IPayloadBuilder requestData = new GenericPayloadBuilder(parameters);
                IResponseParser<IList<IConnectedDevice>> responseParser = new DeviceDiscoveryResponseParser();
                CommunicationCommand<IList<IConnectedDevice>> discoveryCommand =
                    new CommunicationCommand<IList<IConnectedDevice>>(
                    name, requestData, responseParser, this);
                // Triggers action. Assumption - request id is never negative
                mDiscoveryRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(discoveryCommand);
            }
            else if (PanelImage == "PanelConnected.png")
            {
                // Only a confirmed answer disconnects. Cancelling leaves the panel and PanelImage
                // unchanged.
                bool disconnect = await DialogService.ConfirmAlertAsync("Do you want to disconnect from the panel?", "Disconnect Panel", "Disconnect", "CANCEL");
				if (disconnect)
				{
					if (deviceForCommunication == null)
					{
						deviceForCommunication = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
					}
					if (deviceForCommunication != null)
					{
						// Unlike DisconnectPanel, this path also sets IsBusy. DisconnectedDevice
						// or UnableToConnectToDevice clears it when the reply arrives.
						IsBusy = true;
						ActivityLabel = "Disconnecting...";
						String DISCONNECT = NativeCommandConstants.DISCONNECT_FROM_DEVICE;
						Dictionary<string, Object> parameters = new Dictionary<string, Object>();
						parameters.Add("DeviceCommunicator.DEVICE_KEY", deviceForCommunication);
						IPayloadBuilder payloadBuilder = new Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder(deviceForCommunication);
						IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
						IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
						CommunicationCommand<IConnectedDevice> connectDevice = new CommunicationCommand<IConnectedDevice>(DISCONNECT, payloadBuilder, responseParser, requestor);
						mDisconnectFromDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(connectDevice);
					}
				}
            }
        }

        #endregion

        #region filter project

        /// <summary>
        /// FilterText setter. An empty filter restores the full list saved in AllJobsSites when
        /// search opened. Matching is case-insensitive on site name or location, and the list is
        /// replaced rather than edited in place.
        /// </summary>
        private void FilterProject()
        {          
            if (ListofJobsSites != null)
            {
                if (string.IsNullOrEmpty(filterText))
                {
                    ListofJobsSites = AllJobsSites;
                    return;
                }
                // Example: the filter "main" matches a project named "Main Street" or one located
                // in "MAINTOWN", because both sides are lower-cased before Contains.
                var filteredItems = AllJobsSites.Where(x => x.SiteName.ToLower().Contains(filterText.ToLower()) || x.SiteLocation.ToLower().Contains(filterText.ToLower()));

                ListofJobsSites = ObservableCollectionUtil.ToObservableCollection(filteredItems);
            }

        }
        #endregion
        
        #region Commands

        public ICommand SearchJobSiteCommand
        {
            get { return new Command(SearchJobSiteAsync); }
        }

        private void SearchJobSiteAsync()
        {
            try
            {
                // Opening search clears the busy and panel-found overlays before switching the
                // header to the search bar.
                IsBusy = false;
                IsPanelFound = false;
                IsHeaderLayoutVisible = false;
                IsSearchLayoutVisible = true;
                // Saves the full list before filtering, so clearing the filter can restore it.
                AllJobsSites = ListofJobsSites;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "SearchJobSiteAsync exception: " + ex.StackTrace);
            }
        }

        public ICommand BackButtonCommand
        {
            get { return new Command(HideSearchView); }
        }

        public void HideSearchView()
        {
            // Clearing FilterText restores the full project list through FilterProject before the
            // header comes back.
            FilterText = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            // Also cancels the command with the last discovery id, so leaving search stops a
            // running scan.
            CancelCommandAsync();
        }
        public ICommand ConnectConnectionCommand
        {

            get { return new Command(ConnectConnectionAsync); }
        }

        private void ConnectConnectionAsync()
        {
         
        }

        public ICommand SkipConnectionCommand
        {
            get { return new Command(SkipConnectionAsync); }
        }

        /// <summary>
        /// Dismisses the panel-found state without connecting, and leaves any held device as it is.
        /// </summary>
        private void SkipConnectionAsync()
        {
            IsBusy = false;
            IsPanelFound = false;
        }



        public ICommand SwitchBluetoothCommand
        {

            get { return new Command(SwitchBluetoothCommandnAsync); }
        }

        private void SwitchBluetoothCommandnAsync()
        {
            try
            {
                SwitchBluetooth = false;
                // Bluetooth is enabled directly if BLUETOOTH_ADMIN is granted; otherwise
                // permission is requested, and the user has to tap again.
                Access access = Access.BLUETOOTH;
                if (DependencyService.Get<IConnectivity>().CheckPermission(access))
                {
                    DependencyService.Get<IConnectivity>().EnableBluetooth();
                }
                else
                {
                    DependencyService.Get<IConnectivity>().GetPermission(access, "Bluetooth");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "SwitchBluetoothCommandnAsync exception: " + ex.StackTrace);
            }
        }

        public ICommand RequestLicenseKeyCommand
        {
            get { return new Command(RequestLicenseKeyCommandAsync); }
        }

        private void RequestLicenseKeyCommandAsync()
        {
           
        }
        public ICommand VerifyLicenseCommand
        {
            get { return new Command(VerifyLicenseCommandAsync); }
        }

        /// <summary>
        /// Uses the parked device and the licence settings saved by ConnectedDevice when going to
        /// the panel-found page.
        /// </summary>
        private async void VerifyLicenseCommandAsync()
        {
            try
            {
                ShowLicenseKeyPopUp = false;
                deviceForCommunication = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                PanelImage = "PanelConnected.png";
                // The profile passed on is the one ConnectedDevice stored in licensesettings. If
                // no panel has been accepted yet, it is null.
                await NavigationService.NavigateToAsync(typeof(NewConnectionPanelFoundViewModel), ListofJobsSites, deviceForCommunication,licensesettings);
                // Cleared only after navigation returns.
                ActivityLabel = string.Empty;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "VerifyLicenseCommandAsync exception: " + ex.StackTrace);
            }
        }

        public ICommand CloseLicensePopupCommand
        {
            get { return new Command(CloseLicensePopupCommandAsync); }
        }

        private void CloseLicensePopupCommandAsync()
        {
            ShowLicenseKeyPopUp = false;
        }

      

        public ICommand ItemSelectedCommand
        {

            get { return new Command<JobSiteViewModel>(OnSelectItem); }
        }

        /// <summary>
        /// The connected device is passed with the project, so it is null when no panel has
        /// connected in this view model.
        /// </summary>
        private async void OnSelectItem(JobSiteViewModel item)
        {
            // IsLoadingPage is set through Task.Run, so the change is made on a worker thread.
            await Task.Run(() => { return IsLoadingPage = true; });
            // The project item is the first navigation argument, and the device is the third.
            await NavigationService.NavigateToAsync(typeof(ListOfPanelsPageViewModel), item, null, deviceForCommunication);
            await Task.Run(() => { return IsLoadingPage = false; });

        }

        public ICommand DeviceItemSelectedCommand
        {

            get { return new Command<IConnectedDevice>(OnDeviceSelectItem); }
        }
        /// <summary>
        /// A device that is already bonded is disconnected first, and its Status is checked again
        /// afterward. If the status is still "Bonded", the code either connects (when no device is
        /// held yet) or goes straight to the compatibility check with the device already held.
        /// </summary>
        private void OnDeviceSelectItem(IConnectedDevice item)
        {
            try
            {
                if (item != null)
                {
                if (item.Status == "Bonded")
                {
                    Error bondstate;
                    item.Disconnect(out bondstate);
                }

                if (item.Status != "Bonded")
                {
                        // Pairing uses the discovery parser with this view model as requestor. A
                        // pair reply reaches onSuccess, where the mpairRequest id triggers the
                        // connect.
                        string PAIR = NativeCommandConstants.PAIR_DEVICE;
                        Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                        parameters.Add(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.DEVICE, item);
                        IPayloadBuilder requestData = new GenericPayloadBuilder(parameters);
                        IResponseParser<IList<IConnectedDevice>> responseParser = new DeviceDiscoveryResponseParser();
                        CommunicationCommand<IList<IConnectedDevice>> discoveryCommand =
                            new CommunicationCommand<IList<IConnectedDevice>>(
                            PAIR, requestData, responseParser, this);
                        // Triggers action. Assumption - request id is never negative
                        mpairRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(discoveryCommand);

                }
                else if (deviceForCommunication == null)
                {
                    
                        // Connect replies go to a ConnectToDeviceRequestor, which matches them by
                        // mConnectToDeviceRequest.
                        String CONNECT = NativeCommandConstants.CONNECT_TO_DEVICE;
                        Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                        parameters.Add(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.DEVICE, item);
                        IPayloadBuilder requestData = new GenericPayloadBuilder(parameters);
                        IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                        IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                        CommunicationCommand<IConnectedDevice> connectDevice = new CommunicationCommand<IConnectedDevice>(CONNECT, requestData, responseParser, requestor);
                        mConnectToDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(connectDevice);

                        IsBusy = true;
                        IsDiscovering = false;
                        ActivityLabel = "Connecting to Panel";


                }
                else
                {

                        // The held device is reused, not the selected item, so the compatibility
                        // check runs against the panel already connected.
                        GetPanelSerialNumber(deviceForCommunication);

                }
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "OnDeviceSelectItem exception: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Parks the device before sending the request, so the response handlers can find it under
        /// "ConnectedPanel". The level 3 access code is sent with the serial number profile
        /// request.
        /// </summary>
        private void GetPanelSerialNumber(IConnectedDevice deviceforcommunication)
        {
            ShowPairedDevicesList = false;
            String GET_SERIALNO = GetSerialNumberProfile.GET_SERIAL_NUMBER_PROFILE;
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();
            parameters.Add(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.DEVICE, deviceforcommunication);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforcommunication);
            // An empty LicenseSetting is sent as request data.
            LicenseSetting requestData = new LicenseSetting();
            parameters.Add(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.REQUEST_DATA, requestData);
            parameters.Add(SendCommissioningProfile.LEVEL3ACCESS_CODE, "0000");
            IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(parameters);
            // The reply goes to a GetSerialNumberRequestor built on this view model and parsed by
            // GetLicenseSettingResParser.
            IRequestor<LicenseSetting> requestor = new GetSerialNumberRequestor<LicenseSetting>(this);
            IResponseParser<LicenseSetting> responseParser = new GetLicenseSettingResParser();
            CommunicationCommand<LicenseSetting> getPanelSerialNumber = new CommunicationCommand<LicenseSetting>(GET_SERIALNO, payloadBuilder, responseParser, requestor);
            // Unlike the other commands, this one names a communicator explicitly when it is sent.
            mGetSerialNoProfileRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(getPanelSerialNumber, BraneRen.Communicator.ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            IsBusy = true;
            ActivityLabel = "Checking Panel Compatibility";
        }

        #endregion Commands

        public void onSuccess(int requestId, IList<IConnectedDevice> response)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => {
                    // Pair and discovery share this callback, so the request id decides which one
                    // finished. After a pairing succeeds, the first device in the response is
                    // connected at once, which assumes a successful pair returns at least one
                    // device.
                    if (requestId == mpairRequest)
                    {
                        String CONNECT = NativeCommandConstants.CONNECT_TO_DEVICE;
                        Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                        // The connect targets the first device of the pairing reply.
                        parameters.Add(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.DEVICE, response[0]);
                        IPayloadBuilder requestData = new GenericPayloadBuilder(parameters);
                        IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                        IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                        CommunicationCommand<IConnectedDevice> connectDevice = new CommunicationCommand<IConnectedDevice>(CONNECT, requestData, responseParser, requestor);
                        mConnectToDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(connectDevice);

                        IsBusy = true;
                        ActivityLabel = "Connecting to Panel";
                    }
                    else
                    {
                        // Discovery finished. An empty Devices list means no panel ever reported
                        // progress, so the user is asked to check the dongle; otherwise the list
                        // stays open and only the discovery flag is cleared.
                        if (Devices.Count <= 0)
                        {
                            IsBusy = false;
                            IsDiscovering = false;
                            IsCancelEnabled = true;
                            PopulateMessageToUI("Please connect the dongle and try again", "Try Again");
                        }
                        else
                        {
                            IsDiscovering = false;
                            IsCancelEnabled = true;
                        }
                    }
                });


            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "onSuccess exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles failures of both discovery and pairing, since both use this view model as
        /// requestor. A Bluetooth-off error brings up the enable prompt, and any other error ends
        /// the scan state and allows cancelling.
        /// </summary>
        public void onFailure(int requestId, Error error)
        {
            Device.BeginInvokeOnMainThread(() => {
                if (error.ErrorCode == ErrorCode.BluetoothOff)
                {
                    IsBusy = false;
                    SwitchBluetooth = true;
                }
                else
                {
                    IsBusy = false;
                    SwitchBluetooth = false;
                    IsDiscovering = false;
                    IsCancelEnabled = true;
                }
            });
        }
        /// <summary>
        /// Called for each device found during discovery. The first report (while busy) swaps the
        /// spinner for the device list; later reports only add devices. Devices are kept unique by
        /// Address, so a panel seen twice during one scan appears once.
        /// </summary>
        void IProgress<Object>.Report(Object value)
        {
            if (value is IConnectedDevice)
            {
                // Device discovery operation has returned atleast one device hence setting flag
                if (IsBusy)
                {
                    IsBusy = false;
                    ShowPairedDevicesList = true;
                    IsCancelEnabled = false;
                }

                Boolean deviceItemExists = false;

                foreach (IConnectedDevice item in Devices)
                {
                    // Example: if a device with the same Address was already reported in this
                    // scan, a second report of it is dropped and the list size does not change.
                    if (item.Address == (value as IConnectedDevice).Address)
                    {
                        deviceItemExists = true;
                        break;
                    }
                }
                if (!deviceItemExists)
                {
                    Devices.Add(value as IConnectedDevice);
                }
            }
        }

       
        #region Navigation

        /// <summary>
        /// The error's message is used as the dialog title. Enabling follows the same permission
        /// rule as SwitchBluetoothCommandnAsync.
        /// </summary>
        internal async void AskBluetoothConcent(Error error)
        {
            bool choice = await DialogService.ConfirmAlertAsync("Enable Bluetooth?", error.Data.Message, "ENABLE", "CANCEL");
            if (choice)
            {
                var access = Access.BLUETOOTH;
                if (DependencyService.Get<IConnectivity>().CheckPermission(access))
                {
                    DependencyService.Get<IConnectivity>().EnableBluetooth();
                }
                else
                {
                    DependencyService.Get<IConnectivity>().GetPermission(access, "Bluetooth");
                }
            }
        }

        #endregion
            
        #region GET PANEL SERIAL NUMBER
        /// <summary>
        /// Entry point for a successful serial number profile reply; the work is done in
        /// ConnectedDevice.
        /// </summary>
        public void onDeviceConnected(LicenseSetting response)
        {
            ConnectedDevice(response);
        }

        /// <summary>
        /// Last profile from an accepted panel, kept for VerifyLicenseCommandAsync. A rejected
        /// panel does not overwrite it.
        /// </summary>
        public LicenseSetting licensesettings { get; set; }
        private void ConnectedDevice(LicenseSetting response)
        {

            // A panel is accepted only if it uses the Zenrerio loop protocol and supports the
            // config protocol. In both rejection branches the panel is disconnected after the
            // alert, so an incompatible panel is never left connected.
            if (response.LoopProtocol == LoopDriverProtocol.MorelyIAS)
            {
                if (response.IsConfigProtocolSupported)
                {
                    // Example: a SerialNumber of 12345 is shown as "Serial no : 12345".
                    PanelSerialNumber = ("Serial no : " + Convert.ToString(response.SerialNumber));
                    licensesettings = response;
                    // Navigation has to run on the main thread. The parked device is read back
                    // here, so deviceForCommunication matches what GetPanelSerialNumber parked.
                    Device.BeginInvokeOnMainThread(async () =>
                    {                        
                        deviceForCommunication = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                        PanelImage = "PanelConnected.png";
                        await NavigationService.NavigateToAsync(typeof(NewConnectionPanelFoundViewModel), ListofJobsSites, deviceForCommunication, response);                        
                        ShowPairedDevicesList = false;
                        IsBusy = false;
                        ActivityLabel = string.Empty;
                    });
                    
                }
                else
                {
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    ActivityLabel = string.Empty;
                    // The alert is not awaited, so DisconnectPanel starts while the alert is still
                    // showing.
                    DialogService.ShowAlertAsync("The panel you are trying to connect is incompatible with this App version.", "Version Incompatible", "OK");
                    DisconnectPanel();
                }
            }
            else
            {
                ShowPairedDevicesList = false;
                IsBusy = false;
                ActivityLabel = string.Empty;
                // As in the incompatible-version branch, the alert is not awaited before
                // disconnecting.
                DialogService.ShowAlertAsync("App supports only ZenrerioIAS protocol.", "Protocol Mismatch", "OK");
                DisconnectPanel();
            }

        }


        /// <summary>
        /// Called on a non-main thread; the handling is moved to the main thread because it changes
        /// bound properties and shows an alert.
        /// </summary>
        public void onDeviceConnectionFailed(Error error)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UnableToConnectToDevice(error);
            });

        }

        #endregion

        #region FAILED CONNECTION

        /// <summary>
        /// The error's message is replaced, so the user always sees the same generic failure text.
        /// </summary>
        private void UnableToConnectToDevice(Error error)
        {
            error.Data = new Exception("Failed to establish connection with panel. Please try again");
            IsBusy = false;
            ActivityLabel = "Failed";
            // The alert is not awaited. The label stays "Failed" until a later step changes it.
            DialogService.ShowAlertAsync(error.Data.Message, "Error", "OK");
        }

        #endregion

        #region DEVICE DISCONNECTION
        /// <summary>
        /// Reached from ConnectToDeviceRequestor when a disconnect succeeds with a device. The UI
        /// reset is marshalled to the main thread.
        /// </summary>
        private void onDeviceDisconnected(IConnectedDevice response)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DisconnectedDevice(response);
            });
        }
        /// <summary>
        /// Clearing Application.Current.Properties removes the connected-panel marker that
        /// OnPageAppeared and DeleteProject check.
        /// </summary>
        private void DisconnectedDevice(IConnectedDevice response)
        {
            // Resetting the image switches ConnectPanelAsync back to the discovery branch on the
            // next tap.
            PanelImage = "PanelNotConnected.png";
            PopulateToastMessageToUI("Panel disconnected...");
            IsBusy = false;
            Application.Current.Properties.Clear();
        }
        #endregion

        /// <summary>
        /// Shows the loading label and busy state, then starts the platform log export without
        /// awaiting it.
        /// </summary>
        private void ExportLogs()
        {
            ActivityLabel = "Loading...";
            IsBusy = true;


            DependencyService.Get<ILogExporter>().SendLogsAsync();
        }

        /// <summary>
        /// Receives connect and disconnect replies for the owning view model. Replies are routed by
        /// comparing their request ids with the view model's mConnectToDeviceRequest and
        /// mDisconnectFromDeviceRequest fields, which hold only the latest command of each kind.
        /// </summary>
        private class ConnectToDeviceRequestor<T> : IRequestor<IConnectedDevice>, IProgress<Object>
        {
            private HomeViewModel homeViewModel;

            public ConnectToDeviceRequestor(HomeViewModel homeViewModel)
            {
                // Keeps the view model, so the id fields are read when a reply arrives, not when
                // the command is created.
                this.homeViewModel = homeViewModel;
            }

            public void onFailure(int requestId, Error error)
            {
                // The connect and disconnect commands share this requestor, so a failure of either
                // is reported as a connection failure.
                if (requestId == homeViewModel.mConnectToDeviceRequest || requestId == homeViewModel.mDisconnectFromDeviceRequest)
                {
                    homeViewModel.onDeviceConnectionFailed(error);
                }
            }

            public void onSuccess(int requestId, IConnectedDevice response)
            {
                try
                {
                    // After a connect succeeds, the device is parked under "ConnectedPanel" so
                    // later screens and disconnect can find it, then the serial number and licence
                    // profile are requested to check compatibility.
                    if (requestId == homeViewModel.mConnectToDeviceRequest)
                    {
                        if (response != null)
                        {
                            // Sets the retry count to 4 for this connected device.
                            response.RetryCount = 4;
                            homeViewModel.deviceForCommunication = response;
                            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", response);
                            homeViewModel.GetPanelSerialNumber(response);
                            homeViewModel.PopulateToastMessageToUI("Device connected!!!");
                        }
                        else
                        {
                            // A successful connect reply with no device is treated as a failure:
                            // the busy state is cleared and the user is asked to retry.
                            homeViewModel.IsBusy = false;
                            homeViewModel.PopulateToastMessageToUI("Device connection failed. Please retry!!!");
                        }
                    }
                    else if (requestId == homeViewModel.mDisconnectFromDeviceRequest && response != null)
                    {
                        homeViewModel.onDeviceDisconnected(response);
                    }
                }
                catch
                {
                }
            }

            public void Report(Object value)
            {
            }
        }
    }
}
