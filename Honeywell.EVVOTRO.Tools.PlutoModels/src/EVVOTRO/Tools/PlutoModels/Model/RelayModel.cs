/*
 * Describes a relay output on a panel. Its card type, label, behaviour flags and current ratings
 * are stored and exported. The programmable-zone strings and lists, the logic zone and display
 * strings are marked [Ignore] and exist only in memory. GetEntityType has no case for this type
 * and reports it as Panel.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class RelayModel : BaseDetailsModel
    {
		/// <summary>
		/// These initialisers run before the base constructor, so both constructors start with
		/// empty strings and collections rather than null.
		/// </summary>
		[Ignore]
		public string ProgZoneOn { get; set; } = "";
		[Ignore]
		public string ProgZonePulse { get; set; } = "";
		[Ignore]
		public string ProgZoneDelay { get; set; } = "";
		[Ignore]
		public string ProgZoneCoincide { get; set; } = "";
		[Ignore]
		public string ProgZoneCoincide3 { get; set; } = "";
		[Ignore]
		public List<ProgZoneMapModel> RelayProgZones { get; set; } = new List<ProgZoneMapModel>();
		[Ignore]
		public LogicZoneModel RelayLogicZone { get; set; } = new LogicZoneModel();
		public RelayModel(EntityModel model) : base(model)
        {

        }

        public RelayModel()
        {
            InitializeDefaultValues();
        }

        private void InitializeDefaultValues()
        {
        }

        public int PanelId { get; set; }
        public RelayCard RelayCardType { get; set; }
        public string Label { get; set; }
        public bool Sounder { get; set; }
        public bool Monitered { get; set; }
        public bool Silence { get; set; }
        public bool Evac { get; set; }
        public bool Pulse { get; set; }
        public bool IsSupervisory { get; set; }
        public bool IsFireTripLatching { get; set; }
        public int AlarmCurrent { get; set; }
        public int Quiescent { get; set; }
        public int Quantity { get; set; }
        public int LogicZone_No { get; set; }

		[Ignore]
		public string OnboardOutputTypeStr { get; set; }

		/// <summary>
		/// Unlike the [Ignore] members above, this list has no initialiser and stays null until it
		/// is assigned.
		/// </summary>
		[Ignore]
		public List<PrgZonesList> ProgZonesByType { get; set; }
	

    }
}
