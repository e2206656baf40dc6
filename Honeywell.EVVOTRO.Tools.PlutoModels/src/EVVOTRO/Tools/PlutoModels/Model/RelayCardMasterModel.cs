/*
 * Describes a relay card type by id and a set of feature flags. It is stored as a SQLite row and
 * converts to and from an EntityModel through BaseDetailsModel, where GetEntityType reports it as
 * Panel.
 */
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class RelayCardMasterModel : BaseDetailsModel
    {
        /// <summary>
        /// Values come from the map's matching keys, and InitializeDefaultValues is not called on
        /// this path.
        /// </summary>
        public RelayCardMasterModel(EntityModel model) : base(model)
        {

        }

        public RelayCardMasterModel()
        {
            InitializeDefaultValues();
        }

        private void InitializeDefaultValues()
        {
        }

        public int RelayCardTypeId { get; set; }
        public bool IsSupervisory { get; set; }
        public bool Sounder { get; set; }
        public bool Monitered { get; set; }
        public bool Silence { get; set; }
        public bool Evac { get; set; }
        public bool Pulse { get; set; }
        public bool StartXUL { get; set; }
        public bool SmartXUL { get; set; }
        public bool StartXEN { get; set; }
        public bool SmartXEN { get; set; }
        public bool SmartXAUS { get; set; }
    }
}
