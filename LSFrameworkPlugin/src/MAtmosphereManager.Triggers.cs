using System;
using System.Collections.Generic;
using System.Reflection;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Atmosphere triggers are the level's objects that name an atmosphere (a string property
    /// "Atmosphere" holding the atmosphere resource's id).
    /// </summary>
    public partial class MAtmosphereManager
    {
        private static string GetTriggerAtmosphere(Entity entity)
        {
            PropertyInfo property = entity.GetType().GetProperty("Atmosphere", typeof(string));
            return property != null && property.CanRead ? property.GetValue(entity, null) as string : null;
        }

        public static List<Entity> GetAtmosphereTriggers()
        {
            List<Entity> triggers = new List<Entity>();
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                if (!string.IsNullOrEmpty(GetTriggerAtmosphere(entity)))
                    triggers.Add(entity);
            }
            return triggers;
        }

        /// <summary>
        /// The id of the atmosphere the trigger sets; empty for an unknown trigger.
        /// </summary>
        public static string GeAtmUUIDFromAtmTriggerUUID(string triggerUUID)
        {
            Guid id;
            if (!Guid.TryParse(triggerUUID, out id))
                return string.Empty;
            Entity trigger = EntityRegistry.Instance.GetObject(id);
            return trigger != null ? GetTriggerAtmosphere(trigger) ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// The id of a trigger that sets the atmosphere; empty when none does.
        /// </summary>
        public static string GetMatchingAtmTriggerUUIDFromAtmUUID(string atmosphereUUID)
        {
            foreach (Entity trigger in GetAtmosphereTriggers())
            {
                if (string.Equals(GetTriggerAtmosphere(trigger), atmosphereUUID, StringComparison.OrdinalIgnoreCase))
                    return trigger.GUID.ToString();
            }
            return string.Empty;
        }
    }
}
