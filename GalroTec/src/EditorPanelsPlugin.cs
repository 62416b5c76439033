/*
 * Adds a "Resource usage" entry under the View menu when the plugin starts, and opens the resource
 * usage panel when that entry is clicked. Start is the only lifecycle step that does any work;
 * Init and Stop just report success. Both steps get host services through MacrosHelper and quietly
 * do nothing when a service is missing.
 */
using System;
using System.Windows.Forms;
using System.Windows;

using AlnoTix;
using DortaLor;
using UiLibrary;
using GalroTec.ResourceUsagePanel.MVVM.View;


namespace GalroTec
{
    public class EditorPanelsPlugin : IPlugin
    {
        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            ResourcePanelInit();
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        private void ResourcePanelInit()
        {
            MenuBarService bar = MacrosHelper.GetService<MenuBarService>();

            if (bar != null)
            {
                ToolStripMenuItem resourcePanel = new System.Windows.Forms.ToolStripMenuItem();

                resourcePanel.Name = "Resource usage";
                resourcePanel.Text = "Resource usage";
                // Ctrl+U is the keyboard shortcut, and it is shown beside the text because
                // ShowShortcutKeys is set.
                resourcePanel.ShortcutKeys = Keys.U | Keys.Control;
                resourcePanel.ShowShortcutKeys = true;

                resourcePanel.Click +=
                    (object sender, EventArgs args) => ResourcePanelShow();

                bar.AddSubMenuItem("View", resourcePanel);
            }
        }

        private void ResourcePanelShow()
        {
            PanelService panelService = MacrosHelper.GetService<PanelService>();

            if (panelService != null)
            {
                // The service is first asked for an existing panel, so repeated clicks reuse one
                // panel; a found panel is shown and activated, and otherwise a new floating panel
                // titled "Resources Usage" is added.
                ResourceUsagePanelUserControl ctrl = panelService.GetFrameworkElement<ResourceUsagePanelUserControl>();

                if (ctrl != null)
                {
                    panelService.Show(ctrl);
                    panelService.Activate(ctrl);
                }
                else
                {
                    ctrl = new ResourceUsagePanelUserControl();

                    panelService.AddPanel(ctrl, "Resources Usage", EDockState.Float);
                    panelService.Show(ctrl);
                }
            }
        }
    }
}
