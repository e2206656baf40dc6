using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.StringResources;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Panel site view model.
    /// </summary>
    /// <seealso cref="WelnoTec.Model.PanelDetailsModel" />
    public class PanelSiteViewModel : PanelDetailsModel, INotifyPropertyChanged
    {
        #region Public Properties
        #region Private Fields

        private bool isPanelSelected;
        private bool isPanelConnected;
        private object selectedConrol;
        private string jobSiteName;
        private string panelSerialNumber = "-";
        private string level3AccessCode = "0000";
        private string nextServiceDateString;

        private string lastConnectedString = AppResources.notconnected;
        private int noOfDevices;
        private ObservableCollection<LoopDetailsViewModel> listofLoops;
        public ObservableCollection<EventDetailsViewModel>  listOfEventLogs;
        private GeneralOptionsDataModel panelGeneralSettings = new GeneralOptionsDataModel();
        private PanelDetailsModel panelHydraModel;
        private PanelModel panelPlutoModel;
        #endregion


        /// <summary>
        /// Gets or sets a value indicating whether this instance is panel selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is panel selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsPanelSelected
        {
            get
            {
                return this.isPanelSelected;
            }

            set
            {
                this.isPanelSelected = value;
                this.OnPropertyChanged("IsPanelSelected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is panel connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is panel connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsPanelConnected
        {
            get
            {
                return this.isPanelConnected;
            }

            set
            {
                this.isPanelConnected = value;
                this.OnPropertyChanged("IsPanelConnected");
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
        /// Gets or sets the name of the job site.
        /// </summary>
        /// <value>The name of the job site.</value>
        public string JobSiteName
        {
            get
            {
                return this.jobSiteName;
            }

            set
            {
                this.jobSiteName = value;
                this.OnPropertyChanged("JobSiteName");
            }
        }

        // <summary>
        /// Gets or sets the panel serial number.
        /// </summary>
        /// <value>The panel serial number.</value>
        public string PanelSerialNumber
        {
            get
            {
                return this.panelSerialNumber;
            }

            set
            {
                this.panelSerialNumber = value;

                if (string.IsNullOrWhiteSpace(value) || value == "-" || value == null)
                {
                    this.panelSerialNumber = "-";
                    this.LastConnectedString = AppResources.notconnected;
                }
                else
                {
                    this.LastConnected = DateTime.Now;
                    this.LastConnectedString = this.LastConnected.ToString("MM/dd/yyyy");
                }

                this.OnPropertyChanged("PanelSerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the _3 access code.
        /// </summary>
        /// <value>The _3 access code.</value>
        public string Level3AccessCode
        {
            get
            {
                return this.level3AccessCode;
            }

            set
            {
                this.level3AccessCode = value;
                this.OnPropertyChanged("Level3AccessCode");
            }
        }

        /// <summary>
        /// Gets or sets the Next Service Date.
        /// </summary>
        /// <value>The Next Service Date.</value>
        public string NextServiceDateString
        {
            get
            
            {
                return this.nextServiceDateString;
            }

            set
            {
                this.nextServiceDateString = value;
                this.OnPropertyChanged("NextServiceDateString");
            }
        }

        /// <summary>
        /// Gets or sets the last connected date.
        /// </summary>
        /// <value>The last connected date.</value>
        public string LastConnectedString
        {
            get
            {
                return this.lastConnectedString;
            }

            set
            {
                this.lastConnectedString = value;
                this.OnPropertyChanged("LastConnectedString");
            }
        }

        /// <summary>
        /// Gets or sets the no of devices.
        /// </summary>
        /// <value>The no of devices.</value>
        public int NoOfDevices
        {
            get
            {
                return this.noOfDevices;
            }

            set
            {
                this.noOfDevices = value;
                this.OnPropertyChanged("NoOfDevices");
            }
        }

        /// <summary>
        /// Gets or sets the listof loops.
        /// </summary>
        /// <value>The listof loops.</value>
        public ObservableCollection<LoopDetailsViewModel> ListofLoops
        {
            get
            {
                if (this.listofLoops == null)
                {
                    this.listofLoops = new ObservableCollection<LoopDetailsViewModel>();
                }

                return this.listofLoops;
            }

            set
            {
                this.listofLoops = value;
                this.OnPropertyChanged("ListofLoops");
            }
        }

        /// <summary>
        /// Gets or sets the EventLogs of Panel
        /// </summary>
        /// <value>The EventLogs.</value>
        public ObservableCollection<EventDetailsViewModel> ListOfEventLogs
        {
            get
            {
                if (listOfEventLogs == null)
                {
                    listOfEventLogs = new ObservableCollection<EventDetailsViewModel>();
                }
                return listOfEventLogs;
            }
            set
            {
                listOfEventLogs = value;
                this.OnPropertyChanged("ListOfEventLogs");
            }
        }

        /// <summary>
        /// Gets the panel general settings.
        /// </summary>
        /// <value>
        /// The panel general settings.
        /// </value>
        public GeneralOptionsDataModel PanelGeneralSettings { get { return this.panelGeneralSettings; } set { this.panelGeneralSettings = value; this.OnPropertyChanged("PanelGeneralSettings"); } }

        /// <summary>
        /// Gets or sets the stored Hydra panel this entry shows; null for a Pluto panel.
        /// </summary>
        public PanelDetailsModel PanelHydraModel { get { return this.panelHydraModel; } set { this.panelHydraModel = value; this.OnPropertyChanged("PanelHydraModel"); } }

        /// <summary>
        /// Gets or sets the stored Pluto panel this entry shows; null for a Hydra panel.
        /// </summary>
        public PanelModel PanelPlutoModel { get { return this.panelPlutoModel; } set { this.panelPlutoModel = value; this.OnPropertyChanged("PanelPlutoModel"); } }

        /// <summary>
        /// Gets the variant that picks the panel's screens and protocol: the Pluto panel's own
        /// variant, or PanelVariant.MorleyDXc (the Hydra panel) when the entry holds no Pluto panel.
        /// </summary>
        public PanelVariant PanelTypeVariant
        {
            get
            {
                return this.PanelPlutoModel != null ? this.PanelPlutoModel.Variant : PanelVariant.MorleyDXc;
            }
        }
        #endregion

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
    }
}
