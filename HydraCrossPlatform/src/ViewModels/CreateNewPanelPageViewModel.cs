/*
 * Backs the page where a panel is created, edited, or saved under a name after a connection,
 * keeping its name, location, loop count, project and general settings as bindable properties.
 * InitializeAsync reads up to three navigation arguments to pick the mode and preload values. The
 * loop buttons, the text entries and the panel settings page then change that state; the settings
 * page's result arrives through a MessagingCenter message. The continue and create commands both
 * check name and location, resolve a project through ChooseProject, and then call
 * ValidatePanelDetails, which builds the panel model and view model and writes settings, timers
 * and the panel to storage only when asked to save. Create puts the result at the top of the panel
 * list and broadcasts it before going back; continue adjusts the loop list and opens the device
 * page.
 */
namespace HydraCrossPlatform.ViewModels
{
    #region USING DIRECTIVES
    using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
    using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
    using System.Collections.ObjectModel;
    using System;
    using Honeywell.EVVOTRO.Tools.DataAccess;
    using Utils;
    using System.Linq;
    using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
    using StringResources;
    using System.Collections.Generic;
    using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
    using System.Threading.Tasks;
    using ViewModels.UIModels;
    using Xamarin.Forms;
    #endregion
    /// <summary>
    /// Works in one of two modes held by IsCreated: true for a new panel (including one saved from
    /// a connection), false when EditedPanel holds the panel being edited. Most later branches,
    /// from settings handling to which storage operation runs, are chosen by that flag.
    /// </summary>
    internal class CreateNewPanelPageViewModel : ViewModelBase
    {

        #region Storing Input Placeholder color
        /// <summary>
        /// Starts at the default placeholder color and is switched to the highlight value when the
        /// location is empty on continue or create. Nothing in this class sets it back afterwards.
        /// </summary>
        private string panelLocationPlaceHolderColor = "#9D9D9D";
        public string PanelLocationPlaceHolderColor
        {
            get
            {
                return panelLocationPlaceHolderColor;
            }

            set
            {
                panelLocationPlaceHolderColor = value;
                RaisePropertyChanged(() => PanelLocationPlaceHolderColor);
            }
        }

        /// <summary>
        /// Same pattern as the location placeholder color, switched when the panel name is empty.
        /// </summary>
        private string panelNamePlaceHolderColor = "#9D9D9D";
        public string PanelNamePlaceHolderColor
        {
            get
            {
                return panelNamePlaceHolderColor;
            }

            set
            {
                panelNamePlaceHolderColor = value;
                RaisePropertyChanged(() => PanelNamePlaceHolderColor);
            }
        }
        #endregion

        #region FIELD MEMBERS
        /// <summary>
        /// Backing fields for the bindable properties below. Some are public, so writing them
        /// directly skips the change notification that the matching property raises.
        /// </summary>
        private bool firstEntryVisible;
        private ObservableCollection<PanelSiteViewModel> listofPanels;
        /// <summary>
        /// Backs enumLoops. Its setter also drives NumberOfLoops, so the two stay in step only when
        /// changed through the property.
        /// </summary>
        private Loops _enumLoops;
        public bool isMigrated;
        private int noOfDevices;
        public int appVersion;
        public bool isDeleted;
        public DateTime lastConnected;
        private bool isNewConnectionPanelEnabled;
        private bool isConfigurePageEnabled;

        /// <summary>
        /// Title and button text default to the create wording; InitializeAsync replaces them per
        /// mode.
        /// </summary>
        private string newPaneltitle = AppResources.createnewpanel;
        private string createProjText = AppResources.createproj;

        /// <summary>
        /// Starts as an empty settings model, so a new panel with no project settings to copy still
        /// has an object to fill and save.
        /// </summary>
        private GeneralOptionsDataModel panelGeneralSettings = new GeneralOptionsDataModel();

        /// <summary>
        /// Defaults to true, so a navigation argument that matches none of the known types leaves
        /// the page in new-panel mode.
        /// </summary>
        public bool isCreated = true;
        private string panelConnectedtextColor = "#C0C0C0";
        private string panelName = string.Empty;
        private string panelLocation = string.Empty;
        /// <summary>
        /// Defaults to one loop, matching textColor01 starting as the selected color.
        /// </summary>
        private int numberOfLoops = 1;
        public DateTime createdTimeStamp = DateTime.Now;
        public DateTime nextServiceDate = DateTime.Now;
        public DateTime modifiedTimeStamp = DateTime.Now;
        /// <summary>
        /// Colors for the 1, 2 and 4 loop buttons. The NumberOfLoops setter gives the chosen button
        /// "White" and the other two a second color.
        /// </summary>
        private string textColor01 = "White";
        private string textColor02 = "#9D9D9D";
        private string textColor04 = "#9D9D9D";
        /// <summary>
        /// Shows the not-connected text until a connection serial number or a connected edited
        /// panel supplies a real one.
        /// </summary>
        private string panelSerialNumber = AppResources.notconnected;
        private string siteName = string.Empty;
        /// <summary>
        /// Null unless a project collection was passed in. Null hides the project name entry
        /// through IsProjectNameVisible.
        /// </summary>
        private ObservableCollection<JobSiteViewModel> listofProjects;
        #endregion


        #region CONSTRUCTOR

        /// <summary>
        /// Subscribing at construction means the first settings message is received even before
        /// PanelAdvanceSettingsCommandAsync subscribes again.
        /// </summary>
        public CreateNewPanelPageViewModel() : base()
        {
            // The subscription is keyed on this instance and the message name. The handler removes
            // it after one delivery, which is why each opening of the settings page subscribes
            // anew.
            MessagingCenter.Subscribe<GeneralOptionsDataModel>(this, "CreatedPanelAdvanceSettings", GetGeneralOptionsSettingsForSite);
        }

