/*
 * Drives a page that creates, edits, deletes and copies one logic zone of a panel; the zone's
 * inputs and outputs are edited on separate input and output pages. InitializeAsync takes the zone
 * and panel from navigation data and subscribes to "LogicZoneEdited" messages from those pages,
 * which replace LogicZone. Every LogicZone assignment re-raises the derived button, title and
 * index properties and re-evaluates whether saving is allowed. Saving runs on a background task:
 * it writes the zone row, diffs the stored input and output rows against the edited lists, then
 * recomputes panel-wide logic zone numbers on modules, onboard outputs and relays and the CBE zone
 * setting of fan controls. Deleting runs the same two panel-wide passes in the opposite order.
 */
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class LogicZoneDetailsPageViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Panel the zone belongs to. Its PanelPlutoModel.Id keys every data call on this page, so
        /// it must be set before a new zone is numbered or anything is saved or deleted.
        /// </summary>
        private PanelSiteViewModel panelDetails;

        /// <summary>
        /// Backing field for LogicZone. Always assign through the property so that dependent
        /// bindings and the save command's enabled state refresh.
        /// </summary>
        private LogicZoneViewModel logicZone;

        /// <summary>
        /// Cached save command. It must stay one instance so that ChangeCanExecute reaches the
        /// command the view is bound to.
        /// </summary>
        private ICommand saveCommand;

        #endregion

        #region Constructors

        public LogicZoneDetailsPageViewModel()
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expects the logic zone in navigationData1 and the panel in navigationData2.
        /// navigationData3 is only passed through to the base.
        /// </summary>
        public override Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // A missing or non-panel second argument leaves PanelDetails as it was rather than
            // clearing it.
            var panelData = (navigationData2 as PanelSiteViewModel);
            if(panelData != null)
            {
                PanelDetails = panelData;
            }

            var logicZoneData = (navigationData1 as LogicZoneViewModel);
            if (logicZoneData != null)
            {
                // Assigns the Clone() result rather than the navigation argument, so changes on
                // this page go to the returned object instead of the instance held by the previous
                // page.
                LogicZone = logicZoneData.Clone() as LogicZoneViewModel;
            }
            else
            {
                // Create mode. IsEdit then depends on this new object having no Id.
                LogicZone = new LogicZoneViewModel();
                // Asks the data layer for the next free zone number of this panel and casts the
                // result straight to int. This reads PanelDetails, so the panel must be passed
                // whenever no zone is.
                LogicZone.Number = (int)DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetNextAvailableZoneNumber", new object[] { PanelDetails.PanelPlutoModel.Id });
            }

            // MessagingCenter matches subscriptions on message name, sender type and argument
            // type, so this and the next subscription are separate entries for the input and
            // output pages. Each one replaces the whole LogicZone with the edited object, which
            // refreshes every dependent property through the setter.
            MessagingCenter.Subscribe(this, "LogicZoneEdited", (LogicZoneInputPageViewModel sender, LogicZoneViewModel logicZone) =>
            {
                LogicZone = logicZone;
            });

            // UnsubscribeAll must remove this entry with the same type arguments, or this instance
            // keeps receiving edits after it leaves the page.
            MessagingCenter.Subscribe(this, "LogicZoneEdited", (LogicZoneOutputPageViewModel sender, LogicZoneViewModel logicZone) =>
            {
                LogicZone = logicZone;
            });


            return base.InitializeAsync(navigationData1, navigationData2, navigationData3);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the panel details
        /// </summary>
        public PanelSiteViewModel PanelDetails
        {
            get
            {
                return panelDetails;
            }

            set
            {
                panelDetails = value;
                RaisePropertyChanged(() => PanelDetails);
            }
        }

        /// <summary>
        /// Gets or sets the logic zone details
        /// </summary>
        public LogicZoneViewModel LogicZone
        {
            get
            {
                return logicZone;
            }
            set
            {
                // None of the computed properties below has its own backing field, so each is
                // notified here. A new derived property needs its own notification in this setter.
                // Reading SaveCommand here also creates the cached command, and ChangeCanExecute
                // re-runs CanSave each time the zone is replaced.
                logicZone = value;
                RaisePropertyChanged(() => LogicZone);
                RaisePropertyChanged(() => InputsAvailable);
                RaisePropertyChanged(() => OutputsAvailable);
                RaisePropertyChanged(() => InputButtonTitle);
                RaisePropertyChanged(() => InputButtonImage);
                RaisePropertyChanged(() => OutputButtonTitle);
                RaisePropertyChanged(() => OutputButtonImage);
                RaisePropertyChanged(() => HeaderTitle);
                RaisePropertyChanged(() => IsEdit);
                RaisePropertyChanged(() => OperatorSelectedIndex);
                ((Command)SaveCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Gets if input configured
        /// </summary>
        public bool InputsAvailable
        {
            get
            {
                // True when the zone has at least one plain zone input or logic zone input. A null
                // zone counts as having none.
                return LogicZone != null && (LogicZone.InputZones.Any() || LogicZone.InputLogicZones.Any());
            }
        }

        /// <summary>
        /// Gets if output configured
        /// </summary>
        public bool OutputsAvailable
        {
            get
            {
                // True when any of the four output lists (loop devices, onboard modules, fan
                // controls, relays) has an entry. A null zone gives false.
                return LogicZone != null && (LogicZone.OutputDevices.Any() || LogicZone.OutputOnboardModules.Any() || LogicZone.OutputFanControls.Any() || LogicZone.OutputRelays.Any());
            }
        }

        /// <summary>
        /// Gets the input button title
        /// </summary>
        public string InputButtonTitle
        {
            get
            {
                // Switches the caption between adding the first input and editing existing ones.
                // InputButtonImage uses the same test to pick its image name.
                if(!InputsAvailable)
                {
                    return "Add";
                }
                else
                {
                    return "Edit";
                }
            }
        }

        /// <summary>
        /// Gets the input button image
        /// </summary>
        public string InputButtonImage
        {
            get
            {
                if (!InputsAvailable)
                {
                    return "Addnew";
                }
                else
                {
                    return "Edit";
                }
            }
        }

        /// <summary>
        /// Gets the output button title
        /// </summary>
        public string OutputButtonTitle
        {
            get
            {
                // Same rule as the input button, but driven by OutputsAvailable. OutputButtonImage
                // follows it.
                if (!OutputsAvailable)
                {
                    return "Add";
                }
                else
                {
                    return "Edit";
                }
            }
        }

        /// <summary>
        /// Gets the output button image
        /// </summary>
        public string OutputButtonImage
        {
            get
            {
                if (!OutputsAvailable)
                {
                    return "Addnew";
                }
                else
                {
                    return "Edit";
                }
            }
        }

        /// <summary>
        /// Gets if edit mode
        /// </summary>
        public bool IsEdit
        {
            get
            {
                // Edit mode means the zone already has a database Id, and the null-conditional
                // access makes a null zone read as create mode. SaveAsync uses this flag to choose
                // between Update and an insert.
                return LogicZone?.Id != null;
            }
        }

        /// <summary>
        /// Gets the page title
        /// </summary>
        public string HeaderTitle
        {
            get
            {
                if (!IsEdit)
                {
                    return "Create Logic Zone";
                }
                else
                {
                    return LogicZone.Title;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected index
        /// </summary>
        public int OperatorSelectedIndex
        {
            get
            {
                if (LogicZone != null)
                {
                    // Maps the operator enum to a zero-based picker index by subtracting one. An
                    // operator with numeric value 1 shows as index 0 and value 2 as index 1. With
                    // no zone the index is 0.
                    return (int)LogicZone.Operator - 1;
                }

                return 0;
            }
            set
            {
                // Reverse of the getter, so index 0 stores operator value 1. This setter raises no
                // change notification and requires LogicZone to be set.
                LogicZone.Operator = (OperatorType)(value + 1);
            }
        }

        /// <summary>
        /// Gets the command to back
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                // A new Command is built on each read. Only SaveCommand is cached, because only it
                // has a CanExecute that must be refreshed.
                return new Command(async () => { await this.BackAsync(); });
            }
        }

        /// <summary>
        /// Method to back
        /// </summary>
        /// <returns>Async Task</returns>
        private async Task BackAsync()
        {
            // Removes both edit subscriptions before leaving, so this instance no longer replaces
            // its zone when the input or output pages send edits.
            UnsubscribeAll();
            await base.NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Gets the command to input
        /// </summary>
        public ICommand InputCommand
        {
            get
            {
                return new Command(async () => { await this.InputAsync(); });
            }
        }

        /// <summary>
        /// Method to input
        /// </summary>
        /// <returns>Async Task</returns>
        private async Task InputAsync()
        {
            // Passes the current LogicZone object and the panel. Edits made on the input page come
            // back through the subscription set up in InitializeAsync, not through a return value.
            await NavigationService.NavigateToAsync(typeof(LogicZoneInputPageViewModel), LogicZone, PanelDetails, null);
        }

        /// <summary>
        /// Gets the command to output
        /// </summary>
        public ICommand OutputCommand
        {
            get
            {
                return new Command(async () => { await this.OutputAsync(); });
            }
        }

        /// <summary>
        /// Method to output
        /// </summary>
        /// <returns>Async Task</returns>
        private async Task OutputAsync()
        {
            // Same pattern as InputAsync, for the output page and its own LogicZoneEdited
            // subscription.
            await NavigationService.NavigateToAsync(typeof(LogicZoneOutputPageViewModel), LogicZone, PanelDetails, null);
        }

        /// <summary>
        /// Gets the command to apply not logic
        /// </summary>
        public ICommand ApplyNotLogicCommand
        {
            get
            {
                return new Command(ApplyNot);
            }
        }

        /// <summary>
        /// Method to apply not on logic zone
        /// </summary>
        private void ApplyNot()
        {
            // Toggles the NOT flag on the in-memory zone only. Nothing is stored until SaveAsync
            // copies the flag into IsNOTApplied.
            LogicZone.IsNotApplied = !LogicZone.IsNotApplied;
        }
        
        /// <summary>
        /// Gets the command to show more options
        /// </summary>
        public ICommand MoreCommand
        {
            get
            {
                // Uses the generic Command<object> so that the bound parameter, the view the menu
                // is anchored to, reaches ShowContextMenu.
                return new Command<object>(ShowContextMenu);
            }
        }

        /// <summary>
        /// Method to show context menu
        /// </summary>
        /// <param name="value">The view the menu is anchored to</param>
        private void ShowContextMenu(object value)
        {
            // Non-iOS platforms use a native popup service resolved through DependencyService and
            // anchored to the passed value, which must be a Xamarin.Forms View for the cast to
            // succeed. iOS uses an Acr.UserDialogs action sheet with a Cancel entry.
            if (Device.RuntimePlatform != Device.iOS)
            {
                // Keys are the menu captions, and each value starts the matching async operation.
                // Both platforms offer the same two entries.
                var ActionSheetMenuDictionary = new Dictionary<string, Action>();

                ActionSheetMenuDictionary.Add("Delete", async () => { await DeleteLogicZoneAsync(); });
                ActionSheetMenuDictionary.Add("Clone", async () => { await CloneLogicZoneAsync(); });

                DependencyService.Get<PopupControl.INativePopup>().DisplayNativePopup((View)value, ActionSheetMenuDictionary);
            }
            else
            {
                UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                    .Add("Delete", async () => { await DeleteLogicZoneAsync(); })
                    .Add("Clone", async () => { await CloneLogicZoneAsync(); })
                    .SetCancel());
            }
        }

        /// <summary>
        /// Method to delete the logic zone
        /// </summary>
        private async Task DeleteLogicZoneAsync()
        {
            // The loading indicator stays up for the whole delete, covering both the background
            // work and the navigation back.
            DialogService.ShowLoading();

            // Database work runs off the UI thread. It reads LogicZone.Id.Value, so deleting
            // applies only in edit mode.
            await Task.Run(() =>
            {
                // The DELETE operation takes an array of ids, here holding a single element.
                DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), BaseDataAccess.DELETE, new object[] { new int[] { LogicZone.Id.Value } });

                // After the row is removed, fan control CBE zone settings and then module, onboard
                // output and relay numbers are recomputed from the zones that remain on the panel.
                UpdateFanControlsForPanelId(PanelDetails.PanelPlutoModel.Id);
                UpdateModulesForPanelId(PanelDetails.PanelPlutoModel.Id);
            });

            await NavigationService.NavigateBackAsync();

            DialogService.HideLoading();

            // The message is sent after navigating back and carries the deleted Id as an int. Only
            // subscribers registered for this sender type with an int argument receive it; this
            // page's own LogicZoneViewModel handlers do not.
            MessagingCenter.Send(this, "LogicZoneEdited", LogicZone.Id.Value);
        }

        /// <summary>
        /// Method to clone logic zone
        /// </summary>
        /// <returns>task</returns>
        private async Task CloneLogicZoneAsync()
        {
            // The {0:000} format pads the number to three digits, so zone 7 appears as 007.
            string message = string.Format("You are about to create a copy of logic zone {0:000}\n\n You can edit the configuration thereafter. Would you like to proceed?", LogicZone.Number);
            // Only YES continues. NO leaves everything unchanged and shows no loading indicator.
            var confirmed = await DialogService.ConfirmAlertAsync(message, "Confirmation", "YES", "NO");
            if (confirmed)
            {
                DialogService.ShowLoading();

                // The copy has a null Id, so the new page opens in create mode. Description,
                // operator and NOT flag are copied, and the number is fetched from the database
                // below.
                var clone = new LogicZoneViewModel()
                {
                    Id = null,
                    Description = LogicZone.Description,
                    Operator = LogicZone.Operator,
                    IsNotApplied = LogicZone.IsNotApplied
                };
                // New lists are built from the source lists, so adding or removing entries on the
                // copy leaves the original zone's lists alone, although both lists hold the same
                // elements. Output lists are not set on the copy here.
                clone.InputZones = new List<LogicZoneInputZoneViewModel>(LogicZone.InputZones);
                clone.InputLogicZones = new List<LogicZoneInputLogicZoneViewModel>(LogicZone.InputLogicZones);

                await Task.Run(() =>
                {
                    // Fetches the next free number on a background task, using the same data call
                    // and panel Id as InitializeAsync.
                    clone.Number = (int)DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetNextAvailableZoneNumber", new object[] { PanelDetails.PanelPlutoModel.Id });
                });

                 // Opens a fresh details page for the copy with the same panel, then asks the
                 // navigation service to remove the last back-stack entry.
                 await NavigationService.NavigateToAsync(typeof(LogicZoneDetailsPageViewModel), clone, PanelDetails, null);
                 await NavigationService.RemoveLastFromBackStackAsync();

                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Gets the command to validate
        /// </summary>
        public ICommand ValidateCommand
        {
            get
            {
                // Lets the view trigger a re-check of CanSave after edits that do not replace
                // LogicZone and so never pass through its setter.
                return new Command(() => { ((Command)SaveCommand).ChangeCanExecute(); });
            }
        }


        /// <summary>
        /// Gets the command to save
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                // Created once on first read, with CanSave as its CanExecute predicate.
                if (this.saveCommand == null)
                {
                    this.saveCommand = new Command(async () => { await this.SaveAsync(); }, this.CanSave);
                }

                return this.saveCommand;
            }
        }

        /// <summary>
        /// Save command Action Method
        /// </summary>
        /// <returns>Task</returns>
        private async Task SaveAsync()
        {
            DialogService.ShowLoading();

            // All database work for the save runs on a background task while the loading indicator
            // is shown.
            await Task.Run(() =>
            {
                // Save logic zone
                var logicZoneModel = new LogicZoneModel()
                {
                    PanelId = PanelDetails.PanelPlutoModel.Id,
                    Description = LogicZone.Description,
                    LogicZoneNumber = LogicZone.Number,
                    Operator = LogicZone.IsAndOperator ? OperatorType.AND : OperatorType.OR,
                    IsNOTApplied = LogicZone.IsNotApplied
                };

                // Edit mode updates the stored row by Id. Create mode inserts the row and stores
                // the returned Id on LogicZone, which every input and output row below needs.
                // Operator is taken from IsAndOperator rather than from Operator, so only AND or
                // OR is stored.
                if (IsEdit)
                {
                    logicZoneModel.Id = LogicZone.Id.Value;
                    DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "Update", new object[] { logicZoneModel });
                }
                else
                {
                    LogicZone.Id = (int)DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), BaseDataAccess.SAVE, new object[] { logicZoneModel });
                }

                // Loads every stored input row of the panel and keeps only the rows whose
                // LogicZoneId equals this zone's Id.
                var dbInputModels = (DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetInputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id })as List<LogicZoneInputModel>).Where(i => i.LogicZoneId == LogicZone.Id).ToList();

                // Chosen ids are kept separate per input kind, so that a zone input and a logic
                // zone input with the same numeric id are not confused.
                var userZoneInputIds = LogicZone.InputZones.Select(i => i.Id).ToList();
                var userLogicZoneImputIds = LogicZone.InputLogicZones.Select(i => i.Id).ToList();

                var dbInputZoneIds = dbInputModels.Where(i => i.InputType == InputCategoryType.Zone).Select(i => i.SelectedInput).ToList();
                var dbInputLogicZoneIds = dbInputModels.Where(i => i.InputType == InputCategoryType.LogicZone).Select(i => i.SelectedInput).ToList();

                // Compares stored rows against the chosen ids per kind. Example: with stored zone
                // inputs 3 and 5 and chosen zone inputs 5 and 8, the row for 3 is removed (its row
                // Id, not 3, goes into removedInputIds), a new row with SelectedInput 8 is built,
                // and 5 is left untouched.
                var removedInputIds = dbInputModels.Where(i => (i.InputType == InputCategoryType.Zone && !userZoneInputIds.Contains(i.SelectedInput))
                || (i.InputType == InputCategoryType.LogicZone && !userLogicZoneImputIds.Contains(i.SelectedInput))).Select(i => i.Id).ToArray();

                // New rows are built from LogicZone.Inputs, filtered by InputType in the same way.
                // Each new row points at this zone and this panel.
                var newInputs = LogicZone.Inputs.Where(i => (i.InputType == InputCategoryType.Zone && !dbInputZoneIds.Contains(i.Id))
                || (i.InputType == InputCategoryType.LogicZone && !dbInputLogicZoneIds.Contains(i.Id))).Select(i => new LogicZoneInputModel()
                {
                    InputType = i.InputType,
                    PanelId = PanelDetails.PanelPlutoModel.Id,
                    LogicZoneId = LogicZone.Id.Value,
                    SelectedInput = i.Id
                }).ToArray();

                // Update input
                DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "DeleteLogicZoneInput", new object[] { removedInputIds });
                // Deletions run before inserts, and both calls are made even when their array is
                // empty.
                DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { newInputs });

                // Update output
                var dbOutputModels  = (DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetOutputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id } )as List<LogicZoneOutputModel>).Where(i => i.LogicZoneId == LogicZone.Id).ToList();

                // The output diff follows the same pattern as the inputs across four output kinds.
                // Each chosen id is compared only with stored rows of the same OutputType.
                var userDeviceOutputIds = LogicZone.OutputDevices.Select(i => i.Id).ToList();
                var userModuleOutputIds = LogicZone.OutputOnboardModules.Select(i => i.Id).ToList();
                var userFanControlOutputIds = LogicZone.OutputFanControls.Select(i => i.Id).ToList();
                var userRelayOutputIds = LogicZone.OutputRelays.Select(i => i.Id).ToList();

                var dbDeviceIds = dbOutputModels.Where(i => i.OutputType == OutputCategoryType.LoopDevice).Select(i => i.SelectedOutput).ToList();
                var dbModuleIds = dbOutputModels.Where(i => i.OutputType == OutputCategoryType.OnboardOutput).Select(i => i.SelectedOutput).ToList();
                var dbFanControlIds = dbOutputModels.Where(i => i.OutputType == OutputCategoryType.FanControl).Select(i => i.SelectedOutput).ToList();
                var dbRelayIds = dbOutputModels.Where(i => i.OutputType == OutputCategoryType.RelayIOCardOutput).Select(i => i.SelectedOutput).ToList();

                var removedOutputIds = dbOutputModels.Where(i => (i.OutputType == OutputCategoryType.LoopDevice && !userDeviceOutputIds.Contains(i.SelectedOutput))
                || (i.OutputType == OutputCategoryType.OnboardOutput && !userModuleOutputIds.Contains(i.SelectedOutput))
                || (i.OutputType == OutputCategoryType.FanControl && !userFanControlOutputIds.Contains(i.SelectedOutput))
                || (i.OutputType == OutputCategoryType.RelayIOCardOutput && !userRelayOutputIds.Contains(i.SelectedOutput))).Select(i => i.Id).ToArray();

                // New output rows also copy SelectedOutputDescription from the chosen output.
                var newOutputs = LogicZone.Outputs.Where(i => (i.OutputType == OutputCategoryType.LoopDevice && !dbDeviceIds.Contains(i.Id))
                || (i.OutputType == OutputCategoryType.OnboardOutput && !dbModuleIds.Contains(i.Id))
                || (i.OutputType == OutputCategoryType.FanControl && !dbFanControlIds.Contains(i.Id))
                || (i.OutputType == OutputCategoryType.RelayIOCardOutput && !dbRelayIds.Contains(i.Id))).Select(i => new LogicZoneOutputModel()
                {
                    OutputType = i.OutputType,
                    PanelId = PanelDetails.PanelPlutoModel.Id,
                    LogicZoneId = LogicZone.Id.Value,
                    SelectedOutput = i.Id,
                    SelectedOutputDescription = i.SelectedOutputDescription
                }).ToArray();

                // Update output
                DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", new object[] { removedOutputIds });
                // Output deletes and inserts run in the same order as for the inputs.
                DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { newOutputs });

                // The panel-wide recompute runs after the rows are written, because both passes
                // read the logic zones and their outputs back from the database.
                UpdateModulesForPanelId(PanelDetails.PanelPlutoModel.Id);
                UpdateFanControlsForPanelId(PanelDetails.PanelPlutoModel.Id);
            });

            DialogService.HideLoading();

            // Subscriptions are removed before the result is broadcast and the page closes. The
            // message carries the saved Id as an int.
            UnsubscribeAll();
            MessagingCenter.Send(this, "LogicZoneEdited", LogicZone.Id.Value);
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Determines whether this instance can save.
        /// </summary>
        /// <returns>true if this instance can save; otherwise, false.</returns>
        private bool CanSave()
        {
            // Save is enabled only when the zone has at least one input. A null zone gives a null
            // comparison, which evaluates to false.
            return LogicZone?.InputCount > 0;
        }

        /// <summary>
        /// Method to unsubscribe all events
        /// </summary>
        private void UnsubscribeAll()
        {
            // The type arguments must match those used in InitializeAsync for these calls to find
            // the subscription entries.
            MessagingCenter.Unsubscribe<LogicZoneInputPageViewModel, LogicZoneViewModel>(this, "LogicZoneEdited");
            MessagingCenter.Unsubscribe<LogicZoneOutputPageViewModel, LogicZoneViewModel>(this, "LogicZoneEdited");
        }

        /// <summary>
        /// Method to update the modules for panel id
        /// </summary>
        /// <param name="panelId">Panel Id</param>
        private void UpdateModulesForPanelId(int panelId)
        {
            // Recomputes the logic zone number stored on modules, onboard outputs and relays of
            // the panel from the current logic zone outputs. A fan control pass runs first,
            // followed by passes over loop modules, onboard outputs and relays.
            var loops = (DataPersistence.PersistenceInstance.PerformOperation(typeof(LoopDataAccess), "GetLoopsByPanelId", new object[] { panelId }) as List<BaseDataModel>)
                              .Select(x => x as LoopModel).ToList();

            var logicZones = (DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", new object[] { panelId }) as List<BaseDataModel>)
                                .Select(x => x as LogicZoneModel).ToList();

            var onboardModules = (DataPersistence.PersistenceInstance.PerformOperation(typeof(OnBoardIODataAccess), "GetOnBoardOutputByPanelId", new object[] { panelId }) as List<BaseDataModel>)
                                   .Select(x => x as OnboardOutputModel);

            var relays = DataPersistence.PersistenceInstance.PerformOperation(typeof(RelayDataAccess), "GetRelaysByPanelId", new object[] { panelId }) as List<RelayModel>;
            var fanControls = DataPersistence.PersistenceInstance.PerformOperation(typeof(FanControlDataAccess), "GetFanControlsByPanelId", new object[] { panelId }) as List<FanControlModel>;

            // Collects the outputs of all logic zones, then splits them per output type for the
            // lookups below. If logicZones is null these stay null, and every lookup then finds no
            // zone.
            var logicZoneOutpurs = logicZones?.SelectMany(lz => lz.Outputs).ToList();
            var logicZoneDeviceOutpurs = logicZoneOutpurs?.Where(o => o.OutputType == OutputCategoryType.LoopDevice).ToList();
            var logicZoneModuleOutpurs = logicZoneOutpurs?.Where(o => o.OutputType == OutputCategoryType.OnboardOutput).ToList();
            var logicZoneRelayOutpurs = logicZoneOutpurs?.Where(o => o.OutputType == OutputCategoryType.RelayIOCardOutput).ToList();
            var logicZoneFanControlOutpurs = logicZoneOutpurs?.Where(o => o.OutputType == OutputCategoryType.FanControl).ToList();

            // Holds modules already given a non-zero number by the fan control pass, so the loop
            // module pass does not overwrite them with 0.
            var updatedDeviceIds = new List<int>();

            // Fan control pass. A fan control listed as a logic zone output passes that zone's
            // number to both its start and stop modules, which are found by loop id and address.
            foreach (var fanControl in fanControls)
            {
                // When several zones list the same output, the first matching output row decides.
                // The same rule holds in every pass below.
                var fanControlOutput = logicZoneFanControlOutpurs?.FirstOrDefault(fo => fo.SelectedOutput == fanControl.Id);
                // With no matching output, the ?? fallback looks for LogicZoneId 0, which finds no
                // zone unless a zone has Id 0.
                var logicZone = logicZones?.FirstOrDefault(lz => lz.Id == (fanControlOutput?.LogicZoneId ?? 0));

                var startModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanONLoopId, fanControl.FanONAddress.ToString() }) as ModulesModel;
                var stopModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanOFFLoopId, fanControl.FanOFFAddress.ToString() }) as ModulesModel;
                // Both modules must exist; otherwise neither module is updated.
                if (startModule != null && stopModule != null)
                {
                    var logicZoneNumber = logicZone?.LogicZoneNumber ?? 0;
                    // Only fan controls whose function is FanControl keep the number. Any other
                    // function writes 0 to both modules.
                    if (fanControl.FanFunction != FanFunction.FanControl)
                    {
                        logicZoneNumber = 0;
                    }

                    DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "UpdateLogicZoneNumber", new object[] { logicZoneNumber, startModule.Id });
                    DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "UpdateLogicZoneNumber", new object[] { logicZoneNumber, stopModule.Id });
                    // Example: a fan control used as an output of logic zone number 12 writes 12
                    // to both modules and records their Ids. When the number is 0, nothing is
                    // recorded, so the loop pass may still set those modules from a loop device
                    // output.
                    if (logicZoneNumber > 0)
                    {
                        updatedDeviceIds.Add(startModule.Id);
                        updatedDeviceIds.Add(stopModule.Id);
                    }
                }
            }

            // Loop module pass. Each module on each loop gets the number of the logic zone that
            // lists it as a LoopDevice output, or 0 when no zone does.
            foreach (var loop in loops)
            {
                var modules = (DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModulesByLoopId", new object[] { loop.Id }) as List<ModulesModel>);
                foreach (var module in modules)
                {
                    var moduleOutput = logicZoneDeviceOutpurs?.FirstOrDefault(mo => mo.SelectedOutput == module.Id);
                    var logicZone = logicZones?.FirstOrDefault(lz => lz.Id == (moduleOutput?.LogicZoneId));

                    // Skips modules that the fan control pass has already set.
                    if (!updatedDeviceIds.Contains(module.Id))
                    {
                        var logicZoneNumber = logicZone?.LogicZoneNumber ?? 0;

                        DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "UpdateLogicZoneNumber", new object[] { logicZoneNumber, module.Id });

                        // A module that is now a logic zone output has all its programmable zone
                        // maps switched to type Zone and saved back.
                        if (logicZoneNumber > 0)
                        {
                            var progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { module.Id }) as List<ProgZoneMapModel>;
                            if (progZones != null && progZones.Count > 0)
                            {
                                progZones.ForEach(pz => { pz.ProgZonesType = ProgZoneType.Zone; });
                                DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZones });
                            }
                        }
                    }
                }
            }

            // Onboard output pass. It applies the same rule to OnboardOutput outputs and writes
            // through OnBoardIODataAccess.
            foreach (var onboardModule in onboardModules)
            {
                var onboardOutput = logicZoneModuleOutpurs?.FirstOrDefault(o => o.SelectedOutput == onboardModule.Id);
                var logicZone = logicZones?.FirstOrDefault(lz => lz.Id == (onboardOutput?.LogicZoneId));

                var logicZoneNumber = logicZone?.LogicZoneNumber ?? 0;

                DataPersistence.PersistenceInstance.PerformOperation(typeof(OnBoardIODataAccess), "UpdateLogicZoneNumber", new object[] { logicZoneNumber, onboardModule.Id });

                if (logicZoneNumber > 0)
                {
                    var progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByOnBoardModuleId", new object[] { onboardModule.Id }) as List<ProgZoneMapModel>;
                    if (progZones != null && progZones.Count > 0)
                    {
                        progZones.ForEach(pz => { pz.ProgZonesType = ProgZoneType.Zone; });
                        DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZones });
                    }
                }
            }

            // Relay pass. It applies the same rule to RelayIOCardOutput outputs and to each
            // relay's programmable zone maps.
            foreach (var relay in relays)
            {
                var relayOutput = logicZoneRelayOutpurs?.FirstOrDefault(o => o.SelectedOutput == relay.Id);
                var logicZone = logicZones?.FirstOrDefault(lz => lz.Id == (relayOutput?.LogicZoneId));

                var logicZoneNumber = logicZone?.LogicZoneNumber ?? 0;

                DataPersistence.PersistenceInstance.PerformOperation(typeof(RelayDataAccess), "UpdateLogicZoneNumber", new object[] { logicZoneNumber, relay.Id });

                if (logicZoneNumber > 0)
                {
                    var progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByRelayId", new object[] { relay.Id }) as List<ProgZoneMapModel>;
                    if (progZones != null && progZones.Count > 0)
                    {
                        progZones.ForEach(pz => { pz.ProgZonesType = ProgZoneType.Zone; });
                        DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZones });
                    }
                }
            }
        }

        /// <summary>
        /// Method to update the fan controls for panel id
        /// </summary>
        /// <param name="panelId">Panel Id</param>
        private void UpdateFanControlsForPanelId(int panelId)
        {
            // Decides for each fan control whether a logic zone drives it and stores that as its
            // CBE zone. It then brings the programmable zone maps of the fan's start and stop
            // modules in line with that setting.
            var fanControls = DataPersistence.PersistenceInstance.PerformOperation(typeof(FanControlDataAccess), "GetFanControlsByPanelId", new object[] { panelId }) as List<FanControlModel>;
            var logicZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", new object[] { panelId }) as List<BaseDataModel>;
            // Ids of fan controls that appear directly as FanControl outputs of any logic zone.
            var logicZoneCbeOutputIds = logicZones
                                  .Select(b => b as LogicZoneModel)
                                  .SelectMany(lz => lz.Outputs).Where(lz => lz.OutputType == OutputCategoryType.FanControl)
                                  .Select(o => o.SelectedOutput).ToList();

            // LoopDevice outputs of all zones. A fan control also counts as driven when one of
            // these modules sits on its start or stop loop and address.
            var logicZoneModuleOutputs = logicZones
                                        .Select(b => b as LogicZoneModel)
                                        .SelectMany(lz => lz.Outputs).Where(lz => lz.OutputType == OutputCategoryType.LoopDevice).ToList();

            foreach (var fanControl in fanControls)
            {
                bool isMatched = false;
                if (logicZoneCbeOutputIds.Contains(fanControl.Id))
                {
                    isMatched = true;
                }

                // Loads each output's module by Id and compares the loop id plus address, turning
                // the fan's address into a string to match DeviceAddress. The first match ends the
                // search.
                if (!isMatched)
                {
                    foreach (var ouput in logicZoneModuleOutputs)
                    {
                        var mModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), BaseDataAccess.GET, new object[] { ouput.SelectedOutput }) as ModulesModel;
                        if ((fanControl.FanONLoopId == mModule.LoopId
                          && fanControl.FanONAddress.ToString().Equals(mModule.DeviceAddress))
                            || (fanControl.FanOFFLoopId == mModule.LoopId
                               && fanControl.FanOFFAddress.ToString().Equals(mModule.DeviceAddress)))
                        {
                            isMatched = true;
                            break;
                        }
                    }
                }

                // Driven: the CBE zone becomes LogicZone. The check below reads fanControl as it
                // was loaded, so the inner branch runs only when the stored value was
                // ProgrammableZones before this update.
                if (isMatched)
                {
                    DataPersistence.PersistenceInstance.PerformOperation(typeof(FanControlDataAccess), "UpdateCBEZone", new object[] { FanCBEZone.LogicZone, fanControl.Id });
                    if (fanControl.FanCBEZone == FanCBEZone.ProgrammableZones)
                    {
                        var startModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanONLoopId, fanControl.FanONAddress.ToString() }) as ModulesModel;
                        var stopModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanOFFLoopId, fanControl.FanOFFAddress.ToString() }) as ModulesModel;

                        // Each existing module's programmable zone maps are retyped to Zone and
                        // saved. A missing start or stop module is skipped on its own, without
                        // affecting the other.
                        if (startModule != null)
                        {
                            var progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { startModule.Id }) as List<ProgZoneMapModel>;
                            if (progZones != null && progZones.Count > 0)
                            {
                                progZones.ForEach(pz => { pz.ProgZonesType = ProgZoneType.Zone; });
                                DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZones });
                            }
                        }

                        if (stopModule != null)
                        {
                            var progZones = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { stopModule.Id }) as List<ProgZoneMapModel>;
                            if (progZones != null && progZones.Count > 0)
                            {
                                progZones.ForEach(pz => { pz.ProgZonesType = ProgZoneType.Zone; });
                                DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZones });
                            }
                        }
                    }

                }
                else
                {
                    // Not driven: the CBE zone becomes ProgrammableZones. Module maps are rebuilt
                    // only when both modules exist and the previous setting was LogicZone.
                    DataPersistence.PersistenceInstance.PerformOperation(typeof(FanControlDataAccess), "UpdateCBEZone", new object[] { FanCBEZone.ProgrammableZones, fanControl.Id });
                    var startModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanONLoopId, fanControl.FanONAddress.ToString() }) as ModulesModel;
                    var stopModule = DataPersistence.PersistenceInstance.PerformOperation(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", new object[] { fanControl.FanOFFLoopId, fanControl.FanOFFAddress.ToString() }) as ModulesModel;

                    if (startModule != null && stopModule != null)
                    {
                        var startModuleProgZone = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { startModule.Id });
                        var stopModuleProgZone = DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { stopModule.Id });
                        if (fanControl.FanCBEZone == FanCBEZone.LogicZone)
                        {
                            // Existing maps of both modules are deleted first, so the rebuilt set
                            // replaces them rather than adding to them.
                            DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "DeleteByModuleId", new object[] { startModule.Id });
                            DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), "DeleteByModuleId", new object[] { stopModule.Id });

                            // Every zone of the panel gets one map to the start module and one to
                            // the stop module, each typed Zone and numbered with the zone's
                            // ZoneNumber. Example: a panel with 4 zones ends with 4 maps per
                            // module, 8 in all.
                            var zoneModels = DataPersistence.PersistenceInstance.PerformOperation(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", new object[] { panelId }) as List<BaseDataModel>;

                            var progZoneMaps = zoneModels.Select(b => b as ZoneModel).Select(z => new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.Zone,
                                ZoneID = z.Id,
                                ProgZonesNumber = z.ZoneNumber,
                                ModuleID = startModule.Id
                            }).ToList();

                            DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZoneMaps });

                            progZoneMaps = zoneModels.Select(b => b as ZoneModel).Select(z => new ProgZoneMapModel()
                            {
                                ProgZonesType = ProgZoneType.Zone,
                                ZoneID = z.Id,
                                ProgZonesNumber = z.ZoneNumber,
                                ModuleID = stopModule.Id
                            }).ToList();

                            DataPersistence.PersistenceInstance.PerformOperation(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, new object[] { progZoneMaps });
                        }
                    }
                }
            }
        }
        #endregion
    }
}
