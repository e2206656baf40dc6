/*
 * Converts model objects to and from EntityModel, a property-name-to-value map used for export and
 * import. The EntityModel constructor copies each matching writable property from the map by
 * reflection. GetEntityModel collects every property not marked [Ignore]. GetEntityType tags the
 * map with a type chosen from the concrete subclass.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DataAccess.Common;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public class BaseDetailsModel : BaseDataModel
    {

        public BaseDetailsModel()
        {

        }

        /// <summary>
        /// Map keys that match no writable property are skipped, and properties with no key keep
        /// their defaults. A value that cannot be converted makes ChangeType or Parse throw out of
        /// the constructor.
        /// </summary>
        public BaseDetailsModel(EntityModel model)
        {
            TypeInfo typeInfo = GetType().GetTypeInfo();
            var modelInfo = new EntityModel();
            foreach (var property in typeInfo.GetRuntimeProperties())
            {
                if (model.properties.ContainsKey(property.Name) && property.CanWrite)
                {
                    if (property.PropertyType.GetTypeInfo().IsEnum)
                    {
                        // Enums take the stored value as an int, so a stored 3 sets the enum
                        // member whose value is 3.
                        property.SetValue(this, Convert.ChangeType(model.properties[property.Name], typeof(int)));
                    }
                    else if (property.PropertyType.Equals(typeof(TimeSpan)))
                    {
                        // TimeSpans must be stored as text; for example, "01:30:00" parses to one
                        // hour thirty minutes.
                        property.SetValue(this, TimeSpan.Parse(model.properties[property.Name] as string));
                    }
                    else
                    {
                        property.SetValue(this, Convert.ChangeType(model.properties[property.Name], property.PropertyType));
                    }
                }
            }
        }

        public EntityModel GetEntityModel()
        {
            TypeInfo typeInfo = GetType().GetTypeInfo();
            var modelInfo = new EntityModel();

            Dictionary<string, object> properties = new Dictionary<string, object>();

            foreach (var property in typeInfo.GetRuntimeProperties())
            {
                // [Ignore] properties, which SQLite-net also keeps out of tables, are left out, so
                // lists such as ZoneModel.Detectors are not exported.
                if (property.GetCustomAttribute<IgnoreAttribute>() == null)
                {
                    properties.Add(property.Name, property.GetValue(this));
                }
            }
            modelInfo.properties = properties;
            modelInfo.EntityType = GetEntityType();
            return modelInfo;
        }

        /// <summary>
        /// Matches the exact runtime type, and a type not listed here, such as RelayModel or
        /// UserModel, falls back to Panel.
        /// </summary>
        public EntityType GetEntityType()
        {
            var entityTye = EntityType.Panel;
            if (GetType().Equals(typeof(PanelModel)))
            {
                entityTye = EntityType.Panel;
            }
            else if (GetType().Equals(typeof(SiteModel)))
            {
                entityTye = EntityType.Job;
            }
            else if (GetType().Equals(typeof(DetectorsModel)))
            {
                entityTye = EntityType.Detector;
            }
            else if (GetType().Equals(typeof(ModulesModel)))
            {
                entityTye = EntityType.Module;
            }
            else if (GetType().Equals(typeof(LoopModel)))
            {
                entityTye = EntityType.Loop;
            }
            else if (GetType().Equals(typeof(ZoneModel)))
            {
                entityTye = EntityType.Zone;
            }
            else if (GetType().Equals(typeof(ProgZoneMapModel)))
            {
                entityTye = EntityType.ProgZoneMapping;
            }
            else if (GetType().Equals(typeof(TimerModel)))
            {
                entityTye = EntityType.DetectionTimer;
            }
            return entityTye;
        }
    }
}
