/*
 * Bindable job site record holding a name, a numeric id and an image URL, each raising change
 * notification when set.
 */
using HydraCrossPlatform.Helpers;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class ProjectName : ViewModelBase
    {
        private string jobSiteName = string.Empty;

        public string JobSiteName { get => jobSiteName; set { jobSiteName = value; RaisePropertyChanged(() => JobSiteName); } }

        /// <summary>
        /// Starts at 0 until assigned, while the name and URL start as empty strings rather than
        /// null.
        /// </summary>
        private int jobSiteId;

        public int JobSiteId { get => jobSiteId; set { jobSiteId = value; RaisePropertyChanged(() => JobSiteId); }  }

        private string imageURL = string.Empty;

        public string ImageURL { get => imageURL; set { imageURL = value; RaisePropertyChanged(() => ImageURL); } }
    }
}
