/*
 * Checks a connected panel's limits before sending a commissioning profile, refreshes the panel's
 * view model from the local database after a configuration is received, and handles device
 * connection callbacks. Both PreConfigCheck overloads compare the first loop's device addresses
 * against a restricted address range and ask the user before SendCommissioningProfileToPanel runs.
 * ReceiveConfigCallback rebuilds either MoreInfoPanel or SelectedPanelFromSendReceive from the
 * stored record, then swaps the rebuilt object into the flat jobsite list and the grouped lists.
 * ConnectToDeviceRequestor forwards connect and disconnect results to the owning view model, and
 * SimulatePlutoPanelConnection stands in for a real connection in simulation.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;

using Honeywell.EVVOTRO.Tools.DataAccess;

using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;

using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using System.Net.NetworkInformation;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<System.Collections.Generic.IList<Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.IConnectedDevice>>, System.IProgress<object>
    {
        /// <summary>
        /// Returns as soon as the work is queued; the dialog and any send happen later on the UI
        /// thread, so callers cannot assume the profile has been sent when this returns.
        /// </summary>
        public void PreConfigCheck(PanelCapabilities pc)
        {
            // The async lambda lets the confirm dialog be awaited on the main thread. An exception
            // inside it is not seen by the caller of PreConfigCheck.
            Xamarin.Forms.Device.BeginInvokeOnMainThread( async () =>
            {
                // Only the exact pair 49 and 149 is treated as the restricted capability. Any
                // other pair sends the profile without checking addresses.
                if (pc.PreConfigMaxSensor == 49 && pc.PreConfigMaxModule == 149)
                {
                    // Only loop 0 is inspected, so an empty ListofLoops throws here. Addresses are
                    // parsed as integers: 75 falls in the sensor range, 160 in the module range,
                    // and 120 in neither. A non-numeric address makes Convert.ToInt32 throw.
                    var sensorsExceedingLimit = MoreInfoPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 49 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 100).ToList();
                    var modulesExceedingLimit = MoreInfoPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 149 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 199).ToList();
                    // A device in either range is enough to ask the user. A panel with only
                    // in-range addresses is sent without a prompt.
                    if (sensorsExceedingLimit.Count > 0 || modulesExceedingLimit.Count > 0)
                    {
                        // CONTINUE sends the full profile anyway. The message warns the user that
                        // data for the out-of-range devices will not reach the panel.
                        if (await DialogService.ConfirmAlertAsync("Connected panel supports only 1 Loop with sensor address from 1-49, module address from 101-149. Remaining device data will not be transferred.\r\nDo you want to continue?", "PreConfig Mismatch", "CONTINUE", "CANCEL"))
                        {
                            SendVisible = true;
                            SendCommissioningProfileToPanel();
                        }
                        else
                        {
                            // Cancelling only clears the busy indicator. SendVisible is left
                            // unchanged and nothing is sent.
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        //Send the Config to panel since the devices are within the PreConfig capability
                        SendVisible = true;
                        SendCommissioningProfileToPanel();
                    }
                }
                else
                {
                    SendVisible = true;
                    SendCommissioningProfileToPanel();//No PreConfig Limitation so simply send the commissioning profile
                }
            });
        }

        /// <summary>
        /// Applies the same address-range check and prompt as the other overload, but reads its
        /// limits from PlutoPanelCapabilities.
        /// </summary>
        public void PreConfigCheck(PlutoPanelCapabilities pc)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread( async () =>
            {
                if (pc.PreConfigMaxSensor == 49 && pc.PreConfigMaxModule == 149)
                {
                    var sensorsExceedingLimit = MoreInfoPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 49 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 100).ToList();
                    var modulesExceedingLimit = MoreInfoPanel.ListofLoops[0].ListofDevices.Where(dev => Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 149 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 199).ToList();
                    if (sensorsExceedingLimit.Count > 0 || modulesExceedingLimit.Count > 0)
                    {
                        if (await DialogService.ConfirmAlertAsync("Connected panel supports only 1 Loop with sensor address from 1-49, module address from 101-149. Remaining device data will not be transferred.\r\nDo you want to continue?", "PreConfig Mismatch", "CONTINUE", "CANCEL"))
                        {
                            SendVisible = true;
                            SendCommissioningProfileToPanel();
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        //Send the Config to panel since the devices are within the PreConfig capability
                        SendVisible = true;
                        SendCommissioningProfileToPanel();
                    }
                }
                else
                {
                    SendVisible = true;
                    SendCommissioningProfileToPanel();//No PreConfig Limitation so simply send the commissioning profile
                }
            });
        }

        /// <summary>
        /// Runs after a configuration is received. MoreInfoPanel takes priority, and
        /// SelectedPanelFromSendReceive is used only when MoreInfoPanel is null or has Id 0. If
        /// neither has a non-zero Id, nothing happens.
        /// </summary>
        internal void ReceiveConfigCallback()
        {
            if (MoreInfoPanel != null && MoreInfoPanel.PanelHydraModel.Id != 0)
            {
                // Reads the stored panel record, which must hold the data just received. A null
                // result would throw on the next line.
                var currentPanelInfo = (Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel>(typeof(PanelAccess), "Get", MoreInfoPanel.PanelHydraModel.Id);
                // Copies the in-memory job site onto the record before rebuilding, so the new view
                // model still refers to its job when the record lacks one.
                if (currentPanelInfo.jobSiteModel == null)
                    currentPanelInfo.jobSiteModel = MoreInfoPanel.PanelHydraModel.jobSiteModel;//ref the job
                // Replaces the MoreInfoPanel reference with a new object. Anything holding the old
                // instance does not see the field updates that follow.
                MoreInfoPanel = DatabaseUtility.GetUpdatedPanelDetails(currentPanelInfo);
                MoreInfoPanel.PanelHydraModel.PanelName = currentPanelInfo.PanelName;
                MoreInfoPanel.PanelHydraModel.PanelLocation = currentPanelInfo.PanelLocation;
                MoreInfoPanel.PanelHydraModel.PanelVariant = currentPanelInfo.PanelVariant;
                MoreInfoPanel.PanelName = currentPanelInfo.PanelName;
                MoreInfoPanel.IsPanelConnected = true;
                MoreInfoPanel.PanelSerialNumber = currentPanelInfo.SerialNumber;
                MoreInfoPanel.PanelHydraModel.LastConnected = DateTime.Now;
                MoreInfoPanel.NumberOfLoops = currentPanelInfo.NumberOfLoops;
                // Stamps the connection time as now and formats it month/day/year for display.
                MoreInfoPanel.LastConnectedString = MoreInfoPanel.PanelHydraModel.LastConnected.ToString("MM/dd/yyyy");
                var generalSettings = DatabaseUtility.GetPanelGeneralSettings(currentPanelInfo.GeneralOptionsID);
                MoreInfoPanel.PanelGeneralSettings = generalSettings as GeneralOptionsDataModel;
                // The general settings are cast twice with `as`. If they are not a
                // GeneralOptionsDataModel, PanelGeneralSettings becomes null and this line throws.
                MoreInfoPanel.NextServiceDateString = (generalSettings as GeneralOptionsDataModel).NextServiceDate.ToLocalTime().ToString("MM/dd/yyyy");
                // FirstOrDefault yields null when no row matches, and IndexOf(null) then gives -1,
                // so the replacement below is skipped.
                var index = ListofPanelsForSelectedJobsite.IndexOf(ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelHydraModel.Id == MoreInfoPanel.PanelHydraModel.Id));
                if (index > -1)
                {
                    ListofPanelsForSelectedJobsite[index] = MoreInfoPanel;
                }
                // Persists the loop count read from the stored record under the panel's Id.
                DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "UpdateNumberOfLoops", currentPanelInfo.NumberOfLoops, MoreInfoPanel.PanelHydraModel.Id);

                // In every group, the first panel with a matching Id is removed and the rebuilt
                // view model is inserted at position 0, so the refreshed panel moves to the top of
                // its group.
                foreach (PanelbasedonJobGroupCollection panelGroup in ListofPanelsGroupedJobsite)
                {
                    // The match is collected into a separate list first, because removing from
                    // panelGroup while enumerating it would invalidate the enumerator.
                    List<PanelSiteViewModel> item = new List<PanelSiteViewModel>();
                    foreach (PanelSiteViewModel panel in panelGroup)
                    {
                        if (panel.PanelHydraModel.Id == MoreInfoPanel.PanelHydraModel.Id)
                        {
                            item.Add(panel);
                            break;
                        }
                    }
                    if (item.Count > 0)
                    {
                        foreach (PanelSiteViewModel panel in item)
                        {
                            panelGroup.Remove(panel);
                            panelGroup.Insert(0, MoreInfoPanel);
                            break;
                        }
                    }
                }
            }
            else if (SelectedPanelFromSendReceive != null && SelectedPanelFromSendReceive.PanelHydraModel.Id != 0)
            {
                // Same refresh as above, except there is no job site backfill, no loop count
                // update and no local time conversion of the service date.
                var currentPanelInfo = (Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel>(typeof(PanelAccess), "Get", SelectedPanelFromSendReceive.PanelHydraModel.Id);
                SelectedPanelFromSendReceive = DatabaseUtility.GetUpdatedPanelDetails(currentPanelInfo);
                SelectedPanelFromSendReceive.PanelHydraModel.PanelName = currentPanelInfo.PanelName;
                SelectedPanelFromSendReceive.PanelHydraModel.PanelLocation = currentPanelInfo.PanelLocation;
                SelectedPanelFromSendReceive.PanelHydraModel.PanelVariant = currentPanelInfo.PanelVariant;
                SelectedPanelFromSendReceive.IsPanelConnected = true;
                SelectedPanelFromSendReceive.PanelHydraModel.LastConnected = DateTime.Now;
                SelectedPanelFromSendReceive.LastConnectedString = SelectedPanelFromSendReceive.PanelHydraModel.LastConnected.ToString("MM/dd/yyyy");
                SelectedPanelFromSendReceive.PanelSerialNumber = currentPanelInfo.SerialNumber;
                var generalSettings = DatabaseUtility.GetPanelGeneralSettings(currentPanelInfo.GeneralOptionsID);
                SelectedPanelFromSendReceive.PanelGeneralSettings = generalSettings as GeneralOptionsDataModel;
                SelectedPanelFromSendReceive.NextServiceDateString = (generalSettings as GeneralOptionsDataModel).NextServiceDate.ToString("MM/dd/yyyy");
                var index = ListofPanelsForSelectedJobsite.IndexOf(ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelHydraModel.Id == SelectedPanelFromSendReceive.PanelHydraModel.Id));
                if (index > -1)
                {
                    ListofPanelsForSelectedJobsite[index] = SelectedPanelFromSendReceive;
                }
                // Here the group reordering is marshalled to the main thread and runs after this
                // method returns.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (PanelbasedonJobGroupCollection panelGroup in ListofPanelsGroupedJobsite)
                    {
                        List<PanelSiteViewModel> item = new List<PanelSiteViewModel>();
                        foreach (PanelSiteViewModel panel in panelGroup)
                        {
                            if (panel.PanelHydraModel.Id == SelectedPanelFromSendReceive.PanelHydraModel.Id)
                            {
                                item.Add(panel);
                                break;
                            }
                        }
                        if (item.Count > 0)
                        {
                            foreach (PanelSiteViewModel panel in item)
                            {
                                panelGroup.Remove(panel);
                                panelGroup.Insert(0, SelectedPanelFromSendReceive);
                                break;
                            }
                        }
                    }
                });
            }
        }

        #region ConnectToDevice
        /// <summary>
        /// Callback target for connect and disconnect requests. It routes results by comparing
        /// request ids with the ids stored on the owning view model.
        /// </summary>
        private class ConnectToDeviceRequestor<T> : Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor<IConnectedDevice>, System.IProgress<object>
        {
            HomeProjectPanelViewModel homeViewModel;

            public ConnectToDeviceRequestor(HomeProjectPanelViewModel homeViewModel)
            {
                this.homeViewModel = homeViewModel;
            }

            /// <summary>
            /// Failures on requests other than the stored connect and disconnect ids are ignored.
            /// </summary>
            public void onFailure(int requestId, Error error)
            {
                if (!homeViewModel.IsSimulation)
                {
                    if (requestId == homeViewModel.mConnectToDeviceRequest || requestId == homeViewModel.mDisconnectFromDeviceRequest)
                    {
                        homeViewModel.onDeviceConnectionFailed(error);
                    }
                }
                else
                {
                    // In simulation, any failure is reported as a successful connection.
                    homeViewModel.OnSuccessfullconnection();
                }
            }

            /// <summary>
            /// A success whose id matches neither stored request does nothing.
            /// </summary>
            public void onSuccess(int requestId, IConnectedDevice response)
            {
                if (requestId == homeViewModel.mConnectToDeviceRequest)
                {
                    if (response != null)
                    {
                        // The device is stored in both view model fields, broadcast on the
                        // "IConnectedDevice" message and parked under "ConnectedPanel" before the
                        // serial number is read, so later steps can reach it.
                        response.RetryCount = 4;
                        homeViewModel.deviceForCommunication = response;
                        homeViewModel.ConnectedDeviceobj = response;
                        MessagingCenter.Send(response, "IConnectedDevice");
                        DeviceParking.DeviceParkingInstance.ParkDevice("ConnectedPanel", response);
                        // The name decides the protocol. A name containing "Pluto" or "HONBLE"
                        // takes the Pluto path, and any other name is read as a Hydra panel.
                        if (response.Name.Contains("Pluto") || response.Name.Contains("HONBLE"))
                        {
                            if (!homeViewModel.IsSimulation)
                            {
                                homeViewModel.GetPlutoPanelSerialNumber(response);
                            }
                            else
                            {
                                homeViewModel.OnSuccessfullconnection();
                            }
                        }
                        else 
                            homeViewModel.GetHydraPanelSerialNumber(response);
                    }
                    else
                    {
                        // A connect reported as successful but with no device clears the busy
                        // state and asks the user to retry.
                        homeViewModel.IsBusy = false;
                        homeViewModel.PopulateToastMessageToUI("Device connection failed. Please retry!!!");
                    }
                }
                else if (requestId == homeViewModel.mDisconnectFromDeviceRequest)
                {
                    // A disconnect with a null device is ignored.
                    if (response != null)
                    {
                        homeViewModel.onDeviceDisconnected(response);
                    }
                }
            }

            /// <summary>
            /// Any progress report clears the receiving label, whatever value it carries.
            /// </summary>
            public void Report(object value)
            {
                homeViewModel.ReceivingActivityLabel = string.Empty;
            }
        }
        #endregion ConnectToDevice

        /// <summary>
        /// Fakes a connection for simulation. It is async void, so callers cannot await it or catch
        /// its exceptions, and it dereferences PanelPlutoModel without a null check.
        /// </summary>
        private async void SimulatePlutoPanelConnection()
        {
            IsBusy = true;
            ReceivingActivityLabel = string.Empty;
            FetchingActivityLabel = "Connecting...";
            // Waits three seconds to imitate connection time while the busy state and
            // "Connecting..." label are shown.
            await Task.Delay(3000);
            MoreInfoPanel.PanelSerialNumber = "987642351";
            MoreInfoPanel.PanelPlutoModel.SerialNumber = "987642351";
            MoreInfoPanel.PanelPlutoModel.LastConnected = DateTime.Now;
            MoreInfoPanel.LastConnectedString = MoreInfoPanel.PanelPlutoModel.LastConnected.ToString("MM/dd/yyyy");
            MoreInfoPanel.PanelPlutoModel.LastModifiedDate = DateTime.Now;
            // The site's modified date is persisted only when the panel has a site. The panel row
            // is then updated with the fixed serial number and the two timestamps.
            if (MoreInfoPanel.PanelPlutoModel.Site != null)
            {
                MoreInfoPanel.PanelPlutoModel.Site.LastModifiedDate = MoreInfoPanel.PanelPlutoModel.LastModifiedDate;
                DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), "UpdateModifiedData", MoreInfoPanel.PanelPlutoModel.Site.LastModifiedDate, MoreInfoPanel.PanelPlutoModel.Site.Id);
            }
            DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "UpdateSerialNumber", MoreInfoPanel.PanelPlutoModel.SerialNumber, MoreInfoPanel.PanelPlutoModel.LastConnected, MoreInfoPanel.PanelPlutoModel.LastModifiedDate, MoreInfoPanel.PanelPlutoModel.Id);
            ShowPairedDevicesList = false;
            IsBusy = false;
            MoreInfoPanel.IsPanelConnected = true;
            PanelImage = "PanelConnected.png";
            // Application properties are cleared before adding, which removes every other stored
            // key, and prevents Add from throwing on keys left from an earlier connection.
            if (Application.Current.Properties.Count > 0)
            {
                Application.Current.Properties.Clear();
            }
            // Stores the panel variant, plus the connected flag keyed by the panel's Id as a
            // string.
            Application.Current.Properties.Add("PanelVariant", MoreInfoPanel.PanelTypeVariant);
            Application.Current.Properties.Add(MoreInfoPanel.PanelPlutoModel.Id.ToString(), MoreInfoPanel.IsPanelConnected);
        }
    }
}
