/*
 * Carries the search filter's text and checked state for binding as an IDeviceFilter. Each
 * property setter notifies bound views through ExtendedBindableObject.
 */
using HydraCrossPlatform.ViewModels.Base;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    public class SearchFilter : ExtendedBindableObject, IDeviceFilter
    {
        string filterText = string.Empty;
        bool isFilterChecked;
        #region Properties
        public string FilterText {
            get { return filterText; }
            set {
                filterText = value;
                RaisePropertyChanged(() => FilterText);
            }
        }
        public bool IsFilterChecked {
            get { return isFilterChecked; }
            set {
                isFilterChecked = value;
                RaisePropertyChanged(() => IsFilterChecked);
            }
        }

        #endregion Properties
    }
}
