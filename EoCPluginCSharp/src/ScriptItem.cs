/*
 * Holds a script's name and resource ID for binding. It raises PropertyChanged synchronously on
 * every assignment, even when the value is unchanged, and ToString shows the name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EoCPluginCSharp
{
    public class ScriptItem : INotifyPropertyChanged, IEquatable<ScriptItem>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string m_Name;
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                NotifyPropertyChanged();
            }
        }

        private string m_ResourceID;
        public string ResourceID
        {
            get
            {
                return m_ResourceID;
            }
            set
            {
                m_ResourceID = value;
                NotifyPropertyChanged();
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Compares names only, with an ordinal, case-sensitive string comparison, and ignores
        /// ResourceID. Both this name and other must be non-null.
        /// </summary>
        public bool Equals(ScriptItem other)
        {
            return m_Name.Equals(other.m_Name);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
