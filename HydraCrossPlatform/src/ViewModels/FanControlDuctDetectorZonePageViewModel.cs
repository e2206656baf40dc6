/*
 * Lets the user choose which zone of a panel serves as the duct detector zone for a fan control
 * group, then hands the choice back to the page that opened it. InitializeAsync takes the group's
 * FanControlViewModel from the navigation data and loads that panel's zones off the calling
 * thread. It then flags the zone that is already assigned. Taps toggle the IsSelected flags on the
 * zone rows, and SelectedZone is derived from those flags. Save copies the chosen zone's fields
 * into the same FanControlViewModel instance, publishes it through MessagingCenter as
 * "FanControlEdited", and navigates back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class FanControlDuctDetectorZonePageViewModel : ViewModelBase
    {
        private FanControlViewModel fanControlViewModel;
        private bool canSave;
        private List<FanControlZoneViewModel> zones = new List<FanControlZoneViewModel>();

        public FanControlDuctDetectorZonePageViewModel()
            : base()
        {
        }

        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // The pattern variable shadows the field; assigning through the property also raises a
            // change notice for Title, which embeds the fan number.
            if (navigationData1 is FanControlViewModel fanControlViewModel)
            {
                FanControlViewModel = fanControlViewModel;
            }
            DialogService.ShowLoading();
            Zones = await GetZonesAsync(FanControlViewModel.PanelId);
            // Marks the currently assigned zone. For example, if DuctDetectorZoneId is 12, only
            // the row with Id 12 is flagged; if it is null, no comparison matches and nothing
            // starts selected.
            Zones.ForEach(z => z.IsSelected = z.Id == FanControlViewModel.DuctDetectorZoneId);
            DialogService.HideLoading();
        }

        public FanControlViewModel FanControlViewModel
        {
            get => fanControlViewModel;
            set
            {
                fanControlViewModel = value;
                RaisePropertyChanged(() => FanControlViewModel);
                RaisePropertyChanged(() => Title);
            }
        }

        public List<FanControlZoneViewModel> Zones
        {
            get => zones;
            set
            {
                zones = value;
                RaisePropertyChanged(() => Zones);
            }
        }

        public bool CanSave
        {
            get => canSave;
            set
            {
                canSave = value;
                RaisePropertyChanged(() => CanSave);
            }
        }

        public FanControlZoneViewModel SelectedZone
        {
            get
            {
                // Returns null when no row is flagged, and SaveAsync turns that into clearing the
                // assignment.
                return Zones.FirstOrDefault(z => z.IsSelected);
            }
        }

        public string Title
        {
            get
            {
                var basicTitle = "Duct Detector Zone";

                if (fanControlViewModel != null)
                {
                    // For example, FanNumber 3 gives "Group 3 | Duct Detector Zone".
                    basicTitle = $"Group {FanControlViewModel.FanNumber} | {basicTitle}";
                }

                return basicTitle;
            }
        }

        public ICommand BackCommand
        {
            get => new Command(async () =>
            {
                await NavigationService.NavigateBackAsync();
            });
        }

        public ICommand ItemSelectedCommand
        {
            get => new Command<FanControlZoneViewModel>((obj) =>
            {
                OnItemSelected(obj);
            });
        }

        private void OnItemSelected(FanControlZoneViewModel obj)
        {
            // Tapping an unselected row clears every flag first, so it becomes the only selected
            // row; tapping the selected row only turns it off.
            if (!obj.IsSelected)
            {
                Zones.ForEach(f => f.IsSelected = false);
            }

            obj.IsSelected = !obj.IsSelected;
            // Set on every tap, including a deselect, since saving with nothing selected is a
            // valid edit.
            CanSave = true;
            // SelectedZone is computed from the flags, so the view has to be told explicitly that
            // it changed.
            RaisePropertyChanged(() => SelectedZone);
        }

        public ICommand SaveCommand
        {
            get => new Command(async () =>
            {
                await SaveAsync(FanControlViewModel, SelectedZone);
            });
        }

        private async Task SaveAsync(FanControlViewModel fc, FanControlZoneViewModel zone)
        {
            // With a null zone, all three fields are set to null, which removes the duct detector
            // zone from the group.
            fc.DuctDetectorZoneId = zone?.Id;
            fc.DuctDetectorZoneNumber = zone?.Number;
            fc.DuctDetectorZoneDescription = zone?.Description;
            
            // The payload is the instance received at initialization and edited in place, so the
            // receiver gets the updated values.
            MessagingCenter.Send(this, "FanControlEdited", fc);
            await NavigationService.NavigateBackAsync();
        }

        private async Task<List<FanControlZoneViewModel>> GetZonesAsync(int panelId)
        {
            var zones = new List<FanControlZoneViewModel>();

            // The data access call runs on a worker thread while the loading indicator is shown.
            await Task.Run(() =>
            {
                var result = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>;

                // Items that are not ZoneModel are skipped, so the list holds only zones.
                foreach (var item in result)
                {
                    if (item is ZoneModel itemModel)
                    {
                        var zone = new FanControlZoneViewModel(itemModel);
                        zones.Add(zone);
                    }
                }
            });

            return zones;
        }

        /// <summary>
        /// Row model for one zone in the list, carrying the selection flag the page reads and
        /// writes.
        /// </summary>
        public class FanControlZoneViewModel : ExtendedBindableObject
        {
            private int id;
            private int number;
            private string description;

            private bool isSelected;

            public FanControlZoneViewModel() { }

            public FanControlZoneViewModel(ZoneModel zone)
            {
                Id = zone.Id;
                Number = zone.ZoneNumber;
                Description = zone.ZoneDescription;
            }

            public int Id
            {
                get => id;
                set
                {
                    id = value;
                    RaisePropertyChanged(() => Id);
                }
            }

            public int Number
            {
                get => number;
                set
                {
                    number = value;
                    OnPropertyChanged(nameof(Number));
                    // Title and IsDescriptionVisible are derived from Number, so they are
                    // re-announced with it.
                    OnPropertyChanged(nameof(Title));
                    OnPropertyChanged(nameof(IsDescriptionVisible));
                }
            }

            public string Title
            {
                get => $"Zone {Number}";
            }

            public string Description
            {
                get => description;
                set
                {
                    description = value;
                    OnPropertyChanged(nameof(Description));
                    OnPropertyChanged(nameof(IsDescriptionVisible));
                }
            }

            public bool IsDescriptionVisible
            {
                // Hides a redundant description. For example, Number 5 with Description "Zone 5"
                // gives false; a null description never equals the title, so it gives true.
                get => !Title.Equals(Description);
            }

            public bool IsSelected
            {
                get => isSelected;
                set
                {
                    isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
