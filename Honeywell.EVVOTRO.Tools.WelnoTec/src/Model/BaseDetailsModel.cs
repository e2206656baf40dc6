/*
 * Gives data models a reflection-based round trip to EntityModel, the name-to-value form used in
 * export files. GetEntityModel copies every runtime property not marked with SQLite's Ignore
 * attribute into a dictionary and tags it with an EntityType. The EntityModel constructor writes
 * the matching dictionary entries back into writable properties, converting each value to the
 * property's type.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class BaseDetailsModel : BaseDataModel
    {
        public BaseDetailsModel()
        {

        }

        public BaseDetailsModel(EntityModel model)
        {
            Type modelType = this.GetType();
            var properties = modelType.GetRuntimeProperties();
            foreach (PropertyInfo item in properties)
            {
                // Entries with no matching property name are skipped, as are read-only properties;
                // properties missing from the dictionary keep their default values.
                if (model.properties.ContainsKey(item.Name) && item.CanWrite)
                {
                    if (item.PropertyType.GetTypeInfo().IsEnum)
                    {
                        // Enum values are converted to int before they are set.
                        item.SetValue(this, Convert.ChangeType(model.properties[item.Name], typeof(int)));
                    }
                    else if (item.PropertyType.Equals(typeof(TimeSpan)))
                    {
                        // TimeSpan values are expected as strings; a non-string value becomes null
                        // through the as cast, and TimeSpan.Parse then throws.
                        item.SetValue(this, TimeSpan.Parse(model.properties[item.Name] as string));
                    }
                    else
                    {
                        // Convert.ChangeType widens or narrows values to the property type, for
                        // example a stored 64-bit number into an int property; a value that cannot
                        // be converted throws.
                        item.SetValue(this, Convert.ChangeType(model.properties[item.Name], item.PropertyType));
                    }
                }
            }
        }

        public EntityModel GetEntityModel()
        {
            Type modelType = this.GetType();
            EntityModel entity = new EntityModel();
            Dictionary<string, object> properties = new Dictionary<string, object>();
            var modelProperties = modelType.GetRuntimeProperties();
            foreach (PropertyInfo item in modelProperties)
            {
                // The SQLite Ignore attribute also drops a property from the export, so one
                // attribute decides both table columns and file contents.
                var customaTT = item.GetCustomAttribute<SQLite.IgnoreAttribute>();
                if (customaTT == null)
                {
                    properties.Add(item.Name, item.GetValue(this));
                }
            }
            entity.properties = properties;
            entity.EntityType = GetEntityType();
            return entity;
        }


        public EntityType GetEntityType()
        {
            // The comparisons use the exact runtime type, so any type not listed here, including a
            // subclass of a listed one, is reported as Panel by default.
            EntityType entityType = EntityType.Panel;
            if (this.GetType().Equals(typeof(PanelDetailsModel)))
            {
                entityType = EntityType.Panel;
            }
            else if (this.GetType().Equals(typeof(BaseDataModel)))
            {
                entityType = EntityType.Job;
            }
            else if (this.GetType().Equals(typeof(DeviceDetailModel)))
            {
                entityType = EntityType.Device;
            }
            else if (this.GetType().Equals(typeof(LoopDetailsModel)))
            {
                entityType = EntityType.Loop;
            }
            else if (this.GetType().Equals(typeof(ZoneDetailsModel)))
            {
                entityType = EntityType.Zone;
            }
            else if (this.GetType().Equals(typeof(GeneralOptions.GeneralOptionsDataModel)))
            {
                entityType = EntityType.GeneralOptions;
            }
            else if (this.GetType().Equals(typeof(PatternDetailsModel)))
            {
                entityType = EntityType.Pattern;
            }
            else if (this.GetType().Equals(typeof(PatternZoneMapping)))
            {
                entityType = EntityType.PatternZoneMapping;
            }
            else if (this.GetType().Equals(typeof(DetectionTimerDetailsModel)))
            {
                entityType = EntityType.DetectionTimer;
            }
            return entityType;
        }

    }
}