        /*
         * This method receives the settings applied in the panel settings page.
         * The settings are taken over for the panel (and for the edited panel when editing),
         * after which the subscription is removed. It is subscribed again whenever
         * the panel settings page is opened.
         */
        private void GetGeneralOptionsSettingsForSite(GeneralOptionsDataModel obj)
        {
            // When editing, the edited panel's settings object is replaced as well, so
            // ValidatePanelDetails later copies the new settings from EditedPanel instead of the
            // old ones.
            if (!this.IsCreated)
            {
                this.EditedPanel.PanelGeneralSettings = obj;
            }

            // Going through the enumLoops setter also moves NumberOfLoops and the button colors to
            // the loop count chosen on the settings page.
            this.enumLoops = obj.enumLoops;
            this.PanelGeneralSettings = obj;
            MessagingCenter.Unsubscribe<GeneralOptionsDataModel>(this, "CreatedPanelAdvanceSettings");
        }

        #endregion

        /// <summary>
        /// Sets up the page for a new panel, an edited panel or a panel saved from a connection
        /// </summary>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // Shows the first entry view each time the page is initialized, whatever the mode.
            this.FirstEntryVisible = true;
            // The runtime type of navigationData picks the mode. A bool means a new panel, and its
            // value enables the configure page. A PanelSiteViewModel means editing that panel. A
            // string is a serial number from a connection. Null or any other type keeps the field
            // defaults.
            if (navigationData != null)
            {
                if (navigationData is bool)
                {
                    this.IsConfigurePageEnabled = (bool)navigationData;
                    this.IsCreated = true;
                    this.IsNewConnectionPanelEnabled = false;
                    this.NewPaneltitle = AppResources.newpanel;
                    this.CreateProjText = AppResources.createproj;
                }
                else if (navigationData is PanelSiteViewModel)
                {
                    this.IsNewConnectionPanelEnabled = false;
                    this.IsCreated = false;
                    // The edited panel is kept as a reference. ValidatePanelDetails later reads
                    // its Id, settings and serial data, and removes it from ListofPanels before
                    // the saved copy is inserted.
                    this.EditedPanel = navigationData as PanelSiteViewModel;
                    this.PanelName = this.EditedPanel.PanelName;
                    this.PanelLocation = this.EditedPanel.PanelLocation;
                    this.CreatedTimeStamp = this.EditedPanel.CreatedTimeStamp;
                    this.ListofLoops = this.EditedPanel.ListofLoops;
                    this.PanelGeneralSettings = this.EditedPanel.PanelGeneralSettings;
                    // The serial number and highlight color are shown only for a connected panel;
                    // otherwise the not-connected text and the default color are restored.
                    if (this.EditedPanel.IsPanelConnected)
                    {
                        this.PanelSerialNumber = this.EditedPanel.PanelSerialNumber;
                        this.PanelConnectedtextColor = "#1792E5";
                    }
                    else
                    {
                        this.PanelSerialNumber = AppResources.notconnected;
                        this.PanelConnectedtextColor = "#C0C0C0";
                    }

                    // When the edited panel has loops, the device count is rebuilt from the
                    // database, one query per loop. For example, loops with 3 and 5 stored devices
                    // give NoOfDevices 8. With no loops, the panel's own stored loop and device
                    // counts are used.
                    this.NoOfDevices = 0;
                    if (this.ListofLoops.Count != 0)
                    {
                        this.NumberOfLoops = this.EditedPanel.ListofLoops.Count;
                        foreach (LoopDetailsViewModel loop in this.ListofLoops)
                        {
                            List<BaseDataModel> deviceList = DatabaseUtility.GetListOfDevices(loop.Id);
                            this.NoOfDevices = this.NoOfDevices + deviceList.Count;
                        }
                    }
                    else
                    {
                        this.NumberOfLoops = this.EditedPanel.NumberOfLoops;
                        this.NoOfDevices = this.EditedPanel.NoOfDevices;
                    }

                    this.NewPaneltitle = AppResources.editpanel;
                    this.CreateProjText = AppResources.save;
                }
                else if (navigationData is string)
                {
                    // A string argument is the connected panel's serial number. The page keeps
                    // new-panel mode but shows the save-as wording and the connection view instead
                    // of the configure view.
                    this.PanelSerialNumber = Convert.ToString(navigationData);
                    this.IsNewConnectionPanelEnabled = true;
                    this.IsConfigurePageEnabled = false;
                    this.IsCreated = true;
                    this.NewPaneltitle = AppResources.savepanelas;
                    this.CreateProjText = AppResources.saveas;
                }
            }

            if (navigationData2 != null)
            {
                // Both casts use as. A single JobSiteViewModel leaves ListofProjects null, and a
                // project collection leaves SelectedJob null. Setting ListofProjects also
                // refreshes IsProjectNameVisible.
                this.SelectedJob = navigationData2 as JobSiteViewModel;
                // The new home passes its projects instead of one: the project is named on this page.
                this.ListofProjects = navigationData2 as ObservableCollection<JobSiteViewModel>;
                // Only new panels take over the job site settings and loop count. An edited panel
                // keeps the settings it was given in the branch above. The panel gets a copy of
                // the settings, saved as its own row with its own timers.
                if (this.IsCreated && this.SelectedJob != null)
                {
                    // The Newtonsoft.Json round trip builds a separate object graph, including the
                    // timer list, so later edits on this page and on the settings page do not
                    // change the job site's own settings.
                    this.PanelGeneralSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<GeneralOptionsDataModel>(Newtonsoft.Json.JsonConvert.SerializeObject(this.SelectedJob.JobSiteGeneralSettings));
                    this.PanelGeneralSettings.Id = 0;
                    // Zeroing each timer's Id makes the copied timers carry none of the job site's
                    // timer row ids.
                    this.PanelGeneralSettings.ListofTimers?.ForEach(timer => timer.Id = 0);
                    // Read from the job site's settings, not the copy, but the value is the same.
                    // The enumLoops setter turns it into NumberOfLoops.
                    this.enumLoops = this.SelectedJob.JobSiteGeneralSettings.enumLoops;
                }
            }

