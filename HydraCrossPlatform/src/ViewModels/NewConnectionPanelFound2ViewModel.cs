/*
 * Drives the page that follows a Bluetooth panel discovery. It fills a list of candidate panels,
 * either from a job site loaded from the database or from projects and panels the home page hands
 * over. The user picks one panel and either logs in with a four-character level-3 code or, for a
 * Pluto panel, connects to it or reads its configuration. Device requests go through
 * DeviceCommInstance.command, which returns a request id that is kept in a field; the nested
 * requestor classes receive the callbacks and compare that id before acting. InitializeAsync must
 * run first to set ConnectedPanel and the list, and a panel must be selected before the connect
 * and navigation methods run, since they dereference SelectedPanel.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using PanelModel = Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel;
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
    public class NewConnectionPanelFound2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Cap on stored panels, compared against MAXPANELCREATED before opening the create page;
        /// the alert text repeats the same figure.
        /// </summary>
        public const int MAXPANEL = 10;

        /// <summary>
        /// Count of panels already in storage, refreshed by OnPageAppeared on every appearance;
        /// with 10 stored, the test 10 &lt; 10 fails and the limit alert shows instead of the
        /// create page.
        /// </summary>
        public int MAXPANELCREATED;

        string selectedJobSitename = string.Empty;

        /// <summary>
        /// Backing field for ListOfPanels; it is public, so assigning it directly raises no
        /// property change for the bound list.
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> listOfPanels;

        /// <summary>
        /// The device that was found; every request payload carries it under PayloadBuilder.DEVICE,
        /// and it is forwarded to the panel list page.
        /// </summary>
        public IConnectedDevice ConnectedPanel { get; set; }

        /// <summary>
        /// On the older path this comes from the previous page's SelectedJob; ConnectCommandAsync
        /// replaces it with the chosen panel's project, and it is passed on as a navigation
        /// parameter.
        /// </summary>
        public JobSiteViewModel SelectedJobSite { get; set; }

        /// <summary>
        /// The projects the new home hands over; a new panel is made in one of them or in a new one
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ListofProjects { get; set; }

        /// <summary>
        /// A Pluto panel found from the new home: its serial number, loops fitted, variant and
        /// event log size and position; null for a Hydra panel
        /// </summary>
        public PanelModel PlutoPanelFound { get; set; }

        /// <summary>
        /// The home that found the Pluto panel, whose code stores and connects it
        /// </summary>
        public HomeProjectPanelViewModel Home { get; set; }

        string panelName = string.Empty;

        /// <summary>
        /// Serial number reported for the found device; it is copied into both serial fields of the
        /// selected panel and handed to the create page.
        /// </summary>
        string serialNumber = string.Empty;

        string panelLocation = string.Empty;

        string macAddress = string.Empty;

        /// <summary>
        /// Access code typed into the level-3 popup; ConnectToPanelCommandAsync sends it only when
        /// it has exactly four characters.
        /// </summary>
        string passCodeChar = string.Empty;

        /// <summary>
        /// Shows the access-code popup, which ConnectCommandAsync opens and which sending, closing
        /// or a successful login hides.
        /// </summary>
        bool level3AccessVisible;

        /// <summary>
        /// Shows the "panel connected" popup after a successful login; it is hidden again when the
        /// page moves on.
        /// </summary>
        bool panelConnectedVisible;

        string activityLabel = "Connecting...";

        /// <summary>
        /// Request id of the level-3 login, compared in GetAccessCodeRequestor.onSuccess so that
        /// replies to other requests are not treated as the login.
        /// </summary>
        int mGetLevel3AccessRequest;

        /// <summary>
        /// Starts false after InitializeAsync and becomes true once a panel is selected, gating the
        /// Connect button.
        /// </summary>
        bool isConnectEnabled;

        bool activityLabelVisible;

        double readProgressValue;

        /// <summary>
        /// Chosen panel, set by OnSelectedPanelCommand or Selectedpanelview; it is null until one
        /// is picked, and the login callback, ConnectCommandAsync, DoitLaterCommandAsync and
        /// NavigateToReceiveConfig all dereference it.
        /// </summary>
        public PanelSiteViewModel SelectedPanel { get; set; }

        /// <summary>
        /// Request id matched by DeviceCommRequestor and PlutoReceiveConfigRequestor; in this class
        /// it is assigned by ReadPlutoPanelFound.
        /// </summary>
        public int mReceiveCommissionRequest;

        /// <summary>
        /// Request id of the panel capability check that ReadConfigCommandAsync sends.
        /// </summary>
        public int mReceiveCheckLevel3Request;

        /// <summary>
        /// Positional list for the panel list page, which NavigateToReceiveConfig fills with the
        /// command string, the selected panel and the device, in that order.
        /// </summary>
        List<object> SendReceiveObj = new List<object>();

        public NewConnectionPanelFound2ViewModel()
        {
            // Selection messages named "IsSelectedPanel" from any PanelSiteViewModel reach
            // Selectedpanelview, so a panel's own view can select it without going through
            // SelectedPanelCommand.
            MessagingCenter.Subscribe<PanelSiteViewModel>(this, "IsSelectedPanel", Selectedpanelview);
        }

        public string SelectedJobSitename
        {
            get
            {
                return selectedJobSitename;
            }

            set
            {
                selectedJobSitename = value;
                RaisePropertyChanged(() => SelectedJobSitename);
            }
        }

        /// <summary>
        /// Holds the list of Panels
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> ListOfPanels
        {
            get
            {
                // Created lazily so that InitializeAsync can Add and Insert without a null check;
                // creating it here raises no change notification.
                if (listOfPanels == null)
                {
                    listOfPanels = new ObservableCollection<PanelSiteViewModel>();
                }
                return listOfPanels;
            }
            set
            {
                listOfPanels = value;
                RaisePropertyChanged(() => ListOfPanels);

            }
        }

        public string PanelName
        {
            get
            {
                return panelName;
            }

            set
            {
                panelName = value;
                RaisePropertyChanged(() => PanelName);
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }

            set
            {
                serialNumber = value;
                RaisePropertyChanged(() => SerialNumber);
            }
        }

        public string PanelLocation
        {
            get
            {
                return panelLocation;
            }

            set
            {
                panelLocation = value;
                RaisePropertyChanged(() => PanelLocation);
            }
        }

        public string MacAddress
        {
            get
            {
                return macAddress;
            }

            set
            {
                macAddress = value;
                RaisePropertyChanged(() => MacAddress);
            }
        }

        public string PassCodeChar
        {
            get
            {
                return passCodeChar;
            }

            set
            {
                passCodeChar = value;
                RaisePropertyChanged(() => PassCodeChar);
            }
        }

        public bool Level3AccessVisible
        {
            get
            {
                return level3AccessVisible;
            }

            set
            {
                level3AccessVisible = value;
                RaisePropertyChanged(() => Level3AccessVisible);
            }
        }
        public bool PanelConnectedVisible
        {
            get
            {
                return panelConnectedVisible;
            }

            set
            {
                panelConnectedVisible = value;
                RaisePropertyChanged(() => PanelConnectedVisible);
            }
        }

        public bool IsConnectEnabled
        {
            get
            {
                return isConnectEnabled;
            }

            set
            {
                isConnectEnabled = value;
                RaisePropertyChanged(() => IsConnectEnabled);
            }
        }

        //Property bound to the Label which shows connecting to panel...
        public bool ActivityLabelVisible
        {
            get
            {
                return activityLabelVisible;
            }
            set
            {
                activityLabelVisible = value;
                RaisePropertyChanged(() => ActivityLabelVisible);
            }
        }

        public string ActivityLabel
        {
            get
            {
                return activityLabel;
            }
            set
            {
                activityLabel = value;
                RaisePropertyChanged(() => ActivityLabel);
            }
        }

        public double ReadProgressValue
        {
            get
            {
                return readProgressValue;
            }

            set
            {
                readProgressValue = value;
                RaisePropertyChanged(() => ReadProgressValue);
            }
        }

        #region Commands
        public ICommand ConnectToPanelCommand
        {
            get
            {
                // Each read of the property builds a new Command around the same handler.
                return new Command(ConnectToPanelCommandAsync);
            }
        }

        /// <summary>
        /// Check access code.
        /// </summary>
        private void ConnectToPanelCommandAsync()
        {
            // Only a four-character code is sent: "1234" goes to the panel, while "123" or "12345"
            // only shows the alert.
            if (PassCodeChar.Length == 4)
            {
                // The popup closes and "Connecting..." shows before the request is sent; the
                // requestor callbacks hide the label again.
                Level3AccessVisible = false;
                ActivityLabel = "Connecting...";
                ActivityLabelVisible = true;
                string commandName = GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE;
                // The login payload holds the device, the typed code as request data, and
                // LEVEL3_LOGIN as the profile action under the commissioning-profile command name.
                Dictionary<string, dynamic> profileContents = new Dictionary<string, dynamic>();
                profileContents.Add(PayloadBuilder.DEVICE, ConnectedPanel);
                profileContents.Add(PayloadBuilder.REQUEST_DATA, PassCodeChar);
                profileContents.Add(SendCommissioningProfile.PROFILE_ACTION, ProfileAction.LEVEL3_LOGIN);


                IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(profileContents);
                IRequestor<bool> requestor = new GetAccessCodeRequestor<bool>(this);
                IResponseParser<bool> responseParser = new GetAccessCodeResParser();
                CommunicationCommand<bool> commandObj = new CommunicationCommand<bool>(commandName, payloadBuilder, responseParser, requestor);
                // Sent over the Bluetooth communicator named here; the returned id is stored so
                // that onSuccess can recognise the reply.
                mGetLevel3AccessRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command<bool>(commandObj, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);

            }
            else
            {
                DialogService.ShowAlertAsync("Please enter valid access code.", "Failure", "OK");
            }
        }

        /// <summary>
        /// Request Requestor designed specifically for Hydra. Not required for other devices
        /// </summary>
        internal class GetAccessCodeRequestor<T1> : IRequestor<bool>, IProgress<System.Object>
        {
            /// <summary>
            /// Back-reference through which the callbacks update the page's bound properties.
            /// </summary>
            NewConnectionPanelFound2ViewModel connectionViewModel;
            public GetAccessCodeRequestor(NewConnectionPanelFound2ViewModel connectionViewModel)
            {
                this.connectionViewModel = connectionViewModel;
            }
            /// <summary>
            /// Does not check the request id: any failure hides the label and shows the same
            /// failure toast.
            /// </summary>
            public void onFailure(int requestId, Error error)
            {
                connectionViewModel.ActivityLabelVisible = false;
                connectionViewModel.PopulateToastMessageToUI("Setting Level3 access was unsuccessfully");
            }



            public void onSuccess(int requestId, bool response)
            {
                // A reply with a different id ends in the same failure toast as onFailure; a
                // matching false reply means the panel rejected the code.
                if (requestId == connectionViewModel.mGetLevel3AccessRequest)
                {
                    if (response)
                    {
                        // The popup changes are posted to the main thread because this callback
                        // can arrive from the communicator; PopulateToastMessageToUI does its own
                        // marshalling.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            //Hydra Connected Successfully. Show the Panel Details popup here...
                            connectionViewModel.PanelName = connectionViewModel.SelectedPanel.PanelName;
                            connectionViewModel.Level3AccessVisible = false;
                            connectionViewModel.ActivityLabelVisible = false;
                            connectionViewModel.PanelConnectedVisible = true;
                        });
                    }
                    else
                    {
                        connectionViewModel.PopulateToastMessageToUI("Please enter a correct access Code.");
                    }
                }
                else
                {
                    connectionViewModel.PopulateToastMessageToUI("Setting Level3 access was unsuccessfully");
                }
            }

            /// <summary>
            /// Progress reports are ignored for the login.
            /// </summary>
            public void Report(System.Object value) { }


        }
        /// <summary>
        /// Receives a CommissioningProfile for the request stored in mReceiveCommissionRequest and
        /// opens the panel details page with it.
        /// </summary>
        internal class DeviceCommRequestor<T> : IRequestor<CommissioningProfile>, IProgress<System.Object>
        {
            NewConnectionPanelFound2ViewModel newConnectionPanelFound2ViewModel;
            public DeviceCommRequestor(NewConnectionPanelFound2ViewModel newConnectionPanelFound2ViewModel)
            {
                this.newConnectionPanelFound2ViewModel = newConnectionPanelFound2ViewModel;
            }

            public void onFailure(int requestId, Error error)
            {
                // On any failure the label is cleared and hidden, and an alert asks the user to
                // restart Bluetooth.
                newConnectionPanelFound2ViewModel.ActivityLabel = string.Empty;
                newConnectionPanelFound2ViewModel.ActivityLabelVisible = false;
                newConnectionPanelFound2ViewModel.DialogService.ShowAlertAsync("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error", "OK");
            }

            /// <summary>
            /// This method is called when you send a Commission Profile
            /// </summary>
            /// <param name="response"></param>
            public void onSuccess(int requestId, CommissioningProfile response)
            {
                // A success with a different id is ignored, without any message.
                if (requestId == newConnectionPanelFound2ViewModel.mReceiveCommissionRequest)
                {
                    newConnectionPanelFound2ViewModel.PanelConnectedVisible = false;
                    newConnectionPanelFound2ViewModel.NavigateTo(response);

                }
            }

            public void Report(Object value)
            {
                // A stored value above 1 is reset to 0 instead of taking the report, so the bar
                // starts over; otherwise the report is converted with Convert.ToInt64, which
                // rounds a double to the nearest whole number, so 0.4 stores 0 and 0.6 stores 1.
                if (newConnectionPanelFound2ViewModel.ReadProgressValue > 1)
                {
                    newConnectionPanelFound2ViewModel.ReadProgressValue = 0;
                }
                else
                {
                    newConnectionPanelFound2ViewModel.ReadProgressValue = Convert.ToInt64(value);
                }

            }
        }
        /// <summary>
        /// Takes the configuration read from a Pluto panel found into the store.
        /// </summary>
        internal class PlutoReceiveConfigRequestor : IRequestor<PanelModel>, IProgress<System.Object>
        {
            /// <summary>
            /// Back-reference used to save the read panel and to show toasts.
            /// </summary>
            NewConnectionPanelFound2ViewModel connectionViewModel;
            public PlutoReceiveConfigRequestor(NewConnectionPanelFound2ViewModel connectionViewModel)
            {
                this.connectionViewModel = connectionViewModel;
            }

            public void onFailure(int requestId, Error error)
            {
                // Does not check the request id; it shows a toast and leaves the activity label to
                // PopulateToastMessageToUI, which hides it.
                connectionViewModel.PopulateToastMessageToUI("Not able to Receive profile");
            }

            public void onSuccess(int requestId, PanelModel response)
            {
                // Only the reply to the read started by ReadPlutoPanelFound is saved.
                if (requestId == connectionViewModel.mReceiveCommissionRequest)
                {
                    connectionViewModel.SavePlutoPanelFound(response);
                }
            }

            /// <summary>
            /// Read progress is not shown for Pluto panels.
            /// </summary>
            public void Report(System.Object value) { }
        }

        /// <summary>
        /// Reads the configuration of the Pluto panel found through its open session.
        /// </summary>
        private void ReadPlutoPanelFound()
        {
            ActivityLabelVisible = true;
            ActivityLabel = "Receiving Commissioning Profile...";
            // The payload carries the device, the current time as request data and the
            // RECEIVE_CONFIG action.
            IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(new Dictionary<string, object>
            {
                { PayloadBuilder.DEVICE, ConnectedPanel },
                { PayloadBuilder.REQUEST_DATA, DateTime.Now },
                { PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.RECEIVE_CONFIG }
            });
            CommunicationCommand<PanelModel> command = new CommunicationCommand<PanelModel>(PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE, payloadBuilder, new GetReceiveConfigParser(), new PlutoReceiveConfigRequestor(this));
            // No communicator name is passed, unlike the login and capability check, so the
            // default communicator carries this request; its id is kept for
            // PlutoReceiveConfigRequestor.
            mReceiveCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command);
        }

        /// <summary>
        /// The panel read is stored as a panel not in the store yet (the home's LoadPanelDatafromConfigfile:
        /// the site of its name or a new one, its label, loops and devices), with the serial
        /// number, variant and event log the panel gave; the home then shows it connected.
        /// </summary>
        public void SavePlutoPanelFound(PanelModel panel)
        {
            // Runs on the main thread because it is called from a communicator callback and
            // changes bound properties and navigation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // These four fields are overwritten with the values the home passed in
                // InitializeAsync, so PlutoPanelFound and Home must both be set, which happens
                // together when the navigation list has more than two items.
                panel.SerialNumber = PlutoPanelFound.SerialNumber;
                panel.Variant = PlutoPanelFound.Variant;
                panel.EventLogSize = PlutoPanelFound.EventLogSize;
                panel.EventLogPosition = PlutoPanelFound.EventLogPosition;
                panel.LastConnected = DateTime.Now;
                // The panel is stored through the home before the application properties name it,
                // and false is passed as the second argument.
                await Home.LoadPanelDatafromConfigfile(panel, false);
                // Clearing first leaves exactly two entries: the variant, and the panel Id mapped
                // to true.
                Application.Current.Properties.Clear();
                Application.Current.Properties.Add("PanelVariant", panel.Variant);
                Application.Current.Properties.Add(panel.Id.ToString(), true);
                ActivityLabelVisible = false;
                // Returns to the home, which the class comment says then shows the panel
                // connected.
                await NavigationService.NavigateBackAsync();
            });
        }

        public ICommand ReadConfigCommand
        {
            get
            {
                // A new Command is built on each read.
                return new Command(ReadConfigCommandAsync);
            }
        }

        private void ReadConfigCommandAsync()
        {
            ActivityLabelVisible = true;
            ActivityLabel = "Checking panel Configuration...";


            // The capability check sends only the device and the PANEL_LEVEL3_CHECK action, with
            // no request data.
            string commandName = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;
            Dictionary<string, dynamic> profileContents = new Dictionary<string, dynamic>();
            profileContents.Add(PayloadBuilder.DEVICE, ConnectedPanel);
            profileContents.Add(SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK);


            IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(profileContents);
            // The reply is parsed into PanelCapabilities and passed to CheckPanelLevel3Enabled,
            // which is given this page.
            IRequestor<PanelCapabilities> requestor = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
            IResponseParser<PanelCapabilities> responseParser = new GetPanelCapabilitiesResParser();
            CommunicationCommand<PanelCapabilities> commandObj = new CommunicationCommand<PanelCapabilities>(commandName, payloadBuilder, responseParser, requestor);
            // Sent over the Bluetooth communicator; the id goes into mReceiveCheckLevel3Request
            // for the requestor to compare.
            mReceiveCheckLevel3Request = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command<PanelCapabilities>(commandObj, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);

        }

        public void NavigateToReceiveConfig()
        {
            // Posted to the main thread since it changes bound properties and navigates.
            Device.BeginInvokeOnMainThread(async () =>
            {
                PanelConnectedVisible = false;
                ActivityLabelVisible = true;

                SelectedPanel.IsPanelConnected = true;

                SelectedPanel.LastConnected = DateTime.Now;
                // The date is stored as text in month/day/four-digit-year form next to the
                // DateTime.
                SelectedPanel.LastConnectedString = SelectedPanel.LastConnected.ToString("MM/dd/yyyy");

                // The serial number and access code used for this connection are copied onto the
                // chosen panel.
                SelectedPanel.SerialNumber = SerialNumber;
                SelectedPanel.PanelSerialNumber = SerialNumber;

                SelectedPanel.Level3AccessCode = PassCodeChar;

                // Clearing leaves the panel Id added below as the only entry in the properties.
                if (Application.Current.Properties.Count > 0)
                {
                    Application.Current.Properties.Clear();
                }

                var sendCommandString = "READ CONFIGURATION";
                // The order matters: the panel list page receives this list as one parameter, with
                // the command string, the panel and the device at fixed positions.
                SendReceiveObj.Add(sendCommandString);
                SendReceiveObj.Add(SelectedPanel);
                SendReceiveObj.Add(ConnectedPanel);

                // Keyed by the panel Id as text; the value is the IsPanelConnected flag, which was
                // just set to true.
                Application.Current.Properties.Add(SelectedPanel.Id.ToString(), SelectedPanel.IsPanelConnected);




                // The back-stack removals run after the new page is shown, taking this page (and,
                // from the older connect flow, the one before it) off the stack, so Back from the
                // panel list skips the connection screens and returns to the home.
                await NavigationService.NavigateToAsync(typeof(ListOfPanelsPageViewModel), SelectedJobSite, SelectedPanel, SendReceiveObj);
                await NavigationService.RemoveLastFromBackStackAsync();
                if (ListofProjects == null)
                    await NavigationService.RemoveLastFromBackStackAsync();

                // The label stays visible until navigation and the back-stack removals have
                // finished.
                ActivityLabelVisible = false;
            });
        }

        public ICommand DoitLaterCommand
        {
            get
            {
                return new Command(DoitLaterCommandAsync);
            }
        }

        /// <summary>
        /// Same bookkeeping as NavigateToReceiveConfig, except that it passes the device itself
        /// instead of the list with "READ CONFIGURATION" and also records the panel variant.
        /// </summary>
        private void DoitLaterCommandAsync()
        {
            try
            {

                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActivityLabelVisible = true;

                    ActivityLabel = "Loading...";

                    // The panel is marked connected with the current time even though no
                    // configuration is read here.
                    SelectedPanel.IsPanelConnected = true;

                    SelectedPanel.LastConnected = DateTime.Now;
                    SelectedPanel.LastConnectedString = SelectedPanel.LastConnected.ToString("MM/dd/yyyy");

                    SelectedPanel.SerialNumber = SerialNumber;
                    SelectedPanel.PanelSerialNumber = SerialNumber;
                    SelectedPanel.Level3AccessCode = PassCodeChar;

                    if (Application.Current.Properties.Count > 0)
                    {
                        Application.Current.Properties.Clear();
                    }

                    // The variant goes first, as the home reads it back.
                    Application.Current.Properties.Add("PanelVariant", SelectedPanel.PanelTypeVariant);
                    Application.Current.Properties.Add(SelectedPanel.Id.ToString(), SelectedPanel.IsPanelConnected);

                    // The fourth parameter is ConnectedPanel on its own, where
                    // NavigateToReceiveConfig passes SendReceiveObj.
                    await NavigationService.NavigateToAsync(typeof(ListOfPanelsPageViewModel), SelectedJobSite, SelectedPanel, ConnectedPanel);
                    await NavigationService.RemoveLastFromBackStackAsync();
                    if (ListofProjects == null)
                        await NavigationService.RemoveLastFromBackStackAsync();
                    ActivityLabelVisible = false;
                    PanelConnectedVisible = false;
                });

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("NewConnectionPanelFound2ViewModel", "DoitLaterCommandAsync exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the caller's thread, unlike PopulateToastMessageToUI, and also clears IsBusy
        /// before showing the alert.
        /// </summary>
        public void PopulateMessageToUI(string messagetitle, string message)
        {
            IsBusy = false;
            ActivityLabelVisible = false;
            DialogService.ShowAlertAsync(messagetitle, message, "OK");
        }

        public ICommand CreateNewPanelCommand
        {
            get
            {
                return new Command(CreateNewPanelCommandAsync);
            }
        }

        private async void CreateNewPanelCommandAsync()
        {
            try
            {
                // MAXPANELCREATED comes from OnPageAppeared: with 9 stored the create page opens,
                // and with 10 the alert shows.
                if (MAXPANELCREATED < MAXPANEL)
                {
                    // The cast to object lets ?? pick between two types: the home's projects when
                    // they were passed, otherwise the single job site.
                    await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), SerialNumber, (object)ListofProjects ?? SelectedJobSite, ListOfPanels);
                }
                else
                {
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
                }
            }
            catch (Exception ex)
            {
                // Navigation failures are logged with their stack trace and not shown to the user.
                DependencyService.Get<ILogger>().Error("NewConnectionPanelFound2ViewModel", "CreateNewPanelCommandAsync exception: " + ex.StackTrace);
            }
        }

        public ICommand SelectedPanelCommand
        {
            get
            {
                return new Command<PanelSiteViewModel>(OnSelectedPanelCommand);
            }
        }

        /// <summary>
        /// Tapping a panel clears every other panel and toggles the tapped one, so tapping the
        /// selected panel again deselects it and disables Connect; SelectedPanel still points at
        /// that panel afterwards.
        /// </summary>
        private void OnSelectedPanelCommand(PanelSiteViewModel obj)
        {
            try
            {


                if (obj != null)
                {
                    // Compared by reference, so the tapped object must be an item of ListOfPanels
                    // for the others to be cleared correctly.
                    foreach (var panel in ListOfPanels)
                    {
                        if (panel != obj)
                        {
                            panel.IsPanelSelected = false;
                        }
                    }

                    if (obj != null)
                    {
                        SelectedPanel = obj;
                        // Name and location are shown from the tapped panel before its flag is
                        // toggled.
                        PanelName = SelectedPanel.PanelName;
                        PanelLocation = SelectedPanel.PanelLocation;
                        SelectedPanel.IsPanelSelected = !SelectedPanel.IsPanelSelected;

                        if (SelectedPanel.IsPanelSelected)
                        {
                            IsConnectEnabled = true;
                        }
                        else
                        {
                            IsConnectEnabled = false;
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("NewConnectionPanelFound2ViewModel", "OnSelectedPanelCommand exception: " + ex.StackTrace);
            }


        }

        public ICommand CloseAccessPageCommand
        {
            get
            {
                return new Command(CloseAccessPageCommandAsync);
            }
        }

        /// <summary>
        /// Hides the popup only; a login already sent still gets its callback.
        /// </summary>
        private void CloseAccessPageCommandAsync()
        {
            Level3AccessVisible = false;
        }

        public ICommand ConnectCommand
        {
            get
            {
                return new Command(ConnectCommandAsync);
            }
        }

        private async void ConnectCommandAsync()
        {
            // A Pluto panel found needs no level-3 code: the chosen panel takes it as a panel of
            // the store connects from the home, which then shows it.
            if (PlutoPanelFound != null)
            {
                // The home is told which panel was chosen before ConnectedDevice runs with its
                // Pluto licence settings, and the page goes back only after that call returns.
                Home.MoreInfoPanel = SelectedPanel;
                Home.ConnectedDevice(Home.plutolicensesettings);
                await NavigationService.NavigateBackAsync();
                return;
            }
            // Clearing the code makes the popup open empty each time.
            PassCodeChar = string.Empty;
            // SelectedPanel must be set here, which IsConnectEnabled ensures when the button is
            // bound to it.
            Level3AccessVisible = true;
            // The panel list page that follows shows the chosen panel's project.
            SelectedJobSite = SelectedPanel.jobSiteModel as JobSiteViewModel ?? new JobSiteViewModel(SelectedPanel.jobSiteModel as Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel);
        }

        public ICommand CloseCommand
        {
            get
            {
                return new Command(CloseCommandAsync);
            }
        }

        public ICommand CreatePanelCommand
        {
            get
            {
                return new Command(CreatePanelAsync);
            }

        }

        /// <summary>
        /// Unlike CreateNewPanelCommandAsync, this path checks no panel cap and passes false where
        /// that one passes the serial number.
        /// </summary>
        private async void CreatePanelAsync()
        {
            try
            {
                // A Pluto panel found is read into a new panel of the Pluto store.
                if (PlutoPanelFound != null)
                {
                    // The read finishes in PlutoReceiveConfigRequestor, which saves the panel and
                    // goes back.
                    ReadPlutoPanelFound();
                    return;
                }
                // Same choice between projects and single job site as in
                // CreateNewPanelCommandAsync.
                await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), false, (object)ListofProjects ?? SelectedJobSite, ListOfPanels);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("NewConnectionPanelFound2ViewModel", "CreatePanelAsync exception: " + ex.StackTrace);
            }
        }
        private async void CloseCommandAsync()
        {
            // Plain back navigation; no request is cancelled.
            await NavigationService.NavigateBackAsync();
        }
        #endregion

        public void PopulateToastMessageToUI(string message)
        {
            // Posted to the main thread so the requestor callbacks can call it from the
            // communicator's thread; it hides the activity label before the native toast.
            Device.BeginInvokeOnMainThread(() =>
            {
                ActivityLabelVisible = false;
                DependencyService.Get<INativeSnackBarPopup>().ShowToast(message);
            });
        }



        /// <summary>
        /// Navigates to PanelDetails page
        /// </summary>
        /// <param name="response"></param>
        public void NavigateTo(CommissioningProfile response)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The profile is the first navigation parameter; the other two are null.
                await NavigationService.NavigateToAsync(typeof(PanelDetailsPageViewModel), response, null, null);
            });
        }

        /// <summary>
        /// To execute function when the view finishes animation
        /// </summary>
        /// <returns></returns>
        public override async Task OnPageAppeared()
        {

            // Reads the stored panel count through the PanelAccess "getCount" operation with no
            // arguments; running on every appearance makes panels created on the create page count
            // after returning here.
            MAXPANELCREATED = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "getCount", new object[0]);
        }
        
        /// <summary>
        /// To initialises page from Navigation Parameters
        /// </summary>
        /// <param name="navigationData"></param>
        /// <param name="navigationData2"></param>
        /// <param name="navigationData3"></param>
        /// <returns></returns>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null,object navigationData3=null)
        {
            // The home opens this page with its projects, their panels and the found panel's
            // device and serial number first in a list; a Pluto panel's loops fitted, variant,
            // event log size and position and the home follow.
            if (navigationData3 is List<object> values)
            {
                // If the first item is not an IConnectedDevice, ConnectedPanel is null and reading
                // its Name throws.
                ConnectedPanel = values[0] as IConnectedDevice;
                PanelName = ConnectedPanel.Name;
                SerialNumber = Convert.ToString(values[1]);
                // Two items mean a plain found panel; more mark a Pluto panel, and then indices 2
                // to 6 must all be present, seven items in all, or the indexing throws.
                if (values.Count > 2)
                {
                    PlutoPanelFound = new PanelModel { SerialNumber = SerialNumber, NoOfLoops = Convert.ToInt32(values[2]), Variant = (PanelVariant)values[3], EventLogSize = Convert.ToInt32(values[4]), EventLogPosition = Convert.ToInt32(values[5]) };
                    Home = values[6] as HomeProjectPanelViewModel;
                }
                // If navigationData is not the projects collection, ListofProjects stays null;
                // that makes the navigation methods remove a second page and the create page
                // receive SelectedJobSite.
                ListofProjects = navigationData as ObservableCollection<JobSiteViewModel>;
                // A missing panel list becomes an empty array, so no panels are added.
                foreach (PanelSiteViewModel panel in (navigationData2 as IEnumerable<PanelSiteViewModel>) ?? new PanelSiteViewModel[0])
                {
                    ListOfPanels.Add(panel);
                }
                IsConnectEnabled = false;
                // The older initialisation below is skipped for this path.
                return;
            }
            // On the older path navigationData must be the previous page's view model; otherwise
            // as yields null and this line throws.
            SelectedJobSite = (navigationData as NewConnectionPanelFoundViewModel).SelectedJob;

            SelectedJobSitename = SelectedJobSite.SiteName;


            // The panels stored for the site are loaded by the site's Id.
            var listOfPanelTemp = DatabaseUtility.GetListOfPanels(SelectedJobSite.Id);

            // The site's panel list is rebuilt here, and both lists insert at index 0, so stored
            // order is reversed: P1, P2, P3 shows as P3, P2, P1.
            SelectedJobSite.ListOfJobSitePanels.Clear();
            foreach (PanelDetailsModel item in listOfPanelTemp)
            {
                // The site is attached to each stored panel before its details are refreshed from
                // the database.
                item.jobSiteModel = SelectedJobSite;
                

                var panelInfo = DatabaseUtility.GetUpdatedPanelDetails(item);
                //To load latest partnerInfo
                SelectedJobSite.ListOfJobSitePanels.Insert(0, panelInfo);
                ListOfPanels.Insert(0, panelInfo);
            }

            
            
            // The device and serial number come from the same previous page as the job site.
            ConnectedPanel = (navigationData as NewConnectionPanelFoundViewModel).ConnectedPanel;
            PanelName = ConnectedPanel.Name;

            SerialNumber = Convert.ToString((navigationData as NewConnectionPanelFoundViewModel).SerialNumber);

            IsConnectEnabled = false;

        }

        /// <summary>
        /// To refresh the Page
        /// </summary>
        /// <param name="obj"></param>
        private void Selectedpanelview(PanelSiteViewModel obj)
        {
            // Matching is by Id, so a sender that is a different object with the same Id still
            // selects the list's own instance, which becomes SelectedPanel; unlike
            // OnSelectedPanelCommand this never toggles a panel off, and with no matching Id every
            // panel is cleared while SelectedPanel and IsConnectEnabled keep their old values.
            foreach (var items in ListOfPanels)
            {
                if (items.Id == obj.Id)
                {
                    items.IsPanelSelected = true;
                    SelectedPanel = items;
                    IsConnectEnabled = true;
                }
                else
                {
                    items.IsPanelSelected = false;
                }
            }
        }

        private void ShowListOfCreatedPanels(ObservableCollection<PanelSiteViewModel> obj)
        {
            // Goes through the setter so that the bound list sees the new collection.
            ListOfPanels = obj;
        }

        private void ConnectedDevice(IConnectedDevice obj)
        {
            // Sets the device and shows its name and address; MacAddress is set nowhere else in
            // this class.
            ConnectedPanel = obj;
            PanelName = ConnectedPanel.Name;
            MacAddress = ConnectedPanel.Address;
        }
    }
}
