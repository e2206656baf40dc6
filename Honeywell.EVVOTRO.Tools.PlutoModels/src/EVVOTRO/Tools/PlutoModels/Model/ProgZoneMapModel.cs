/*
 * Links a module to a zone with a programmable zone type, delay and number, and is stored as a
 * SQLite row and exported as ProgZoneMapping through BaseDetailsModel.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;


namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{

	public class ProgZoneMapModel : BaseDetailsModel
	{
		public ProgZoneMapModel(EntityModel model) : base(model)
		{

		}

		public ProgZoneMapModel()
		{

		}

		public int ModuleID { get; set; }
		public int ZoneID { get; set; }
		public int ProgZoneTypeID { get; set; }
		public int ProgZoneDelay { get; set; }
		public int ProgZonesNumber { get; set; }
		public OutputType ProgOutPutType { get; set; }
		public ProgZoneType ProgZonesType { get; set; }

		/// <summary>
		/// Left out of the table and of exported property maps, so loading or importing leaves it
		/// null.
		/// </summary>
		[Ignore]
		public ZoneModel Zone { get; set; }
	}

}