            // An edited panel stays in its own project when none is passed (new home).
            if (this.SelectedJob == null && this.EditedPanel != null)
            {
                // The edited panel's project may already be a JobSiteViewModel. Otherwise it is
                // cast to a SiteModel and wrapped in a new JobSiteViewModel, so SelectedJob.Id is
                // available when saving.
                this.SelectedJob = this.EditedPanel.jobSiteModel as JobSiteViewModel ?? new JobSiteViewModel(this.EditedPanel.jobSiteModel as Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel);
            }

            // The panel list that CreatePanelAsync later inserts into and broadcasts. When none is
            // passed, the ListofPanels getter supplies an empty collection.
            if (navigationData3 != null && navigationData3 is ObservableCollection<PanelSiteViewModel>)
            {
                this.ListofPanels = navigationData3 as ObservableCollection<PanelSiteViewModel>;
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Visibility of First Page Entry view - property
        /// </summary>
        public bool FirstEntryVisible
        {
            get
            {
                return this.firstEntryVisible;
            }

            set
            {
                this.firstEntryVisible = value;
                this.RaisePropertyChanged(() => FirstEntryVisible);
            }
        }

        /// <summary>
        /// Panel General Settingss - property
        /// </summary>
        public GeneralOptionsDataModel PanelGeneralSettings
        {
            get
            {
                return this.panelGeneralSettings;
            }

            set
            {
                this.panelGeneralSettings = value;
                // Notifies bindings only when the whole settings object is replaced. Changes to
                // its members, such as the SiteName and Location set while saving, raise nothing
                // here.
                this.RaisePropertyChanged(() => PanelGeneralSettings);
            }
        }
        /// <summary>
        /// Selected job from job view
        /// </summary>
        public JobSiteViewModel SelectedJob { get; set; }

        /// <summary>
        /// The projects to choose from when no project was given (new home)
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ListofProjects
        {
            get
            {
                return this.listofProjects;
            }

            set
            {
                this.listofProjects = value;
                this.RaisePropertyChanged(() => ListofProjects);
                // IsProjectNameVisible depends only on this list, so it is notified together with
                // it.
                this.RaisePropertyChanged(() => IsProjectNameVisible);
            }
        }

        /// <summary>
        /// The project is named on this page only when none was given
        /// </summary>
        public bool IsProjectNameVisible
        {
            get
            {
                // True only when a project collection was passed in, that is, when no single
                // project was given.
                return this.listofProjects != null;
            }
        }

        /// <summary>
        /// Name of the project the new panel goes to, when no project was given
        /// </summary>
        public string SiteName
        {
            get
            {
                return this.siteName;
            }

            set
            {
                this.siteName = value;
                this.RaisePropertyChanged(() => SiteName);
            }
        }

        /// <summary>
        /// Takes the name of a listed project tapped on the page
        /// </summary>
        public System.Windows.Input.ICommand SelectProjectCommand
        {
            get
            {
                // A new Command is built on each read. It only copies the tapped project's name
                // into SiteName; ChooseProject later finds the project again by that name.
                return new Command<JobSiteViewModel>(job => this.SiteName = job.SiteName);
            }
        }

        /// <summary>
        /// Selected panel from panel Selection - Only in the editable mode
        /// </summary>
        public PanelSiteViewModel EditedPanel { get; set; }

        /// <summary>
        /// Fetching the List of Loops of the panel from the panel selected for editing
        /// </summary>
        public ObservableCollection<LoopDetailsViewModel> ListofLoops { get; set; }

        /// <summary>
        /// Number of loops taken by an enum - property
        /// </summary>
        public Loops enumLoops
        {
            // Mirrors the loop count as an enum value for the settings page and the loop buttons.
            get
            {
                return this._enumLoops;
            }

            set
            {
                this._enumLoops = value;
                    // Maps the enum to a loop count, for example TwoLoop to 2, which also updates
                    // the button colors. Any other enum value leaves NumberOfLoops unchanged,
                    // though the enum itself is still stored.
                    if (value == Loops.OneLoop)
                    {
                        this.NumberOfLoops = 1;
                    }
                    else if (value == Loops.TwoLoop)
                    {
                        this.NumberOfLoops = 2;

                    }
                    else if (value == Loops.FourLoop)
                    {
                        this.NumberOfLoops = 4;
                    }

                // Raised after NumberOfLoops has been notified, so bindings see the new count
                // before the enum change.
                this.RaisePropertyChanged(() => enumLoops);
            }
        }
        /// <summary>
        /// Settting Title for new panel - property
        /// </summary>
        public string NewPaneltitle
        {
            get
            {
                return this.newPaneltitle;
            }

            set
            {
                this.newPaneltitle = value;
                this.RaisePropertyChanged(() => NewPaneltitle);
            }
        }

        /// <summary>
        /// Settting Text for Bottom Continue/Create Button - property
        /// </summary>
        public string CreateProjText
        {
            get
            {
                return this.createProjText;
            }

            set
            {
                this.createProjText = value;
                this.RaisePropertyChanged(() => CreateProjText);
            }
        }
        /// <summary>
        /// isCreated is True - new panel is taking place, else - editing  panel - property
        /// </summary>
        public bool IsCreated
        {
            get
            {
                return this.isCreated;
            }

            set
            {
                this.isCreated = value;
                this.RaisePropertyChanged(() => IsCreated);
            }
        }
     
        /// <summary>
        /// Asks for confirmation when fewer loops than the edited panel has are selected, then sets the loops
        /// </summary>
        private async void SelectLoopCommandAsync(object obj)
        {
            // obj is the button's parameter string, "01", "02" or "04". Convert.ToInt32("02")
            // gives 2. For example, editing a 4-loop panel and tapping "02" asks for confirmation.
            // Choosing the same or more loops, or any new panel, skips the dialog.
            if (EditedPanel != null && Convert.ToInt32(obj) < EditedPanel.NumberOfLoops)
            {
                // A true result from the dialog ends the method without changing the loop count.
                if (await DialogService.ConfirmAlertAsync("Changing the loop will delete some data.\r\n Do you want to proceed ?", "Change Settings", "CANCEL", "PROCEED") == true)
                {
                    return;
                }
            }

            // Only the three listed strings change the selection; any other parameter is ignored.
            switch (Convert.ToString(obj))
            {
                case "01":
                    this.enumLoops = Loops.OneLoop;
                    this.NumberOfLoops = 1;
                    break;
                case "02":
                    this.enumLoops = Loops.TwoLoop;
                    this.NumberOfLoops = 2;
                    break;
                case "04":
                    this.enumLoops = Loops.FourLoop;
                    this.NumberOfLoops = 4;
                    break;
            }
        }
        /// <summary>
        /// to save panel model data
        /// </summary>
        public PanelDetailsModel panel { get; set; }

        /// <summary>
        /// to save panel view model data
        /// </summary>
        public PanelSiteViewModel panelView { get; set; }

        /// <summary>
        /// UI Binding having Migrated the data - property
        /// </summary>
        public bool ISMigrated
        {
            get
            {
                // Passed unchanged into the panel, the panel view and every loop created on the
                // continue path; nothing in this class sets it.
                return this.isMigrated;
            }

            set
            {
                this.isMigrated = value;
                this.RaisePropertyChanged(() => ISMigrated);
            }
        }
      
        /// <summary>
        /// UI Binding on Panel Connected or not - property
        /// </summary>
        public string PanelConnectedtextColor
        {
            get
            {
                // Set by InitializeAsync to a connected or not-connected color for the serial
                // number text.
                return this.panelConnectedtextColor;
            }

            set
            {
                this.panelConnectedtextColor = value;
                this.RaisePropertyChanged(() => PanelConnectedtextColor);
            }
        }
        /// <summary>
        /// Name of the Panel for every panel - property
        /// </summary>
        public string PanelName
        {
            get
            {
                // Checked with IsNullOrWhiteSpace before continue or create, so whitespace alone
                // counts as empty.
                return this.panelName;
            }

            set
            {
                this.panelName = value;
                this.RaisePropertyChanged(() => PanelName);
            }
        }
        /// <summary>
        /// Location of the Panel for every panel - property
        /// </summary>
        public string PanelLocation
        {
            get
            {
                return this.panelLocation;
            }

            set
            {
                this.panelLocation = value;
                this.RaisePropertyChanged(() => PanelLocation);
            }
        }
        /// <summary>
        /// Number of devices in the panel - Only in Drill down View
        /// </summary>
        public int NoOfDevices
        {
            get
            {
                // Filled only when editing: summed from the database per loop, or taken from the
                // edited panel.
                return this.noOfDevices;
            }

            set
            {
                this.noOfDevices = value;
                this.RaisePropertyChanged(() => NoOfDevices);
            }
        }
        /// <summary>
        /// No. Of Loops in the panel - Only in Drill down View
        /// </summary>
        public int NumberOfLoops
        {
            get
            {
                // Written by the loop buttons, the enumLoops setter, InitializeAsync, and the
                // settings page through enumLoops. It sizes the loop list on continue and is
                // stored on the panel.
                return this.numberOfLoops;
            }

            set
            {
                this.numberOfLoops = value;
                // Highlights the button for the chosen count. For example, 4 gives TextColor04
                // "White" and the other two the unselected color. Counts other than 1, 2 or 4
                // leave all three colors as they were.
                if (value == 1)
                {
                    this.TextColor01 = "White";
                    this.TextColor02 = "#606060";
                    this.TextColor04 = "#606060";
                }
                else if (value == 2)
                {
                    this.TextColor02 = "White";
                    this.TextColor01 = "#606060";
                    this.TextColor04 = "#606060";
                }
                else if (value == 4)
                {
                    this.TextColor04 = "White";
                    this.TextColor01 = "#606060";
                    this.TextColor02 = "#606060";
                }

                this.RaisePropertyChanged(() => NumberOfLoops);
            }
        }
        /// <summary>
        /// AppVersion- the current application version - property
        /// </summary>
        public int AppVersion
        {
            get
            {
                // Copied into the panel model, the panel view and new loops; nothing in this class
                // sets it.
                return this.appVersion;
            }

            set
            {
                this.appVersion = value;
                this.RaisePropertyChanged(() => AppVersion);
            }
        }

        /// <summary>
        /// ISDeleted checks the soft delete - property
        /// </summary>
        public bool ISDeleted
        {
            get
            {
                return this.isDeleted;
            }

            set
            {
                this.isDeleted = value;
                this.RaisePropertyChanged(() => ISDeleted);
            }
        }
        /// <summary>
        /// Stores the TimeStamp when the project is created - property
        /// </summary>
        public DateTime CreatedTimeStamp
        {
            get
            {
                // Holds the construction time for a new panel and the edited panel's creation time
                // when editing. It is copied to the panel, the panel view and new loops.
                return this.createdTimeStamp;
            }

            set
            {
                this.createdTimeStamp = value;
                this.RaisePropertyChanged(() => CreatedTimeStamp);
            }
        }
        /// <summary>
        /// Stores the value of Next Service Date of the panel - property
        /// </summary>
        public DateTime NextServiceDate
        {
            get
            {
                // Holds the view model's construction time. It is used only to format the service
                // date string of a new panel.
                return this.nextServiceDate;
            }

            set
            {
                this.nextServiceDate = value;
                this.RaisePropertyChanged(() => NextServiceDate);
            }
        }

        /// <summary>
        /// Stores the value of Last connected date - property
        /// </summary>
        public DateTime LastConnected
        {
            get
            {
                return this.lastConnected;
            }

            set
            {
                this.lastConnected = value;
                this.RaisePropertyChanged(() => LastConnected);
            }
        }
        /// <summary>
        /// Stores the TimeStamp of the last modified project - property
        /// </summary>
        public DateTime LastModifiedTimeStamp
        {
            get
            {
                // Holds the construction time of this view model, not the moment of saving. It is
                // copied into the panel and new loops.
                return this.modifiedTimeStamp;
            }

            set
            {
                this.modifiedTimeStamp = value;
                this.RaisePropertyChanged(() => LastModifiedTimeStamp);
            }
        }
        /// <summary>
        /// which help to select the value of text01 - property
        /// </summary>
        public string TextColor01
        {
            get
            {
                return this.textColor01;
            }

            set
            {
                this.textColor01 = value;
                this.RaisePropertyChanged(() => TextColor01);
            }
        }

        /// <summary>
        /// which help to select the value of text02 - property
        /// </summary>
        public string TextColor02
        {
            get
            {
                return this.textColor02;
            }

            set
            {
                this.textColor02 = value;
                this.RaisePropertyChanged(() => TextColor02);
            }
        }

        /// <summary>
        /// which help to select the value of text04 - property
        /// </summary>
        public string TextColor04
        {
            get
            {
                return this.textColor04;
            }

            set
            {
                this.textColor04 = value;
                this.RaisePropertyChanged(() => TextColor04);
            }
        }

        /// <summary>
        /// To Store Panel Serial Number - property
        /// </summary>
        public string PanelSerialNumber
        {
            get
            {
                // Stays at the not-connected text unless InitializeAsync gets a serial string or a
                // connected edited panel.
                return this.panelSerialNumber;
            }

            set
            {
                this.panelSerialNumber = value;
                this.RaisePropertyChanged(() => PanelSerialNumber);
            }
        }

        /// <summary>
        /// Used to check Whether connection page should be enabled or not - property
        /// </summary>
        public bool IsNewConnectionPanelEnabled
        {
            get
            {
                return this.isNewConnectionPanelEnabled;
            }

            set
            {
                this.isNewConnectionPanelEnabled = value;
                this.RaisePropertyChanged(() => IsNewConnectionPanelEnabled);
            }
        }

        /// <summary>
        /// Used to check Whether Configure page should be enabled or not - property
        /// </summary>
        public bool IsConfigurePageEnabled
        {
            get
            {
                return this.isConfigurePageEnabled;
            }

            set
            {
                this.isConfigurePageEnabled = value;
                this.RaisePropertyChanged(() => IsConfigurePageEnabled);
            }
        }

        /// <summary>
        /// the list of panels updated from the go back SEND for new and edit panel - property
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> ListofPanels
        {
            get
            {
                // Created lazily without a change notification, so CreatePanelAsync always has a
                // list to insert into, even when none was passed.
                if (this.listofPanels == null)
                {
                    this.listofPanels = new ObservableCollection<PanelSiteViewModel>();
                }

                return this.listofPanels;
            }

            set
            {
                this.listofPanels = value;
                this.RaisePropertyChanged(() => ListofPanels);
            }
        }
        #endregion
        #region COMMANDS
        /// <summary>
        /// Each read builds a new Command. The view passes the button's parameter, which
        /// SelectLoopCommandAsync parses.
        /// </summary>
        public System.Windows.Input.ICommand SelectLoopCommand
        {
            get
            {
                return new Command(this.SelectLoopCommandAsync);
            }
        }

        public System.Windows.Input.ICommand CreatePanelCommand
        {

            get
            {
                // Runs CreatePanelAsync, the path that saves to storage.
                return new Command(this.CreatePanelAsync);
            }
        }

        public System.Windows.Input.ICommand BackCommand
        {
            get
            {
                return new Command(this.BackCommandAsync);
            }
        }

        public System.Windows.Input.ICommand PanelAdvanceSettingsCommand
        {
            get
            {
                // Opens the panel settings page.
                return new Command(this.PanelAdvanceSettingsCommandAsync);
            }
        }
        private async void PanelAdvanceSettingsCommandAsync()
        {
            // Subscribes again before navigating, because the handler unsubscribes after each
            // message. Without this, settings chosen on a second visit would not come back to this
            // page.
            MessagingCenter.Subscribe<GeneralOptionsDataModel>(this, "CreatedPanelAdvanceSettings", GetGeneralOptionsSettingsForSite);
            await Task.Run(() => IsBusy = true);
            // Passes the current settings object and loop count; the settings page answers with
            // the CreatedPanelAdvanceSettings message.
            await NavigationService.NavigateToAsync(typeof(PanelSettingsViewModel), this.PanelGeneralSettings, this.NumberOfLoops);
            await Task.Run(() => IsBusy = false);
        }
        public System.Windows.Input.ICommand ContinueToNextPageCommand
        {
            get
            {
                // Runs ContinueToNextPageCommandAsync, which builds the panel view without saving
                // it and opens the device page.
                return new Command(this.ContinueToNextPageCommandAsync);
            }
        }

        /// <summary>
        /// On clicking this button from second First page, then validations are done. If Validation is successful,
        /// then panelView is saved and the 3rd Page - AddDevices - page is opened.
        /// Else, the empty field is highlighted.
        /// The code is done inorder to append or delete ListOfLoops in panelView.
        /// </summary>
        private async void ContinueToNextPageCommandAsync()
        {
            // Unlike CreatePanelAsync, an empty name or location here only switches the
            // placeholder color and shows no dialog.
            if (string.IsNullOrWhiteSpace(PanelName))
                {
                PanelNamePlaceHolderColor = "#ff5252";
                return;
            }

            // Validation to enter valid Panel Location
            if (string.IsNullOrWhiteSpace(PanelLocation))
                {
                PanelLocationPlaceHolderColor = "#ff5252";
                return;
            }

            // Resolves the project before anything is built. ValidatePanelDetails needs
            // SelectedJob for ProjectID.
            if (await this.ChooseProject() == false)
            {
                return;
            }

            // panelView is built only on the first continue, with saving off. Later visits reuse
            // it, so loops already added to it are kept and only resized below.
            if (this.panelView == null)
            {
                // ValidatePanelDetails returns true on every path, so this early return does not
                // happen unless its result changes.
                if (await this.ValidatePanelDetails(false) == false)
                {
                    return;
                }
            }

            // The old count is read before the new one is written, to choose between growing and
            // shrinking. For example, going from 2 to 4 adds "Loop 3" and "Loop 4". Going from 4
            // to 1 removes the last three entries.
            var tempOldNoofLoops = this.panelView.NumberOfLoops;
            this.panelView.NumberOfLoops = this.NumberOfLoops;
            int i;
            LoopDetailsViewModel loopModel;
            if (tempOldNoofLoops <= NumberOfLoops)
            {
                for (i = 0; i < NumberOfLoops; i++)
                {
                    // A loop is added only for positions the list does not yet have, so existing
                    // loops and their devices are kept.
                    if (this.panelView.ListofLoops.Count < (i + 1))
                    {
                        loopModel = new LoopDetailsViewModel();
                        loopModel.LoopName = "Loop " + (i + 1);
                        loopModel.AppVersion = this.AppVersion;
                        loopModel.ISDeleted = this.ISDeleted;
                        loopModel.ISMigrated = this.ISMigrated;
                        loopModel.LastModifiedTimeStamp = this.LastModifiedTimeStamp;
                        loopModel.CreatedTimeStamp = this.CreatedTimeStamp;
                        loopModel.NumberOfDevices = default(int);
                        loopModel.DevicesDetailsVisible = false;
                        loopModel.ListofDevices = new ObservableCollection<DeviceDetailsViewModel>();

                        this.panelView.ListofLoops.Add(loopModel);
                    }
                }
            }
            else
            {
                // Walks from the end so that RemoveAt never shifts entries that are still to be
                // checked; every entry beyond the new count is removed.
                for (int j = this.panelView.ListofLoops.Count; j >= 1; j--)
                {
                    if (j > NumberOfLoops)
                    {
                        this.panelView.ListofLoops.RemoveAt(j - 1);
                    }
                }
            }

            // Attaches the resolved project to the panel view passed to the device page.
            this.panelView.jobSiteModel = SelectedJob;

            // Fills a static list on the zones view model with the current loop names before
            // navigating, so the zone assignment page sees the resized loops.
            AssignZonesToDevicesPageViewModel.loopNameList = this.panelView.ListofLoops.Select(item => item.LoopName).ToList();

            // Navigate to Third Page
            await this.NavigationService.NavigateToAsync(typeof(AddDevicesPageViewModel), this.panelView);
        }

        /// <summary>
        /// Navigates back to the previous page
        /// </summary>   
        public async void BackCommandAsync()
        {
            // Goes back without saving or sending any message.
            await this.NavigationService.NavigateBackAsync();
        }

        private async void CreatePanelAsync()
        {
            // Unlike the continue path, create both highlights the field and shows an alert.
            if (string.IsNullOrWhiteSpace(PanelName))
                {
                PanelNamePlaceHolderColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please enter valid panel name to proceed ahead", "Enter Panel Details", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(PanelLocation))
            {
                PanelLocationPlaceHolderColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please enter panel location to proceed ahead", "Enter Panel Details", "OK");
                return;
            }

            // With no project given, this resolves or creates the project from SiteName. When the
            // name is empty it alerts and returns false, and nothing is saved.
            if (await this.ChooseProject() == false)
            {
                return;
            }

            // Saving is on here, so settings, timers and the panel are written to storage, and an
            // edited panel is removed from ListofPanels before being re-inserted.
            bool NavigateToBack = await this.ValidatePanelDetails(true);
            if (NavigateToBack == true)
            {
                // Inserted at index 0 so the new or edited panel heads the list.
                this.ListofPanels.Insert(0, this.panelView);

                // To update the UI for the projects list in different page used this line as we were unable to subscribe to the modified observable collection.
                MessagingCenter.Send<ObservableCollection<PanelSiteViewModel>>(this.ListofPanels, "CreatedPanel");

                // Announces the saved panel as the selected one to any subscriber before going
                // back.
                MessagingCenter.Send<PanelSiteViewModel>(this.panelView, "IsSelectedPanel");

                await NavigationService.NavigateBackAsync();
            }
        }
        /// <summary>
        /// With no project given (new home), the panel goes to the listed project of the name
        /// entered, or to a new site of that name, as an imported panel does.
        /// </summary>
        private async Task<bool> ChooseProject()
        {
            // A project passed in, or one resolved on an earlier tap, is used as is, so the name
            // entry is only read once.
            if (this.SelectedJob != null)
            {
                return true;
            }

            // Whitespace-only names are rejected with an alert.
            if (string.IsNullOrWhiteSpace(SiteName))
            {
                await DialogService.ShowAlertAsync("Please enter project name to proceed ahead", "Enter Project Details", "OK");
                return false;
            }

            // Matching ignores case and trims only the entered name. For example, an entry of "
            // North Site " matches a project named "north site", but not one stored as "North Site
            // " with a trailing space.
            this.SelectedJob = this.ListofProjects.FirstOrDefault(job => job.SiteName.ToLower() == SiteName.Trim().ToLower());
            if (this.SelectedJob == null)
            {
                // With no match, a site with the trimmed name and type "Commercial" is saved first
                // and then wrapped. Adding it to ListofProjects lets later lookups by the same
                // name find it.
                Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel site = new Honeywell.EVVOTRO.Tools.PlutoModels.Model.SiteModel();
                site.Label = SiteName.Trim();
                site.SiteType = "Commercial";
                site.LastModifiedDate = DateTime.Now;
                DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.SiteDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.SiteDataAccess), BaseDataAccess.SAVE, site);
                this.SelectedJob = new JobSiteViewModel(site);
                this.ListofProjects.Add(this.SelectedJob);
            }

            return true;
        }

