/*
 * Lets the user choose how a fan control group operates in alarm, offering the
 * FanOperationInAlaram values AllOper and FanNumOper. InitializeAsync builds one row per option,
 * subscribes to each row's PropertyChanged, and flags the row matching the group's current value.
 * A tap and the change handler both keep at most one row flagged. Each change re-queries whether
 * Save can run, and Save is enabled only while a row is selected. Saving writes the operation into
 * the group, sends "FanControlEdited", and navigates back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class FanControlOperationPageViewModel : ViewModelBase
    {
        private FanControlViewModel fanControlViewModel;
        private List<FanControlOperationTypeViewModel> operationTypes;
        private ICommand saveCommand;

        public FanControlOperationPageViewModel()
            : base()
        {
        }

        public override Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            if (navigationData1 is FanControlViewModel fanControlViewModel)
            {
                FanControlViewModel = fanControlViewModel;
            }

            OperationTypes = new List<FanControlOperationTypeViewModel> { new FanControlOperationTypeViewModel(FanOperationInAlaram.AllOper) , new FanControlOperationTypeViewModel(FanOperationInAlaram.FanNumOper)};
            // Subscribing before the preselection below means that step already runs through
            // OnItemChanged, which refreshes the Save command's enabled state.
            OperationTypes.ForEach(o => o.PropertyChanged += OnItemChanged);
            // If the group's current value matches neither option, for example when it is null, no
            // row is flagged and Save starts disabled.
            OperationTypes.ForEach(o => o.IsSelected = o.Operation == FanControlViewModel.FanOperationInAlaram);

            return base.InitializeAsync(navigationData1, navigationData2, navigationData3);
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

        public List<FanControlOperationTypeViewModel> OperationTypes
        {
            get => operationTypes;
            set
            {
                operationTypes = value;
                RaisePropertyChanged(() => OperationTypes);
            }
        }

        public FanControlOperationTypeViewModel SelectedOperation
        {
            // The null-conditional covers access before InitializeAsync has built the list.
            get => OperationTypes?.FirstOrDefault(o => o.IsSelected);
        }

        public string Title
        {
            get
            {
                var basicTitle = "Fan Operation in alarm";

                if (fanControlViewModel != null)
                {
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
            get => new Command<FanControlOperationTypeViewModel>((obj) =>
            {
                OnItemSelected(obj);
            });
        }

        private void OnItemSelected(FanControlOperationTypeViewModel obj)
        {
            // Rows are matched by operation value, so the tapped row is flagged and every other
            // row is cleared.
            OperationTypes.ForEach(f => f.IsSelected = f.Operation == obj.Operation);

            RaisePropertyChanged(() => SelectedOperation);
            ((Command)SaveCommand).ChangeCanExecute();
        }

        public ICommand SaveCommand
        {
            get
            {
                // Created once and cached so that ChangeCanExecute is raised on the same instance
                // the view is bound to; a fresh command per read would never receive those
                // refreshes.
                if (saveCommand == null)
                {
                    saveCommand = new Command(async () =>
                    {
                        await SaveAsync(FanControlViewModel, SelectedOperation);
                    },()=> SelectedOperation != null);
                }
                return saveCommand;
                
            }
        }

        private async Task SaveAsync(FanControlViewModel fc, FanControlOperationTypeViewModel operation)
        {
            // A null operation stores null, but the can-execute check keeps Save disabled when no
            // row is selected.
            fc.FanOperationInAlaram = operation?.Operation;
            
            MessagingCenter.Send(this, "FanControlEdited", fc);
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Runs for any property change on any row, and re-queries Save each time.
        /// </summary>
        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is FanControlOperationTypeViewModel obj && obj.IsSelected)
            {
                foreach (var item in OperationTypes)
                {
                    // Clearing the other rows raises this handler again for each of them, but
                    // their IsSelected is then false, so the recursion stops after one level.
                    if (item != obj)
                    {
                        item.IsSelected = false;
                    }
                }
            }
            ((Command)SaveCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Row model for one alarm operation option together with its selection flag.
        /// </summary>
        public class FanControlOperationTypeViewModel : ExtendedBindableObject
        {
            private FanOperationInAlaram operation;
            private bool isSelected;

            public FanControlOperationTypeViewModel(FanOperationInAlaram operation)
            {
                Operation = operation;
            }

            public FanOperationInAlaram Operation
            {
                get => operation;
                set
                {
                    operation = value;
                    RaisePropertyChanged(() => Operation);
                    RaisePropertyChanged(() => Title);
                }
            }

            public string Title
            {
                // The display text comes from the enum value's GetDescription extension, so it
                // follows whenever Operation changes.
                get => operation.GetDescription();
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
