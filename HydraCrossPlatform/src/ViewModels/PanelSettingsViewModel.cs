/*
 * Backs a Xamarin.Forms page that edits a panel's general options. InitializeAsync copies a
 * GeneralOptionsDataModel into bindable properties, the page edits them through those properties
 * and the commands, and BackCommandAsync copies them into a new model, broadcasts it through
 * MessagingCenter and navigates back. Several setters keep paired values in step:
 * SelectedStageVales and SelectedDateFormat write the Stage and DateFormat booleans, enumLoops
 * sets NumberOfLoops, which picks the highlighted loop label, and SelectedDetectionMode decides
 * which timer sections are visible. The detection timer list is edited on NewTimerPageViewModel
 * and comes back through the "CreatedTimer" message that the constructor subscribes to.
 */
namespace HydraCrossPlatform.ViewModels
{
    #region USING DIRECTIVES
    using HydraCrossPlatform.Controls;
    using HydraCrossPlatform.ViewModels.UIModels;
    using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
    using Honeywell.EVVOTRO.Tools.WelnoTec;
    using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
    using Honeywell.EVVOTRO.Tools.DataAccess;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;


    #endregion USING DIRECTIVES
    /// <summary>
    /// IsBusy, NavigationService, RaisePropertyChanged and OnPropertyChanged are used here without
    /// being declared in this class, so they come from ViewModelBase.
    /// </summary>
    public class PanelSettingsViewModel : ViewModelBase
    {
        #region EVENT HANDLER
        /// <summary>
        /// Chooses the message name that BackCommandAsync sends. InitializeAsync sets it false when
        /// the second navigation argument is an int loop count, and true otherwise. It is a plain
        /// public field, so changing it raises no property change.
        /// </summary>
        public bool FromJob;
        #endregion EVENT HANDLER

        #region PRIVATE PROPERTIES
        /// <summary>
        /// The general section starts expanded: this flag is true, generalSettingsHeight is Auto
        /// and its icon is Collapse.png. The detection section starts hidden, with height 0 and the
        /// Expand.png icon.
        /// </summary>
        private bool isGeneralSettingVisible = true;
        private bool isDetectionModeSettingVisible;
        private bool isSensitivityVisible;
        private bool isDelayedVisible;
        private bool isVerificationVisible;
        private GridLength generalSettingsHeight = GridLength.Auto;
        private GridLength detectionModesHeight = 0;
        /// <summary>
        /// The icon names also serve as the expand state. The expand/collapse commands compare them
        /// with "Expand.png" and "Collapse.png" to decide which way to toggle, so renaming the
        /// images means changing those comparisons too.
        /// </summary>
        private string genralExpandCollapseIcon = "Collapse.png";
        private string detectionExpandCollapseIcon = "Expand.png";
        /// <summary>
        /// Replaced as a whole by InitializeAsync and by ShowListOfTimers, never cleared in place.
        /// </summary>
        private ObservableCollection<DetectionTimerDetailsViewModel> listOfTimers = new ObservableCollection<DetectionTimerDetailsViewModel>();
        private List<DetectionMode> subDetectionMode = new List<DetectionMode>();
        /// <summary>
        /// The default is Sensitivity, but a field initializer bypasses the property setter.
        /// IsSensitivityVisible, IsDelayedVisible and IsVerificationVisible therefore stay false
        /// until SelectedDetectionMode is assigned, as InitializeAsync does when it is given
        /// settings.
        /// </summary>
        private DetectionMode selectedDetectionMode = DetectionMode.Sensitivity;
        /// <summary>
        /// The delay defaults of 60 and 120 sum to 180, within the 600 cap that the DelayedT1 and
        /// DelayedT2 setters enforce on their sum.
        /// </summary>
        private int delayedT1 = 60;
        private int verificationT2 = 60;
        private int delayedT2 = 120;
        private int verificationT1 = 60;
        /// <summary>
        /// These colours match NumberOfLoops starting at 1: the one-loop label is White and the
        /// other two are grey.
        /// </summary>
        private string textColor01 = "White";
        private string textColor02 = "#9D9D9D";
        private string textColor04 = "#9D9D9D";
        private bool fatFBFFitted;
        private SysIOSounder2 sysIOSounder2;
        private string phoneNo = "0000000000";
        /// <summary>
        /// CreatedTimeStamp, LastModifiedTimeStamp and MinimumServiceDate are never loaded from or
        /// written to the model in this class, so they keep the time this instance was built unless
        /// set from elsewhere.
        /// </summary>
        private DateTime createdTimeStamp = DateTime.Now;
        private DateTime lastModifiedTimeStamp = DateTime.Now;
        private DateTime minimumServiceDate = DateTime.Now;
        private DateTime nextServiceDate = DateTime.Now;
        private PanelLanguage _enuPanelLanguage = PanelLanguage.English;
        private string softwareVersion = string.Empty;
        private int accessTimeout;
        private int noRepeaters;
        private int inhibitTimeout;
        private bool logDiagnostics;
        private bool automaticResound;
        private int defaultSndrMode;
        private bool extendedPSU;
        private bool sndrGrpDisable;
        private bool panelNetwork;
        private bool dateFormat;
        private bool stage;
        private bool issysIOcardSND;
        private bool deviceBlinking;
        private Loops _enumLoops;
        /// <summary>
        /// Starts at 1, in step with the initial text colours. enumLoops and NumberOfLoops are only
        /// tied together when enumLoops is assigned.
        /// </summary>
        private int numberOfLoops = 1;
        /// <summary>
        /// The option lists below start empty and are filled by their getters on the first read.
        /// </summary>
        private List<SysIOSounder2> subSysIOList = new List<SysIOSounder2>();
        private List<PanelLanguage> subPanellaunList = new List<PanelLanguage>();
        private SysIOSounder2 selectedSubSysIOType;
        private PanelLanguage selectedPanelLanguage = PanelLanguage.English;
        private List<DateFormatType> subDateFormat = new List<DateFormatType>();
        private DateFormatType selectedDateFormat;
        private List<StageVales> subStageVales = new List<StageVales>();
        private StageVales selectedStageVales;
        #endregion PRIVATE PROPERTIES 