        private async Task<bool> ValidatePanelDetails(bool saveDataOnValid)
        {
            // Builds fresh panel and panelView objects on every call; any earlier panelView is
            // replaced.
            this.panel = new PanelDetailsModel();
            // SelectedJob must already be set, which ChooseProject ensures on both callers' paths.
            this.panel.ProjectID = SelectedJob.Id;
            this.panel.PanelLocation = PanelLocation;
            this.panel.PanelName = PanelName;
            this.panel.NumberOfLoops = NumberOfLoops;
            
            this.panel.LastModifiedTimeStamp = LastModifiedTimeStamp;
            // New and edited panels are stored with "-" as serial number. The view's serial fields
            // are filled separately when editing.
            this.panel.SerialNumber = "-";
            this.panel.ISDeleted = ISDeleted;
            this.panel.ISMigrated = ISMigrated;
            this.panel.AppVersion = AppVersion;
            this.panel.CreatedTimeStamp = CreatedTimeStamp;
            this.panel.jobSiteModel = SelectedJob;

            this.panelView = new PanelSiteViewModel();
            int tempPanelId = 0;


            // New Panel Scenerio 

            if (IsCreated)
            {
                // Stays -1 when saving is off, so an unsaved panel view carries GeneralOptionsID
                // -1.
                int generalSettingsId = -1;
                // The settings record takes the panel's name and location before it is stored.
                PanelGeneralSettings.SiteName = PanelName;
                
                PanelGeneralSettings.Location = PanelLocation;
                
                if (saveDataOnValid)
                {
                    // SAVE returns the new settings row id; the panel and its timers refer to it.
                    generalSettingsId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.SAVE, PanelGeneralSettings);
                }

                this.panel.GeneralOptionsID = generalSettingsId;

                this.panelView.GeneralOptionsID = generalSettingsId;


                this.panelView.PanelGeneralSettings = this.PanelGeneralSettings;
                // A new panel's settings get the current time as next service date, and the panel
                // model copies it.
                this.PanelGeneralSettings.NextServiceDate = DateTime.Now;
                this.panel.NextServiceDate = this.PanelGeneralSettings.NextServiceDate;
                if (saveDataOnValid)
                {
                    if (this.PanelGeneralSettings.ListofTimers != null && PanelGeneralSettings.ListofTimers.Count > 0)
                    {
                        // Reads the timers stored under the new settings id. Any that are not in
                        // the settings' timer list are deleted.
                        List<BaseDataModel> tempMultipledetectionTimers = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", new Object[] { generalSettingsId });

                        foreach (DetectionTimerDetailsModel detectionTimerobj in tempMultipledetectionTimers)
                        {
                            if (PanelGeneralSettings.ListofTimers.Contains(detectionTimerobj) == false)
                            {
                                DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.DELETE, detectionTimerobj.Id);
                            }
                        }


                        // Every listed timer is re-pointed to the new settings id, and a copy of
                        // it is saved with SAVE whatever its Id. This differs from
                        // SaveDetectionTimers, which updates timers with a nonzero Id.
                        foreach (DetectionTimerDetailsModel detectionTimerObj in PanelGeneralSettings.ListofTimers)
                        {
                            detectionTimerObj.GeneralOptionsID = generalSettingsId;
                            DetectionTimerDetailsModel detectiontimer = new DetectionTimerDetailsModel();
                            detectiontimer.Id = detectionTimerObj.Id;
                            detectiontimer.StartTime = detectionTimerObj.StartTime;
                            detectiontimer.EndTime = detectionTimerObj.EndTime;
                            detectiontimer.Repeatmode = detectionTimerObj.Repeatmode;
                            detectiontimer.RepeatDays = detectionTimerObj.RepeatDays;
                            detectiontimer.ISDeleted = detectionTimerObj.ISDeleted;
                            detectiontimer.GeneralOptionsID = detectionTimerObj.GeneralOptionsID;
                            DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.SAVE, detectiontimer);
                        }
                    }
                }

