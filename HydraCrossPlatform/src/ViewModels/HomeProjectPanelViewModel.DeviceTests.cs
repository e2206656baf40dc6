/*
 * Starts the connection to a panel chosen from the paired-device list and loads the panel's stored
 * loops, devices and output programming for device tests. OnDeviceSelectItem disconnects a bonded
 * device first, then sends a connect command on iOS. On Android it pairs, connects or reads a
 * serial number, depending on bond state and whether a device is already held. The id returned by
 * each command is stored in a field so later requestor callbacks can be matched to it. The Test
 * helpers read records through DataPersistence by data-access type and operation name. When an
 * output has no stored zone programming, they build one default mapping per panel zone in memory.
 * In simulation mode no command is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using HydraCrossPlatform.Helpers;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using BraneRen.Communicator.Common_Classes;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Services;
using Type = System.Type;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator;
using Application = Xamarin.Forms.Application;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        /// <summary>
        /// A null item does nothing. Any exception inside the real-device path is logged and
        /// swallowed, so awaiting this never faults on those errors.
        /// </summary>
        public async Task OnDeviceSelectItem(IConnectedDevice item)
        {
            if (!IsSimulation)
            {
                try
                {
                    if (item != null)
                    {
                        // The paired list is hidden as soon as a non-null item arrives, before any
                        // command is sent. It stays hidden even if a later step throws.
                        ShowPairedDevicesList = false;
                        // A bonded device is disconnected and given 500 ms before the next
                        // command. The error returned through the out parameter is not inspected.
                        if (item.Status == CommonLiterals.BONDED)
                        {
                            var error = new Error();
                            item.Disconnect(out error);
                            await Task.Delay(500);
                        }

                        // Only the iOS and Android platform values have cases; any other platform
                        // sends no command.
                        switch (Device.RuntimePlatform)
                        {
                            case CommonLiterals.A_IOS:
                                {
                                    var commandID = NativeCommandConstants.CONNECT_TO_DEVICE;
                                    IPayloadBuilder payload = new GenericPayloadBuilder(new Dictionary<string, object>()
                                {
                                    { PayloadBuilder.DEVICE, item }
                                });
                                    IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                                    IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                                    CommunicationCommand<IConnectedDevice> command = new CommunicationCommand<IConnectedDevice>(commandID, payload, responseParser, requestor);
                                    // The returned request id is kept in mConnectToDeviceRequest.
                                    // The result is delivered to the ConnectToDeviceRequestor
                                    // built with this view model, and the busy label is set only
                                    // after the command is queued.
                                    mConnectToDeviceRequest = DeviceCommInstance.command(command);
                                    IsBusy = true;
                                    FetchingActivityLabel = CommonLiterals.CONNECTING_TO_PANEL;

                                    break;
                                }

                            case CommonLiterals.A_ANDROID:

                                // An unbonded Android device is paired rather than connected. The
                                // result comes back as a device list, parsed by
                                // DeviceDiscoveryResponseParser, to this view model's own
                                // IRequestor implementation, and the request id is kept in
                                // mpairRequest.
                                if (item.Status != CommonLiterals.BONDED)
                                {
                                    var commandId = NativeCommandConstants.PAIR_DEVICE;
                                    IPayloadBuilder payloadID = new GenericPayloadBuilder(new Dictionary<string, object>()
                                { { PayloadBuilder.DEVICE, item } });
                                    IResponseParser<IList<IConnectedDevice>> mDeviceDiscoverymessageParser = new DeviceDiscoveryResponseParser();
                                    CommunicationCommand<IList<IConnectedDevice>> communicationCommand = new CommunicationCommand<IList<IConnectedDevice>>(commandId, payloadID, mDeviceDiscoverymessageParser, this);
                                    mpairRequest = DeviceCommInstance.command(communicationCommand);
                                }
                                else if (item.Status != CommonLiterals.BONDED)
                                {
                                    var commandId = NativeCommandConstants.PAIR_DEVICE; var payload = new GenericPayloadBuilder(new Dictionary<string, object>() { { PayloadBuilder.DEVICE, item } });
                                    IResponseParser<IList<IConnectedDevice>> responseParser = new DeviceDiscoveryResponseParser();
                                    var requestor = this;
                                    var command = new CommunicationCommand<IList<IConnectedDevice>>(commandId, payload, responseParser, requestor);
                                    mpairRequest = DeviceCommInstance.command(command);
                                }
                                else if (deviceForCommunication == null)
                                {
                                    var commandID = NativeCommandConstants.CONNECT_TO_DEVICE;
                                    IPayloadBuilder payload = new GenericPayloadBuilder(new Dictionary<string, object>()
                            {
                                { PayloadBuilder.DEVICE, item }
                            });
                                    IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);
                                    IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();
                                    CommunicationCommand<IConnectedDevice> command = new CommunicationCommand<IConnectedDevice>(commandID, payload, responseParser, requestor);
                                    mConnectToDeviceRequest = DeviceCommInstance.command(command);
                                    IsBusy = true;
                                    FetchingActivityLabel = CommonLiterals.CONNECTING_TO_PANEL;
                                }
                                else if (MoreInfoPanel != null && MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                                {
                                    GetHydraPanelSerialNumber(deviceForCommunication);
                                }

                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, prefixed by a fixed literal, and the
                    // exception is also reported to crash tracking.
                    DependencyService.Get<ILogger>().Error(CommonLiterals.HOMEVIEWMODEL, CommonLiterals.ONDEVICESELECTITEM_EXCEPTION + ex.StackTrace);
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }
            else
            {
                // Simulation skips the communicator entirely. SimulatePlutoPanelConnection is
                // queued on the UI thread, and the returned task completes without waiting for it.
                Device.BeginInvokeOnMainThread(SimulatePlutoPanelConnection);
            }
        }

        /// <summary>
        /// Fills Ob.OnBoardIOProgZones. Stored mappings get their zone object and number attached.
        /// With no stored rows, one open-collector mapping is created per panel zone. For example,
        /// a panel with zones 1 to 3 gives three entries numbered 1, 2 and 3, each with delay 0 and
        /// type id 0. These defaults are not saved here.
        /// </summary>
        private void TestOnboardIO(PanelModel panel, OnboardOutputModel Ob)
        {
            var progZones = new List<ProgZoneMapModel>();
            // The empty list created above is replaced by the query result, so the Count check
            // runs on whatever the data access returned.
            progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByOnBoardModuleId", new object[] { Ob.Id }) as List<ProgZoneMapModel>;
            if (progZones.Count > 0)
            {
                progZones.ForEach(p =>
                {
                    // Each stored mapping is looked up by its ZoneID, and its zone number is
                    // copied from that record so the list can show it directly.
                    ZoneModel zones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "Get", new object[] { p.ZoneID }) as ZoneModel;
                    p.ProgZonesNumber = zones.ZoneNumber;
                    p.Zone = zones;
                });
                Ob.OnBoardIOProgZones = progZones;
            }
            else
            {
                (DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "GetZonesByPanelIdTool", new object[] { panel.Id }) as List<ZoneModel>).ForEach(z =>
                {
                    ProgZoneMapModel progZone = new ProgZoneMapModel()
                    {
                        ModuleID = Ob.Id,
                        ProgOutPutType = OutputType.OpenCollector,
                        ProgZoneDelay = 0,
                        ProgZoneTypeID = 0,
                        Zone = z,
                        ProgZonesNumber = z.ZoneNumber
                    };
                    progZones.Add(progZone);
                });
                Ob.OnBoardIOProgZones = progZones;
            }
        }

        /// <summary>
        /// Mirrors TestOnboardIO for a relay: it queries by relay id, writes to RelayProgZones, and
        /// marks the default mappings with the Relay output type instead of open collector.
        /// </summary>
        private void TestRelayModule(PanelModel panel, RelayModel relay)
        {
            var progZones = new List<ProgZoneMapModel>();
            progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByRelayId", new object[] { relay.Id }) as List<ProgZoneMapModel>;
            if (progZones.Count > 0)
            {
                progZones.ForEach(p =>
                {
                    ZoneModel zones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "Get", new object[] { p.ZoneID }) as ZoneModel;
                    p.ProgZonesNumber = zones.ZoneNumber;
                    p.Zone = zones;
                });
                relay.RelayProgZones = progZones;
            }
            else
            {
                (DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "GetZonesByPanelIdTool", new object[] { panel.Id }) as List<ZoneModel>).ForEach(z =>
                {
                    ProgZoneMapModel progZone = new ProgZoneMapModel()
                    {
                        ModuleID = relay.Id,
                        ProgOutPutType = OutputType.Relay,
                        ProgZoneDelay = 0,
                        ProgZoneTypeID = 0,
                        Zone = z,
                        ProgZonesNumber = z.ZoneNumber
                    };
                    progZones.Add(progZone);
                });
                relay.RelayProgZones = progZones;
            }
        }

        /// <summary>
        /// Loads detectors and modules for every loop already on panel.Loops, mutating those loop
        /// objects in place. It returns the same list instance rather than a copy.
        /// </summary>
        private List<LoopModel> TestLoopsAndDevices(PanelModel panel)
        {

            panel.Loops.ForEach(loop =>
            {
                loop.Detectors = DataPersistence.PersistenceInstance.PerformOperation(typeof(DetectorsDataAccess),
                    "GetDetectorsByLoopId", new object[] { loop.Id }) as List<DetectorsModel>;

                loop.Detectors.ForEach(dt =>
                {
                    dt.ZoneDetails = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess),
                        "Get", new object[] { dt.ZoneId }) as ZoneModel;

                    // Addresses are left-padded to three digits, so "7" becomes "007". Addresses
                    // of three or more characters are unchanged.
                    dt.DeviceAddress = dt.DeviceAddress.PadLeft(3, '0');

                    // The display text for the device type comes from the enum's description, not
                    // from its name.
                    dt.DeviceTypeStr = EnumsHelper.GetDescription(dt.DeviceTypeId);
                });

                loop.Modules = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess),
                    "GetModulesByLoopId", new object[] { loop.Id }) as List<ModulesModel>;

                if (loop.Modules.Any())
                {
                    loop.Modules.ForEach(module =>
                    {
                        module.ZoneDetails = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess),
                        "Get", new object[] { module.ZoneId }) as ZoneModel;

                        module.DeviceTypeStr = EnumsHelper.GetDescription(module.DeviceTypeId);
                        // The null-conditional leaves ZoneNumber null when the zone lookup yields
                        // no ZoneModel, instead of setting a text value.
                        module.ZoneNumber = module.ZoneDetails?.ZoneNumber.ToString();

                        // Only output modules get zone programming. Other categories keep just
                        // their zone details and type text.
                        if (module.ModulesCategory == ModuleCategory.Output_Modules)
                        {
                            module.ProgZonesList = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess),
                                                    "GetProgZoneByModuleId", new object[] { module.Id }) as List<ProgZoneMapModel>;

                            // The module delay comes from the first mapping only. With an empty
                            // list, FirstOrDefault gives null, which Convert.ToInt32 turns into 0,
                            // so the default branch below also shows a delay of 0.
                            module.DelaySeconds = Convert.ToInt32(module.ProgZonesList.FirstOrDefault()?.ProgZoneDelay);

                            if (module.ProgZonesList.Any())
                            {
                                module.ProgZonesList.ForEach(progzone =>
                                {
                                    progzone.Zone = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "Get", new object[] { progzone.ZoneID }) as ZoneModel;
                                });
                            }
                            else
                            {
                                // As in TestOnboardIO, one unsaved open-collector mapping is built
                                // per panel zone, keyed to this module's id.
                                var progZones = new List<ProgZoneMapModel>();
                                (DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "GetZonesByPanelIdTool", new object[] { panel.Id }) as List<ZoneModel>).ForEach(z =>
                                 {
                                     ProgZoneMapModel progZone = new ProgZoneMapModel()
                                     {
                                         ModuleID = module.Id,
                                         ProgOutPutType = OutputType.OpenCollector,
                                         ProgZoneDelay = 0,
                                         ProgZoneTypeID = 0,
                                         Zone = z,
                                         ProgZonesNumber = z.ZoneNumber
                                     };
                                     progZones.Add(progZone);
                                 });
                                module.ProgZonesList = progZones;
                            }
                        }

                    });
                }
            });
            return panel.Loops;

        }
    }
}
