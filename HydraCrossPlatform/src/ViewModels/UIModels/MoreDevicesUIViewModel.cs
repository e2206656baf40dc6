using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Expandable group of devices
    /// </summary>
    public class MoreDevicesUIViewModel : ObservableCollection<DeviceDetailsViewModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="title"></param>
        /// <param name="subTitle"></param>
        /// <param name="shortname"></param>
        /// <param name="isexpanded"></param>
        public MoreDevicesUIViewModel(object obj,string title,string subTitle,string shortname,bool isexpanded=false)
        {
            // Assigned through the properties, so each raises PropertyChanged; no handler can be
            // attached yet during construction.
            Miscobj = obj;
            Title = title;
            SubTitle = subTitle;
            ShortName = shortname;
            // Expanded starts false, so passing false raises nothing, while true raises both
            // Expanded and StateIcon.
            Expanded = isexpanded;
        }
        #region Public Fields
        private bool expanded;

        /// <summary>
        /// Zone is expanded or not
        /// </summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                // Notifies only on a real change; StateIcon is derived from Expanded and has no
                // setter, so it must be raised here too.
                if (expanded != value)
                {
                    expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }

        /// <summary>
        /// Get expander state
        /// </summary>
        public string StateIcon
        {
            // Image names for the expander: an expanded group shows the collapse icon.
            get { return Expanded ? "Collapse.png" : "Expand.png"; }
        }

        /// <summary>
        /// In Zone list show count of zone device also
        /// </summary>
        public string TitleWithItemCount => $"{Title}({ZoneCount})";

        /// <summary>
        /// Shorter name to be displayed on the title bar
        /// </summary>
        private string shortName;
        /// <summary>
        /// Unlike Expanded, this and the other setters raise PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public string ShortName {
            get { return shortName; }
            set {
                shortName = value;
                OnPropertyChanged("ShortName");
            } }

        /// <summary>
        /// Object  for easy reference
        /// </summary>
        private object miscobj;
        /// <summary>
        /// Held untyped; nothing in this class reads it.
        /// </summary>
        public object Miscobj {
            get { return miscobj;     }
            set
            {
                miscobj = value;
                OnPropertyChanged("Miscobj"); } }

        /// <summary>
        /// SubTitle to be displayed with Title
        /// </summary>
        private string subTitle;
        public string SubTitle
       {
            get { return subTitle; }
            set
            {
                subTitle = value;
                OnPropertyChanged("SubTitle");
            }
        }

        /// <summary>
        /// Title to be displayed on the bar
        /// </summary>
        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Total Zones added for the current pattern
        /// </summary>
        public int ZoneCount { get; set; }

        /// <summary>
        /// For controlling the height of the tile (When you are
        /// expanding the title bar)
        /// </summary>
        private GridLength zoneHeight = 0d;
        /// <summary>
        /// The initial 0d converts implicitly to an absolute GridLength of zero.
        /// </summary>
        public GridLength ZoneHeight
        {
            get
            {
                return zoneHeight;
            }

            set
            {
                zoneHeight = value;
                OnPropertyChanged("ZoneHeight");
            }
        }

        /// <summary>
        /// View cell height
        /// </summary>
        private double viewCellHeight = 50;

        /// <summary>
        /// Gets or sets the view cell height.
        /// </summary>
        /// <value>The view cell height.</value>
        public double ViewCellHeight
        {
            get
            {
                return this.viewCellHeight;
            }

            set
            {
                // The default of 50 holds until a binding or caller sets a value.
                this.viewCellHeight = value;
                this.OnPropertyChanged("ViewCellHeight");
            }
        }


        private bool isGroupSelected;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is group selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is group selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsGroupSelected
        {
            get { return this.isGroupSelected; }
            set
            {
                // Defaults to false and is raised on every set.
                this.isGroupSelected = value;
                this.OnPropertyChanged("IsGroupSelected");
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
            // The explicit names passed by the setters take precedence over CallerMemberName; the
            // null check makes raising with no subscribers a no-op.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
