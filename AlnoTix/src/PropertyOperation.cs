/*
 * Records a property change on a held object for undo and redo. It resolves the PropertyInfo once
 * in the constructor and sets the original or new value through reflection. Finish applies the new
 * value unconditionally, while Undo and Redo skip a property whose UndoRedoAttribute has Allowed
 * set to false.
 */
namespace AlnoTix
{
    public class PropertyOperation : IOperation
    {
        private object m_Object;
        private string m_PropertyName;
        private object m_OriginalValue;
        private object m_NewValue;
        private System.Reflection.PropertyInfo m_PropertyInfo;

        public PropertyOperation(object @object, string propertyName, object newValue, object originalValue)
        {
            m_Object = @object;
            m_PropertyName = propertyName;
            m_OriginalValue = originalValue;
            m_NewValue = newValue;
            // Resolved by name on the runtime type, so a property declared only on a derived type
            // is found.
            m_PropertyInfo = m_Object.GetType().GetProperty(m_PropertyName);
        }

        public override void Undo()
        {
            object[] customAttr = null;
            customAttr = m_PropertyInfo.GetCustomAttributes(typeof(UndoRedoAttribute), false);

            if(customAttr.Length > 0 && !((UndoRedoAttribute)customAttr[0]).Allowed)
            {
                return;
            }
            
            m_PropertyInfo.SetValue(m_Object, m_OriginalValue, null);
        }

        public override void Redo()
        {
            object[] customAttr = null;
            customAttr = m_PropertyInfo.GetCustomAttributes(typeof(UndoRedoAttribute), false);

            if (customAttr.Length > 0 && !((UndoRedoAttribute)customAttr[0]).Allowed)
            {
                return;
            }

            m_PropertyInfo.SetValue(m_Object, m_NewValue, null);
        }

        /// <summary>
        /// Unlike Undo and Redo, no UndoRedoAttribute check is made here.
        /// </summary>
        public override void Finish()
        {
            m_PropertyInfo.SetValue(m_Object, m_NewValue, null);
        }

        public override string Identifier => "Property: " + m_PropertyName;
    }
}
