/*
 * Property-change event data that also carries the value before and after the change, so a handler
 * sees both without asking the sender.
 */
using System;

namespace AlreRio
{
    public class DialogPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        private Object m_OldValue;
        private Object m_NewValue;

        /// <summary>
        /// Both values are stored as given, and either may be null.
        /// </summary>
        public DialogPropertyChangedEventArgs(String name, Object oldValue, Object newValue)
            : base(name)
        {
            m_OldValue = oldValue;
            m_NewValue = newValue;
        }

        public Object OldValue
        {
            get { return m_OldValue; }
        }

        public Object NewValue
        {
            get { return m_NewValue; }
        }
    }
}
