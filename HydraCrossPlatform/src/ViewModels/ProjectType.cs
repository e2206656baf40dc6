/*
 * Holds a project type's name and image URL as bindable properties; each setter raises a change
 * notification, even when the value is unchanged.
 */
namespace HydraCrossPlatform.ViewModels
{
    public class ProjectType : ViewModelBase
    {
        /// <summary>
        /// Starts as an empty string, so bindings read "" rather than null before any assignment.
        /// </summary>
        private string name = string.Empty;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string imageURL = string.Empty;
        public string ImageURL
        {
            get { return imageURL; }
            set
            {
                imageURL = value;
                RaisePropertyChanged(() => ImageURL);
            }
        }
    }
}
