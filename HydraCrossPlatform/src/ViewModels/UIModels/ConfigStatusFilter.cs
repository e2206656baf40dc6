using HydraCrossPlatform.ViewModels.Base;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Filter entry for configuration status; IsZoneLabelFilter marks entries that filter on zone
    /// labels rather than status.
    /// </summary>
    public class ConfigStatusFilter : ExtendedBindableObject,IDeviceFilter
    {
        string filterText = string.Empty;
        bool isFilterChecked;
        bool isZoneLabelFilter;

        #region Properties
        public string FilterText
        {
            get { return filterText; }
            set
            {
                filterText = value;
                RaisePropertyChanged(() => FilterText);
            }
        }
        public bool IsFilterChecked
        {
            get { return isFilterChecked; }
            set
            {
                isFilterChecked = value;
                RaisePropertyChanged(() => IsFilterChecked);
            }
        }
        public bool IsZoneLabelFilter
        {
            get { return isZoneLabelFilter; }
            set
            {
                isZoneLabelFilter = value;
                RaisePropertyChanged(() => IsZoneLabelFilter);
            }
        }

        /// <summary>
        /// The configuration status this filter selects, which is the status it shows.
        /// </summary>
        public string FilterType
        {
            get { return FilterText; }
        }

        /// <summary>
        /// The configured state this filter selects; null when it does not filter on it.
        /// </summary>
        public bool? IsConfiguredDevices { get; set; }

        /// <summary>
        /// The requires-service state this filter selects; null when it does not filter on it.
        /// </summary>
        public bool? IsRequiresService { get; set; }

        #endregion Properties
    }
}
