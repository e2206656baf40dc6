/*
 * Pairs an entity type with a name-to-value property dictionary; DeviceDetailModel's entity
 * constructor passes one on to its base class.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class EntityModel
    {
        public EntityType EntityType { get; set; }
        public Dictionary<string, object> properties { get; set; }

        public EntityModel()
        {

        }
    }
}
