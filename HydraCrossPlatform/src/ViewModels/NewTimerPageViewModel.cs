using HydraCrossPlatform.StringResources;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Collections.Generic;
using HydraCrossPlatform.Services;
using System.Windows.Input;
using Xamarin.Forms;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;



namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// New timer page view model.
    /// </summary>
    public class NewTimerPageViewModel : ViewModelBase
    {
        #region Declaration
        /// <summary>
        /// The editedid.
        /// </summary>
        public int editedID;

        /// <summary>
        /// The created.
        /// </summary>
        public bool isCreated = true;

        /// <summary>
        /// The custom repeat visible.
        /// </summary>
        bool isCustomRepeatVisible;

        /// <summary>
        /// The repeat mode visible.
        /// </summary>
        bool isRepeatModeVisible;

        /// <summary>
        /// The delete timer visible.
        /// </summary>
        bool isDeleteTimerVisible;
        #endregion

        #region Binding Properties
        /// <summary>
        /// The edited timer.
        /// </summary>
        /// <value>The edited timer.</value>
        public DetectionTimerDetailsViewModel EditedTimer { get; set; }
        /// <summary>
        /// Gets or sets the editedid.
        /// </summary>
        /// <value>The editedid.</value>
        public int EditedID
        {
            get { return editedID; }
            set
            {
                editedID = value;
                RaisePropertyChanged(() => EditedID);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:HydraCrossPlatform.ViewModels.NewTimerPageViewModel"/> is created.
        /// </summary>
        /// <value><c>true</c> if is created; otherwise, <c>false</c>.</value>
        public bool IsCreated
        {
            get { return isCreated; }
            set
            {
                isCreated = value;
                RaisePropertyChanged(() => IsCreated);
            }
        }
        /// <summary>
        /// The create save button.
        /// </summary>
        string createSaveButton = AppResources.createproj;
        /// <summary>
        /// Gets or sets the create save button.
        /// </summary>
        /// <value>The create save button.</value>
        public string CreateSaveButton
        {
            get { return createSaveButton; }
            set
            {
                createSaveButton = value;
                RaisePropertyChanged(() => CreateSaveButton);
            }
        }
        /// <summary>
        /// The lbl timer title.
        /// </summary>
        string lblTimerTitle = AppResources.newtimer;
        /// <summary>
        /// Gets or sets the lbl timer title.
        /// </summary>
        /// <value>The lbl timer title.</value>
        public string LblTimerTitle
        {
            get { return lblTimerTitle; }
            set
            {
                lblTimerTitle = value;
                RaisePropertyChanged(() => LblTimerTitle);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is custom repeat visible.
        /// </summary>
        /// <value><c>true</c> if this instance is custom repeat visible; otherwise, <c>false</c>.</value>
        public bool IsCustomRepeatVisible
        {
            get { return isCustomRepeatVisible; }
            set
            {
                isCustomRepeatVisible = value;
                RaisePropertyChanged(() => IsCustomRepeatVisible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is repeat mode visible.
        /// </summary>
        /// <value><c>true</c> if this instance is repeat mode visible; otherwise, <c>false</c>.</value>
        public bool IsRepeatModeVisible
        {
            get { return isRepeatModeVisible; }
            set
            {
                isRepeatModeVisible = value;
                RaisePropertyChanged(() => IsRepeatModeVisible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is delete timer visible.
        /// </summary>
        /// <value><c>true</c> if this instance is delete timer visible; otherwise, <c>false</c>.</value>
        public bool IsDeleteTimerVisible
        {
            get { return isDeleteTimerVisible; }
            set
            {
                isDeleteTimerVisible = value;
                RaisePropertyChanged(() => IsDeleteTimerVisible);
            }
        }

        /// <summary>
        /// The timer list.
        /// </summary>
        ObservableCollection<DetectionTimerDetailsViewModel> timerList = new ObservableCollection<DetectionTimerDetailsViewModel>();
        /// <summary>
        /// Gets or sets the timer list.
        /// </summary>
        /// <value>The timer list.</value>
        public ObservableCollection<DetectionTimerDetailsViewModel> TimerList
        {
            get
            {
                if (timerList == null)
                {
                    timerList = new ObservableCollection<DetectionTimerDetailsViewModel>();
                }

                return timerList;
            }
            set
            {
                timerList = value;
                RaisePropertyChanged(() => TimerList);
            }
        }

        /// <summary>
        /// The list of custom days.
        /// </summary>
        ObservableCollection<ListOfDays> listOfCustomDays = new ObservableCollection<ListOfDays>();
        /// <summary>
        /// Gets or sets the list of custom days.
        /// </summary>
        /// <value>The list of custom days.</value>
        public ObservableCollection<ListOfDays> ListOfCustomDays
        {
            get
            {
                if (listOfCustomDays == null)
                {
                    listOfCustomDays = new ObservableCollection<ListOfDays>();
                }

                return listOfCustomDays;
            }
            set
            {
                listOfCustomDays = value;
                RaisePropertyChanged(() => ListOfCustomDays);
            }
        }

        /// <summary>
        /// The selected start time.
        /// </summary>
        TimeSpan selectedStartTime = TimeSpan.Zero;
        /// <summary>
        /// Gets or sets the selected start time.
        /// </summary>
        /// <value>The selected start time.</value>
        public TimeSpan SelectedStartTime
        {
            get { return selectedStartTime; }
            set
            {
                selectedStartTime = value;
                // Raising the stop time here keeps the range non-negative: with stop at 08:00,
                // setting start to 09:30 moves stop to 09:30 too. The stop setter then sees value
                // equal to start and accepts it.
                if (value > SelectedStopTime)
                {
                    SelectedStopTime = value;
                }
                RaisePropertyChanged(() => SelectedStartTime);
            }
        }

        /// <summary>
        /// The selected stop time.
        /// </summary>
        TimeSpan selectedStopTime = TimeSpan.Zero;
        /// <summary>
        /// Gets or sets the selected stop time.
        /// </summary>
        /// <value>The selected stop time.</value>
        public TimeSpan SelectedStopTime
        {
            get { return selectedStopTime; }
            set
            {
                // A stop time earlier than the start is never stored; it is clamped up to the
                // start, so start 10:00 and requested stop 09:00 gives stop 10:00. This is why the
                // start must be set before the stop when loading a timer.
                if (value >= SelectedStartTime)
                {
                    selectedStopTime = value;
                }
                else
                {
                    selectedStopTime = SelectedStartTime;
                }

                RaisePropertyChanged(() => SelectedStopTime);
            }
        }

        /// <summary>
        /// The sub repeat mode.
        /// </summary>
        List<RepeatMode> subRepeatMode = new List<RepeatMode>();
        /// <summary>
        /// Gets or sets the sub repeat mode.
        /// </summary>
        /// <value>The sub repeat mode.</value>
        public List<RepeatMode> SubRepeatMode
        {
            get
            {
                // The three choices are added lazily on first read while the list is empty; a list
                // assigned through the setter with items is returned unchanged.
                if (subRepeatMode.Count == 0)
                {
                    subRepeatMode.Add(RepeatMode.Daily);
                    subRepeatMode.Add(RepeatMode.MontoFri);
                    subRepeatMode.Add(RepeatMode.Custom);
                }
                return subRepeatMode;
            }
            set
            {
                subRepeatMode = value;
                RaisePropertyChanged(() => SubRepeatMode);
            }
        }

        /// <summary>
        /// The selected repeat mode.
        /// </summary>
        RepeatMode selectedRepeatMode = RepeatMode.None;
        /// <summary>
        /// Gets or sets the selected repeat mode.
        /// </summary>
        /// <value>The selected repeat mode.</value>
        public RepeatMode SelectedRepeatMode
        {
            get { return selectedRepeatMode; }
            set
            {
                selectedRepeatMode = value;
                RaisePropertyChanged(() => SelectedRepeatMode);
            }
        }

        /// <summary>
        /// The selecteddays.
        /// </summary>
        string selecteddays = string.Empty;
        /// <summary>
        /// Gets or sets the selecteddays.
        /// </summary>
        /// <value>The selecteddays.</value>
        public string Selecteddays
        {
            get { return selecteddays; }
            set
            {
                selecteddays = value;
                OnPropertyChanged(nameof(Selecteddays));
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:HydraCrossPlatform.ViewModels.NewTimerPageViewModel"/> class.
        /// </summary>
        public NewTimerPageViewModel()
        {
            // Custom days list
            ObservableCollection<ListOfDays> listOfCustomDays = new ObservableCollection<ListOfDays>();
            // Seven entries in Monday to Sunday order, all unchecked; the custom-day dialog and
            // the saved day string both follow this order.
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Monday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Tuesday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Wednesday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Thursday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Friday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Saturday });
            listOfCustomDays.Add(new ListOfDays() { IsDayChecked = false, DayLabel = DaysofWeek.Sunday });
            ListOfCustomDays = listOfCustomDays;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Initializes the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="navigationData">Navigation data.</param>
        /// <param name="navigationData2">Navigation data2.</param>
        /// <param name="navigationData3">Navigation data3.</param>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // A timer collection as the first argument means the page owns that list and will
            // insert into or remove from it on save or delete.
            if (navigationData is ObservableCollection<DetectionTimerDetailsViewModel>)
            {
                IsCreated = true;
                TimerList = (navigationData as ObservableCollection<DetectionTimerDetailsViewModel>);
            }

            // A timer in the second argument switches the page to edit mode, overriding the create
            // flag set just above.
            if (navigationData2 != null && navigationData2 is DetectionTimerDetailsViewModel)
            {
                IsCreated = false;
                EditedTimer = (navigationData2 as DetectionTimerDetailsViewModel);
                EditedID = EditedTimer.Id;
                LblTimerTitle = AppResources.edittimer;
                CreateSaveButton = AppResources.save;
                // Start is assigned before stop so the stop setter compares against the edited
                // timer's start, not the previous start.
                SelectedStartTime = EditedTimer.StartTime;
                SelectedStopTime = EditedTimer.EndTime;
                Selecteddays = EditedTimer.Selecteddays ?? string.Empty;
                SelectedRepeatMode = EditedTimer.SelectedRepeatMode;
                // Any non-empty day string on the edited timer forces the repeat mode to Custom,
                // on the page and on the timer itself, whatever mode was stored.
                if (EditedTimer.Selecteddays != string.Empty)
                {
                    EditedTimer.Repeatmode = RepeatMode.Custom;
                    EditedTimer.SelectedRepeatMode = RepeatMode.Custom;
                    SelectedRepeatMode = EditedTimer.SelectedRepeatMode;
                }
                IsDeleteTimerVisible = true;
            }
        }
        #endregion

        #region Public Command Methods
        /// <summary>
        /// Gets the empty area tap gesture.
        /// </summary>
        /// <value>The empty area tap gesture.</value>
        public ICommand EmptyAreaTapGesture
        {
            get
            {
                return new Command(EmptyAreaTapGestureAsync);
            }
        }

        /// <summary>
        /// Empties the area tap gesture async.
        /// </summary>
        void EmptyAreaTapGestureAsync()
        {
            IsRepeatModeVisible = false;
        }

        /// <summary>
        /// Gets the item selected command.
        /// </summary>
        /// <value>The item selected command.</value>
        public ICommand ItemSelectedCommand
        {
            get
            {
                return new Command<object>(OnSelectItemAsync);
            }
        }

        /// <summary>
        /// Gets the checkbox button tap command.
        /// </summary>
        /// <value>The checkbox button tap command.</value>
        public ICommand CheckboxButtonTapCommand
        {
            get
            {
                return new Command<object>(OnSelectItemAsync);
            }
        }

        /// <summary>
        /// Raises the select item async event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnSelectItemAsync(object obj)
        {
            // Tapping a day toggles its checked state.
            if (obj is ListOfDays)
            {
                (obj as ListOfDays).IsDayChecked = !(obj as ListOfDays).IsDayChecked;
            }
        }

        /// <summary>
        /// Gets the repeat mode command.
        /// </summary>
        /// <value>The repeat mode command.</value>
        public ICommand RepeatModeCommand
        {
            get
            {
                return new Command(RepeatModeCommandAsync);
            }
        }

        /// <summary>
        /// Repeats the mode command async.
        /// </summary>
        void RepeatModeCommandAsync()
        {
            IsRepeatModeVisible = true;
        }

        /// <summary>
        /// Gets the daily command.
        /// </summary>
        /// <value>The daily command.</value>
        public ICommand DailyCommand
        {
            get
            {
                return new Command(DailyCommandAsync);
            }
        }

        /// <summary>
        /// Dailies the command async.
        /// </summary>
        void DailyCommandAsync()
        {
            IsRepeatModeVisible = false;
            SelectedRepeatMode = RepeatMode.Daily;
        }

        /// <summary>
        /// Gets the mon to fri command.
        /// </summary>
        /// <value>The mon to fri command.</value>
        public ICommand MonToFriCommand
        {
            get
            {
                return new Command(MonToFriCommandAsync);
            }
        }

        /// <summary>
        /// Mons to fri command async.
        /// </summary>
        void MonToFriCommandAsync()
        {
            IsRepeatModeVisible = false;
            SelectedRepeatMode = RepeatMode.MontoFri;
        }

        /// <summary>
        /// Gets the custom repeat command.
        /// </summary>
        /// <value>The custom repeat command.</value>
        public ICommand CustomRepeatCommand
        {
            get
            {
                return new Command(CustomRepeatCommandAsync);
            }
        }

        /// <summary>
        /// Customs the repeat command async.
        /// </summary>
        void CustomRepeatCommandAsync()
        {
            // Two passes per day: the edited timer's repeat days are applied first, then any days
            // already chosen on this page overwrite them, so choices made since opening the page
            // win.
            foreach (var item in ListOfCustomDays)
            {
                if (EditedTimer != null)
                {
                    // Matching is a substring test on the day name, so the stored text only needs
                    // to contain the name, in any format.
                    if (EditedTimer.RepeatDays.Contains(Convert.ToString(item.DayLabel)))
                    {
                        item.IsDayChecked = true;
                    }
                    else
                    {
                        item.IsDayChecked = false;
                    }
                }

                if (Selecteddays != string.Empty)
                {
                    if (Selecteddays.Contains(Convert.ToString(item.DayLabel)))
                    {
                        item.IsDayChecked = true;
                    }
                    else
                    {
                        item.IsDayChecked = false;
                    }
                }
            }

            IsRepeatModeVisible = false;
            IsCustomRepeatVisible = true;
        }

        /// <summary>
        /// Gets the cancel day command.
        /// </summary>
        /// <value>The cancel day command.</value>
        public ICommand CancelDayCommand
        {
            get
            {
                return new Command(CancelDayCommandAsync);
            }
        }

        async void CancelDayCommandAsync()
        {
            // Despite its name, this flag is true when at least one day is checked.
            bool IsNoDayChecked = false;
            foreach (ListOfDays items in ListOfCustomDays)
            {
                if (items.IsDayChecked)
                {
                    IsNoDayChecked = true;
                }
            }

            // Closing with no day checked asks for confirmation; declining leaves the custom-day
            // dialog open.
            if (!IsNoDayChecked)
            {
                var alert = await DialogService.ConfirmAlertAsync("You have not selected any day. Do you want to continue", "Warning", "CONTINUE", "CANCEL");
                if (alert)
                {
                    IsCustomRepeatVisible = false;
                }
            }
            else
            {
                IsCustomRepeatVisible = false;
            }
        }

        /// <summary>
        /// Gets the ok day command.
        /// </summary>
        /// <value>The ok day command.</value>
        public ICommand OkDayCommand
        {
            get
            {
                return new Command(OkDayCommandAsync);
            }
        }

        /// <summary>
        /// Oks the day command async.
        /// </summary>
        void OkDayCommandAsync()
        {
            // The day string is rebuilt from scratch in list order, e.g. Monday and Friday checked
            // gives "Monday, Friday". With no day checked it stays empty but the mode is still set
            // to Custom.
            Selecteddays = string.Empty;
            foreach (ListOfDays items in ListOfCustomDays)
            {
                if (items.IsDayChecked)
                {
                    if (string.IsNullOrWhiteSpace(Selecteddays))
                    {
                        Selecteddays = Convert.ToString(items.DayLabel);
                    }
                    else
                    {
                        Selecteddays = Selecteddays + ", " + items.DayLabel;
                    }
                }
            }

            SelectedRepeatMode = RepeatMode.Custom;
            IsCustomRepeatVisible = false;
        }

        /// <summary>
        /// Gets the delete timer page command.
        /// </summary>
        /// <value>The delete timer page command.</value>
        public ICommand DeleteTimerPageCommand
        {
            get
            {
                return new Command(DeleteTimerPageCommandAsync);
            }
        }

        /// <summary>
        /// Deletes the timer page command async.
        /// </summary>
        async void DeleteTimerPageCommandAsync()
        {
            var alert = await DialogService.ConfirmAlertAsync("Do you want to delete the timer?", "Delete Timer", "DELETE", "CANCEL");

            if (alert && EditedTimer != null)
            {
                // A timer with a non-zero Id is also flagged deleted before removal; one with Id 0
                // is only removed from the list.
                if (EditedTimer.Id != 0)
                {
                    EditedTimer.CheckDeleted = true;
                }
                TimerList.Remove(EditedTimer);
                // Listeners receive the whole updated list under "CreatedTimer" before the page
                // goes back.
                MessagingCenter.Send(TimerList, "CreatedTimer");
                await NavigationService.NavigateBackAsync();
            }
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public ICommand CloseCommand
        {
            get
            {
                return new Command(CloseCommandAsync);
            }
        }

        /// <summary>
        /// Closes the command async.
        /// </summary>
        async void CloseCommandAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Gets the save device command.
        /// </summary>
        /// <value>The save device command.</value>
        public ICommand SaveDeviceCommand
        {
            get
            {
                return new Command(SaveDeviceCommandAsync);
            }
        }

        /// <summary>
        /// Saves the device command async.
        /// </summary>
        async void SaveDeviceCommandAsync()
        {
            DetectionTimerDetailsViewModel createTimer;
            if (IsCreated)
            {
               // A new timer is placed at the top of the list. Start and stop are also stored as
               // text in the default TimeSpan format, e.g. "08:30:00".
               createTimer = new DetectionTimerDetailsViewModel();
               createTimer.StartTime = SelectedStartTime;
               createTimer.SelectedStartTimestr = SelectedStartTime.ToString();
                createTimer.EndTime = SelectedStopTime;
                createTimer.SelectedStopTimestr = SelectedStopTime.ToString();
                createTimer.Selecteddays = Selecteddays;
                createTimer.SelectedRepeatMode = SelectedRepeatMode;
                TimerList.Insert(0, createTimer);
            }
            else
            {
                // The edited timer is removed and reinserted at index 0, so saving an edit moves
                // it to the top of the list.
                TimerList.Remove(EditedTimer);
                EditedTimer.StartTime = SelectedStartTime;
                EditedTimer.SelectedStartTimestr = SelectedStartTime.ToString();
                EditedTimer.EndTime = SelectedStopTime;
                EditedTimer.SelectedStopTimestr = SelectedStopTime.ToString();
                EditedTimer.Selecteddays = SelectedRepeatMode == RepeatMode.Custom ? Selecteddays : string.Empty;
                EditedTimer.SelectedRepeatMode = SelectedRepeatMode;
                TimerList.Insert(0, EditedTimer);
            }

            MessagingCenter.Send(TimerList, "CreatedTimer");
            await NavigationService.NavigateBackAsync();
            // Runs only after navigating back, removing this page's subscription to "CreatedTimer"
            // if it has one.
            MessagingCenter.Unsubscribe<ObservableCollection<DetectionTimerDetailsViewModel>>(this, "CreatedTimer");
        }
        #endregion
    }

    /// <summary>
    /// List of days.
    /// </summary>
    public class ListOfDays:ViewModelBase
    {

        /// <summary>
        /// The state of the is day checked.
        /// </summary>
        bool isDayChecked;
        /// <summary>
        /// Gets or sets the day label.
        /// </summary>
        /// <value>The day label.</value>
        public DaysofWeek DayLabel
        {
            // Defaults to None until a real day is assigned.
            get => dayLabel;
            set
            {
                dayLabel = value;
                RaisePropertyChanged(() => DayLabel);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is day checked.
        /// </summary>
        /// <value><c>true</c> if is day checked; otherwise, <c>false</c>.</value>
        public bool IsDayChecked
        {
            get { return isDayChecked; }
            set
            {
                isDayChecked = value;
                RaisePropertyChanged(() => IsDayChecked);
            }
        }
        DaysofWeek dayLabel = DaysofWeek.None;

    }
}
