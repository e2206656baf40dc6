/*
 * Maps detail models to and from the generic EntityModel by reflection, so each subclass gets
 * conversion without code of its own. GetEntityModel copies each public property not marked
 * SQLite.Ignore into a dictionary keyed by name, and tags it with the EntityType chosen by
 * GetEntityType. The EntityModel constructor walks the same properties and writes back each value
 * whose name appears as a key. Ignored properties never make the round trip and come back at their
 * defaults.
 */
using WelnoTec.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WelnoTec.Model
{
    public class BaseDetailsModel : DataAccess.BaseDataModel
    {
        public BaseDetailsModel() { }

        /// <summary>
        /// Keys with no matching writable property are skipped, and properties with no key keep
        /// their initial values; a null properties dictionary throws.
        /// </summary>
        public BaseDetailsModel(EntityModel model)
        {
            Type info = this.GetType();
            IEnumerable<PropertyInfo> properties = info.GetRuntimeProperties();
            foreach (PropertyInfo property in properties)
            {
                if (model.properties.ContainsKey(property.Name) && property.CanWrite)
                {
                    if (property.PropertyType.GetTypeInfo().IsEnum)
                    {
                        property.SetValue(this, Convert.ChangeType(model.properties[property.Name], typeof(int)));
                    }
                    else if (property.PropertyType.Equals(typeof(System.TimeSpan)))
                    {
                        // The stored value must be a string in TimeSpan form such as "01:30:00";
                        // any other type becomes null through as, and TimeSpan.Parse then throws.
                        property.SetValue(this, TimeSpan.Parse(model.properties[property.Name] as string));
                    }
                    else
                    {
                        // Converts the stored object to the property's type, for example a boxed
                        // long 5 to int 5.
                        property.SetValue(this, Convert.ChangeType(model.properties[property.Name], property.PropertyType));
                    }
                }
            }
        }

        public EntityModel GetEntityModel()
        {
            Type info = this.GetType();
            EntityModel Entitymodel = new EntityModel();
            Dictionary<string, object> DictionaryLogPositions = new Dictionary<string, object>();
            IEnumerable<PropertyInfo> properties = info.GetRuntimeProperties();
            foreach (PropertyInfo property in properties)
            {
                // Read-only properties are included here too, although the EntityModel constructor
                // writes back only writable ones.
                if (property.GetCustomAttribute<SQLite.IgnoreAttribute>() == null)
                {
                    DictionaryLogPositions.Add(property.Name, property.GetValue(this));
                }
            }
            Entitymodel.properties = DictionaryLogPositions;
            Entitymodel.EntityType = GetEntityType();
            return Entitymodel;
        }

        /// <summary>
        /// Matches the exact runtime type, not base types, so a subclass of a listed model, or any
        /// unlisted type, falls back to Panel.
        /// </summary>
        public EntityType GetEntityType()
        {
            EntityType eType = EntityType.Panel;
            if (this.GetType().Equals(typeof(PanelDetailsModel)))
                eType = EntityType.Panel;
            else if (this.GetType().Equals(typeof(JobSiteModel)))
                eType = EntityType.Job;
            else if (this.GetType().Equals(typeof(DeviceDetailModel)))
                eType = EntityType.Device;
            else if (this.GetType().Equals(typeof(LoopDetailsModel)))
                eType = EntityType.Loop;
            else if (this.GetType().Equals(typeof(ZoneDetailsModel)))
                eType = EntityType.Zone;
            else if (this.GetType().Equals(typeof(WelnoTec.Model.GeneralOptions.GeneralOptionsDataModel)))
                eType = EntityType.GeneralOptions;
            else if (this.GetType().Equals(typeof(PatternDetailsModel)))
                eType = EntityType.Pattern;
            else if (this.GetType().Equals(typeof(PatternZoneMapping)))
                eType = EntityType.PatternZoneMapping;
            else if (this.GetType().Equals(typeof(DetectionTimerDetailsModel)))
                eType = EntityType.DetectionTimer;
            return eType;
        }

       
    }
}
