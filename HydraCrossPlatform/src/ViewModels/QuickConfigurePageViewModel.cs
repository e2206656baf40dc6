/*
 * Keeps the data it is navigated with, either one project or a collection of projects, and
 * forwards it to the new-panel page when Continue runs. Cancel just navigates back.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    class QuickConfigurePageViewModel : ViewModelBase
    {
        public override async System.Threading.Tasks.Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // Only one of the two casts can succeed for a given object, so after this at most one
            // of SelectedJobSites and Projects is non-null. Both are null when the data is neither
            // type.
            SelectedJobSites = navigationData as JobSiteViewModel;
            // The new home passes its projects instead of one; the panel's project is then named
            // on the new-panel page.
            Projects = navigationData as ObservableCollection<JobSiteViewModel>;
        }

        public JobSiteViewModel SelectedJobSites { get; private set; }

        public ObservableCollection<JobSiteViewModel> Projects { get; private set; }

        public ICommand ContinueToNextPageCommand
        {
            get
            {
                return new Command(ContinueToNextPageAsync);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(CancelAsync);
            }
        }

        private async void ContinueToNextPageAsync()
        {
            // The cast to object lets ?? join the two types. A single project wins; otherwise the
            // collection is passed, which is null if neither was given.
            await NavigationService.NavigateToAsync(typeof(CreateNewPanelPageViewModel), true, (object)SelectedJobSites ?? Projects, null);
        }

        private async void CancelAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

    }
}
