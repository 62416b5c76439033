/*
 * Records one property change on an entity so that it can be undone and redone by property name,
 * and it holds the entity's GUID rather than the entity itself. Undo and Redo each look the GUID
 * up in EntityRegistry and set the property through reflection to the original or the new value.
 * They then ask the sidebar to refresh its selection. If no entity is registered under the GUID,
 * they report through ErrorService instead. Neither method touches a property whose
 * UndoRedoAttribute has Allowed set to false.
 */
using System;

namespace AlnoTix
{
    public class EntityPropertyOperation : IOperation
    {
        private string m_PropertyName;
        private object m_OriginalValue;
        private object m_NewValue;
        private Guid m_GUID;
        
        /// <summary>
        /// newValue and originalValue are stored as given, and nothing is applied here. Only an
        /// Entity argument sets m_GUID; any other object leaves it at its default.
        /// </summary>
        public EntityPropertyOperation(object @object, string propertyName, object newValue, object originalValue)
        {
            Entity entity = null;
            
            m_PropertyName = propertyName;
            m_OriginalValue = originalValue;
            m_NewValue = newValue;
            entity = @object as Entity;
            if (entity != null)
            {
                Guid guid = entity.GUID;
                m_GUID = guid;
            }
        }

        public override void Undo()
        {
            Entity entity = null;
            System.Reflection.PropertyInfo propertyInfo = null;
            object[] customAttr = null;
            SideBarService sidebarService = null;
            ErrorService errorService = null;

            EntityRegistry er = EntityRegistry.Instance;
            // The GUID is resolved on every call, so the value goes to whichever entity is
            // registered under that GUID now. An entity that was unregistered and later registered
            // again under the same GUID is still reached.
            entity = er.GetObject(m_GUID);
            if (entity != null)
            {
                propertyInfo = entity.GetType().GetProperty(m_PropertyName);
                // Only the first UndoRedoAttribute found is consulted.
                customAttr = propertyInfo.GetCustomAttributes(typeof(UndoRedoAttribute), false);

                if (customAttr.Length > 0 && !((UndoRedoAttribute)customAttr[0]).Allowed)
                {
                    return;
                }

                // The third argument is the index array, which is null for a plain, non-indexed
                // property.
                propertyInfo.SetValue(entity, m_OriginalValue, null);

                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    sidebarService = (SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
                }
                else
                {
                    sidebarService = null;
                }
                
                // The refresh runs after the set so that the sidebar shows the restored value.
                // When there is no framework or no SideBarService, this step is skipped.
                sidebarService?.RefreshSelection();
            }
            else
            {
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                
                errorService?.Msg("Property '" + m_PropertyName + "' could not undo!");
            }
        }

        public override void Redo()
        {
            Entity entity = null;
            System.Reflection.PropertyInfo propertyInfo = null;
            object[] customAttr = null;
            SideBarService sidebarService = null;
            ErrorService errorService = null;

            EntityRegistry er = EntityRegistry.Instance;
            entity = er.GetObject(m_GUID);
            if (entity != null)
            {
                propertyInfo = entity.GetType().GetProperty(m_PropertyName);
                customAttr = propertyInfo.GetCustomAttributes(typeof(UndoRedoAttribute), false);

                if (customAttr.Length > 0 && !((UndoRedoAttribute)customAttr[0]).Allowed)
                {
                    return;
                }

                propertyInfo.SetValue(entity, m_NewValue, null);

                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    sidebarService = (SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
                }
                else
                {
                    sidebarService = null;
                }
                
                sidebarService?.RefreshSelection();
            }
            else
            {
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                
                // Reached when the entity is gone from the registry. The message is dropped when
                // no ErrorService is available.
                errorService?.Msg("Property '" + m_PropertyName + "' of '" + m_GUID.ToString() + "' could not redo!");
            }
        }

        /// <summary>
        /// Nothing is applied on finish; the stored values take effect only through Undo and Redo.
        /// </summary>
        public override void Finish()
        {
        }

        public override string Identifier => "Property: " + m_PropertyName;
    }
}
