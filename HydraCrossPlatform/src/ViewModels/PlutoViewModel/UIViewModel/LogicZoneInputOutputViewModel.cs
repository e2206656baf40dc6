using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Base for every logic zone input and output row. Each setter raises the change event for its
    /// own property.
    /// </summary>
    public abstract class LogicZoneInputOutputViewModel : INotifyPropertyChanged
    {
        int id;
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        bool isChecked;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel.LogicZoneInputOutputViewModel"/> is checked.
        /// </summary>
        /// <value><c>true</c> if is checked; otherwise, <c>false</c>.</value>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }


        #region Property Changed Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
    }
}
