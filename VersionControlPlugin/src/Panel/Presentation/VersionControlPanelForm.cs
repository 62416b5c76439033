/*
 * Embeds a WPF version control panel in a dockable WinForms window via an ElementHost that fills
 * the window, then lets the panel supply the caption.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using AlnoTix;
using VCPlugin.Properties;

namespace VCPlugin.Panel.Presentation
{
    public class VersionControlPanelForm : DockContent
    {
        private ElementHost Host { get; }
        public VersionControlPanel Panel { get; }

        public VersionControlPanelForm()
        {
            Host = new ElementHost();
            Panel = new VersionControlPanel();

            Host.Child = Panel;
            Controls.Add(Host);

            Host.Dock = DockStyle.Fill;
            Name = "VersionControlPanel";
            Text = "Version Control Panel";
            Icon = Icon.FromHandle(Resources.VersionControlPlugin.GetHicon());
            // The fixed caption set above shows until this callback replaces it with the panel's
            // title.
            Panel.GetTitleAsync(title => Text = title);
        }
    }
}
