/*
 * Carries one exported entity: its EntityType and the property-name-to-value map that
 * BaseDetailsModel reads and writes.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public class EntityModel
    {
        public EntityType EntityType { get; set; }

        public Dictionary<string, object> properties { get; set; }
    }
}
