/*
 * Runs the panel actions on the home page: connecting, disconnecting, deleting and editing panels,
 * setting a panel's clock, sending a commissioning profile and prompting for a file passcode. Each
 * device action builds a CommunicationCommand from a command key, a payload, a response parser and
 * a requestor. It hands that command to the shared DeviceCommunicator instance and keeps the
 * returned request in a field. Results return through requestors that wrap this view model, and
 * the callbacks here update bound properties on the UI thread. When IsSimulation is set,
 * disconnect and date-time sync skip the device and fake the outcome with a delay and a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using XamStorage;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Home Page view Model
    /// </summary>
    public partial class HomeProjectPanelViewModel : ViewModelBase, Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<System.Collections.Generic.IList<Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.IConnectedDevice>>, System.IProgress<object>
    {
        #region Event Callbacks

        /// <summary>
        /// Runs once the initiate request succeeds: it shows the send state, hides the sync panel
        /// and dispatches the commissioning profile send.
        /// </summary>
        public void OnSuccessfullInitiateRequest()
        {
            // The work is posted to the main thread, so the bound properties below change on the
            // UI thread whichever thread invokes this callback.
            Device.BeginInvokeOnMainThread(() =>
            {

                // The label comes from PanelPlutoModel, so this path needs MoreInfoPanel set and
                // carrying that model; a null there throws inside the posted action.
                Panelname = MoreInfoPanel.PanelPlutoModel.Label;

                Panelslno = MoreInfoPanel.PanelSerialNumber;
                SendVisible = true;
                IsBusy = false;
                SyncConfigPanelVisible = false;

                ReceivingActivityLabel = string.Empty;
                FetchingActivityLabel = "Sending Commissioning Profile.\n\nPlease do not close the application, start or accept phone calls or check your mail and messages while data transfer is in progress.";

                string CommandKeySend = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;                
                // The payload carries the target device, the exported panel model and its byte
                // form, with SEND_CONFIG as the profile action, so ExportedPanel and
                // ExportedPanelinBytes must already be filled before this callback runs.
                IPayloadBuilder payLoadSend = new GenericPayloadBuilder(new Dictionary<string, object> {
                    {PayloadBuilder.DEVICE, ConnectedDeviceobj },
                    {PlutoCommissioningProfile.PANEL_MODEL, ExportedPanel},
                    {PlutoCommissioningProfile.PANEL_MODEL_BYTES, ExportedPanelinBytes },
                {PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG}});
                // GetAccessCodeRequestor wraps this view model, so the boolean result of the send
                // is routed back here; the request handle is kept in mSendCommissionRequest.
                IRequestor<bool> RequestorSend = new GetAccessCodeRequestor<bool>(this);
                IResponseParser<bool> ParserSend = new GetAccessCodeResParser(); 
                CommunicationCommand<bool> commandGetPlutoCommissioningProfileSend = new CommunicationCommand<bool>(CommandKeySend, payLoadSend, ParserSend, RequestorSend);
                mSendCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(commandGetPlutoCommissioningProfileSend);

            });
        }

        ///
        /// <summary>
        /// After a successful connection is established with panel, especialy in case Pluto/Hydra panels, the panel behaviour should be changed to connected state.
        /// </summary>

        public void OnSuccessfullconnection()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                // The busy state and the access-code view are cleared whichever branch follows.
                IsBusy = false;
                Level3AccessVisible = false;

                if (MoreInfoPanel == null)
                {
                    // With no panel selected, the connection only enables send and receive;
                    // sending a configuration is enabled only when the selected jobsite has at
                    // least one panel, so a null or empty list leaves IsSendConfigEnabled false.
                    SendReceiveVisible = true;
                    if (ListofPanelsForSelectedJobsite == null || ListofPanelsForSelectedJobsite.Count == 0)
                    {
                        IsSendConfigEnabled = false;
                    }
                    else
                    {
                        IsSendConfigEnabled = true;
                    }

                }
                else if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    {


                        // The variant checked first keys its stored flag by the PanelHydraModel
                        // id, while the other branch uses the PanelPlutoModel id, so each branch
                        // relies on its own model being present.
                        MoreInfoPanel.IsPanelConnected = true;
                        MoreInfoPanel.Level3AccessCode = PassCodeChar;
                        PanelImage = "PanelConnected.png";
                        // Application.Current.Properties is a dictionary whose Add throws on an
                        // existing key, so it is emptied first; this also drops entries left by an
                        // earlier panel, leaving exactly the variant and one connected flag.
                        if (Application.Current.Properties.Count > 0)
                        {
                            Application.Current.Properties.Clear();
                        }

                        Application.Current.Properties.Add("PanelVariant", MoreInfoPanel.PanelTypeVariant);
                        Application.Current.Properties.Add(MoreInfoPanel.PanelHydraModel.Id.ToString(), MoreInfoPanel.IsPanelConnected);
                        // Data is reloaded only after the connected state has been recorded.
                        await LoadDataAsync();
                    }
                }
                else
                {
                    {

                        MoreInfoPanel.IsPanelConnected = true;
                        MoreInfoPanel.Level3AccessCode = PassCodeChar;
                        PanelImage = "PanelConnected.png";
                        if (Application.Current.Properties.Count > 0)
                        {
                            Application.Current.Properties.Clear();
                        }

                        Application.Current.Properties.Add("PanelVariant", MoreInfoPanel.PanelTypeVariant);
                        Application.Current.Properties.Add(MoreInfoPanel.PanelPlutoModel.Id.ToString(), MoreInfoPanel.IsPanelConnected);

                        await LoadDataAsync();


                    }

                }



            });

        }

        #endregion


        #region Class Methods




        /// <summary>
        /// Method to delete the selected panel
        /// </summary>
        private void DeletePanel()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // This stays false unless the user confirms one of the two dialogs, so
                    // cancelling either dialog ends the method before anything is deleted.
                    bool confirmDelete = false;

                    if (MoreInfoPanel.IsPanelConnected == true)
                    {

                        confirmDelete = await DialogService.ConfirmAlertAsync("The Panel " + MoreInfoPanel.PanelName + " which you are trying to delete is connected. Do you still want to delete the panel?", "Delete Panel", "DELETE", "CANCEL");
                        // On confirmation a connected panel is disconnected first, and the delete
                        // then carries on in the same run without waiting for the disconnect
                        // result.
                        if (confirmDelete == true)
                        {
                            DisconnectPanel();
                        }
                    }
                    else
                    {
                        ReceivingActivityLabel = string.Empty;
                        FetchingActivityLabel = "Deleting Panel...";
                        confirmDelete = await DialogService.ConfirmAlertAsync("Do you want to delete " + MoreInfoPanel.PanelName + " Panel?", "Delete Panel", "DELETE", "CANCEL");
                    }

                    if (!confirmDelete)
                        return;


                    IsBusy = true;
                    // The panel rows are removed from the database first, so the site checks below
                    // count only what remains.
                    DatabaseUtility.DeletePanelDetails(MoreInfoPanel, MoreInfoPanel.PanelTypeVariant);

                    // If the deleted panel was the last one of either kind on its site, the site
                    // record is deleted and its project name removed. Example: site 5 holds one
                    // Pluto panel and no Hydra panels, so after the delete the counts are 0 + 0
                    // and site 5 goes; with a Hydra panel still there, the site stays.
                    if (MoreInfoPanel.PanelPlutoModel != null && MoreInfoPanel.PanelPlutoModel.Site != null && MoreInfoPanel.PanelPlutoModel.Site.Id > 0)
                    {
                        var plutopanelsList = DatabaseUtility.GetPlutoListOfPanels(MoreInfoPanel.PanelPlutoModel.Site.Id);
                        var hydrapanelsList = DatabaseUtility.GetListOfPanels(MoreInfoPanel.PanelPlutoModel.Site.Id);

                        if (plutopanelsList.Count + hydrapanelsList.Count == 0)
                        {
                            DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(
                                                       typeof(SiteDataAccess),
                                                       BaseDataAccess.DELETE, MoreInfoPanel.PanelPlutoModel.Site.Id);

                            Listofprojectnames.Remove(Listofprojectnames.FirstOrDefault(i => (i.SiteModel).Id == MoreInfoPanel.PanelPlutoModel.Site.Id));

                        }
                    }
                    else
                    if (MoreInfoPanel.PanelHydraModel != null && MoreInfoPanel.PanelHydraModel.jobSiteModel != null && MoreInfoPanel.PanelHydraModel.jobSiteModel.Id > 0)
                    {

                        // This is the same last-panel check for a panel held through its Hydra
                        // model and jobsite.
                        var hydrapanelsList = DatabaseUtility.GetListOfPanels(MoreInfoPanel.PanelHydraModel.jobSiteModel.Id);
                        var plutopanelsList = DatabaseUtility.GetPlutoListOfPanels(MoreInfoPanel.PanelHydraModel.jobSiteModel.Id);
                        if (hydrapanelsList.Count + plutopanelsList.Count == 0)
                        {
                            DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(
                                                      typeof(SiteDataAccess),
                                                      BaseDataAccess.DELETE, MoreInfoPanel.PanelHydraModel.jobSiteModel.Id);


                            Listofprojectnames.Remove(Listofprojectnames.FirstOrDefault(i => (i.SiteModel).Id == MoreInfoPanel.PanelHydraModel.jobSiteModel.Id));

                        }

                    }

                    // Walks every jobsite group to drop the deleted panel from the grouped list,
                    // matching by Hydra id when the panel has one and otherwise by Pluto id.
                    for (int i = 0; i < ListofPanelsGroupedJobsite.Count(); i++)
                    {


                        for (int j = 0; j < ListofPanelsGroupedJobsite[i].Count(); j++)
                        {

                            if (MoreInfoPanel.PanelHydraModel != null && MoreInfoPanel.PanelHydraModel.Id > 0)
                            {
                                if (ListofPanelsGroupedJobsite[i][j].PanelHydraModel != null && ListofPanelsGroupedJobsite[i][j].PanelHydraModel.Id == MoreInfoPanel.PanelHydraModel.Id)
                                {

                                    // The header text is written before the removal, so it uses
                                    // the count minus one: a group of 3 panels becomes "2 Panel in
                                    // <title>".
                                    ListofPanelsGroupedJobsite[i].JobWithPanelCount = string.Format("{0} Panel in {1}", ((ListofPanelsGroupedJobsite[i].Count()) - 1), ListofPanelsGroupedJobsite[i].JobTitle);
                                    ListofPanelsGroupedJobsite[i].Remove(ListofPanelsGroupedJobsite[i][j]);
                                }
                            }
                            else
                            {
                                if (MoreInfoPanel.PanelPlutoModel != null && MoreInfoPanel.PanelPlutoModel.Id > 0)
                                {
                                    if (ListofPanelsGroupedJobsite[i][j].PanelPlutoModel != null && ListofPanelsGroupedJobsite[i][j].PanelPlutoModel.Id == MoreInfoPanel.PanelPlutoModel.Id)
                                    {
                                        ListofPanelsGroupedJobsite[i].JobWithPanelCount = string.Format("{0} Panel in {1}", ((ListofPanelsGroupedJobsite[i].Count()) - 1), ListofPanelsGroupedJobsite[i].JobTitle);
                                        ListofPanelsGroupedJobsite[i].Remove(ListofPanelsGroupedJobsite[i][j]);

                                    }


                                }

                            }


                        }
                        // A group left with no panels is removed from the grouped list.
                        if (ListofPanelsGroupedJobsite[i].Count() == 0)
                        {
                            ListofPanelsGroupedJobsite.Remove(ListofPanelsGroupedJobsite[i]);
                        }
                    }

                    // The panel is then removed from the flat list for the selected jobsite, and
                    // the remaining count chooses between the no-project and project views.
                    ListofPanelsForSelectedJobsite.Remove(MoreInfoPanel);

                    if (ListofPanelsForSelectedJobsite.Count == 0)
                    {
                        NoProjectAvailable = true;
                        ProjectAvailable = false;
                    }
                    else
                    {
                        NoProjectAvailable = false;
                        ProjectAvailable = true;
                    }
                    IsBusy = false;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = string.Empty;
                    // MoreInfoPanel is cleared last because every step above reads it.
                    MoreInfoPanel = null;



                }

                catch (Exception ex)
                {
                    // Any failure, including a null MoreInfoPanel, is logged with its stack trace
                    // and reported to App Center crash tracking.
                    DependencyService.Get<ILogger>().Error("HomeViewModel", "Delete Panel exception: " + ex.StackTrace);
                    Crashes.TrackError(ex);
                }
            });

        }

        /// <summary>
        /// Method to edit the selected panel
        /// </summary>
        private void EditPanel()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // IsLoadingText is raised around the navigation, which passes the selected panel
                // and the jobsite's panel list to the panel creation view model.
                await Task.Run(() => IsLoadingText = true);
                await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), MoreInfoPanel, null, ListofPanelsForSelectedJobsite);
                await Task.Run(() => IsLoadingText = false);
            });
        }


        /// <summary>
        /// Disconnects the current panel, either through the device communicator or, in simulation,
        /// by faking the result on the UI thread.
        /// </summary>
        void DisconnectPanel()
        {
            if (!IsSimulation)
            {
                if (ConnectedDeviceobj == null)
                {
                    // When no device reference is held, this falls back to the device parked under
                    // the key "ConnectedPanel".
                    ConnectedDeviceobj = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                }

                IsBusy = true;
                ReceivingActivityLabel = string.Empty;
                FetchingActivityLabel = "Disconnecting...";

                string CommandKey = NativeCommandConstants.DISCONNECT_FROM_DEVICE;
                IPayloadBuilder payLoad = new PayloadBuilder(ConnectedDeviceobj);

                // The connect requestor and parser are reused with this view model as the target,
                // so the disconnect outcome arrives as an IConnectedDevice result.
                IRequestor<IConnectedDevice> Requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                IResponseParser<IConnectedDevice> Parser = new ConnectToDeviceResponseParser();

                CommunicationCommand<IConnectedDevice> command = new CommunicationCommand<IConnectedDevice>(CommandKey, payLoad, Parser, Requestor);
                mDisconnectFromDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command);
                // deviceForCommunication is cleared as soon as the command is dispatched; the
                // command was built from ConnectedDeviceobj, not from this field.
                deviceForCommunication = null;
            }


            else
            {

                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Panel Disconnecting...";



                    // Waits 2000 ms to imitate a device round trip before reporting the
                    // disconnect.
                    await Task.Delay(2000);


                    PanelImage = "PanelNotConnected.png";
                    UserDialogs.Instance.Toast("Panel disconnected!!!");

                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Disconnected.";
                    IsBusy = false;

                    // Every panel in the selected jobsite list is marked disconnected, not only
                    // the selected one.
                    if (ListofPanelsForSelectedJobsite != null)
                    {
                        if (ListofPanelsForSelectedJobsite.Count > 0)
                        {
                            foreach (var panel in ListofPanelsForSelectedJobsite)
                            {

                                panel.IsPanelConnected = false;



                            }
                        }
                    }

                });
            }
        }

        /// <summary>
        /// Method to Establish connection to the panel
        /// </summary>
        private async Task ConnectPanel()
        {
            // Earlier discovery results are cleared and the busy and discovering flags raised
            // before any dialog, which is why the cancel branch below must reset both flags.
            Devices.Clear();
            IsBusy = true;
            IsDiscovering = true;


            // Only one panel is meant to be connected at a time. If any listed panel is flagged
            // connected, the user either disconnects it, which ends this call without discovering,
            // or cancels, which restores the flags.
            if (ListofPanelsForSelectedJobsite.Count > 0)
            {
                var panel = ListofPanelsForSelectedJobsite.Where(x => x.IsPanelConnected == true).ToList().FirstOrDefault();
                if (panel != null)
                {
                    var result = await DialogService.ConfirmAlertAsync("Panel with panel name " + panel.PanelName + " is already connected. Do you want to disconnect it ?", "Disconnect panel", "DISCONNECT", "CANCEL");

                    if (result == true)
                    {
                        DisconnectPanel();
                        return;
                    }
                    else
                    {
                        IsBusy = false;
                        IsDiscovering = false;
                        return;
                    }


                }

            }


            ReceivingActivityLabel = string.Empty;
            FetchingActivityLabel = "Discovering...";
            string CommandKey = NativeCommandConstants.DISCOVER_DEVICES;
            // The discovery payload holds device-id filter values. A selected panel gets a single
            // filter chosen by its variant, while no selection supplies both filter keys.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (MoreInfoPanel != null)
            {


                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    dictionary.Add("DeviceDiscovery.DeviceIdFilter", "Zenrerio");

                }
                else
                {
                    dictionary.Add("DeviceDiscovery.DeviceIdFilter", "HONBLEKIT");
                }
            }
            else
            {
                dictionary.Add("DeviceDiscovery.DeviceIdFilter", "Zenrerio");
                dictionary.Add("PlutoBLEFilter", "HONBLEKIT");
            }

            IPayloadBuilder payLoad = new GenericPayloadBuilder(dictionary);
            IResponseParser<System.Collections.Generic.IList<Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.IConnectedDevice>> Parser = new DeviceDiscoveryResponseParser();
            // This view model is passed directly as the requestor through its
            // IRequestor<IList<IConnectedDevice>> implementation, so the discovered device list is
            // delivered to it.
            CommunicationCommand<System.Collections.Generic.IList<Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.IConnectedDevice>> command = new CommunicationCommand<IList<IConnectedDevice>>(CommandKey, payLoad, Parser, this);
            mDiscoveryRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command);

        }


        /// <summary>
        /// This only reveals the sync configuration view; OnSuccessfullInitiateRequest hides it
        /// again.
        /// </summary>
        private void SyncConfigurationwithPanel()
        {

            SyncConfigPanelVisible = true;


        }

        /// <summary>
        /// Sends the phone's current local time to the connected panel, or fakes success in
        /// simulation.
        /// </summary>
        private void SyncDateTime()
        {
            if (!IsSimulation)
            {
                IsBusy = true;
                ReceivingActivityLabel = string.Empty;
                FetchingActivityLabel = "Setting date time to panel...";

                // The variant checked first uses the level-3 access profile command with
                // PassCodeChar, sent on the communicator named by
                // ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME. The other variant sends
                // SET_DATETIME with no access code through the one-argument command overload.
                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    string CommandKeyHydraPanel = BraneRen.Communicator.CommandImplementors.GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE;
                    // REQUEST_DATA is DateTime.Now, the device's local time at the moment the
                    // payload is built.
                    IPayloadBuilder payLoadGetHydraCommissioningProfile = new GenericPayloadBuilder(new Dictionary<string, object> {
                      { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                      { PayloadBuilder.REQUEST_DATA, DateTime.Now},
                      { SendCommissioningProfile.LEVEL3ACCESS_CODE, PassCodeChar },
                       { SendCommissioningProfile.PROFILE_ACTION,ProfileAction.SET_DATETIME}
                    });
                    IRequestor<bool> RequestorHydraPanel = new GetAccessCodeRequestor<bool>(this);
                    IResponseParser<bool> ParserHydraPanel = new GetAccessCodeResParser();
                    CommunicationCommand<bool> commandGetLevel3AccessCodeSetDateTimeHydraPanel = new CommunicationCommand<bool>(CommandKeyHydraPanel, payLoadGetHydraCommissioningProfile, ParserHydraPanel, RequestorHydraPanel);
                    mSetDataTimeRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(commandGetLevel3AccessCodeSetDateTimeHydraPanel, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
                }
                else
                {
                    string CommandKeyPluto = PlutoCommissioningProfile.SET_DATETIME;
                    IPayloadBuilder payLoadGetPlutoCommissioningProfile = new GenericPayloadBuilder(new Dictionary<string, object> {
                      { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                      { PayloadBuilder.REQUEST_DATA, DateTime.Now},
                       { Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile.PROFILE_ACTION,Honeywell.EVVOTRO.Tools.DataAccess.ProfileAction.SET_DATETIME}
                    });
                    IRequestor<bool> RequestorPluto = new GetAccessCodeRequestor<bool>(this);
                    IResponseParser<bool> ParserLannenex = new GetAccessCodeResParser();
                    CommunicationCommand<bool> commandGetLevel3AccessCodeSetDateTimeLannenexPanel = new CommunicationCommand<bool>(CommandKeyPluto, payLoadGetPlutoCommissioningProfile, ParserLannenex, RequestorPluto);
                    mSetDataTimeRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(commandGetLevel3AccessCodeSetDateTimeLannenexPanel);
                }
            }
            else
            {


                // Simulation waits 3000 ms and reports success without contacting any device.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Setting date time to panel...";

                    await Task.Delay(3000);
                    IsBusy = false;
                    UserDialogs.Instance.Toast("Date time is successfully set to panel");
                });



            }

        }

        /// <summary>
        /// Starts a configuration import with no panel selected and keeps any import failure from
        /// reaching the caller.
        /// </summary>
        private async Task OpenConfigfilehereAsync()
        {
            // The selected panel is cleared so the import starts with no panel selected.
            MoreInfoPanel = null;
            try
            {
               // Any exception from the import is logged with its stack trace and sent to crash
               // tracking instead of propagating.
               await  ImportConfig();                    

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("HomeViewModel", "OpenConfigfilehereAsync exception: " + ex.StackTrace);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Prompts for a numeric passcode and returns it only when the user confirms and enters
        /// exactly 8 characters; every other outcome throws, so callers need to catch. The length
        /// cap stops longer input, and the check below rejects shorter input: "1234567" throws,
        /// "12345678" is returned.
        /// </summary>
        private async Task<string> RequestFilePasscode(string title)
        {
            var promptConfig = new PromptConfig();

            promptConfig.SetMessage(title);
            promptConfig.SetOkText("OK");
            promptConfig.SetCancelText("Cancel");
            promptConfig.SetMaxLength(8);
            promptConfig.SetInputMode(InputType.NumericPassword);

            var promptResult = await UserDialogs.Instance.PromptAsync(promptConfig);
            if (!promptResult.Ok)
            {
                // Cancelling the prompt throws instead of returning an empty value.
                throw new Exception("Passcode is required");
            }

            string passcode = promptResult.Text;
            if (passcode.Length != 8)
            {
                throw new Exception("Passcocode has to be 8 digits long");
            }

            return passcode;
        }
        #endregion
    }
}