        #region CONSTRUCTOR
        /// <summary>
        /// Registers this instance for "CreatedTimer" messages whose sender is a timer collection.
        /// Each such message replaces ListOfTimers with the sent collection through
        /// ShowListOfTimers.
        /// </summary>
        public PanelSettingsViewModel()
        {
            MessagingCenter.Subscribe<ObservableCollection<DetectionTimerDetailsViewModel>>(this, "CreatedTimer", ShowListOfTimers);
        }
        #endregion CONSTRUCTOR

        #region NAVIGATION
        /// <summary>
        /// When navigationData is not null, it must be a GeneralOptionsDataModel whose values are
        /// copied into the properties. When navigationData2 is an int, it is the panel's loop count
        /// and overrides the loops taken from the settings. navigationData3 is not read.
        /// </summary>
        public async override Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // All property assignments run on the main thread, where the page's bindings and the
            // timer list are read. IsBusy stays true until every field, timer and the loop
            // override have been applied.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                // Raises the busy flag before any property is assigned, so bindings on IsBusy see
                // it for the whole load.
                IsBusy = true;

                if (navigationData != null)
                {
                    // The cast uses as, so a non-null argument of another type leaves
                    // GeneralOptionSettings null, and the next line then throws
                    // NullReferenceException.
                    GeneralOptionSettings = navigationData as GeneralOptionsDataModel;
                    SoftwareVersion = GeneralOptionSettings.SoftwareVersion;

                    DeviceBlinking = GeneralOptionSettings.DeviceBlinking;
                    IssysIOcardSND = GeneralOptionSettings.IssysIOcardSND;
                    FatFBFFitted = GeneralOptionSettings.FatFBFFitted;
                    NextServiceDate = GeneralOptionSettings.NextServiceDate;
                    SoftwareVersion = GeneralOptionSettings.SoftwareVersion;
                    AccessTimeout = GeneralOptionSettings.AccessTimeout;
                    NoRepeaters = GeneralOptionSettings.NoRepeaters;
                    InhibitTimeout = GeneralOptionSettings.InhibitTimeout;
                    LogDiagnostics = GeneralOptionSettings.LogDiagnostics;
                    AutomaticResound = GeneralOptionSettings.AutomaticResound;
                    ExtendedPSU = GeneralOptionSettings.ExtendedPSU;
                    SndrGrpDisable = GeneralOptionSettings.SndrGrpDisable;
                    DefaultSndrMode = GeneralOptionSettings.DefaultSndrMode;
                    PanelNetwork = GeneralOptionSettings.PanelNetwork;
                    PhoneNo = GeneralOptionSettings.PhoneNo;
                    // Stage is then expressed as the picker value. The SelectedStageVales setter
                    // writes Stage back, so false maps to Monitor and true to Control, and both
                    // stay in agreement.
                    Stage = GeneralOptionSettings.Stage;
                    if (!Stage)
                    {
                        SelectedStageVales = StageVales.Monitor;
                    }
                    else
                    {
                        SelectedStageVales = StageVales.Control;
                    }
                    SelectedSubSysIOType = GeneralOptionSettings.SysIOSounder2;
                    // Both the picker selection and enuPanelLanguage get the stored language.
                    // BackCommandAsync saves SelectedPanelLanguage, so a change made through the
                    // picker is the one that reaches the model.
                    SelectedPanelLanguage = GeneralOptionSettings.enuPanelLanguage;
                    enuPanelLanguage = GeneralOptionSettings.enuPanelLanguage;
                    // Same round trip as Stage: false selects MMDDYYYY and true selects DDMMYYYY,
                    // and the SelectedDateFormat setter writes the same boolean back.
                    DateFormat = GeneralOptionSettings.DateFormat;
                    if (!DateFormat)
                    {
                        SelectedDateFormat = DateFormatType.MMDDYYYY;
                    }
                    else
                    {
                        SelectedDateFormat = DateFormatType.DDMMYYYY;
                    }
                    // Runs the enumLoops setter, which also sets NumberOfLoops and the loop label
                    // colours. An int loop count in navigationData2 replaces this further down.
                    enumLoops = GeneralOptionSettings.enumLoops;
                    // Assigned through the property so that its setter updates the section
                    // visibility flags before the timer values are loaded.
                    SelectedDetectionMode = GeneralOptionSettings.Detectionmode;
                    if (SelectedDetectionMode == DetectionMode.Delayed)
                    {
                        // T2 is cleared first, so the loaded T1 is not clamped against the default
                        // T2 of 120, and T2 is then clamped against the loaded T1. For example,
                        // loading 500 then 100 keeps both. Delay values are read only in
                        // DelayedAlarm mode. Otherwise the field defaults of 60 and 120 stay in
                        // place.
                        delayedT2 = 0;
                        DelayedT1 = GeneralOptionSettings.DelayT1;
                        DelayedT2 = GeneralOptionSettings.DelayT2;
                    }
                    else if (SelectedDetectionMode == DetectionMode.Verification)
                    {
                        VerificationT1 = GeneralOptionSettings.VerificationT1;
                        VerificationT2 = GeneralOptionSettings.VerificationT2;
                    }
                    // A fresh collection is created, so loading again does not append to timers
                    // from an earlier load. A null or empty stored list leaves the page with an
                    // empty list.
                    ListOfTimers = new ObservableCollection<DetectionTimerDetailsViewModel>();
                    if (GeneralOptionSettings.ListofTimers != null)
                    {
                        if (GeneralOptionSettings.ListofTimers.Count > 0)
                        {
                            foreach (var item in GeneralOptionSettings.ListofTimers)
                            {
                                var timer = new DetectionTimerDetailsViewModel();
                                // A zero Id is treated as unset and is not copied, so timer.Id
                                // keeps the value the new view model starts with.
                                if (item.Id != 0)
                                {
                                    timer.Id = item.Id;
                                }
                                timer.StartTime = item.StartTime;
                                timer.SelectedStartTimestr = item.StartTime.ToString();
                                timer.EndTime = item.EndTime;
                                timer.SelectedStopTimestr = item.EndTime.ToString();
                                // Selecteddays and SelectedRepeatMode get the same values as
                                // RepeatDays and Repeatmode, so the selection fields and the
                                // stored fields start equal.
                                timer.Selecteddays = item.RepeatDays;
                                timer.SelectedRepeatMode = item.Repeatmode;
                                timer.Repeatmode = item.Repeatmode;
                                timer.RepeatDays = item.RepeatDays;
                                timer.StartTime = item.StartTime;
                                timer.EndTime = item.EndTime;
                                ListOfTimers.Add(timer);
                            }
                        }
                    }
                    // Reset to 0 before the check, so a load whose model has Id 0 does not keep an
                    // Id from an earlier load. BackCommandAsync copies the Id to the new model
                    // only when it is non-zero.
                    GeneralOptionID = 0;
                    if (GeneralOptionSettings.Id != 0)
                    {
                        GeneralOptionID = GeneralOptionSettings.Id;
                    }
                }