                if (saveDataOnValid)
                {
                    // The panel is saved after its settings so that GeneralOptionsID already holds
                    // the new row id. The returned panel id becomes panelView.Id and selects its
                    // loops below.
                    tempPanelId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.SAVE, this.panel);
                }
            }


            // Editable Panel Scenerio
            else
            {
                int generalSettingsId = -1;
                PanelGeneralSettings.SiteName = PanelName;
                PanelGeneralSettings.Location = PanelLocation;

                if (saveDataOnValid)
                {
                    // The result of UPDATE, cast to int, is used as the settings id for the panel,
                    // the view and the timers.
                    generalSettingsId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.UPDATE, PanelGeneralSettings);
                }

                this.panel.GeneralOptionsID = generalSettingsId;
                this.panelView.GeneralOptionsID = generalSettingsId;
                // An edited panel keeps the next service date already held by its settings.
                this.panel.NextServiceDate = this.EditedPanel.PanelGeneralSettings.NextServiceDate;
                this.panelView.NextServiceDate = this.EditedPanel.PanelGeneralSettings.NextServiceDate;
                // The timer sync runs whenever the timer list is present, even when it is empty.
                // The timers it writes are taken from PanelGeneralSettings.
                if (saveDataOnValid && PanelGeneralSettings.ListofTimers != null)
                {
                    SaveDetectionTimers(PanelGeneralSettings, generalSettingsId);
                }

                // Carrying the edited panel's Id makes the UPDATE below target that panel's row.
                this.panel.Id = this.EditedPanel.Id;
                // Several of these copies are overwritten later in this method:
                // PanelGeneralSettings by the current settings, and the device count when loops
                // are reloaded.
                this.panelView.PanelGeneralSettings = this.EditedPanel.PanelGeneralSettings;
                this.panelView.GeneralOptionsID = generalSettingsId;
                this.panelView.NoOfDevices = this.EditedPanel.NoOfDevices;
                this.panelView.SerialNumber = this.EditedPanel.SerialNumber;
                this.panelView.PanelSerialNumber = this.EditedPanel.PanelSerialNumber;
                this.panelView.NextServiceDate = this.EditedPanel.NextServiceDate;
                this.panelView.NextServiceDateString = this.EditedPanel.NextServiceDateString;
                // The old entry is removed so that CreatePanelAsync can re-insert the panel at the
                // top. This removal only runs when the panel is being saved.
                if (saveDataOnValid)
                {
                    this.ListofPanels.Remove(EditedPanel); // To re-order the panel.
                }

                // Only writes when saving. The result is then replaced by the edited panel's Id,
                // so an edited panel's loops load even on the continue path, where nothing is
                // saved.
                if (saveDataOnValid)
                {
                    tempPanelId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.UPDATE, this.panel);
                }

                tempPanelId = this.EditedPanel.Id;
            }


            // Fields shared by both modes are set on the view from the page's current values.
            this.panelView.ProjectID = this.SelectedJob.Id;
            this.panelView.PanelLocation = PanelLocation;
            this.panelView.PanelName = PanelName;
            this.panelView.NumberOfLoops = NumberOfLoops;
            this.panelView.LastModifiedTimeStamp = LastModifiedTimeStamp;
            this.panelView.ISDeleted = ISDeleted;
            this.panelView.ISMigrated = ISMigrated;
            this.panelView.AppVersion = AppVersion;
            this.panelView.CreatedTimeStamp = CreatedTimeStamp;
            this.panelView.Id = Convert.ToInt32(tempPanelId);
            // Only a new panel gets a month/day/year string from NextServiceDate; an edited panel
            // keeps the string copied from EditedPanel.
            if (IsCreated)
            {
                this.panelView.NextServiceDateString = this.NextServiceDate.ToString("MM/dd/yyyy");
            }
            // Whatever was assigned earlier, the view ends up holding the page's current settings
            // object.
            this.panelView.PanelGeneralSettings = this.PanelGeneralSettings;

            // The panel view refers to the same project object that ChooseProject or
            // InitializeAsync set.
            this.panelView.jobSiteModel = this.SelectedJob;

            // Loops are read back from the database by panel id. An unsaved new panel has id 0,
            // and a null result leaves the view's loop list as the new PanelSiteViewModel created
            // it.
            var loopListcheck = DatabaseUtility.GetListOfLoops(tempPanelId);

            if (loopListcheck != null)
            {
                // Device count and loop list are rebuilt from storage, replacing values copied
                // from the edited panel.
                this.panelView.NoOfDevices = 0;
                this.panelView.ListofLoops = new ObservableCollection<LoopDetailsViewModel>();
                foreach (var loop in loopListcheck)
                {

                    // Each stored loop is copied into a new view model along with its devices. A
                    // loop whose device query returns null is left out of ListofLoops.
                    var devlisttemp = DatabaseUtility.GetListOfDevices(loop.Id);
                    LoopDetailsViewModel loopModelView = new LoopDetailsViewModel();
                    loopModelView.AppVersion = ((LoopDetailsModel)loop).AppVersion;
                    loopModelView.CreatedTimeStamp = ((LoopDetailsModel)loop).CreatedTimeStamp;
                    loopModelView.DevicesDetailsVisible = ((LoopDetailsModel)loop).DevicesDetailsVisible;
                    loopModelView.Id = ((LoopDetailsModel)loop).Id;

                    loopModelView.ISDeleted = ((LoopDetailsModel)loop).ISDeleted;
                    loopModelView.ISMigrated = ((LoopDetailsModel)loop).ISMigrated;
                    loopModelView.LastModifiedTimeStamp = ((LoopDetailsModel)loop).LastModifiedTimeStamp;
                    loopModelView.ListofDevices = new ObservableCollection<DeviceDetailsViewModel>();
                    loopModelView.LoopName = ((LoopDetailsModel)loop).LoopName;
                    loopModelView.panelDetails = ((LoopDetailsModel)loop).panelDetails;
                    loopModelView.PanelID = ((LoopDetailsModel)loop).PanelID;
                    if (devlisttemp != null)
                    {
                        foreach (var model in devlisttemp)
                        {
                            DeviceDetailsViewModel deviceModelView = new DeviceDetailsViewModel((DeviceDetailModel)model);
                            // A device with no zone details gets an empty zone text. The formatted
                            // zone label is then worked out using the panel view's Id, so Id must
                            // already be set.
                            deviceModelView.Zone = ((DeviceDetailModel)model).ZoneDetails != null ? ((DeviceDetailModel)model).ZoneDetails.ZoneDescription : "";
                            DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(deviceModelView, this.panelView.Id);
                            loopModelView.ListofDevices.Add(deviceModelView);
                        }
                        this.panelView.ListofLoops.Add(loopModelView);
                        // Adds this loop's device count. For example, loops holding 2 and 6
                        // devices end with NoOfDevices 8.
                        this.panelView.NoOfDevices += devlisttemp.Count;
                    }
                }
            }
            // No path in this method returns false.
            return true;
        }

        /// <summary>
        /// Stores the settings' timers under the settings id: timers stored there that are no
        /// longer listed are deleted, listed ones are updated, and new ones (Id 0) are saved.
        /// </summary>
        internal static void SaveDetectionTimers(GeneralOptionsDataModel PanelGeneralSettings, int generalSettingsId)
        {
            // Called from the edit branch of ValidatePanelDetails, which checks ListofTimers for
            // null first; the method itself needs a non-null list. Stored timers not found in the
            // list by Contains are deleted.
            List<BaseDataModel> tempMultipledetectionTimers = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", new Object[] { generalSettingsId });

            foreach (DetectionTimerDetailsModel detectionTimerobj in tempMultipledetectionTimers)
            {
                if (PanelGeneralSettings.ListofTimers.Contains(detectionTimerobj) == false)
                {
                    DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.DELETE, detectionTimerobj.Id);
                }
            }

            foreach (DetectionTimerDetailsModel detectionTimerObj in PanelGeneralSettings.ListofTimers)
            {
                // Writes the settings id onto the caller's timer objects as well as onto the
                // copies that are stored.
                detectionTimerObj.GeneralOptionsID = generalSettingsId;
                DetectionTimerDetailsModel detectiontimer = new DetectionTimerDetailsModel();
                detectiontimer.Id = detectionTimerObj.Id;
                detectiontimer.StartTime = detectionTimerObj.StartTime;
                detectiontimer.EndTime = detectionTimerObj.EndTime;
                detectiontimer.Repeatmode = detectionTimerObj.Repeatmode;
                detectiontimer.RepeatDays = detectionTimerObj.RepeatDays;
                detectiontimer.ISDeleted = detectionTimerObj.ISDeleted;
                detectiontimer.GeneralOptionsID = detectionTimerObj.GeneralOptionsID;
                // The Id decides the operation: a nonzero Id updates the existing row, and 0, as
                // given to copied or newly added timers, saves a new row.
                if (detectionTimerObj.Id != 0)
                {
                    DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.UPDATE, detectiontimer);
                }
                else
                {
                    DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.SAVE, detectiontimer);
                }
            }
        }
       

        #endregion

    }
}
