/*
 * View model that lists one panel's relay outputs. InitializeAsync records the panel id from the
 * first argument and loads the relays. OnPageAppeared reloads them, so changes saved on the
 * details page show on return. Each load queries the persistence layer by panel id on a worker
 * thread and then publishes the result through Relays.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// The relay card's outputs of a panel, opened from ConfigurableRelayPage with the panel id; a
    /// tapped output opens its details.
    /// </summary>
    public class RelayOutputsPageViewModel : ViewModelBase
    {
        private int PanelId;
        private List<RelayModel> relays;

        public RelayOutputsPageViewModel()
        { }

        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // Any argument that is not an int keeps PanelId at its previous value, which is 0 on a
            // new instance.
            if (navigationData1 is int)
            {
                PanelId = (int)navigationData1;
            }
            await LoadRelaysAsync();
        }

        /// <summary>
        /// Reads the outputs again when the page shows after an output's details were saved.
        /// </summary>
        public override Task OnPageAppeared()
        {
            // Relays stays null until the first load ends. An appearance before then runs no query
            // and leaves loading to InitializeAsync, which avoids a second load while the page is
            // first shown.
            return Relays == null ? Task.FromResult(false) : LoadRelaysAsync();
        }

        #region Property

        public List<RelayModel> Relays
        {
            get => relays;
            set
            {
                relays = value;
                RaisePropertyChanged(() => Relays);
            }
        }
        #endregion

        #region Command

        public ICommand ItemSelectedCommand => new Command<RelayModel>(async relay =>
        {
            // The tapped RelayModel object itself is passed on, so the details page edits the same
            // instance this list holds.
            await NavigationService.NavigateToAsync<RelayOutputDetailsPageViewModel>(relay);
        });

        public ICommand BackCommand => new Command(async () =>
        {
            await NavigationService.NavigateBackAsync();
        });
        #endregion

        #region Action
        private async Task LoadRelaysAsync()
        {
            List<RelayModel> panelRelays = null;
            await Task.Run(() =>
            {
                // A null result, or one that is not a List<RelayModel>, leaves panelRelays null.
                panelRelays = DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), "GetRelaysByPanelId", new object[] { PanelId }) as List<RelayModel>;
            });
            // Set only after the query ends, outside Task.Run. A missing result becomes an empty
            // list, so the page never binds to null once loading has finished.
            Relays = panelRelays ?? new List<RelayModel>();
        }
        #endregion
    }
}
