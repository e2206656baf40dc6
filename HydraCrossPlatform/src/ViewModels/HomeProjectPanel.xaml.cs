/*
 * View model for the home screen, driven mostly by MessagingCenter messages. A "CreatedPanel"
 * message replaces the panel list for the selected job site. A "SendReadConfig" message starts a
 * send or read of configuration for one panel: MorleyDXc panels go to
 * SendCommissioningProfileToPanel or ReceiveConfig, and other panels get a commissioning-profile
 * command queued on the shared DeviceCommunicator instance. The connected panel is recorded in
 * Application.Current.Properties, which ListOfpanelview reads back to restore the connected flag
 * when a new list arrives, and which a "TurnedOff" Bluetooth status wipes. OnPageAppeared loads
 * data and decides whether to prompt for an app rating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DataAccess = Honeywell.EVVOTRO.Tools.DataAccess;
using dc = Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using mc = BraneRen;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, dc.Request.IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {

        public const int MAXPROJECT = 10;

        /// <summary>
        /// Simulation runs the connect and transfer flows without a panel. Nothing turns it on, so
        /// the app always talks to a real panel.
        /// </summary>
        public bool IsSimulation { get; set; }

        private bool sendReceiveVisible;

        private bool sendVisible;

        private bool readVisible;

        private bool level3AccessVisible;

        private IConnectedDevice panelfound;

        private int mConnectToDeviceRequest;

        private int mDisconnectFromDeviceRequest;

        private bool isSearchLayoutVisible;

        private bool isHeaderLayoutVisible;

        private PanelSiteViewModel moreInfoPanel;

        private string filterText;

        private ObservableCollection<IConnectedDevice> devices;

        /// <summary>
        /// Id of the panel named in the last send or read message: the Hydra model id for MorleyDXc
        /// panels and the Pluto model id for the rest, so it is only meaningful against the
        /// matching model.
        /// </summary>
        private int SelectedpanelId = 0;

        private PanelSiteViewModel selectedPanelFromSendReceive;

        public ObservableCollection<JobSiteViewModel> Listofprojectnames { get; set; } = new ObservableCollection<JobSiteViewModel>();

        public List<BaseDataModel> ListofUsers { get; set; } = new List<BaseDataModel>();

        ObservableCollection<PanelbasedonJobGroupCollection> AllJobsSites;
        ObservableCollection<JobSiteViewModel> listofJobsSites;

        private List<object> ListbasedJob = new List<object>();

        ObservableCollection<PanelbasedonJobGroupCollection> listofPanelsGroupedJobsite;

        bool isValid;

        private bool rateAppVisible;

        private Validations.ValidatableObject<string> licenseKey;

        private int numberOfPanels;

        private bool isPanelFound;

        private bool noProjectAvailable;

        /// <summary>
        /// Replaced as a whole by ListOfpanelview; the send and read paths look up panels by id in
        /// whatever list it holds at that moment.
        /// </summary>
        ObservableCollection<PanelSiteViewModel> listofPanelsForSelectedJobsite = new ObservableCollection<PanelSiteViewModel>();

        private string panelSerialNumber = string.Empty;

        private string receivingActivityLabel = string.Empty;

        private string fetchingActivityLabel = AppResources.searchingforpanel;

        private string panelImage = "PanelNotConnected.png";

        private bool createProjEnabled = true;

        private string panelName = string.Empty;

        private string macAddress = string.Empty;

        private bool projectAvailable = true;

        private string passCodeChar = String.Empty;

        private string panelname = String.Empty;

        private string panelslno = String.Empty;

        private bool showLicenseKeyPopUp;

        bool isSendConfigEnabled = true;

        private bool showPairedDevicesList;

        private bool switchBluetooth;

        private bool syncConfigPanelVisible;

        private UrlWebViewSource readSource;

        private UrlWebViewSource sendSource;

        private bool checkSubcription;

        private bool IsInAppBillingEnabled;

        private int mDiscoveryRequest = 0;

        internal int mGetLevel3AccessRequest = 0;
        internal int mSetDataTimeRequest = 0;

        bool opensavedfilecheck = false;

        private bool checkSubscriptionView;

        public object PlutoPanelCapabilty;

        private byte[] ExportedPanelinBytes;

        public bool IsForFctTest;

        /// <summary>
        /// Starts as an empty model; the Pluto send path replaces it with the model loaded for the
        /// chosen panel and puts that same object in the command payload.
        /// </summary>
        private Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel ExportedPanel = new Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel();

        public HomeProjectPanelViewModel()
        {
            // Each subscription is keyed to this instance, so this instance's handlers run
            // whenever another part of the app sends "CreatedPanel", "SendReadConfig" or
            // "BLEAdapterStatus" with the matching argument type.
            MessagingCenter.Subscribe<ObservableCollection<PanelSiteViewModel>>(this, "CreatedPanel", ListOfpanelview);
            MessagingCenter.Subscribe<List<object>>(this, "SendReadConfig", SendOrReceiveCommand);

            MessagingCenter.Subscribe<string>(this, "BLEAdapterStatus", (sender) =>
            {
                // Only the "TurnedOff" status has any effect; every other adapter status is
                // ignored.
                if (sender.Equals("TurnedOff"))
                {
                    // Clears the busy state so a transfer in progress no longer shows as running
                    // once the adapter is off.
                    IsBusy = false;
                    if (this.MoreInfoPanel != null)
                    {
                        this.MoreInfoPanel.IsPanelConnected = false;
                        this.DialogService.ShowToast("Panel disconnected...");
                    }
                    this.PanelImage = "PanelNotConnected.png";
                    if (this.SelectedPanelFromSendReceive != null)
                    {
                        this.SelectedPanelFromSendReceive.IsPanelConnected = false;
                    }
                    // Removes the stored panel-id flag, so the next list delivered to
                    // ListOfpanelview shows no panel as connected.
                    Application.Current.Properties.Clear();
                }
            });

            // The screen opens with the header shown and the search layout hidden.
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
        }

        /// <summary>
        /// Expects obj[0] to be the action text and obj[1] a PanelSiteViewModel; the first cast
        /// throws if obj[1] is some other type, and any action text other than the two handled ones
        /// does nothing. The branch is chosen by the panel's variant, since MorleyDXc panels are
        /// keyed by PanelHydraModel and all others by PanelPlutoModel.
        /// </summary>
        private void SendOrReceiveCommand(List<object> obj)
        {
            if (((PanelSiteViewModel)obj[1]).PanelTypeVariant == PanelVariant.MorleyDXc)
            {
                    if (Convert.ToString(obj[0]) == "SEND CONFIGURATION")
                    {
                        SelectedpanelId = (obj[1] as PanelSiteViewModel).PanelHydraModel.Id;
                        // The panel must already be in ListofPanelsForSelectedJobsite;
                        // FirstOrDefault gives null when it is not, and the next lines dereference
                        // the result.
                        SelectedPanelFromSendReceive = ListofPanelsForSelectedJobsite.Where(i => i.PanelHydraModel.Id == this.SelectedpanelId).FirstOrDefault();
                      
                        // Copies the serial number from the message's panel onto the list's own
                        // instance, which is the object the rest of this path and later lookups
                        // use.
                        SelectedPanelFromSendReceive.PanelSerialNumber = ((PanelSiteViewModel)obj[1]).PanelSerialNumber;
                       Panelname = SelectedPanelFromSendReceive.PanelHydraModel.PanelName;
                       Panelslno = SelectedPanelFromSendReceive.PanelSerialNumber;
                        SelectedPanelFromSendReceive.IsPanelConnected = true;

                        // Properties holds at most one connected panel: it is cleared, then given
                        // "PanelVariant" and an entry keyed by the id as text, e.g. id 12 gives
                        // key "12" with value true.
                        Application.Current.Properties.Clear();
                        Application.Current.Properties.Add("PanelVariant", this.SelectedPanelFromSendReceive.PanelTypeVariant);
                        Application.Current.Properties.Add(Convert.ToString(this.SelectedPanelFromSendReceive.PanelHydraModel.Id), this.SelectedPanelFromSendReceive.IsPanelConnected);
                        SendVisible = true;
                        SendCommissioningProfileToPanel();
                }
                    else if (Convert.ToString(obj[0]) == "READ CONFIGURATION")
                    {
                        SelectedpanelId = (obj[1] as PanelSiteViewModel).PanelHydraModel.Id;

                        SelectedPanelFromSendReceive = ListofPanelsForSelectedJobsite.Where(i => i.PanelHydraModel.Id == this.SelectedpanelId).FirstOrDefault();
                        // Unlike the send path, the read path also copies the panel name from the
                        // message's panel before using it.
                        SelectedPanelFromSendReceive.PanelHydraModel.PanelName = ((PanelSiteViewModel)obj[1]).PanelHydraModel.PanelName; 
                        SelectedPanelFromSendReceive.PanelSerialNumber = ((PanelSiteViewModel)obj[1]).PanelSerialNumber;
                        Panelname = SelectedPanelFromSendReceive.PanelHydraModel.PanelName;
                        Panelslno = SelectedPanelFromSendReceive.PanelSerialNumber;
                        SelectedPanelFromSendReceive.IsPanelConnected = true;
                        // Stamps the connection time and shows it as month/day/four-digit year.
                        SelectedPanelFromSendReceive.PanelHydraModel.LastConnected = DateTime.Now;
                        SelectedPanelFromSendReceive.LastConnectedString = SelectedPanelFromSendReceive.PanelHydraModel.LastConnected.ToString("MM/dd/yyyy");
                        Application.Current.Properties.Clear();
                        Application.Current.Properties.Add("PanelVariant", this.SelectedPanelFromSendReceive.PanelTypeVariant);
                        Application.Current.Properties.Add(Convert.ToString(this.SelectedPanelFromSendReceive.PanelHydraModel.Id), this.SelectedPanelFromSendReceive.IsPanelConnected);
                                     ReadVisible = true;
                                     ReceiveConfig(SelectedPanelFromSendReceive);
                                   
                    }
            }
            else
            {
                if (Convert.ToString(obj[0]) == "SEND CONFIGURATION")
                {
                    // In this path the command goes out through the device communicator and its
                    // result comes back later through the requestor, so busy is cleared here.
                    IsBusy = false;
                    SelectedpanelId = (obj[1] as PanelSiteViewModel).PanelPlutoModel.Id;
                    MoreInfoPanel = ListofPanelsForSelectedJobsite.Where(i => i.PanelPlutoModel.Id == this.SelectedpanelId).FirstOrDefault();

                    // Stores MoreInfoPanel's current IsPanelConnected value; this path does not
                    // set it to true as the MorleyDXc path does.
                    Application.Current.Properties.Clear();
                    Application.Current.Properties.Add("PanelVariant", this.MoreInfoPanel.PanelTypeVariant);
                    Application.Current.Properties.Add(Convert.ToString(this.MoreInfoPanel.PanelPlutoModel.Id), this.MoreInfoPanel.IsPanelConnected);
                    Panelname = MoreInfoPanel.PanelPlutoModel.Label;
                    Panelslno = MoreInfoPanel.PanelSerialNumber;
                    SendVisible = true;
                    SyncConfigPanelVisible = false;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Initiate Commissioning Profile...";

                    // The payload carries the connected device, the full panel model and the
                    // SEND_CONFIG action, and GenericPayloadBuilder wraps that dictionary for the
                    // command.
                    string commandName = PlutoCommissioningProfile.INITIATE_COMMISSIONING_PROFILE;
                    Dictionary<string, object> payload = new Dictionary<string, object>
                    {
                        { PayloadBuilder.DEVICE, ConnectedDeviceobj }
                    };
                    // Loads the complete panel model by its Pluto id so the whole configuration is
                    // sent, not just the summary held by the list entry.
                    ExportedPanel = GetPanelModelFromPanelID(MoreInfoPanel.PanelPlutoModel.Id);
                    payload.Add(PlutoCommissioningProfile.PANEL_MODEL, ExportedPanel);
                    payload.Add(PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG);
                    IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(payload);
                    // The requestor is built around this view model, which is where the bool
                    // result of the initiate command is delivered.
                    IRequestor<bool> requestor = new GetAccessCodeRequestor<bool>(this);
                    IResponseParser<bool> parser = new mc.Communicator.ResponseParsers.GetAccessCodeResParser();
                    dc.CommunicationCommand<bool> command = new dc.CommunicationCommand<bool>(commandName, payloadBuilder, parser, requestor);
                    // The command is queued on the shared DeviceCommunicator instance; the number
                    // it returns is kept in mSendInitiateTransferRequest.
                    mSendInitiateTransferRequest = dc.DeviceCommunicator.DeviceCommInstance.command<bool>(command, null);
                }
                else if (Convert.ToString(obj[0]) == "READ CONFIGURATION")
                {
                    IsBusy = false;
                    SelectedpanelId = (obj[1] as PanelSiteViewModel).PanelPlutoModel.Id;
                    MoreInfoPanel = ListofPanelsForSelectedJobsite.Where(i => i.PanelPlutoModel.Id == this.SelectedpanelId).FirstOrDefault();

                    Panelname = MoreInfoPanel.PanelPlutoModel.Label;
                    Panelslno = MoreInfoPanel.PanelSerialNumber;
                    ReadVisible = true;
                    SyncConfigPanelVisible = false;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Receiving Commissioning Profile...";

                    // No panel model is sent for a read: the payload carries the device, the
                    // current time as request data and the RECEIVE_CONFIG action, and
                    // GetReceiveConfigParser turns the reply into a PanelModel.
                    string commandName = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;
                    IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(new Dictionary<string, object>
                    {
                        { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                        { PayloadBuilder.REQUEST_DATA, DateTime.Now },
                        { PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.RECEIVE_CONFIG }
                    });
                    IRequestor<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel> requestor = new GetReceiveConfigRequestor<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel>(this);
                    IResponseParser<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel> parser = new GetReceiveConfigParser();
                    dc.CommunicationCommand<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel> command = new dc.CommunicationCommand<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel>(commandName, payloadBuilder, parser, requestor);
                    // The returned request number is kept in mReceiveCommissionRequest, while the
                    // parsed model comes back through the GetReceiveConfigRequestor built around
                    // this view model.
                    mReceiveCommissionRequest = dc.DeviceCommunicator.DeviceCommInstance.command<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PanelModel>(command, null);
                }
            }
           
        }

        /// <summary>
        /// Handler for "CreatedPanel": takes the delivered collection as the current list, then
        /// reapplies the connected flag recorded by SendOrReceiveCommand.
        /// </summary>
        void ListOfpanelview(ObservableCollection<PanelSiteViewModel> obj)
        {
            ListofPanelsForSelectedJobsite = obj;

            if (Application.Current.Properties.Count > 0)
            {
                // The "PanelVariant" entry is skipped, since its key matches no id; the entry
                // taken is the panel-id entry.
                var panelValue = Application.Current.Properties.FirstOrDefault(p => p.Key != "PanelVariant");

                // When no entry besides "PanelVariant" exists, FirstOrDefault returns the default
                // pair, whose Key is null, and nothing is changed.
                if (panelValue.Key != null && panelValue.Key != string.Empty)
                {
                    // Keys are id text, so each row's id is turned into text before comparing; the
                    // Hydra and Pluto ids are both checked, and a row matching either one gets the
                    // flag.
                    var panel = ListofPanelsForSelectedJobsite.Where(row => row.PanelHydraModel.Id.ToString().Equals(panelValue.Key)).FirstOrDefault();
                    if (panel != null)
                    {
                        // The stored value is a bool because SendOrReceiveCommand is the code that
                        // writes these id entries.
                        panel.IsPanelConnected = (bool)panelValue.Value;
                    }

                    var plutoPanel = ListofPanelsForSelectedJobsite.Where(row => row.PanelPlutoModel.Id.ToString().Equals(panelValue.Key)).FirstOrDefault();
                    if (plutoPanel != null)
                    {
                        plutoPanel.IsPanelConnected = (bool)panelValue.Value;
                    }
                }
            }
        }

        /// <summary>
        /// The device count is the sum of the devices in each loop, e.g. loops holding 3 and 5
        /// devices give 8; the panel is put first in the list unless the list already contains it.
        /// </summary>
        private void AddQuickConfigPanels(PanelSiteViewModel obj)
        {

            obj.NoOfDevices = obj.ListofLoops.Select(item => item.ListofDevices.Count).Sum();

            if (!ListofPanelsForSelectedJobsite.Contains(obj))
            {
                ListofPanelsForSelectedJobsite.Insert(0, obj);
            }
        }

        /// <summary>
        /// The loading text shows only when no other operation is marked busy; both flags are
        /// cleared after loading whether or not a load ran.
        /// </summary>
        public override async Task OnPageAppeared()
        {
            FetchingActivityLabel = "Loading...";
            if (IsBusy)
                IsLoadingText = false;
            else
                IsLoadingText = true;
            // When opensavedfilecheck is set, the data load is skipped and the current lists are
            // kept.
            if (!opensavedfilecheck)
            {
                await LoadDataAsync();
            }

            IsBusy = false;
            IsLoadingText = false;


            // The cast goes through object because PerformOperation's declared return type is not
            // the list type itself.
            ListofUsers = (List<BaseDataModel>)(object)DataPersistence.PersistenceInstance.PerformOperation<UserRegAccess>(typeof(UserRegAccess), DataAccess.BaseDataAccess.GET_ALL);

            if (ListofUsers.Count > 0)
            {
                // Only the first stored user is checked for the rating prompt.
                var userReg = (ListofUsers[0] as Honeywell.EVVOTRO.Tools.PlutoModels.Model.UserModel);

                if (!userReg.IsAppRated)
                {
                    // The rating prompt shows only for an app not yet rated and used at least five
                    // times, e.g. a count of 4 shows nothing and 5 shows it.
                    if (userReg.NumberofTimeAppUsed >= 5)
                        RateAppVisible = true;
                }
            }
        }
    }
}
