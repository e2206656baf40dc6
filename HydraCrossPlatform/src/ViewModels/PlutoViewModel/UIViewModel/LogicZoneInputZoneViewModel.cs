/*
 * Wraps a zone as a selectable logic zone input by copying Id, number and description from a
 * ZoneModel, and raises change events so bound labels update. The title reads "Zone N", and the
 * description is flagged visible only when it differs from that title.
 */
using System;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class LogicZoneInputZoneViewModel : LogicZoneInputViewModel
    {
        // parameterless constructor called by UI
        public LogicZoneInputZoneViewModel() { }

        public override InputCategoryType InputType => InputCategoryType.Zone;

        public LogicZoneInputZoneViewModel(ZoneModel zone)
        {
            Id = zone.Id;
            Number = zone.ZoneNumber;
            Description = zone.ZoneDescription;
        }

        int number;
        public int Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged(nameof(Number));
                // Changing the number changes Title, so IsDescriptionVisible must be renotified
                // too.
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(IsDescriptionVisible));
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get => $"Zone {Number}";
        }

        string description;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(IsDescriptionVisible));
            }
        }

        public bool IsDescriptionVisible
        {
            // Ordinal comparison with Title: Number 4 with Description "Zone 4" hides the
            // description, and a null Description counts as different, so it is shown.
            get => !Title.Equals(Description);
        }
    }
}
