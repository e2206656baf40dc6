/*
 * Drives the Logic tab of the panel details view model, along with its Zones and Patterns sub-tab
 * switches. LogicsTabCommandAsync loads the pattern-to-zone mappings for PanelDetails.Id on a
 * worker thread and wraps each pattern as a PatternViewModel group of ZoneDetailsViewModel items
 * in ListOfPatterns. UpdateListContent then mirrors that into ListOfViewPatterns, where only the
 * expanded group carries its zones. The UI steps must run in order: tapping a pattern records
 * SelectedPatternNumber and PatternDelayTime, tapping a zone records SelectedZoneNumber and opens
 * the mode picker, and ClosePatternCommandAsync uses all three to write the chosen mode and delay
 * back through PatternZoneAccess.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using System.Windows.Input;
using System.Threading.Tasks;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Utils;
using System.Diagnostics;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PanelDetailsPageViewModel : ViewModelBase
    {
        #region Public Variables

        #region Logic Tab Fields and Properties

        /// <summary>
        /// The five button slots map 01 to ON, 02 to OFF, 03 to DELAYED, 04 to COINCIDENCE and 05
        /// to COINCIDENCEX3. The chosen slot gets white text on the accent background and the other
        /// four get grey text on white. Each branch assigns all ten colour properties, so the
        /// previous highlight is cleared. Only DELAYED shows the delay input. Any other value is
        /// still stored and raised, but leaves the colours and delay visibility as they were.
        /// </summary>
        public PatternMode SelectedPatternMode
        {
            get { return selectedPatternMode; }
            set
            {
                selectedPatternMode = value;
                if (value == PatternMode.ON)
                {
                    //Text Color
                    TextColor01 = "White";
                    TextColor02 = "#606060";
                    TextColor03 = "#606060";
                    TextColor04 = "#606060";
                    TextColor05 = "#606060";

                    //Back Color
                    BackColor01 = "#1792E5";
                    BackColor02 = "White";
                    BackColor03 = "White";
                    BackColor04 = "White";
                    BackColor05 = "White";
                    IsDelayPatternVisible = false;
                }
                else if (value == PatternMode.OFF)
                {
                    //Text Color
                    TextColor02 = "White";
                    TextColor01 = "#606060";
                    TextColor03 = "#606060";
                    TextColor04 = "#606060";
                    TextColor05 = "#606060";

                    //Back Color
                    BackColor02 = "#1792E5";
                    BackColor01 = "White";
                    BackColor03 = "White";
                    BackColor04 = "White";
                    BackColor05 = "White";
                    IsDelayPatternVisible = false;
                }
                else if (value == PatternMode.DELAYED)
                {
                    //Text Color
                    TextColor03 = "White";
                    TextColor01 = "#606060";
                    TextColor02 = "#606060";
                    TextColor04 = "#606060";
                    TextColor05 = "#606060";

                    //Back Color
                    BackColor03 = "#1792E5";
                    BackColor01 = "White";
                    BackColor02 = "White";
                    BackColor04 = "White";
                    BackColor05 = "White";
                    IsDelayPatternVisible = true;
                }
                else if (value == PatternMode.COINCIDENCE)
                {
                    //Text Color
                    TextColor04 = "White";
                    TextColor01 = "#606060";
                    TextColor02 = "#606060";
                    TextColor03 = "#606060";
                    TextColor05 = "#606060";

                    //Back Color
                    BackColor04 = "#1792E5";
                    BackColor01 = "White";
                    BackColor02 = "White";
                    BackColor03 = "White";
                    BackColor05 = "White";
                    IsDelayPatternVisible = false;
                }
                else if (value == PatternMode.COINCIDENCEX3)
                {
                    //Text Color
                    TextColor05 = "White";
                    TextColor01 = "#606060";
                    TextColor02 = "#606060";
                    TextColor03 = "#606060";
                    TextColor04 = "#606060";

                    //Back Color
                    BackColor05 = "#1792E5";
                    BackColor01 = "White";
                    BackColor02 = "White";
                    BackColor03 = "White";
                    BackColor04 = "White";
                    IsDelayPatternVisible = false;
                }
                // The change is raised with a literal name rather than the expression form used
                // elsewhere, so renaming the property means updating this string as well.
                OnPropertyChanged("SelectedPatternMode");

            }
        }

        /// <summary>
        /// In this file the ten colour properties are written only by the SelectedPatternMode
        /// setter. Each setter raises a change on every assignment, even when the value is the
        /// same.
        /// </summary>
        public string TextColor01
        {
            get { return textColor01; }
            set
            {
                textColor01 = value;
                RaisePropertyChanged(() => TextColor01);

            }
        }

        public string BackColor01
        {
            get { return backColor01; }
            set
            {
                backColor01 = value;
                RaisePropertyChanged(() => BackColor01);
            }
        }

        public string TextColor02
        {
            get { return textColor02; }
            set
            {
                textColor02 = value;
                RaisePropertyChanged(() => TextColor02);
            }
        }

        public string BackColor02
        {
            get { return backColor02; }
            set
            {
                backColor02 = value;
                RaisePropertyChanged(() => BackColor02);
            }
        }

        public string TextColor03
        {
            get { return textColor03; }
            set
            {
                textColor03 = value;
                RaisePropertyChanged(() => TextColor03);
            }
        }

        public string BackColor03
        {
            get { return backColor03; }
            set
            {
                backColor03 = value;
                RaisePropertyChanged(() => BackColor03);
            }
        }

        public string TextColor04
        {
            get { return textColor04; }
            set
            {
                textColor04 = value;
                RaisePropertyChanged(() => TextColor04);

            }
        }

        public string BackColor04
        {
            get { return backColor04; }
            set
            {
                backColor04 = value;
                RaisePropertyChanged(() => BackColor04);
            }
        }

        public string TextColor05
        {
            get { return textColor05; }
            set
            {
                textColor05 = value;
                RaisePropertyChanged(() => TextColor05);
            }
        }

        public string BackColor05
        {
            get { return backColor05; }
            set
            {
                backColor05 = value;
                RaisePropertyChanged(() => BackColor05);
            }
        }

        /// <summary>
        /// Shared working value rather than one pattern's setting. Loading leaves it at the delay
        /// of the last DELAYED zone it read, OnSelectedPatternItem replaces it with the tapped
        /// pattern's delay, and ClosePatternCommandAsync writes it to the zone labels, the pattern
        /// lists and the database.
        /// </summary>
        public int PatternDelayTime
        {
            get { return patternDelayTime; }
            set
            {
                patternDelayTime = value;
                RaisePropertyChanged(() => PatternDelayTime);
            }
        }

        public ObservableCollection<PatternDetailsModel> ListOfPatternsDetails { get; set; }

        /// <summary>
        /// Full source list holding every pattern of the panel with all its zones and its Expanded
        /// flag. Replacing the whole collection raises no change, so LogicsTabCommandAsync creates
        /// it once and afterwards only clears and refills it.
        /// </summary>
        public ObservableCollection<PatternViewModel> ListOfPatterns { get; set; }

        /// <summary>
        /// Bound list rebuilt by UpdateListContent from ListOfPatterns. The getter creates an empty
        /// collection on first read, so Clear and foreach never see null.
        /// </summary>
        public ObservableCollection<PatternViewModel> ListOfViewPatterns
        {
            get
            {
                if (listOfViewPatterns == null)
                    listOfViewPatterns = new ObservableCollection<PatternViewModel>();
                return listOfViewPatterns;
            }
            set
            {
                listOfViewPatterns = value;
                RaisePropertyChanged(() => ListOfViewPatterns);
            }
        }

        public ICommand LogicsTabCommand
        {
            get
            {
                // Every read of the property builds a new Command. The lambda starts the async
                // void loader without awaiting it, and the loader catches its own exceptions.
                return new Command(() => LogicsTabCommandAsync());
            }
        }

        /// <summary>
        /// Shows the loading state, clears the pattern list and runs the database query off the UI
        /// thread. After the await it builds the view models, refreshes the bound list and switches
        /// the tab flags and images to Logic. On any exception only the stack trace is logged and
        /// the loading text is hidden; flags set before the failure stay as they were.
        /// </summary>
        public async void LogicsTabCommandAsync()
        {
            try
            {
                IsHeaderLayoutVisible = true;
               IsSelectedDevicesLayoutVisible = false;
                IsMoreButtonEnabled = false;
                MoreIconImage = "Moreverticaldisabled.png";
                IsLoadingText = true;
                IsSearchImageVisible = false;
                if (ListOfPatterns == null)
                    ListOfPatterns = new ObservableCollection<PatternViewModel>();
                // Cleared before the query so repeated taps on the tab do not append a second copy
                // of the patterns.
                ListOfPatterns.Clear();
                List<BaseDataModel> ListOfPatternDetails = new List<BaseDataModel>();
                // The query runs on a thread-pool thread, and the captured local is read only
                // after the await completes. The cast throws if the result is not a
                // List<BaseDataModel>, and a null result makes the foreach below throw; both cases
                // end in the catch.
                await Task.Run(() =>
                {
                    ListOfPatternDetails = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "GetPatternZonesBasedonPanelID", PanelDetails.Id);

                });

                foreach (var item in ListOfPatternDetails)
                {
                    // PatternViewModel takes the id and the number as strings, so the model's
                    // integers are converted here. The final false means every pattern starts
                    // collapsed. Clear ensures the group is empty before its zones are appended.
                    PatternViewModel viewpattern = new PatternViewModel(Convert.ToString(((PatternDetailsModel)(item)).Id), ((PatternDetailsModel)(item)).PatternName, Convert.ToString(((PatternDetailsModel)(item)).PatternNumber), ((PatternDetailsModel)(item)).PatternDelay, false);
                    viewpattern.Clear();
                    foreach (var zoneitem in ((PatternDetailsModel)item).ListOfZones)
                    {
                        string zonename = string.Empty;
                        bool isDelayed = false;
                        // Zone 161 gets a range label built from the pattern's zone count rather
                        // than its own number. For example, a pattern holding 12 zones labels it
                        // "Zone 12 - 160". Every other zone reads "Zone " plus its number, such as
                        // "Zone 7".
                        if (zoneitem.ZoneNumber == 161)
                        {
                            zonename = "Zone " + ((PatternDetailsModel)item).ListOfZones.Count + " - 160";
                        }
                        else
                        {
                            zonename = "Zone " + zoneitem.ZoneNumber;
                        }
                        // PatternDelayTime changes only when a DELAYED zone is met. Every zone,
                        // delayed or not, is then stamped with its current value, which is the
                        // delay of the most recent DELAYED zone read so far in this pattern or an
                        // earlier one.
                        if (zoneitem.patternMode == PatternMode.DELAYED)
                        {
                            isDelayed = true;
                            PatternDelayTime = ((PatternDetailsModel)item).PatternDelay;
                        }
                        else
                        {
                            isDelayed = false;
                        }
                        // Copies the stored zone fields into a UI item and sets both patternMode
                        // and SelectedPatternMode from the loaded mode. ClosePatternCommandAsync
                        // later changes only SelectedPatternMode. ZoneFullName comes from
                        // DatabaseUtility.FormatZoneDesciption.
                        viewpattern.Add(new ZoneDetailsViewModel
                        {
                            AppVersion = zoneitem.AppVersion,
                            CreatedTimeStamp = zoneitem.CreatedTimeStamp,
                            Id = zoneitem.Id,
                            ZoneNumber = zoneitem.ZoneNumber,
                            ISDeleted = zoneitem.ISDeleted,
                            ISMigrated = zoneitem.ISMigrated,
                            ISGrouped = zoneitem.ISGrouped,
                            IsPatternModeEnabled = zoneitem.IsPatternModeEnabled,
                            LastModifiedTimeStamp = zoneitem.LastModifiedTimeStamp,
                            PanelID = zoneitem.PanelID,
                            ZoneName = zonename,
                            ZoneDescription = zoneitem.ZoneDescription,
                            ZoneFullName = DatabaseUtility.FormatZoneDesciption(zoneitem),
                            ListOfDevices = zoneitem.ListOfDevices,
                            patternMode = zoneitem.patternMode,
                            SelectedPatternMode = zoneitem.patternMode,
                            IsDelayedVisible = isDelayed,
                            PatternZoneDelayTime = PatternDelayTime,
                            PatternZoneDelayTimeStr = PatternDelayTime + " Sec",
                        });
                    }
                    ListOfPatterns.Add(viewpattern);
                }
                // Must run after ListOfPatterns is filled. Because every pattern was just created
                // collapsed, the bound list receives only the pattern headers.
                UpdateListContent();
                IsAddButtonEnabled = true;
                IsLogicPageVisible = true;
                IsDevicePageVisible = false;
                IsZonesPageVisible = false;
                IsPatternPageVisible = false;
                IsEventsPageVisible = false;
                DevicesImage = "Devices.png";
                DevicesTextColor = "#606060";
                ZonesImage = "Zones.png";
                ZonesTextColor = "#606060";
                LogicImage = "Logicactive.png";
                LogicTextColor = "#1792E5";
                EventsImage = "EventLog.png";
                EventsTextColor = "#606060";
                IsDeviceGridVisible = false;
                IsAddImageVisible = false;
                IsRefreshImageVisible = false;
                Bar1Visibility = Bar2Visibility = false;
                // An absolute height of one unit collapses the zone header row while the Logic tab
                // is shown.
                ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);
                IsLoadingText = false;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, without the exception message.
                DependencyService.Get<Honeywell.EVVOTRO.Tools.Logger.DependencyServices.ILogger>().Error("PanelDetailsPageViewModel", "LogicsTabCommandAsync exception: " + ex.StackTrace);
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// Builds a fresh header object for every pattern so the bound list raises adds for the new
        /// items. ZoneCount carries the group size, so collapsed headers can still show how many
        /// zones they hold. Only an expanded pattern gets a star height and its zones. The zone
        /// objects added are the same instances held in ListOfPatterns, so edits made through the
        /// view list also show in the source list.
        /// </summary>
        void UpdateListContent()
        {
            ListOfViewPatterns.Clear();
            foreach (var item in ListOfPatterns)
            {
                // Expanded is copied across so the toggle made in OnSelectedPatternItem survives
                // the rebuild.
                PatternViewModel pattern = new PatternViewModel(item.PatternID, item.Title, item.PatternNumber, item.PatternDelay, item.Expanded);
                pattern.ZoneCount = item.Count;
                if (item.Expanded)
                {
                    pattern.ZoneHeight = new GridLength(1, GridUnitType.Star);
                    pattern.Clear();
                    foreach (var zone in item)
                    {
                        pattern.Add(zone);
                    }

                }
                ListOfViewPatterns.Add(pattern);
            }
        }
      
        public ICommand PatternItemSelectedCommand
        {
            get
            {
                return new Command<object>((obj) => OnSelectedPatternItem(obj));
            }
        }

        /// <summary>
        /// Matches the tapped header by Title, not by number. Tapping the open pattern closes it,
        /// and tapping another opens that one and closes all the rest, so at most one pattern is
        /// expanded as long as titles are distinct. For example, with A open, tapping A leaves none
        /// open, while tapping B opens B and closes A.
        /// </summary>
        void OnSelectedPatternItem(object obj)
        {
            if (obj is PatternViewModel)
            {
                IsLoadingText = true;                
                // These values are read later: ClosePatternCommandAsync uses SelectedPatternNumber
                // to find the group, and uses PatternDelayTime as the delay to show and save.
                SelectedPatternNumber = ((PatternViewModel)obj).PatternNumber;
                Selectedpatterndelay = ((PatternViewModel)(obj)).PatternDelay;
                PatternDelayTime = ((PatternViewModel)(obj)).PatternDelay;
                foreach (var item in ListOfPatterns)
                {
                    if (item.Title == ((PatternViewModel)obj).Title)
                    {
                        item.Expanded = !item.Expanded;
                    }
                    else
                    {
                        item.Expanded = false;
                    }
                }
                UpdateListContent();
                IsLoadingText = false;
            }
        }

        public ICommand AllZoneOnCommand
        {
            get
            {
                return new Command<object>((obj) => AllZoneOnCommandAsync(obj));
            }
        }

        /// <summary>
        /// For every zone in the tapped group this sets ON in the UI, hides the delay label and
        /// sends one UpdatePatternMode call. The mapping uses the pattern number, not its database
        /// id, as PatternID. The group comes from ListOfViewPatterns, so a collapsed group holds no
        /// zones and nothing is written for it. The calls run synchronously on the calling thread.
        /// </summary>
        void AllZoneOnCommandAsync(object obj)
        {
            if (obj is PatternViewModel)
            {
                foreach (var item in (PatternViewModel)obj)
                {
                    item.SelectedPatternMode = PatternMode.ON;

                    PatternZoneMapping patternzonemap = new PatternZoneMapping();
                    patternzonemap.PanelID = item.PanelID;
                    patternzonemap.PatternID = Convert.ToInt32(((PatternViewModel)obj).PatternNumber);
                    patternzonemap.ZoneID = item.ZoneNumber;
                    item.IsDelayedVisible = false;
                    patternzonemap.patternMode = PatternMode.ON;
                    DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "UpdatePatternMode", patternzonemap);

                }
            }
        }

        public ICommand AllZoneOffCommand
        {
            get
            {
                return new Command<object>((obj) => AllZoneOffCommandAsync(obj));
            }
        }

        /// <summary>
        /// Same as AllZoneOnCommandAsync with OFF: UI mode, hidden delay label and one
        /// UpdatePatternMode call per zone of the tapped group. A collapsed group writes nothing.
        /// </summary>
        void AllZoneOffCommandAsync(object obj)
        {
            if (obj is PatternViewModel)
            {
                foreach (var item in (PatternViewModel)obj)
                {
                    item.SelectedPatternMode = PatternMode.OFF;

                    PatternZoneMapping patternzonemap = new PatternZoneMapping();
                    patternzonemap.PanelID = item.PanelID;
                    patternzonemap.PatternID = Convert.ToInt32(((PatternViewModel)obj).PatternNumber);
                    patternzonemap.ZoneID = item.ZoneNumber;
                    item.IsDelayedVisible = false;
                    patternzonemap.patternMode = PatternMode.OFF;
                    DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "UpdatePatternMode", patternzonemap);

                }
            }
        }


        public ICommand PatternModeSelectedCommand
        {
            get
            {
                return new Command<object>((obj) => OnPatternModeSelected(obj));
            }
        }

        /// <summary>
        /// Remembers the tapped zone as a string and opens the mode picker. The picker is preloaded
        /// with the zone's current SelectedPatternMode, which also recolours the five buttons to
        /// match. The rest-of-zones option is hidden only for zone 161.
        /// </summary>
        void OnPatternModeSelected(object obj)
        {
            if (obj is ZoneDetailsViewModel)
            {
                SelectedZoneNumber = Convert.ToString(((ZoneDetailsViewModel)obj).ZoneNumber);
                IsPatternModeVisible = true;                
                SelectedZoneName = ((ZoneDetailsViewModel)obj).ZoneName;
                SelectedPatternMode = ((ZoneDetailsViewModel)obj).SelectedPatternMode;
                if (SelectedZoneNumber == "161")
                {
                    IsRestOfZonesVisible = false;
                }
                else
                {
                    IsRestOfZonesVisible = true;
                }

            }

        }

        public ICommand ClosePatternCommand
        {
            get
            {
                return new Command(() => ClosePatternCommandAsync());
            }
        }

        /// <summary>
        /// Looks for the group in ListOfViewPatterns whose number equals SelectedPatternNumber, so
        /// the pattern must still be expanded. For every zone in that group it first refreshes the
        /// delay label from patternMode, the mode as loaded, which this method does not change. For
        /// the chosen zone it then applies SelectedPatternMode and saves the mapping, the pattern
        /// delay and the zone. The picker is closed even when no group or zone matched.
        /// </summary>
        public  void ClosePatternCommandAsync()
        {
            foreach (var item in ListOfViewPatterns)
            {
                if (item.PatternNumber == SelectedPatternNumber)
                {                   
                    foreach (var zone in item)
                    {
                        // Delayed zones show the current PatternDelayTime. For example, with a
                        // delay of 5 the label reads "5 Sec", while every other zone shows "0 Sec"
                        // and stores 0.
                        if (zone.patternMode == PatternMode.DELAYED)
                        {
                            zone.IsDelayedVisible = true;
                            zone.PatternZoneDelayTime = PatternDelayTime;
                            zone.PatternZoneDelayTimeStr = PatternDelayTime + " Sec";
                        }
                        else
                        {
                            zone.IsDelayedVisible = false;
                            zone.PatternZoneDelayTime = 0;
                            zone.PatternZoneDelayTimeStr = "0" + " Sec";
                        }
                        // SelectedZoneNumber is parsed again for every zone. A null value converts
                        // to 0 and so matches only a zone numbered 0, while a non-numeric string
                        // throws FormatException.
                        if (zone.ZoneNumber == Convert.ToInt32(SelectedZoneNumber))
                        {
                            ZoneDetailsModel zoneDetails = new ZoneDetailsModel();
                            zoneDetails.ZoneNumber = zone.ZoneNumber;
                            zoneDetails.ZoneDescription = zone.ZoneDescription;
                            zoneDetails.AppVersion = zone.AppVersion;
                            zoneDetails.CreatedTimeStamp = zone.CreatedTimeStamp;
                            zoneDetails.Id = zone.Id;
                            zoneDetails.ISDeleted = zone.ISDeleted;
                            zoneDetails.ISGrouped = zone.ISGrouped;
                            zoneDetails.ISMigrated = zone.ISMigrated;
                            zoneDetails.IsPatternModeEnabled = zone.IsPatternModeEnabled;
                            zoneDetails.LastModifiedTimeStamp = zone.LastModifiedTimeStamp;
                            zoneDetails.PanelID = zone.PanelID;
                            // The model sent for the zone update is built from the UI item,
                            // carrying the newly chosen mode.
                            zoneDetails.patternMode = SelectedPatternMode;
                            zone.SelectedPatternMode = SelectedPatternMode;
                            PatternZoneMapping patternzonemap = new PatternZoneMapping();
                            patternzonemap.PanelID = zone.PanelID;
                            patternzonemap.PatternID = Convert.ToInt32(item.PatternNumber);
                            patternzonemap.ZoneID = zone.ZoneNumber;
                            patternzonemap.patternMode = SelectedPatternMode;
                            // The chosen mode overrides the refresh above for this zone. Choosing
                            // DELAYED with a delay of 5 shows "5 Sec"; any other mode hides the
                            // label but still stores the value 5.
                            if (SelectedPatternMode == PatternMode.DELAYED)
                            {
                                zone.IsDelayedVisible = true;
                            }
                            else
                            {
                                zone.IsDelayedVisible = false;
                            }
                            zone.PatternZoneDelayTime = PatternDelayTime;
                            zone.PatternZoneDelayTimeStr = PatternDelayTime + " Sec";
                            
                            // The mapping is keyed by panel, pattern number and zone number, the
                            // same keys the bulk ON and OFF commands use.
                            DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "UpdatePatternMode", patternzonemap);
                          
                            // The pattern row is rebuilt here rather than read back, with the name
                            // "Pattern " plus the number and with Id parsed from the PatternID
                            // string.
                            PatternDetailsModel pattern = new PatternDetailsModel();
                            pattern.PatternName = "Pattern " + item.PatternNumber;
                            pattern.Id = Convert.ToInt32(item.PatternID);
                            pattern.PatternNumber = Convert.ToInt32(item.PatternNumber);

                            // The delay is written to both the view header and the matching source
                            // pattern, so a later UpdateListContent, which copies PatternDelay
                            // from ListOfPatterns, keeps it.
                            item.PatternDelay = PatternDelayTime;
                            foreach (var source in ListOfPatterns)
                            {
                                if (source.PatternNumber == item.PatternNumber)
                                    source.PatternDelay = PatternDelayTime;
                            }
                            pattern.PatternDelay = PatternDelayTime;
                            pattern.PanelID = zone.PanelID;
                            // Two UPDATE operations on PatternZoneAccess, one with the pattern and
                            // one with the zone model. The pattern delay is saved whenever a zone
                            // is closed, whatever mode was chosen.
                            DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), BaseDataAccess.UPDATE, pattern);
                            DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), BaseDataAccess.UPDATE, zoneDetails);
                        }
                    }                    
                }
            }
            IsPatternModeVisible = false;
        }

        public ICommand SelectPatternModeCommand
        {
            get
            {
                return new Command(new Action<object>(SelectPatternModeCommandAsync));
            }
        }

        /// <summary>
        /// The command parameter is turned into a string and must match one of the five labels
        /// exactly, including "COINCIDENCE - X3". Any other value, null included, leaves the mode
        /// unchanged. The setter recolours the buttons and toggles the delay input.
        /// </summary>
        void SelectPatternModeCommandAsync(object obj)
        {
            string patternObj = Convert.ToString(obj);
            switch (patternObj)
            {
                case "ON":
                    SelectedPatternMode = PatternMode.ON;
                    break;
                case "OFF":
                    SelectedPatternMode = PatternMode.OFF;
                    break;
                case "DELAYED":
                    SelectedPatternMode = PatternMode.DELAYED;
                    break;
                case "COINCIDENCE":
                    SelectedPatternMode = PatternMode.COINCIDENCE;
                    break;
                case "COINCIDENCE - X3":
                    SelectedPatternMode = PatternMode.COINCIDENCEX3;
                    break;
            }
        }
        #endregion


        #region Zones Tab
        /// <summary>
        /// Bound zone list for the Zones sub-tab. It reads and writes the listOfViewZones field, so
        /// its name does not match its backing field.
        /// </summary>
        public ObservableCollection<ZoneDetailsViewModel> ListOfZones
        {
            get
            {
                return listOfViewZones;
            }
            set
            {
                listOfViewZones = value;
                RaisePropertyChanged(() => ListOfZones);
            }
        }
        #endregion Zones Tab

        #region Patterns Tab
        public ObservableCollection<PatternsDetailsViewModel> PatternList
        {
            get
            {
                return listPatterns;
            }
            set
            {
                listPatterns = value;
                RaisePropertyChanged(() => PatternList);
            }

        }

        /// <summary>
        /// Set to false by the Logic tab and by GetZones, and set to true by GetPatterns.
        /// </summary>
        public bool IsPatternPageVisible
        {
            get { return isPatternPageVisible; }
            set
            {
                isPatternPageVisible = value;
                RaisePropertyChanged(() => IsPatternPageVisible);
            }
        }
        #endregion Patterns Tab
        #endregion Public Variables
        #region Public Commands

        public ICommand ZoneCommand
        {
            get
            {
                // Switches to the Zones sub-tab through GetZones, with a new Command on every
                // read.
                return new Command(GetZones);
            }
        }
        public ICommand PatternsCommand
        {
            get
            {
                // Switches to the Patterns sub-tab through GetPatterns, with a new Command on
                // every read.
                return new Command(GetPatterns);
            }
        }

        public ICommand ZoneItemSelectedCommand
        {
            get
            {
                // Typed command that passes the tapped ZoneDetailsViewModel straight to
                // OnZoneItemSelected.
                return new Command<ZoneDetailsViewModel>(OnZoneItemSelected);
            }
        }
        public ICommand PatternItemsSelectedCommand
        {
            get
            {
                // Typed command that passes the tapped PatternsDetailsViewModel to
                // OnPatternItemSelected, which is a different handler from OnSelectedPatternItem
                // used on the Logic tab.
                return new Command<PatternsDetailsViewModel>(OnPatternItemSelected);
            }
        }

        #endregion Public Commands
        #region Public Methods

        /// <summary>
        /// Set to a one-unit absolute height when the Logic tab opens, which collapses the zone
        /// header row.
        /// </summary>
        public GridLength ZoneHeaderHight
        {
            get { return zoneHeaderHight; }
            set
            {
                zoneHeaderHight = value;
                RaisePropertyChanged(() => ZoneHeaderHight);
            }
        }

        public bool ZoneBarVisibility
        {
            get { return zoneBarVisibility; }
            set
            {
                zoneBarVisibility = value;
                RaisePropertyChanged(() => ZoneBarVisibility);
            }
        }

        public bool PatternBarVisibility
        {
            get { return patternBarVisibility; }
            set
            {
                patternBarVisibility = value;
                RaisePropertyChanged(() => PatternBarVisibility);
            }
        }

        /// <summary>
        /// The active sub-tab label uses a bold 14-point system font and the inactive one a regular
        /// 13-point font. GetZones and GetPatterns always set both fonts together.
        /// </summary>
        public Font ZoneListFont
        {
            get { return zoneListFont; }
            set
            {
                zoneListFont = value;
                OnPropertyChanged("ZoneListFont");
            }
        }

        public Font PatternsFont
        {
            get { return patternsFont; }
            set
            {
                patternsFont = value;
                OnPropertyChanged("PatternsFont");
            }
        }

        /// <summary>
        /// Hides the pattern bar and page and switches the fonts before showing the zone bar and
        /// list. It then calls PopupZoneViewModel, so the zone list is filled after the page is
        /// made visible.
        /// </summary>
        private void GetZones()
        {
            PatternBarVisibility = false;
            IsPatternPageVisible = false;
            ZoneListFont = Xamarin.Forms.Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            PatternsFont = Xamarin.Forms.Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            ZoneBarVisibility = true;
            IsZonesListPageVisible = true;
            PopupZoneViewModel();
        }

        /// <summary>
        /// Mirror of GetZones: it hides the zone side, bolds the Patterns label, shows the pattern
        /// bar and page, and then calls PopupPattersViewModel.
        /// </summary>
        private void GetPatterns()
        {
            IsZonesListPageVisible = false;
            ZoneBarVisibility = false;
            PatternsFont = Xamarin.Forms.Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            ZoneListFont = Xamarin.Forms.Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);

            PatternBarVisibility = true;
            IsPatternPageVisible = true;
            PopupPattersViewModel();
        }     

        #endregion Public Methods
    }
}
