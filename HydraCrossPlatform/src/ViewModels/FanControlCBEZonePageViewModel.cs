/*
 * Loads a panel's zones into a list of zone rows, lets the user set each zone's programmable-zone
 * type (ON, PULSE, DELAYED, COINCIDENCE, COINCIDENCEX3 or OFF), and edits one delay shared by all
 * zones. InitializeAsync needs a FanControlViewModel as its first navigation argument; it reads
 * the zones on a background task and overlays any zone maps already saved on that fan. Zone rows
 * notify the page through Item_PropertyChanged, which keeps IsDelayEditEnabled true only while
 * some zone is DELAYED. Turning it off clears the delay. Saving rebuilds the fan's zone maps,
 * sends "FanControlEdited" through MessagingCenter and navigates back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;

namespace HydraCrossPlatform.ViewModels
{
    public class FanControlCBEZonePageViewModel : ViewModelBase
    {
        /// <summary>
        /// The fan being edited. GetZoneData reads its saved ProgZoneMapModels, so it must be set
        /// before the zones load.
        /// </summary>
        private FanControlViewModel fanControlViewModel;
        /// <summary>
        /// Zones with this zone number are left out of the list, as are zones numbered 0.
        /// </summary>
        private readonly int maxZonePlus = 161;
        /// <summary>
        /// Backing list for ListOfZones. Replace it only through the property setter, which hooks
        /// the change handlers.
        /// </summary>
        ObservableCollection<ZoneDetailsViewModel> listOfZones = new ObservableCollection<ZoneDetailsViewModel>();
        /// <summary>
        /// Text colours for the All-OFF and All-ON buttons: "White" marks the active button and
        /// "#9D9D9D" marks an inactive one.
        /// </summary>
        private string allOffText = "#9D9D9D";
        private string allONText = "White";
        /// <summary>
        /// Delay in whole seconds, shared by every zone. For example, 2 minutes 5 seconds is stored
        /// as 125. Zero means no delay is set.
        /// </summary>
        private int delayTextInt;
        /// <summary>
        /// True while the add/edit delay panel is shown.
        /// </summary>
        private bool isAddDelayModeVisible;
        /// <summary>
        /// Minutes and seconds text typed into the delay panel. AddDelayTimeCommandAsync turns
        /// these into DelayTextInt.
        /// </summary>
        private string delayMinTime = string.Empty;
        private string delaySecTime = string.Empty;
        public bool isDelayEditEnabled;
        /// <summary>
        /// Built lazily by SaveCommand so the same Command instance is returned each time.
        /// </summary>
        private ICommand saveCommand;

        public FanControlCBEZonePageViewModel()
        {
        }

        /// <summary>
        /// Loads the zones behind a loading indicator, then derives the page state from them: the
        /// delay-edit flag, the All-ON/All-OFF colours and the delay restored from the saved maps.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
         
            // If the argument is not a FanControlViewModel, the previous value is kept. The next
            // line then reads PanelId from it.
            if (navigationData1 is FanControlViewModel)
            {
                FanControlViewModel = navigationData1 as FanControlViewModel;
            }
            DialogService.ShowLoading();
            var zones = await GetZoneData(FanControlViewModel.PanelId);
            DialogService.HideLoading();
            // Assigning through the property subscribes Item_PropertyChanged to every zone, so
            // later flag changes update IsDelayEditEnabled.
            ListOfZones = new ObservableCollection<ZoneDetailsViewModel>(zones);
            // This runs before DelayTextInt is restored below. If it came after and cleared the
            // flag, the setter would wipe the delay again.
            IsDelayEditEnabled = ListOfZones.Any(z => z.IsZoneDelaySelectedEnabled);
            // When every zone is OFF, All-OFF is highlighted; when every zone is ON, All-ON is
            // highlighted; a mixed list dims both. An empty list counts as all OFF, because 0 ==
            // 0.
            var selectedOFFAllZones = ListOfZones.Count == ListOfZones.Where(z => z.IsZoneOffSelectedEnabled).Count();
            if (selectedOFFAllZones)
            {
                AllOffText = "White";
                AllONText = "#9D9D9D";
            }
            else if (ListOfZones.Count == ListOfZones.Where(z => z.IsZoneONSelectedEnabled).Count())
            {
                AllOffText = "#9D9D9D";
                AllONText = "White";
            }
            else
            {
                AllOffText = "#9D9D9D";
                AllONText = "#9D9D9D";
            }
   
            // The saved delay is taken from the map entry of the first DELAYED zone. If no zone is
            // DELAYED, DelayTextInt stays 0.
            var delayZone = ListOfZones.FirstOrDefault(z => z.IsZoneDelaySelectedEnabled);
            if (delayZone != null)
            {
                // Falls back to 0 when the fan has no maps or no entry matches the zone's Id.
                DelayTextInt = FanControlViewModel.ProgZoneMapModels?.FirstOrDefault(pz => pz.ZoneID == delayZone.ZoneDetailsPlutoModel.Id)?.ProgZoneDelay ?? 0;
            }
        }
        
        /// <summary>
        /// Setting this also refreshes Title, IsLogicZoneSelected and IsProgrammableZonesSelected,
        /// because each is derived from the fan.
        /// </summary>
        public FanControlViewModel FanControlViewModel
        {
            get => fanControlViewModel;
            set
            {
                fanControlViewModel = value;
                RaisePropertyChanged(() => FanControlViewModel);
                RaisePropertyChanged(() => Title);
                RaisePropertyChanged(() => IsLogicZoneSelected);
                RaisePropertyChanged(() => IsProgrammableZonesSelected);
            }
        }
        /// <summary>
        /// A new collection is accepted only if it is a different instance. Its CollectionChanged
        /// event and each current item's PropertyChanged event are then hooked, so rows added later
        /// are also tracked.
        /// </summary>
        public ObservableCollection<ZoneDetailsViewModel> ListOfZones
        {
            get
            {
                return listOfZones;
            }
            set
            {
                if (listOfZones != value)
                {
                    listOfZones = value;
                    listOfZones.CollectionChanged += Oc_CollectionChanged;
                    foreach (ZoneDetailsViewModel item in listOfZones)
                    {
                        item.PropertyChanged += Item_PropertyChanged;
                    }
                    RaisePropertyChanged(() => ListOfZones);
                }
            }
        }

        /// <summary>
        /// Keeps the PropertyChanged subscriptions in step with the collection: removed rows are
        /// unhooked and added rows are hooked.
        /// </summary>
        void Oc_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ZoneDetailsViewModel item in e.OldItems)
                    item.PropertyChanged -= Item_PropertyChanged;
            }
            if (e.NewItems != null)
            {
                foreach (ZoneDetailsViewModel item in e.NewItems)
                    item.PropertyChanged += Item_PropertyChanged;
            }
        }
        /// <summary>
        /// Any property change on any zone rescans all zones. For example, when the last DELAYED
        /// zone changes type, IsDelayEditEnabled becomes false and its setter clears the delay
        /// fields.
        /// </summary>
        void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsDelayEditEnabled = (ListOfZones.Any(z => z.IsZoneDelaySelectedEnabled));
        }

        /// <summary>
        /// Shows "Fan CBE Zone" alone until a fan is set. After that, the fan number is added in
        /// front, e.g. "Group 3 | Fan CBE Zone".
        /// </summary>
        public string Title
        {
            get
            {
                string fanControlViewModelTitle = "Fan CBE Zone";
                if (fanControlViewModel != null)
                    fanControlViewModelTitle = string.Format("Group {0} | {1}", FanControlViewModel.FanNumber, fanControlViewModelTitle);
                return fanControlViewModelTitle;
            }
        }


        /// <summary>
        /// True when there is no fan, when the fan's Id is null, or when the fan's zone type is
        /// ProgrammableZones.
        /// </summary>
        public bool IsProgrammableZonesSelected
        {
            get
            {
                return FanControlViewModel?.Id == null || FanControlViewModel?.FanCBEZone == FanCBEZone.ProgrammableZones;
            }
        }
        public bool IsLogicZoneSelected
        {
            get
            {
                return FanControlViewModel?.FanCBEZone == FanCBEZone.LogicZone;
            }
        }
        /// <summary>
        /// The fan's current zone type, or the enum's default value when no fan is set. SaveCommand
        /// passes this value to SaveAsync.
        /// </summary>
        public FanCBEZone SelectedZone
        {
            get
            {
                return FanControlViewModel?.FanCBEZone ?? default(FanCBEZone);
            }

        }

        public string AllOffText
        {
            get => allOffText;
            set
            {
                allOffText = value;
                RaisePropertyChanged(() => AllOffText);
            }
        }
        public string AllONText
        {
            get => allONText;
            set
            {
                allONText = value;
                RaisePropertyChanged(() => AllONText);
            }
        }

        /// <summary>
        /// Changing the delay also refreshes every label derived from it, so the Add/Edit wording
        /// and the formatted text stay in step.
        /// </summary>
        public int DelayTextInt
        {
            get
            { return delayTextInt; }
            set
            {
                if (delayTextInt != value)
                {
                    delayTextInt = value;
                    RaisePropertyChanged(() => DelayTextInt);
                    RaisePropertyChanged(() => DelayTextStr);
                    RaisePropertyChanged(() => EditAddDelayText);
                    RaisePropertyChanged(() => AddEditLabelHeader);
                    RaisePropertyChanged(() => SaveAddDelayCommand);
                }

            }
        }
        /// <summary>
        /// This and the next two labels use "Add" wording while the delay is 0 or less and
        /// "Edit"/"Save" wording once a delay exists.
        /// </summary>
        public string AddEditLabelHeader
        {
            get
            {
                if (DelayTextInt <= 0)
                {
                    return "Add Delay";
                }
                return "Edit Delay";

            }
        }
        public string EditAddDelayText
        {
            get
            {
                if (DelayTextInt <= 0)
                {
                    return "ADD DELAY";
                }
                return "EDIT DELAY";

            }
        }
        public string SaveAddDelayCommand
        {
            get
            {
                if (DelayTextInt <= 0)
                {
                    return "ADD";
                }
                return "SAVE";

            }
        }

        /// <summary>
        /// Formats the seconds for display: 45 gives "45 Sec", 120 gives "2 Mins" and 125 gives "2
        /// M  : 5 S". Zero or less gives an empty string.
        /// </summary>
        public string DelayTextStr
        {
            get
            {
                var DelayText = string.Empty;
                if (DelayTextInt > 0 && DelayTextInt < 60)
                {
                    DelayText = DelayTextInt.ToString() + " Sec";
                }
                else if (DelayTextInt >= 60)
                {
                    if (DelayTextInt % 60 == 0)
                    {
                        DelayText = (DelayTextInt / 60).ToString() + " Mins";
                    }
                    else
                    {
                        DelayText = (DelayTextInt / 60).ToString() + " M  : " + (DelayTextInt % 60).ToString() + " S";
                    }
                }

                return DelayText;
            }
        }
        public bool IsAddDelayModeVisible
        {
            get => isAddDelayModeVisible;
            set
            {
                isAddDelayModeVisible = value;
                RaisePropertyChanged(() => IsAddDelayModeVisible);
            }
        }

        /// <summary>
        /// Caps the minutes at 10: any whole number of 10 or more becomes "10" and clears the
        /// seconds. Text that does not parse as a whole number becomes empty.
        /// </summary>
        public string DelayMinTime
        {
            get
            {
                return delayMinTime;
            }
            set
            {
                if (int.TryParse(value, out var val))
                {
                    if (val >= 10)
                    {
                        delayMinTime = "10";
                        DelaySecTime = string.Empty;
                    }
                    else
                    {
                        delayMinTime = value;
                    }
                }
                else
                {
                    delayMinTime = string.Empty;
                }
                RaisePropertyChanged(() => DelayMinTime);
            }
        }

        /// <summary>
        /// Seconds are forced to "00" when the minutes read exactly 10, so the total cannot go past
        /// 10 minutes. Otherwise, any value of 59 or more becomes "59", and text that does not
        /// parse becomes empty.
        /// </summary>
        public string DelaySecTime
        {
            get
            {
                return delaySecTime;
            }
            set
            {
                if (int.TryParse(value, out var val))
                {

                    // Reads the minutes already entered. The result depends on DelayMinTime being
                    // set before DelaySecTime.
                    var isParsedVall = int.TryParse(DelayMinTime, out var valll);
                    if (isParsedVall && valll == 10)
                    {
                        delaySecTime = "00";
                    }
                    else if (val >= 59)
                    {
                        delaySecTime = "59";
                    }
                    else
                    {
                        delaySecTime = value;
                    }

                }
                else
                {
                    delaySecTime = string.Empty;
                }
                RaisePropertyChanged(() => DelaySecTime);

            }
        }

        /// <summary>
        /// When this goes from true to false, the typed minutes and seconds and the stored delay
        /// are all reset, so a stale delay is not saved once no zone is DELAYED.
        /// </summary>
        public bool IsDelayEditEnabled
        {
            get
            {
                return isDelayEditEnabled;
            }
            set
            {
                if (isDelayEditEnabled != value)
                {
                    isDelayEditEnabled = value;
                    if (!isDelayEditEnabled)
                    {
                        DelayMinTime = string.Empty;
                        DelaySecTime = string.Empty;
                        DelayTextInt = 0;
                    }
                    RaisePropertyChanged(() => IsDelayEditEnabled);
                }
            }
        }
        /// <summary>
        /// A new Command is built on every read. The command parameter must be the Button that was
        /// tapped.
        /// </summary>
        public ICommand SelectAllProgTypeCommand => new Xamarin.Forms.Command(SelectAllProgTypeCommandAsync);


        /// <summary>
        /// Uses the tapped button's AutomationId to set every zone to ON ("btnallon") or to OFF
        /// ("btnalloff"). The tapped button's colour is flipped from its current TextColor, and the
        /// other button is dimmed.
        /// </summary>
        private void SelectAllProgTypeCommandAsync(object obj)
        {
            var btnVal = obj as Button;
            switch (btnVal.AutomationId)
            {
                case "btnallon":
                    if (btnVal.TextColor == Color.White)
                    {
                        AllONText = "#9D9D9D";
                    }
                    else
                    {
                        AllONText = "White";
                    }
                    AllOffText = "#9D9D9D";
                    // Every zone is made selected and ON, all other type flags are cleared, and
                    // only the first colour slot (the ON column) is lit.
                    foreach (var item in ListOfZones)
                    {
                        item.IsZoneSelected = true;
                        item.IsZoneONSelectedEnabled = true;
                        item.IsZonePulseSelectedEnabled = false;
                        item.IsZoneDelaySelectedEnabled = false;
                        item.IsZoneCoincSelectedEnabled = false;
                        item.IsZoneCoincx3SelectedEnabled = false;
                        item.IsZoneOffSelectedEnabled = false;
                        item.TextColor01 = "White";
                        item.TextColor02 = "#9D9D9D"; ;
                        item.TextColor03 = "#9D9D9D"; ;
                        item.TextColor04 = "#9D9D9D"; ;
                        item.TextColor05 = "#9D9D9D"; ;
                    }
                    break;
                case "btnalloff":
                    if (btnVal.TextColor == Color.White)
                    {
                        AllOffText = "#9D9D9D";
                    }
                    else
                    {
                        AllOffText = "White";

                    }
                    AllONText = "#9D9D9D";
                    // Every zone is made OFF with all five colour slots dimmed. IsZoneSelected is
                    // left as it was; SaveAsync maps a selected zone with no type flag set to OFF.
                    foreach (var item in ListOfZones)
                    {
                        item.IsZoneONSelectedEnabled = false;
                        item.IsZonePulseSelectedEnabled = false;
                        item.IsZoneDelaySelectedEnabled = false;
                        item.IsZoneCoincSelectedEnabled = false;
                        item.IsZoneCoincx3SelectedEnabled = false;
                        item.IsZoneOffSelectedEnabled = true;
                        item.TextColor01 = "#9D9D9D";
                        item.TextColor02 = "#9D9D9D"; ;
                        item.TextColor03 = "#9D9D9D"; ;
                        item.TextColor04 = "#9D9D9D"; ;
                        item.TextColor05 = "#9D9D9D"; ;

                    }
                    break;
            }

        }

        /// <summary>
        /// Opens the delay panel prefilled from the stored seconds: 125 gives minutes "2" and
        /// seconds "5", and 120 gives "2" and an empty seconds box.
        /// </summary>
        public ICommand EditCommand => new Xamarin.Forms.Command(EditCommandAsync);

        void EditCommandAsync()
        {
            DelayMinTime = DelayTextInt / 60 > 0 ? (DelayTextInt / 60).ToString() : string.Empty;
            DelaySecTime = (DelayTextInt % 60) > 0 ? (DelayTextInt % 60).ToString() : string.Empty;
            IsAddDelayModeVisible = true;
        }
        public ICommand AddDelayTimeCommand => new Xamarin.Forms.Command(async () => await AddDelayTimeCommandAsync());

        /// <summary>
        /// Checks the typed time and, if it is valid, stores it as total seconds and closes the
        /// panel. On an error, it shows an alert, corrects the fields and leaves the panel open.
        /// </summary>
        public async Task AddDelayTimeCommandAsync()
        {
            // A blank box counts as 0, so leaving both boxes empty stores a delay of 0.
            string delayMinTimeVal = string.IsNullOrWhiteSpace(DelayMinTime) ? "0" : DelayMinTime;
            string delaySecTImeVal = string.IsNullOrWhiteSpace(DelaySecTime) ? "0" : DelaySecTime;
            var MinTimeValid = int.TryParse(delayMinTimeVal, out int delayMinTimeInt);
            var SecTimeValid = int.TryParse(delaySecTImeVal, out int secondsInt);
            if (!MinTimeValid || !SecTimeValid)
            {
                await DialogService.ShowAlertAsync("Please enter valid delay time.", "Delay Time Warning", "OK");
                DelayMinTime = string.Empty;
                DelaySecTime = string.Empty;
                return;
            }
            // The limit is 10 minutes: more than 10 minutes, or 10 minutes plus any seconds, is
            // rejected.
            if (delayMinTimeInt > 10)
            {
                await DialogService.ShowAlertAsync("Maximum Delay time can be 10 mins.", "Delay Time Warning", "OK");
                DelayMinTime = "10";
                DelaySecTime = string.Empty;
                return;
            }
            else if (delayMinTimeInt == 10 && secondsInt > 0)
            {
                await DialogService.ShowAlertAsync("Maximum Delay time can be 10 mins.", "Delay Time Warning", "OK");
                DelaySecTime = string.Empty;
                return;
            }
            IsAddDelayModeVisible = false;
            // For example, minutes "2" and seconds "5" become (2 * 60) + 5 = 125 seconds. Exactly
            // 10 minutes becomes 600.
            DelayTextInt = (delayMinTimeInt * 60) + secondsInt;
        }
        /// <summary>
        /// Leaves the page without saving; the zone changes are not sent to the fan.
        /// </summary>
        public ICommand BackCommand => new Xamarin.Forms.Command(async () => await NavigationService.NavigateBackAsync());
        public ICommand CloseDelayViewCommand => new Xamarin.Forms.Command(() => { IsAddDelayModeVisible = false; });

        /// <summary>
        /// The lambda reads FanControlViewModel and SelectedZone when the command runs, not when
        /// the command is built.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new Xamarin.Forms.Command(async () =>
                    await SaveAsync(FanControlViewModel, SelectedZone));
                }
                return saveCommand;
            }
        }
        /// <summary>
        /// Writes the page's choices back into the fan, then notifies subscribers and navigates
        /// back. The message is sent before navigating so listeners get the edited fan.
        /// </summary>
        private async Task SaveAsync(FanControlViewModel fc, FanCBEZone zone)
        {
            fc.FanCBEZone = zone;
            // Only ProgrammableZones keeps zone maps; any other zone type clears them to null.
            if (fc.FanCBEZone == FanCBEZone.ProgrammableZones)
            {
                var progZoneResult = new List<ProgZoneMapModel>();
                // Builds exactly one map entry per listed zone, and every entry carries the same
                // DelayTextInt.
                foreach (var item in ListOfZones)
                {
                    // For a selected zone, the type comes from the first flag that is set, checked
                    // in the order ON, PULSE, DELAYED, COINCIDENCE, COINCIDENCEX3. If none is set,
                    // the type is OFF.
                    if (item.IsZoneSelected)
                    {
                        if (item.IsZoneONSelectedEnabled)
                        {
                            var progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.ON,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }
                        else if (item.IsZonePulseSelectedEnabled)
                        {
                            ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.PULSE,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }
                        else if (item.IsZoneDelaySelectedEnabled)
                        {
                            ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.DELAYED,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }

                        else if (item.IsZoneCoincSelectedEnabled)
                        {
                            ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.COINCIDENCE,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }
                        else if (item.IsZoneCoincx3SelectedEnabled)
                        {
                            ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.COINCIDENCEX3,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }
                        else
                        {
                            ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.OFF,
                                ZoneID = item.ZoneDetailsPlutoModel.Id,
                                ProgZoneDelay = DelayTextInt,
                                ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                            };
                            progZoneResult.Add(progZoneMapModel);
                        }
                    }
                    else
                    {
                        // A zone that is not selected is saved as OFF.
                        ProgZoneMapModel progZoneMapModel = new ProgZoneMapModel()
                        {
                            ProgZonesType = ProgZoneType.OFF,
                            ZoneID = item.ZoneDetailsPlutoModel.Id,
                            ProgZoneDelay = DelayTextInt,
                            ProgZonesNumber = item.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        progZoneResult.Add(progZoneMapModel);
                    }
                }
                // Replaces the fan's previous maps completely; it does not merge with them.
                fc.ProgZoneMapModels = progZoneResult;
            }
            else
            {
                fc.ProgZoneMapModels = null;
            }
            // Subscribers to "FanControlEdited" receive the same fan instance that was edited
            // here.
            MessagingCenter.Send(this, "FanControlEdited", fc);
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Runs on a background task. It reads the panel's zones, builds one row per usable zone
        /// with a device count, defaults every row to ON, overlays the fan's saved types by zone
        /// Id, and sorts the rows by zone number.
        /// </summary>
        private async Task<List<ZoneDetailsViewModel>> GetZoneData(int panelId)
        {
            List<ZoneDetailsViewModel> listOfZonesForPanel = new List<ZoneDetailsViewModel>();
            await Task.Run(() =>
            {
                // The persistence call returns base models. Each one is cast to ZoneModel, and
                // only zones with an Id greater than 0 are kept.
                foreach (var zoneModel in ((List<BaseDataModel>)Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId)).Select(z => z as ZoneModel).Where(a => a.Id > 0))
                {
                    if (zoneModel.ZoneNumber != 0 && zoneModel.ZoneNumber != maxZonePlus)
                    {
                        var zone = new ZoneDetailsViewModel(zoneModel);
                        zone.ZoneDetailsPlutoModel.ZoneNumber = zoneModel.ZoneNumber;
                        zone.ZoneDetailsPlutoModel.ZoneDescription = zoneModel.ZoneDescription;
                        zone.ZoneFullName = DatabaseUtility.FormatZoneDesciption(zoneModel, false);
                        zone.ZoneDetailsPlutoModel.Detectors = zoneModel.Detectors;
                        zone.ZoneDetailsPlutoModel.Modules = zoneModel.Modules;
                        // A missing Detectors or Modules list counts as 0. For example, 2
                        // detectors and 1 module give 3, shown as "3 Devices"; exactly one device
                        // gives "1 Device".
                        var devicecount = (zoneModel.Detectors == null ? 0 : zoneModel.Detectors.Count) + (zoneModel.Modules == null ? 0 : zoneModel.Modules.Count);
                        zone.DeviceCount = devicecount;
                        if (devicecount == 0) zone.DeviceCountText = "0 Devices";
                        else if (devicecount == 1) zone.DeviceCountText = "1 Device";
                        else zone.DeviceCountText = devicecount.ToString() + " Devices";
                        zone.ZoneDetailsPlutoModel.PanelId = zoneModel.PanelId;
                        zone.ZoneDetailsPlutoModel.Id = zoneModel.Id;
                        listOfZonesForPanel.Add(zone);
                    }
                }

                // Every row first gets the ON defaults. Zones with no saved map entry keep them,
                // so a fan with no saved maps shows every zone as ON.
                foreach (var item in listOfZonesForPanel)
                {
                    item.IsZoneSelectedEnabled = true;
                    item.IsZoneSelected = true;
                    item.IsZoneONSelectedEnabled = true;
                    item.IsZoneCoincSelectedEnabled = false;
                    item.IsZoneDelaySelectedEnabled = false;
                    item.IsZonePulseSelectedEnabled = false;
                    item.IsZoneCoincx3SelectedEnabled = false;
                    item.IsZonePulseSelectionAvailable = true;
                    item.TextColor01 = "White";
                    item.TextColor02 = "#9D9D9D";
                    item.TextColor03 = "#9D9D9D";
                    item.TextColor04 = "#9D9D9D";
                    item.TextColor05 = "#9D9D9D";

                    // When the fan has saved maps, the first entry whose ZoneID matches the row's
                    // Id sets its type. The lit colour slot follows the type: 01 for ON, 02 for
                    // PULSE, 03 for DELAYED, 04 for COINCIDENCE and 05 for COINCIDENCEX3.
                    if (fanControlViewModel.ProgZoneMapModels?.Any() == true)
                    {
                        var zone = fanControlViewModel.ProgZoneMapModels.Where(i => i.ZoneID == item.ZoneDetailsPlutoModel.Id)
              .FirstOrDefault();
                        if (zone != null)
                        {
                            item.IsZoneSelected = true;

                            if (zone.ProgZonesType == ProgZoneType.ON)
                            {
                                item.IsZoneONSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = true;
                                item.TextColor01 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (zone.ProgZonesType == ProgZoneType.PULSE)
                            {
                                item.IsZonePulseSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                item.TextColor02 = "White";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (zone.ProgZonesType == ProgZoneType.DELAYED)
                            {
                                item.IsZoneDelaySelectedEnabled = true;
                                item.IsZoneONSelectedEnabled = false;
                                item.IsZoneSelectedEnabled = false;
                                item.TextColor03 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (zone.ProgZonesType == ProgZoneType.COINCIDENCE)
                            {
                                item.IsZoneCoincSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                item.TextColor04 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (zone.ProgZonesType == ProgZoneType.COINCIDENCEX3)
                            {
                                item.IsZoneCoincx3SelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                item.TextColor05 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                            }
                            else if (zone.ProgZonesType == ProgZoneType.OFF)
                            {
                                // An OFF entry lights no colour slot. The row stays selected, and
                                // SaveAsync saves it as OFF again because no type flag other than
                                // OFF is set.
                                item.IsZoneOffSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                item.TextColor05 = "#9D9D9D";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                            }

                        }

                    }
                }
                // Sorting happens inside the task. It reassigns the captured local, which is
                // returned once the task finishes.
                listOfZonesForPanel = listOfZonesForPanel.OrderBy(d => d.ZoneDetailsPlutoModel.ZoneNumber).ToList();
            });
            return listOfZonesForPanel;
        }
        /// <summary>
        /// A bindable wrapper around one FanCBEZone value with a selection flag. Setting Zone also
        /// refreshes Title.
        /// </summary>
        public class FanControlCBEZoneViewModel : Base.ExtendedBindableObject
        {
            private FanCBEZone zone;
            private bool isSelected;
            public FanControlCBEZoneViewModel(FanCBEZone zone)
            {
                Zone = zone;
            }
            public FanCBEZone Zone
            {
                get => zone;
                set
                {
                    zone = value;
                    RaisePropertyChanged(() => Zone);
                    RaisePropertyChanged(() => Title);
                }
            }
            /// <summary>
            /// The title is the zone value's description, read through GetDescription.
            /// </summary>
            public string Title => Zone.GetDescription();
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
