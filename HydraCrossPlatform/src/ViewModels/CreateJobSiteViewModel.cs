/*
 * View model for the page that creates a new project (job site) or edits an existing one.
 * InitializeAsync takes the shared job list, an optional job to edit and an edit flag, and fills
 * the form from them. The page's commands open pickers and other pages. Settings come back from
 * those pages through MessagingCenter handlers, which unsubscribe after one message and are
 * subscribed again by the commands that open the pages. CreateJobSiteAsync validates the form,
 * stores the general settings, their timers and the job-site row through DataPersistence, puts a
 * rebuilt entry at the head of the shared list, broadcasts it and navigates back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;


namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Holds the form state for one create or edit pass. InitializeAsync must run before the save
    /// and copy commands, because they read ListofJobs.
    /// </summary>
    public class CreateJobSiteViewModel : ViewModelBase
    {
        /// <summary>
        /// Create mode is the default, so a null edit flag in InitializeAsync leaves the page
        /// creating a new project.
        /// </summary>
        public bool isCreated = true;                                       
        /// <summary>
        /// Both timestamps start at midnight of the current day for a new project. In edit mode
        /// InitializeAsync replaces them with the edited job's values, and the save writes them to
        /// the stored row unchanged.
        /// </summary>
        public DateTime createdTimeStamp = DateTime.Today;                  
        public DateTime modifiedTimeStamp = DateTime.Today;                 
        bool firstEntryVisible;                                             
        public bool createNewPrjctEntryVisible;                             
        public bool createNewPrjctBtnVisible;                               
        public bool isPrjctTypeNewVisible;                                  
        public bool isDeleted;                                               
        public bool isMigrated;                                             
        public int appVersion;                                              
        int numberOfPanels;                                                  
        string newProjecttitle = AppResources.newproject;                   
        string newProjectType = AppResources.chooseprojecttype;             
        string copyProjSettingsText = "Copy project settings from" + System.Environment.NewLine + "another project";   
        string createProjText = AppResources.createproj;                    
        string siteName = string.Empty;                                     
        string siteLocation = string.Empty;                                 
        /// <summary>
        /// The three placeholder colours start grey. The save turns a missing field "#ff5252", and
        /// a chosen project type turns its field "#606060".
        /// </summary>
        string siteLocationPlaceHolderColor = "#9D9D9D";                    
        string siteNamePlaceHolderColor = "#9D9D9D";                        
        string projTypePlaceHolderColor = "#9D9D9D";                        
        string copyProjTextColor = "#1792E5";                               
        string copyProjImageColor = "arrowright.png";                       
        /// <summary>
        /// Refilled with the same four project types on every InitializeAsync call.
        /// </summary>
        ObservableCollection<ProjectType> subProjTypeList = new ObservableCollection<ProjectType>();
        string projtype = AppResources.chooseprojecttype;                   
        public CreateJobSiteViewModel()
        {
            FirstEntryVisible = true;
            // The constructor subscribes both handlers so the first visit to the settings and copy
            // pages can report back. Each handler unsubscribes itself after one message, and the
            // commands that open those pages subscribe again. The null source argument accepts a
            // message from any sender.
            MessagingCenter.Subscribe<GeneralOptionsDataModel>(this, "CreatedJobAdvanceSettings", GetGeneralOptionsSettingsForSite, null);
            MessagingCenter.Subscribe<JobSiteViewModel>(this, "CopiedJob", GetCopiedJobSite, null);

        }

        /// <summary>
        /// Receives the job chosen on the copy page. It puts that job's name in the link text and
        /// takes a deep copy of its general settings through a JSON round trip.
        /// </summary>
        private void GetCopiedJobSite(JobSiteViewModel obj)
        {
            CopyProjSettingsText = obj.SiteName + " settings copied." + System.Environment.NewLine + "Change here";
            // A copy of the other project's settings, kept under this project's own settings row and
            // with its timers as new ones, so the save leaves the other project as it is. When
            // editing, the edited job takes it too, because the edit branch of the save reads its
            // timers from EditedJob.
            JobSiteGeneralSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<GeneralOptionsDataModel>(Newtonsoft.Json.JsonConvert.SerializeObject(obj.JobSiteGeneralSettings));
            // Takes the edited job's settings Id, or 0 for a new project.
            JobSiteGeneralSettings.Id = EditedJob?.JobSiteGeneralSettings?.Id ?? 0;
            JobSiteGeneralSettings.ListofTimers?.ForEach(timer => timer.Id = 0);
            if (EditedJob != null)
                EditedJob.JobSiteGeneralSettings = JobSiteGeneralSettings;
            // One-shot: a later "CopiedJob" message is ignored until CopyProjSettingsCommand
            // subscribes again.
            MessagingCenter.Unsubscribe<JobSiteViewModel>(this, "CopiedJob");

        }

        /// <summary>
        /// Receives the settings edited on the panel settings page and resets the copy link text,
        /// because these settings replace any copied ones.
        /// </summary>
        private void GetGeneralOptionsSettingsForSite(GeneralOptionsDataModel obj)
        {
            CopyProjSettingsText = "Copy project settings from" + System.Environment.NewLine + "another project";
            if (EditedJob != null)
           {
                // In edit mode the edited job and this view model share the same settings object,
                // so the edit branch of the save, which reads EditedJob, sees the change.
                EditedJob.JobSiteGeneralSettings = obj;
                JobSiteGeneralSettings = EditedJob.JobSiteGeneralSettings;
            }
            else
            {
                JobSiteGeneralSettings = obj;
            }
            MessagingCenter.Unsubscribe<GeneralOptionsDataModel>(this, "CreatedJobAdvanceSettings");
        }


        /// <summary>
        /// navigationData must be an ObservableCollection of JobSiteViewModel. Any other value
        /// makes ListofJobs null, and the Count check below then throws. navigationData2 is the job
        /// to edit, and navigationData3 is a bool edit flag.
        /// </summary>
        public async override Task InitializeAsync(object navigationData,object navigationData2=null , object navigationData3=null)
        {
            FirstEntryVisible = true;
            ListofJobs = navigationData as ObservableCollection<JobSiteViewModel>;
            // The copy link looks enabled only when at least one other project exists.
            // CopyProjSettingsCommand uses the same Count test to decide whether to navigate.
            if (ListofJobs.Count > 0)
            {
                CopyProjTextColor = "#606060";
                CopyProjImageColor = "arrowright.png";
            }
            else
            {
                CopyProjTextColor = "#C0C0C0";
                CopyProjImageColor = "arrowrightdisabled.png";
            }
            if (navigationData2 != null)
            {
                // A navigationData2 of another type gives a null EditedJob, so the form stays
                // empty and the save takes whichever branch IsCreated selects.
                EditedJob = navigationData2 as JobSiteViewModel;
                if(EditedJob!=null)
                {
                  
                    SiteName = EditedJob.SiteName;
                    SiteLocation = EditedJob.SiteLocation;
                    Projtype = EditedJob.ProjectType;
                    // Shares the edited job's settings object rather than a copy, so changes made
                    // on the page are visible through EditedJob as well.
                    JobSiteGeneralSettings = EditedJob.JobSiteGeneralSettings;
                    LastModifiedTimeStamp = EditedJob.LastModifiedTimeStamp;
                    CreatedTimeStamp = EditedJob.CreatedTimeStamp;
                    ProjTypePlaceHolderColor = "#606060";
                }
            }
            if (navigationData3 != null)
            {
                // true switches the title and button to edit wording and makes the save update
                // rather than insert. false switches back to create wording. null keeps the
                // current mode.
                if ((bool)navigationData3)
                {
                    IsCreated = false;
                    NewProjecttitle = AppResources.editproject;
                    CreateProjText = AppResources.save;
                }
                else
                {
                    IsCreated = true;
                    NewProjecttitle = AppResources.newproject;
                    CreateProjText = AppResources.createproj;
                }
            }
            // Clearing first keeps repeated initialisation from listing each type more than once:
            // two calls still leave four entries.
            if (SubProjTypeList != null && SubProjTypeList.Count > 0)
            {
                SubProjTypeList.Clear();
            }
            SubProjTypeList.Add(new ProjectType() { Name = "Residential" });
            SubProjTypeList.Add(new ProjectType() { Name = "Commercial" });
            SubProjTypeList.Add(new ProjectType() { Name = "Hospitality" });
            SubProjTypeList.Add(new ProjectType() { Name = "Industry" });
            // Defaults apply to a new project, or to an edited job that has no settings yet.
            // Settings taken from an edited job are kept as they are.
            if (JobSiteGeneralSettings == null)
            {
                JobSiteGeneralSettings = new GeneralOptionsDataModel();
                JobSiteGeneralSettings.DeviceBlinking = true;
                JobSiteGeneralSettings.IssysIOcardSND = false;
                JobSiteGeneralSettings.FatFBFFitted = false;
                JobSiteGeneralSettings.SysIOSounder2 = SysIOSounder2.OFF;
                JobSiteGeneralSettings.NextServiceDate = DateTime.Now;
                JobSiteGeneralSettings.SoftwareVersion = "No panel connected";
                JobSiteGeneralSettings.AccessTimeout = 10;
                JobSiteGeneralSettings.NoRepeaters = 0;
                JobSiteGeneralSettings.InhibitTimeout = 0;
                JobSiteGeneralSettings.LogDiagnostics = false;
                JobSiteGeneralSettings.AutomaticResound = true;
                JobSiteGeneralSettings.ExtendedPSU = false;
                JobSiteGeneralSettings.SndrGrpDisable = false;
                JobSiteGeneralSettings.DefaultSndrMode = 0x10;
                JobSiteGeneralSettings.PanelNetwork = false;
                JobSiteGeneralSettings.PhoneNo = "";
                JobSiteGeneralSettings.Stage = false;
                JobSiteGeneralSettings.enuPanelLanguage = PanelLanguage.English;
                JobSiteGeneralSettings.DateFormat = false;
                JobSiteGeneralSettings.enumLoops = Loops.OneLoop;

            }

        }


        public bool FirstEntryVisible
        {
            get { return firstEntryVisible; }
            set
            {
                firstEntryVisible = value; RaisePropertyChanged(() => FirstEntryVisible);
            }
        }

        /// <summary>
        /// Plain property with no change notification. In edit mode it refers to the same object as
        /// EditedJob.JobSiteGeneralSettings.
        /// </summary>
        public GeneralOptionsDataModel JobSiteGeneralSettings { get; set; }
        public JobSiteViewModel EditedJob { get; set; }

        /// <summary>
        /// Holds the caller's collection itself, so the Remove and Insert in the save change the
        /// list the caller sees.
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ListofJobs { get; set; }


        public bool IsCreated
        {
            get { return isCreated; }
            set
            {
                isCreated = value; RaisePropertyChanged(() => IsCreated);
            }
        }
        public bool CreateNewPrjctEntryVisible
        {
            get { return createNewPrjctEntryVisible; }
            set
            {
                createNewPrjctEntryVisible = value; RaisePropertyChanged(() => CreateNewPrjctEntryVisible);
            }
        }
        public bool CreateNewPrjctBtnVisible
        {
            get { return createNewPrjctBtnVisible; }
            set
            {
                createNewPrjctBtnVisible = value; RaisePropertyChanged(() => CreateNewPrjctBtnVisible);
            }
        }
        public bool IsPrjctTypeNewVisible
        {
            get { return isPrjctTypeNewVisible; }
            set
            {
                isPrjctTypeNewVisible = value; RaisePropertyChanged(() => IsPrjctTypeNewVisible);
            }
        }

        public bool ISDeleted
        {
            get { return isDeleted; }
            set
            {

                isDeleted = value;
                RaisePropertyChanged(() => ISDeleted);
            }
        }
        public bool ISMigrated
        {
            get { return isMigrated; }
            set
            {

                isMigrated = value;
                RaisePropertyChanged(() => ISMigrated);
            }
        }
        public int AppVersion
        {
            get { return appVersion; }
            set
            {

                appVersion = value;
                RaisePropertyChanged(() => AppVersion);
            }
        }
        public DateTime CreatedTimeStamp
        {


            get { return createdTimeStamp; }
            set
            {

                createdTimeStamp = value;
                RaisePropertyChanged(() => CreatedTimeStamp);
            }
        }

        public DateTime LastModifiedTimeStamp
        {


            get { return modifiedTimeStamp; }
            set
            {

                modifiedTimeStamp = value;
                RaisePropertyChanged(() => LastModifiedTimeStamp);
            }
        }
        public int NumberOfPanels
        {

            get { return numberOfPanels; }
            set
            {
                numberOfPanels= value;
                RaisePropertyChanged(() => NumberOfPanels);
            }
        }
        #region Text

        public string NewProjecttitle
        {
            get { return newProjecttitle; }
            set
            {
                newProjecttitle = value;
                RaisePropertyChanged(() => NewProjecttitle);
            }
        }

        public string NewProjectType
        {
            get { return newProjectType; }
            set
            {
                newProjectType = value;
                RaisePropertyChanged(() => NewProjectType);
            }
        }

        public string CopyProjSettingsText
        {
            get { return copyProjSettingsText; }
            set
            {
                copyProjSettingsText = value;
                RaisePropertyChanged(() => CopyProjSettingsText);
            }
        }

        public string CreateProjText
        {
            get { return createProjText; }
            set
            {
                createProjText = value;
                RaisePropertyChanged(() => CreateProjText);
            }
        }

        #endregion

        #region SiteNameLocation
        public string SiteName
        {
            get { return siteName; }
            set
            {
                siteName = value;
                RaisePropertyChanged(() => SiteName);
            }
        }

        public string SiteLocation
        {
            get { return siteLocation; }
            set
            {
                siteLocation = value;
                RaisePropertyChanged(() => SiteLocation);
            }
        }

        public string SiteLocationPlaceHolderColor
        {
            get { return siteLocationPlaceHolderColor; }
            set
            {
                siteLocationPlaceHolderColor = value;
                RaisePropertyChanged(() => SiteLocationPlaceHolderColor);
            }
        }

        public string SiteNamePlaceHolderColor
        {
            get { return siteNamePlaceHolderColor; }
            set
            {
                siteNamePlaceHolderColor = value;
                RaisePropertyChanged(() => SiteNamePlaceHolderColor);
            }
        }
        public string ProjTypePlaceHolderColor
        {
            get { return projTypePlaceHolderColor; }
            set
            {
                projTypePlaceHolderColor = value;
                RaisePropertyChanged(() => ProjTypePlaceHolderColor);
            }
        }
        public string CopyProjTextColor
        {
            get { return copyProjTextColor; }
            set
            {
                copyProjTextColor = value;
                RaisePropertyChanged(() => CopyProjTextColor);
            }
        }
        public string CopyProjImageColor
        {
            get { return copyProjImageColor; }
            set
            {
                copyProjImageColor = value;
                RaisePropertyChanged(() => CopyProjImageColor);
            }
        }
        #endregion

        public ObservableCollection<ProjectType> SubProjTypeList
        {
            get { return subProjTypeList; }
            set
            {
                subProjTypeList = value;

                RaisePropertyChanged(() => SubProjTypeList);
            }
        }



        #region  new project
        public string Projtype
        {
            get { return projtype; }
            set
            {
                projtype = value;

                RaisePropertyChanged(() => Projtype);

            }
        }
        /// <summary>
        /// Opens the project-type list and hides the free-text entry. It blanks every entry's
        /// ImageURL, so no type shows an image when the list opens. Each read of this property
        /// returns a new Command.
        /// </summary>
        public ICommand CreateNewPrjctDDL
        {
            get
            {
                return new Command(() =>
                {
                    IsPrjctTypeNewVisible = true;
                    CreateNewPrjctBtnVisible = true;
                    CreateNewPrjctEntryVisible = false;
                    foreach (var subtype in SubProjTypeList)
                    {
                        subtype.ImageURL = "";
                    }

                });
            }
        }
        /// <summary>
        /// Closing the list without choosing puts the project-type field back to its grey
        /// placeholder colour.
        /// </summary>
        public ICommand CloseProjectTypeCommand
        {
            get
            {
                return new Command(() =>
                {
                    ProjTypePlaceHolderColor = "#9D9D9D";
                    IsPrjctTypeNewVisible = false;
                });
            }
        }

        /// <summary>
        /// Swaps the new-project button for its text entry.
        /// </summary>
        public ICommand CreateNewPrjctEntry
        {
            get
            {
                return new Command(() =>
                {
                    CreateNewPrjctBtnVisible = false;
                    CreateNewPrjctEntryVisible = true;

                });
            }
        }

        public ICommand CreateJobSiteCommand
        {
            get { return new Command(CreateJobSiteAsync); }
        }

        /// <summary>
        /// Checks name, location and type in that order, and stops at the first one missing. For
        /// example, name "Site A" with location "  " marks only the location field red, shows one
        /// alert and returns, leaving the name colour unchanged.
        /// </summary>
        private async void CreateJobSiteAsync()
        {
            if (string.IsNullOrWhiteSpace(SiteName))
            {
                SiteNamePlaceHolderColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please enter project name to proceed ahead", "Enter Project Details", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(SiteLocation))
            {
                SiteLocationPlaceHolderColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please enter project location to proceed ahead", "Enter Project Details", "OK");
                return;
            }
            // The prompt text counts as no choice, so the placeholder shown at start fails here.
            if (string.IsNullOrWhiteSpace(Projtype) || Projtype == AppResources.chooseprojecttype)
            {
                ProjTypePlaceHolderColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please choose project type to proceed ahead", "Enter Project Details", "OK");
                return;
            }
            // Builds the row to store from the form values. In both modes the list entry is
            // rebuilt as a new JobSiteViewModel rather than changing the existing one.
            if (SiteLocation != string.Empty && SiteName != string.Empty && (Projtype != AppResources.chooseprojecttype && Projtype != string.Empty))
            {
                JobSiteModel jobsite = new JobSiteModel();
                jobsite.SiteLocation = SiteLocation;
                jobsite.SiteName = SiteName;
                jobsite.ProjectType = Convert.ToString(Projtype);
                jobsite.CreatedTimeStamp = CreatedTimeStamp;
                jobsite.LastModifiedTimeStamp = LastModifiedTimeStamp;
                jobsite.ISDeleted = ISDeleted;
                jobsite.ISMigrated = ISMigrated;
                jobsite.AppVersion = AppVersion;
                // Needs at least one registered user: First throws InvalidOperationException on an
                // empty list. The first user's Id becomes the owner of the job site.
                List<BaseDataModel> users = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess.UserRegistrationAccess>(typeof(Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess.UserRegistrationAccess), BaseDataAccess.GET_ALL);
                jobsite.UserID = users.First().Id;
                int jobsiteId = 0;

                JobSiteViewModel editeditems = new JobSiteViewModel();
                editeditems.UserID = users.First().Id;

                // Create branch: store the settings, then their timers, then the job-site row that
                // points at the settings through GeneralOptionsID.
                if (IsCreated)
                {
                    // The returned value becomes GeneralOptionsID for both the stored row and the
                    // list entry, and is the key that timers are read and written under.
                    int panelId = DatabaseUtility.PerformPanelGeneralSettingOperation(JobSiteGeneralSettings, DatabaseUtility.DatabaseOperation.Save);
                    jobsite.GeneralOptionsID = panelId;
                    editeditems.GeneralOptionsID = panelId;
                    editeditems.CreatedTimeStamp = CreatedTimeStamp;
                    editeditems.JobSiteGeneralSettings = JobSiteGeneralSettings;
                    // Timer syncing runs only when the settings carry at least one timer; with
                    // none, stored timers under panelId are left as they are.
                    if (JobSiteGeneralSettings.ListofTimers != null && JobSiteGeneralSettings.ListofTimers.Count > 0)
                    {

                        // Deletes each stored timer under panelId that the in-memory list does not
                        // contain. The test is List.Contains, which uses the timer type's Equals.
                        foreach (DetectionTimerDetailsModel item in (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", panelId))
                        {
                            if (!JobSiteGeneralSettings.ListofTimers.Contains(item))
                            {
                                DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.DELETE, item.Id);

                            }
                        }
                        // Every timer is written with SAVE in this branch, whatever its Id. Copied
                        // timers arrive with Id 0 from GetCopiedJobSite.
                        foreach (var item in JobSiteGeneralSettings.ListofTimers)
                        {
                            // Also changes the in-memory timer, so the settings object now carries
                            // the new key.
                            item.GeneralOptionsID = panelId;

                            // A fresh model is written rather than the list item, copying only
                            // these fields.
                            DetectionTimerDetailsModel model = new DetectionTimerDetailsModel();
                            model.Id = item.Id;
                            model.StartTime = item.StartTime;
                            model.EndTime = item.EndTime;
                            model.Repeatmode = item.Repeatmode;
                            model.RepeatDays = item.RepeatDays;
                            model.ISDeleted = item.ISDeleted;
                            model.GeneralOptionsID = item.GeneralOptionsID;

                            DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.SAVE, model);

                        }
                    }

                    // The SAVE result is cast to int and used as the new job's Id in the list
                    // entry.
                    jobsiteId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.SAVE, jobsite);
                }
                else
                {
                    // Edit branch: update the settings, then sync the timers, then update the
                    // job-site row under the edited job's Id.
                    int panelId = DatabaseUtility.PerformPanelGeneralSettingOperation(JobSiteGeneralSettings, DatabaseUtility.DatabaseOperation.Update);
                    jobsite.GeneralOptionsID = panelId;
                    jobsite.Id = EditedJob.Id;
                    editeditems.Id = EditedJob.Id;
                    editeditems.GeneralOptionsID = panelId;
                    // The panels of the edited job carry over unchanged, and their count becomes
                    // NumberOfPanels. This requires ListOfJobSitePanels to be non-null.
                    editeditems.ListOfJobSitePanels = EditedJob.ListOfJobSitePanels;
                    editeditems.NumberOfPanels = editeditems.ListOfJobSitePanels.Count;
                    // Reads the settings and timers from EditedJob, which the message handlers
                    // keep pointing at the latest settings object.
                    editeditems.JobSiteGeneralSettings = EditedJob.JobSiteGeneralSettings;
                    // Unlike the create branch, an empty timer list still runs the delete pass, so
                    // removing every timer on the page removes every stored timer. For example,
                    // stored ids {3, 5} with an in-memory list of {5} deletes 3.
                    if (EditedJob.JobSiteGeneralSettings.ListofTimers != null)
                    {
                        foreach (DetectionTimerDetailsModel item in (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", panelId))
                        {
                            if (!EditedJob.JobSiteGeneralSettings.ListofTimers.Contains(item))
                            {
                                DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.DELETE, item.Id);

                            }
                        }
                        foreach (var item in EditedJob.JobSiteGeneralSettings.ListofTimers)
                        {
                            item.GeneralOptionsID = panelId;

                            DetectionTimerDetailsModel model = new DetectionTimerDetailsModel();
                            model.Id = item.Id;
                            model.StartTime = item.StartTime;
                            model.EndTime = item.EndTime;
                            model.Repeatmode = item.Repeatmode;
                            model.RepeatDays = item.RepeatDays;
                            model.ISDeleted = item.ISDeleted;
                            model.GeneralOptionsID = item.GeneralOptionsID;

                            // Timers already stored (Id not 0) are updated. New ones, including
                            // copied timers reset to 0, are inserted. For example, ids {5, 0} give
                            // one UPDATE and one SAVE.
                            if (item.Id != 0)
                            {
                                DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.UPDATE, model);

                            }
                            else
                            {
                                DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.SAVE, model);

                            }

                        }
                    }

                    // Removing the old entry before the Insert below moves the edited job to the
                    // top instead of listing it twice.
                    ListofJobs.Remove(EditedJob);
                    jobsiteId = DatabaseUtility.PerformJobSiteOperation(jobsite, DatabaseUtility.DatabaseOperation.Update);
                    jobsiteId = EditedJob.Id;
                }
                editeditems.SiteLocation = SiteLocation;
                editeditems.SiteName = SiteName;
                editeditems.ProjectType = Convert.ToString(Projtype);
                editeditems.LastModifiedTimeStamp = LastModifiedTimeStamp;
                editeditems.ISDeleted = ISDeleted;
                editeditems.ISMigrated = ISMigrated;
                editeditems.AppVersion = AppVersion;
                // New id in create mode, the edited job's Id in edit mode.
                editeditems.Id = jobsiteId;
                ListofJobs.Insert(0, editeditems);
                // Sends the whole list on "CreatedJob" and the saved entry on "IsSelectedJob",
                // then returns to the previous page.
                MessagingCenter.Send<ObservableCollection<JobSiteViewModel>>(ListofJobs, "CreatedJob");
                MessagingCenter.Send<JobSiteViewModel>(editeditems, "IsSelectedJob");
                await NavigationService.NavigateBackAsync();

            }

        }



        public ICommand ItemSelectedCommand
        {
            // The command's parameter is the ProjectType tapped in the list.
            get { return new Command<ProjectType>(OnSelectItem); }
        }

        /// <summary>
        /// Puts the tapped type's name in the project-type field, marks the field as filled and
        /// closes the list.
        /// </summary>
        private void OnSelectItem(ProjectType obj)
        {
            if (obj.Name == "None" || string.IsNullOrWhiteSpace(obj.Name))
            {
                Projtype = AppResources.chooseprojecttype;
            }
            Projtype = obj.Name;
            ProjTypePlaceHolderColor = "#606060";
            IsPrjctTypeNewVisible = false;
        }



        #endregion

        #region Command

        public ICommand BackCommand
        {
            get { return new Command(BackCommandAsync); }
        }
        private async void BackCommandAsync()
        {
            await NavigationService.NavigateBackAsync();

        }

        public ICommand CreateAdvanceSettingsCommand
        {
            get { return new Command(CreateAdvanceSettingsCommandAsync); }
        }

        /// <summary>
        /// Subscribes before navigating so the panel settings page can send its result back. The
        /// current settings object is passed as navigation data.
        /// </summary>
        private async void CreateAdvanceSettingsCommandAsync()
        {
            MessagingCenter.Subscribe<GeneralOptionsDataModel>(this, "CreatedJobAdvanceSettings", GetGeneralOptionsSettingsForSite, null);

            await Task.Run(() => IsBusy = true);
            await NavigationService.NavigateToAsync(typeof(PanelSettingsViewModel),JobSiteGeneralSettings);
            await Task.Run(() => IsBusy = false);
        }

        public ICommand CopyProjSettingsCommand
        {
            get { return new Command(CopyProjSettingsCommandAsync); }
        }

        /// <summary>
        /// Subscribes for the copied settings and opens the copy page with the job list. With an
        /// empty list it subscribes but does not navigate.
        /// </summary>
        private void CopyProjSettingsCommandAsync()
        {
            MessagingCenter.Subscribe<JobSiteViewModel>(this, "CopiedJob", GetCopiedJobSite, null);

            if (ListofJobs.Count > 0)
            {
                // Navigation runs on the main thread. "SelectedJob" is subscribed here so choosing
                // a job on the copy page can also fill the form.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MessagingCenter.Subscribe<JobSiteViewModel>(this, "SelectedJob", SelectedJobSite, null);
                    await NavigationService.NavigateToAsync(typeof(CopyProjectSettingsPageViewModel), ListofJobs);

                });
            }
        }

        /// <summary>
        /// Fills name, location and project type from the job chosen on the copy page.
        /// </summary>
        private void SelectedJobSite(JobSiteViewModel obj)
        {
            SiteName = obj.SiteName;
            SiteLocation = obj.SiteLocation;
            Projtype = obj.ProjectType;
            MessagingCenter.Unsubscribe<JobSiteViewModel>(this, "Unsubscribe");
        }

        #endregion

    }

}
