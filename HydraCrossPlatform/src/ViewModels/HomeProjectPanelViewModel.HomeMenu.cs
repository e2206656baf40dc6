/*
 * Drives the home screen's menus and close flow, and saves configurations read from a panel or a
 * file. The settings menu and the per-panel menu each list their actions as a native popup on
 * Android-style platforms and as an action sheet on iOS. MoreInfoAsync stores the tapped panel in
 * MoreInfoPanel, which OpenPanel and LoadPanelDatafromConfigfile then read; OpenPageSettings
 * clears it. CloseApplication either resets the open dialogs and connection state, cancelling
 * tracked commission requests and disconnecting through CancelCommandAsync, or asks to close the
 * app. LoadPanelDatafromConfigfile either replaces the stored record of the selected panel or
 * files the panel under a site matched or created by label.
 */
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Localization;
using HydraCrossPlatform.PopupControl;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.Validations;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>,  IProgress<object>
    {
        #region Properties
        /// <summary>
        /// A true value counts as open screen state in CloseApplication, so that call resets the
        /// view instead of asking to close the app; CancelCommandAsync and CloseApplication both
        /// set it back to false.
        /// </summary>
        public bool ShowPairedDevicesList
        {
            get
            {
                return showPairedDevicesList;
            }
            set
            {
                showPairedDevicesList = value;
                RaisePropertyChanged(() => ShowPairedDevicesList);
            }
        }

        public string Panelname
        {
            get
            {
                return panelname;
            }
            set
            {
                panelname = value;
                RaisePropertyChanged(() => Panelname);
            }
        }
        public string Panelslno
        {
            get
            {
                return panelslno;
            }
            set
            {
                panelslno = value;
                RaisePropertyChanged(() => Panelslno);
            }
        }

        /// <summary>
        /// Request id returned by the device communicator for a send of the commissioning profile.
        /// CloseApplication passes it to cancelCommand when the user aborts and then resets it to
        /// 0.
        /// </summary>
        public int mSendCommissionRequest { get; set; }

        public int mSendInitiateTransferRequest { get; set; }

        /// <summary>
        /// Like ShowPairedDevicesList, a true value sends CloseApplication down its reset path,
        /// which sets this back to false.
        /// </summary>
        public bool SwitchBluetooth
        {
            get
            {
                return switchBluetooth;
            }
            set
            {
                switchBluetooth = value;
                RaisePropertyChanged(() => SwitchBluetooth);  
            }
        }

        /// <summary>
        /// The change is raised by a string name rather than a lambda, so renaming the property
        /// also means editing that string.
        /// </summary>
        public bool SyncConfigPanelVisible
        {
            get
            {
                return syncConfigPanelVisible;
            }
            set
            {
                syncConfigPanelVisible = value;
                OnPropertyChanged("SyncConfigPanelVisible");
            }
        }

        /// <summary>
        /// Every read rebuilds the Url from the current base URL plus the read-config FAQ page, so
        /// the page follows any change in the base URL. The instance is created once and reused. A
        /// value set through the setter is kept, but its Url is overwritten on the next read.
        /// </summary>
        public Xamarin.Forms.UrlWebViewSource ReadSource
        {
            get
            {
                if(readSource == null)
                {
                    readSource = new Xamarin.Forms.UrlWebViewSource { Url = DependencyService.Get<DependencyServices.IBaseUrl>().Get() + "FAQ/readconfig.html" };
                }
                else
                {
                    readSource.Url = DependencyService.Get<DependencyServices.IBaseUrl>().Get() + "FAQ/readconfig.html";
                }
                return readSource;
            }
            set
            {
                readSource = value;
                RaisePropertyChanged(() => ReadSource);
            }
        }

        /// <summary>
        /// Works the same way as ReadSource but points at the send-config FAQ page: one instance is
        /// created lazily, and its Url is rebuilt from the base URL on each read.
        /// </summary>
        public Xamarin.Forms.UrlWebViewSource SendSource
        {
            get
            {
                if (sendSource == null)
                {
                    sendSource = new Xamarin.Forms.UrlWebViewSource { Url = DependencyService.Get<DependencyServices.IBaseUrl>().Get() + "FAQ/sendconfig.html" };
                }
                else
                {
                    sendSource.Url = DependencyService.Get<DependencyServices.IBaseUrl>().Get() + "FAQ/sendconfig.html";
                }
                return sendSource;
            }
            set
            {
                sendSource = value;
                RaisePropertyChanged(() => SendSource);
            }
        }
        #endregion

        #region Helper Method
        /// <summary>
        /// Adds the non-empty rule that Validate depends on; until this runs, licenseKey has no
        /// rule from this file to check.
        /// </summary>
        private void AddValidations()
        {
            licenseKey.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage="License key should not be empty"
            });
        }
        #endregion

        #region Property Method
        /// <summary>
        /// Builds a new Command on each read. The bool from Validate is discarded, so the command
        /// only refreshes licenseKey's validation state and messages.
        /// </summary>
        public ICommand ValidateCommand
        {
            get
            {
                return new Command(() => Validate());
            }
        }
        #endregion

        #region Command Method

        /// <summary>
        /// Forwards to licenseKey's own rule set, so with the rule from AddValidations a null or
        /// empty key returns false.
        /// </summary>
        public bool Validate()
        {
            return licenseKey.Validate();
        }
        /// <summary>
        /// Replaces the bound job-site list and sets the two flags opposite to each other, so the
        /// empty-state view hides as the list view shows.
        /// </summary>
        void ShowListOfCreatedJobs(ObservableCollection<JobSiteViewModel> obj)
        {
            ListofJobsSites = obj;
            NoProjectAvailable = false;
            ProjectAvailable = true;
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(CancelCommandAsync);
            }
        }

        /// <summary>
        /// Runs synchronously despite its name. The busy, loading and device-list flags are cleared
        /// first, so the UI is reset even if building the disconnect command throws. A disconnect
        /// is queued only when a panel was found. Any exception is logged and reported, not
        /// rethrown.
        /// </summary>
        void CancelCommandAsync()
        {
            try
            {
                IsBusy = false;
                IsLoadingText = false;
                ShowPairedDevicesList = false;
                if (panelfound != null)
                {
                    // The command combines the disconnect constant, a payload built around the
                    // found device, a response parser and a requestor that reports back to this
                    // view model; the request id returned is kept in mDisconnectFromDeviceRequest.
                    String serviceConstant = NativeCommandConstants.DISCONNECT_FROM_DEVICE;

                    Dictionary<string, object> inputData = new Dictionary<string, object>();
                    inputData.Add("DeviceCommunicator.DEVICE_KEY", panelfound);
                    IPayloadBuilder pb = new PayloadBuilder(panelfound);
                    IRequestor<IConnectedDevice> requestr_Send_To_Panel = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                    IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                    var ccc = new CommunicationCommand<IConnectedDevice>(serviceConstant, pb, responseParser, requestr_Send_To_Panel);
                    mDisconnectFromDeviceRequest = DeviceCommunicator.DeviceCommInstance.command(ccc);
                }
                // This runs only when nothing above threw, because an exception jumps straight to
                // the catch block.
                deviceForCommunication = null;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "CancelCommandAsync exception: " + ex.StackTrace);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            }
        }
        /// <summary>
        /// If any dialog, overlay or busy state is showing, this resets state instead of closing.
        /// Only while the activity label says a commissioning profile is being sent or received,
        /// and Level 3 access is not showing, does the user have to confirm an abort. For example,
        /// with IsBusy true, a label of "Sending Commissioning Profile…" and CANCEL chosen, the
        /// method returns with nothing changed.
        /// </summary>
        public async void CloseApplication()
        {
            try
            {
                if (SwitchBluetooth || IsBusy || IsPanelFound || ShowPairedDevicesList || IsBusy || ShowLicenseKeyPopUp || Level3AccessVisible || SendVisible || ReadVisible || CheckSubscriptionView)
                {
                    if (!Level3AccessVisible)
                    {
                        if (IsBusy || SendVisible || ReadVisible)
                        {
                            if (FetchingActivityLabel.StartsWith("Sending Commissioning Profile") || FetchingActivityLabel.StartsWith("Receiving Commissioning Profile"))
                            {
                                if (await DialogService.ConfirmAlertAsync("Communication with panel is in progress. Please complete the communication to avoid data loss.", "Warning", "ABORT", "CANCEL") == true)
                                {
                                    // ABORT cancels both the receive and the send request and then
                                    // sets both ids to 0, so a later abort has no stale id to
                                    // cancel.
                                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                                    mReceiveCommissionRequest = mSendCommissionRequest = 0;
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // Clears the view flags together with the static session-authentication,
                    // session-id and encryption flags, then disconnects through
                    // CancelCommandAsync.
                    SwitchBluetooth = false;
                    SendVisible = false;
                    ReadVisible = false;
                    IsBusy = false;
                    IsPanelFound = false;
                    VerifySessionIdModel.IsSessionIdAuthenticated = false;
                    plutolicensesettings.IsSessionIdRecived = false;
                    PlutoLicenseSetting.IsEncryptionSupported = false;
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    Level3AccessVisible = false;
                    ShowLicenseKeyPopUp = false;
                    CheckSubscriptionView = false;

                    CancelCommandAsync();
                }
                else
                {
                    // The dialog runs inside a fire-and-forget lambda on the main thread.
                    // CloseApplication returns before the user answers, and exceptions raised
                    // inside the lambda are not caught by the surrounding try.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await DialogService.ConfirmAlertAsync("Do you want to close the app?", "Close App", "CLOSE", "CANCEL") == true)
                        {
                            // Awaited before CloseApp so the free-space alert can be seen and
                            // dismissed before the app exits.
                            await CheckRequirements();
                            DependencyService.Get<ICloseApplication>().CloseApp();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "CloseApplication exception: " + ex.StackTrace);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }
        /// <summary>
        /// Each requirement's string threshold is parsed as an int and compared with the measured
        /// value. For example, a requirement of "500" with a free-space value of 300 shows the
        /// alert. A threshold that is not numeric fails TryParse and shows nothing.
        /// </summary>
        private async Task CheckRequirements()
        {
            RequirementData[] requirements = new RequirementData[]
            {
                new RequirementData()
                {
                    Type = RequirementType.FreeSpace,
                    Message = AppResources.free_space_alert,
                    Title = AppResources.free_space_alert_title,
                    Requirement = DependencyService.Get<IRequirementsService>().GetRequirement(RequirementType.FreeSpace),
                    Value = DependencyService.Get<IDeviceInfoService>().GetFreeSpace(),
                    Fatal = true
                }
            };
            foreach (var item in requirements)
            {
                int minReq;
                if (int.TryParse(item.Requirement, out minReq) && item.Value < minReq)
                {
                    await DialogService.ShowAlertAsync(AppResources.free_space_alert, AppResources.free_space_alert_title, "OK");
                }
            }
        }
        public ICommand OpenConfigfilehere
        {
            get
            {
                return new Command(async () => await OpenConfigfilehereAsync());
            }
        }
        public ICommand MoreInfoPanelCommand
        {
            get
            {
                return new Command<object>(MoreInfoAsync);
            }
        }
        public ICommand PageSettingsCommand
        {
            get
            {
                return new Command<object>(OpenPageSettings);
            }
        }

        /// <summary>
        /// MoreInfoPanel is cleared first, so if LoadPanelDatafromConfigfile is reached from this
        /// menu it takes the branch that adds the panel under a site instead of overwriting a
        /// selected panel.
        /// </summary>
        void OpenPageSettings(object value)
        {
            MoreInfoPanel = null;
            if (Device.RuntimePlatform != Device.iOS)
            {
                // The dictionary keys are the menu labels, so each label must be unique or the
                // initializer throws. The popup is anchored at value, which must be a
                // Xamarin.Forms View or the cast throws.
                Dictionary<string, Action> actions = new Dictionary<string, Action>
                {
                    { "Rate Us", RateAppCommandAsync },
                    { "About Us", async () => await AboutUs() },
                    { "Contact Us", async () => await ContactUs() },
                    { "Zenrerio FAQs", async () => await HydraFaqs() },
                    { "SMX/STX FAQs", async () => await Faqs() },
                    { "Privacy Policy", async () => await PrivacyPolicy() },
                    { "Open Saved Configuration", async () => await OpenConfigfilehereAsync() }
                };

                // Export Logs is added only here, on the non-iOS path, and only while logging is
                // enabled; the iOS sheet has no such entry.
                if (Helpers.Settings.LoggerEnabled)
                {
                    actions.Add("Export Logs", ExportLogs);
                }

                DependencyService.Get<INativePopup>().DisplayNativePopup((Xamarin.Forms.View)value, actions);
            }
            else
            {
                // The iOS sheet lists the same seven labels, but its last entry runs ImportConfig
                // rather than OpenConfigfilehereAsync.
                Acr.UserDialogs.UserDialogs.Instance.ActionSheet(
                    new Acr.UserDialogs.ActionSheetConfig()
                    .Add("Rate Us", RateAppCommandAsync)
                    .Add("About Us", async () => await AboutUs())
                    .Add("Contact Us", async () => await ContactUs())
                    .Add("Zenrerio FAQs", async () => await HydraFaqs())
                    .Add("SMX/STX FAQs", async () => await Faqs())
                    .Add("Privacy Policy", async () => await PrivacyPolicy())
                    .Add("Open Saved Configuration", async () => await ImportConfig())
                    .SetCancel());
            }
        }

        async Task AboutUs()
        {
            await NavigationService.NavigateToAsync<HelpPageViewModel>();
        }

        async Task ContactUs()
        {
            await NavigationService.NavigateToAsync<ContactUsPageViewModel>(); 
        }

        /// <summary>
        /// Both FAQ pages open in the shared web page view model with the localized "faqs" title
        /// and a relative page path; only the path differs from Faqs.
        /// </summary>
        async Task HydraFaqs()
        {
            await NavigationService.NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams(L10n.Localize("faqs", null), "FAQ/Hydra_FAQs.htm", false, false));
        }

        async Task Faqs()
        {
            await NavigationService.NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams(L10n.Localize("faqs", null), "FAQ/FAQs.htm", false, false));
        }

        async Task PrivacyPolicy()
        {
            await NavigationService.NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams(L10n.Localize("privacypolicy", null), "EULA.htm", false, false));
        }

        public ICommand SendConfigFromHomeCommand//Send Configuration file to Panel
        {
            get
            {
                return new Command<object>(SendConfigFromHomeCommandAsync);
            }
        }
        /// <summary>
        /// Hides the send/receive chooser and then opens the panel-found screen in send mode with
        /// the site's panel list and the current serial number. The command argument is not used.
        /// </summary>
        void SendConfigFromHomeCommandAsync(object obj)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                SendReceiveVisible = false;
                await NavigationService.NavigateToAsync(typeof(NewConnectionPanelFound2ViewModel), ListofPanelsForSelectedJobsite, "SEND CONFIGURATION", PanelSerialNumber);

            });
        }

        public ICommand ReadConfigFromHomeCommand//Read Configuration file Panel
        {
            get
            {
                return new Command<object>(ReadConfigFromHomeCommandAsync);
            }
        }
        /// <summary>
        /// A null panel list also falls through to the limit alert. If the list already holds
        /// MAXPROJECT panels, Count &lt; MAXPROJECT is false, so no new panel screen opens.
        /// </summary>
        void ReadConfigFromHomeCommandAsync(object obj)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (ListofPanelsForSelectedJobsite != null && ListofPanelsForSelectedJobsite.Count < MAXPROJECT)
                {
                    SendReceiveVisible = false;
                    await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), false, Listofprojectnames, ListofPanelsForSelectedJobsite);
                }
                else
                {
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating Panels.", "Warning", "OK");
                }
            });
        }
        /// <summary>
        /// Stores the tapped panel for the menu actions and then works out the share label. When
        /// in-app billing is on, a stored checkSubcription value of false or a missing key gives
        /// the "(Premium)" label. If reading or casting the stored value throws, the label stays
        /// empty.
        /// </summary>
        void MoreInfoAsync(object value)
        {
            MoreInfoPanel = (PanelSiteViewModel)value;
            var shareconfigtext = "";
            if(IsInAppBillingEnabled == true)
            {
                try
                {
                    if(Xamarin.Forms.Application.Current.Properties.ContainsKey("checkSubcription"))
                    {
                        checkSubcription = (bool)Application.Current.Properties["checkSubcription"];
                        if (checkSubcription == false)
                        {
                            shareconfigtext = "Share Configuration File(Premium)";
                        }
                        else
                        {
                            shareconfigtext = "Share Configuration File";
                        }
                    }
                    else
                    {
                        shareconfigtext = "Share Configuration File(Premium)";
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error("HomeViewModel", "MoreInfoAsync Panel exception: " + ex.StackTrace);
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }
            else
            {
                shareconfigtext = "Share Configuration File";
            }
            // Connected panels get Disconnect, Send/Read and Sync Date/Time entries; panels that
            // are not connected get Connect to Panel instead. Open, Edit, Open Saved Configuration
            // File, share and Delete appear in both menus.
            if (MoreInfoPanel.IsPanelConnected)
            {
                if (Device.RuntimePlatform != Device.iOS)
                {
                    Dictionary<string, Action> actions = new Dictionary<string, Action>
                    {
                        { "Open Panel", async () => await OpenPanel() },
                        { "Edit Panel", EditPanel },
                        { "Disconnect from Panel", DisconnectPanel} ,
                        { "Send to Panel/Read from Panel", SyncConfigurationwithPanel },
                        { "Sync Date/Time", SyncDateTime },
                        { "Open Saved Configuration File",async () => await ImportConfig() },
                        { shareconfigtext,async () => await ExportConfig()},
                        { "Delete Panel", DeletePanel}
                    };

                    // The popup is anchored at the control the panel recorded as its
                    // SelectedControl, which must be a View.
                    View selectedControl = (View)((PanelSiteViewModel)value).SelectedControl;
                    DependencyService.Get<INativePopup>().DisplayNativePopup(selectedControl, actions);
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(
                    new Acr.UserDialogs.ActionSheetConfig()
                    .Add("Open Panel", async () => await OpenPanel())
                    .Add("Edit Panel", EditPanel)
                    .Add("Disconnect from Panel", DisconnectPanel)
                    .Add("Send to Panel/Read from Panel", SyncConfigurationwithPanel)
                    .Add("Sync Date/Time", SyncDateTime)
                    .Add("Open Saved Configuration File", async () => await ImportConfig())
                    .Add(shareconfigtext, async () => await ExportConfig())
                    .Add("Delete Panel", DeletePanel)
                    .SetCancel());
                }
            }
            else
            {
                if (Device.RuntimePlatform != Device.iOS)
                {
                    Dictionary<string, Action> actions = new Dictionary<string, Action>
                    {
                        { "Open Panel", async () => await OpenPanel() },
                        { "Edit Panel", EditPanel},
                        {"Connect to Panel", async () => await ConnectPanel() },
                        { "Open Saved Configuration File", async () => await ImportConfig() },
                        { shareconfigtext, async () => await ExportConfig() },
                        { "Delete Panel", DeletePanel }
                    };

                    View selectedControl = (View)((PanelSiteViewModel)value).SelectedControl;
                    DependencyService.Get<INativePopup>().DisplayNativePopup(selectedControl, actions);
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(
                                        new Acr.UserDialogs.ActionSheetConfig()
                                        .Add("Open Panel", async () => await OpenPanel())
                                        .Add("Edit Panel", EditPanel)
                                        .Add("Connect to Panel", async () => await ConnectPanel())
                                        .Add("Open Saved Configuration File", async () => await ImportConfig())
                                        .Add(shareconfigtext, async () => await ExportConfig())
                                        .Add("Delete Panel", DeletePanel)
                                        .SetCancel());
                }
            }
        }
        private void Calculatecrc()
        {
            byte[] bytes = { 0xF1, 0x01, 0x00, 0x50, 0x00, 0x00, 0x00, 0x01, 0xF0, 0x08 };
            CRC32.generate_crc32(bytes);
        }
        /// <summary>
        /// Opens the panel stored by MoreInfoAsync, so the per-panel menu must have been shown
        /// first or MoreInfoPanel may be null.
        /// </summary>
        private async Task OpenPanel()
        {
            await OnSelectItem(MoreInfoPanel);
        }
        /// <summary>
        /// With a selected panel, this overwrites that panel's stored record. Without one, it saves
        /// the data as a panel under a site found or created from the data's site label.
        /// checkimportexport true marks data from a file: the file's variant, serial number and
        /// last-connected values are kept, and the connection state and app properties are left
        /// alone.
        /// </summary>
        public async Task LoadPanelDatafromConfigfile(PanelModel receivedpanel,bool checkimportexport=false)
        {
            try
            {
                if (MoreInfoPanel != null)
                {

                    // The site is copied from the stored panel so the replacement record stays in
                    // the same site; for data read from a panel, the stored identity fields are
                    // kept over the incoming ones.
                    receivedpanel.Site = MoreInfoPanel.PanelPlutoModel.Site;
                    receivedpanel.SiteId = MoreInfoPanel.PanelPlutoModel.SiteId;
                    if (!checkimportexport)
                    {
                        receivedpanel.Variant = MoreInfoPanel.PanelPlutoModel.Variant;
                        receivedpanel.LastConnected = MoreInfoPanel.PanelPlutoModel.LastConnected;
                        receivedpanel.SerialNumber = MoreInfoPanel.PanelPlutoModel.SerialNumber;
                    }
                    // The loop count is recomputed from the loops actually received rather than
                    // taken from the data.
                    receivedpanel.NoOfLoops = receivedpanel.Loops.Count;
                    // NUL padding is stripped from the label, so "Lobby\0\0" becomes "Lobby". A
                    // label that is empty after stripping becomes "Unnamed Panel".
                    if (receivedpanel.Label.Contains("\0"))
                    {
                        receivedpanel.Label = receivedpanel.Label.Replace("\0", "");
                    }
                    if (receivedpanel.Label == null || String.IsNullOrEmpty(receivedpanel.Label))
                    {
                        receivedpanel.Label = "Unnamed Panel";
                    }
                    // The old record is deleted before the received panel is written, so the store
                    // holds one copy of the panel afterwards.
                    DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), PanelDataAccess.DELETE, new object[] { MoreInfoPanel.PanelPlutoModel });
                    DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "SaveImportedBinaryData", new object[] { receivedpanel });
                    // The old model's fields are updated before the model itself is replaced, so
                    // bindings that still hold the old model also see the new label, service date
                    // and variant; the date string uses MM/dd/yyyy.
                    MoreInfoPanel.PanelPlutoModel.Label = receivedpanel.Label;
                    MoreInfoPanel.PanelPlutoModel.NextServiceDate = receivedpanel.NextServiceDate;
                    MoreInfoPanel.NextServiceDateString =MoreInfoPanel.PanelPlutoModel.NextServiceDate.ToString("MM/dd/yyyy");
                    MoreInfoPanel.PanelPlutoModel.Variant = receivedpanel.Variant;
                    MoreInfoPanel.PanelPlutoModel = receivedpanel;
                    MoreInfoPanel.NumberOfLoops = MoreInfoPanel.PanelPlutoModel.Loops.Count;
                    // After a read from a connected panel, the app properties are cleared and
                    // refilled with the variant and a connection flag keyed by the panel's Id.
                    // Clear also removes every other key, including the checkSubcription flag read
                    // by MoreInfoAsync. The list is then reloaded and the read and busy views are
                    // hidden.
                    if (!checkimportexport)
                    {
                        MoreInfoPanel.IsPanelConnected = true;
                        Xamarin.Forms.Application.Current.Properties.Clear();
                        Xamarin.Forms.Application.Current.Properties.Add("PanelVariant", MoreInfoPanel.PanelTypeVariant);
                        Xamarin.Forms.Application.Current.Properties.Add(Convert.ToString(MoreInfoPanel.PanelPlutoModel.Id), MoreInfoPanel.IsPanelConnected);
                        await LoadDataAsync();
                        ReadVisible = false;
                        SendVisible = false;
                        IsBusy = false;
                        IsLoadingText = false;
                    }
                }
                else
                {
                    // No panel is selected, so a site is found by label. The match ignores case
                    // and does not stop at the first hit, so the last matching site wins; siteid
                    // stays 0 when nothing matches.
                    SiteModel SelectedJobsite = new SiteModel();
                    int siteid = 0;
                    var sites = Utils.DatabaseUtility.GetAllSites();

                    if (receivedpanel.Site != null && !String.IsNullOrEmpty(receivedpanel.Site.Label) && sites != null && sites.Count>0)
                    {
                        if (receivedpanel.Site.Label.Contains("\0"))
                        {
                            receivedpanel.Site.Label = receivedpanel.Site.Label.Replace("\0", "");
                        }
                        foreach (var item in sites)
                        {
                            if (((SiteModel)item).Label.ToLower() == receivedpanel.Site.Label.ToLower())
                            {
                                SelectedJobsite = (SiteModel)item;
                                siteid = item.Id;
                            }
                        }
                    }
                    if (receivedpanel.Label.Contains("\0"))
                    {
                        receivedpanel.Label = receivedpanel.Label.Replace("\0", "");
                    }
                    // With no match, a site named after the panel is created when the data has no
                    // site. A site with Id 0 and a non-empty label is created under that label
                    // instead. Any other case leaves a blank, unsaved site with SiteId 0. For
                    // example, site "Block A" with stored "block a" matches, and no site is
                    // created.
                    if (siteid == 0)
                    {
                        if (receivedpanel.Site == null)
                        {
                            SelectedJobsite.Label = receivedpanel.Label;
                            SelectedJobsite.SiteType = "Commercial";
                            SelectedJobsite.LastModifiedDate = DateTime.Now;
                            // The id returned by the SAVE operation becomes the panel's SiteId.
                            siteid = (int)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), SiteDataAccess.SAVE, new object[] { SelectedJobsite });
                        }
                        else if (receivedpanel.Site.Id == 0 && receivedpanel.Site.Label != String.Empty)
                        {
                            SelectedJobsite.Label = receivedpanel.Site.Label.Replace("\0", "");
                            SelectedJobsite.SiteType = "Commercial";
                            SelectedJobsite.LastModifiedDate = DateTime.Now;
                            siteid = (int)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), SiteDataAccess.SAVE, new object[] { SelectedJobsite });
                        }
                    }
                    receivedpanel.Site = SelectedJobsite;
                    receivedpanel.SiteId = siteid;
                    receivedpanel.NoOfLoops = receivedpanel.Loops.Count;
                    DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "SaveImportedBinaryData", new object[] { receivedpanel });
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the exported log, shown as a toast and reported to App
                // Center, and the read view is hidden. Nothing is rethrown, so callers cannot tell
                // that the load failed.
                DependencyService.Get<ILogExporter>().Writelog("File Picked------------------------------------"+ex.StackTrace);
                Acr.UserDialogs.UserDialogs.Instance.Toast("Failed to Load panel Data. Please try again");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                ReadVisible = false;
            }
        }
        #endregion
    }
}
