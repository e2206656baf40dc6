/*
 * Extends a timer model with display strings and a deleted-check flag for data binding. It
 * implements INotifyPropertyChanged itself, and every setter raises the event with a literal
 * property name. The SelectedRepeatMode setter keeps the base model's Repeatmode and RepeatDays in
 * step with the chosen mode and updates the display string.
 */
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    public class DetectionTimerDetailsViewModel : DetectionTimerDetailsModel, INotifyPropertyChanged
    {

        bool checkDeleted;
        public bool CheckDeleted {
            get { return checkDeleted; }
            set {
                checkDeleted = value;
                // Setters raise the event even when the new value equals the old one.
                OnPropertyChanged("CheckDeleted");
            }
        }
        string selectedStartTimestr = string.Empty;
        public string SelectedStartTimestr {
            get { return selectedStartTimestr; }
            set {
                selectedStartTimestr = value;
                OnPropertyChanged("SelectedStartTimestr");
            }
        }
        string selectedStopTimestr = string.Empty;
        public string SelectedStopTimestr {
            get { return selectedStopTimestr; }
            set {
                selectedStopTimestr = value;
                OnPropertyChanged("SelectedStopTimestr");
            }
        }
        string selecteddays = string.Empty;
        public string Selecteddays {
            get { return selecteddays; }
            set {
                selecteddays = value;
                OnPropertyChanged("Selecteddays");
            }
        }
        string selectedRepeatModestr = string.Empty;
        public string SelectedRepeatModestr {
            get { return selectedRepeatModestr; }
            set {
                selectedRepeatModestr = value;
                OnPropertyChanged("SelectedRepeatModestr");
            }
        }

        RepeatMode selectedRepeatMode = RepeatMode.None;
        /// <summary>
        /// Also writes Repeatmode and RepeatDays on the base model. For SEVERALDAYS the
        /// display text and days both come from Selecteddays, so set Selecteddays first; other
        /// modes show the enum name and clear the days.
        /// </summary>
        public RepeatMode SelectedRepeatMode {
            get { return selectedRepeatMode; }
            set {
                
                selectedRepeatMode = value;
                Repeatmode = value;
                // Custom copies Selecteddays into both the display string and RepeatDays. For
                // example, Selecteddays "Mon Wed" makes both of them "Mon Wed".
                if (value == RepeatMode.Custom) {
                    SelectedRepeatModestr = Selecteddays;
                    RepeatDays = SelectedRepeatModestr;
                } else {
                    // Any other mode shows its enum name and clears the days. For example,
                    // RepeatMode.None displays "None".
                    SelectedRepeatModestr = Convert.ToString(value);
                    RepeatDays = string.Empty;
                }
                // One assignment raises two notifications: SelectedRepeatModestr first, then
                // SelectedRepeatMode.
                OnPropertyChanged("SelectedRepeatMode");
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When there are no subscribers, nothing is raised. CallerMemberName fills in the
            // caller's name only when no argument is given.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

    }
}
