/*
 * Lets the user pick one loop and one module address to serve as a fan group's start, stop, fault
 * or status point. InitializeAsync reads the fan list, group number and point type from navigation
 * data, then loads the panel's loops and each loop's candidate addresses on background tasks. Each
 * address is marked disabled when another point already uses it, and the address currently stored
 * for this point is preselected. Changing SelectedLoopIndex refreshes the address list and the
 * error state. Tapping an address keeps at most one selected and enables saving, and SaveAsync
 * writes the choice back into the fan, broadcasts "FanControlEdited" and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class FanControlPointSetupPageViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Maps loop Id to that loop's address rows, and InitializeAsync replaces it whole through
        /// the AddressesPerLoop setter.
        /// </summary>
        private Dictionary<int, List<FanControlPointAddressViewModel>> addressesPerLoop = new();
        private FanControlPointType pointType;
        private int fanNumber;
        /// <summary>
        /// -1 means no loop is selected, and SelectedLoopId, SelectedLoopNumber and
        /// AvailableAddresses then return null.
        /// </summary>
        private int selectedLoopIndex = -1;
        List<LoopModel> loops = new();
        private List<FanControlViewModel> fanControlViewModels;
        private bool canSave;
        private ICommand saveCommand;

        #endregion

        #region Constructors

        public FanControlPointSetupPageViewModel()
        {
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Order matters here: FanControlViewModel is looked up from FanControlViewModels and
        /// FanNumber, so both must be set before PanelId and the stored loop ids are read, and
        /// Loops must be loaded before FindIndex and GetAddresses use it.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            DialogService.ShowLoading();

            if (navigationData1 is List<FanControlViewModel> viewModels)
            {
                FanControlViewModels = viewModels;
            }

            if (navigationData2 is int groupId)
            {
                FanNumber = groupId;
            }

            if (navigationData3 is FanControlPointType fanControlPointType)
            {
                PointType = fanControlPointType;
            }

            Loops = await GetLoops(FanControlViewModel.PanelId);

            // Preselects the loop that currently holds this point, and FindIndex yields -1 when no
            // loop Id matches, for example when the stored loop id is null.
            switch (PointType)
            {
                case FanControlPointType.Start:
                    SelectedLoopIndex = Loops.FindIndex(l => l.Id == FanControlViewModel.FanONLoopId);
                    break;
                case FanControlPointType.Stop:
                    SelectedLoopIndex = Loops.FindIndex(l => l.Id == FanControlViewModel.FanOFFLoopId);
                    break;
                case FanControlPointType.Fault:
                    SelectedLoopIndex = Loops.FindIndex(l => l.Id == FanControlViewModel.FanFaultLoopId);
                    break;
                case FanControlPointType.Status:
                    SelectedLoopIndex = Loops.FindIndex(l => l.Id == FanControlViewModel.FanFBLoopId);
                    break;
            }

            // If the index is still -1, the AddressesPerLoop setter moves it to 0 whenever the
            // dictionary has keys.
            AddressesPerLoop = await GetAddresses(FanControlViewModels, FanControlViewModel, Loops, PointType);

            // Falls back to the first loop so that a point with no stored loop still shows an
            // address list.
            if (SelectedLoopIndex < 0 && Loops.Count > 0)
                SelectedLoopIndex = 0;

            DialogService.HideLoading();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Title and ErrorText are both derived from the point type, so they are raised here too.
        /// </summary>
        public FanControlPointType PointType
        {
            get => pointType;
            set
            {
                pointType = value;
                RaisePropertyChanged(() => PointType);
                RaisePropertyChanged(() => Title);
                RaisePropertyChanged(() => ErrorText);
            }
        }

        /// <summary>
        /// FanControlViewModel and Title are derived from FanNumber, so bindings to them must be
        /// refreshed.
        /// </summary>
        public int FanNumber
        {
            get => fanNumber;
            set
            {
                fanNumber = value;
                RaisePropertyChanged(() => FanNumber);
                RaisePropertyChanged(() => FanControlViewModel);
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Recomputed on every read, this is null when the list is null or no fan has this
        /// FanNumber, and otherwise it is the first match.
        /// </summary>
        public FanControlViewModel FanControlViewModel =>
            FanControlViewModels?.FirstOrDefault(fc => fc.FanNumber == FanNumber);

        public List<FanControlViewModel> FanControlViewModels
        {
            get => fanControlViewModels;
            set
            {
                fanControlViewModels = value;
                RaisePropertyChanged(() => FanControlViewModels);
            }
        }

        public Dictionary<int, List<FanControlPointAddressViewModel>> AddressesPerLoop
        {
            get => addressesPerLoop;
            set
            {
                addressesPerLoop = value;
                RaisePropertyChanged(() => AddressesPerLoop);
                RaisePropertyChanged(() => AvailableAddresses);
                RaisePropertyChanged(() => AddressesVisible);
                RaisePropertyChanged(() => ErrorVisible);

                // Selects the first loop only when nothing is selected yet, so an existing
                // selection survives a reload of the dictionary.
                if (SelectedLoopIndex < 0)
                    SelectedLoopIndex = AddressesPerLoop.Keys.Count() > 0 ? 0 : -1;
            }
        }

        public List<LoopModel> Loops
        {
            get => loops;
            set
            {
                loops = value;
                RaisePropertyChanged(() => Loops);
                RaisePropertyChanged(() => LoopNumbers);
                RaisePropertyChanged(() => ErrorVisible);
            }
        }

        /// <summary>
        /// Loop number 2 becomes "Loop 2", and the order follows Loops, so a picker index maps
        /// directly to SelectedLoopIndex.
        /// </summary>
        public IList<string> LoopNumbers => Loops.Select(l => $"Loop {l.LoopNumber}").ToList();

        /// <summary>
        /// Each property raised below reads selectedLoopIndex, so all of them must be refreshed
        /// when it changes.
        /// </summary>
        public int SelectedLoopIndex
        {
            get => selectedLoopIndex;
            set
            {
                selectedLoopIndex = value;
                RaisePropertyChanged(() => SelectedLoopIndex);
                RaisePropertyChanged(() => SelectedLoopId);
                RaisePropertyChanged(() => SelectedLoopNumber);
                RaisePropertyChanged(() => AvailableAddresses);
                RaisePropertyChanged(() => AddressesVisible);
                RaisePropertyChanged(() => ErrorVisible);
            }
        }

        /// <summary>
        /// The bounds check turns -1 or an out-of-range index into null, which SaveAsync stores as
        /// a cleared loop.
        /// </summary>
        public int? SelectedLoopId => selectedLoopIndex >= 0 && selectedLoopIndex < Loops.Count() ? Loops[selectedLoopIndex].Id : null;

        public int? SelectedLoopNumber => selectedLoopIndex >= 0 && selectedLoopIndex < Loops.Count() ? Loops[selectedLoopIndex].LoopNumber : null;

        /// <summary>
        /// Null when no valid loop is selected or the loop Id has no entry in the dictionary. An
        /// empty list means the loop has an entry but no matching modules.
        /// </summary>
        public List<FanControlPointAddressViewModel> AvailableAddresses =>
            SelectedLoopIndex >= 0 && Loops.Count > SelectedLoopIndex && AddressesPerLoop.TryGetValue(loops[SelectedLoopIndex].Id,
            out var availableAddresses) ?
                availableAddresses : null;

        /// <summary>
        /// Null when no row is selected, and SaveAsync then stores the address as null.
        /// </summary>
        public int? SelectedAddress => AvailableAddresses?.FirstOrDefault(a => a.IsSelected)?.Address;

        /// <summary>
        /// With a null list, the lifted comparison null &gt; 0 is false, so the list is hidden.
        /// </summary>
        public bool AddressesVisible => AvailableAddresses?.Count > 0;

        /// <summary>
        /// The wording follows the module filters in GetAddresses: Start and Stop use CTRL (relay)
        /// modules, while Status and Fault use MON modules.
        /// </summary>
        public string ErrorText
        {
            get
            {
                string text = string.Empty;

                if (PointType == FanControlPointType.Start || PointType == FanControlPointType.Stop)
                {
                    text = "No Relay Modules available in the selected loop";
                }
                else if (PointType == FanControlPointType.Status || PointType == FanControlPointType.Fault)
                {
                    text = "No MON Modules available in the selected loop";
                }

                return text;
            }
        }

        /// <summary>
        /// True when a loop is selected but its address list is null or empty.
        /// </summary>
        public bool ErrorVisible => SelectedLoopIndex >= 0 && !(AvailableAddresses?.Any() ?? false);

        /// <summary>
        /// Stays empty until the fan's view model is found. For example, FanNumber 3 with a Stop
        /// point gives "Group 3 | Stop Point".
        /// </summary>
        public string Title
        {
            get
            {
                string title = string.Empty;
                if (FanControlViewModel == null)
                    return title;

                switch (PointType)
                {
                    case FanControlPointType.Start:
                        title = $"Group {this.FanNumber} | Start Point";
                        break;
                    case FanControlPointType.Stop:
                        title = $"Group {this.FanNumber} | Stop Point";
                        break;
                    case FanControlPointType.Status:
                        title = $"Group {this.FanNumber} | Status Point";
                        break;
                    case FanControlPointType.Fault:
                        title = $"Group {this.FanNumber} | Fault Point";
                        break;
                }

                return title;
            }
        }

        /// <summary>
        /// Only AddressSelectedCommand sets this, and it is never set back to false.
        /// </summary>
        public bool CanSave
        {
            get => this.canSave;
            set
            {
                this.canSave = value;
                RaisePropertyChanged(() => CanSave);
            }
        }

        #region Commands

        /// <summary>
        /// A new Command instance is created on each read.
        /// </summary>
        public ICommand BackCommand => new Command(async () => await this.NavigationService.NavigateBackAsync());

        /// <summary>
        /// Cached so that bindings keep one instance, and the fan and point type are read when the
        /// command executes, not when it is created.
        /// </summary>
        public ICommand SaveCommand => saveCommand ??= new Command(async () => await this.SaveAsync(this.FanControlViewModel, this.PointType));

        /// <summary>
        /// Disabled rows are ignored. Tapping an unselected row clears every other row first, then
        /// selects it. Tapping the selected row toggles it off, so at most one row is selected and
        /// clearing the point is possible.
        /// </summary>
        public ICommand AddressSelectedCommand => new Command<FanControlPointAddressViewModel>((arg) =>
        {
            if (arg.IsEnabled)
            {
                if (!arg.IsSelected)
                {
                    AvailableAddresses.ForEach(a => a.IsSelected = false);
                }

                arg.IsSelected = !arg.IsSelected;
                this.CanSave = true;
            }
        });

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes only the three fields that belong to the given point type, and null values clear
        /// that point. The message is sent before navigating back.
        /// </summary>
        private async Task SaveAsync(FanControlViewModel fc, FanControlPointType pointType)
        {
            switch (pointType)
            {
                case FanControlPointType.Start:
                    fc.FanONLoopId = SelectedLoopId;
                    fc.FanONLoopNumber = SelectedLoopNumber;
                    fc.FanONAddress = SelectedAddress;
                    break;
                case FanControlPointType.Stop:
                    fc.FanOFFLoopId = SelectedLoopId;
                    fc.FanOFFLoopNumber = SelectedLoopNumber;
                    fc.FanOFFAddress = SelectedAddress;
                    break;
                case FanControlPointType.Fault:
                    fc.FanFaultLoopId = SelectedLoopId;
                    fc.FanFaultLoopNumber = SelectedLoopNumber;
                    fc.FanFaultAddress = SelectedAddress;
                    break;
                case FanControlPointType.Status:
                    fc.FanFBLoopId = SelectedLoopId;
                    fc.FanFBLoopNumber = SelectedLoopNumber;
                    fc.FanFBAddress = SelectedAddress;
                    break;
            }

            // The sender is this view model and the payload is the edited fan, so subscribers must
            // listen for the same message name.
            MessagingCenter.Send(this, "FanControlEdited", fc);
            await this.NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// The data-access call runs on the thread pool. Its result is cast to
        /// List&lt;BaseDataModel&gt;, and each item is converted with as, so any item that is not a
        /// LoopModel becomes null.
        /// </summary>
        private async Task<List<LoopModel>> GetLoops(int panelId)
        {
            List<LoopModel> loops = new();
            await Task.Run(() =>
            {
                var baseLoops = (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId",
                     new object[] { panelId });
                loops = baseLoops.Select(l => l as LoopModel).ToList();
            });
            return loops;
        }

        /// <summary>
        /// Produces one entry per loop keyed by loop Id, even when it is empty. The modules are
        /// filtered by point type, and each parsable address is checked against every fan's stored
        /// points on the same loop.
        /// </summary>
        private async Task<Dictionary<int, List<FanControlPointAddressViewModel>>> GetAddresses(List<FanControlViewModel> fanControls, FanControlViewModel fanControl, IEnumerable<LoopModel> loops, FanControlPointType pointType)
        {
            Dictionary<int, List<FanControlPointAddressViewModel>> addresses = new();
            await Task.Run(() =>
            {
                foreach (var loop in loops)
                {
                    var baseModules = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId",
                        new object[] { loop.Id });

                    List<FanControlPointAddressViewModel> addressViewModels = new();

                    List<ModulesModel> modules = new();
                    if (pointType == FanControlPointType.Start || pointType == FanControlPointType.Stop)
                    {
                        // Start and Stop points take CTRL modules that are not sounders.
                        modules = baseModules.Where(m => m.DeviceTypeId == DeviceType.CTRL && !m.IsSounder).ToList();
                    }
                    else if (pointType == FanControlPointType.Fault || pointType == FanControlPointType.Status)
                    {
                        modules = baseModules.Where(m => m.DeviceTypeId == DeviceType.MON).ToList();
                    }

                    foreach (var id in modules.Select(m => m.DeviceAddress))
                    {
                        // DeviceAddress is a string, so entries that don't parse as integers get
                        // no row.
                        if (int.TryParse(id, out var address))
                        {
                            FanControlPointAddressViewModel addressVM = new() { Address = address };

                            switch (pointType)
                            {
                                // Among fans whose function is not None, a start address is
                                // blocked if another fan already uses it as a start point on this
                                // loop, or if any fan, including this one, uses it as a stop
                                // point. For example, if fan 2 stops at address 5 on loop 7,
                                // address 5 on loop 7 is disabled for fan 2's start.
                                case FanControlPointType.Start:
                                    addressVM.IsEnabled = !fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                        ((fc.FanNumber != fanControl.FanNumber && fc.FanONAddress == addressVM.Address && fc.FanONLoopId == loop.Id) ||
                                          (fc.FanOFFAddress == addressVM.Address && fc.FanOFFLoopId == loop.Id))); ;
                                    // The stored start address is preselected only when it is
                                    // still enabled.
                                    addressVM.IsSelected = addressVM.IsEnabled && fanControl.FanONAddress == addressVM.Address &&
                                        fanControl.FanONLoopId == loop.Id;
                                    break;
                                // Mirrors Start: the address is blocked by any fan's start address
                                // on this loop or by another fan's stop address.
                                case FanControlPointType.Stop:
                                    addressVM.IsEnabled = !fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                    (fc.FanONAddress == addressVM.Address && fc.FanONLoopId == loop.Id ||
                                    (fc.FanNumber != fanControl.FanNumber && fc.FanOFFAddress == addressVM.Address && fc.FanOFFLoopId == loop.Id)));
                                    addressVM.IsSelected = addressVM.IsEnabled && fanControl.FanOFFAddress == addressVM.Address &&
                                        fanControl.FanOFFLoopId == loop.Id;
                                    break;
                                // Fault and Status pair up the same way: fault is blocked by
                                // another fan's fault address or by any fan's feedback (FB)
                                // address on this loop.
                                case FanControlPointType.Fault:
                                    addressVM.IsEnabled = !fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                        ((fc.FanNumber != fanControl.FanNumber && fc.FanFaultAddress == addressVM.Address && fc.FanFaultLoopId == loop.Id) ||
                                          (fc.FanFBAddress == addressVM.Address && fc.FanFBLoopId == loop.Id)));
                                    addressVM.IsSelected = addressVM.IsEnabled && fanControl.FanFaultAddress == addressVM.Address &&
                                        fanControl.FanFaultLoopId == loop.Id;
                                    break;
                                // Status is blocked by any fan's fault address or by another fan's
                                // FB address on this loop.
                                case FanControlPointType.Status:
                                    addressVM.IsEnabled = !fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                       (fc.FanFaultAddress == addressVM.Address && fc.FanFaultLoopId == loop.Id ||
                                       (fc.FanNumber != fanControl.FanNumber && fc.FanFBAddress == addressVM.Address && fc.FanFBLoopId == loop.Id)));
                                    addressVM.IsSelected = addressVM.IsEnabled && fanControl.FanFBAddress == addressVM.Address &&
                                        fanControl.FanFBLoopId == loop.Id;
                                    break;
                            }

                            addressViewModels.Add(addressVM);
                        }
                    }
                    // Keyed by loop Id, so a repeated Id would overwrite the earlier loop's rows.
                    addresses[loop.Id] = addressViewModels;

                }
            });
            return addresses;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// One selectable address row. GetAddresses sets IsEnabled and the initial IsSelected, and
        /// AddressSelectedCommand toggles IsSelected. Each setter raises change notification so the
        /// bound row redraws.
        /// </summary>
        public class FanControlPointAddressViewModel : ExtendedBindableObject
        {
            private int address;
            private bool isSelected;
            private bool isEnabled;

            public int Address
            {
                get => address;
                set
                {
                    address = value;
                    RaisePropertyChanged(() => Address);
                }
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

            public bool IsEnabled
            {
                get => isEnabled;
                set
                {
                    isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        #endregion
    }
}
