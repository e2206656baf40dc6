/*
 * Extends SiteModel with UI state for one job site in a list: an image path, a selection flag, a
 * panel count, the panels themselves and the selected control. Setters raise PropertyChanged.
 * Selecting the job also broadcasts a MessagingCenter message so other parts of the app can
 * respond.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
	public class PlutoJobSiteViewModel : SiteModel, INotifyPropertyChanged
	{
		private string imageURL = string.Empty;
        private bool isJobSelected;
        private int numberOfPanels;
        private object selectedConrol;
        private ObservableCollection<PlutoPanelSiteViewModel> listOfJobSitePanels;

        public string ImageURL
        {
            get => imageURL; set
            {
                imageURL = value;
                OnPropertyChanged();
            }
        }

        public bool IsJobSelected {
            get => isJobSelected; set
            {
                isJobSelected = value;
                OnPropertyChanged();
                // The message is sent only when the flag becomes true; clearing it sends nothing.
                // Subscribers must register for "PlutoJobSelected" with PlutoJobSiteViewModel as
                // the sender type to receive it.
                if (value)
                    MessagingCenter.Send(this, "PlutoJobSelected");
            }
        }

        public int NumberOfPanels
        {
            get => numberOfPanels; set
            {
                numberOfPanels = value;
                OnPropertyChanged();
            }
        }

        public object SelectedControl
        {
            get => selectedConrol;
            set
            {
                selectedConrol = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<PlutoPanelSiteViewModel> ListOfJobSitePanels
        {
            get
            {
                // Created lazily so the getter never returns null; creating it this way raises no
                // notification.
                if (listOfJobSitePanels == null)
                    listOfJobSitePanels = new ObservableCollection<PlutoPanelSiteViewModel>();
                return listOfJobSitePanels;
            }
            set
            {
                listOfJobSitePanels = value;
                OnPropertyChanged();
            }
        } 

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

	}
}
