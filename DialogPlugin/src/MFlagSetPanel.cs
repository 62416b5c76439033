/*
 * Shows one flag category as a check list inside a titled group box, with a text box and an Add
 * button below for typing new flags. The owner fills it with AddFlag for every defined flag and
 * AddActiveFlag for those currently set. It then reads the checked ones back through
 * GetActiveFlags. A typed flag also goes through AddActiveFlag, so it appears checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// The flag list of the flag editor: every defined flag of one category with a check box; the
    /// checked ones are the active flags. New flags can be typed in when the category allows it.
    /// </summary>
    public class MFlagSetPanel : UserControl
    {
        private readonly CheckedListBox m_Flags;
        private readonly TextBox m_NewFlagName;
        private readonly Button m_AddButton;
        private readonly GroupBox m_Group;
        private bool m_AllowCreation;

        public MFlagSetPanel()
        {
            m_Group = new GroupBox { Dock = DockStyle.Fill };
            // CheckOnClick toggles an item with a single click instead of select-then-click.
            m_Flags = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 26 };
            m_NewFlagName = new TextBox { Dock = DockStyle.Fill };
            m_AddButton = new Button { Dock = DockStyle.Right, Text = "Add", Width = 60 };
            m_AddButton.Click += OnAddClick;
            bottom.Controls.Add(m_NewFlagName);
            bottom.Controls.Add(m_AddButton);
            m_Group.Controls.Add(m_Flags);
            m_Group.Controls.Add(bottom);
            Controls.Add(m_Group);
            // Uses the setter so the text box and button start disabled, not just the field.
            AllowCreation = false;
        }

        public string Title
        {
            get { return m_Group.Text; }
            set { m_Group.Text = value; }
        }

        public bool AllowCreation
        {
            get { return m_AllowCreation; }
            set
            {
                m_AllowCreation = value;
                m_NewFlagName.Enabled = value;
                m_AddButton.Enabled = value;
            }
        }

        public void ClearFlags()
        {
            m_Flags.Items.Clear();
        }

        public void AddFlag(IFlag flag)
        {
            // Defined flags are added unchecked.
            m_Flags.Items.Add(new FlagItem(flag), false);
        }

        /// <summary>Checks the flag with the same id, or adds it checked when it is not listed.</summary>
        public void AddActiveFlag(IFlag flag)
        {
            // Matching is by Id, not name. The first match is replaced by a wrapper of the given
            // flag, so the list shows its name and GetActiveFlags returns this object.
            for (int i = 0; i < m_Flags.Items.Count; ++i)
            {
                if (((FlagItem)m_Flags.Items[i]).Flag.Id == flag.Id)
                {
                    m_Flags.Items[i] = new FlagItem(flag);
                    m_Flags.SetItemChecked(i, true);
                    return;
                }
            }
            // With no match the flag is appended already checked.
            m_Flags.Items.Add(new FlagItem(flag), true);
        }

        public List<IFlag> GetActiveFlags()
        {
            List<IFlag> result = new List<IFlag>();
            // Results come in list order, from checked items only.
            foreach (FlagItem item in m_Flags.CheckedItems)
                result.Add(item.Flag);
            return result;
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // Blank or whitespace-only input adds nothing.
            string name = m_NewFlagName.Text.Trim();
            if (name.Length == 0)
                return;
            // The typed name is given as both of the first two MFlagData arguments. AddActiveFlag
            // then either checks the item whose Id matches or appends the new flag checked.
            AddActiveFlag(new MFlagData(name, name, true));
            m_NewFlagName.Text = "";
        }

        private class FlagItem
        {
            public readonly IFlag Flag;

            public FlagItem(IFlag flag)
            {
                Flag = flag;
            }

            public override string ToString()
            {
                // The list displays the flag's name.
                return Flag.Name;
            }
        }
    }
}
