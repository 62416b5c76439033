using System.Windows.Controls;

namespace EditorFramework.XceedTypeEditors
{
    /// <summary>
    /// Drop-down of the values a selector editor offers; Header names what is picked.
    /// </summary>
    public class SelectorControl : ComboBox
    {
        private object m_Header;

        public object Header
        {
            get { return m_Header; }
            set
            {
                m_Header = value;
                ToolTip = value;
            }
        }
    }
}
