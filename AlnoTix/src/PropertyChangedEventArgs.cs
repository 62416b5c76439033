/*
 * Carries one property change: the EditableObject it happened on, the property's name and, when
 * given, the value it held before. The two-argument constructor leaves the old value null. A null
 * old value can therefore mean either that none was given or that the previous value really was
 * null.
 */
namespace AlnoTix
{
    using System;

    public class PropertyChangedEventArgs : EventArgs
    {
        private EditableObject m_source;
        private string m_propertyName;
        private object m_oldValue;

        public EditableObject m_Source
        {
            get => this.m_source;
            set => this.m_source = value;
        }

        public string m_PropertyName
        {
            get => this.m_propertyName;
            set => this.m_propertyName = value;
        }

        public object m_OldValue
        {
            get => this.m_oldValue;
            set => this.m_oldValue = value;
        }

        public PropertyChangedEventArgs(EditableObject source, string propertyName, object oldValue)
        {
            this.m_Source = source;
            this.m_PropertyName = propertyName;
            this.m_OldValue = oldValue;
        }

        public PropertyChangedEventArgs(EditableObject source, string propertyName)
        {
            this.m_Source = source;
            this.m_PropertyName = propertyName;
            this.m_OldValue = null;
        }
    }
}
