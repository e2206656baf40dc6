/*
 * Holds one day-of-week entry and its checked state for binding, raising a property-changed
 * notification on every set of either property.
 */
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
namespace HydraCrossPlatform.ViewModels
{
   public class List:ViewModelBase
    {
        /// <summary>
        /// Stays None until a day is assigned.
        /// </summary>
        DaysofWeek dayLabel = DaysofWeek.None;
        public DaysofWeek DayLabel
        {
            get { return dayLabel; }
            set { dayLabel = value; RaisePropertyChanged(() => DayLabel); }


        }
        bool isDayChecked = false;
        public bool IsDayChecked
        {
            get { return isDayChecked; }
            set { isDayChecked = value;RaisePropertyChanged(()=>IsDayChecked); }
        }



    }
}
