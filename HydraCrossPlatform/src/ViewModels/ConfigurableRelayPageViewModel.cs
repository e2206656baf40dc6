/*
 * Shows and edits whether one panel has a relay card fitted. InitializeAsync takes the panel id
 * from the first navigation argument and loads the stored flag on a background thread. The
 * commands share that PanelId. OptionSelectedCommand changes only the in-memory flag. BackCommand
 * writes the flag, and if the card is not fitted it clears the data that depends on relay outputs,
 * then navigates back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class ConfigurableRelayPageViewModel : ViewModelBase
    {

        /// <summary>
        /// Set only by InitializeAsync; it stays 0 if no int id was ever passed.
        /// </summary>
        private int PanelId;
        private Boolean isRelayCardFitted;

        public ConfigurableRelayPageViewModel()
        { }

        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // A non-int or null argument leaves PanelId unchanged, yet the flag is still loaded
            // for that id.
            if (navigationData1 is int)
            {
                int panelId = (int)navigationData1;
                PanelId = panelId;
            }

            IsRelayCardFitted = await GetIsRelayCardFitted(PanelId);
        }

        #region Property

        public Boolean IsRelayCardFitted
        {
            get => isRelayCardFitted;
            set
            {
                isRelayCardFitted = value;
                RaisePropertyChanged(() => IsRelayCardFitted);
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// Opens the relay outputs page for the same panel id, passed as its navigation data.
        /// </summary>
        public ICommand OpenOutputsCommand => new Command(async () =>
        {
            await NavigationService.NavigateToAsync<RelayOutputsPageViewModel>(PanelId);
        });

        public ICommand OptionSelectedCommand => new Command<string>(fitted =>
        {
            // Boolean.Parse takes "true" or "false" in any letter case; any other text throws
            // FormatException.
            IsRelayCardFitted = Boolean.Parse(fitted);
        });

        public ICommand BackCommand => new Command(async () =>
        {
            // Saves the current flag every time, whether or not the user changed it.
            await BackAndSaveAsync(PanelId, IsRelayCardFitted);
        });
        #endregion

        #region Action
        private async Task BackAndSaveAsync(int panelId, Boolean isFitted)
        {
            // The save is awaited, so navigation back happens only after the writes finish;
            // any exception inside is raised here.
            await Task.Run(() => {
                DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "UpdateIsRelayCardFitted", new object[] { panelId, isFitted });
                // The panel flag is written first. Then, for an unfitted card, relay-card outputs
                // are removed from logic zones, every relay on the panel is reset, and their
                // programmable zone maps are disabled.
                if (!isFitted)
                {
                    //Logic zone outputs related to the relay card outputs Deleted
                    var outputIds = ((DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", new Object[] { panelId }) as System.Collections.Generic.List<BaseDataModel>))
                    .Select(lz => lz as LogicZoneModel)
                    .SelectMany(lz => lz.Outputs)
                    .Where(o => o.OutputType == OutputCategoryType.RelayIOCardOutput)
                    .Select(o => o.Id).ToArray();
                    // The delete call is skipped when no logic zone holds a relay-card output.
                    if (outputIds.Length > 0)
                    {
                        DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", new Object[] { outputIds });
                    }


                    //Relays updated
                    foreach (RelayModel relay in (DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), "GetRelaysByPanelId", new object[] { panelId }) as System.Collections.Generic.List<RelayModel>))
                    {
                        // Unlinks the relay from its logic zone and clears its silence and
                        // latching options before the relay is written back.
                        relay.LogicZone_No = 0;
                        relay.Silence = false;
                        relay.IsFireTripLatching = false;
                        DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), BaseDataAccess.UPDATE, new object[] { relay });

                        System.Collections.Generic.List<ProgZoneMapModel> progZonelist = DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "GetProgZoneByRelayId", new object[] { relay.Id }) as System.Collections.Generic.List<ProgZoneMapModel>;
                        // The "as" cast yields null when the lookup returns something other than
                        // this list type.
                        if (progZonelist != null && progZonelist.Count > 0)
                        {
                            // Marks every map tied to this relay as DONOTUSE, then stores them all
                            // in one save call.
                            progZonelist.ForEach(pz => pz.ProgZonesType = ProgZoneType.DONOTUSE);
                            DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZonelist });
                        }
                    }
                }
            });
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// The lookup runs on a worker thread and sets retval through the closure. The cast expects
        /// a boxed bool; a null result throws.
        /// </summary>
        private async Task<Boolean> GetIsRelayCardFitted(int panelId)
        {
            var retval = false;
            await Task.Run(() =>
            {
                var currentRecord = DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "GetIsRelayCardFitted", new object[] { panelId });
                retval = (Boolean)currentRecord;
            });
            return retval;
        }
        #endregion
    }

}
