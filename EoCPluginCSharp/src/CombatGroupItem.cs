/*
 * Holds a combat group's name, GUID and editor-selection flag, raising PropertyChanged when the
 * name or selection changes, and tests the entry against a text filter.
 */
using System;
using AlnoTix;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using System.ComponentModel;

namespace EoCPluginCSharp
{
    public class CombatGroupItem : INotifyPropertyChanged
    {
        private string m_Name;
        private bool m_IsEditorSelected;

        public CombatGroupItem()
        {
            m_Name = String.Empty;
            GUID = Guid.Empty;
            m_IsEditorSelected = false;
        }

        public string Name { get { return m_Name; } set { m_Name = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// Built on each read from Name and GUID, so it has no backing field; its change notice
        /// comes from the Name setter.
        /// </summary>
        public string NameAndID { get { return m_Name + " (" + GUID + ")"; } }
        public bool IsEditorSelected { get { return m_IsEditorSelected; } set { m_IsEditorSelected = value; NotifyPropertyChanged(); } }
        public Guid GUID { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                // A Name change also announces NameAndID, whose text depends on Name; both notices
                // fire only when a handler is attached.
                if (propertyName == "Name")
                    NotifyPropertyChanged("NameAndID");
            }
        }

        /// <summary>
        /// Passes the combined name-and-ID text to the filter, so the result depends on both Name
        /// and GUID.
        /// </summary>
        public bool PassesFilter(TextFilter filter)
        {
            return filter.Filter(NameAndID);
        }
    }
}
