/*
 * Holds the state the home page binds to: visibility flags, activity labels, selections, and the
 * job-site and panel collections, with each bindable setter raising a change notification so the
 * page refreshes. LoadDataAsync reads every site from the database on a worker thread and builds
 * job and panel view models for both Hydra and Pluto panels, grouping them per site. It then hands
 * those lists to the main thread, which refills the bound collections, restores a panel's
 * connected flag from application properties, and re-points MoreInfoPanel and
 * SelectedPanelFromSendReceive at the freshly built instances. SelectedPanelUpdate and
 * ShowListOfCreatedPanels patch the loaded collections in place, so they act only on what the last
 * load put there. Typing a filter goes through FilterText, whose setter calls FilterProject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.DataAccess; 
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using HydraCrossPlatform.Utils; 
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using HydraCrossPlatform.ViewModels.UIModels; 
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request; 
using HydraCrossPlatform.Validations; 
using Microsoft.AppCenter.Crashes; 

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// View model for the Home Page
    /// </summary>
    public partial class HomeProjectPanelViewModel : ViewModelBase, IRequestor<IList<IConnectedDevice>>, IProgress<object>
    {
        #region Public Properties
        /// <summary>
        /// Gets or Sets visibility of send receive panel on home page
        /// </summary>
        public bool SendReceiveVisible
        {
            get
            {
                return sendReceiveVisible;
            }
            set
            {
                sendReceiveVisible = value;
                RaisePropertyChanged(() => SendReceiveVisible);
            }
        }

        public bool IsSendConfigEnabled
        {
            get
            {
                return isSendConfigEnabled;
            }
            set
            {
                isSendConfigEnabled = value;
                RaisePropertyChanged(() => IsSendConfigEnabled);
            }
        }



        /// <summary>
        /// Setting this to false clears ReceivingActivityLabel before the change is announced, so
        /// the label is blank whenever the send view is hidden. Setting it to true leaves the label
        /// as it was.
        /// </summary>
        public bool SendVisible
        {
            get
            {
                return sendVisible;
            }
            set
            {
                sendVisible = value;
                if (value == false)
                {
                    ReceivingActivityLabel = string.Empty;
                }
                RaisePropertyChanged(() => SendVisible);
            }
        }

        /// <summary>
        /// Shares ReceivingActivityLabel with SendVisible, so hiding either view clears the label
        /// even if the other view is still shown.
        /// </summary>
        public bool ReadVisible
        {
            get
            {
                return readVisible;
            }
            set
            {
                readVisible = value;
                if (value == false)
                {
                    ReceivingActivityLabel = string.Empty;
                }
                RaisePropertyChanged(() => ReadVisible);
            }
        }

        public bool Level3AccessVisible
        {
            get
            {
                return level3AccessVisible;
            }
            set
            {
                level3AccessVisible = value;
                RaisePropertyChanged(() => Level3AccessVisible);
            }
        }
        /// <summary>
        /// Unlike the integers that follow, its setter is private, so only this class can assign
        /// it.
        /// </summary>
        public int mpairRequest { get; private set; }

        public int mGetSerialNoProfileRequest { get; set; }
        public int mGetPublicKeyProfileRequest { get; set; }

        public int mGetSessonIdProfileRequest { get; set; }

        public int mVerifySessionIdProfileRequest { get; set; }

        /// <summary>
        /// Gets or Sets whether to show search layout
        /// </summary>
        public bool IsSearchLayoutVisible
        {
            get
            {
                return isSearchLayoutVisible;
            }
            set
            {
                isSearchLayoutVisible = value;
                // Notifies by a literal name rather than a lambda, so the string must match the
                // property name exactly or bindings stop updating.
                OnPropertyChanged("IsSearchLayoutVisible");
            }
        }

        /// <summary>
        /// Gets or Sets Header Layout Visibility
        /// </summary>
        public bool IsHeaderLayoutVisible
        {
            get
            {
                return isHeaderLayoutVisible;
            }
            set
            {
                isHeaderLayoutVisible = value;
                OnPropertyChanged("IsHeaderLayoutVisible");
            }
        }

        /// <summary>
        /// Gets or Sets Project to view more info
        /// </summary>
        public PanelSiteViewModel MoreInfoPanel
        {
            get
            {
                return moreInfoPanel;
            }
            set
            {
                moreInfoPanel = value;
                RaisePropertyChanged(() => MoreInfoPanel);
            }
        }

        /// <summary>
        /// Gets and Sets the Job
        /// </summary>
        public JobSiteViewModel EditedJob { get; set; }

        /// <summary>
        /// The connected device for communication with the panel.
        /// </summary>
        public IConnectedDevice deviceForCommunication { get; set; }

        /// <summary>
        /// Gets or Sets the filter text
        /// </summary>
        public string FilterText
        {
            get
            {
                return filterText;
            }
            set
            {
                // The equality guard skips notification and filtering when the same text is
                // assigned again. A change from null to an empty string still counts, because null
                // does not equal the empty string. ListofJobsSites is announced before
                // FilterProject runs.
                if (filterText != value)
                {
                    filterText = value;
                    OnPropertyChanged("FilterText");
                    RaisePropertyChanged(() => ListofJobsSites);
                    FilterProject();
                }
            }
        }
        /// <summary>
        /// Gets or Sets the List of Devices
        /// </summary>
        public ObservableCollection<IConnectedDevice> Devices
        {
            get
            {
                // Created on first read, so the getter never returns null. Assigning null makes
                // the next read produce a new empty collection.
                if (devices == null)
                {
                    devices = new ObservableCollection<IConnectedDevice>();
                }

                return devices;
            }
            set
            {
                devices = value;
                RaisePropertyChanged(() => Devices);
            }
        }

        /// <summary>
        ///  Gets or Sets Panel From Send Receive
        /// </summary>
        public PanelSiteViewModel SelectedPanelFromSendReceive
        {
            get
            {
                return selectedPanelFromSendReceive;
            }
            set
            {
                selectedPanelFromSendReceive = value;
                RaisePropertyChanged(() => SelectedPanelFromSendReceive);
            }
        }

        /// <summary>
        /// Gets or Sets the Selected Job
        /// </summary>
        public JobSiteViewModel SelectedJob { get; set; }

        /// <summary>
        /// Gets or Sets the List of Job Site Collection
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ListofJobsSites
        {
            get
            {
                // LoadDataAsync clears and refills this instance instead of replacing it, so any
                // view bound to it keeps the same object across reloads.
                if (listofJobsSites == null)
                {
                    listofJobsSites = new ObservableCollection<JobSiteViewModel>();
                }

                return listofJobsSites;
            }
            set
            {
                listofJobsSites = value;
                RaisePropertyChanged(() => ListofJobsSites);
            }
        }

        /// <summary>
        /// Gets or Sets the List of Panels Grouped According to Jobs
        /// </summary>
        public ObservableCollection<PanelbasedonJobGroupCollection> ListofPanelsGroupedJobsite
        {
            get
            {
                // Unlike the other collections, LoadDataAsync replaces this one through the
                // setter, so the page only picks up new groups through the change notification
                // raised there.
                if (listofPanelsGroupedJobsite == null)
                {
                    listofPanelsGroupedJobsite = new ObservableCollection<PanelbasedonJobGroupCollection>();
                }

                return listofPanelsGroupedJobsite;
            }
            set
            {
                listofPanelsGroupedJobsite = value;
                RaisePropertyChanged(() => ListofPanelsGroupedJobsite);
            }
        }

        /// <summary>
        /// Gets or Sets the List of Panels For Selected Jobsites (Combined for All Panel Types)
        /// </summary>
        public ObservableCollection<PanelSiteViewModel> ListofPanelsForSelectedJobsite
        {
            get
            {
                // Holds Hydra and Pluto panels together. Lookups by Hydra id and by Pluto id both
                // search this one list, using the null-conditional operator for the model that an
                // entry lacks.
                if (listofPanelsForSelectedJobsite == null)
                {
                    listofPanelsForSelectedJobsite = new ObservableCollection<PanelSiteViewModel>();
                }

                return listofPanelsForSelectedJobsite;
            }
            set
            {
                listofPanelsForSelectedJobsite = value;
                RaisePropertyChanged(() => ListofPanelsForSelectedJobsite);
            }
        }

        /// <summary>
        /// True or False when perform validation.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid;
            }

            set
            {
                isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Gets or Sets the flag to ensure rate app visibility
        /// </summary>
        public bool RateAppVisible
        {
            get
            {
                return rateAppVisible;
            }
            set
            {
                rateAppVisible = value;
                RaisePropertyChanged(() => RateAppVisible);
            }
        }

        /// <summary>
        /// Gets or Sets the license key
        /// </summary>
        public ValidatableObject<string> LicenseKey
        {
            // LoadDataAsync assigns the backing field directly, so replacing the key object there
            // raises no notification for this property.
            get
            {
                return licenseKey;
            }
            set
            {
                licenseKey = value;
                RaisePropertyChanged(() => LicenseKey);
            }
        }

        /// <summary>
        /// Gets and sets NumberOfPanels
        /// </summary>
        public int NumberOfPanels
        {
            get
            {
                return numberOfPanels;
            }
            set
            {
                numberOfPanels = value;
                RaisePropertyChanged(() => NumberOfPanels);
            }
        }

        /// <summary>
        /// Gets and sets panel serial number
        /// </summary>
        public string PanelSerialNumber
        {
            get { return panelSerialNumber; }
            set { panelSerialNumber = value; RaisePropertyChanged(() => PanelSerialNumber); }
        }

        /// <summary>
        /// Gets and sets receiving activity label
        /// </summary>
        public string ReceivingActivityLabel
        {
            get { return receivingActivityLabel; }
            set { receivingActivityLabel = value; RaisePropertyChanged(() => ReceivingActivityLabel); }
        }

        /// <summary>
        /// Gets and sets fetching activity label
        /// </summary>
        public string FetchingActivityLabel
        {
            get { return fetchingActivityLabel; }
            set { fetchingActivityLabel = value; RaisePropertyChanged(() => FetchingActivityLabel); }
        }

        /// <summary>
        /// Gets and sets panel mage based on panel variant
        /// </summary>
        public string PanelImage
        {
            get
            {
                return panelImage;
            }
            set
            {
                panelImage = value;
                RaisePropertyChanged(() => PanelImage);
            }
        }


        /// <summary>
        /// Gets and sets create project button property from send config
        /// </summary>
        public bool CreateProjEnabled
        {
            get { return createProjEnabled; }
            set { createProjEnabled = value; RaisePropertyChanged(() => CreateProjEnabled); }
        }

        /// <summary>
        /// Gets and sets panel name
        /// </summary>
        public string PanelName
        {
            get { return panelName; }
            set { panelName = value; RaisePropertyChanged(() => PanelName); }
        }

        /// <summary>
        /// Gets and sets mac address of the device
        /// </summary>
        public string MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; RaisePropertyChanged(() => MacAddress); }
        }

        /// <summary>
        /// Validating  project availability
        /// </summary>
        public bool IsPanelFound
        {
            get { return isPanelFound; }
            set { isPanelFound = value; RaisePropertyChanged(() => IsPanelFound); }
        }

        /// <summary>
        /// Validating  project availability
        /// </summary>
        public bool NoProjectAvailable
        {
            // LoadDataAsync always sets this and ProjectAvailable as opposites, based on whether
            // any panel was loaded.
            get { return noProjectAvailable; }
            set { noProjectAvailable = value; RaisePropertyChanged(() => NoProjectAvailable); }
        }

        /// <summary>
        /// Validating  project availability
        /// </summary>
        public bool ProjectAvailable
        {
            get { return projectAvailable; }
            set { projectAvailable = value; RaisePropertyChanged(() => ProjectAvailable); }
        }

        /// <summary>
        /// Gets and sets switch for license key popup
        /// </summary>
        public bool ShowLicenseKeyPopUp
        {
            get { return showLicenseKeyPopUp; }
            set { showLicenseKeyPopUp = value; RaisePropertyChanged(() => ShowLicenseKeyPopUp); }
        }

        /// <summary>
        /// Gets and sets passcode character
        /// </summary>
        public string PassCodeChar
        {
            get { return passCodeChar; }
            set { passCodeChar = value; RaisePropertyChanged(() => PassCodeChar); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="navigationData1"></param>
        /// <param name="navigationData2"></param>
        /// <param name="navigationData3"></param>
        /// <returns></returns>
        public override Task InitializeAsync(object navigationData1, object navigationData2= null, object navigationData3 = null)
        {
            // Completes at once with a false result and uses none of its arguments. It does not
            // call LoadDataAsync or touch any collection.
            return Task.FromResult(false);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads data for home page
        /// </summary>
        private Task LoadDataAsync()
        {
            // Every exception thrown inside the worker body is caught and logged, so the returned
            // task completes normally even when loading fails. Awaiting it never surfaces an
            // error.
            return Task.Run(() =>
            {
                try
                {
                    // Runs on a worker thread through Task.Run. The lists are built here and the
                    // collections the page reads are refilled from them on the main thread further
                    // down.
                    var projectNames = new List<JobSiteViewModel>();
                    var jobSites = new List<JobSiteViewModel>();
                    var panelsForSelectedJobsite = new List<PanelSiteViewModel>();

                    PanelType panelType = PanelType.PanelTypeA512;
                    StringEnum.GetStringValue(panelType);

                    var Pnlgrpcollection = new List<PanelbasedonJobGroupCollection>();
                    var tempListofPanelsGroupedJobsite = new List<PanelbasedonJobGroupCollection>();

                    // Every site is visited, but only sites that have at least one panel end up in
                    // jobSites and in the grouped list.
                    var hydraPanelData = DatabaseUtility.GetAllSites();

                    foreach (var jobSite in hydraPanelData)
                    {
                        // Assigned once per site with the same text, from the worker thread. The
                        // setter therefore raises its change notification off the main thread.
                        FetchingActivityLabel = "Loading Jobs";

                        // Every site gets a job view model in projectNames, including sites with
                        // no panels.
                        JobSiteViewModel job = new JobSiteViewModel(jobSite as SiteModel);
                        projectNames.Add(job);
                        var HydraList = DatabaseUtility.GetListOfPanels(jobSite.Id);
                        List<PanelSiteViewModel> groupCollection = new List<PanelSiteViewModel>();

                        // The count is the Hydra panels plus the Pluto panels. For example, 3
                        // Hydra and 2 Pluto panels give 5, and that total is also passed into the
                        // group header below.
                        job.NumberOfPanels = HydraList.Count();
                        job.ListOfJobSitePanels.Clear();
                        //// Fetch Pluto Panels
                        var PlutoList = DatabaseUtility.GetPlutoListOfPanels(jobSite.Id);
                        job.NumberOfPanels += PlutoList.Count();
                        // A site with zero panels of both kinds gets no group and no entry in
                        // jobSites.
                        if (HydraList.Count() > 0 || PlutoList.Count() > 0)
                        {
                            PanelbasedonJobGroupCollection collection = new PanelbasedonJobGroupCollection(job.SiteModel.Label, job.NumberOfPanels, job.SiteModel.LastModifiedDate);
                            if (HydraList.Count() > 0)
                            {
                                foreach (var jobSitePanels in HydraList)
                                {
                                    ((PanelDetailsModel)jobSitePanels).jobSiteModel = jobSite;
                                    // Each item is cast to PanelDetailsModel. A cast failure
                                    // throws into the outer catch, which abandons the whole load,
                                    // including the main-thread update.
                                    PanelSiteViewModel panelHydra = DatabaseUtility.GetUpdatedPanelDetails((PanelDetailsModel)jobSitePanels);
                                    panelHydra.JobSiteName = ((SiteModel)jobSite).Label;
                                    panelHydra.PanelHydraModel.jobSiteModel = jobSite as SiteModel;
                                    // Inserting at index 0 reverses the read order: panels read as
                                    // A, B, C end up as C, B, A. Pluto panels, inserted after the
                                    // Hydra ones, therefore come first in each list, and
                                    // panelsForSelectedJobsite holds later sites ahead of earlier
                                    // ones.
                                    job.ListOfJobSitePanels.Insert(0, panelHydra);
                                    panelsForSelectedJobsite.Insert(0, panelHydra);
                                    groupCollection.Insert(0, panelHydra);
                                }
                            }

                            if (PlutoList.Count() > 0)
                            {
                                foreach (var jobSitePanels in PlutoList)
                                {
                                    ((PanelModel)jobSitePanels).Site = jobSite as SiteModel;
                                    PanelSiteViewModel panelPluto = DatabaseUtility.GetUpdatedPanelDetails((PanelModel)jobSitePanels);
                                    panelPluto.JobSiteName = ((SiteModel)jobSite).Label;
                                    panelPluto.PanelPlutoModel.Site = jobSite as SiteModel;
                                    job.ListOfJobSitePanels.Insert(0, panelPluto);
                                    panelsForSelectedJobsite.Insert(0, panelPluto);
                                    groupCollection.Insert(0, panelPluto);
                                }
                            }


                            // The group is ordered newest first by LastModifiedTimeStamp, whatever
                            // the insertion order was. Panels with equal timestamps keep their
                            // inserted order because OrderByDescending is a stable sort.
                            foreach (var obj in groupCollection.OrderByDescending(p => p.LastModifiedTimeStamp))
                            {
                                collection.Add(obj);
                            }

                            // ListbasedJob is appended to on the worker thread and is not cleared
                            // in this method, so each call adds one more group per site with
                            // panels.
                            ListbasedJob.Add(collection);
                            tempListofPanelsGroupedJobsite.Insert(0, collection);
                            jobSites.Insert(0, job);
                        }
                    }

                    // Groups are sorted newest first by their LastModifiedTimeStamp, so the
                    // reversed insertion order above does not decide the final order.
                    foreach (var obj in tempListofPanelsGroupedJobsite.OrderByDescending(p => p.LastModifiedTimeStamp))
                    {
                        Pnlgrpcollection.Add(obj);
                    }

                    // BeginInvokeOnMainThread only queues this block, and the worker continues
                    // without waiting. The returned task can therefore finish before the
                    // collections are refilled, and exceptions thrown in this block are not caught
                    // by the catch below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Clearing and re-adding, rather than replacing, keeps the same collection
                        // instances bound to the page. Listofprojectnames receives every site,
                        // while ListofJobsSites receives only sites with panels.
                        Listofprojectnames.Clear();
                        ListofJobsSites.Clear();
                        ListofPanelsForSelectedJobsite.Clear();
                        projectNames.ForEach(Listofprojectnames.Add);
                        jobSites.ForEach(ListofJobsSites.Add);
                        panelsForSelectedJobsite.ForEach(ListofPanelsForSelectedJobsite.Add);
                        ListofPanelsGroupedJobsite = new ObservableCollection<PanelbasedonJobGroupCollection>(Pnlgrpcollection);
                        // The variant decides which model id is matched against the stored key.
                        // For MorleyDXc the Hydra model id is used, otherwise the Pluto model id.
                        if (Application.Current.Properties.Count > 0 && Application.Current.Properties.ContainsKey("PanelVariant"))
                        {
                            PanelVariant panelVariant = (PanelVariant)Application.Current.Properties["PanelVariant"];
                            // The panel id and its connected flag are read from the second entry
                            // of the application properties, by position rather than by name.
                            // Their order in the dictionary therefore decides which entry is used,
                            // and with only one entry no panel state is restored.
                            if (Application.Current.Properties.Keys.Skip(1).FirstOrDefault() != null && (Application.Current.Properties.Keys.Skip(1).FirstOrDefault() != string.Empty))
                            {
                                // Ids are compared as strings, so an id of 42 matches the key
                                // "42". The stored value is cast to bool, and that cast throws if
                                // the value is anything else.
                                if (panelVariant == PanelVariant.MorleyDXc)
                                {
                                    var Panel = ListofPanelsForSelectedJobsite.Where(row => row.PanelHydraModel?.Id.ToString().Equals(Application.Current.Properties.Keys.Skip(1).First()) == true).FirstOrDefault();
                                    if (Panel != null)
                                        Panel.IsPanelConnected = (bool)Application.Current.Properties.Values.Skip(1).First();
                                }
                                else
                                {
                                    var Panel = ListofPanelsForSelectedJobsite.Where(row => row.PanelPlutoModel?.Id.ToString().Equals(Application.Current.Properties.Keys.Skip(1).First()) == true).FirstOrDefault();
                                    if (Panel != null)
                                        Panel.IsPanelConnected = (bool)Application.Current.Properties.Values.Skip(1).First();
                                }
                            }
                        }
                        // The old selection is swapped for the reloaded instance with the same id,
                        // choosing Hydra or Pluto from the old instance's variant. If no panel
                        // matches, MoreInfoPanel becomes null.
                        if (MoreInfoPanel != null)
                        {
                            if (MoreInfoPanel.PanelTypeVariant == PanelVariant.MorleyDXc)
                            {
                                MoreInfoPanel = ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelHydraModel?.Id == MoreInfoPanel.PanelHydraModel.Id);
                            }
                            else
                            {
                                MoreInfoPanel = ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelPlutoModel?.Id == MoreInfoPanel.PanelPlutoModel.Id);
                            }
                        }
                        if (SelectedPanelFromSendReceive != null)
                        {
                            if (SelectedPanelFromSendReceive.PanelTypeVariant == PanelVariant.MorleyDXc)
                            {
                                // The serial number is saved before the swap and copied onto the
                                // reloaded instance, so the value held by the previous selection
                                // survives the reload. If no panel matches, the selection becomes
                                // null and the saved serial is dropped.
                                var selectedPanelFromSendReceiveSerialNumber = SelectedPanelFromSendReceive.PanelHydraModel.SerialNumber;
                                SelectedPanelFromSendReceive = ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelHydraModel?.Id == SelectedPanelFromSendReceive.PanelHydraModel.Id);
                                if (SelectedPanelFromSendReceive != null)
                                    SelectedPanelFromSendReceive.PanelHydraModel.SerialNumber = selectedPanelFromSendReceiveSerialNumber;
                            }
                            else
                            {
                                var selectedPanelFromSendReceiveSerialNumber = SelectedPanelFromSendReceive.PanelPlutoModel.SerialNumber;
                                SelectedPanelFromSendReceive = ListofPanelsForSelectedJobsite.FirstOrDefault(row => row.PanelPlutoModel?.Id == SelectedPanelFromSendReceive.PanelPlutoModel.Id);
                                if (SelectedPanelFromSendReceive != null)
                                    SelectedPanelFromSendReceive.PanelPlutoModel.SerialNumber = selectedPanelFromSendReceiveSerialNumber;
                            }
                        }

                        // An empty combined list shows the empty-state view. Any loaded panel,
                        // Hydra or Pluto, shows the project view.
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
                        // After every load, the search layout is closed and the header is shown.
                        IsSearchLayoutVisible = false;
                        IsHeaderLayoutVisible = true;

                        // A new key object is created on every load, which discards anything typed
                        // before. AddValidations runs only after the replacement, on the new
                        // object.
                        licenseKey = new ValidatableObject<string>();
                        AddValidations();
                    });

                    // Runs on the worker thread right after the main-thread block is queued, using
                    // the flags as they are at that moment. If both flags are true, the sending
                    // text wins.
                    if (SendVisible == true)
                    {
                        FetchingActivityLabel = "Sending Commissioning Profile.\n\nPlease do not close the application, start or accept phone calls or check your mail and messages while data transfer is in progress.";
                    }
                    else if (ReadVisible == true)
                    {
                        FetchingActivityLabel = "Receiving Commissioning Profile.\n\nPlease do not close the application, start or accept phone calls or check your mail and messages while data transfer is in progress.";
                    }
                }
                catch (Exception exception)
                {
                    // Only the stack trace is written to the log, without the exception message,
                    // and the exception is also reported through App Center Crashes. The exception
                    // is then swallowed.
                    DependencyService.Get<ILogger>().Error("HomeViewModel", "LoadDataAsync exception: " + exception.StackTrace);
                    Crashes.TrackError(exception);
                }
            });
        }

        /// <summary>
        /// Copies the Hydra serial number, the panel serial number and the connected flag from obj
        /// onto every list entry whose Hydra model id matches. The PanelHydraModel of each entry
        /// and of obj is read without a null check, so this relies on every entry carrying a Hydra
        /// model.
        /// </summary>
        private void SelectedPanelUpdate(PanelSiteViewModel obj)
        {
            foreach (PanelSiteViewModel panelViewModel in ListofPanelsForSelectedJobsite)
            {
                if (panelViewModel.PanelHydraModel.Id == obj.PanelHydraModel.Id)
                {
                    panelViewModel.PanelHydraModel.SerialNumber = obj.PanelHydraModel.SerialNumber;
                    panelViewModel.PanelSerialNumber = obj.PanelSerialNumber;
                    panelViewModel.IsPanelConnected = obj.IsPanelConnected;
                }
            }
        }

        /// <summary>
        /// An empty collection changes nothing. Otherwise, the project id is taken from the first
        /// panel's Hydra model, and each job with that site id gets the same collection instance
        /// plus its count. For example, 4 panels set NumberOfPanels to 4, replacing the
        /// Hydra-plus-Pluto total computed during loading.
        /// </summary>
        private void ShowListOfCreatedPanels(ObservableCollection<PanelSiteViewModel> obj)
        {
            if (obj.Count > 0)
            {
                foreach (JobSiteViewModel job in ListofJobsSites)
                {
                    if (job.SiteModel.Id == obj[0].PanelHydraModel.ProjectID)
                    {
                        job.ListOfJobSitePanels = obj;
                        job.NumberOfPanels = obj.Count;
                    }
                }
            }
        }
        #endregion
    }
}
