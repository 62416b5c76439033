/*
 * Hosts the WPF CombatGroupPanel through an ElementHost so it can sit in a dockable Windows Forms
 * pane; the public Panel field exposes that control.
 */
using AlnoTix;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace EoCPluginCSharp
{
    public class CombatGroupPanelForm : DockContent
    {
        private ElementHost m_Host;
        public CombatGroupPanel Panel;

        public CombatGroupPanelForm()
        {
            this.m_Host = new ElementHost();
            this.Panel = new CombatGroupPanel();
            this.m_Host.Child = this.Panel;

            this.Controls.Add(this.m_Host);
            this.m_Host.Dock = System.Windows.Forms.DockStyle.Fill;
            // Name is the control's identifier, while Text is the caption shown to users.
            this.Name = "CombatGroupPanel";
            this.Text = "Combat Group Panel";
        }
    }
}