                // An int second argument sets FromJob to false, so BackCommandAsync later sends
                // CreatedPanelAdvanceSettings. The value 1 selects OneLoop, 2 selects TwoLoop, and
                // any other int, such as 0 or 3, falls through to FourLoop. Each assignment runs
                // the enumLoops setter, so NumberOfLoops becomes 1, 2 or 4.
                if (navigationData2 != null && navigationData2 is int)
                {
                    FromJob = false;
                    if ((int)navigationData2 == 1)
                    {
                        enumLoops = Loops.OneLoop;
                    }
                    else if ((int)navigationData2 == 2)
                    {
                        enumLoops = Loops.TwoLoop;
                    }
                    else
                    {
                        enumLoops = Loops.FourLoop;
                    }
                }
                else
                {
                    // A null or non-int second argument means FromJob is true, so BackCommandAsync
                    // sends CreatedJobAdvanceSettings. Any loop value copied from navigationData
                    // stays in place.
                    FromJob = true;

                }
                // Yields once before clearing IsBusy, so the flag is cleared in a later
                // continuation rather than in the same pass as the assignments above.
                await Task.Yield();
                IsBusy = false;
            });
        }
        
        /// <summary>
        /// Holds the Id of the loaded settings. It is 0 when no settings were passed or when the
        /// stored Id is 0.
        /// </summary>
        public int GeneralOptionID { get; set; }
        /// <summary>
        /// BackCommandAsync replaces this with a new model, so after the page goes back it no
        /// longer refers to the object passed into InitializeAsync.
        /// </summary>
        public GeneralOptionsDataModel GeneralOptionSettings { get; set; }


        #region PUBLIC PROPERTIES
        public bool IsGeneralSettingVisible
        {
            get
            {
                return isGeneralSettingVisible;
            }
            set
            {
                isGeneralSettingVisible = value;
                RaisePropertyChanged(() => IsGeneralSettingVisible);
            }
        }
        public bool IsDetectionModeSettingVisible
        {
            get
            {
                return isDetectionModeSettingVisible;
            }
            set
            {
                isDetectionModeSettingVisible = value;
                RaisePropertyChanged(() => IsDetectionModeSettingVisible);
            }
        }
        /// <summary>
        /// Auto while the general section is expanded and 0 when it is collapsed. The 0 is assigned
        /// through GridLength's implicit conversion from a number, which gives an absolute zero
        /// height. This setter and DetectionModesHeight raise the change by a string name, so
        /// renaming either property means updating that string.
        /// </summary>
        public GridLength GeneralSettingsHeight
        {
            get
            {
                return generalSettingsHeight;
            }
            set
            {
                generalSettingsHeight = value;
                OnPropertyChanged("GeneralSettingsHeight");
            }
        }
        /// <summary>
        /// Star while expanded, so the detection section takes the grid space left over. It is 0
        /// while collapsed.
        /// </summary>
        public GridLength DetectionModesHeight
        {
            get
            {
                return detectionModesHeight;
            }
            set
            {
                detectionModesHeight = value;
                OnPropertyChanged("DetectionModesHeight");
            }
        }
        public string GenralExpandCollapseIcon
        {
            get
            {
                return genralExpandCollapseIcon;
            }
            set
            {
                genralExpandCollapseIcon = value;
                RaisePropertyChanged(() => GenralExpandCollapseIcon);
            }
        }
        public string DetectionExpandCollapseIcon
        {
            get
            {
                return detectionExpandCollapseIcon;
            }
            set
            {
                detectionExpandCollapseIcon = value;
                RaisePropertyChanged(() => DetectionExpandCollapseIcon);
            }
        }
        /// <summary>
        /// Assigning a new collection raises a change so that bindings switch to it. Adding or
        /// removing items in place is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<DetectionTimerDetailsViewModel> ListOfTimers
        {
            get
            {
                return listOfTimers;
            }
            set
            {
                listOfTimers = value;
                RaisePropertyChanged(() => ListOfTimers);
            }
        }
        /// <summary>
        /// The getter only checks Count, so assigning an empty list through the setter means the
        /// next read fills it again with the four modes. The other option lists behave the same
        /// way.
        /// </summary>
        public List<DetectionMode> SubDetectionMode
        {
            get
            {
                // The modes are added on the first read only, so each read lists them once.
                if (subDetectionMode.Count > 0)
                    return subDetectionMode;
                subDetectionMode.Add(DetectionMode.NoAction);
                subDetectionMode.Add(DetectionMode.Sensitivity);
                subDetectionMode.Add(DetectionMode.Delayed);
                subDetectionMode.Add(DetectionMode.Verification);
                return subDetectionMode;
            }
            set
            {
                subDetectionMode = value;
                RaisePropertyChanged(() => SubDetectionMode);
            }
        }
        /// <summary>
        /// Each mode sets all three visibility flags. NoAction hides every timer section,
        /// Sensitivity shows only sensitivity, Delayed shows delayed plus sensitivity, and
        /// Verification shows verification plus sensitivity. Any other value is stored but leaves
        /// the flags as they were.
        /// </summary>
        public DetectionMode SelectedDetectionMode
        {
            get
            {
                return selectedDetectionMode;
            }
            set
            {
                selectedDetectionMode = value;
                if (value == DetectionMode.NoAction)
                {
                    IsVerificationVisible = false;
                    IsSensitivityVisible = false;
                    IsDelayedVisible = false;
                }
                else if (value == DetectionMode.Sensitivity)
                {
                    IsSensitivityVisible = true;
                    IsVerificationVisible = false;
                    IsDelayedVisible = false;
                }
                else if (value == DetectionMode.Delayed)
                {
                    IsDelayedVisible = true;
                    IsVerificationVisible = false;
                    IsSensitivityVisible = true;
                }
                else if (value == DetectionMode.Verification)
                {
                    IsVerificationVisible = true;
                    IsSensitivityVisible = true;
                    IsDelayedVisible = false;
                }
                RaisePropertyChanged(() => SelectedDetectionMode);
            }
        }
        public bool IsSensitivityVisible
        {
            get
            {
                return isSensitivityVisible;
            }
            set
            {
                isSensitivityVisible = value;
                RaisePropertyChanged(() => IsSensitivityVisible);
            }
        }
        public bool IsDelayedVisible
        {
            get
            {
                return isDelayedVisible;
            }
            set
            {
                isDelayedVisible = value;
                RaisePropertyChanged(() => IsDelayedVisible);
            }
        }
        public bool IsVerificationVisible
        {
            get
            {
                return isVerificationVisible;
            }
            set
            {
                isVerificationVisible = value;
                RaisePropertyChanged(() => IsVerificationVisible);
            }
        }
        /// <summary>
        /// Caps T1 so that T1 plus DelayedT2 is at most 600. For example, with T2 at 120, setting
        /// 550 gives 670, so T1 becomes 600 - 120 = 480. Only this upper cap is applied. The change
        /// notification then carries the capped value back to the bound control.
        /// </summary>
        public int DelayedT1
        {
            get
            {
                return delayedT1;
            }
            set
            {
                if (value + DelayedT2 > 600)
                {
                    value = 600 - DelayedT2;
                }
                delayedT1 = value;
                RaisePropertyChanged(() => DelayedT1);
            }
        }
        /// <summary>
        /// No cap is applied to either verification time, unlike the delayed pair, so stored or
        /// entered values are kept as given.
        /// </summary>
        public int VerificationT2
        {
            get
            {
                return verificationT2;
            }
            set
            {
                verificationT2 = value;
                RaisePropertyChanged(() => VerificationT2);
            }
        }
        /// <summary>
        /// Works like DelayedT1: with T1 at 60, setting 590 gives 650, so T2 becomes 540. Each
        /// setter caps against the other's current value, so the order of assignment decides which
        /// of the two is reduced.
        /// </summary>
        public int DelayedT2
        {
            get
            {
                return delayedT2;
            }
            set
            {
                if (value + DelayedT1 > 600)
                {
                    value = 600 - DelayedT1;
                }
                delayedT2 = value;
                RaisePropertyChanged(() => DelayedT2);
            }
        }
        public int VerificationT1
        {
            get
            {
                return verificationT1;
            }
            set
            {
                verificationT1 = value;
                RaisePropertyChanged(() => VerificationT1);
            }
        }
        public string TextColor01
        {
            get
            {
                return textColor01;
            }
            set
            {
                textColor01 = value;
                RaisePropertyChanged(() => TextColor01);
            }
        }
        public string TextColor02
        {
            get
            {
                return textColor02;
            }
            set
            {
                textColor02 = value;
                RaisePropertyChanged(() => TextColor02);
            }
        }
        public string TextColor04
        {
            get
            {
                return textColor04;
            }
            set
            {
                textColor04 = value;
                RaisePropertyChanged(() => TextColor04);
            }
        }
        public bool FatFBFFitted
        {
            get
            {
                return fatFBFFitted;
            }
            set
            {
                fatFBFFitted = value;
                RaisePropertyChanged(() => FatFBFFitted);
            }
        }
        /// <summary>
        /// InitializeAsync and BackCommandAsync do not read this property. They use
        /// SelectedSubSysIOType for the model's SysIOSounder2.
        /// </summary>
        public SysIOSounder2 SysIOSounder2
        {
            get
            {
                return sysIOSounder2;
            }
            set
            {
                sysIOSounder2 = value;
                RaisePropertyChanged(() => SysIOSounder2);
            }
        }
        public string PhoneNo
        {
            get
            {
                return phoneNo;
            }
            set
            {
                phoneNo = value;
                RaisePropertyChanged(() => PhoneNo);
            }
        }
        public DateTime CreatedTimeStamp
        {
            get
            {
                return createdTimeStamp;
            }
            set
            {
                createdTimeStamp = value;
                RaisePropertyChanged(() => CreatedTimeStamp);
            }
        }
        public DateTime LastModifiedTimeStamp
        {
            get
            {
                return lastModifiedTimeStamp;
            }
            set
            {
                lastModifiedTimeStamp = value;
                RaisePropertyChanged(() => LastModifiedTimeStamp);
            }
        }
        public DateTime MinimumServiceDate
        {
            get
            {
                return minimumServiceDate;
            }
            set
            {
                minimumServiceDate = value;
                RaisePropertyChanged(() => MinimumServiceDate);
            }
        }
        public DateTime NextServiceDate
        {
            get
            {
                return nextServiceDate;
            }
            set
            {
                nextServiceDate = value;
                RaisePropertyChanged(() => NextServiceDate);
            }
        }
        /// <summary>
        /// Loaded from the model but not written back. BackCommandAsync saves SelectedPanelLanguage
        /// into the model's enuPanelLanguage instead.
        /// </summary>
        public PanelLanguage enuPanelLanguage
        {
            get
            {
                return _enuPanelLanguage;
            }
            set
            {
                _enuPanelLanguage = value;
                RaisePropertyChanged(() => enuPanelLanguage);
            }
        }
        public string SoftwareVersion
        {
            get
            {
                return softwareVersion;
            }
            set
            {
                softwareVersion = value;
                RaisePropertyChanged(() => SoftwareVersion);
            }
        }
        public int AccessTimeout
        {
            get
            {
                return accessTimeout;
            }
            set
            {
                accessTimeout = value;
                RaisePropertyChanged(() => AccessTimeout);
            }
        }
        public int NoRepeaters
        {
            get
            {
                return noRepeaters;
            }
            set
            {
                noRepeaters = value;
                RaisePropertyChanged(() => NoRepeaters);
            }
        }
        public int InhibitTimeout
        {
            get
            {
                return inhibitTimeout;
            }
            set
            {
                inhibitTimeout = value;
                RaisePropertyChanged(() => InhibitTimeout);
            }
        }
        public bool LogDiagnostics
        {
            get
            {
                return logDiagnostics;
            }
            set
            {
                logDiagnostics = value;
                RaisePropertyChanged(() => LogDiagnostics);
            }
        }
        public bool AutomaticResound
        {
            get
            {
                return automaticResound;
            }
            set
            {
                automaticResound = value;
                RaisePropertyChanged(() => AutomaticResound);
            }
        }
        public int DefaultSndrMode
        {
            get
            {
                return defaultSndrMode;
            }
            set
            {
                defaultSndrMode = value;
                RaisePropertyChanged(() => DefaultSndrMode);
            }
        }
        public bool ExtendedPSU
        {
            get
            {
                return extendedPSU;
            }
            set
            {
                extendedPSU = value;
                RaisePropertyChanged(() => ExtendedPSU);
            }
        }
        public bool SndrGrpDisable
        {
            get
            {
                return sndrGrpDisable;
            }
            set
            {
                sndrGrpDisable = value;
                RaisePropertyChanged(() => SndrGrpDisable);
            }
        }
        public bool PanelNetwork
        {
            get
            {
                return panelNetwork;
            }
            set
            {
                panelNetwork = value;
                RaisePropertyChanged(() => PanelNetwork);
            }
        }
        /// <summary>
        /// False stands for MMDDYYYY and true for DDMMYYYY. SelectedDateFormat's setter writes this
        /// value, but setting DateFormat directly does not change SelectedDateFormat.
        /// </summary>
        public bool DateFormat
        {
            get
            {
                return dateFormat;
            }
            set
            {
                dateFormat = value;
                RaisePropertyChanged(() => DateFormat);
            }
        }
        /// <summary>
        /// False stands for Monitor and true for Control. SelectedStageVales's setter writes this
        /// value, but setting Stage directly does not change SelectedStageVales.
        /// </summary>
        public bool Stage
        {
            get
            {
                return stage;
            }
            set
            {
                stage = value;
                RaisePropertyChanged(() => Stage);
            }
        }
        public bool IssysIOcardSND
        {
            get
            {
                return issysIOcardSND;
            }
            set
            {
                issysIOcardSND = value;
                RaisePropertyChanged(() => IssysIOcardSND);
            }
        }
        public bool DeviceBlinking
        {
            get
            {
                return deviceBlinking;
            }
            set
            {
                deviceBlinking = value;
                RaisePropertyChanged(() => DeviceBlinking);
            }
        }
        /// <summary>
        /// Maps OneLoop, TwoLoop and FourLoop to 1, 2 and 4 loops. Any other Loops value is stored
        /// but leaves NumberOfLoops and the label highlight unchanged. BackCommandAsync saves this
        /// value, not NumberOfLoops.
        /// </summary>
        public Loops enumLoops
        {
            get
            {
                return _enumLoops;
            }
            set
            {
                _enumLoops = value;
                #region number of loops
                if (value == Loops.OneLoop)
                {
                    NumberOfLoops = 1;
                }
                else if (value == Loops.TwoLoop)
                {
                    NumberOfLoops = 2;
                }
                else if (value == Loops.FourLoop)
                {
                    NumberOfLoops = 4;
                }
                #endregion number of loops
                RaisePropertyChanged(() => enumLoops);
            }
        }
        /// <summary>
        /// Highlights the label for the chosen count in White and greys the other two. For example,
        /// 2 makes TextColor02 White and TextColor01 and TextColor04 #9D9D9D. Counts other than 1,
        /// 2 and 4 change no colour. Setting this property does not update enumLoops.
        /// </summary>
        public int NumberOfLoops
        {
            get
            {
                return numberOfLoops;
            }
            set
            {
                numberOfLoops = value;
                if (value == 1)
                {
                    TextColor01 = "White";
                    TextColor02 = "#9D9D9D";
                    TextColor04 = "#9D9D9D";
                }
                else if (value == 2)
                {
                    TextColor02 = "White";
                    TextColor01 = "#9D9D9D";
                    TextColor04 = "#9D9D9D";
                }
                else if (value == 4)
                {
                    TextColor04 = "White";
                    TextColor01 = "#9D9D9D";
                    TextColor02 = "#9D9D9D";
                }
                RaisePropertyChanged(() => NumberOfLoops);
            }
        }
        /// <summary>
        /// Holds the two sounder 2 choices for the picker bound to SelectedSubSysIOType.
        /// </summary>
        public List<SysIOSounder2> SubSysIOList
        {
            get
            {
                // The sounder 2 types are added on the first read only, so each read lists them once.
                if (subSysIOList.Count > 0)
                    return subSysIOList;
                subSysIOList.Add(SysIOSounder2.AUX);
                subSysIOList.Add(SysIOSounder2.SND);
                return subSysIOList;
            }
            set
            {
                subSysIOList = value;
                RaisePropertyChanged(() => SubSysIOList);
            }
        }
        /// <summary>
        /// This selection is what BackCommandAsync writes to the model's SysIOSounder2.
        /// </summary>
        public SysIOSounder2 SelectedSubSysIOType
        {
            get
            {
                return selectedSubSysIOType;
            }
            set
            {
                selectedSubSysIOType = value;
                RaisePropertyChanged(() => SelectedSubSysIOType);
            }
        }
        /// <summary>
        /// Holds every panel language the picker offers. The order of the Add calls is the order of
        /// the list.
        /// </summary>
        public List<PanelLanguage> SubPanellaunList
        {
            get
            {
                // The languages are added on the first read only, so each read lists them once.
                if (subPanellaunList.Count > 0)
                    return subPanellaunList;
                subPanellaunList.Add(PanelLanguage.English);
                subPanellaunList.Add(PanelLanguage.German);
                subPanellaunList.Add(PanelLanguage.French);
                subPanellaunList.Add(PanelLanguage.Italian);
                subPanellaunList.Add(PanelLanguage.Spanish);
                subPanellaunList.Add(PanelLanguage.Dutch);
                subPanellaunList.Add(PanelLanguage.Portuguese);
                subPanellaunList.Add(PanelLanguage.Swedish);
                subPanellaunList.Add(PanelLanguage.Chinese);
                subPanellaunList.Add(PanelLanguage.Norwegian);
                subPanellaunList.Add(PanelLanguage.Danish);
                subPanellaunList.Add(PanelLanguage.Czech);
                subPanellaunList.Add(PanelLanguage.Finnish);
                subPanellaunList.Add(PanelLanguage.Greek);
                subPanellaunList.Add(PanelLanguage.Hungarian);
                subPanellaunList.Add(PanelLanguage.Japanese);
                subPanellaunList.Add(PanelLanguage.Polish);
                subPanellaunList.Add(PanelLanguage.Russian);
                subPanellaunList.Add(PanelLanguage.Turkish);
                subPanellaunList.Add(PanelLanguage.Arabic);
                subPanellaunList.Add(PanelLanguage.Farsi);
                subPanellaunList.Add(PanelLanguage.Hebrew);
                subPanellaunList.Add(PanelLanguage.Urdu);
                subPanellaunList.Add(PanelLanguage.Vietnamese);
                subPanellaunList.Add(PanelLanguage.Macedonian);
                subPanellaunList.Add(PanelLanguage.Croatian);
                subPanellaunList.Add(PanelLanguage.Romanian);
                subPanellaunList.Add(PanelLanguage.Sloverian);
                subPanellaunList.Add(PanelLanguage.Serbian);
                return subPanellaunList;
            }
            set
            {
                subPanellaunList = value;
                RaisePropertyChanged(() => SubPanellaunList);
            }
        }
        public PanelLanguage SelectedPanelLanguage
        {
            get
            {
                return selectedPanelLanguage;
            }
            set
            {
                selectedPanelLanguage = value;
                RaisePropertyChanged(() => SelectedPanelLanguage);
            }
        }
        public List<DateFormatType> SubDateFormat
        {
            get
            {
                // The date formats are added on the first read only, so each read lists them once.
                if (subDateFormat.Count > 0)
                    return subDateFormat;
                subDateFormat.Add(DateFormatType.MMDDYYYY);
                subDateFormat.Add(DateFormatType.DDMMYYYY);
                return subDateFormat;
            }
            set
            {
                subDateFormat = value;
                RaisePropertyChanged(() => SubDateFormat);
            }
        }
        /// <summary>
        /// MMDDYYYY sets DateFormat false, and any other value, not only DDMMYYYY, sets it true.
        /// </summary>
        public DateFormatType SelectedDateFormat
        {
            get
            {
                return selectedDateFormat;
            }
            set
            {
                selectedDateFormat = value;
                if (value == DateFormatType.MMDDYYYY)
                {
                    DateFormat = false;
                }
                else
                {
                    DateFormat = true;
                }
                RaisePropertyChanged(() => SelectedDateFormat);
            }
        }
        public List<StageVales> SubStageVales
        {
            get
            {
                // The stage values are added on the first read only, so each read lists them once.
                if (subStageVales.Count > 0)
                    return subStageVales;
                subStageVales.Add(StageVales.Monitor);
                subStageVales.Add(StageVales.Control);
                return subStageVales;
            }
            set
            {
                subStageVales = value;
                RaisePropertyChanged(() => SubStageVales);
            }
        }
        /// <summary>
        /// Monitor sets Stage false, and any other value sets it true. InitializeAsync relies on
        /// this setter to keep Stage equal to the value it loaded.
        /// </summary>
        public StageVales SelectedStageVales
        {
            get
            {
                return selectedStageVales;
            }
            set
            {
                selectedStageVales = value;
                if (value == StageVales.Monitor)
                {
                    Stage = false;
                }
                else
                {
                    Stage = true;
                }
                RaisePropertyChanged(() => SelectedStageVales);
            }
        }
        #endregion PUBLIC PROPERTIES
        #endregion NAVIGATION


        #region ICOMMAND

        /// <summary>
        /// Each read creates a new Command. The handler receives the tapped timer as its command
        /// parameter.
        /// </summary>
        public ICommand SelectedTimerCommand
        {
            get
            {
                return new Command<DetectionTimerDetailsViewModel>(SelectedTimerCommandAsync);
            }
        }

        /// <summary>
        /// Opens NewTimerPageViewModel with the whole timer list and the timer being edited. The
        /// returned task is not awaited, so this method returns before navigation finishes.
        /// </summary>
        private void SelectedTimerCommandAsync(DetectionTimerDetailsViewModel EditedTImer)
        {
            NavigationService.NavigateToAsync(typeof(NewTimerPageViewModel), ListOfTimers, EditedTImer, null);
        }

        /// <summary>
        /// MessagingCenter callback registered in the constructor. It takes the sent collection's
        /// reference rather than copying its items, so this page and the sender then share one
        /// collection.
        /// </summary>
        private void ShowListOfTimers(ObservableCollection<DetectionTimerDetailsViewModel> obj)
        {
            ListOfTimers = obj;
        }

        public ICommand NewTimerPageCommand
        {
            get
            {
                return new Command(NewTimerPageCommandAsync);
            }
        }

        /// <summary>
        /// Same navigation as SelectedTimerCommandAsync, but passes null where that method passes
        /// the timer being edited.
        /// </summary>
        private void NewTimerPageCommandAsync()
        {
            NavigationService.NavigateToAsync(typeof(NewTimerPageViewModel), ListOfTimers, null, null);
        }






        /// <summary>
        /// To Expand Or Collapse General Settings in AdvancedSettings page
        /// </summary>
        public ICommand ExpandCollapseGeneralSettingsCommand
        {
            get
            {
                return new Command(ExpandCollapseGeneralSettingsCommandAsync);
            }
        }

        /// <summary>
        /// The icon string is the state. Expand.png means collapsed: the section opens at Auto
        /// height and the detection content is hidden, while the detection icon and height stay as
        /// they were. Collapse.png collapses only the general section, to height 0. Any other icon
        /// value changes nothing.
        /// </summary>
        private void ExpandCollapseGeneralSettingsCommandAsync()
        {
            if (GenralExpandCollapseIcon == "Expand.png")
            {
                GenralExpandCollapseIcon = "Collapse.png";
                GeneralSettingsHeight = GridLength.Auto;
                IsGeneralSettingVisible = true;
                IsDetectionModeSettingVisible = false;
                return;
            }
            if (GenralExpandCollapseIcon == "Collapse.png")
            {
                IsGeneralSettingVisible = false;
                GenralExpandCollapseIcon = "Expand.png";
                GeneralSettingsHeight = 0;
            }
         
        }

        /// <summary>
        /// To Expand or Collapse Detectionmode Settings in AdvancedSettings page
        /// </summary>
        public ICommand ExpandCollapseDetectionModeCommand
        {
            get
            {
                return new Command(ExpandCollapseDetectionModeCommandAsync);
            }
        }

        /// <summary>
        /// Mirrors the general toggle. Expanding gives the detection section Star height and hides
        /// the general content, but leaves the general icon and height as they were. Collapsing
        /// affects only this section.
        /// </summary>
        private void ExpandCollapseDetectionModeCommandAsync()
        {
            if (DetectionExpandCollapseIcon == "Expand.png")
            {
                DetectionExpandCollapseIcon = "Collapse.png";
                DetectionModesHeight = GridLength.Star;
                IsDetectionModeSettingVisible = true;
                IsGeneralSettingVisible = false;
                return;
            }
            if (DetectionExpandCollapseIcon == "Collapse.png")
            {
                IsDetectionModeSettingVisible = false;
                DetectionExpandCollapseIcon = "Expand.png";
                DetectionModesHeight = 0;
            }

        }

        #endregion ICOMMAND


        public ICommand BackCommand
        {
            get
            {
                return new Command(BackCommandAsync);
            }
        }


        /// <summary>
        /// Builds a new model rather than updating the loaded one, so any model field not written
        /// here keeps the new model's default value.
        /// </summary>
        public async void BackCommandAsync()
        {
            GeneralOptionSettings = new GeneralOptionsDataModel();

            GeneralOptionSettings.DeviceBlinking = DeviceBlinking;
            GeneralOptionSettings.IssysIOcardSND = IssysIOcardSND;
            GeneralOptionSettings.FatFBFFitted = FatFBFFitted;
            GeneralOptionSettings.NextServiceDate = NextServiceDate;
            GeneralOptionSettings.SoftwareVersion = SoftwareVersion;
            GeneralOptionSettings.AccessTimeout = AccessTimeout;
            GeneralOptionSettings.NoRepeaters = NoRepeaters;
            GeneralOptionSettings.InhibitTimeout = InhibitTimeout;
            GeneralOptionSettings.LogDiagnostics = LogDiagnostics;
            GeneralOptionSettings.AutomaticResound = AutomaticResound;
            GeneralOptionSettings.ExtendedPSU = ExtendedPSU;
            GeneralOptionSettings.SndrGrpDisable = SndrGrpDisable;
            GeneralOptionSettings.DefaultSndrMode = DefaultSndrMode;
            GeneralOptionSettings.PanelNetwork = PanelNetwork;
            GeneralOptionSettings.PhoneNo = PhoneNo;
            GeneralOptionSettings.Stage = Stage;
            GeneralOptionSettings.SysIOSounder2 = SelectedSubSysIOType;
            GeneralOptionSettings.enuPanelLanguage = SelectedPanelLanguage;
            GeneralOptionSettings.DateFormat = DateFormat;
            GeneralOptionSettings.enumLoops = enumLoops;
            GeneralOptionSettings.Detectionmode = SelectedDetectionMode;

            // Only the timer pair for the saved mode is copied. In Verification mode, for example,
            // DelayT1 and DelayT2 keep the new model's defaults, so delay values entered earlier
            // are not saved. NoAction and Sensitivity save neither pair.
            if (SelectedDetectionMode == DetectionMode.Delayed)
            {
                GeneralOptionSettings.DelayT1 = DelayedT1;
                GeneralOptionSettings.DelayT2 = DelayedT2;
            }
            else if (SelectedDetectionMode == DetectionMode.Verification)
            {
                GeneralOptionSettings.VerificationT1 = VerificationT1;
                GeneralOptionSettings.VerificationT2 = VerificationT2;
            }

            // The list is created before the loop, so the sent model always has a timer list,
            // empty when the page has no timers.
            GeneralOptionSettings.ListofTimers = new List<DetectionTimerDetailsModel>();
            if (ListOfTimers != null)
            {
                if (ListOfTimers.Count > 0)
                {
                    foreach (var item in ListOfTimers)
                    {
                        // Each entry is a new DetectionTimerDetailsViewModel added to a list of
                        // DetectionTimerDetailsModel, so the sent list holds copies rather than
                        // the items bound on this page.
                        var timer = new DetectionTimerDetailsViewModel();

                        if (item.Id != 0)
                        {
                            timer.Id = item.Id;
                        }
                        timer.StartTime = item.StartTime;
                        timer.SelectedStartTimestr = item.StartTime.ToString();
                        timer.EndTime = item.EndTime;
                        timer.SelectedStopTimestr = item.EndTime.ToString();
                        timer.Selecteddays = item.RepeatDays;
                        timer.SelectedRepeatMode = item.Repeatmode;
                        timer.Repeatmode = item.Repeatmode;
                        timer.StartTime = item.StartTime;
                        timer.EndTime = item.EndTime;

                        // RepeatDays is kept only for Custom repeat mode and blanked for any other
                        // mode. Days picked under Custom are dropped once another mode is chosen,
                        // although Selecteddays above still carries item.RepeatDays.
                        if (item.Repeatmode == RepeatMode.Custom)
                        {
                            timer.RepeatDays = item.RepeatDays;
                        }
                        else
                        {
                            timer.RepeatDays = string.Empty;
                        }

                        GeneralOptionSettings.ListofTimers.Add(timer);
                    }
                }
            }

            // A zero Id is not copied, so the new model keeps its own Id in that case.
            if (GeneralOptionID != 0)
            {
                GeneralOptionSettings.Id = GeneralOptionID;
            }
            // The message name decides which subscribers get the model. CreatedJobAdvanceSettings
            // is sent when the page was opened without an int loop count, and
            // CreatedPanelAdvanceSettings when it was opened with one. The message is sent before
            // navigating back.
            if (FromJob == true)
            {
                MessagingCenter.Send(GeneralOptionSettings, "CreatedJobAdvanceSettings");
            }
            else
            {
                MessagingCenter.Send(GeneralOptionSettings, "CreatedPanelAdvanceSettings");
            }
            await NavigationService.NavigateBackAsync();
        }


        #region Picker
        public ICommand PickerDDLImageClicked
        {
            get
            {
                return new Command<object>(PickerDDLImageClickedAsync);
            }
        }

        /// <summary>
        /// Only NoBorderPicker arguments are handled, and anything else is ignored. When the first
        /// Focus call succeeds, the picker is unfocused and focused again. When it fails, Focus is
        /// simply called a second time.
        /// </summary>
        private void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is NoBorderPicker)
            {
                NoBorderPicker DDL = (NoBorderPicker)obj;
                if (DDL.Focus())
                {
                    DDL.Unfocus();
                }
                DDL.Focus();
            }
        }
        #endregion Picker



        #region Select Loop Command
        public ICommand SelectLoopCommand
        {
            get
            {
                return new Command<object>(SelectLoopCommandAsync);
            }
        }

        /// <summary>
        /// The parameter is compared as a string after Convert.ToString, so only the exact texts
        /// "01", "02" and "04" select a count. An int 1 becomes "1", matches nothing and changes
        /// nothing. Setting enumLoops already runs the NumberOfLoops setter with the same value, so
        /// the second assignment repeats the same colour update.
        /// </summary>
        private void SelectLoopCommandAsync(object obj)
        {
            var loops = Convert.ToString(obj);
            if (loops == "01")
            {
                enumLoops = Loops.OneLoop;
                NumberOfLoops = 1;
            }
            else if (loops == "02")
            {
                enumLoops = Loops.TwoLoop;
                NumberOfLoops = 2;
            }
            else if (loops == "04")
            {
                enumLoops = Loops.FourLoop;
                NumberOfLoops = 4;
            }
        }
        #endregion Select Loop Command
    }
}
