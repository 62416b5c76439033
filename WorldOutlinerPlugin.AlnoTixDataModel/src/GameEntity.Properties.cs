/*
 * Saves and restores an entity's editable property values by name through TypeDescriptor, using
 * the properties map. StoreProperties has to run first, on the old entity, and RestoreProperties
 * then writes those values onto the new one.
 */
using System.ComponentModel;

namespace WorldOutlinerPlugin.AlnoTixDataModel
{
    public abstract partial class GameEntity
    {
        /// <summary>
        /// Keeps the values of the object's editable properties, so a recreated object gets them back.
        /// </summary>
        protected void StoreProperties(AlnoTix.Entity entity)
        {
            // Clearing first means the map holds only the most recently stored entity's values.
            properties.Clear();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(entity))
            {
                if (property.IsBrowsable && !property.IsReadOnly)
                {
                    properties[property.Name] = property.GetValue(entity);
                }
            }
        }

        protected void RestoreProperties(AlnoTix.Entity entity)
        {
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(entity);
            foreach (var pair in properties)
            {
                PropertyDescriptor property = descriptors[pair.Key];
                // Names the new entity lacks or cannot write are skipped, and values already equal
                // under Equals are not set again.
                if (property != null && !property.IsReadOnly && !Equals(property.GetValue(entity), pair.Value))
                {
                    property.SetValue(entity, pair.Value);
                }
            }
        }
    }
}
