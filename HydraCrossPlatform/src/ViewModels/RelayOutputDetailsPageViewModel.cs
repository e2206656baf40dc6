/*
 * View model of a page that edits one relay output. InitializeAsync takes the RelayModel from the
 * first navigation argument. BackCommand writes it back through the persistence layer's update
 * operation and then pops the page, so edits bound to Relay are saved on leaving.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// One relay card output, opened from RelayOutputsPage with its RelayModel. As on
    /// ConfigurableRelayPage, Back saves the settings and returns.
    /// </summary>
    public class RelayOutputDetailsPageViewModel : ViewModelBase
    {
        private RelayModel relay;

        public RelayOutputDetailsPageViewModel()
        { }

        public override Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // Any argument that is not a RelayModel leaves Relay null, and Back then returns
            // without saving.
            Relay = navigationData1 as RelayModel;
            return Task.FromResult(true);
        }

        #region Property

        public RelayModel Relay
        {
            get => relay;
            set
            {
                relay = value;
                RaisePropertyChanged(() => Relay);
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// Expression-bodied, so each read of the property builds a new Command.
        /// </summary>
        public ICommand BackCommand => new Command(async () =>
        {
            if (Relay != null)
            {
                // The update runs on a worker thread and is awaited, so navigation waits for the
                // write to finish. If the update throws, the exception surfaces at this await and
                // the page is not popped.
                await Task.Run(() => DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), BaseDataAccess.UPDATE, new object[] { Relay }));
            }
            await NavigationService.NavigateBackAsync();
        });
        #endregion
    }
}
