using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Panelbased on job collection.
    /// This is used to create a list type of Panel differentiation based on the job site.
    /// This will be used by Job details to fetch the data from the Panel object.
    /// </summary>

    public class PanelbasedonJobGroupCollection : ObservableCollection<PanelSiteViewModel>, INotifyPropertyChanged
    {
        #region private backing fields
        /// <summary>
        /// One group of panels for a single job site, used as a grouped list section with its own
        /// header properties.
        /// </summary>
        private string jobTitle;
        private int panelCount;
        /// <summary>
        /// This default is always overwritten by the constructor argument, which is the only
        /// constructor shown.
        /// </summary>
        private DateTime lastModifiedTimeStamp = DateTime.Now;
        private string jobWithPanelCount = string.Empty;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HydraCrossPlatform.ViewModels.UIModels.PanelbasedonJobGroupCollection"/> class.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="pnlcnt">Panel count.</param>
        /// <param name="lastmodified">Last modified time stamp.</param>
        public PanelbasedonJobGroupCollection(string title, int pnlcnt, DateTime lastmodified)
        {
            JobTitle = title;
            PanelCount = pnlcnt;
            LastModifiedTimeStamp = lastmodified;
            // Built once from the count and title at construction. For 3 and "Site A" it gives "3
            // Panel in Site A". Later changes to PanelCount or JobTitle do not rebuild it.
            JobWithPanelCount = string.Format("{0} Panel in {1}",PanelCount, JobTitle);

        }

        /// <summary>
        /// Gets or sets the short name based on the JobTitle or Job Name.
        /// </summary>
        /// <value>The short name.</value>
        public string JobTitle
        {
            get { return jobTitle; }

            set
            {
                jobTitle = value;
                OnPropertyChanged(nameof(JobTitle));
            }
        }

        /// <summary>
        /// Gets or sets the panel count.
        /// </summary>
        /// <value>The panel count.</value>
		public int PanelCount
		{
			get { return panelCount; }

            set
            {
                panelCount = value;
                OnPropertyChanged(nameof(PanelCount));
            }
		}

        public DateTime LastModifiedTimeStamp
        {
            get { return lastModifiedTimeStamp; }
            set
            {
                // Notifies only on a real change, unlike JobTitle and PanelCount, which notify on
                // every set.
                if (lastModifiedTimeStamp != value)
                {
					lastModifiedTimeStamp = value;
					OnPropertyChanged(nameof(LastModifiedTimeStamp));
				}

			}
		}

        /// <summary>
        /// Gets or sets number of panel in JOB.
        /// </summary>
        /// <value>The number of panels with the job title.</value>
        public string JobWithPanelCount
        {
            get => jobWithPanelCount;
            set
            {
                if (jobWithPanelCount != value)
                {
                    jobWithPanelCount = value;
                    OnPropertyChanged(nameof(JobWithPanelCount));
                }
            }
        }

        /// <summary>
        /// Property changed event handler.
        /// </summary>
        /// <value>The property changed.</value>
        protected override event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called on property changed.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
