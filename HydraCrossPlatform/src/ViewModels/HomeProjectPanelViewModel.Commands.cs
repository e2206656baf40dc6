/*
 * Backs the home screen's panel list with its command handlers: exporting and importing panel
 * configuration files, deleting projects, starting the new-panel wizard, connecting to or
 * disconnecting from a panel, searching panels, answering the rate-app prompt and opening or
 * closing popups. Each public ICommand property builds a new Command on every get and binds it to
 * a private handler, which reads and sets shared view-model state such as IsBusy,
 * FetchingActivityLabel, PanelImage and the job-site collections. Export and import run their work
 * as a ContinueWith chain that is unwrapped, then switch to the main thread to hide the loading
 * dialog and report success or failure. Panel discovery and disconnect send a CommunicationCommand
 * through the DeviceCommunicator singleton, passing this view model as the requestor, so results
 * come back through its IRequestor role rather than as a return value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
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
using Honeywell.EVVOTRO.Tools.WelnoTec.Export;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Services.Interfaces;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;

using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.StoreReview;
using XamStorage;
using Xamarin.Essentials;
using Xamarin.Forms;
using ICommand = System.Windows.Input.ICommand;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<Object>
    {
        #region Public

        /// <summary>
        /// Controls whether the subscription view is shown, and raises a change notification so
        /// bound views update. It is cleared after the purchase flow finishes and when the user
        /// taps an empty area on iOS.
        /// </summary>
        public bool CheckSubscriptionView
        {
            get
            {
                return checkSubscriptionView;
            }
            set
            {
                checkSubscriptionView = value;
                RaisePropertyChanged(() => CheckSubscriptionView);
            }
        }

        #endregion

        // Commands/Methods
        #region Commands/Methods
        private async Task PaidExportConfig()
        {
            // The loading dialog opened here is closed only inside the final continuation of
            // whichever branch runs, on both its success and failure paths.
            DialogService.ShowLoading();

            var folderProvider = DependencyService.Get<IFolderProvider>();
            var exportFolder = folderProvider.ExportFolder();

            var deviceInfoService = DependencyService.Get<IDeviceInfoService>();
            var applicationVersion = deviceInfoService.GetAppVersion();

            // These four values are filled in by whichever panel-variant branch runs below, and
            // the continuations read them through their closures.
            var currentDatabaseVersion = 0;
            var filePath = string.Empty;
            var fileName = string.Empty;
            var projectId = 0;

            // The MorleyDXc variant exports the PanelHydraModel through the WelnoTec exporter and
            // the Hydra persistence version. Every other variant exports the PanelPlutoModel
            // through the PlutoModels exporter.
            if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
            {
                var exporter = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelModelExporter();
                projectId = MoreInfoPanel.PanelHydraModel.Id;
                currentDatabaseVersion = DataPersistence.HydraPersistenceInstance.GetDBVersion();
                // DateTime.ToString("s") gives the sortable yyyy-MM-ddTHH:mm:ss form. The next
                // line turns spaces and colons into underscores, so a panel named "Lobby A" yields
                // "Hydra_Lobby_A_yyyy-MM-ddTHH_mm_ss.txt".
                fileName = "Hydra_" + MoreInfoPanel.PanelHydraModel.PanelName + "_" + DateTime.Now.ToString("s") +
                           ".txt";
                fileName = fileName.Replace(' ', '_').Replace(':', '_');

                // Looks up the project's site record by ProjectID. Its label and type become the
                // job details that are embedded in the export.
                var jobSite = DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess),
                    BaseDataAccess.GET, MoreInfoPanel.PanelHydraModel.ProjectID) as SiteModel;
                var jobDetails = new JobSiteModel()
                {
                    SiteName = jobSite.Label,
                    ProjectType = jobSite.SiteType
                };

                // ContinueWith with an async lambda yields a Task<Task>. Unwrap makes the second
                // continuation wait until the file has actually been written, not just until the
                // write has started. If the export fails, task.Result rethrows its error, which
                // faults the chain and routes it to the failure branch.
                await exporter.ExportModelAsync(projectId, applicationVersion, currentDatabaseVersion, jobDetails)
                    .ContinueWith(async task =>
                    {
                        var model = task.Result;
                        var json = model.GetJsonString();

                        // ReplaceExisting overwrites a file with the same name. Because the name
                        // carries the time to the second, a clash only happens when the same panel
                        // is exported twice within one second.
                        var file = await exportFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                        // The path is stored in the outer variable so the success dialog in the
                        // next continuation can show it and pass it to the share sheet.
                        filePath = file.Path;
                        await file.WriteAllTextAsync(json);
                    }).Unwrap().ContinueWith((task) =>
                    {
                        // Any status other than RanToCompletion, whether Faulted or Canceled,
                        // takes the failure branch. Continuations run off the UI thread, so both
                        // branches marshal to the main thread before touching dialogs.
                        if (task.Status == TaskStatus.RanToCompletion)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                DialogService.HideLoading();

                                // The share sheet opens only when the user picks SHARE. CANCEL
                                // just leaves the file in the export folder.
                                if (
                                    await
                                        DialogService.ConfirmAlertAsync(
                                            "Panel has been exported to \n" + filePath + "\nDo you want to share the file?",
                                            "Share Configuration File", "SHARE", "CANCEL"))
                                {
                                    DependencyService.Get<IShareDialog>()
                                        .Show(filePath, "Share Panel Configuration File");
                                }

                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DialogService.HideLoading();
                                string message = string.Empty;
                                if (task.Exception != null)
                                {
                                    message = task.Exception.Message;
                                }

                                message = task.Exception.Message;
                                DialogService.ShowAlertAsync("Failed to export configuration file.", "Failure", "OK");
                            });
                        }
                    });
            }
            else
            {
                // In this branch the file name gets the "Pluto_" prefix and uses the panel Label,
                // and the site is looked up by SiteId instead of ProjectID.
                var exporter = new Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport.PanelModelExporter();
                projectId = MoreInfoPanel.PanelPlutoModel.Id;
                currentDatabaseVersion = DataPersistence.PersistenceInstance.GetDBVersion();
                fileName = "Pluto_" + MoreInfoPanel.PanelPlutoModel.Label + "_" + DateTime.Now.ToString("s") + ".txt";
                fileName = fileName.Replace(' ', '_').Replace(':', '_');
                var siteModel = DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess),
                    BaseDataAccess.GET, MoreInfoPanel.PanelPlutoModel.SiteId) as SiteModel;
                await
                    exporter.ExportModelAsync(projectId, applicationVersion, currentDatabaseVersion, siteModel, ApplicationType.MobileApp)
                        .ContinueWith(async task =>
                        {
                            var model = task.Result;
                            var json = model.GetJsonString();

                            // Unlike the MorleyDXc branch, this one opens an existing file of the
                            // same name rather than replacing it. It then writes the UTF-8 bytes
                            // through the platform IFilePicker service instead of
                            // WriteAllTextAsync.
                            var file = await exportFolder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists)
                                .ConfigureAwait(false);
                            filePath = file.Path;
                            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
                            var storageHelper = DependencyService.Get<HydraCrossPlatform.Services.Interfaces.IFilePicker>();
                            storageHelper.WriteFiles(filePath, bytes);
                        }).Unwrap().ContinueWith((task) =>
                        {
                            if (task.Status == TaskStatus.RanToCompletion)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    DialogService.HideLoading();

                                    if (
                                        await
                                            DialogService.ConfirmAlertAsync(
                                                "Panel has been exported to \n" + filePath + "\nDo you want to share the file?",
                                                "Share Configuration File", "SHARE", "CANCEL"))
                                    {
                                        DependencyService.Get<IShareDialog>()
                                            .Show(filePath, "Share Panel Configuration File");
                                    }
                                });
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    DialogService.HideLoading();
                                    string message = string.Empty;
                                    if (task.Exception != null)
                                    {
                                        message = task.Exception.Message;
                                    }

                                    message = task.Exception.Message;
                                    DialogService.ShowAlertAsync("Failed to export configuration file.", "Failure", "OK");
                                });
                            }
                        });
            }
        }
        /// <summary>
        /// Builds a new Command on each get, bound to the purchase flow below.
        /// </summary>
        public ICommand ProceedToPayCommand
        {
            get { return new Command(ProceedToPayCommandAsync); }
        }
        /// <summary>
        /// Sets busy state, then confirms on the main thread. If the user confirms, the flow waits
        /// three seconds, clears busy, shows a success alert, hides the subscription view, stores
        /// the flag and runs the export. Cancel only clears busy.
        /// </summary>
        private void ProceedToPayCommandAsync()
        {
            IsBusy = true;
            FetchingActivityLabel = "Payment Inprogress...";
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DialogService.ConfirmAlertAsync("Do you want to buy share and export feature for $0.99 ?", "Confirm Your In-App Purchase", "Buy", "Cancel"))
                {

                    await Task.Delay(3000);
                    IsBusy = false;
                    await DialogService.ShowAlertAsync("Payment was Successful.", "In-App Purchase Complete", "Ok");

                    CheckSubscriptionView = false;

                    // Store the inApp payment was successful.
                    checkSubcription = true;
                    // Application.Current.Properties is the Xamarin.Forms app-level dictionary, so
                    // the stored flag can be read back by the "checkSubcription" key.
                    Application.Current.Properties.Add("checkSubcription", checkSubcription);

                    // The export runs only after this confirmed path, and it opens its own loading
                    // dialog.
                    await PaidExportConfig();
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        public ICommand EmptyAreaTapGesture
        {
            get
            {
                return new Command(EmptyAreaTapGestureAsync);
            }
        }

        /// <summary>
        /// A tap outside the popups closes the sync-config and Bluetooth popups on every platform.
        /// On iOS it also clears busy state and hides the subscription view.
        /// </summary>
        private void EmptyAreaTapGestureAsync()
        {
            SyncConfigPanelVisible = false;
            SwitchBluetooth = false;
            if (Device.RuntimePlatform == Device.iOS)
            {
                IsBusy = false;
                CheckSubscriptionView = false;
            }
        }
        private async Task Settings()
        {
            await NavigationService.NavigateToAsync<HelpPageViewModel>();
        }

        private void Helps()
        {
        }

        /// <summary>
        /// Busy state is cleared whether or not the view is visible, but the alert is shown only
        /// while IsVisible is true.
        /// </summary>
        public void PopulateMessageToUI(string messagetitle,string message)
        {
                IsBusy = false;
                if (IsVisible)
                {
                    DialogService.ShowAlertAsync(messagetitle,message, "OK");
                }
        }

        public void PopulateToastMessageToUI(string message)
        {
            // The toast is marshalled to the main thread, so callers on a background thread, such
            // as a communicator callback, can use it.
            Device.BeginInvokeOnMainThread(()=>
            {
                DialogService.ShowToast(message);
            });
        }

        private async Task DeleteProject()
        {
            // The lambda is awaited at once, so everything runs in order on the caller's context.
            // The label is set before the confirmation dialog appears.
            Func<Task> deleteProjectOnCallerThread = async () =>
            {

                FetchingActivityLabel = "Deleting Project...";
                var message = await DialogService.ConfirmAlertAsync("Are you sure you want to delete the project - " + EditedJob.SiteModel.Label + "?", "Delete Project", "DELETE", "CANCEL");
                if (message)
                {
                    // The site is deleted from the database by its Id before EditedJob is removed
                    // from the list, so the UI changes only after the delete call returns.
                    IsBusy = true;
                    // delete data from db and then delete items in UI
                    DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess),
                        BaseDataAccess.DELETE, EditedJob.SiteModel.Id);

                    ListofJobsSites.Remove(EditedJob);

                    // The two flags are always set as opposites. For example, deleting the only
                    // remaining project leaves a count of 0, which switches the screen to its
                    // empty state.
                    if (ListofJobsSites.Count == 0)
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
                    FetchingActivityLabel = String.Empty;
                }
            };
            await deleteProjectOnCallerThread();
        }

        private async Task ImportConfiguration()
        {
            DialogService.ShowLoading();
            // Storage permission is requested only when it is not already granted. The request
            // returns a dictionary keyed by permission, and if Storage is still not granted the
            // loading dialog is closed and the import stops.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage) != PermissionStatus.Granted)
            {
                if ((await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage))[Permission.Storage] !=
                    PermissionStatus.Granted)
                {
                    DialogService.HideLoading();
                    await DialogService.ShowAlertAsync("Could not get an access to the storage", "Error", "OK");
                    return;
                }
            }

            // Both variables are captured by the closures: newPanel carries the imported panel to
            // the final continuation, and filePicked lets it tell a cancelled pick apart from a
            // failed import.
            PanelDetailsModel newPanel = null;
            bool filePicked = true;
            // A null FileData means no file was chosen. filePicked then becomes false and the
            // final continuation closes the loading dialog without showing any alert.
            await CrossFilePicker.Current.PickFile().ContinueWith(async task =>
            {
                FileData fileData = task.Result;
                if (fileData != null)
                {
                    var bytes = fileData.DataArray;
                    // The file is decoded as UTF-8 JSON into the WelnoTec ExportModel, whatever
                    // variant the panel has, and its version is checked against
                    // HydraPersistenceInstance.
                    var model = JsonConvert.DeserializeObject<Honeywell.EVVOTRO.Tools.WelnoTec.Model.ExportModel>(System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length));
                    if (model == null)
                    {
                        throw new Exception("Could not read a configuration file");
                    }
                    var currentDatabaseVersion = DataPersistence.HydraPersistenceInstance.GetDBVersion();
                    // Versions must match exactly. For example, a file recording database version
                    // 5 is rejected by a database at version 6. Throwing here faults the chain,
                    // and the final continuation reports it as a failure.
                    if (currentDatabaseVersion != model.DatabaseVersion)
                    {
                        throw new Exception("Data scheme of configuration file does not match local database scheme");
                    }

                    var importer = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter();
                    // The imported panel is attached to the currently edited job's site Id.
                    newPanel = await importer.ImportModelAsync(EditedJob.SiteModel.Id, 0, model);


                }
                else
                {
                    filePicked = false;
                }
            }).Unwrap().ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DialogService.HideLoading();

                    // Success needs both a completed chain and a non-null panel. A cancelled pick
                    // completes with a null panel and falls through to the silent branch.
                    if (task.Status == TaskStatus.RanToCompletion && newPanel != null)
                    {
                        // The raw imported panel is passed through
                        // DatabaseUtility.GetUpdatedPanelDetails before it is added to the job's
                        // panel list.
                        EditedJob.ListOfJobSitePanels.Add(DatabaseUtility.GetUpdatedPanelDetails(newPanel));
                        DialogService.ShowAlertAsync("Configuration has been successfully imported", "", "OK");
                    }
                    else
                    {
                        if (filePicked)
                        {
                            var message = string.Empty;
                            if (task.Exception != null)
                            {
                                message = task.Exception.Message; ;
                            }
                            DialogService.ShowAlertAsync("Failed to import configuration file." + message, "Failure", "OK");
                        }
                    }
                });
            }
           );
        }


        // Go to the create new project page
        public ICommand CreatePanelCommand
        {
            get
            {
                return new Command(CreatePanelAsync);
            }
        }

        private void CreatePanelAsync()
        {
            opensavedfilecheck = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                // New panels are allowed only while the list holds fewer than MAXPROJECT entries.
                // A null list also leads to the limit alert.
                if (this.ListofPanelsForSelectedJobsite != null && this.ListofPanelsForSelectedJobsite.Count < MAXPROJECT)
                {
                    if (CreateProjEnabled)
                    {
                        // Serves as a re-entrancy guard: a second tap while the navigation is
                        // awaited finds the flag false and does nothing. The flag is restored
                        // after NavigateToAsync returns.
                        CreateProjEnabled = false;
                        // The wizard starts on the quick-config page, as from a project's panel list: the
                        // panel details page it ends on replaces the pages above the home.
                        await NavigationService.NavigateToAsync(typeof(QuickConfigurePageViewModel), Listofprojectnames);
                        CreateProjEnabled = true;
                    }
                }
                else
                {
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating Panels", "Warning", "OK");
                }
            });
        }

        // Connect to Pluto Panel
        public ICommand ConnectPanelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ConnectToPanelAsync();
                });
            }
        }

        private async Task ConnectToPanelAsync()
        {
            // Clears the saved-file flag before each connect or disconnect attempt starts.
            opensavedfilecheck = false;

            await ConnectPanelAsync();
        }

        private async Task ConnectPanelAsync()
        {
            // Outside simulation, PanelImage acts as the connection state. "PanelNotConnected.png"
            // starts discovery, "PanelConnected.png" offers a disconnect, and any other value
            // changes nothing beyond the busy state and the cleared selections.
            if (!IsSimulation)
            {
                IsBusy = true;
                // Clears the selected panel and the send/receive selection, so neither points at a
                // panel from an earlier connection.
                MoreInfoPanel = null;
                SelectedPanelFromSendReceive = null;
                if (PanelImage == "PanelNotConnected.png")
                {
                    FetchingActivityLabel = "Discovering...";
                    // Clearing Devices means the list fills only with results from this discovery.
                    // IsBusy stays true here until the response arrives through the requestor.
                    Devices.Clear();

                    string COMMAND_NAME = NativeCommandConstants.DISCOVER_DEVICES;

                    // These filter entries are passed unchanged to GenericPayloadBuilder as the
                    // discovery parameters.
                    IPayloadBuilder payload = new GenericPayloadBuilder(new Dictionary<string, object>()
                    {
                        {"PlutoBLEFilter", "HONBLEKIT"},
                        {"DeviceDiscovery.DeviceIdFilter", "Zenrerio"}
                    });

                    IResponseParser<IList<IConnectedDevice>> responseParser = new
                        DeviceDiscoveryResponseParser();

                    // Passing this as the requestor makes the communicator hand the list of
                    // devices parsed by DeviceDiscoveryResponseParser back to this view model.
                    var command = new CommunicationCommand<IList<IConnectedDevice>>(COMMAND_NAME, payload, responseParser, this);

                    // The returned request is kept in mDiscoveryRequest so it can be referred to
                    // after the command is sent.
                    mDiscoveryRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command);

                }
                else if (PanelImage == "PanelConnected.png")
                {
                    var message = await
                        DialogService.ConfirmAlertAsync("Do you want to disconnect from the panel?",
                            "Disconnect Panel", "Disconnect", "CANCEL");

                    if (message)
                    {
                        if (deviceForCommunication == null)
                        {
                            // When no device is held in memory, the device parked under
                            // "ConnectedPanel" is used instead. If neither exists, no disconnect
                            // command is sent.
                            deviceForCommunication = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                        }

                        if (deviceForCommunication != null)
                        {
                            FetchingActivityLabel = "Disconnecting...";
                            string COMMAND_NAME = NativeCommandConstants.DISCONNECT_FROM_DEVICE;

                            Dictionary<string, object> dict = new Dictionary<string, object>();
                            dict.Add("DeviceCommunicator.DEVICE_KEY", deviceForCommunication);
                            IPayloadBuilder payload = new PayloadBuilder(deviceForCommunication);

                            // The disconnect result goes to a ConnectToDeviceRequestor that wraps
                            // this view model, not to this view model directly.
                            IRequestor<IConnectedDevice> requestor = new
                                ConnectToDeviceRequestor<IConnectedDevice>(this);
                            IResponseParser<IConnectedDevice> responseParser = new
                                ConnectToDeviceResponseParser();

                            var command = new CommunicationCommand<IConnectedDevice>(COMMAND_NAME, payload,
                                responseParser, requestor);
                            mDisconnectFromDeviceRequest =
                                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command);
                            // The reference is dropped right after the command is sent, so a later
                            // disconnect looks up the parked device again.
                            deviceForCommunication = null;
                        }
                    }
                    // Busy state is cleared once the dialog closes, whether the user disconnected
                    // or cancelled.
                    IsBusy = false;
                }
            }

            else
            {
                // In simulation only the disconnect path exists. After a two-second delay it sets
                // PanelImage to not connected, shows a toast and marks every panel in the current
                // list as not connected.
                if (PanelImage == "PanelConnected.png")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        this.ReceivingActivityLabel = String.Empty;
                        FetchingActivityLabel = "Panel Disconnecting...";
                        await Task.Delay(2000);
                        PanelImage = "PanelNotConnected.png";
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Panel disconnected!!!");

                        ReceivingActivityLabel = String.Empty;
                        FetchingActivityLabel = "Disconnected.";
                        IsBusy = false;

                        if (ListofPanelsForSelectedJobsite != null && ListofPanelsForSelectedJobsite.Count > 0)
                        {
                            foreach (PanelSiteViewModel model in ListofPanelsForSelectedJobsite)
                            {

                                model.IsPanelConnected = false;
                            }
                        }
                    });
                }
            }
        }

        // Get Search text
        void FilterProject()
        {
            // Filters from the AllJobsSites snapshot taken in SearchJobSiteAsync, so nothing
            // happens if the grouped list is null. An empty filter restores the snapshot
            // unchanged.
            if (ListofPanelsGroupedJobsite != null)
            {
                if (String.IsNullOrEmpty(filterText))
                {
                    ListofPanelsGroupedJobsite = AllJobsSites;
                }
                else
                {
                    var Filtersites = new ObservableCollection<PanelbasedonJobGroupCollection>();
                    foreach (PanelbasedonJobGroupCollection host in AllJobsSites)
                    {
                        // Matching ignores case and looks for the text anywhere in PanelName. For
                        // example, "lob" matches "Lobby" but not "Roof".
                        var panelsForSelectedJob =
                            host.Where(p => p.PanelName.ToLower().Contains(filterText.ToLower()))
                                .ToObservableCollection();

                        if (panelsForSelectedJob != null && panelsForSelectedJob.Count() > 0)
                        {
                            // Each kept group is rebuilt with the original title, PanelCount and
                            // timestamp. A group with panels "Lobby" and "Roof" filtered by "lob"
                            // keeps its original PanelCount but holds only "Lobby". Groups with no
                            // matches are dropped.
                            PanelbasedonJobGroupCollection panelcollection = new PanelbasedonJobGroupCollection(host.JobTitle, host.PanelCount, host.LastModifiedTimeStamp);

                            foreach (var panel in panelsForSelectedJob)
                            {
                                panelcollection.Add(panel);
                            }

                            Filtersites.Add(panelcollection);
                        }
                    }
                    this.ListofPanelsGroupedJobsite = Filtersites.ToObservableCollection();
                }
            }
        }

        // Shows Search View
        public ICommand SearchJobSiteCommand
        {
            get { return new Command(SearchJobSiteAsync); }
        }

        private void SearchJobSiteAsync()
        {
            try
            {
                // Opens the search layout in place of the header and saves the current grouped
                // list as AllJobsSites, so FilterProject can always filter from and restore to
                // this full list.
                IsBusy = false;
                IsPanelFound = false;
                IsHeaderLayoutVisible = false;
                IsSearchLayoutVisible = true;
                AllJobsSites = ListofPanelsGroupedJobsite;
            }
            catch (Exception exception)
            {
                // Errors are logged with their stack trace and sent to App Center Crashes, and
                // they are not rethrown to the command.
                DependencyService.Get<ILogger>().Error("HomeViewModel", "SearchJobSiteAsync exception: " + exception.StackTrace);
                Crashes.TrackError(exception);
            }
        }

        // Hides the search view
        public ICommand BackButtonCommand
        {
            get { return new Command(HideSearchView); }
        }
        /// <summary>
        /// Resets the filter text, swaps the header back in, hides the rate-app prompt and then
        /// calls CancelCommandAsync.
        /// </summary>
        public void HideSearchView()
        {
            FilterText = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;

            RateAppVisible = false;
            CancelCommandAsync();
        }

        // Connect to 9540 Panel
        public ICommand ConnectConnectionCommand
        {
            get { return new Command(ConnectConnectionAsync); }
        }

        private void ConnectConnectionAsync()
        {
        }


        // Rate Application
        public ICommand RateAppCommand
        {
            get { return new Command(RateAppCommandAsync); }
        }

        private void RateAppCommandAsync()
        {

            // Hides the prompt and, when at least one user exists, marks only the first user as
            // having rated the app before opening the store review page for this app's package
            // name.
            RateAppVisible = false;

            if (ListofUsers.Count > 0)
            {
                DataPersistence.PersistenceInstance.PerformOperation<UserModel>(typeof(UserRegAccess),
                   "UpdateIsAppRated", true, ListofUsers[0].Id);
            }

            CrossStoreReview.Current.OpenStoreReviewPage(AppInfo.PackageName);

        }

        // No Thanks Command
        public ICommand NoThanksCommand
        {
            get { return new Command(NoThanksCommandAsync); }
        }

        private void NoThanksCommandAsync()
        {

            // Records the same rated flag as RateAppCommandAsync but opens no store page. An empty
            // user list skips the database update.
            RateAppVisible = false;

            if (ListofUsers.Count > 0)
            {
                DataPersistence.PersistenceInstance.PerformOperation<UserModel>(typeof(UserRegAccess),
                   "UpdateIsAppRated", true, ListofUsers[0].Id);
            }
        }


        // Remind Me Later Command
        public ICommand ReminMeLaterCommand
        {
            get { return new Command(ReminMeLaterCommandAsync); }
        }

        private void ReminMeLaterCommandAsync()
        {

            // Sends "UpdatewithUserAccess" with 0 for the first user instead of setting the rated
            // flag used by the other two prompt handlers.
            RateAppVisible = false;

            if (ListofUsers.Count > 0)
            {
                DataPersistence.PersistenceInstance.PerformOperation<UserModel>(typeof(UserRegAccess),
                   "UpdatewithUserAccess", 0, ListofUsers[0].Id);
            }
        }

        // Skip pop up command
        public ICommand SkipConnectionCommand
        {
            get { return new Command(SkipConnectionAsync); }
        }

        private void SkipConnectionAsync()
        {
            // Closes the panel-found popup and clears busy state without connecting.
            IsBusy = false;
            IsPanelFound = false;
        }

        // Enable Pop up switch command
        public ICommand SwitchBluetoothCommand
        {
            get { return new Command(SwitchBluetoothCommandnAsync); }
        }

        private void SwitchBluetoothCommandnAsync()
        {
            try
            {
                // The popup is hidden first. Bluetooth is then enabled when its permission is
                // already held, and the permission is requested otherwise.
                SwitchBluetooth = false;
                Access accessType = Access.BLUETOOTH;

                if (DependencyService.Get<IConnectivity>().CheckPermission(accessType))
                {
                    DependencyService.Get<IConnectivity>().EnableBluetooth();
                }
                else
                {
                    DependencyService.Get<IConnectivity>().GetPermission(accessType, "Bluetooth");
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and reported to App Center Crashes instead of propagating
                // out of the command.
                DependencyService.Get<ILogger>().Error("HomeViewModel", "SwitchBluetoothCommandnAsync exception: " + exception.StackTrace);
                Crashes.TrackError(exception);
            }
        }

        // Request License key command
        public ICommand RequestLicenseKeyCommand
        {
            get { return new Command(RequestLicenseKeyCommandAsync); }
        }

        private void RequestLicenseKeyCommandAsync()
        {
        }

        // Close License Popup Command
        public ICommand CloseLicensePopupCommand
        {
            get { return new Command(CloseLicensePopupCommandAsync); }
        }

        private void CloseLicensePopupCommandAsync()
        {
            // Only hides the license-key popup and changes nothing else.
            ShowLicenseKeyPopUp = false;
        }

        public IConnectedDevice ConnectedDeviceobj { get; set; }
        #endregion

        public ICommand ItemSelectedCommand
        {
            get
            {
                // Each selected PanelSiteViewModel is passed to OnSelectItem, and the command
                // awaits it.
                return new Command<PanelSiteViewModel>(async (item) =>
                {
                    await OnSelectItem(item);
                });
            }
        }
    }
}
