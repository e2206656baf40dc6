using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Base for output rows. The title and selected description are computed by each subtype.
    /// </summary>
    public abstract class LogicZoneOutputViewModel : LogicZoneInputOutputViewModel
    {
        /// <summary>
        /// Gets or sets the logic zone number.
        /// </summary>
        /// <value>The logic zone number.</value>
        public int? LogicZoneNumber { get; set; }

        /// <summary>
        /// Gets the type of the output.
        /// </summary>
        /// <value>The type of the output.</value>
        public abstract OutputCategoryType OutputType { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public abstract string Title { get; }

        /// <summary>
        /// Gets a description of the selected output.
        /// </summary>
        public abstract string SelectedOutputDescription { get; }

        /// <summary>
        /// Outputs start as available, with an empty message. Availability is set from outside this
        /// class.
        /// </summary>
        private bool available = true;
        public bool Available
        {
            get { return available; }
            set
            {
                available = value;
                OnPropertyChanged(nameof(Available));
            }
        }

        private string availabilityMessage = string.Empty;
        public string AvailabilityMessage
        {
            get { return availabilityMessage; }
            set
            {
                availabilityMessage = value;
                OnPropertyChanged(nameof(AvailabilityMessage));
            }
        }
    }
}
