using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// Class to represent each zone of selected pattern
    /// </summary>
    public class PatternViewModel : ObservableCollection<ZoneDetailsViewModel>, INotifyPropertyChanged
    {
        public PatternViewModel(string Id,string title,string patternno,int isdelay,bool isexpanded = false)
        {
            // Assigned through the properties, so each raises PropertyChanged before any handler
            // can be attached.
            PatternID = Id;
            // Title is always built from the pattern number: "3" becomes "Pattern 3".
            Title = "Pattern " + patternno;
            PatternNumber = patternno;
            Expanded = isexpanded;
            // The delay is stored as the given int.
            PatternDelay = isdelay;
        }
        #region Public Fields
        /// <summary>
        /// Pattern Id
        /// </summary>
        private string patternID;
        public string PatternID {
            get
            {
                return this.patternID;
            }
            set
            {
                this.patternID = value;
                this.OnPropertyChanged("PatternID");
            }
        }

        /// <summary>
        /// Zone is expanded or not
        /// </summary>
        private bool expanded;
        public bool Expanded
        {
            get { return this.expanded;
            }
            set
            {
                // Raises only on a real change; StateIcon depends on Expanded and has no setter of
                // its own, so it is raised alongside.
                if (this.expanded != value)
                {
                    this.expanded = value;
                    this.OnPropertyChanged("Expanded");
                    this.OnPropertyChanged("StateIcon");
                }
            }
        }

        /// <summary>
        /// Get expander state
        /// </summary>
        public string StateIcon
        {
            // An expanded pattern shows the collapse icon, a collapsed one shows the expand icon.
            get { return this.Expanded ? "Collapse.png" : "Expand.png"; }
        }

        /// <summary>
        /// In Zone list show count of zone device also
        /// </summary>
        public string TitleWithItemCount => $"{this.Title}({this.ZoneCount})";

        /// <summary>
        /// To add delay time
        /// </summary>
        private int patternDelay;
        public int PatternDelay {
            get { return patternDelay; }

            set
            {
                // Raised on every set, even when the value is unchanged, as with every setter
                // except Expanded.
                patternDelay = value;
                OnPropertyChanged("PatternDelay");
            }
        }

        /// <summary>
        /// Set Pattern number
        /// </summary>
        private string patternNumber;
        public string PatternNumber
        {
            get { return patternNumber; }

            set
            {
                patternNumber = value;
                OnPropertyChanged("PatternNumber");
            }
        }

        /// <summary>
        /// Standing title to display the pattern name
        /// </summary>
        private string title;
        public string Title {
            get { return title; }
            set {
                title = value;
                this.OnPropertyChanged("Title");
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
        private GridLength zoneHeight=0;
        /// <summary>
        /// The field starts from 0, converted implicitly to an absolute GridLength of zero.
        /// </summary>
        public GridLength ZoneHeight {
            get
            {
                return zoneHeight;
            }

            set {
               zoneHeight= value;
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
                // Defaults to 50 until a binding or caller sets it.
                this.viewCellHeight = value;
                this.OnPropertyChanged("ViewCellHeight");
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
            // The setters pass names explicitly, overriding CallerMemberName; the null check makes
            // raising with no subscribers a no-op.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
