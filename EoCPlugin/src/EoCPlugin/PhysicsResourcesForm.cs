using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Shows the picking physics resources of a character (lying, sitting, dead); OK writes them
    /// back to the character. One form per character is open at a time.
    /// </summary>
    public class PhysicsResourcesForm : Form
    {
        private static readonly Dictionary<Guid, PhysicsResourcesForm> s_OpenForms = new Dictionary<Guid, PhysicsResourcesForm>();

        private readonly MCharacter m_Character;
        private readonly PhysicsResourcesData m_Data;

        public PhysicsResourcesForm(MCharacter character)
        {
            m_Character = character;
            m_Data = new PhysicsResourcesData(character);
            Text = "Picking Physics: " + character.Name;
            ClientSize = new Size(420, 200);
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = m_Data, ToolbarVisible = false };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (sender, e) =>
            {
                m_Data.Apply();
                Close();
            };
            Controls.Add(grid);
            Controls.Add(ok);
            s_OpenForms[character.GUID] = this;
        }

        /// <summary>
        /// The open form of the character with the given GUID, if there is one.
        /// </summary>
        public static bool GetPhysicsResourcesFormWithGuid(Guid guid, ref PhysicsResourcesForm form)
        {
            return s_OpenForms.TryGetValue(guid, out form);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            PhysicsResourcesForm open;
            if (s_OpenForms.TryGetValue(m_Character.GUID, out open) && open == this)
                s_OpenForms.Remove(m_Character.GUID);
            m_Data.Dispose();
            base.OnFormClosed(e);
        }
    }
}
