/*
 * Drives a panel connection from the home screen: opening a chosen panel site, collecting
 * discovered Bluetooth devices, connecting to a paired device, logging in with a four-character
 * access code, and a session handshake for Pluto panels. The five request methods in the Device
 * Command region share one pattern: park the device under "ConnectedPanel", wrap it in a
 * GenericPayloadBuilder, pair a requestor and a response parser in a CommunicationCommand, submit
 * it through DeviceCommInstance.command and keep what it returns in a field. The handshake is
 * chained through callbacks: OnEcryptSupportSuccess asks for the public key, OnPubKeySuccess asks
 * for the session id, OnRespGetSessionId asks for its verification, and onDeviceConnected checks
 * the resulting flags before calling ConnectedDevice. Discovery results arrive through
 * IProgress.Report, and connection results and failures arrive through onSuccess and onFailure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.ViewModels.UIModels;
using Microsoft.AppCenter.Crashes;
using Plugin.StoreReview;
using Xamarin.Forms;
using static Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        /// <summary>
        /// Opens the details page for a tapped panel site, choosing the page by panel variant and
        /// passing the item together with deviceForCommunication as navigation parameters.
        /// </summary>
        async Task OnSelectItem(PanelSiteViewModel item)
        {
            // A null item is ignored, so the loading indicator is never switched on for it.
            if (item == null)
                return;

            await Task.Run(() => IsLoadingText = true);

            // Only this one variant goes to PanelDetailsPageViewModel; every other variant,
            // including any added later to PanelVariant, goes to PlutoPanelDetailsPageViewModel.
            if (item.PanelTypeVariant == PanelVariant.MorleyDXc)
            {
                await NavigationService.NavigateToAsync<PanelDetailsPageViewModel>(item, false, deviceForCommunication);

            }
            else
            {
                await NavigationService.NavigateToAsync<PlutoPanelDetailsPageViewModel>(item, false, deviceForCommunication);

            }

            // Runs only after the navigation await completes, so the loading indicator stays on
            // for the whole page transition.
            await Task.Run(() => IsLoadingText = false);


        }

        /// <summary>
        /// The getter builds a new Command on each read; the lambda simply forwards the selected
        /// IConnectedDevice to OnDeviceSelectItem.
        /// </summary>
        public ICommand DeviceItemSelectedCommand => new Command<IConnectedDevice>(async (IConnectedDevice item) => await OnDeviceSelectItem(item));
       
        #region Device Command calls
        /// <summary>
        /// Last step of the Pluto handshake, sent from OnRespGetSessionId; its parser yields a
        /// VerifySessionIdModel rather than a PlutoLicenseSetting, so its result does not feed the
        /// PlutoLicenseSetting checks in the callbacks below.
        /// </summary>
        void AuthenticateSessionId(IConnectedDevice deviceforSecurecommunication)
        {
            var command = ValidateSessionId.GET_PLUTO_PANEL_VERIFY_SESSIONID_PROFILE;
            var requestBuilderData = new Dictionary<string, object>
            {
                {PayloadBuilder.DEVICE, deviceforSecurecommunication }
            };
            // Each request method parks the device under the same "ConnectedPanel" key before
            // building its payload.
            DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforSecurecommunication);
            var requestBuilder = new GenericPayloadBuilder(requestBuilderData);
            var requestor = new GetPublicKeyRequester<VerifySessionIdModel>(this);
            var responseParser = new PlutoVerifySessionIdResParser();

            CommunicationCommand<VerifySessionIdModel> commObject =
                new CommunicationCommand<VerifySessionIdModel>(command, requestBuilder, responseParser, requestor);
            mVerifySessionIdProfileRequest = DeviceCommInstance.command(commObject, null);
            IsBusy = true;

        }

        /// <summary>
        /// Second handshake request, sent from OnPubKeySuccess; it reuses
        /// PlutoGetSerialSoftwareResParser and yields a PlutoLicenseSetting, which is what
        /// OnRespGetSessionId tests for before moving on.
        /// </summary>
        void GetPlutoPanelSessionId(IConnectedDevice deviceforSecurecommunication)
        {
            string command = GetBleSessionID.GET_PLUTO_PANEL_SESSION_ID_PROFILE;
            var requestBuilderData = new Dictionary<string, object>
            {
                {PayloadBuilder.DEVICE, deviceforSecurecommunication }
            };
            DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforSecurecommunication);
            var requestBuilder = new GenericPayloadBuilder(requestBuilderData);

            var requestor = new GetPublicKeyRequester<PlutoLicenseSetting>(this);
            IResponseParser<PlutoLicenseSetting> responseParser = new PlutoGetSerialSoftwareResParser();

            CommunicationCommand<PlutoLicenseSetting> commObject =
                new CommunicationCommand<PlutoLicenseSetting>(
                    command,
                    requestBuilder,
                    responseParser,
                    requestor);
            mGetSessonIdProfileRequest = DeviceCommInstance.command(commObject, null);
            IsBusy = true;
            FetchingActivityLabel = "Establishing connection";

        }
        /// <summary>
        /// First handshake request, sent from OnEcryptSupportSuccess; a PlutoLicenseSetting result
        /// is what OnPubKeySuccess needs to start the session id request.
        /// </summary>
        void GetPlutoPanelPublicandPmsKey(IConnectedDevice deviceforSecurecommunication)
        {
            string command = GetPlutoPublicKey.GET_PLUTO_PANEL_PUBLIC_KEY_PROFILE;
            var requestBuilderData = new Dictionary<string, object>
            {
                {PayloadBuilder.DEVICE, deviceforSecurecommunication }
            };
            DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforSecurecommunication);
            var requestBuilder = new GenericPayloadBuilder(requestBuilderData);

            var requestor = new GetPublicKeyRequester<PlutoLicenseSetting>(this);
            IResponseParser<PlutoLicenseSetting> responseParser = new PlutoGetSerialSoftwareResParser();

            CommunicationCommand<PlutoLicenseSetting> commObject =
                new CommunicationCommand<PlutoLicenseSetting>(
                    command,
                    requestBuilder,
                    responseParser,
                    requestor);
            mGetPublicKeyProfileRequest = DeviceCommInstance.command(commObject, null);
            IsBusy = true;
            FetchingActivityLabel = "Establishing connection";
        }

        /// <summary>
        /// Reads the serial number and software version of a Pluto panel; its PlutoLicenseSetting
        /// result goes to a GetSerialNumberRequestor rather than to the handshake's
        /// GetPublicKeyRequester.
        /// </summary>
        void GetPlutoPanelSerialNumber(IConnectedDevice deviceforcommunication)
        {
            var command = GetPlutoSerialNoAndSoftwareVersion.GET_SERIAL_SOFTWARE_PROFILE;
            var requestBuilderData = new Dictionary<string, object>
            {
                {PayloadBuilder.DEVICE, deviceforcommunication }
            };
            DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforcommunication);
            var requestBuilder = new GenericPayloadBuilder(requestBuilderData);
            var requestor = new GetSerialNumberRequestor<PlutoLicenseSetting>(this);
            IResponseParser<PlutoLicenseSetting> responseParser = new PlutoGetSerialSoftwareResParser();

            CommunicationCommand<PlutoLicenseSetting> commObject =
                new CommunicationCommand<PlutoLicenseSetting>(
                    command,
                    requestBuilder,
                    responseParser,
                    requestor);
            mGetSerialNoProfileRequest = DeviceCommInstance.command(commObject, null);
            IsBusy = true;
            FetchingActivityLabel = "Fetching Panel Serial Number";
        }
        /// <summary>
        /// Serial number request for Hydra panels: unlike the Pluto version it carries request data
        /// and an access code, and its result is parsed into a LicenseSetting.
        /// </summary>
        void GetHydraPanelSerialNumber(IConnectedDevice deviceforcommunication)
        {
            IsBusy = true;
            FetchingActivityLabel = "Fetching Panel Serial Number";
            var command = GetSerialNumberProfile.GET_SERIAL_NUMBER_PROFILE;


            var requestBuilderData = new Dictionary<string, object>
            {
                {PayloadBuilder.DEVICE, deviceforcommunication }
            };
            DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", deviceforcommunication);

            // A fresh, empty LicenseSetting is sent as the request data; the parser's result comes
            // back through the requestor rather than through this object.
            var licenseSetting = new LicenseSetting();
            requestBuilderData.Add(PayloadBuilder.REQUEST_DATA, licenseSetting);
            // A fixed level-3 access code string is added under the commissioning profile's access
            // code key.
            requestBuilderData.Add(
                        SendCommissioningProfile.LEVEL3ACCESS_CODE,
                        "0000");
            var requestBuilder = new GenericPayloadBuilder(requestBuilderData);
            var requestor = new GetSerialNumberRequestor<LicenseSetting>(this);
            IResponseParser<LicenseSetting> responseParser = new GetLicenseSettingResParser();

            CommunicationCommand<LicenseSetting> commObject =
                new CommunicationCommand<LicenseSetting>(
                    command,
                    requestBuilder,
                    responseParser,
                    requestor);
            // Hydra requests name the Zenrerio Bluetooth communicator explicitly, while the Pluto
            // requests pass null.
            mGetSerialNoProfileRequest = DeviceCommInstance.command(commObject, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            IsBusy = true;
            FetchingActivityLabel = "Fetching Panel Serial Number";
        }
        #endregion

        #region CONNECT TO PANEL

        public ICommand ConnectToPanelCommand => new Command(ConnectToPanelCommandAsync);

        /// <summary>
        /// Sends the level-3 login for the panel in ConnectedDeviceobj, with the typed passcode as
        /// request data and ProfileAction.LEVEL3_LOGIN as the profile action.
        /// </summary>
        void ConnectToPanelCommandAsync()
        {
            // Only an exact length of four passes: "1234" sends the login, while "123" or "12345"
            // only shows the alert below and leaves IsBusy unchanged.
            if (PassCodeChar.Length == 4)
            {
                // Clears the receiving label and shows "Connecting..." before the request goes
                // out, so leftover text from an earlier exchange is not shown.
                ReceivingActivityLabel = string.Empty;
                FetchingActivityLabel = "Connecting...";
                IsBusy = true;
                var command = GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE;
                var request = new GenericPayloadBuilder(
                    new Dictionary<string, dynamic>
                    {
                        {PayloadBuilder.DEVICE, ConnectedDeviceobj},
                        { PayloadBuilder.REQUEST_DATA, PassCodeChar},
                        
                            {SendCommissioningProfile.PROFILE_ACTION, ProfileAction.LEVEL3_LOGIN }
                        
                    });
                // The login result is parsed into a bool by GetAccessCodeResParser and delivered
                // to a GetAccessCodeRequestor created for this view model.
                var requestor = new GetAccessCodeRequestor<bool>(this);
                IResponseParser<bool> responseParser = new GetAccessCodeResParser();

                CommunicationCommand<bool> commObject =
                    new CommunicationCommand<bool>(
                        command,
                        request,
                        responseParser,
                        requestor);
                mGetLevel3AccessRequest =
                DeviceCommInstance.command(commObject, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            }
            else
                DialogService.ShowAlertAsync("Please enter valid access code", "Failure", "OK");

        }
        #endregion
        #region IRequestor implementation


        /// <summary>
        /// Handles results of the pairing request: only when requestId equals mpairRequest and at
        /// least one device is returned does it start a connect request; other ids and empty lists
        /// are only written to the debug log.
        /// </summary>
        public void onSuccess(int requestId, IList<IConnectedDevice> response)
        {
            try
            {
                System.Diagnostics.Debug.WriteLine("onSuccess - " + requestId);

                if (requestId == mpairRequest && response != null && response.Count > 0)
                {
                    // Only response[0] is connected; any further devices in the list are ignored.
                    var command = NativeCommandConstants.CONNECT_TO_DEVICE;
                    var request = new GenericPayloadBuilder(
                     new Dictionary<string, dynamic>
                     {
                        {PayloadBuilder.DEVICE, response[0]}
                     });
                    var requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                    IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                    CommunicationCommand<IConnectedDevice> commObject =
                        new CommunicationCommand<IConnectedDevice>(
                            command,
                            request,
                            responseParser,
                            requestor);
                    // Kept in mConnectToDeviceRequest, in the same way mpairRequest holds the id
                    // that this method compares against requestId.
                    mConnectToDeviceRequest = DeviceCommInstance.command(commObject, null);

                    // The busy flag and label feed the UI, so they are set through the main thread
                    // rather than on the thread that delivered the callback.
                    Device.BeginInvokeOnMainThread(() => {
                        IsBusy = true;
                        FetchingActivityLabel = "Connecting to Panel";
                    });
                }
            }
            catch (Exception e)
            {
                   // Any exception while building or sending the connect request is logged with
                   // its stack trace and reported to App Center, so it never propagates back to
                   // the caller.
                   DependencyService.Get<ILogger>().Error("HomeViewModel", "onSuccess exception: " + e.StackTrace);
                   Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Maps a request failure to UI state on the main thread: Bluetooth off turns on the
        /// SwitchBluetooth prompt, no nearby devices shows a toast, and any other error shows its
        /// message in an alert and turns the prompt off.
        /// </summary>
        public void onFailure(int requestId, Error error)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
              
                    // Every branch clears IsBusy, so the spinner stops whatever the error code is.
                    if (error.ErrorCode == ErrorCode.BLUETOOTH_OFF)
                    {
                        IsBusy = false;
                        SwitchBluetooth = true;
                    }
                    else if (error.ErrorCode == ErrorCode.NO_DEVICES_NEARBY)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                            DialogService.ShowToast("No nearby SmartConfig panel found. Try disconnecting the mobile bluetooth and try again");
                        });


                    }
                    else
                    {
                        IsBusy = false;
                        SwitchBluetooth = false;
                        DialogService.ShowAlertAsync(error.Data.Message, "Error", "OK");
                    }
               

            });
        }
        #endregion

        #region IProgress Implementation
        /// <summary>
        /// Receives each device found during discovery and adds it to Devices at most once; values
        /// that are not an IConnectedDevice are only written to the debug log.
        /// </summary>
        void IProgress<object>.Report(object value)
        {
            System.Diagnostics.Debug.WriteLine("Report device - " + value);
            if (value is IConnectedDevice)
            {
                // The first device reported while busy stops the spinner and reveals the paired
                // device list; later reports skip this because IsBusy is then false.
                if (IsBusy)
                {
                    IsBusy = false;
                    ShowPairedDevicesList = true;
                }
                // With a panel in MoreInfoPanel, only devices whose name holds the marker for that
                // panel's variant are listed; with no panel, every reported device is listed.
                if (MoreInfoPanel != null)
                {
                    if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                    {
                        // Devices with a null name are skipped in both variant branches, because
                        // Contains would throw on a null string.
                        if (((IConnectedDevice)value).Name!=null)
                        {
                            if (((IConnectedDevice)value).Name.Contains("Morley") && !Devices.Contains(value as IConnectedDevice))
                            {
                                Devices.Add(value as IConnectedDevice);
                            }
                        }
                     }
                    else
                    {
                        if (((IConnectedDevice)value).Name!=null)
                        {
                            // The match uses string.Contains, which is case-sensitive, so a name
                            // holding either marker in another letter case is not listed.
                            if (((IConnectedDevice)value).Name.Contains("Pluto") || ((IConnectedDevice)value).Name.Contains("HONBLE"))
                            {
                                if (!Devices.Contains(value as IConnectedDevice))
                                {
                                    Devices.Add(value as IConnectedDevice);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!Devices.Contains(value as IConnectedDevice))
                    {
                        Devices.Add(value as IConnectedDevice);
                    }
                }

            }

        }
        #endregion

        #region MUTIPLE COMMUNICATOR CALLS

        /// <summary>
        /// Asks the user to turn on Bluetooth, using the error message as the dialog body; CANCEL
        /// does nothing.
        /// </summary>
        internal async Task AskBluetoothConcent(Error error)
        {
            var t = await DialogService.ConfirmAlertAsync("Enable Bluetooth?", error.Data.Message, "ENABLE", "CANCEL");
            if (t)
            {
                Access access = Access.BLUETOOTH;
                // With the permission already granted Bluetooth is switched on directly; otherwise
                // only the permission request is made, and Bluetooth is not switched on here
                // afterwards.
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
        /// <summary>
        /// Entry point of the Pluto handshake: a PlutoLicenseSetting response starts the public key
        /// request for deviceForCommunication, and any other response type ends the chain silently.
        /// </summary>
        public void OnEcryptSupportSuccess(object response)
        {
            if (response is PlutoLicenseSetting)
            {
                GetPlutoPanelPublicandPmsKey(deviceForCommunication);
            }
        }
        /// <summary>
        /// A PlutoLicenseSetting response to the session id request moves on to session id
        /// verification; any other type stops the handshake without a message.
        /// </summary>
        public void OnRespGetSessionId(object response)
        {
            if (response is PlutoLicenseSetting)
            {
                AuthenticateSessionId(deviceForCommunication);
            }

        }
        /// <summary>
        /// A PlutoLicenseSetting response to the public key request moves on to the session id
        /// request; any other type stops the handshake without a message.
        /// </summary>
        public void OnPubKeySuccess(object response)
        {
            if (response is PlutoLicenseSetting)
            {
                GetPlutoPanelSessionId(deviceForCommunication);
            }
        }
        /// <summary>
        /// The alert is shown before onDeviceConnectionFailed runs, and an exception from that call
        /// is written to the console and reported to App Center instead of being rethrown.
        /// </summary>
        public void OnAuthenticationFail(Error error)
        {

            DialogService.ShowAlertAsync("Session ID Autherizaion Failed, Please try again", " ", "OK");
            try
            {
                onDeviceConnectionFailed(error);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(" DisconnectPanel - Exception " + ex.Message);
                Crashes.TrackError(ex);
            }

        }
        /// <summary>
        /// Gate before ConnectedDevice: an authenticated session goes ahead; an unauthenticated
        /// session on a panel that supports encryption stops here with an alert; when neither flag
        /// is set, the session check is skipped and the connection goes ahead.
        /// </summary>
        public void onDeviceConnected(object response)
        {

            if (VerifySessionIdModel.IsSessionIdAuthenticated)
            {
                Task.Delay(100);
            }
            else if (PlutoLicenseSetting.IsEncryptionSupported)
            {
                // Clearing IsBusy before returning keeps the spinner from staying on after the
                // failed check.
                IsBusy = false;
                DialogService.ShowAlertAsync("Session ID Autherization Failed, Please try again", " ", "OK");
                return;
            }
            ConnectedDevice(response);
        }
        #endregion

        /// <summary>
        /// Auto-properties raise no change notification, so a bound view is not told when either
        /// value is replaced.
        /// </summary>
        public LicenseSetting licensesettings { get; set; }

        public PlutoLicenseSetting plutolicensesettings { get; set; }
    }
}
