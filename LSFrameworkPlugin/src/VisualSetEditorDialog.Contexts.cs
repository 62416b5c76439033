using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class VisualSetEditorDialog
    {
        /// <summary>
        /// The controls of one visual slot of the set: its list of visuals and the buttons that
        /// step through them.
        /// </summary>
        public class VisualSetTypeContext
        {
            public ListBox m_ListBox;
            public List<string> m_List = new List<string>();
            public Button m_NextIndexButton;
            public Button m_PrevIndexButton;
            public Button m_RandIndexButton;
            public Button m_ClearRandomButton;
            public TextBox m_RandomIndexText;
        }

        /// <summary>
        /// The controls of one colour slot of the set: its colours and the buttons that step
        /// through them.
        /// </summary>
        public class VisualSetColorContext
        {
            public DataGridView m_DataGrid;
            public List<Color> m_List = new List<Color>();
            public Button m_NextIndexButton;
            public Button m_PrevIndexButton;
            public Button m_RandIndexButton;
            public Button m_ClearRandomButton;
            public TextBox m_SelectedColorText;
        }
    }
}
