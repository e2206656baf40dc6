/*
 * Starts sending and reading panel commissioning profiles from the home project panel screen, and
 * asks the user to confirm when panel capabilities differ from the app's settings. Each device
 * request builds a key/value payload, wraps it with a requestor that holds this view model and a
 * response parser in a CommunicationCommand, and hands it to
 * DeviceCommunicator.DeviceCommInstance; the returned handle is kept in a field. MorleyDXc panels
 * go through ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME, and other panels use the default
 * communicator. ConnectedDeviceobj is shared by every request and is filled from the parked
 * "ConnectedPanel" device when empty. When IsSimulation is true, the send and receive commands
 * only show timed progress labels and a success toast.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Newtonsoft.Json;
using System.Threading.Tasks;
using BraneRen.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using BraneRen.Communicator;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using static Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using static Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking;
using HydraCrossPlatform.Views;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using static System.Net.Mime.MediaTypeNames;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Microsoft.AppCenter.Crashes;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        #region Methods

        private void SendConfigurationCommandAsync()
        {
            // Any value other than true takes the real device path, so simulation runs only when
            // the flag is exactly true.
            if (IsSimulation != true)
            {
                // The panel variant picks the protocol: MorleyDXc uses SendCommissioningProfile
                // constants and the Zenrerio communicator, and every other variant uses
                // PlutoCommissioningProfile constants.
                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    // Unlike the other branch, this one runs on the calling thread and is not
                    // posted to the main thread.
                    SyncConfigPanelVisible = false;
                    IsBusy = true;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Checking for commission mode...";

                    //Pipeline to JSon parse Request
                    string commandName = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;
                    // A missing device reference is restored from the parked "ConnectedPanel"
                    // device; if nothing is parked, the payload below carries a null device.
                    if (ConnectedDeviceobj == null)
                    {
                        IConnectedDevice parkedDevice = DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                        if (parkedDevice != null)
                        {
                            ConnectedDeviceobj = parkedDevice;
                        }
                    }
                    // This step only asks the panel for its level 3 state through
                    // PANEL_LEVEL3_CHECK. The profile itself is sent later by
                    // SendCommissioningProfileToPanel with SEND_CONFIG and the level 3 code.
                    IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                            new Dictionary<string, object>
                            {
                                { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                                { SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK }
                            });

                    // The requestor is given this view model so it can pass the PanelCapabilities,
                    // parsed by GetPanelCapabilitiesResParser, back to this screen.
                    IRequestor<PanelCapabilities> requester = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
                    IResponseParser<PanelCapabilities> responseParser = new GetPanelCapabilitiesResParser();
                    CommunicationCommand<PanelCapabilities> command = new CommunicationCommand<PanelCapabilities>(commandName, payloadBuilder, responseParser, requester);
                    // The handle is kept in mCheckLevel3Request. The Zenrerio Bluetooth
                    // communicator is named explicitly for Hydra panels, while the Pluto path uses
                    // the default communicator.
                    mCheckLevel3Request = DeviceCommunicator.DeviceCommInstance.command(command, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
                }
                else
                {
                    // The Pluto branch sets bindable properties, so all of its work is posted to
                    // the UI thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        Panelname = MoreInfoPanel.PanelPlutoModel.Label;
                        Panelslno = MoreInfoPanel.PanelSerialNumber;
                        SendVisible = true;
                        // The busy indicator is cleared and SendVisible is shown while the
                        // initiate request is still pending.
                        IsBusy = false;
                        SyncConfigPanelVisible = false;
                        ReceivingActivityLabel = string.Empty;
                        FetchingActivityLabel = "Initiate Commissioning Profile...";

                        //Pipeline to JSon parse Request
                        string commandName = PlutoCommissioningProfile.INITIATE_COMMISSIONING_PROFILE;
                        Dictionary<string, object> KeyValpair = new Dictionary<string, object>
                        {
                            { PayloadBuilder.DEVICE, ConnectedDeviceobj }
                        };
                        // The panel model is looked up by the Pluto panel id and stored in
                        // ExportedPanel before it is placed in the payload, so the same object
                        // stays on the view model after the request starts.
                        ExportedPanel = GetPanelModelFromPanelID(MoreInfoPanel.PanelPlutoModel.Id);
                        KeyValpair.Add(PlutoCommissioningProfile.PANEL_MODEL, ExportedPanel);

                        KeyValpair.Add(PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_INITIATE_CONFIG);
                        IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(KeyValpair);

                        // The initiate request is answered with a bool, parsed by
                        // GetAccessCodeResParser and reported through GetAccessCodeRequestor.
                        IRequestor<bool> requester = new GetAccessCodeRequestor<bool>(this);
                        IResponseParser<bool> responseParser = new GetAccessCodeResParser();
                        CommunicationCommand<bool> command = new CommunicationCommand<bool>(commandName, payloadBuilder, responseParser, requester);
                        mSendInitiateTransferRequest = DeviceCommunicator.DeviceCommInstance.command(command);
                    });
                }
            }
            else
            {
                // Simulation never touches the device; it fakes two 3-second stages, about 6
                // seconds in all, then clears the busy state and shows a toast.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    SyncConfigPanelVisible = false;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Initiate Commissioning Profile...";
                    await Task.Delay(3000);
                    FetchingActivityLabel = "Sending Commissioning Profile...";
                    await Task.Delay(3000);
                    IsBusy = false;
                    IsLoadingText = false;
                    UserDialogs.Instance.Toast("Sending Commissioning Profile is successful");
                });
            }
        }

        public ICommand ReceiveConfigurationCommand
        {
            get
            {
                // A new Command is built on each read of the property, and it wraps
                // ReceiveConfigurationCommandAsync.
                return new Command(ReceiveConfigurationCommandAsync);
            }
        }
        /// <summary>
        /// Reads configuration from the panel. MorleyDXc panels first run the level 3 check, Pluto
        /// panels either read directly in FCT test mode or after a replace warning, and simulation
        /// fakes a 5-second read.
        /// </summary>
        public void ReceiveConfigurationCommandAsync()
        {
            if (IsSimulation != true)
            {
                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        SyncConfigPanelVisible = false;
                        IsBusy = true;
                        ReceivingActivityLabel = string.Empty;
                        FetchingActivityLabel = "Checking panel Configuration...";

                        //Pipeline to JSon parse Request
                        string commandName = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;
                        // This uses the same parked-device fallback as the send path, so a read
                        // can start after the connection was parked elsewhere.
                        if (ConnectedDeviceobj == null)
                        {
                            IConnectedDevice parkedDevice = DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                            if (parkedDevice != null)
                            {
                                ConnectedDeviceobj = parkedDevice;
                            }
                        }
                        IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                               new Dictionary<string, object>
                               {
                                { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                                { SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK }
                               });

                        // This is the same level 3 check as the send flow, but the handle goes to
                        // mReceiveCheckLevel3Request, so the send and receive checks are tracked
                        // in separate fields.
                        IRequestor<PanelCapabilities> requester = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
                        IResponseParser<PanelCapabilities> responseParser = new GetPanelCapabilitiesResParser();
                        CommunicationCommand<PanelCapabilities> command = new CommunicationCommand<PanelCapabilities>(commandName, payloadBuilder, responseParser, requester);
                        mReceiveCheckLevel3Request = DeviceCommunicator.DeviceCommInstance.command(command, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
                    });

                }
                else
                {
                    // In FCT test mode the read starts without the replace warning. Outside that
                    // mode the user must confirm before offline data is replaced.
                    if (IsForFctTest == true)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // FCT mode waits 4 seconds on the UI thread before it sets the labels
                            // and sends the request.
                            await Task.Delay(4000);
                            Panelname = MoreInfoPanel.PanelPlutoModel.Label;
                            Panelslno = MoreInfoPanel.PanelSerialNumber;
                            IsBusy = false;
                            ReadVisible = true;
                            SyncConfigPanelVisible = false;
                            ReceivingActivityLabel = string.Empty;
                            FetchingActivityLabel = "Receiving Commissioning Profile...";
                            string commandName = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;

                            // REQUEST_DATA carries the local time when the payload is built, and
                            // the extra "FCTTEST" key passes the test flag (true here) to the
                            // command.
                            IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                                 new Dictionary<string, object> {
                               { PayloadBuilder.DEVICE,ConnectedDeviceobj },
                               { PayloadBuilder.REQUEST_DATA,DateTime.Now },
                               { PlutoCommissioningProfile.PROFILE_ACTION,ProfileAction.RECEIVE_CONFIG },
                               { "FCTTEST",IsForFctTest },
                    });

                            // The RECEIVE_CONFIG reply is parsed into a PanelModel by
                            // GetReceiveConfigParser and handed to this view model through
                            // GetReceiveConfigRequestor.
                            IRequestor<PanelModel> requestor = new GetReceiveConfigRequestor<PanelModel>(this);
                            IResponseParser<PanelModel> responseParser = new GetReceiveConfigParser();
                            CommunicationCommand<PanelModel> command = new CommunicationCommand<PanelModel>(commandName, payloadBuilder, responseParser, requestor);
                            mReceiveCommissionRequest = DeviceCommunicator.DeviceCommInstance.command(command);
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The read is sent only if the user picks REPLACE; CANCEL just clears
                            // the busy state and sends no request.
                            if (await DialogService.ConfirmAlertAsync("Read configuration will replace the offline data with the panel data.", "Warning", "REPLACE", "CANCEL"))
                            {
                                Panelname = MoreInfoPanel.PanelPlutoModel.Label;
                                Panelslno = MoreInfoPanel.PanelSerialNumber;
                                IsBusy = false;
                                ReadVisible = true;
                                SyncConfigPanelVisible = false;
                                ReceivingActivityLabel = string.Empty;
                                FetchingActivityLabel = "Receiving Commissioning Profile...";
                                string commandName = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;

                                // This payload matches the FCT one except that it has no "FCTTEST"
                                // entry.
                                IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                                    new Dictionary<string, object> {
                                        { PayloadBuilder.DEVICE,ConnectedDeviceobj },
                                        { PayloadBuilder.REQUEST_DATA,DateTime.Now },
                                        { PlutoCommissioningProfile.PROFILE_ACTION,ProfileAction.RECEIVE_CONFIG },
                                    });

                                IRequestor<PanelModel> requestor = new GetReceiveConfigRequestor<PanelModel>(this);
                                IResponseParser<PanelModel> responseParser = new GetReceiveConfigParser();
                                CommunicationCommand<PanelModel> command = new CommunicationCommand<PanelModel>(commandName, payloadBuilder, responseParser, requestor);
                                mReceiveCommissionRequest = DeviceCommunicator.DeviceCommInstance.command(command);
                            }
                            else
                            {
                                IsBusy = false;
                            }
                        });
                    }
                }

                            
                           
            }
            else
            {
                // Simulated read: one 5-second wait, then the busy state and loading text are
                // cleared and a success toast is shown.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    SyncConfigPanelVisible = false;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Receiving Commissioning Profile...";
                    await Task.Delay(5000);
                    IsBusy = false;
                    IsLoadingText = false;
                    UserDialogs.Instance.Toast("Receiving Commissioning Profile is successful");
                });
            }
        }

        /// <summary>
        /// Sends the stored commissioning profile to the panel. IsSimulation is not checked here,
        /// so this method always talks to a device.
        /// </summary>
        public void SendCommissioningProfileToPanel()
        {
            // Any exception thrown while building or dispatching the request is logged with its
            // stack trace and reported to App Center, and is not rethrown to the caller.
            try
            {
                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                {
                    IsBusy = false;
                    Panelname = MoreInfoPanel.PanelHydraModel.PanelName;
                    Panelslno = MoreInfoPanel.PanelSerialNumber;
                    ReceivingActivityLabel = string.Empty;
                    FetchingActivityLabel = "Sending Commissioning Profile...";

                    //Pipeline to JSon parse Request
                    string commandName = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;



                    // The send step repeats the parked-device fallback because it can run after
                    // the level 3 check in a separate call.
                    if (ConnectedDeviceobj == null)
                    {
                        IConnectedDevice parkedDevice = DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                        if (parkedDevice != null)
                        {
                            ConnectedDeviceobj = parkedDevice;
                        }
                    }
                    // PassCodeChar is sent as the level 3 access code next to the SEND_CONFIG
                    // action.
                    Dictionary<string, object> KeyValpair = new Dictionary<string, object>
                        {
                            { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                            { SendCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG },
                            { SendCommissioningProfile.LEVEL3ACCESS_CODE, PassCodeChar }
                        };
                    // The profile is loaded from Hydra persistence by the Hydra panel id, using
                    // CommissioningProfileAccess with a GET operation, and then cast to
                    // CommissioningProfile.
                    CommissioningProfile hydraPanel = (CommissioningProfile)DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfile>(typeof(Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess.CommissioningProfileAccess), BaseDataAccess.GET, new Object[] { MoreInfoPanel.PanelHydraModel.Id });
                    KeyValpair.Add(PayloadBuilder.REQUEST_DATA, hydraPanel);
                    IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(KeyValpair);
                    // The panel's reply is parsed by GetGeneralOptionResParser into a
                    // CommissioningProfile and reported through CommissionProfileRequestor.
                    IRequestor<CommissioningProfile> requester = new CommissionProfileRequestor<CommissioningProfile>(this);
                    IResponseParser<CommissioningProfile> responseParser = new GetGeneralOptionResParser();
                    CommunicationCommand<CommissioningProfile> command = new CommunicationCommand<CommissioningProfile>(commandName, payloadBuilder, responseParser, requester);
                    mSendCommissionRequest = DeviceCommunicator.DeviceCommInstance.command(command, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
                }
                else
                {
                    // For Pluto panels the send shares the command name used for reading and is
                    // told apart only by the SEND_CONFIG action in the payload.
                    string commandName = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;

                    IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                        new Dictionary<string, object> {
                            { PayloadBuilder.DEVICE,ConnectedDeviceobj },
                            { PayloadBuilder.REQUEST_DATA,DateTime.Now },
                            { PlutoCommissioningProfile.PROFILE_ACTION,ProfileAction.SEND_CONFIG },
                    });

                    // The reply is a bool from GetAccessCodeResParser, and the handle is kept in
                    // mSetDataTimeRequest.
                    IRequestor<bool> requestor = new GetAccessCodeRequestor<bool>(this);
                    IResponseParser<bool> responseParser = new GetAccessCodeResParser();
                    CommunicationCommand<bool> command = new CommunicationCommand<bool>(commandName, payloadBuilder, responseParser, requestor);
                    mSetDataTimeRequest = DeviceCommunicator.DeviceCommInstance.command(command);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("ListOfPanelsPageViewModel", "SendCommissioningProfileToPanel exception: " + ex.StackTrace);

                //App Center crash report
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// This property also wraps ReceiveConfigurationCommandAsync, so a binding to it behaves
        /// like ReceiveConfigurationCommand.
        /// </summary>
        public ICommand GetConfigurationCommand
        {
            get
            {
                return new Command(ReceiveConfigurationCommandAsync);
            }
        }
        /// <summary>
        /// Runs the Hydra read through ReceiveConfig, warning first only when the panel already has
        /// devices offline. For example, with NoOfDevices 3 the replace dialog is shown, and with 0
        /// the read starts at once.
        /// </summary>
        public void GetConfigurationCommandAsync()
        {
            if (MoreInfoPanel.NoOfDevices > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Declining the warning clears the busy state and leaves the offline data
                    // unchanged.
                    if (await DialogService.ConfirmAlertAsync("Read configuration will replace the offline data with the panel data.", "Warning", "REPLACE", "CANCEL"))
                    {
                        ReceiveConfig(MoreInfoPanel);
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
            }
            else
            {
                ReceiveConfig(MoreInfoPanel);
            }
        }

        /// <summary>
        /// Reads the profile from a Hydra panel over the Zenrerio Bluetooth communicator, sending
        /// the panel's level 3 access code and its id.
        /// </summary>
        private void ReceiveConfig(PanelSiteViewModel panel)
        {
            // These defaults are used only when panel is null, so the request then goes out with
            // id 0 and the built-in code.
            int panelId = 0;
            string AccessCode = "9898";
            if (panel != null)
            {
                Panelname = panel.PanelHydraModel.PanelName;
                Panelslno = panel.PanelSerialNumber;
                panelId = panel.PanelHydraModel.Id;
                // With a panel given, its own level 3 access code replaces the default.
                AccessCode = panel.Level3AccessCode;
            }
            // The busy flag is cleared and ReadVisible is set, so progress is shown through the
            // read view and the activity labels.
            SyncConfigPanelVisible = false;
            IsBusy = false;
            ReadVisible = true;
            ReceivingActivityLabel = string.Empty;
            FetchingActivityLabel = "Receiving Commissioning Profile...";
            string commandName = ReceiveCommissioningProfile.RECEIVE_COMMISSIONING_PROFILE;
            // The connected device is resolved here as well, because ReceiveConfig can be reached
            // straight from GetConfigurationCommandAsync without any earlier check.
            if (ConnectedDeviceobj == null)
            {
                IConnectedDevice parkedDevice = DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (parkedDevice != null)
                {
                    ConnectedDeviceobj = parkedDevice;
                }
            }
            // REQUEST_DATA holds the panel id here, not a timestamp as in the Pluto read.
            IPayloadBuilder payloadBuilder = new GenericPayloadBuilder(
                    new Dictionary<string, object>
                    {
                { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                { ReceiveCommissioningProfile.PROFILE_ACTION, ProfileAction.RECEIVE_CONFIG },
                { ReceiveCommissioningProfile.LEVEL3ACCESS_CODE, AccessCode },
                { PayloadBuilder.REQUEST_DATA, panelId },
                    });

            // The bool reply from GetAccessCodeResParser is reported through
            // ReceiveCommissioningProfileRequestor, and the handle replaces any earlier one in
            // mReceiveCommissionRequest.
            IRequestor<bool> requester = new ReceiveCommissioningProfileRequestor<bool>(this);
            IResponseParser<bool> responseParser = new GetAccessCodeResParser();
            CommunicationCommand<bool> command = new CommunicationCommand<bool>(commandName, payloadBuilder, responseParser, requester);
            mReceiveCommissionRequest = DeviceCommunicator.DeviceCommInstance.command(command, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        /// <summary>
        /// Asks two questions in order before PreConfigCheck: first the language fallback, then the
        /// loop count only if NoOfLoopsUsed differs from the app's NumberOfLoops. For example,
        /// panel 2 and app 4 shows the second dialog, while equal counts go straight on. Any CANCEL
        /// clears IsBusy.
        /// </summary>
        public void PopulateConfirmationdMessageToUI(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DialogService.ConfirmAlertAsync("The Connected panel does not support the language selected, So default language is set to English\r\nDo you want to continue sending the configuration?", "Language Mismatch", "CONTINUE", "CANCEL"))
                {
                    if (pc.NoOfLoopsUsed != MoreInfoPanel.PanelHydraModel.NumberOfLoops)
                    {
                        if (await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted.ToString() + " , and No. of Loops in App is " + MoreInfoPanel.PanelHydraModel.NumberOfLoops.ToString() + ".\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL"))
                        {
                            PreConfigCheck(pc);
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        PreConfigCheck(pc);
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Runs the same two-dialog flow for a PlutoPanelCapabilities result, compares it with the
        /// Hydra model's loop count, and passes it to the matching PreConfigCheck overload.
        /// </summary>
        public void PopulateConfirmationdMessageToUI(PlutoPanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DialogService.ConfirmAlertAsync("The Connected panel does not support the language selected, So default language is set to English\r\nDo you want to continue sending the configuration?", "Language Mismatch", "CONTINUE", "CANCEL"))
                {
                    if (pc.NoOfLoopsUsed != MoreInfoPanel.PanelHydraModel.NumberOfLoops)
                    {
                        if (await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted.ToString() + " , and No. of Loops in App is " + MoreInfoPanel.PanelHydraModel.NumberOfLoops.ToString() + ".\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL"))
                        {
                            PreConfigCheck(pc);
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        PreConfigCheck(pc);
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Asks only the loop-count question and skips the language prompt; CONTINUE goes on to
        /// PreConfigCheck and CANCEL clears IsBusy.
        /// </summary>
        public void PopulateLoopConfirmationdMessageToUI(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted.ToString() + " , and No. of Loops in App is " + MoreInfoPanel.PanelHydraModel.NumberOfLoops.ToString() + ".\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL"))
                {
                    PreConfigCheck(pc);
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Runs the loop-count-only confirmation for PlutoPanelCapabilities, with the same continue
        /// and cancel outcomes as the overload above.
        /// </summary>
        public void PopulateLoopConfirmationdMessageToUI(PlutoPanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DialogService.ConfirmAlertAsync("No. of Loops in panel is " + pc.NoOfLoopsFitted.ToString() + " , and No. of Loops in App is " + MoreInfoPanel.PanelHydraModel.NumberOfLoops.ToString() + ".\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL"))
                {
                    PreConfigCheck(pc);
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        #endregion
    }
}
