/*
 * Carries a property-change notification that holds the old and new values, a list of IFlag
 * objects and an optional extra parameter, on top of the property name given to
 * PropertyChangedEventArgs. All values are set once in a constructor and only read through
 * properties.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace AlreRio
{
    public class DialogPropertyChangedFlagArgs : PropertyChangedEventArgs
    {
        public DialogPropertyChangedFlagArgs(String name, Object oldValue, Object newValue, List<IFlag> list, Object param)
            : base(name)
        {
            m_OldValue = oldValue;
            m_NewValue = newValue;
            // The caller's list reference is stored as given, so later changes to that list show
            // through Flags.
            m_Flags = list;
            m_Param = param;
        }
        public DialogPropertyChangedFlagArgs(String name, Object oldValue, Object newValue, List<IFlag> list)
            : base(name)
        {
            m_OldValue = oldValue;
            m_NewValue = newValue;
            m_Flags = list;
            // Without a param argument, Param reads as null.
            m_Param = null;
        }
        public Object OldValue
        {
            get { return m_OldValue; }
        }
        public Object NewValue
        {
            get { return m_NewValue; }
        }
        public List<IFlag> Flags
        {
            get { return m_Flags; }
        }
        public Object Param
        {
            get { return m_Param; }
        }
        //private
        private Object m_OldValue;
        private Object m_NewValue;
        private List<IFlag> m_Flags;
        private Object m_Param;
    }
}
