/*
 * Plugs the AI grid tools into the host. Start adds a toolbar button under "Tools" and registers a
 * hidden AiGridPanel with the panel service; the button's click looks that panel up by name and
 * docks it on the left. Level events drive the shared grid managers: loading a level loads the AI
 * and material grids, and unloading clears their visuals. Init and Stop do no work and report
 * success.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    /// <summary>
    /// The AI grid: a toolbar button shows the AI grid panel, whose modes paint the grid and mark
    /// areas to regenerate. The grids of a level are loaded with it and dropped when it unloads.
    /// </summary>
    public class AIPlugin : IPlugin
    {
        /// <summary>
        /// Marshals the bool result as a one-byte value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            // The toolbar button and the panel are created only here, so neither exists before
            // Start runs.
            RegisterPanel();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        public override void OnLevelLoaded(object sender, EventArgs e)
        {
            AiGridManager.Instance.Load();
            MaterialGridManager.Instance.Load();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            // Only the visuals are cleared on unload; the next level load calls Load on both
            // managers again.
            AiGridManager.Instance.ClearVisual();
            MaterialGridManager.Instance.ClearVisual();
        }

        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            // Icons come from the EoCPlugin.Icons resources of this assembly; GetObject returns
            // null when the AiGrid entry is absent, leaving the button without an image.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            button.Image = (Image)resources.GetObject("AiGrid");
            button.Click += CreatePanel;
            button.ToolTipText = "AI Grid";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(button, "Tools");

            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                AiGridPanel panel = new AiGridPanel();
                // Hidden at registration, so the panel appears only when the toolbar button is
                // clicked.
                panel.Hide();
                panelService.AddPanel(panel);
            }
        }

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // Without a panel service, or when no panel answers to "AiGridPanel", the click does
            // nothing.
            AiGridPanel panel = panelService != null ? (AiGridPanel)panelService.GetPanel("AiGridPanel") : null;
            if (panel != null)
            {
                // Each click docks the panel on the left of the main dock panel, even after it was
                // closed or hidden.
                panel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
                panel.BringToFront();
            }
        }
    }
}
