using System;
using Honeywell.EVVOTRO.Tools.DataAccess;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using System.Collections.ObjectModel;
using System.Windows.Input;
using HydraCrossPlatform.DependencyServices;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Plugin.FilePicker.Abstractions;
using HydraCrossPlatform.Utils;
using Xamarin.Forms;
using Plugin.FilePicker;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.StringResources;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using BraneRen.Communicator.ResponseParsers;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using XamStorage;
using HydraCrossPlatform.PopupControl;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using HydraCrossPlatform.Validations;
using Honeywell.EVVOTRO.Tools.WelnoTec.Export;
using Newtonsoft.Json;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using ICommand = System.Windows.Input.ICommand;

#pragma warning disable
namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Acts as the requestor for discovery and pairing commands through onSuccess and onFailure,
    /// and as the progress sink that receives each discovered device through Report. Other command
    /// kinds use the nested requestor classes, which call back into this instance and compare
    /// replies against its request-id fields.
    /// </summary>
    internal class ListOfPanelsPageViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        /// <summary>
        /// Upper bound on stored panels. MAXPANELCREATED is compared against it before creating,
        /// quick-configuring or importing: with a count of 9 the action goes ahead, and with 10 the
        /// limit alert appears instead. The count is loaded from PanelAccess "getCount" when the
        /// page appears and again in ImportConfig, and DeletePanel lowers it by one.
        /// </summary>
        public const int MAXPANEL = 10;
        public int MAXPANELCREATED;
        /// <summary>
        /// Id of the panel named in a "SendReadConfig" message; SendOrReceiveCommand uses it to
        /// find the matching item in the displayed list.
        /// </summary>
        int SelectedpanelId;
        #region private variables

        private string siteName = string.Empty;

        private string licenseKeyStr = string.Empty;

        /// <summary>
        /// Panel targeted by a read that was requested through a message or navigation. The
        /// property getter creates an empty PanelSiteViewModel when none is set, so readers never
        /// get null, and ReceiveConfigCallback falls back to it when EditedPanel has no id.
        /// </summary>
        public PanelSiteViewModel selectedPanelFromSendReceive;

        public PanelSiteViewModel SelectedPanelFromSendReceive
        {
            get
            {
                if (selectedPanelFromSendReceive == null)
                    selectedPanelFromSendReceive = new PanelSiteViewModel();
                return selectedPanelFromSendReceive;
            }
            set
            {
                selectedPanelFromSendReceive = value;
                RaisePropertyChanged(() => SelectedPanelFromSendReceive);
            }
        }

        /// <summary>
        /// Panel whose action menu was opened last in MoreInfoAsync. Delete, date/time sync, send,
        /// import, export and the serial-number read all act on it. Like the other lazy getters in
        /// this class, the property never returns null; an empty panel has Id 0, which
        /// ReceiveConfigCallback treats as unset.
        /// </summary>
        public PanelSiteViewModel editedPanel;

        public PanelSiteViewModel EditedPanel
        {
            get
            {
                if (editedPanel == null)
                    editedPanel = new PanelSiteViewModel();
                return editedPanel;
            }
            set
            {
                editedPanel = value;
                RaisePropertyChanged(() => EditedPanel);
            }
        }

        /// <summary>
        /// Panel handed in as the second navigation argument; InitializeAsync copies its connection
        /// data onto every list entry with the same name.
        /// </summary>
        public PanelSiteViewModel ConnectedPanel { get; set; }

        #endregion

        #region public property
        /// <summary>
        /// Full list captured by SearchJobSiteAsync when search opens. FilterProject filters this
        /// snapshot rather than the displayed list, so narrowing and then widening the filter never
        /// loses panels. It stays null until search has been opened once.
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> AllPanelsForSelectedJobsite;

        /// <summary>
        /// Panels shown on the page. InitializeAsync, ShowListOfCreatedPanels and FilterProject
        /// each replace the whole collection, so code holding a reference to the old collection
        /// stops seeing later changes.
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> listofPanelsForSelectedJobsite;

        public ObservableCollection<PanelSiteViewModel> ListofPanelsForSelectedJobsite
        {
            get
            {
                if (listofPanelsForSelectedJobsite == null)
                    listofPanelsForSelectedJobsite = new ObservableCollection<PanelSiteViewModel>();
                return listofPanelsForSelectedJobsite;
            }
            set
            {
                listofPanelsForSelectedJobsite = value;
                RaisePropertyChanged(() => ListofPanelsForSelectedJobsite);
            }
        }

        public JobSiteViewModel selectedJobSites;
        public JobSiteViewModel SelectedJobSites
        {
            get
            {
                if (selectedJobSites == null)
                    selectedJobSites = new JobSiteViewModel();
                return selectedJobSites;
            }
            set
            {
                selectedJobSites = value;
                RaisePropertyChanged(() => SelectedJobSites);
            }
        }

        /// <summary>
        /// Send/read chooser, shown by the menu's sync action and hidden when either command
        /// starts, when a read begins, or when the empty area is tapped.
        /// </summary>
        private bool syncConfigPanelVisible;
        public bool SyncConfigPanelVisible
        {
            get { return syncConfigPanelVisible; }
            set
            {
                syncConfigPanelVisible = value;
                OnPropertyChanged("SyncConfigPanelVisible");
            }
        }

        private bool sendVisible;
        public bool SendVisible
        {
            get { return sendVisible; }
            set
            {
                sendVisible = value;
                RaisePropertyChanged(() => SendVisible);
            }
        }

        private bool readVisible;
        public bool ReadVisible
        {
            get { return readVisible; }
            set
            {
                readVisible = value;
                RaisePropertyChanged(() => ReadVisible);
            }
        }

        private bool isSearchLayoutVisible;
        public bool IsSearchLayoutVisible
        {
            get { return isSearchLayoutVisible; }
            set
            {
                isSearchLayoutVisible = value;
                OnPropertyChanged("IsSearchLayoutVisible");
            }
        }

        private bool isHeaderLayoutVisible;

        public bool IsHeaderLayoutVisible
        {
            get { return isHeaderLayoutVisible; }
            set
            {
                isHeaderLayoutVisible = value;
                OnPropertyChanged("IsHeaderLayoutVisible");
            }
        }

        /// <summary>
        /// A new value refilters at once, while setting the same value again does nothing. As a
        /// result, CloseSearch only restores the full list when a filter was active.
        /// </summary>
        private string filterText;
        public string FilterText
        {
            get { return filterText; }
            set
            {
                if (filterText != value)
                {
                    filterText = value;
                    OnPropertyChanged("FilterText");
                    RaisePropertyChanged(() => ListofPanelsForSelectedJobsite);
                    FilterProject();
                }
            }
        }


        public string SiteName
        {
            get { return siteName; }
            set
            {
                siteName = value;
                RaisePropertyChanged(() => SiteName);
            }
        }


        public string LicenseKeyStr
        {
            get { return licenseKeyStr; }
            set
            {
                licenseKeyStr = value;
                RaisePropertyChanged(() => LicenseKeyStr);
            }
        }

        private ValidatableObject<string> licenseKey;

        public ValidatableObject<string> LicenseKey
        {
            get { return licenseKey; }
            set
            {
                licenseKey = value;
                RaisePropertyChanged(() => LicenseKey);
            }
        }


        /// <summary>
        /// Placeholder text that UpdatePanelsHelpText overwrites with the real count and site name
        /// once panels are loaded.
        /// </summary>
        private string noofPanelsAvailable = "01 PANELS ON SITE";
        public string NoofPanelsAvailable
        {
            get { return noofPanelsAvailable; }
            set
            {
                noofPanelsAvailable = value;
                RaisePropertyChanged(() => NoofPanelsAvailable);
            }
        }

        private bool panelsAvailable;
        public bool PanelsAvailable
        {
            get { return panelsAvailable; }
            set
            {
                panelsAvailable = value;
                RaisePropertyChanged(() => PanelsAvailable);
            }
        }

        private bool noPanelsAvailable;
        public bool NoPanelsAvailable
        {
            get { return noPanelsAvailable; }
            set
            {
                noPanelsAvailable = value;
                RaisePropertyChanged(() => NoPanelsAvailable);
            }
        }

        /// <summary>
        /// Ids of the send and receive commissioning transfers. OnSleep and CloseApplication treat
        /// a non-zero value as a transfer to cancel, and set it back to 0 afterwards.
        /// </summary>
        public int mSendCommissionRequest;
        public int mReceiveCommissionRequest;

        /// <summary>
        /// Ids of the level-3 capability checks that run before a send and before a read; keeping
        /// them in separate fields gives the two checks distinct ids.
        /// </summary>
        public int mCheckLevel3Request;
        public int mReceiveCheckLevel3Request;

        private bool isActivityBusy;
        public bool IsActivityBusy
        {
            get { return isActivityBusy; }
            set { isActivityBusy = value; RaisePropertyChanged(() => IsActivityBusy); }
        }

        /// <summary>
        /// Access-code prompt. It opens after a compatible panel connects or a license key is
        /// verified, and closes when a four-character code is sent, on back handling, or when the
        /// adapter turns off.
        /// </summary>
        private bool level3AccessVisible;

        public bool Level3AccessVisible
        {
            get { return level3AccessVisible; }
            set { level3AccessVisible = value; RaisePropertyChanged(() => Level3AccessVisible); }
        }

        /// <summary>
        /// License-key prompt; a valid key in VerifyLicenseCommandAsync closes it, as do back
        /// handling and adapter loss.
        /// </summary>
        private bool showLicenseKeyPopUp;

        public bool ShowLicenseKeyPopUp
        {
            get { return showLicenseKeyPopUp; }
            set { showLicenseKeyPopUp = value; RaisePropertyChanged(() => ShowLicenseKeyPopUp); }
        }

        /// <summary>
        /// Id of the level-3 login. GetAccessCodeRequestor compares against it and against
        /// mSetDataTimeRequest to tell a login reply from a clock-setting reply, since both
        /// commands use the same requestor type.
        /// </summary>
        private int mGetLevel3AccessRequest;

        private int mSetDataTimeRequest;

        /// <summary>
        /// Access code typed by the user. ConnectToPanelCommandAsync accepts it only at length 4.
        /// It is sent again with a commissioning profile, and a successful login stores it on the
        /// panel.
        /// </summary>
        private string passCodeChar = string.Empty;

        private string panelname = string.Empty;
        public string Panelname
        {
            get { return panelname; }
            set { panelname = value; RaisePropertyChanged(() => Panelname); }
        }

        private string panelslno = string.Empty;
        public string Panelslno
        {
            get { return panelslno; }
            set { panelslno = value; RaisePropertyChanged(() => Panelslno); }
        }

        /// <summary>
        /// Ids of the connect and disconnect commands. ConnectToDeviceRequestor serves both and
        /// uses these ids to decide whether a reply starts the serial-number read or marks the
        /// panels disconnected.
        /// </summary>
        private int mConnectToDeviceRequest;

        private int mDisconnectFromDeviceRequest;

        private string receivingActivityLabel = string.Empty;
        public string ReceivingActivityLabel
        {
            get { return receivingActivityLabel; }
            set { receivingActivityLabel = value; RaisePropertyChanged(() => ReceivingActivityLabel); }
        }

        private string fetchingActivityLabel = string.Empty;
        public string FetchingActivityLabel
        {
            get { return fetchingActivityLabel; }
            set { fetchingActivityLabel = value; RaisePropertyChanged(() => FetchingActivityLabel); }
        }

        /// <summary>
        /// Id of the current discovery; it is cancelled when the user picks a device, presses
        /// cancel, or backs out through CloseApplication.
        /// </summary>
        private int mDiscoveryRequest;

        private bool showPairedDevicesList;

        private bool isCancelEnabled;

        private bool switchBluetooth;

        /// <summary>
        /// Application.Current.Properties key for the list of panel serial numbers whose license
        /// key has been verified; VerifyLicenseCommandAsync reads, extends and saves that list.
        /// Every Properties.Clear in this class removes this entry too.
        /// </summary>
        private readonly string PANEL_SERIAL_NUMBER_KEY = "com.zenrerio.hydra.PanelSerialNumber";

        public int mGetSerialNoProfileRequest;

        /// <summary>
        /// Backing store for Devices, filled by discovery progress reports and emptied at the start
        /// of each ConnectPanel.
        /// </summary>
        private ObservableCollection<IConnectedDevice> devices;

        private bool connectFired;

        /// <summary>
        /// Set by OnSleep when it cancels a transfer, so that OnResume shows the
        /// transfer-interrupted alert once and then resets it.
        /// </summary>
        private bool mbIsCommunicationInterrupted;
        #endregion

        #region Commands

        /// <summary>
        /// Each command property builds a new Command on every read, so bindings get a fresh object
        /// whenever they query. None of these commands has CanExecute logic.
        /// </summary>
        public ICommand BackButtonCommand { get { return new Command(BackButtonCommandAsync); } }

        public ICommand CreatePanelCommand { get { return new Command(CreatePanelAsync); } }

        public ICommand QuickConfigCommand { get { return new Command(QuickConfigCommandAsync); } }

        public ICommand ItemSelectedCommand { get { return new Command<PanelSiteViewModel>(OnSelectItem); } }

        public ICommand SearchJobSiteCommand { get { return new Command(SearchJobSiteAsync); } }

        public ICommand CloseSearchCommand { get { return new Command(CloseSearch); } }

        public ICommand MoreInfoPanelCommand { get { return new Command<object>(MoreInfoAsync); } }

        public ICommand EmptyAreaTapGesture { get { return new Command(EmptyAreaTapGestureAsync); } }

        public ICommand SendConfigurationCommand { get { return new Command(SendConfigurationCommandAsync); } }

        public ICommand ReceiveConfigurationCommand { get { return new Command(ReceiveConfigurationCommandAsync); } }

        public ICommand GetConfigurationCommand { get { return new Command(ReceiveConfigurationCommandAsync); } }

        public ICommand ResolveConflictsCommand { get { return new Command(ResolveConflictsCommandAsync); } }

        public ICommand ConnectToPanelCommand { get { return new Command(ConnectToPanelCommandAsync); } }

        public ICommand CancelCommand { get { return new Command(CancelCommandAsync); } }

        #endregion

        #region private methods


        // Executed whenever the page appears.
        public override async Task OnPageAppeared()
        {
            // Refreshes the stored panel count each time the page appears, so panels added
            // elsewhere are counted before the limit checks in CreatePanelAsync and
            // QuickConfigCommandAsync.
            MAXPANELCREATED = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "getCount");
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// When the app is backgrounded, only one transfer is cancelled, and a receive takes
        /// precedence over a send. Example: with mReceiveCommissionRequest = 7, request 7 is
        /// cancelled, the field is reset to 0, the read view is hidden and the interruption is
        /// flagged for OnResume; a pending send in that case stays untouched.
        /// </summary>
        public override void OnSleep()
        {
            if (mReceiveCommissionRequest != 0)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                mReceiveCommissionRequest = 0;
                mbIsCommunicationInterrupted = true;
                ReadVisible = false;
            }
            else if (mSendCommissionRequest != 0)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                mSendCommissionRequest = 0;
                mbIsCommunicationInterrupted = true;
                SendVisible = false;
            }
            base.OnSleep();
        }

        /// <summary>
        /// The alert is queued on the main thread and the flag is cleared straight away, so a
        /// second resume without a new interruption shows nothing.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (mbIsCommunicationInterrupted)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopulateMessageToUI(AppResources.transferInterrupted, AppResources.retry);
                });
                mbIsCommunicationInterrupted = false;
            }
        }

        #endregion

        #region Constructor
        public ListOfPanelsPageViewModel()
        {
            // Messages handled: "QuickConfigPanelData" adds one panel, "CreatedPanel" replaces the
            // whole list, "SendReadConfig" starts a read, and "BLEAdapterStatus" reports adapter
            // changes.
            MessagingCenter.Subscribe<PanelSiteViewModel>(this, "QuickConfigPanelData", AddQuickConfigPanels);
            MessagingCenter.Subscribe<ObservableCollection<PanelSiteViewModel>>(this, "CreatedPanel", ShowListOfCreatedPanels);
            MessagingCenter.Subscribe<List<object>>(this, "SendReadConfig", SendOrReceiveCommand);
            MessagingCenter.Subscribe<string>(this,
                            "BLEAdapterStatus", (sender) =>
                            {
                                BluetoothDisconnectedCallback(sender);
                            });
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            // The adapter-status subscription is dropped again here. ConnectPanel subscribes
            // afresh before each discovery, and BluetoothDisconnectedCallback unsubscribes after
            // it handles "TurnedOff".
            MessagingCenter.Unsubscribe<string>(this,
                           "BLEAdapterStatus");
        }

        /// <summary>
        /// Only the message "TurnedOff" has an effect; any other value is ignored. It hides every
        /// dialog and progress view and cancels the send, receive, send-side level-3 check and
        /// serial-number requests. It then marks the edited panel disconnected, clears all shared
        /// Properties entries and closes the held device link. The EditedPanel test always passes,
        /// because the getter creates a panel when none is set.
        /// </summary>
        private void BluetoothDisconnectedCallback(string sender)
        {
            if (sender.Equals("TurnedOff"))
            {
                SendVisible = false;
                ReadVisible = false;
                SwitchBluetooth = false;
                IsBusy = false;
                ShowPairedDevicesList = false;
                ShowLicenseKeyPopUp = false;
                Level3AccessVisible = false;
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mCheckLevel3Request);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetSerialNoProfileRequest);
                PopulateToastMessageToUI("Panel disconnected...");
                if (EditedPanel != null)
                {
                    EditedPanel.IsPanelConnected = false;
                    Application.Current.Properties.Clear();
                }
                if (ConnectedDeviceobj != null)
                {
                    Error error = null;
                    ConnectedDeviceobj.Disconnect(out error);
                    ConnectedDeviceobj = null;
                }
                MessagingCenter.Unsubscribe<string>(this, "BLEAdapterStatus");
            }

        }


        /// <summary>
        /// The list layout is: [0] the action text, [1] the PanelSiteViewModel to act on, and, when
        /// the list arrives through InitializeAsync, [2] the device. Only "READ CONFIGURATION"
        /// starts work. The panel is looked up by id in the displayed list, so the list must
        /// already be loaded, and its name, serial number and connection time are refreshed before
        /// ReceiveConfig runs.
        /// </summary>
        private void SendOrReceiveCommand(List<object> obj)
        {

            if (Convert.ToString(obj[0]) == "READ CONFIGURATION")
            {
                SelectedpanelId = ((PanelSiteViewModel)obj[1]).Id;
                SelectedPanelFromSendReceive = ListofPanelsForSelectedJobsite.Where(i => i.Id == SelectedpanelId).FirstOrDefault();
                SelectedPanelFromSendReceive.PanelName = ((PanelSiteViewModel)obj[1]).PanelName;
                SelectedPanelFromSendReceive.PanelSerialNumber = ((PanelSiteViewModel)obj[1]).PanelSerialNumber;
                SelectedPanelFromSendReceive.IsPanelConnected = true;
                SelectedPanelFromSendReceive.LastConnected = DateTime.Now;
                SelectedPanelFromSendReceive.LastConnectedString = SelectedPanelFromSendReceive.LastConnected.ToString("MM/dd/yyyy");
                // Properties is cleared before adding, so only one panel is ever recorded as
                // connected; the variant goes first, as the home reads it back.
                Application.Current.Properties.Clear();
                Application.Current.Properties.Add("PanelVariant", SelectedPanelFromSendReceive.PanelTypeVariant);
                Application.Current.Properties.Add(Convert.ToString(SelectedPanelFromSendReceive.Id), SelectedPanelFromSendReceive.IsPanelConnected);
                ReceiveConfig(SelectedPanelFromSendReceive);
            }
        }

        /// <summary>
        /// The device count is summed over all loops: loops holding 3 and 5 devices give
        /// NoOfDevices = 8. A new panel goes to the top of the list and one already present is not
        /// added twice, but the count and header are recomputed either way.
        /// </summary>
        private void AddQuickConfigPanels(HydraCrossPlatform.ViewModels.UIModels.PanelSiteViewModel obj)
        {
            obj.NoOfDevices = obj.ListofLoops.Select(item => item.ListofDevices.Count).Sum();
            if (!ListofPanelsForSelectedJobsite.Contains(obj))
            {
                ListofPanelsForSelectedJobsite.Insert(0, obj);
            }
            this.NoPanelsAvailable = false;
            this.PanelsAvailable = true;
            UpdatePanelsHelpText();
        }

        /// <summary>
        /// Builds the header text from the list size. Three panels in site "North" give "3 Panels
        /// in North", and a single panel gives "1 Panel in North". Callers run it only when the
        /// list is not empty.
        /// </summary>
        private void UpdatePanelsHelpText()
        {
            int panelCount = ListofPanelsForSelectedJobsite.Count;
            string pLabel = panelCount > 1 ? " Panels in " : " Panel in ";
            NoofPanelsAvailable = string.Concat(panelCount, pLabel, SelectedJobSites.SiteName);
        }

        /// <summary>
        /// Replaces the list with the collection sent by the create page. Each panel's connected
        /// flag is restored from Application.Current.Properties where an entry keyed by its id
        /// exists, and its next service date is formatted as MM/dd/yyyy for display.
        /// </summary>
        private void ShowListOfCreatedPanels(ObservableCollection<PanelSiteViewModel> obj)
        {
            ListofPanelsForSelectedJobsite = obj;
            this.NoPanelsAvailable = false;
            this.PanelsAvailable = true;
            UpdatePanelsHelpText();
            foreach (PanelSiteViewModel panels in ListofPanelsForSelectedJobsite)
            {
                if (Application.Current.Properties.Count > 0)
                {
                    if (Application.Current.Properties.Keys.Contains(panels.Id.ToString()))
                    {
                        panels.IsPanelConnected = (bool)Application.Current.Properties[(panels.Id.ToString())];
                    }
                }
                panels.NextServiceDateString = panels.PanelGeneralSettings.NextServiceDate.ToString("MM/dd/yyyy");
            }
        }

        /// <summary>
        /// Runs the load on the calling UI thread; Task.Yield lets the caller return before the database
        /// work starts. Panels are inserted at index 0, so the list shows them in the reverse of
        /// the order GetListOfPanels returns.
        /// </summary>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            await ((Func<Task>)(async () =>
            {
                await Task.Yield();
                SelectedJobSites = navigationData as JobSiteViewModel;
                List<BaseDataModel> panelModels = DatabaseUtility.GetListOfPanels(SelectedJobSites.Id);
                // The job site's own collection is emptied and refilled, and the page list then
                // shares that same instance. Later additions or removals on the page list
                // therefore also change the job site's panels.
                SelectedJobSites.ListOfJobSitePanels.Clear();
                foreach (BaseDataModel panelModel in panelModels)
                {
                    ((PanelDetailsModel)panelModel).jobSiteModel = SelectedJobSites;
                    PanelSiteViewModel panelSite = DatabaseUtility.GetUpdatedPanelDetails((PanelDetailsModel)panelModel);
                    SelectedJobSites.ListOfJobSitePanels.Insert(0, panelSite);
                }
                SiteName = SelectedJobSites.SiteName;
                ListofPanelsForSelectedJobsite = SelectedJobSites.ListOfJobSitePanels;

                // The "PanelVariant" entry is skipped, since its key matches no id; the entry
                // taken is the panel-id entry, Properties holding at most one connected panel.
                if (Application.Current.Properties.Count > 0)
                {
                    KeyValuePair<string, object> panelValue = Application.Current.Properties.FirstOrDefault(p => p.Key != "PanelVariant");
                    PanelSiteViewModel connectedPanel = ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.Id.ToString().Equals(panelValue.Key));
                    if (connectedPanel != null)
                        connectedPanel.IsPanelConnected = (bool)panelValue.Value;
                }

                if (ListofPanelsForSelectedJobsite.Count == 0)
                {
                    NoPanelsAvailable = true;
                    PanelsAvailable = false;
                }
                else
                {
                    NoPanelsAvailable = false;
                    PanelsAvailable = true;
                    UpdatePanelsHelpText();
                    foreach (PanelSiteViewModel panel in ListofPanelsForSelectedJobsite)
                    {
                        panel.JobSiteName = SiteName;
                    }
                }

                // The second argument names a connected panel and is matched by PanelName. Every
                // panel with that name gets the connection time, serial number and level-3 code,
                // and is written back to the database with an update.
                if (navigationData2 != null)
                {
                    ConnectedPanel = navigationData2 as PanelSiteViewModel;
                    if (ConnectedPanel != null)
                    {
                        foreach (PanelSiteViewModel panel in ListofPanelsForSelectedJobsite)
                        {
                            if (ConnectedPanel.PanelName == panel.PanelName)
                            {
                                panel.IsPanelConnected = true;
                                panel.LastConnected = DateTime.Now;
                                panel.LastConnectedString = panel.LastConnected.ToString("MM/dd/yyyy");
                                panel.SerialNumber = ConnectedPanel.SerialNumber;
                                panel.PanelSerialNumber = ConnectedPanel.SerialNumber;
                                panel.Level3AccessCode = ConnectedPanel.Level3AccessCode;

                                // A fresh PanelDetailsModel is filled field by field from the view
                                // model, so the Update call stores the new serial number and
                                // connection time together with the unchanged fields.
                                PanelDetailsModel panelDetails = new PanelDetailsModel();
                                panelDetails.Id = panel.Id;
                                panelDetails.LastConnected = panel.LastConnected;
                                panelDetails.SerialNumber = panel.SerialNumber;
                                panelDetails.ProjectID = panel.ProjectID;
                                panelDetails.PanelLocation = panel.PanelLocation;
                                panelDetails.PanelName = panel.PanelName;
                                panelDetails.NumberOfLoops = panel.NumberOfLoops;
                                panelDetails.LastModifiedTimeStamp = panel.LastModifiedTimeStamp;
                                panelDetails.NextServiceDate = panel.NextServiceDate;
                                panelDetails.ISDeleted = panel.ISDeleted;
                                panelDetails.ISMigrated = panel.ISMigrated;
                                panelDetails.AppVersion = panel.AppVersion;
                                panelDetails.GeneralOptionsID = panel.GeneralOptionsID;
                                panelDetails.CreatedTimeStamp = panel.CreatedTimeStamp;
                                await DatabaseUtility.PerformPanelDetailsOperation(panelDetails, DatabaseUtility.DatabaseOperation.Update, false);
                            }
                        }
                    }
                }

                // The third argument is either the device itself or a "SendReadConfig"-style list.
                // For a list, element 2 is the device and a read starts at once; an empty list is
                // ignored.
                if (navigationData3 != null)
                {
                    if (navigationData3 is IConnectedDevice)
                    {
                        ConnectedDeviceobj = navigationData3 as IConnectedDevice;
                    }
                    else if (navigationData3 is List<object> && ((List<object>)navigationData3).Count > 0)
                    {
                        ConnectedDeviceobj = ((List<object>)navigationData3)[2] as IConnectedDevice;
                        SendOrReceiveCommand((List<object>)navigationData3);
                    }
                }
            }))();
        }

        /// <summary>
        /// Deletion asks for confirmation first, and a connected panel gets its own prompt and a
        /// disconnect request before the delete. On confirmation the panel is removed from the
        /// database, the displayed list and the search snapshot. The empty/non-empty flags and
        /// header are then updated, and MAXPANELCREATED is lowered so a new panel can be created
        /// without reloading the page.
        /// </summary>
        private async void DeletePanel()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                bool onyes = false;

                if (EditedPanel.IsPanelConnected)
                {
                    onyes = await DialogService.ConfirmAlertAsync("The Panel " + EditedPanel.PanelName + " which you are trying to delete is connected. Do you still want to delete the panel?", "Delete Panel", "DELETE", "CANCEL");
                    if (onyes)
                    {
                        DisconnectPanel();
                    }
                }
                else
                    onyes = await DialogService.ConfirmAlertAsync("Do you want to delete " + EditedPanel.PanelName + " Panel?", "Delete Panel", "DELETE", "CANCEL");
                {
                    if (onyes)
                    {


                        this.ReceivingActivityLabel = string.Empty;
                        this.FetchingActivityLabel = "Deleting Panel...";
                        this.IsBusy = true;

                        DatabaseUtility.DeletePanelDetails(EditedPanel.Id);

                        ListofPanelsForSelectedJobsite.Remove(EditedPanel);
                        if (AllPanelsForSelectedJobsite != null)
                            AllPanelsForSelectedJobsite.Remove(EditedPanel);

                        if (ListofPanelsForSelectedJobsite.Count == 0)
                        {
                            this.NoPanelsAvailable = true;
                            this.PanelsAvailable = false;
                        }
                        else
                        {
                            NoPanelsAvailable = false;
                            this.PanelsAvailable = true;
                            UpdatePanelsHelpText();
                        }

                        this.IsBusy = false;
                        this.ReceivingActivityLabel = string.Empty;
                        this.FetchingActivityLabel = string.Empty;
                        MAXPANELCREATED--;

                    }
                }
            });
        }

        /// <summary>
        /// IsActivityBusy stays true for the whole awaited navigation. The current device is passed
        /// along so the details page receives the same link.
        /// </summary>
        private async void OnSelectItem(PanelSiteViewModel item)
        {
            if (item != null)
            {
                IsActivityBusy = true;
                await NavigationService.NavigateToAsync(typeof(PanelDetailsPageViewModel), item, false, this.ConnectedDeviceobj);
                IsActivityBusy = false;
            }
        }

        /// <summary>
        /// Navigation runs on the main thread. The limit check uses the count loaded when the page
        /// appeared, or the count lowered by DeletePanel. The create page receives the job site and
        /// the current list.
        /// </summary>
        private void CreatePanelAsync()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
               
                if (MAXPANELCREATED < MAXPANEL)
                    await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), false, SelectedJobSites, ListofPanelsForSelectedJobsite);
                else
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
            });
        }

        /// <summary>
        /// Same limit check as CreatePanelAsync, using the count from the last refresh; the
        /// quick-configure page receives the job site.
        /// </summary>
        private void QuickConfigCommandAsync()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (MAXPANELCREATED < MAXPANEL)
                    await NavigationService.NavigateToAsync(typeof(QuickConfigurePageViewModel), this.SelectedJobSites, null, null);
                else
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
            });
        }

        /// <summary>
        /// Tells the previous page what changed before leaving. A non-empty list is sent as
        /// "PanelList", and an empty one sends the job site as "SelectedJob".
        /// </summary>
        public async void BackButtonCommandAsync()
        {

            if (ListofPanelsForSelectedJobsite.Count > 0)
            {
                MessagingCenter.Send<ObservableCollection<PanelSiteViewModel>>(ListofPanelsForSelectedJobsite, "PanelList");
            }
            else if (ListofPanelsForSelectedJobsite.Count == 0)
            {
                MessagingCenter.Send<JobSiteViewModel>(SelectedJobSites, "SelectedJob");
            }
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Dashes are stripped before validation, so "AB-CD" is checked as "ABCD". The serial
        /// number stored by the last ConnectedDevice call must be at least 1,000,000: integer
        /// division gives 1234567 / 1000000 = 1, which passes, while 999999 / 1000000 = 0 leads to
        /// the support alert. If ValidateRegistrationKey throws, the error is reported and logged,
        /// and the method returns with the key prompt still open.
        /// </summary>
        private void VerifyLicenseCommandAsync()
        {
            IsBusy = true;
            string license = LicenseKeyStr.Replace("-", "");

            if (licensesettings.SerialNumber / 1000000 > 0)
            {
                try
                {
                    PanelRegistration.ValidateRegistrationKey(license, (uint)licensesettings.SerialNumber);
                }
                catch (Exception e)
                {
                    Error error = new Error { Data = e, ErrorCode = ErrorCode.VERIFY_PANEL_LICENSE_KEY_FAILURE };
                    ExceptionHandler.ExceptionHandlerInstance.handleException("ListOfPanelPageViewModel", error);
                    DependencyService.Get<ILogger>().Error("ListOfPanelsPageViewModel", "VerifyLicenseCommandAsync exception: " + e.StackTrace);
                    IsBusy = false;
                    return;
                }

                bool SerialNumberAvailable = false;

                List<int> devicesSerialNumbersList = null;
                object obj = null;

                // Properties may hold no entry under this key, or an entry of another type; either
                // case starts an empty list. The serial number is appended only once, then the
                // list is written back and SavePropertiesAsync is started without awaiting it.
                if (Application.Current.Properties.ContainsKey(PANEL_SERIAL_NUMBER_KEY))
                    obj = Application.Current.Properties[PANEL_SERIAL_NUMBER_KEY];

                if (obj != null && obj is List<int>)
                    devicesSerialNumbersList = (List<int>)obj;

                if (devicesSerialNumbersList == null)
                    devicesSerialNumbersList = new List<int>();

                if (devicesSerialNumbersList.Contains(licensesettings.SerialNumber))
                    SerialNumberAvailable = true;

                if (!SerialNumberAvailable)
                    devicesSerialNumbersList.Add(licensesettings.SerialNumber);

                Application.Current.Properties[PANEL_SERIAL_NUMBER_KEY] = devicesSerialNumbersList;
                Application.Current.SavePropertiesAsync();

                // After an accepted key the license prompt closes and the access-code prompt opens
                // with an empty code.
                ShowLicenseKeyPopUp = false;

                PassCodeChar = string.Empty;
                Level3AccessVisible = true;
            }
            else
            {
                DialogService.ShowAlertAsync("Please contact customer support as Panel serial number is invalid!", "Error", "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Sends the typed code as a LEVEL3_LOGIN. Exactly four characters are required, so "123"
        /// or "12345" only shows a warning. The reply goes to GetAccessCodeRequestor, which marks
        /// the panel connected on success and disconnects after a wrong code or a failure.
        /// </summary>
        private void ConnectToPanelCommandAsync()
        {
            if (PassCodeChar.Length == 4)
            {
                Level3AccessVisible = false;
                this.ReceivingActivityLabel = string.Empty;
                this.FetchingActivityLabel = "Connecting...";
                IsBusy = true;
                string request = GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE;
                var payload = new Dictionary<string, object>() {
                    {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                    {PayloadBuilder.REQUEST_DATA, PassCodeChar},
                    {SendCommissioningProfile.PROFILE_ACTION, ProfileAction.LEVEL3_LOGIN}
                };

                IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
                IRequestor<bool> requestor = new GetAccessCodeRequestor<bool>(this);
                IResponseParser<bool> resParser = new GetAccessCodeResParser();
                CommunicationCommand<bool> comm = new CommunicationCommand<bool>(request, pBuilder, resParser, requestor);
                mGetLevel3AccessRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            }
            else
                DialogService.ShowAlertAsync("Please enter valid access code.", "Warning", "OK");

        }

        #endregion

        #region Panel List View -> In Connected Devices
        /// <summary>
        /// Called after a read completes. It reloads the panel from PanelAccess, rebuilds the view
        /// model, marks it connected as of now and attaches its general settings. The new object
        /// then replaces the list entry with the same id, keeping its position. EditedPanel is used
        /// when it has an id; otherwise the panel chosen through "SendReadConfig" is refreshed. If
        /// no entry has that id, IndexOf receives null, returns -1, and the list stays as it is.
        /// </summary>
        internal void ReceiveConfigCallback()
        {
            if (EditedPanel.Id != 0)
            {
                var panelSrc = (Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelDetailsModel>(typeof(PanelAccess), "Get", EditedPanel.Id);
                EditedPanel = DatabaseUtility.GetUpdatedPanelDetails(panelSrc);
                EditedPanel.PanelName = panelSrc.PanelName;
                EditedPanel.PanelLocation = panelSrc.PanelLocation;
                EditedPanel.IsPanelConnected = true;
                EditedPanel.PanelSerialNumber = panelSrc.SerialNumber;
                EditedPanel.LastConnected = DateTime.Now;
                EditedPanel.LastConnectedString = EditedPanel.LastConnected.ToString("MM/dd/yyyy");
                var model = DatabaseUtility.GetPanelGeneralSettings(panelSrc.GeneralOptionsID);
                EditedPanel.PanelGeneralSettings = model as GeneralOptionsDataModel;
                var index = ListofPanelsForSelectedJobsite.IndexOf(ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.Id == EditedPanel.Id));
                if (index > -1)
                {
                    ListofPanelsForSelectedJobsite[index] = EditedPanel;
                    return;
                }
            }
            else if (SelectedPanelFromSendReceive.Id != 0 && SelectedPanelFromSendReceive != null)
            {
                var panelSrc = (Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelDetailsModel>(typeof(PanelAccess), "Get", SelectedPanelFromSendReceive.Id);
                SelectedPanelFromSendReceive = DatabaseUtility.GetUpdatedPanelDetails(panelSrc);
                SelectedPanelFromSendReceive.PanelName = panelSrc.PanelName;
                SelectedPanelFromSendReceive.PanelLocation = panelSrc.PanelLocation;
                SelectedPanelFromSendReceive.IsPanelConnected = true;
                SelectedPanelFromSendReceive.LastConnected = DateTime.Now;
                SelectedPanelFromSendReceive.LastConnectedString = SelectedPanelFromSendReceive.LastConnected.ToString("MM/dd/yyyy");
                SelectedPanelFromSendReceive.PanelSerialNumber = panelSrc.SerialNumber;
                var model = DatabaseUtility.GetPanelGeneralSettings(panelSrc.GeneralOptionsID);
                SelectedPanelFromSendReceive.PanelGeneralSettings = model as GeneralOptionsDataModel;

                var index = ListofPanelsForSelectedJobsite.IndexOf(ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.Id == SelectedPanelFromSendReceive.Id));

                if (index > -1)
                {
                    ListofPanelsForSelectedJobsite[index] = SelectedPanelFromSendReceive;
                }
            }
        }

        /// <summary>
        /// Opens the native action menu anchored to the tapped control. A connected panel offers
        /// disconnect, send/read and date/time sync, while a disconnected one offers connect
        /// instead. Both menus share open, edit, import, export and delete, and every action works
        /// on the EditedPanel set here.
        /// </summary>
        private void MoreInfoAsync(object value)
        {
            EditedPanel = (PanelSiteViewModel)value;

            if (EditedPanel.IsPanelConnected)
            {
                var actions = new Dictionary<string, Action>
                {

                    { "Open Panel", OpenPanel },
                    { "Edit Panel", EditPanel },

                    { "Disconnect from Panel", DisconnectPanel },
                    { "Send to Panel/Read from Panel", SyncConfigurationwithPanel },
                    { "Sync Date/Time", SyncDateTime },
                    { "Open Saved Configuration File", ImportConfig },
                    { "Share Configuration File", ExportConfig },
                    { "Delete Panel",DeletePanel }
                };

                View nativeControl = (View)((PanelSiteViewModel)value).SelectedControl;
                DependencyService.Get<INativePopup>().DisplayNativePopup(nativeControl, actions);
            }
            else
            {
                var actions = new Dictionary<string, Action>
                {

                    { "Open Panel", OpenPanel },
                    { "Edit Panel", EditPanel },

                    { "Connect to Panel", ConnectPanel },
                    { "Open Saved Configuration File", ImportConfig },
                    { "Share Configuration File", ExportConfig },
                    { "Delete Panel",DeletePanel }
                };

                View nativeControl = (View)((PanelSiteViewModel)value).SelectedControl;
                DependencyService.Get<INativePopup>().DisplayNativePopup(nativeControl, actions);
            }
        }

        private void OpenPanel()
        {
            OnSelectItem(EditedPanel);
        }

        /// <summary>
        /// Tapping outside closes the send/read chooser and the enable-Bluetooth prompt.
        /// </summary>
        private void EmptyAreaTapGestureAsync()
        {
            SyncConfigPanelVisible = false;
            SwitchBluetooth = false;
        }

        /// <summary>
        /// This method used to connect the panel.
        /// </summary>
        private async void ConnectPanel()
        {

            // The adapter-status handler is attached for the span of this connection, so turning
            // Bluetooth off mid-flow resets the page.
            MessagingCenter.Subscribe<string>(this,
                            "BLEAdapterStatus", (sender) =>
                            {
                                BluetoothDisconnectedCallback(sender);
                            });

            // Discovery starts from an empty device list, so entries from an earlier scan do not
            // linger.
            if (Devices != null && Devices.Count > 0) { Devices.Clear(); }

            IsBusy = true;
            IsDiscovering = true;
            connectFired = false;

            // Only one panel may be connected at a time. If any list entry is already connected,
            // the user is asked to disconnect it, and either answer ends this call without
            // discovering; Connect has to be chosen again afterwards.
            if (ListofPanelsForSelectedJobsite.Count > 0)
            {
                var panelAlreadyConnected = ListofPanelsForSelectedJobsite.Where(x => x.IsPanelConnected).ToList().FirstOrDefault();

                if (panelAlreadyConnected != null)
                {
                    bool onyes = await DialogService.ConfirmAlertAsync("Panel with panel name " + panelAlreadyConnected.PanelName + " is already connected. Do you want to disconnect it ?", "Disconnect panel", "DISCONNECT", "CANCEL");

                    if (onyes)
                    {
                        DisconnectPanel();
                        return;
                    }

                    IsBusy = false;
                    return;
                }
            }
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Discovering...";
            string request = NativeCommandConstants.DISCOVER_DEVICES;
            // Discovery is filtered to device ids matching "Zenrerio".
            var payload = new Dictionary<string, object>()
            {
                { "DeviceDiscovery.DeviceIdFilter", "Zenrerio" }
            };

            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<IList<IConnectedDevice>> resParser = new DeviceDiscoveryResponseParser();
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.CommunicationCommand<IList<IConnectedDevice>> comm = new CommunicationCommand<IList<IConnectedDevice>>(request, pBuilder, resParser, this);
            // This instance is the requestor, so discovery reports each device through
            // IProgress.Report and finishes through this class's onSuccess or onFailure.
            mDiscoveryRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm);
        }

        private void SyncConfigurationwithPanel()
        {
            SyncConfigPanelVisible = true;
        }

        /// <summary>
        /// This method is to disconnect from the panel.
        /// </summary>
        private void DisconnectPanel()
        {

            // When no device is held, the device parked under "ConnectedPanel" by the connect step
            // is used.
            if (ConnectedDeviceobj == null)
                ConnectedDeviceobj = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
            this.IsBusy = true;
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Disconnecting...";
            string request = NativeCommandConstants.DISCONNECT_FROM_DEVICE;

            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new PayloadBuilder(ConnectedDeviceobj);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<IConnectedDevice> resParser = new ConnectToDeviceResponseParser();
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.CommunicationCommand<IConnectedDevice> comm = new CommunicationCommand<IConnectedDevice>(request, pBuilder, resParser, requestor);
            mDisconnectFromDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm);
            // deviceForCommunication is cleared at once, before the disconnect reply arrives, so
            // the next device selection runs a full connect instead of reusing the old link.
            deviceForCommunication = null;
        }
        /// <summary>
        /// This method is to send the configuration to the panel.
        /// </summary>
        private void SendConfigurationCommandAsync()
        {
            // Before a send, the panel is asked for its capabilities with a PANEL_LEVEL3_CHECK,
            // and CheckPanelLevel3Enabled receives the result. As in the other commands, the
            // device falls back to the parked one.
            SyncConfigPanelVisible = false;
            IsBusy = true;
            ReceivingActivityLabel = string.Empty;
            FetchingActivityLabel = "Checking for commission mode...";
            string request = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;


            if (ConnectedDeviceobj == null)
            {
                var parkedDevice = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (parkedDevice != null)
                    ConnectedDeviceobj = parkedDevice;
            }

            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                {SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK}
            };

            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<PanelCapabilities> requestor = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<PanelCapabilities> resParser = new GetPanelCapabilitiesResParser();
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.CommunicationCommand<PanelCapabilities> comm = new CommunicationCommand<PanelCapabilities>(request, pBuilder, resParser, requestor);
            mCheckLevel3Request = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }
        /// <summary>
        /// This method is to read configuration from the panel.
        /// </summary>
        private  void ReceiveConfigurationCommandAsync()
        {
            // Same capability check as the send path, with the id kept in
            // mReceiveCheckLevel3Request.
            SyncConfigPanelVisible = false;
            IsBusy = true;
            ReceivingActivityLabel = string.Empty;
            FetchingActivityLabel = "Checking panel Configuration...";
            string request = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;

            if (ConnectedDeviceobj == null)
            {
                var parkedDevice = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (parkedDevice != null)
                    ConnectedDeviceobj = parkedDevice;
            }

            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                {SendCommissioningProfile.PROFILE_ACTION,  ProfileAction.PANEL_LEVEL3_CHECK}
            };

            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<PanelCapabilities> requestor = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<PanelCapabilities> resParser = new GetPanelCapabilitiesResParser();

            var comm = new CommunicationCommand<PanelCapabilities>(request, pBuilder, resParser, requestor);
            mReceiveCheckLevel3Request = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }
        #endregion

        /// <summary>
        /// This method to is to send configuration to panel.
        /// </summary>
        public void SendCommissioningProfileToPanel()
        {
            // The commissioning profile of EditedPanel is loaded from the database and sent
            // together with the typed level-3 code. IsBusy is turned off while SendVisible, raised
            // by PreConfigCheck, shows the transfer. Any exception while building or issuing the
            // command is only logged, and no new request id is stored.
            try
            {
                IsBusy = false;
                Panelname = EditedPanel.PanelName;
                Panelslno = EditedPanel.PanelSerialNumber;
                this.ReceivingActivityLabel = string.Empty;
                this.FetchingActivityLabel = "Sending Commissioning Profile...";
                string request = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;

                if (ConnectedDeviceobj == null)
                {
                    var parkedDevice = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                    if (parkedDevice != null)
                        ConnectedDeviceobj = parkedDevice;
                }

                Dictionary<string, object> payloadDictionary = new Dictionary<string, object>()
                {
                    {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                    {SendCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG},
                    {SendCommissioningProfile.LEVEL3ACCESS_CODE, PassCodeChar}
                };

                CommissioningProfile profile = (CommissioningProfile)DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfile>(typeof(CommissioningProfileAccess), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.GET, EditedPanel.Id);
                payloadDictionary.Add(PayloadBuilder.REQUEST_DATA, profile);

                Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new GenericPayloadBuilder(payloadDictionary);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<CommissioningProfile> requestor = new CommissionProfileRequestor<CommissioningProfile>(this);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<CommissioningProfile> resParser = new GetGeneralOptionResParser();
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.CommunicationCommand<CommissioningProfile> comm = new CommunicationCommand<CommissioningProfile>(request, pBuilder, resParser, requestor);
                mSendCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command<CommissioningProfile>(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            }
            catch (Exception e)
            {
                DependencyService.Get<ILogger>().Error("ListOfPanelsPageViewModel", "SendCommissioningProfileToPanel exception: " + e.StackTrace);
            }
        }





        /// <summary>
        /// This method is used to read the configuration from the panel.
        /// </summary>
        public void GetConfigurationCommandAsync()
        {
            // A panel that already holds devices asks before reading, because the read replaces
            // the stored data; declining clears IsBusy. A panel with no devices is read at once.
            if (EditedPanel.NoOfDevices > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool onyes = await DialogService.ConfirmAlertAsync("Read configuration will replace the offline data with the panel data.", "Warning", "REPLACE", "CANCEL");
                    if (onyes)
                        ReceiveConfig(EditedPanel);
                    else
                        IsBusy = false;
                });
            }
            else
                ReceiveConfig(EditedPanel);
        }
        /// <summary>
        /// This method is used to receive the config from panel.
        /// </summary>
        /// <param name="panel"></param>
        private void ReceiveConfig(HydraCrossPlatform.ViewModels.UIModels.PanelSiteViewModel panel)
        {

            // Without a panel, the request uses panel id 0 and the fixed default code below. With
            // a panel, its own name, serial number, id and stored level-3 code are used.
            int PanelId = 0;
            string level3AccessCode = "9898";
            if (panel != null)
            {
                Panelname = panel.PanelName;
                Panelslno = panel.PanelSerialNumber;
                PanelId = panel.Id;
                level3AccessCode = panel.Level3AccessCode;
            }

            SyncConfigPanelVisible = false;
            // IsBusy is dropped and ReadVisible raised, so the read view replaces the busy
            // indicator. OnSleep, CloseApplication and the adapter handler reset ReadVisible when
            // they cancel the transfer.
            this.IsBusy = false;
            this.ReadVisible = true;
            this.ReceivingActivityLabel = string.Empty;


            this.FetchingActivityLabel = "Receiving Commissioning Profile...";
            string request = ReceiveCommissioningProfile.RECEIVE_COMMISSIONING_PROFILE;


            if (ConnectedDeviceobj == null)
            {
                var parkedDevice = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");

                if (parkedDevice != null)
                    ConnectedDeviceobj = parkedDevice;
            }

            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                {ReceiveCommissioningProfile.PROFILE_ACTION,  ProfileAction.RECEIVE_CONFIG},
                {ReceiveCommissioningProfile.LEVEL3ACCESS_CODE,level3AccessCode},
                {Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder.REQUEST_DATA,PanelId}
            };

            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<bool> requestor = new ReceiveCommissioningProfileRequestor<bool>(this);
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response.IResponseParser<bool> resParser = new GetAccessCodeResParser();
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.CommunicationCommand<bool> comm = new CommunicationCommand<bool>(request, pBuilder, resParser, requestor);
            // The id is kept so that OnSleep, CloseApplication and BluetoothDisconnectedCallback
            // can cancel this transfer.
            mReceiveCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        #region

        /// <summary>
        /// Always clears the busy and send views on the main thread, but shows the alert only while
        /// the page is visible, so callbacks that arrive after navigation leave no dialog.
        /// </summary>
        public void PopulateMessageToUI(string messagetitle, string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                SendVisible = false;
                if (IsVisible)
                    DialogService.ShowAlertAsync(messagetitle, message, "OK");
            });
        }


        /// <summary>
        /// Any exception from the native snackbar is swallowed, so a missing platform service only
        /// loses the toast; the busy and send views are cleared regardless.
        /// </summary>
        public void PopulateToastMessageToUI(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                SendVisible = false;
                try
                {
                    DependencyService.Get<INativeSnackBarPopup>().ShowToast(message);
                }
                catch (Exception)
                {
                }
            });
        }


        /// <summary>
        /// Handles a language mismatch. After the user accepts, a difference between the panel's
        /// used loop count and the app's loop count asks a second time. PreConfigCheck runs only
        /// when every prompt shown is answered yes, and any no clears IsBusy.
        /// </summary>
        public void PopulateConfirmationdMessageToUI(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool onyes = await DialogService.ConfirmAlertAsync("The Connected panel does not support the language selected, So default language is set to English\r\nDo you want to continue sending the configuration?", "Language Mismatch",
                    "CONTINUE", "CANCEL");

                if (onyes)
                {
                    if (pc.NoOfLoopsUsed != EditedPanel.NumberOfLoops)
                    {
                        onyes = await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted + " , and No. of Loops in App is " + EditedPanel.NumberOfLoops +
                                    ".\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL");

                        if (onyes)
                            PreConfigCheck(pc);
                        else
                            IsBusy = false;
                    }
                    else
                        PreConfigCheck(pc);
                }
                else
                    IsBusy = false;

            });
        }

        /// <summary>
        /// Loop-count-only version of the prompt above: yes goes to PreConfigCheck, and no clears
        /// IsBusy.
        /// </summary>
        public void PopulateLoopConfirmationdMessageToUI(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool onyes = await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted + " , and No. of Loops in App is " + EditedPanel.NumberOfLoops + ".\r\nDo you want to continue sending the configuration?",
                "Loops Mismatch", "CONTINUE", "CANCEL");

                if (onyes)
                    PreConfigCheck(pc);
                else
                    IsBusy = false;


            });
        }

        /// <summary>
        /// When the panel reports pre-config limits of 49 sensors and 149 modules, the first loop's
        /// devices are checked for addresses from 50 to 99 and from 150 to 198. A device at address
        /// 60 or 160 triggers the prompt, while one at 30 or 120 does not. Only loop 0 is
        /// inspected. Each path that goes ahead raises SendVisible before the profile is sent.
        /// </summary>
        public void PreConfigCheck(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (pc.PreConfigMaxSensor == 49 && pc.PreConfigMaxModule == 149)
                {

                    var sensorAddress = EditedPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 49 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 100).ToList();
                    var modulesAddress = EditedPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 149 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 199).ToList();

                    if ((sensorAddress.Count > 0) || (modulesAddress.Count) > 0)
                    {

                        bool onyes = await DialogService.ConfirmAlertAsync("Connected panel supports only 1 Loop with sensor address from 1-49, module address from 101-149. Remaining device data will not be transferred.\r\nDo you want to continue?", "PreConfig Mismatch", "CONTINUE", "CANCEL");

                        if (onyes)
                        {
                            SendVisible = true;

                            SendCommissioningProfileToPanel();
                        }
                        else IsBusy = false;
                    }
                    else
                    {
                        SendVisible = true;

                        SendCommissioningProfileToPanel();
                    }
                }
                else
                {
                    SendVisible = true;

                    SendCommissioningProfileToPanel();
                }
            });
        }

        private void ResolveConflictsCommandAsync()
        {
        }

        /// <summary>
        /// Matches case-insensitively against name or location within the snapshot, so the filter
        /// "lob" keeps a panel named "Main Lobby" and one located in "Lobby B". An empty filter
        /// puts the snapshot itself back. Any other filter produces a new collection, so edits to
        /// it do not reach AllPanelsForSelectedJobsite.
        /// </summary>
        private void FilterProject()
        {
            if (ListofPanelsForSelectedJobsite != null)
            {
                if (string.IsNullOrEmpty(filterText))
                {
                    ListofPanelsForSelectedJobsite = AllPanelsForSelectedJobsite;
                    return;
                }
                var filteredPanels = AllPanelsForSelectedJobsite.Where(x => x.PanelName.ToLower().Contains(filterText.ToLower()) || x.PanelLocation.ToLower().Contains(filterText.ToLower()));
                ListofPanelsForSelectedJobsite = ObservableCollectionUtil.ToObservableCollection(filteredPanels);
            }
        }

        /// <summary>
        /// Opening search swaps the header for the search bar and takes the snapshot that
        /// FilterProject works on; it has to run before a filter is typed.
        /// </summary>
        private void SearchJobSiteAsync()
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
            AllPanelsForSelectedJobsite = ListofPanelsForSelectedJobsite;
        }

        /// <summary>
        /// Clearing FilterText restores the full list through its setter before the header comes
        /// back.
        /// </summary>
        public void CloseSearch()
        {
            FilterText = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
        }
        #endregion

        #region Real time update

        public ICommand VerifyLicenseCommand { get { return new Command(VerifyLicenseCommandAsync); } }

        public string PassCodeChar
        {
            get { return passCodeChar; }
            set { passCodeChar = value; RaisePropertyChanged(() => PassCodeChar); }
        }

        /// <summary>
        /// This method used to get the panel Serial number.
        /// </summary>
        /// <param name="deviceforcommunication"></param>
        private void GetPanelSerialNumber(IConnectedDevice deviceforcommunication)
        {
            // Runs once the link is up. It sends a LicenseSetting request carrying the panel's
            // stored level-3 code, and GetSerialNumberRequestor handles the reply;
            // onDeviceConnected below is the entry point that accepts a LicenseSetting.
            ShowPairedDevicesList = false;
            IsBusy = true;
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Checking Panel Compatibility";
            string request = GetSerialNumberProfile.GET_SERIAL_NUMBER_PROFILE;

            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                {PayloadBuilder.DEVICE,deviceforcommunication},
                {PayloadBuilder.REQUEST_DATA, new LicenseSetting()},
                {SendCommissioningProfile.LEVEL3ACCESS_CODE, EditedPanel.Level3AccessCode}
            };

            IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            IRequestor<LicenseSetting> requestor = new GetSerialNumberRequestor<LicenseSetting>(this);
            IResponseParser<LicenseSetting> resParser = new GetLicenseSettingResParser();
            CommunicationCommand<LicenseSetting> comm = new CommunicationCommand<LicenseSetting>(request, pBuilder, resParser, requestor);
            mGetSerialNoProfileRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        /// <summary>
        /// Public callback for a failed connect or disconnect; it moves to the main thread before
        /// touching bound properties.
        /// </summary>
        public void onDeviceConnectionFailed(Error error)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UnableToConnectToDevice(error);
            });

        }

        private void UnableToConnectToDevice(Error error)
        {
            IsBusy = false;
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Failed";
            DialogService.ShowAlertAsync("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error", "OK");
        }

        private void onDeviceDisconnected(IConnectedDevice response)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DisconnectedDevice(response);
            });
        }

        /// <summary>
        /// A disconnect marks every listed panel disconnected, not only one, and clears all shared
        /// Properties entries, in line with the one-connected-panel rule.
        /// </summary>
        private void DisconnectedDevice(IConnectedDevice response)
        {
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Disconnected.";
            IsBusy = false;
            if (ListofPanelsForSelectedJobsite != null)
            {
                if (ListofPanelsForSelectedJobsite.Count > 0)
                {
                    foreach (PanelSiteViewModel panels in ListofPanelsForSelectedJobsite)
                    {
                        panels.IsPanelConnected = false;
                    }
                }
            }
            Application.Current.Properties.Clear();
        }

        public void onDeviceConnected(LicenseSetting response)
        {
            ConnectedDevice(response);
        }

        public LicenseSetting licensesettings { get; set; }
        /// <summary>
        /// Accepts a panel only when it reports the ZenrerioIAS loop protocol and supports the
        /// config protocol; anything else is disconnected. On acceptance, the serial number and
        /// connection time are stored first, and then the access-code prompt opens.
        /// </summary>
        private void ConnectedDevice(LicenseSetting response)
        {
            if (response.LoopProtocol == LoopDriverProtocol.MorelyIAS)
            {
                if (response.IsConfigProtocolSupported)
                {
                    this.ReceivingActivityLabel = string.Empty;
                    this.FetchingActivityLabel = "Connected";
                    EditedPanel.PanelSerialNumber = Convert.ToString(response.SerialNumber);
                    EditedPanel.SerialNumber = Convert.ToString(response.SerialNumber);
                    EditedPanel.LastConnected = DateTime.Now;
                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "UpdateSerialNumber",
                        EditedPanel.SerialNumber, EditedPanel.LastConnected, EditedPanel.LastModifiedTimeStamp, EditedPanel.Id);
                    // Kept for VerifyLicenseCommandAsync, which checks the license key against
                    // this serial number.
                    licensesettings = response;
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    PassCodeChar = string.Empty;
                    Level3AccessVisible = true;
                }
                else
                {
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    FetchingActivityLabel = string.Empty;
                    ReceivingActivityLabel = string.Empty;
                    DialogService.ShowAlertAsync("The panel you are trying to connect is incompatible with this App version.", "Version Incompatible", "OK");
                    DisconnectPanel();
                }
            }
            else
            {
                ShowPairedDevicesList = false;
                IsBusy = false;
                FetchingActivityLabel = string.Empty;
                ReceivingActivityLabel = string.Empty;
                DialogService.ShowAlertAsync("App supports only ZenrerioIAS protocol", "Protocol Mismatch", "OK");
                DisconnectPanel();
            }
        }

        /// <summary>
        /// Runs when the user picks a discovered device. A bonded device is first disconnected. An
        /// unbonded device is paired; the pairing reply arrives in onSuccess under mpairRequest and
        /// issues the connect. Otherwise, with no link held, discovery is cancelled and
        /// CONNECT_TO_DEVICE is sent; with a link already held, the serial-number read starts
        /// directly. Exceptions are logged and the page stays as it was.
        /// </summary>
        private void OnDeviceSelectItem(IConnectedDevice item)
        {
            try
            {
                if (item != null)
                {

                    ConnectedDeviceobj = item;
                    if (item.Status == "Bonded")
                    {
                        Error e;
                        item.Disconnect(out e);
                    }
                    if (item.Status != "Bonded")
                    {
                        string request = NativeCommandConstants.PAIR_DEVICE;
                        var payload = new Dictionary<string, object>()
                            {
                                {PayloadBuilder.DEVICE,item},

                            };

                        IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
                        IResponseParser<IList<IConnectedDevice>> resParser = new DeviceDiscoveryResponseParser();
                        CommunicationCommand<IList<IConnectedDevice>> comm = new CommunicationCommand<IList<IConnectedDevice>>(request, pBuilder, resParser, this);
                        mpairRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm);

                    }

                    else if (deviceForCommunication == null)
                    {
                        IsBusy = true;
                        IsDiscovering = false;
                        this.ReceivingActivityLabel = string.Empty;
                        this.FetchingActivityLabel = "Connecting to Panel";
                        Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mDiscoveryRequest);
                        connectFired = true;
                        string request = NativeCommandConstants.CONNECT_TO_DEVICE;
                        var payload = new Dictionary<string, object>()
                        {
                            {PayloadBuilder.DEVICE,item }
                        };

                        IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
                        IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                        IResponseParser<IConnectedDevice> resParser = new ConnectToDeviceResponseParser();
                        CommunicationCommand<IConnectedDevice> comm = new CommunicationCommand<IConnectedDevice>(request, pBuilder, resParser, requestor);
                        mConnectToDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm);
                    }
                    else
                    {
                        GetPanelSerialNumber(deviceForCommunication);
                    }
                }
            }

            catch (Exception e)
            {
                DependencyService.Get<ILogger>().Error("ListOfPanelsPageViewModel", "OnDeviceSelectItem exception: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Cancel on the device list hides the list and stops discovery; a pairing or connect
        /// already sent keeps running.
        /// </summary>
        private void CancelCommandAsync()
        {
            IsBusy = false;
            ShowPairedDevicesList = false;
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mDiscoveryRequest);
        }

        /// <summary>
        /// Link returned by a successful connect; ConnectToDeviceRequestor sets it and
        /// DisconnectPanel clears it.
        /// </summary>
        public IConnectedDevice deviceForCommunication { get; set; }

        /// <summary>
        /// Device used for the panel commands. It is filled from navigation or device selection, or
        /// from the parked device when it is null.
        /// </summary>
        public IConnectedDevice ConnectedDeviceobj { get; set; }

        /// <summary>
        /// Id of the pairing command; onSuccess compares against it to tell a pairing reply from a
        /// discovery reply.
        /// </summary>
        public int mpairRequest { get; private set; }

        /// <summary>
        /// Device-list visibility. The first discovery report shows the list, and the serial-number
        /// read, cancel, a rejected panel and adapter loss hide it.
        /// </summary>
        public bool ShowPairedDevicesList
        {
            get { return showPairedDevicesList; }
            set
            {
                showPairedDevicesList = value;
                RaisePropertyChanged(() => ShowPairedDevicesList);
            }
        }

        /// <summary>
        /// Enabled when discovery finishes or fails, and disabled while the first device report
        /// opens the list. CloseApplication hides the list when it is set.
        /// </summary>
        public bool IsCancelEnabled
        {
            get { return isCancelEnabled; }
            set
            {
                isCancelEnabled = value;
                RaisePropertyChanged(() => IsCancelEnabled);
            }
        }

        /// <summary>
        /// Enable-Bluetooth prompt, raised by onFailure on BLUETOOTH_DISABLED. Tapping outside,
        /// SwitchBluetoothCommand, back handling, other discovery failures and adapter loss clear
        /// it.
        /// </summary>
        public bool SwitchBluetooth
        {
            get { return switchBluetooth; }
            set
            {
                switchBluetooth = value;
                RaisePropertyChanged(() => SwitchBluetooth);
            }
        }

        public ObservableCollection<IConnectedDevice> Devices
        {
            get
            {
                if (devices == null)
                    devices = new ObservableCollection<IConnectedDevice>();
                return devices;
            }
            set
            {
                devices = value;
                RaisePropertyChanged(() => Devices);
            }
        }

        /// <summary>
        /// Shared completion for discovery and pairing. A pairing reply connects to its first
        /// device and shows the connecting state. Any other id is taken as the end of discovery:
        /// with no device found the user is told to connect the dongle, and otherwise the list
        /// stays open with cancel enabled.
        /// </summary>
        void IRequestor<IList<IConnectedDevice>>.onSuccess(int requestId, IList<IConnectedDevice> response)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (requestId == mpairRequest)
                {
                    string request = NativeCommandConstants.CONNECT_TO_DEVICE;
                    var payload = new Dictionary<string, object>()
                {
                    {PayloadBuilder.DEVICE,response[0] }
                };

                    IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
                    IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                    IResponseParser<IConnectedDevice> resParser = new ConnectToDeviceResponseParser();
                    CommunicationCommand<IConnectedDevice> comm = new CommunicationCommand<IConnectedDevice>(request, pBuilder, resParser, requestor);
                    mConnectToDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm);
                    IsBusy = true;
                    this.ReceivingActivityLabel = string.Empty;
                    this.FetchingActivityLabel = "Connecting to Panel";
                }

                else
                {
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


        /// <summary>
        /// A disabled adapter raises the enable-Bluetooth prompt, which SwitchBluetoothCommand
        /// handles. Any other failure ends discovery and enables cancel.
        /// </summary>
        void IRequestor<IList<IConnectedDevice>>.onFailure(int requestId, Error error)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (error.ErrorCode == ErrorCode.BLUETOOTH_DISABLED)
                {
                    IsBusy = false;
                    SwitchBluetooth = true;
                }
                else
                {
                    IsBusy = false;
                    IsDiscovering = false;
                    IsCancelEnabled = true;
                    SwitchBluetooth = false;
                }
            });
        }

        /// <summary>
        /// Called for each device found during discovery. The first report replaces the busy
        /// indicator with the device list. Devices are de-duplicated by Address, so a device
        /// reported twice appears once, and values that are not devices are ignored.
        /// </summary>
        void IProgress<object>.Report(object value)
        {
            if (value is IConnectedDevice)
            {
                if (IsBusy)
                {
                    IsBusy = false;
                    ShowPairedDevicesList = true;
                    IsCancelEnabled = false;
                }


                bool deviceAvailable = false;

                foreach (IConnectedDevice dev in Devices)
                {

                    if (dev.Address == (value as IConnectedDevice).Address)
                    {
                        deviceAvailable = true;
                        break;
                    }
                }

                if (!deviceAvailable)
                {
                    Devices.Add(value as IConnectedDevice);
                }
            }
        }

        /// <summary>
        /// Asks before switching Bluetooth on, passing the error's message as the dialog's second
        /// text. With the permission held the adapter is enabled; otherwise the Bluetooth
        /// permission is requested.
        /// </summary>
        internal async void AskBluetoothConcent(Error error)
        {
            bool onyes = await DialogService.ConfirmAlertAsync("Enable Bluetooth?", error.Data.Message, "ENABLE", "CANCEL");
            if (onyes)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.Access access = Access.BLUETOOTH;
                if (DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().CheckPermission(access))
                {
                    DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().EnableBluetooth();
                }
                else
                {
                    DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().GetPermission(
                        access, "Bluetooth");
                }
            }

        }

        /// <summary>
        /// Back-button handling. When any prompt, list, busy state or transfer view is showing,
        /// back closes it instead of leaving. A running send or receive only asks whether to abort,
        /// and either answer ends the call. With the access-code prompt open, back disconnects the
        /// panel. Otherwise the discovery, connect and serial-number requests are cancelled and all
        /// overlays hidden. With nothing open, the page navigates back through
        /// BackButtonCommandAsync.
        /// </summary>
        public async void CloseApplication()
        {
            if (SwitchBluetooth || ShowPairedDevicesList || IsBusy || ShowLicenseKeyPopUp || Level3AccessVisible || SendVisible || ReadVisible)
            {
                if (!Level3AccessVisible && (SendVisible || ReadVisible))
                {
                    // The label text decides here. These two strings are set by
                    // SendCommissioningProfileToPanel and ReceiveConfig, so changing those labels
                    // changes this check.
                    if (FetchingActivityLabel == "Sending Commissioning Profile..." || FetchingActivityLabel == "Receiving Commissioning Profile...")
                    {
                        bool onyes = await DialogService.ConfirmAlertAsync("Communication with panel is in progress. Please complete the communication to avoid data loss.", "Warning", "ABORT", "CANCEL");
                        if (onyes)
                        {
                            IsBusy = false;
                            SendVisible = false;
                            ReadVisible = false;
                            Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                            Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                            mReceiveCommissionRequest = mSendCommissionRequest = 0;
                        }
                        return;
                    }
                }
                if (IsCancelEnabled)
                    ShowPairedDevicesList = false;
                if (Level3AccessVisible)
                    DisconnectPanel();
                SwitchBluetooth = false;
                IsBusy = false;
                ShowPairedDevicesList = false;
                ShowLicenseKeyPopUp = false;
                Level3AccessVisible = false;
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mDiscoveryRequest);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mConnectToDeviceRequest);
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetSerialNoProfileRequest);
            }
            else
            {
                BackButtonCommandAsync();
            }
        }

        #endregion

        #region panelsettings
        /// <summary>
        /// This method is used to sync the datetime from the device.
        /// </summary>
        private void SyncDateTime()
        {
            IsBusy = true;
            this.ReceivingActivityLabel = string.Empty;
            this.FetchingActivityLabel = "Setting date time to panel...";
            // Clock setting reuses the level-3 access request type with the SET_DATETIME action
            // and the current local time. The reply comes through the mSetDataTimeRequest branch
            // of GetAccessCodeRequestor.
            string request = GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE;
            var payload = new Dictionary<string, object>()
            {
                {PayloadBuilder.DEVICE,ConnectedDeviceobj},
                {PayloadBuilder.REQUEST_DATA, DateTime.Now},
                {SendCommissioningProfile.LEVEL3ACCESS_CODE,EditedPanel.Level3AccessCode},
                {SendCommissioningProfile.PROFILE_ACTION, ProfileAction.SET_DATETIME}
            };

            IPayloadBuilder pBuilder = new GenericPayloadBuilder(payload);
            IRequestor<bool> requestor = new GetAccessCodeRequestor<bool>(this);
            IResponseParser<bool> resParser = new GetAccessCodeResParser();
            CommunicationCommand<bool> comm = new CommunicationCommand<bool>(request, pBuilder, resParser, requestor);
            mSetDataTimeRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(comm, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        /// <summary>
        /// Reuses the create page for editing by passing the panel as the first argument, along
        /// with the job site and the current list.
        /// </summary>
        private void EditPanel()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), EditedPanel, SelectedJobSites, ListofPanelsForSelectedJobsite);
            });
        }

        /// <summary>
        /// Imports a configuration file over EditedPanel. The panel limit is rechecked with a fresh
        /// count, and storage permission is checked and requested if needed. The picked file is
        /// read as UTF-8 JSON into an ExportModel; an unreadable file or a database version
        /// different from the local one throws and faults the task. The second continuation runs on
        /// the main thread and hides the loading view. On success it replaces EditedPanel in the
        /// list, while a cancelled pick shows nothing and any other failure shows one alert.
        /// </summary>
        private async void ImportConfig()
        {
            MAXPANELCREATED = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "getCount");

            if (MAXPANELCREATED < MAXPANEL)
            {
                DialogService.ShowLoading();

                PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                    if (results[Permission.Storage] != PermissionStatus.Granted)
                    {
                        DialogService.HideLoading();
                        await DialogService.ShowAlertAsync("Do not have access to the storage. Please grant the permission in your phone settings.", "Warning", "OK");
                        return;
                    }
                }

                Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel newPanel = null;
                bool filePicked = true;
                await CrossFilePicker.Current.PickFile()
                    .ContinueWith(async (task) =>
                    {
                        FileData fileData = task.Result;
                        if (fileData != null)
                        {
                            byte[] filedata = fileData.DataArray;
                            ExportModel model = JsonConvert.DeserializeObject<ExportModel>(System.Text.Encoding.UTF8.GetString(filedata, 0, filedata.Length));
                            if (model == null)
                                throw new Exception("Could not read a configuration file");
                            if (DataPersistence.HydraPersistenceInstance.GetDBVersion() != model.DatabaseVersion)
                                throw new Exception("Data scheme of configuration file does not match local database scheme");

                            PanelImporter importer = new PanelImporter();
                            newPanel = await importer.ImportModelAsync(EditedPanel.ProjectID, EditedPanel.Id, model);
                        }
                        else
                        {
                            // filePicked set to false marks a cancelled picker, so no failure
                            // alert follows.
                            filePicked = false;
                        }
                    }).Unwrap().ContinueWith((task) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DialogService.HideLoading();
                            if (task.Status == TaskStatus.RanToCompletion && newPanel != null)
                            {
                                // The list entry is replaced in place, keeping its position, with
                                // a view model rebuilt from the imported panel.
                                int index = ListofPanelsForSelectedJobsite.IndexOf(EditedPanel);
                                ListofPanelsForSelectedJobsite.RemoveAt(index);
                                var Updatedpanel = DatabaseUtility.GetUpdatedPanelDetails(newPanel);
                                ListofPanelsForSelectedJobsite.Insert(index, Updatedpanel);
                                DialogService.ShowAlertAsync("Configuration has been successfully imported.", "Import Successful", "OK");
                            }
                            else
                            {
                                if (filePicked)
                                {
                                    string exMessage = string.Empty;
                                    if (task.Exception != null)
                                        exMessage = task.Exception.Message;
                                    DialogService.ShowAlertAsync("Failed to import configuration file.", "Failure", "OK");
                                }
                            }
                        });
                    });
            }
            else
            {
                await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
            }
        }

        /// <summary>
        /// Exports EditedPanel together with the app and database versions, so ImportConfig can
        /// reject a file from another database version. The JSON is written to the platform export
        /// folder, replacing any file of the same name. On success the user may share the path, and
        /// on failure an alert appears; the loading view is hidden on the main thread in both
        /// paths.
        /// </summary>
        private async void ExportConfig()
        {
            DialogService.ShowLoading();
            IFolderProvider folder = DependencyService.Get<IFolderProvider>();
            IFolder exportFolder = folder.ExportFolder();
            PanelModelExporter exporter = new PanelModelExporter();
            string appVersion = DependencyService.Get<IDeviceInfoService>().GetAppVersion();
            int dbVersion = DataPersistence.HydraPersistenceInstance.GetDBVersion();

            string filePath = string.Empty;
            // The sortable "s" timestamp contains colons and panel names may contain spaces, and
            // both become underscores. A panel named "Main Hall" therefore exports as
            // "Hydra_Main_Hall_", then the timestamp with its colons replaced, then ".txt".
            string fileName = "Hydra_" + EditedPanel.PanelName + "_" + DateTime.Now.ToString("s") + ".txt";
            fileName = fileName.Replace(' ', '_').Replace(':', '_');

            await exporter.ExportModelAsync(EditedPanel.Id, appVersion, dbVersion, SelectedJobSites)
                .ContinueWith(async (task) =>
                {
                    ExportModel model = task.Result;

                    // write to file
                    string json = model.GetJsonString();
                    IFile file = await exportFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
                    filePath = file.Path;
                    await file.WriteAllTextAsync(json);
                }).Unwrap().ContinueWith((task) =>
                {
                    if (task.Status == TaskStatus.RanToCompletion)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                       {
                           DialogService.HideLoading();

                           bool yes = await DialogService.ConfirmAlertAsync("Panel has been exported to \n" + filePath + "\nDo you want to share the file?", "Share Configuration File", "SHARE", "CANCEL");
                           if (yes)
                           {
                               DependencyService.Get<IShareDialog>().Show(filePath, "Share Panel Configuration File");
                           }
                       });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                       {
                           DialogService.HideLoading();

                           string exMessage = string.Empty;
                           if (task.Exception != null)
                           {
                               exMessage = task.Exception.Message;
                           }
                           exMessage = task.Exception.Message;
                           DialogService.ShowAlertAsync("Failed to export configuration file.", "Failure", "OK");
                       });
                    }
                });
        }

        public ICommand SwitchBluetoothCommand { get { return new Command(SwitchBluetoothCommandnAsync); } }

        /// <summary>
        /// Clears the prompt first, then enables Bluetooth if the permission is held and requests
        /// the permission otherwise; errors are only logged.
        /// </summary>
        private void SwitchBluetoothCommandnAsync()
        {
            try
            {
                SwitchBluetooth = false;
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.Access access = Access.BLUETOOTH;
                if (DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().CheckPermission(access))
                {
                    DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().EnableBluetooth();
                }
                else
                {
                    DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IConnectivity>().GetPermission(
                        access, "Bluetooth");
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<ILogger>().Error("ListOfPanelsPageViewModel", "SwitchBluetoothCommandnAsync exception: " + e.StackTrace);
            }
        }

        public ICommand DeviceItemSelectedCommand { get { return new Command<IConnectedDevice>(OnDeviceSelectItem); } }
        #endregion


        /// <summary>
        /// Requestor for connect and disconnect. Replies are routed by comparing the request id
        /// with the view model's current ids, so a reply whose id matches neither is ignored.
        /// </summary>
        private class ConnectToDeviceRequestor<T> : IRequestor<IConnectedDevice>, IProgress<object>
        {
            ListOfPanelsPageViewModel ListOfPanelsViewModel;
            public ConnectToDeviceRequestor(ListOfPanelsPageViewModel listOfPanelsViewModel)
            {
                ListOfPanelsViewModel = listOfPanelsViewModel;
            }
            public void onFailure(int requestId, Error error)
            {
                if (requestId == this.ListOfPanelsViewModel.mConnectToDeviceRequest ||
                  requestId == this.ListOfPanelsViewModel.mDisconnectFromDeviceRequest)
                {
                    this.ListOfPanelsViewModel.onDeviceConnectionFailed(error);

                }
            }

            public void onSuccess(int requestId, IConnectedDevice response)
            {
                try
                {
                    if (requestId == this.ListOfPanelsViewModel.mConnectToDeviceRequest)
                    {
                        if (response != null)
                        {
                            // On connect, the link gets a retry count of 4, becomes the held link
                            // and is parked under "ConnectedPanel" for later commands to retrieve;
                            // then the serial-number read starts. A null response clears the busy
                            // state and shows a retry toast instead.
                            response.RetryCount = 4;
                            this.ListOfPanelsViewModel.deviceForCommunication = response;
                            Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", response);
                            this.ListOfPanelsViewModel.GetPanelSerialNumber(response);
                        }
                        else
                        {
                            this.ListOfPanelsViewModel.IsBusy = false;
                            this.ListOfPanelsViewModel.PopulateToastMessageToUI("Device connection failed. Please retry!!!");
                        }
                    }
                    else if (requestId == this.ListOfPanelsViewModel.mDisconnectFromDeviceRequest)
                    {
                        if (response != null)
                        {
                            this.ListOfPanelsViewModel.onDeviceDisconnected(response);
                        }
                    }
                }
                catch
                {

                }

            }


            public void Report(object value)
            {
                //nothing to do

            }
        }

        #region RequestHandlers
        /// <summary>
        /// Requestor shared by the level-3 login and date/time setting; the stored request ids
        /// decide which message applies.
        /// </summary>
        internal class GetAccessCodeRequestor<T1> : IRequestor<bool>, IProgress<object>
        {
            readonly ListOfPanelsPageViewModel connectionViewModel;
            public GetAccessCodeRequestor(ListOfPanelsPageViewModel connectionViewModel)
            {
                this.connectionViewModel = connectionViewModel;
            }

            /// <summary>
            /// Any failure disconnects the panel, whichever of the two requests failed.
            /// </summary>
            public void onFailure(int requestId, Error error)
            {
                connectionViewModel.IsBusy = false;
                if (requestId == connectionViewModel.mGetLevel3AccessRequest)
                {
                    connectionViewModel.PopulateToastMessageToUI("Setting Level3 access was unsuccessfully");
                }
                else if (requestId == connectionViewModel.mSetDataTimeRequest)
                {
                    connectionViewModel.PopulateToastMessageToUI("Not able to set DateTime.");
                }
                // Disconnect from the panel when level3 access or setting dateTime is failed.
                connectionViewModel.DisconnectPanel();
            }

            public void onSuccess(int requestId, bool response)
            {
                if (requestId == connectionViewModel.mGetLevel3AccessRequest)
                {
                    if (response)
                    {
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.Level3AccessVisible = false;
                        connectionViewModel.EditedPanel.IsPanelConnected = true;
                        // After a good code, the typed code is kept on the panel and Properties is
                        // reset to hold only this panel's id mapped to true. InitializeAsync and
                        // ShowListOfCreatedPanels later read that entry back.
                        connectionViewModel.EditedPanel.Level3AccessCode = connectionViewModel.PassCodeChar;
                        if (Application.Current.Properties.Count > 0)
                        {
                            Application.Current.Properties.Clear();
                        }
                        Application.Current.Properties.Add(connectionViewModel.EditedPanel.Id.ToString(), connectionViewModel.EditedPanel.IsPanelConnected);

                    }
                    else
                    {
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.PopulateToastMessageToUI("Please enter a correct access Code.");
                        connectionViewModel.DisconnectPanel();
                    }
                }
                else if (requestId == connectionViewModel.mSetDataTimeRequest)
                {
                    if (response)
                    {
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.PopulateToastMessageToUI("Date time is successfully set to panel");
                    }
                    else
                    {
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.PopulateToastMessageToUI("Setting Date time was unsuccessfully");
                    }
                }
            }

            /// <summary>
            /// Progress reports only clear the receiving label.
            /// </summary>
            public void Report(object value)
            {
                connectionViewModel.ReceivingActivityLabel = string.Empty;
            }

        }
        #endregion
    }
}
#pragma warning restore
