/*
 * Carries one entity as its EntityType plus a dictionary of property values keyed by property
 * name.
 */
using WelnoTec.Utils;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class EntityModel
    {
        public EntityType EntityType { get; set; }
        public Dictionary<string, object> properties { get; set; }
    }
}
