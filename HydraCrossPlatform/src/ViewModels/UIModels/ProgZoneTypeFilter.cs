using HydraCrossPlatform.ViewModels.Base;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Program Zone type Filter List.
    /// </summary>
    public class ProgZoneTypeFilter: ExtendedBindableObject, IDeviceFilter
    {
        #region Private backing fields
        /// <summary>
        /// Default set to empty string.
        /// </summary>
        string filterText = string.Empty;
        /// <summary>
        /// Defaults to false, so a new filter starts unchecked.
        /// </summary>
        bool isFilterChecked;
        #endregion

        /// <summary>
        /// Filter for Zone type text.
        /// </summary>
        /// <value>Filter Text.</value>
        public string FilterText
        {
            // No null guard here: assigning null replaces the empty-string default.
            get => filterText;
            set
            {
                filterText = value;
                // The expression-based RaisePropertyChanged takes the property name from the
                // lambda, so renaming the property keeps the notification correct.
                RaisePropertyChanged(() => FilterText);
            }
        }
        /// <summary>
        /// Filter based on checked status.
        /// </summary>
        /// <value>True if filter to be applied on the UI when clicked.</value>
        public bool IsFilterChecked
        {
            get => isFilterChecked;
            set
            {
                isFilterChecked = value;
                RaisePropertyChanged(() => IsFilterChecked);
            }
        }
    }
}
