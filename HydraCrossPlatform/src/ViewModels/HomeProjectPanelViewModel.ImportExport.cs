/*
 * Imports and exports panel configuration files for the home screen's panel list. Import checks
 * the panel limit and storage permission, lets the user pick a file and asks for a passcode unless
 * the file name starts with "Hydra". It then parses the file on a worker task, either as JSON for
 * the Hydra importer or as a binary commissioning profile, settles name clashes within the jobsite
 * by renaming or deleting, and reloads the list. MoreInfoPanel decides between importing against
 * the selected panel and creating a new one. Export sends MorleyDXc panels to PaidExportConfig,
 * which may be gated by subscription, and writes other panels as passcode-protected SmartConfig
 * files that can be shared.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using XamStorage;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Xamarin.Forms;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System.Text;
using Honeywell.EVVOTRO.Tools.CyberSecurity;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Newtonsoft.Json;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;
using HydraCrossPlatform.Services.Interfaces;
using Microsoft.AppCenter.Crashes;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Export;
using System.Diagnostics;
using Plugin.StoreReview;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;


namespace HydraCrossPlatform.ViewModels
{
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        /// <summary>
        /// Every failure inside the import, including those on the worker task, is raised as an
        /// exception and handled once by the outer catch. That handler logs the error, hides the
        /// loading indicator and shows the message, so callers never see an exception from this
        /// method.
        /// </summary>
        private async Task ImportConfig()
        {
            try
            {
                // The flag is set before any check, so it stays true even when the import stops
                // early at the limit or permission step.
                opensavedfilecheck = true;
                // If the panel list is null, the lifted comparison is false and the import goes
                // on. Only a non-null list at or above MAXPROJECT blocks it.
                if (ListofPanelsForSelectedJobsite?.Count >= MAXPROJECT)
                {
                    await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
                    return;
                }

                // Storage permission is requested at most once per call. A refusal returns after
                // its own alert without throwing, so the failure alert is not shown as well.
                var allegedPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();
                if (allegedPermissionStatus != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>() != PermissionStatus.Granted)
                    {
                        await DialogService.ShowAlertAsync("Could not get an acces to the storage", "Error", "OK");
                        return;
                    }
                }

                object newPanel = null;
                // A null result, which the code treats as no file chosen, becomes an exception so
                // the outer handler reports it.
                FileData fileData = await CrossFilePicker.Current.PickFile();
                await Task.Delay(500);
                if (fileData is null)
                {
                    throw new Exception(string.Format("Please select the proper file."));
                }

                // Either profile branch sets this when a decoded panel variant is not supported.
                // It is checked only after parsing ends, so that case gets its own "unknown
                // format" message instead of the generic one.
                var panelMismath = false;
                // The raw bytes feed both formats. Only the Hydra branches decode them as UTF-8
                // JSON; the profile branches pass them straight to the commissioning agent.
                var jsonData = fileData.DataArray;

                // The passcode is checked against the raw file bytes before any parsing, so a
                // wrong passcode stops the import before anything is written. Hydra files are
                // exported as plain JSON (PaidExportConfig), with no passcode to check.
                if (!fileData.FileName.StartsWith("Hydra", StringComparison.CurrentCultureIgnoreCase))
                {
                    string tmpCode = await RequestFilePasscode("Please enter passcode");
                    PlutoFileExportToUsb fileAuthenticator = new PlutoFileExportToUsb();
                    if (!fileAuthenticator.AuthenticateImportedFile(jsonData, tmpCode))
                    {
                        throw new Exception(string.Format("Incorrect passcode"));
                    }
                }

                // Branch choice, traced: with a selected MorleyDXc panel and a "Hydra" file, JSON
                // is imported against that panel. With a selected non-MorleyDXc panel, the bytes
                // are parsed as a profile whatever the name. With a selected MorleyDXc panel and a
                // non-Hydra file, neither branch runs, so newPanel stays null and "Please select
                // the proper file." is raised. With no selected panel, the file name alone
                // decides.
                Task importOperation = Task.Run(async () =>
                {
                    if (MoreInfoPanel != null)
                    {
                        if (fileData.FileName.StartsWith("Hydra", StringComparison.CurrentCultureIgnoreCase) && MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                        {
                            PanelDetailsModel test = null;
                            string jsonText = System.Text.Encoding.UTF8.GetString(jsonData, 0, jsonData.Length);
                            // Malformed JSON throws from the deserializer with its own message,
                            // which reaches the alert. A null result, such as for the literal
                            // null, is reported as unreadable.
                            ExportModel exportModel = JsonConvert.DeserializeObject<ExportModel>(jsonText);
                            if (null == exportModel)
                            {
                                throw new Exception(string.Format("Could not read a configuration file"));
                            }

                            // The export's DatabaseVersion must equal the local Hydra schema
                            // version exactly, so both older and newer files are rejected.
                            if (DataPersistence.HydraPersistenceInstance.GetDBVersion() != exportModel.DatabaseVersion)
                            {
                                throw new Exception(string.Format("Data scheme of configuration file does not match local database scheme"));
                            }


                            Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter importer = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter();

                            Honeywell.EVVOTRO.Tools.WelnoTec.Model.JobSiteModel joobsitemodel = new Honeywell.EVVOTRO.Tools.WelnoTec.Model.JobSiteModel();
                            joobsitemodel = exportModel.Job;
                            SiteModel Jobsite = new SiteModel();
                            Jobsite.Label = joobsitemodel.SiteName;
                            Jobsite.SiteType = joobsitemodel.ProjectType;
                            var siteId = 0;
                            // Site labels are compared case-insensitively and the loop does not
                            // break, so the last match wins. For example, a file site "North Wing"
                            // with an existing "north wing" of Id 7 gives siteId 7 and no new
                            // site. An Id of 0 means no match, so the site is saved and the
                            // returned key is cast to int.
                            foreach (Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel jobsites in DatabaseUtility.GetAllSites())
                            {

                                if (((Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel)jobsites).Label.ToLower() == Jobsite.Label.ToLower())

                                {
                                    siteId = jobsites.Id;
                                }
                            }
                            if (siteId == 0)
                            {
                                siteId = (int)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, Jobsite);
                            }

                            if (MoreInfoPanel != null)
                            {
                                // The importer receives the selected panel's Hydra id as its
                                // second argument, or 0 when no panel is selected.
                                test = await importer.ImportModelAsync(siteId, MoreInfoPanel.PanelHydraModel.Id, exportModel);
                            }
                            else
                            {
                                test = await importer.ImportModelAsync(siteId, 0, exportModel);
                            }

                            // A new SiteModel holding only the label and type is attached to the
                            // result. The clash check later compares this label with each group's
                            // JobTitle.
                            SiteModel siteModel = new SiteModel();
                            siteModel.Label = exportModel.Job.SiteName;
                            siteModel.SiteType = exportModel.Job.ProjectType;
                            test.jobSiteModel = siteModel;

                            newPanel = test;
                        }
                        else if (MoreInfoPanel.PanelTypeVariant != PanelVariant.MorleyDXc)
                        {
                            try
                            {
                                PanelModel receivedaneldata = new PanelModel();
                                var agentimpex = new CommonCommissioningProfileAgent();
                                // ConvertByteArrayToImpexFileStruct decodes the bytes and
                                // LoadModelsListFromStruct fills receivedaneldata in place. Any
                                // exception here or in LoadPanelDatafromConfigfile is replaced
                                // below by a generic message, so its own text never reaches the
                                // alert.
                                agentimpex.LoadModelsListFromStruct(agentimpex.ConvertByteArrayToImpexFileStruct(jsonData), receivedaneldata);
                                // Only a variant in BrandConfiguration.SupportedPanels is loaded
                                // and accepted. Any other variant sets the mismatch flag without
                                // throwing, and newPanel stays null.
                                if (BrandConfiguration.SupportedPanels.Contains(receivedaneldata.Variant))
                                {
                                    await LoadPanelDatafromConfigfile(receivedaneldata, true);
                                    newPanel = receivedaneldata;
                                }
                                else
                                {
                                    panelMismath = true;
                                }
                            }
                            catch
                            {
                                throw new Exception(string.Format("Could not read a configuration file"));

                            }
                        }

                    }
                    else
                    {
                        // With no selected panel, the JSON path repeats the steps of the
                        // selected-panel Hydra branch.
                        if (fileData.FileName.StartsWith("Hydra", StringComparison.CurrentCultureIgnoreCase))
                        {
                            PanelDetailsModel test = null;
                            string jsonText = System.Text.Encoding.UTF8.GetString(jsonData, 0, jsonData.Length);
                            ExportModel exportModel = JsonConvert.DeserializeObject<ExportModel>(jsonText);
                            if (null == exportModel)
                            {
                                throw new Exception(string.Format("Could not read a configuration file"));
                            }

                            if (DataPersistence.HydraPersistenceInstance.GetDBVersion() != exportModel.DatabaseVersion)
                            {
                                throw new Exception(string.Format("Data scheme of configuration file does not match local database scheme"));
                            }


                            Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter importer = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelImporter();

                            Honeywell.EVVOTRO.Tools.WelnoTec.Model.JobSiteModel joobsitemodel = new Honeywell.EVVOTRO.Tools.WelnoTec.Model.JobSiteModel();
                            joobsitemodel = exportModel.Job;
                            SiteModel Jobsite = new SiteModel();
                            Jobsite.Label = joobsitemodel.SiteName;
                            Jobsite.SiteType = joobsitemodel.ProjectType;
                            var siteId = 0;
                            foreach (Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel jobsites in DatabaseUtility.GetAllSites())
                            {

                                if (((Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel)jobsites).Label.ToLower() == Jobsite.Label.ToLower())

                                {
                                    siteId = jobsites.Id;
                                }
                            }
                            if (siteId == 0)
                            {
                                siteId = (int)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, Jobsite);
                            }

                            // MoreInfoPanel is null on this path, so the importer is given 0 as
                            // the panel id.
                            if (MoreInfoPanel != null)
                            {
                                test = await importer.ImportModelAsync(siteId, MoreInfoPanel.PanelHydraModel.Id, exportModel);
                            }
                            else
                            {
                                test = await importer.ImportModelAsync(siteId, 0, exportModel);
                            }

                            SiteModel siteModel = new SiteModel();
                            siteModel.Label = exportModel.Job.SiteName;
                            siteModel.SiteType = exportModel.Job.ProjectType;
                            test.jobSiteModel = siteModel;

                            newPanel = test;
                        }
                        else
                        {
                            try
                            {
                                PanelModel receivedaneldata = new PanelModel();
                                var agentimpex = new CommonCommissioningProfileAgent();
                                agentimpex.LoadModelsListFromStruct(agentimpex.ConvertByteArrayToImpexFileStruct(jsonData), receivedaneldata);
                                if (BrandConfiguration.SupportedPanels.Contains(receivedaneldata.Variant))
                                {
                                    await LoadPanelDatafromConfigfile(receivedaneldata, true);
                                    newPanel = receivedaneldata;
                                }
                                else
                                {
                                    panelMismath = true;
                                }
                            }
                            catch
                            {
                                throw new Exception(string.Format("Could not read a configuration file"));

                            }
                        }

                    }
                    // The mismatch check runs before the null check. An unsupported variant, which
                    // also leaves newPanel null, therefore gets the format message rather than
                    // "Please select the proper file."
                    if (panelMismath)
                    {
                        throw new Exception(string.Format("The Config file in an unknown format. Please regenerate the Config file using the prescribed software."));
                    }

                    if (null == newPanel)
                    {
                        throw new Exception(string.Format("Please select the proper file."));
                    }

                    // When a panel was selected, a clash is settled by renaming the selected panel
                    // itself whenever a panel with the same name exists in its jobsite. The user
                    // is not asked.
                    if (MoreInfoPanel != null)
                    {
                        bool isPanelDeleted = false;
                        DatabaseUtility.GetUpdatedPanelDetails(MoreInfoPanel);
                        if (ListofPanelsGroupedJobsite.Count > 0)
                        {
                            foreach (var jobsitegroup in ListofPanelsGroupedJobsite)
                            {
                                if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                                {


                                    // For a MorleyDXc selection, the jobsite comes from the Hydra
                                    // model's site label. Panel names are compared
                                    // case-sensitively here, unlike in the other branch.
                                    if (jobsitegroup.JobTitle == ((Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel)((Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel)MoreInfoPanel.PanelHydraModel).jobSiteModel).Label)
                                    {
                                        foreach (PanelSiteViewModel panel in jobsitegroup)
                                        {
                                            if (panel.PanelTypeVariant == PanelVariant.MorleyDXc && panel.PanelHydraModel.PanelName == MoreInfoPanel.PanelHydraModel.PanelName)
                                            {
                                                // The time is appended with no separator. "Panel A"
                                                // renamed at 14:05:09 becomes "Panel A14:05:09".
                                                MoreInfoPanel.PanelHydraModel.PanelName = MoreInfoPanel.PanelHydraModel.PanelName + DateTime.Now.ToString("HH:mm:ss");

                                                DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.UPDATE, MoreInfoPanel.PanelHydraModel);
                                                isPanelDeleted = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (jobsitegroup.JobTitle == MoreInfoPanel.PanelPlutoModel.Site.Label)
                                    {
                                        foreach (PanelSiteViewModel panel in jobsitegroup)
                                        {
                                            if (panel.PanelTypeVariant != PanelVariant.MorleyDXc)
                                            {
                                                if (panel.PanelPlutoModel.Label.ToLower() == MoreInfoPanel.PanelPlutoModel.Label.ToLower())
                                                {
                                                    // NUL characters are removed before the suffix is
                                                    // added. For example, "Lab\0\0" at 09:30:00 becomes
                                                    // "Lab09:30:00".
                                                    if (MoreInfoPanel.PanelPlutoModel.Label.Contains("\0"))
                                                    {
                                                        MoreInfoPanel.PanelPlutoModel.Label = MoreInfoPanel.PanelPlutoModel.Label.Replace("\0", "");
                                                    }
                                                    MoreInfoPanel.PanelPlutoModel.Label = MoreInfoPanel.PanelPlutoModel.Label + DateTime.Now.ToString("HH:mm:ss");

                                                    // Pluto panels are saved through the "UpdateApp"
                                                    // operation name, while Hydra panels use UPDATE or
                                                    // "Update" on PanelAccess.
                                                    DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess), "UpdateApp", MoreInfoPanel.PanelPlutoModel);

                                                    isPanelDeleted = true;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // If PanelHydraModel is null, the null-conditional
                                                // makes the right side null and the comparison is
                                                // false, so no rename occurs.
                                                if (panel.PanelHydraModel.PanelName.ToLower() == MoreInfoPanel.PanelHydraModel?.PanelName.ToLower())
                                                {
                                                    MoreInfoPanel.PanelHydraModel.PanelName = MoreInfoPanel.PanelHydraModel.PanelName + DateTime.Now.ToString("HH:mm:ss");

                                                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "Update", MoreInfoPanel.PanelHydraModel);
                                                    isPanelDeleted = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }

                                // The flag is set by renames as well as by deletes. It ends the
                                // outer loop after the first clash, so at most one panel is
                                // changed per import.
                                if (isPanelDeleted)
                                {
                                    break;
                                }
                            }
                        }

                        // The list is reloaded before the empty and available flags are set from
                        // its new count.
                        await LoadDataAsync();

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
                    }
                    else
                    {
                        //Create new
                        bool isPanelDeleted = false;
                        // For a new import, each clash asks the user whether to override the
                        // existing panel or keep both.
                        DatabaseUtility.GetUpdatedPanelDetails(newPanel);
                        if (ListofPanelsGroupedJobsite.Count > 0)
                        {
                            foreach (var jobsitegroup in ListofPanelsGroupedJobsite)
                            {
                                // The runtime type of the imported object decides which clash
                                // rules apply: PanelDetailsModel for Hydra JSON, PanelModel for
                                // profiles.
                                if (newPanel is PanelDetailsModel)
                                {
                                    PanelDetailsModel nwPanel = newPanel as PanelDetailsModel;
                                    if (jobsitegroup.JobTitle == ((Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel)nwPanel.jobSiteModel).Label)
                                    {
                                        foreach (PanelSiteViewModel panel in jobsitegroup)
                                        {
                                            // Only MorleyDXc panels are checked against a Hydra
                                            // import, and names are compared case-sensitively.
                                            if (panel.PanelTypeVariant == PanelVariant.MorleyDXc && panel.PanelHydraModel.PanelName == nwPanel.PanelName)
                                            {
                                                // The loading indicator is hidden so the dialog can
                                                // be answered, then shown again whatever the answer.
                                                DialogService.HideLoading();
                                                bool overrideExisting = await DialogService.ConfirmAlertAsync("You already have a panel with the panel name " + nwPanel.PanelName + ".Do you want to override the existing panel ? ", "Import Config", "YES", "NO");
                                                DialogService.ShowLoading();
                                                if (overrideExisting)
                                                {
                                                    // Yes deletes the existing panel by its Hydra id. No
                                                    // keeps it and renames the imported panel instead.
                                                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.DELETE, panel.PanelHydraModel.Id);
                                                    isPanelDeleted = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    PanelDetailsModel panelupdate = new PanelDetailsModel();
                                                    // panelupdate then refers to the imported panel
                                                    // itself, so the time suffix and the UPDATE apply to
                                                    // that object.
                                                    panelupdate = nwPanel;
                                                    panelupdate.PanelName = nwPanel.PanelName + DateTime.Now.ToString("HH:mm:ss");
                                                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.UPDATE, panelupdate);
                                                    isPanelDeleted = true;
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }
                                else if (newPanel is PanelModel)
                                {

                                    PanelModel nwpanel = newPanel as PanelModel;
                                    if (jobsitegroup.JobTitle == nwpanel.Site.Label)
                                    {
                                        foreach (PanelSiteViewModel panel in jobsitegroup)
                                        {

                                            // A profile import can clash with a Pluto panel or a
                                            // MorleyDXc panel in the same jobsite. Both are
                                            // matched case-insensitively against the imported
                                            // label.
                                            if (panel.PanelTypeVariant != PanelVariant.MorleyDXc)
                                            {
                                                if (panel.PanelPlutoModel.Label.ToLower() == nwpanel.Label.ToLower())
                                                {
                                                    DialogService.HideLoading();
                                                    // On this path, ShowLoading is called inside each
                                                    // answer branch rather than once after the dialog.
                                                    if (await DialogService.ConfirmAlertAsync("You already have a panel with the panel name " + nwpanel.Label + ".Do you want to override the existing panel ? ", "Import Config", "YES", "NO"))
                                                    {
                                                        DialogService.ShowLoading();
                                                        DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess), BaseDataAccess.DELETE, panel.PanelPlutoModel.Id);
                                                        isPanelDeleted = true;
                                                        break;
                                                    }
                                                    else
                                                    {

                                                        DialogService.ShowLoading();
                                                        PanelModel panelupdate = new PanelModel();
                                                        panelupdate = nwpanel;
                                                        panelupdate.Label = nwpanel.Label + DateTime.Now.ToString("HH:mm:ss");
                                                        DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess), "UpdateApp", panelupdate);
                                                        isPanelDeleted = true;
                                                        break;

                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // Yes deletes the clashing panel from the Hydra
                                                // store. No renames the imported panel in the Pluto
                                                // store, leaving both panels in place.
                                                if (panel.PanelHydraModel.PanelName.ToLower() == nwpanel.Label.ToLower())
                                                {
                                                    DialogService.HideLoading();
                                                    if (await DialogService.ConfirmAlertAsync("You already have a panel with the panel name " + nwpanel.Label + ".Do you want to override the existing panel ? ", "Import Config", "YES", "NO"))
                                                    {
                                                        DialogService.ShowLoading();
                                                        DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.DELETE, panel.PanelHydraModel.Id);
                                                        isPanelDeleted = true;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowLoading();
                                                        PanelModel panelupdate = new PanelModel();
                                                        panelupdate = nwpanel;
                                                        panelupdate.Label = nwpanel.Label + DateTime.Now.ToString("HH:mm:ss");
                                                        DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.PanelDataAccess), "UpdateApp", panelupdate);
                                                        isPanelDeleted = true;
                                                        break;

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (isPanelDeleted)
                                {
                                    break;
                                }
                            }

                        }

                        // Same refresh as the selected-panel path, so the visibility flags match
                        // the reloaded list.
                        await LoadDataAsync();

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

                    }
                });
                // The indicator is shown before awaiting the worker. It is hidden at the success
                // alert on success, or by the outer catch on failure.
                try
                {
                    DialogService.ShowLoading();
                    await importOperation;
                }
                catch (AggregateException aggregateException)
                {
                    // If an AggregateException reaches here, its inner exception is rethrown so
                    // the alert shows the real message instead of the wrapper's.
                    throw aggregateException.InnerException;
                }

                DialogService.HideLoading();
                await DialogService.ShowAlertAsync("Configuration has been successfully imported", "", "OK");
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, under the "HomeViewModel" tag. The message goes
                // to the alert, and the exception is reported through App Center Crashes.
                DependencyService.Get<Honeywell.EVVOTRO.Tools.Logger.DependencyServices.ILogger>().Error("HomeViewModel",
                    "ImportConfig exception: " + ex.StackTrace);
                Crashes.TrackError(ex);
                DialogService.HideLoading();
                // The alert appends the exception message, for example "Failed to import
                // configuration file. Incorrect passcode".
                await DialogService.ShowAlertAsync("Failed to import configuration file. " + ex.Message, "Failure", "OK");
            }

        }


        /// <summary>
        /// The export is queued on the main thread and the method returns at once, before the
        /// service call runs.
        /// </summary>
        private void ExportandImportConfig()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<DependencyServices.IExportImportConfigFiles>().ExportCofigFile();
            });
        }


        /// <summary>
        /// MorleyDXc panels use PaidExportConfig. Other panels are exported in a main-thread
        /// callback, so the returned Task completes once that work is queued, not once the file is
        /// written.
        /// </summary>
        private async Task ExportConfig()
        {
            if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
            {
                // With billing enabled and checkSubcription false, the subscription view is shown
                // and nothing is exported. With billing disabled, the export runs without any
                // subscription check.
                if (IsInAppBillingEnabled)
                {
                    if (checkSubcription == false)
                    {
                        CheckSubscriptionView = true;
                    }
                    else
                    {
                        await PaidExportConfig();
                    }
                }
                else
                {
                    await PaidExportConfig();
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {

                    // Without a selected panel whose Pluto Id is above 0, the callback does
                    // nothing and shows no message.
                    if (MoreInfoPanel != null && MoreInfoPanel.PanelPlutoModel.Id > 0)
                    {
                        string fileCode = string.Empty;
                        try
                        {
                            // A failed or cancelled passcode prompt is shown as an alert and stops
                            // before any file work.
                            fileCode = await RequestFilePasscode("Please set passcode");
                        }
                        catch (Exception ex)
                        {
                            await DialogService.ShowAlertAsync(ex.Message, "Failure", "OK");
                            return;
                        }


                        string filePath = string.Empty;

                        CommonCommissioningProfileAgent commissioningAgent = new CommonCommissioningProfileAgent();

                        try
                        {
                            // The panel is reloaded from storage by id into ExportedPanel, then
                            // converted to the commissioning structure that is written out.
                            ExportedPanel = GetPanelModelFromPanelID(MoreInfoPanel.PanelPlutoModel.Id);

                            var commStruct = commissioningAgent.FillCommStructWithPanelData(ExportedPanel);

                            var folder = DependencyService.Get<IFolderProvider>().ExportFolder();
                            // The hhmmss format uses a 12-hour clock with no AM/PM, so 14:05:09
                            // gives "SmartConfig_020509.txt".
                            filePath = folder.Path + "/SmartConfig_" + DateTime.Now.ToString("hhmmss") + ".txt";
                            PlutoFileExportToUsb fileExporter = new PlutoFileExportToUsb();

                            // The bytes are written with the passcode, and these are the bytes
                            // AuthenticateImportedFile checks on import. Because the name starts
                            // with "SmartConfig_", importing it takes the passcode path.
                            var serializedData = fileExporter.WriteBytesToFile(commStruct, fileCode);
                            DependencyService.Get<HydraCrossPlatform.Services.Interfaces.IFilePicker>().WriteFiles(filePath, serializedData);
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                            DialogService.HideLoading();
                            await DialogService.ShowAlertAsync(ex.Message, "Failure", "OK");
                            return;
                        }

                        DialogService.HideLoading();

                        // Sharing is offered only after a successful write, and the file path is
                        // shown in the prompt.
                        if (await DialogService.ConfirmAlertAsync("Panel has been exported to \n" + filePath + "\n" + "Do you want to share the file?", "Share Configuration File", "SHARE", "CANCEL"))
                        {
                            DependencyService.Get<IShareDialog>().Show(filePath, "Share Panel Configuration File");
                        }
                    }
                });
            }
        }
    }
}
