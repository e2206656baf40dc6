using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Utils;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// CopyProjectSettings view model
    /// </summary>
    class CopyProjectSettingsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field of ProjectList, which holds the list currently shown; it is replaced each
        /// time the filter changes.
        /// </summary>
        private ObservableCollection<JobSiteViewModel> jobSiteList;

        /// <summary>
        /// Full unfiltered list kept from InitializeAsync; FilterProject always filters from this
        /// one, so typing shorter text widens the results again.
        /// </summary>
        private ObservableCollection<JobSiteViewModel> projectList;

        /// <summary>
        /// Set when search opens to whatever ProjectList holds at that moment; nothing in this
        /// class reads it.
        /// </summary>
        private ObservableCollection<JobSiteViewModel> AllJobsSites;

        private bool isSearchLayoutVisible;

        private bool isHeaderLayoutVisible;

        private string filter;

        private bool isContinueEnabled;

        public JobSiteViewModel SelectedJob { get; set; }

        /// <summary>
        /// List of Jobs for CopyProjectSettings.
        /// </summary>
        public ObservableCollection<JobSiteViewModel> ProjectList
        {
            get
            {
                return jobSiteList;
            }

            set
            {
                if (jobSiteList != value)
                {
                    jobSiteList = value;
                    RaisePropertyChanged(() => ProjectList);
                }
            }
        }

        /// <summary>
        /// Holds whether the current search layout is visible on screen  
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
                OnPropertyChanged("IsSearchLayoutVisible");
            }
        }

        /// <summary>
        /// Holds whether the current header layout is visible on screen  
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
        /// Gets or sets search filter.
        /// </summary>
        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                if (filter != value)
                {
                    // The field must be set before FilterProject runs, because that method reads
                    // filter directly.
                    filter = value;
                    RaisePropertyChanged(() => ProjectList);
                    FilterProject();
                }
            }
        }


        public bool IsContinueEnabled
        {
            get
            {
                return isContinueEnabled;
            }
            set
            {
                isContinueEnabled = value;
                RaisePropertyChanged(() => IsContinueEnabled);
            }
        }

        /// <summary>
        /// Command to select an item in JobSiteSearch - Clicked.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
            get
            {
                // A new command object is built on every get.
                return new Command<JobSiteViewModel>(OnSelectItem);
            }
        }

        /// <summary>
        /// Command to copy the selected project - Clicked.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                return new Command(CopyItem);
            }
        }

        /// <summary>
        /// Command to close the page - Clicked.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new Command(CloseCommandAsync);
            }
        }

        /// <summary>
        /// Method to handle click of close command.
        /// Only page to be navigated back in the navigation stack.
        /// </summary>
        private async void CloseCommandAsync()
        {
            await NavigationService.NavigateBackAsync(); 
        }

        /// <summary>
        /// Command to Back button in search jobsite view - Clicked.
        /// </summary>
        public ICommand BackButtonCommand
        {
            get
            {
                return new Command(HideSearchView);
            }
        }

        /// <summary>
        /// Method to Hide Search layout and show Header layout
        /// </summary>
        public void HideSearchView()
        {
            // Clearing the filter first restores the full list before the header comes back.
            Filter = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
        }

        /// <summary>
        /// Command to Search jobsite command - Clicked.
        /// </summary>
        public ICommand SearchJobSiteCommand
        {
            get
            {
                return new Command(SearchJobSiteAsync);
            }
        }

        /// <summary>
        /// Method to handle click of SearchJobSite command.
        /// </summary>
        private void SearchJobSiteAsync()
        {

            try
            {
                IsBusy = false;
                IsHeaderLayoutVisible = false;
                IsSearchLayoutVisible = true;
                // Keeps a reference to the list shown when search opens, not a copy.
                AllJobsSites = ProjectList;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("CopyProjectSettingsPageViewModel",
                    "SearchJobSiteAsync exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to filter the projects by site name or location.
        /// </summary>
        private void FilterProject()
        {
            // Skipped until InitializeAsync has set the list, so setting Filter earlier does
            // nothing.
            if (ProjectList != null)
            {
                // An empty filter restores the full list, which also happens when HideSearchView
                // clears Filter.
                if (string.IsNullOrEmpty(filter))
                    ProjectList = projectList;
                else
                {
                    // Case-insensitive substring match on site name or location. Example: filter
                    // "bay" keeps a site named "Baytown". A null SiteName or SiteLocation throws
                    // here.
                    var jobSitesFilter = projectList.Where(x => x.SiteName.ToLower().Contains(filter.ToLower()) || x.SiteLocation.ToLower().Contains(filter.ToLower()));
                    ProjectList = ObservableCollectionUtil.ToObservableCollection<JobSiteViewModel>(jobSitesFilter);
                }
            }
        }

        /// <summary>
        ///  Method for initilization of Data.
        /// </summary>
        /// <param name="navigationData">navigation Data</param>
        /// <param name="navigationData2">Send the model type</param>
        /// <param name="navigationData3">second parameter of type object</param>
        /// <returns> A Task class</returns>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // navigationData must be an ObservableCollection of JobSiteViewModel; anything else
            // gives null and the loop below throws.
            ProjectList = navigationData as ObservableCollection<JobSiteViewModel>;
            foreach (var sitedetails in ProjectList)
            {
                // Clears any selection left from an earlier visit, since the items are passed in
                // by reference.
                sitedetails.IsJobSelected = false;
            }
            // Keep the full list only after the flags are reset so filtering starts from
            // unselected items.
            projectList = ProjectList;
            IsSearchLayoutVisible = false;
            IsHeaderLayoutVisible = true;
        }

        /// <summary>
        /// Handles Job selection.
        /// </summary>
        private void OnSelectItem(JobSiteViewModel obj)
        {
            //unselecting previous
            foreach (var sitedetails in ProjectList)
            {
                // obj is left out here so its own flag can be toggled below instead of being
                // forced false.
                if (sitedetails != obj)
                {
                    sitedetails.IsJobSelected = false;
                }
            }
            //selecting item
            if (obj != null)
            {
                SelectedJob = obj;
                SelectedJob.IsJobSelected = !SelectedJob.IsJobSelected;
                if (SelectedJob.IsJobSelected)
                {
                    IsContinueEnabled = true;
                }
                else
                {
                    IsContinueEnabled = false;
                }
            }
        }

        /// <summary>
        /// Method to handle click of Copy button.
        /// Sends the selected project and navigates back, or asks to select a project first.
        /// </summary>
        private async void CopyItem()
        {
            try
            {
                // IsContinueEnabled is true only while SelectedJob is selected, so it guards
                // against sending a deselected or null job.
                if (IsContinueEnabled)
                {
                    // The selected job goes out under the "CopiedJob" message before navigating
                    // back, so the previous page gets it.
                    MessagingCenter.Send<JobSiteViewModel>(this.SelectedJob, "CopiedJob");
                    await NavigationService.NavigateBackAsync();
                    
                }
                else
                {
                    await DialogService.ShowAlertAsync("Please select a project to be copied to proceed ahead", "Copy Project", "OK");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("CopyProjectSettingsPageViewModel",
                    "CopyItem exception: " + ex.StackTrace);
            }
        }
    }
}
