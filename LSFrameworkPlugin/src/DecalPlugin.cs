/*
 * Plugin that adds the decal list to the editor. Init fetches the decal manager singleton, and
 * Start registers a hidden DecalPanel with the panel service plus a toolbar button that docks it
 * on the left. The decal manager is cleared when the game exits or the level unloads. Nothing is
 * auto-saved.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Registers the decals panel and its toolbar button, and clears the decal manager when a
    /// level or game session ends.
    /// </summary>
    public class DecalPlugin : IPlugin
    {
        private MDecalManager m_DecalManager;

        /// <summary>
        /// Must run before Start, because RegisterPanel passes m_DecalManager to the panel.
        /// </summary>
        public override bool Init()
        {
            m_DecalManager = MDecalManager.Instance;
            return true;
        }

        public override bool Start()
        {
            RegisterPanel();
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Returns false: the plugin writes no auto-save data.
            return false;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            m_DecalManager.Clear();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            m_DecalManager.Clear();
        }

        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            // Loads the button icon "ToggleDecal" from the assembly's embedded
            // "LSFrameworkPlugin.Icons" resources.
            System.Resources.ResourceManager icons = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", System.Reflection.Assembly.GetExecutingAssembly());
            button.Image = (System.Drawing.Image)icons.GetObject("ToggleDecal");
            button.Click += CreatePanel;
            button.ToolTipText = "Decals";
            ((ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService))).AddItem(button, "Lists");

            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // Only one panel is made, hidden, at start; the toolbar button shows that panel
                // instead of creating a new one.
                DecalPanel panel = new DecalPanel(m_DecalManager, null);
                panel.Hide();
                panelService.AddPanel(panel);
            }
        }

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // The panel is looked up by the name "DecalPanel", so the panel must register
                // under that name; if it is not found, the click does nothing.
                DecalPanel panel = (DecalPanel)panelService.GetPanel("DecalPanel");
                if (panel != null)
                {
                    // Docks the panel on the left of the main dock panel and brings it to the
                    // front; repeated clicks reuse the same panel.
                    panel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
                    panel.BringToFront();
                }
            }
        }
    }
}
