/*
 * Shows the WPF AIGridPanel inside a dockable Windows Forms pane by hosting it in an ElementHost;
 * callers reach the control through Panel.
 */
using AlnoTix;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace EoCPluginCSharp
{
    public class AIGridPanelForm : DockContent
    {
        private ElementHost m_Host;
        public AIGridPanel Panel;

        public AIGridPanelForm()
        {
            this.m_Host = new ElementHost();
            this.Panel = new AIGridPanel();
            this.m_Host.Child = this.Panel;

            this.Controls.Add(this.m_Host);
            // Fill makes the hosted panel resize with the pane.
            this.m_Host.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "AIGridPanel";
            this.Text = "AI Grid Panel";
        }
    }
}
