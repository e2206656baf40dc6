using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// One onboard output of a panel. Persisted fields are stored through SQLite-net; members
    /// marked Ignore are left out of the table and must be filled in by the caller after loading.
    /// </summary>
    public class OnboardOutputModel : BaseDetailsModel
    {
        /// <summary>
        /// Builds the output from an entity record; the base class decides what is copied from it.
        /// </summary>
        public OnboardOutputModel(EntityModel model) : base(model)
        {
        }

        /// <summary>
        /// Parameterless constructor, which SQLite-net needs to materialise rows; it leaves every
        /// persisted field at its CLR default, so the type id is the enum's zero value.
        /// </summary>
        public OnboardOutputModel()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// Has no body, so unlike the panel model no field gets a non-default starting value here.
        /// </summary>
        private void InitializeDefaultValues()
        {

        }

        /// <summary>
        /// Gets or sets the Panel ID
        /// </summary>
        public int PanelId { get; set; }
        /// <summary>
        /// Gets or sets the Output ID
        /// </summary>
        public OnBoardOutput OnboardOutputTypeId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether sounder is true.
        /// </summary>
        public bool Sounder { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether Monitered is true.
        /// </summary>
        public bool Monitered { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether Silence is true.
        /// </summary>
        public bool Silence { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether Evac is true.
        /// </summary>
        public bool Evac { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether Pulse is true.
        /// </summary>
        public bool Pulse { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether IsSupervisory is true.
        /// </summary>
        public bool IsSupervisory { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether IsFireTripLatching is true.
        /// </summary>
        public bool IsFireTripLatching { get; set; }

        /// <summary>
        /// Gets or sets the string value of Onboard Output Type.
        /// </summary>
        [Ignore]
        public string OnboardOutputTypeStr { get; set; }

        /// <summary>
        /// Gets or sets the string value of ProgZoneOn
        /// </summary>
        [Ignore]
        public string ProgZoneOn { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the string value of ProgZonePulse
        /// </summary>
        [Ignore]
        public string ProgZonePulse { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the string value of ProgZoneDelay
        /// </summary>
        [Ignore]
        public string ProgZoneDelay { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the string value of ProgZoneCoincide
        /// </summary>
        [Ignore]
        public string ProgZoneCoincide { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the string value of ProgZoneCoincide3
        /// </summary>
        [Ignore]
        public string ProgZoneCoincide3 { get; set; } = string.Empty;

        /// <summary>
        /// List of Programmable Zones.
        /// </summary>
        [Ignore]
        public List<ProgZoneMapModel> OnBoardIOProgZones { get; set; } = new List<ProgZoneMapModel>();

        /// <summary>
        ///  List of the ProgZonesByType records.
        /// </summary>
        [Ignore]
        public List<PrgZonesList> ProgZonesByType { get; set; }

        /// <summary>
        /// Gets or sets AlarmCurrent.
        /// </summary>
        public int AlarmCurrent { get; set; }

        /// <summary>
        /// Gets or sets Quiescent.
        /// </summary>
        public int Quiescent { get; set; }

        /// <summary>
        /// Gets or sets Quantity.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets LogicZone_No
        /// </summary>
        public int LogicZone_No { get; set; }
    }
}
