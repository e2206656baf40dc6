using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Job site view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.JobSiteModel" />
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class JobSiteViewModel : JobSiteModel, INotifyPropertyChanged
    {
        private bool isJobSelected;
        private int numberOfPanels;
        private object selectedConrol;
        public ObservableCollection<PanelSiteViewModel> listOfJobSitePanels;

        /// <summary>
        /// Job site option settings
        /// </summary>
        private GeneralOptionsDataModel jobSiteGeneralSettings = new GeneralOptionsDataModel();
        private SiteModel siteModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobSiteViewModel"/> class.
        /// </summary>
        public JobSiteViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobSiteViewModel"/> class for a stored site.
        /// </summary>
        /// <param name="siteModel">The site.</param>
        public JobSiteViewModel(SiteModel siteModel)
        {
            this.SiteModel = siteModel;
            // The Hydra pages read the project under its job site names; a Hydra panel's ProjectID
            // is its site's id (PanelAccess.UpdateSiteID).
            this.Id = siteModel.Id;
            this.SiteName = siteModel.Label;
            this.ProjectType = siteModel.SiteType;
            this.LastModifiedTimeStamp = siteModel.LastModifiedDate;
        }

        #region Public Fields

        #region INPC Pattern
        /// <summary>
        /// INotifyPropertyChanged Members
        /// </summary>
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is job selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is job selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsJobSelected { get { return this.isJobSelected; } set { this.isJobSelected = value; OnPropertyChanged("IsJobSelected"); } }


        /// <summary>
        /// Gets or sets the number of panels.
        /// </summary>
        /// <value>The number of panels.</value>
        public int NumberOfPanels
        {
            get
            {
                return this.numberOfPanels;
            }
            set
            {

                this.numberOfPanels = value;
                this.OnPropertyChanged("NumberOfPanels");

            }
        }

        /// <summary>
        /// Gets or sets the panel paging that on the selected.
        /// </summary>
        /// <value>The panel paging on selected.</value>
        public object SelectedControl
        {
            get
            {
                return this.selectedConrol;
            }
            set
            {
                this.selectedConrol = value;
                this.OnPropertyChanged("SelectedControl");
            }
        }

        /// <summary>
        /// Gets or sets the list of job site panels.
        /// </summary>
        /// <value>The list of job site panels.</value>
        public ObservableCollection<PanelSiteViewModel> ListOfJobSitePanels
        {
            get
            {
                if (this.listOfJobSitePanels == null)
                {
                    this.listOfJobSitePanels = new ObservableCollection<PanelSiteViewModel>();
                }

                return this.listOfJobSitePanels;
            }

            set
            {
                this.listOfJobSitePanels = value;
                this.OnPropertyChanged("ListOfJobSitePanels");
            }
        }

        /// <summary>
        /// Gets or sets the job site general settings.
        /// </summary>
        /// <value>
        /// The job site general settings.
        /// </value>
        public GeneralOptionsDataModel JobSiteGeneralSettings
        {
            get { return this.jobSiteGeneralSettings; }
            set { this.jobSiteGeneralSettings = value; this.OnPropertyChanged("JobSiteGeneralSettings"); }
        }

        /// <summary>
        /// Gets or sets the next service date.
        /// </summary>
        /// <value>
        /// The next service date.
        /// </value>
        public DateTime NextServiceDate { get { return this.JobSiteGeneralSettings.NextServiceDate; } set { this.JobSiteGeneralSettings.NextServiceDate = value; this.OnPropertyChanged("NextServiceDate"); } }

        /// <summary>
        /// Gets or sets the stored site (project) this entry shows.
        /// </summary>
        public SiteModel SiteModel { get { return this.siteModel; } set { this.siteModel = value; this.OnPropertyChanged("SiteModel"); } }

        #endregion Public Properties
        #endregion Public Fields
    }
}
