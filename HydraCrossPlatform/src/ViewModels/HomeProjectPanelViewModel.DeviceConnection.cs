/*
 * Handles the outcome of a panel connection: ConnectedDevice checks the settings the panel sends
 * back and routes them into one of two flows, while the failure and disconnect callbacks reset the
 * same screen state. The settings arrive as a plain object and are told apart by type, either the
 * older LicenseSetting or PlutoLicenseSetting. Whether MoreInfoPanel is set picks the flow: an
 * existing panel record is updated and persisted, or the parked connection is handed to
 * NewConnectionPanelFound2ViewModel for a new panel. Application.Current.Properties holds the
 * connected panel's variant and connected flag; connecting fills it and failure or disconnection
 * empties it. GetPanelModelFromPanelID builds a full PanelModel from the persistence layer.
 */
using Acr.UserDialogs;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using static Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>,IProgress<Object>
    {
        #region Properties        

        /// <summary>
        /// Any object other than the two settings types, including null, leaves both locals null,
        /// so the method does nothing. Each rejection path below follows the same order: it hides
        /// the paired-device list, clears IsBusy and the fetching label, shows an alert it does not
        /// wait on, then calls DisconnectPanel.
        /// </summary>
        internal void ConnectedDevice(object obj)
        {
            LicenseSetting response = null;
            PlutoLicenseSetting plutoresponse = null;

            if (obj is LicenseSetting)
            {
                response = obj as LicenseSetting;
            }
            else if (obj is PlutoLicenseSetting)
            {
                plutoresponse = obj as PlutoLicenseSetting;
            }

            if (response != null)
            {
                // The older settings type is accepted only with MorelyIAS. The Pluto branch below
                // also accepts two further protocols.
                if (response.LoopProtocol == LoopDriverProtocol.MorelyIAS)
                {
                    // When the panel reports that the configuration protocol is unsupported, the
                    // connection is refused as an incompatible version.
                    if (response.IsConfigProtocolSupported)
                    {
                        if (MoreInfoPanel != null) //device is connected from more info page 
                        {
                            // The bound properties and both persistence calls run inside one
                            // main-thread block, so the labels, the model and the stored record
                            // change together.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ReceivingActivityLabel = string.Empty;
                                FetchingActivityLabel = "Connected";

                                MoreInfoPanel.PanelSerialNumber = Convert.ToString(response.SerialNumber); //Added here for display of SerialNumber in AppSharedProperty when user open's project panel page after connecting the panel from Panel Details Page
                                MoreInfoPanel.PanelHydraModel.SerialNumber = Convert.ToString(response.SerialNumber);
                                // LastConnected and LastModifiedTimeStamp each read DateTime.Now
                                // on their own, so they can differ by a few ticks. The site below
                                // copies LastModifiedTimeStamp, which keeps the site's and the
                                // panel's modified times equal.
                                MoreInfoPanel.PanelHydraModel.LastConnected = DateTime.Now;
                                MoreInfoPanel.PanelHydraModel.LastModifiedTimeStamp = DateTime.Now;

                                if (MoreInfoPanel.PanelHydraModel.jobSiteModel != null)
                                {
                                    MoreInfoPanel.PanelHydraModel.jobSiteModel.LastModifiedDate = MoreInfoPanel.PanelHydraModel.LastModifiedTimeStamp;
                                    // Arguments are passed by position: the modified date first,
                                    // then the site id.
                                    Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), "UpdateModifiedData", MoreInfoPanel.PanelHydraModel.jobSiteModel.LastModifiedDate, MoreInfoPanel.PanelHydraModel.jobSiteModel.Id);
                                }

                                // Persist the information
                                Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "UpdateSerialNumber", MoreInfoPanel.PanelHydraModel.SerialNumber, MoreInfoPanel.PanelHydraModel.LastConnected, MoreInfoPanel.PanelHydraModel.LastModifiedTimeStamp, MoreInfoPanel.PanelHydraModel.Id);

                                // The settings are kept only after the serial number has been
                                // persisted. The passcode is cleared and level 3 access is made
                                // visible for the panel just connected.
                                licensesettings = response;
                                ShowPairedDevicesList = false;
                                IsBusy = false;
                                PassCodeChar = string.Empty;
                                Level3AccessVisible = true;
                            });
                        }
                        else //device is connected from home project panel page
                        {
                            // These two fields are set on the calling thread before the dispatch,
                            // so the lambda below reads a serial number that is already set.
                            PanelSerialNumber = Convert.ToString(response.SerialNumber);
                            licensesettings = response;

                            // Only the device and serial number are passed for the older panel
                            // type. The receiving screen therefore gets a two-item list here,
                            // against seven items in the Pluto branch.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // The live connection is fetched by the "ConnectedPanel" key when
                                // navigation happens, so it is the device parked under that key at
                                // that moment.
                                deviceForCommunication = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                                PanelImage = "PanelConnected.png";
                                List<object> values = new List<object>();
                                values.Add(deviceForCommunication);
                                values.Add(PanelSerialNumber);
                                // The busy state and labels below are reset only after the
                                // navigation call completes.
                                await this.NavigationService.NavigateToAsync(typeof(NewConnectionPanelFound2ViewModel), Listofprojectnames,ListofPanelsForSelectedJobsite, values);
                                ShowPairedDevicesList = false;
                                IsBusy = false;
                                FetchingActivityLabel = string.Empty;
                            });
                        }
                    }
                    else
                    {
                        // The connection is refused because the panel lacks config-protocol
                        // support. The state is reset before the panel is disconnected.
                        ShowPairedDevicesList = false;
                        IsBusy = false;
                        FetchingActivityLabel = string.Empty;
                        DialogService.ShowAlertAsync("The panel you are trying to connect is incompatible with this App version.", "Version Incompatible", "OK");
                        DisconnectPanel();
                    }
                }
                else
                {
                    // Any protocol other than MorelyIAS ends the older-panel flow here.
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    FetchingActivityLabel = string.Empty;
                    DialogService.ShowAlertAsync("App supports only MorleyIAS protocol.", "Protocol Mismatch", "OK");
                    DisconnectPanel();
                }
            }
            else if(plutoresponse != null)
            {
                // Three loop protocols are accepted for the Pluto settings; any other value falls
                // through to the protocol mismatch alert.
                if (plutoresponse.LoopProtocol == LoopDriverProtocol.MorelyIAS || plutoresponse.LoopProtocol ==LoopDriverProtocol.MIAS_UL || plutoresponse.LoopProtocol == LoopDriverProtocol.Honeywell)
                {
                    if (MoreInfoPanel != null) //device is connected from more info page 
                    {                       
                        // Reconnecting to a stored panel needs both the variant and the loop count
                        // to match. The variant is checked first, so a panel that differs in both
                        // reports only the variant mismatch.
                        if(MoreInfoPanel.PanelTypeVariant == plutoresponse.PanelTypeVariant)
                        {
                            // Example: the panel reports NoOfLoopsFitted 2 and the stored panel
                            // has 4 loops, so the alert says the panel has 2 and the app 4, and
                            // the panel is disconnected.
                            if(MoreInfoPanel.NumberOfLoops == plutoresponse.NoOfLoopsFitted)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    ReceivingActivityLabel = string.Empty;
                                    FetchingActivityLabel = "Connected";
                                    // The log size and position are stored on the model so the
                                    // update below persists them together with the serial number.
                                    MoreInfoPanel.PanelPlutoModel.EventLogSize = plutoresponse.LogEntrySize;
                                    MoreInfoPanel.PanelPlutoModel.EventLogPosition = plutoresponse.LogPosition;
                                    MoreInfoPanel.PanelSerialNumber = Convert.ToString(plutoresponse.SerialNumber); //Added here for display of SerialNumber in AppSharedProperty when user open's project panel page after connecting the panel from Panel Details Page
                                    MoreInfoPanel.PanelPlutoModel.SerialNumber = Convert.ToString(plutoresponse.SerialNumber);
                                    MoreInfoPanel.PanelPlutoModel.LastConnected = DateTime.Now;
                                    // In this custom format "/" is replaced by the current
                                    // culture's date separator, so the shown string follows the
                                    // device locale.
                                    MoreInfoPanel.LastConnectedString = MoreInfoPanel.PanelPlutoModel.LastConnected.ToString("MM/dd/yyyy");
                                    MoreInfoPanel.PanelPlutoModel.LastModifiedDate = DateTime.Now;

                                    if (MoreInfoPanel.PanelPlutoModel.Site != null)
                                    {
                                        MoreInfoPanel.PanelPlutoModel.Site.LastModifiedDate = MoreInfoPanel.PanelPlutoModel.LastModifiedDate;
                                        Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), "UpdateModifiedData", MoreInfoPanel.PanelPlutoModel.Site.LastModifiedDate, MoreInfoPanel.PanelPlutoModel.Site.Id);
                                    }

                                    // Persist the information
                                    PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "UpdateSerialNumber", MoreInfoPanel.PanelPlutoModel.SerialNumber, MoreInfoPanel.PanelPlutoModel.LastConnected, MoreInfoPanel.PanelPlutoModel.LastModifiedDate, MoreInfoPanel.PanelPlutoModel.Id, MoreInfoPanel.PanelPlutoModel.EventLogSize, MoreInfoPanel.PanelPlutoModel.EventLogPosition);

                                    plutolicensesettings = plutoresponse;
                                    ShowPairedDevicesList = false;
                                    IsBusy = false;
                                    MoreInfoPanel.IsPanelConnected = true;
                                    PanelImage = "PanelConnected.png";
                                    // Clearing first leaves only this panel's entries and keeps
                                    // the two Add calls from meeting a key that already exists.
                                    // Add throws in that case.
                                    if (Application.Current.Properties.Count > 0)
                                    {
                                        Application.Current.Properties.Clear();
                                    }
                                    Application.Current.Properties.Add("PanelVariant", MoreInfoPanel.PanelTypeVariant);
                                    // The key is the panel id as text and the value is true, so
                                    // later readers can look up whether that panel is connected.
                                    Application.Current.Properties.Add(MoreInfoPanel.PanelPlutoModel.Id.ToString(), MoreInfoPanel.IsPanelConnected);
                                });
                            }
                            else
                            {
                                ShowPairedDevicesList = false;
                                IsBusy = false;
                                FetchingActivityLabel = string.Empty;
                                DialogService.ShowAlertAsync("No of loops in panel is " + plutoresponse.NoOfLoopsFitted + " and app is " + MoreInfoPanel.NumberOfLoops + ".please edit the loops in app and try connecting again.", "Loops Mismatch", "OK");
                                DisconnectPanel();
                            }
                        }
                        else
                        {
                            ShowPairedDevicesList = false;
                            IsBusy = false;
                            FetchingActivityLabel = string.Empty;
                            DialogService.ShowAlertAsync("Panel Variants in panel is " + plutoresponse.PanelTypeVariant.GetDescription() + " and app is " + MoreInfoPanel.PanelTypeVariant.GetDescription() + ".please create a new panel with same panel variant and try connecting again.", "PanelVariant Mismatch", "OK");
                            DisconnectPanel();
                        }
                    }
                    else //device is connected from home project panel page
                    {
                        // The serial number and settings are recorded before the variant check, so
                        // they stay set even when the variant is rejected.
                        PanelSerialNumber = Convert.ToString(plutoresponse.SerialNumber);
                        plutolicensesettings = plutoresponse;
                          // Only variants in the brand's supported list may start the new-panel
                          // flow. Any other variant is refused and the panel is disconnected.
                          if (!BrandConfiguration.SupportedPanels.Contains(plutolicensesettings.PanelTypeVariant))
                        {
                            ShowPairedDevicesList = false;
                            IsBusy = false;
                            FetchingActivityLabel = string.Empty;
                            DialogService.ShowAlertAsync(plutolicensesettings.PanelTypeVariant.GetDescription() + " panel variant is not supported by the app", "Panel Variant Mismatch", "OK");
                            DisconnectPanel();
                        }
                        else
                        {
                            // The parked connection and the panel readings are handed to the
                            // add-panel screen as a positional list. The order is device, serial
                            // number, loops fitted, variant, log entry size, log position, then
                            // this home, which stores or connects the panel; the receiving view
                            // model depends on that order.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                deviceForCommunication = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                                PanelImage = "PanelConnected.png";
                                List<object> values = new List<object>();
                                values.Add(deviceForCommunication);
                                values.Add(PanelSerialNumber);
                                values.Add(plutoresponse.NoOfLoopsFitted);
                                values.Add(plutoresponse.PanelTypeVariant);
                                values.Add(plutoresponse.LogEntrySize);
                                values.Add(plutoresponse.LogPosition);
                                values.Add(this);
                                // Navigation is awaited, so the state below is reset only after
                                // the new screen has opened.
                                await this.NavigationService.NavigateToAsync(typeof(NewConnectionPanelFound2ViewModel), Listofprojectnames, ListofPanelsForSelectedJobsite, values);
                                ShowPairedDevicesList = false;
                                IsBusy = false;
                                FetchingActivityLabel = string.Empty;
                                // Send configuration is enabled only when the selected jobsite has
                                // at least one panel. For example, a null or empty list disables
                                // it, while a list with 3 panels enables it.
                                if(ListofPanelsForSelectedJobsite == null || ListofPanelsForSelectedJobsite.Count == 0)
                                {
                                    IsSendConfigEnabled = false;
                                }
                                else
                                {
                                    IsSendConfigEnabled = true;
                                }
                            });
                        }
                    }
                }
                else
                {
                    // This branch is reached for any Pluto protocol outside the three accepted
                    // above.
                    ShowPairedDevicesList = false;
                    IsBusy = false;
                    FetchingActivityLabel = string.Empty;
                    DialogService.ShowAlertAsync("App supports only MorleyIAS protocol.", "Protocol Mismatch", "OK");
                    DisconnectPanel();
                }
            }

        }

        /// <summary>
        /// The failure callback only moves the handling onto the main thread, because
        /// UnableToConnectToDevice changes bound properties and shows a dialog.
        /// </summary>
        public void onDeviceConnectionFailed(Error error)
        {
            Device.BeginInvokeOnMainThread(() =>
            {

                UnableToConnectToDevice(error);
            });
        }

        private void UnableToConnectToDevice(Error error) //Called when we try to connect from Scan Button
        {
            // The incoming error's Data is replaced with a fixed message, so the alert always
            // shows this text, whatever failure was reported.
            error.Data = new Exception("Failed to establish connection with panel. Please try again");
            IsBusy = false;
            FetchingActivityLabel = "Failed";
            DialogService.ShowAlertAsync(error.Data.Message, "Error", "OK");
            PanelImage = "PanelNotConnected.png";
            ReceivingActivityLabel = string.Empty;
            // Every panel in the jobsite list is marked not connected. The guard skips the loop
            // when the list is null or empty.
            if (ListofPanelsForSelectedJobsite != null && ListofPanelsForSelectedJobsite.Count > 0)
            {
                foreach (PanelSiteViewModel item in this.ListofPanelsForSelectedJobsite)
                {
                    item.IsPanelConnected = false;
                }
            }
            // This drops the "PanelVariant" and per-panel connected entries that a successful
            // connection adds.
            Application.Current.Properties.Clear();
        }

        /// <summary>
        /// The disconnect callback is marshalled to the main thread for the same reason as the
        /// failure callback.
        /// </summary>
        void onDeviceDisconnected(IConnectedDevice response) //This method is called when device got disconnected from panel
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DisconnectedDevice(response);
            });
        }

        /// <summary>
        /// This follows the failure reset, but it shows a toast instead of an alert. Any exception
        /// is logged and reported to App Center Crashes rather than rethrown, so a fault here
        /// doesn't stop the callback.
        /// </summary>
        void DisconnectedDevice(IConnectedDevice response)
        {
            try
            {
                PanelImage = "PanelNotConnected.png";
                UserDialogs.Instance.Toast("Panel disconnected!!!");//Toast Message:-Panel Disconnected.
                ReceivingActivityLabel = string.Empty;
                FetchingActivityLabel = "Disconnected.";
                IsBusy = false;
                if (ListofPanelsForSelectedJobsite != null && ListofPanelsForSelectedJobsite.Count > 0)
                {
                    foreach (PanelSiteViewModel item in this.ListofPanelsForSelectedJobsite)
                    {
                        item.IsPanelConnected = false;
                    }
                }
                Application.Current.Properties.Clear();
            }
            catch(Exception e)
            {
                DependencyService.Get<ILogger>().Error("DisconnectedDevice",string.Empty,e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// The label and busy flag are set before the export starts. The call's result isn't
        /// awaited here, so this method does not clear IsBusy or the label itself.
        /// </summary>
        private void ExportLogs()
        {
            FetchingActivityLabel = "Loading...";
            IsBusy = true;
            DependencyService.Get<ILogExporter>().SendLogsAsync();
        }

        #endregion

        #region Variables
        public int mReceiveCommissionRequest { get; set; } = 0;
        public int mCheckLevel3Request { get; set; } = 0;
        public int mReceiveCheckLevel3Request { get; set; } = 0;
        #endregion

        #region Methods
        /// <summary>
        /// When no panel exists for the id, null is returned and nothing else is loaded. Otherwise
        /// the panel is filled with its site, zones, timers, loops, onboard I/O, relays, fan
        /// controls and logic zones, in that order.
        /// </summary>
        public PanelModel GetPanelModelFromPanelID(int panelId)
        {
            var panel = (PanelModel)PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, panelId);
            if (panel != null)
            {
                // The site is looked up by the panel's SiteId and attached to the panel.
                panel.Site = (SiteModel)PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.GET, panel.SiteId);

                List<BaseDataModel> zones = PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panel.Id) as List<BaseDataModel>;
                foreach (BaseDataModel zone in zones.Where(a => a.Id > 0).ToList())//As it will return dummy value 0,so we need to restrict that dummy value(i.e id=0)
                {
                    // Zones loaded here are marked available before they are added to the panel.
                    ZoneModel zoneModel = (ZoneModel)zone;
                    zoneModel.IsAvailable = true;
                    panel.Zones.Add(zoneModel);
                }


                List<BaseDataModel> timers = PersistenceInstance.PerformOperation<TimerDataAccess>(typeof(TimerDataAccess), "GetTimersByPanelId", panel.Id) as List<BaseDataModel>;
                foreach (BaseDataModel timer in timers.Where(a => a.Id > 0).ToList())//As it will return dummy value 0,so we need to restrict that dummy value(i.e id=0)
                {
                    panel.TimersList.Add((TimerModel)timer);
                }

                List<BaseDataModel> loops = PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panel.Id) as List<BaseDataModel>;
                foreach (BaseDataModel loop in loops.Where(a => a.Id > 0).ToList())//As it will return dummy value 0,so we need to restrict that dummy value(i.e id=0)
                {
                    panel.Loops.Add((LoopModel)loop);
                }

                // Each loop's detectors and modules are loaded with their zones and programmed
                // zones.
                if (panel.Loops.Any())
                {
                    // This runs only after the loops have been added, because it reads
                    // panel.Loops.
                    TestLoopsAndDevices(panel);
                }

                // Onboard inputs are read from storage only when the panel has none yet, so inputs
                // already on the model are kept as they are.
                if (panel.OnBoardInput.Count == 0)
                {
                    panel.OnBoardInput = (List<OnboardInputModel>)PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardInputByPanelId", panel.Id);
                }
                if (panel.OnBoardInput.Any())
                {
                    panel.OnBoardInput.ForEach(delegate (OnboardInputModel Ob)
                    {
                        // Each input's zone number is looked up from its ZoneId. A result of 0 or
                        // less leaves the input's current ZoneNumber unchanged. For example, 0
                        // keeps the old value and 5 sets it to 5.
                        int Zone_Number = (int)PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneById", Ob.ZoneId);
                        if (Zone_Number > 0)
                        {
                            Ob.ZoneNumber = Zone_Number;
                        }
                    });
                }

                // Onboard outputs follow the same rule as the inputs: they are loaded only when
                // the list is empty, then each output is passed to TestOnboardIO together with the
                // panel.
                if (panel.OnBoardOutput.Count == 0)
                {
                    panel.OnBoardOutput = (List<OnboardOutputModel>)PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardOutputByPanelId", panel.Id);
                }
                if (panel.OnBoardOutput.Any())
                {
                    panel.OnBoardOutput.ForEach(delegate (OnboardOutputModel op)
                    {
                        TestOnboardIO(panel, op);
                    });
                }

                // Relays are loaded only when the list is empty, then each relay is passed to
                // TestRelayModule together with the panel.
                if (panel.RelayModels.Count == 0)
                {
                    panel.RelayModels = (List<RelayModel>)PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), "GetRelaysByPanelId", panel.Id);
                }
                if (panel.RelayModels.Any())
                {
                    panel.RelayModels.ForEach(delegate (RelayModel relay)
                    {
                        TestRelayModule(panel, relay);
                    });
                }

                // Fan controls and logic zones are appended to the panel's existing lists, keeping
                // only rows whose id is above zero.
                List<FanControlModel> fanControlZones = PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", panelId) as List<FanControlModel>;
                foreach (FanControlModel fanControlZone in fanControlZones.Where(a => a.Id > 0).ToList()) //As it will return dummy value 0,so we need to restrict that dummy value(i.e id=0)
                {
                    panel.FanControls.Add(fanControlZone);
                }

                List<BaseDataModel> logicZones = PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>;
                foreach (BaseDataModel logicZone in logicZones.Where(a => a.Id > 0).ToList()) //As it will return dummy value 0,so we need to restrict that dummy value(i.e id=0)
                {
                    panel.LogicZones.Add((LogicZoneModel)logicZone);
                }
            }
            return panel;
        }


        /// <summary>
        /// As an expression-bodied property, this creates a new Command around
        /// SendConfigurationCommandAsync each time it is read.
        /// </summary>
        public ICommand SendConfigurationCommand => new Command(SendConfigurationCommandAsync);

        #endregion
    }
}
