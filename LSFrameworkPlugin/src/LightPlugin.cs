/*
 * Editor plugin that owns the light list panel and ties it to level and game events. Init caches
 * the light manager singleton. Start then hands it to a new hidden LightPanel registered with the
 * panel service, alongside a "Lists" toolbar button that shows the panel. Level load and unload
 * are forwarded to that panel by looking it up by name, and unloading a level or exiting the game
 * clears the light manager. Init must run before Start, since RegisterPanel reads the cached
 * manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AlnoTix;
using System.Windows.Forms.Design;

namespace DortaLor
{
    public class LightPlugin : IPlugin
    {
        private MLightManager m_LightManager;

        public override bool Init()
        {
            m_LightManager = MLightManager.Instance;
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

        /// <summary>
        /// Takes no part in autosave: it returns false and writes nothing.
        /// </summary>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            m_LightManager.Clear();
        }

        public override void OnLevelLoaded(object sender, EventArgs e)
        {
            // Each lookup is guarded: with no panel service, or before RegisterPanel has added the
            // panel, the event is dropped.
            PanelService lPanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            
            if (lPanelService != null)
            {
                LightPanel lPanel = (LightPanel)lPanelService.GetPanel("LightPanel");
 
                if (lPanel != null)
                {
                    lPanel.Engine_OnLoaded(sender, e);
                }
            }
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            PanelService lPanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

            if (lPanelService != null)
            {
                LightPanel lPanel = (LightPanel)lPanelService.GetPanel("LightPanel");
 
                if (lPanel != null)
                {
                    lPanel.Engine_OnUnloaded(sender, e);
                }
            }

            // Runs after the panel is notified, and whether or not the panel was found.
            m_LightManager.Clear();
        }

        // Handle panel registration.
        public void RegisterPanel()
        {
            // Clicks go to CreatePanel, which shows the panel registered below instead of building
            // a new one.
            ToolStripButton lToolStripButton = new ToolStripButton();
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager lResourceManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            lToolStripButton.Image = (Image)lResourceManager.GetObject("Lights");
            lToolStripButton.Click += CreatePanel;
            lToolStripButton.ToolTipText = "Lights";

            // Add as button to toolbar
            ((ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService))).AddItem(lToolStripButton, "Lists");

            // Register panel
            PanelService lPanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (lPanelService != null)
            {
                // Built hidden here so only a toolbar click docks and shows it; the null argument
                // leaves the panel without a button image.
                LightPanel lLightPanel = new LightPanel(m_LightManager, null);
                lLightPanel.Hide();
                lPanelService.AddPanel(lLightPanel);
            }
        }

        // Show the panel if it already exists.
        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService lPanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            
            if (lPanelService != null)
            {
                LightPanel lPanel = (LightPanel)lPanelService.GetPanel("LightPanel");
 
                if (lPanel != null)
                {
                    // Docks on the left of the main dock panel each time, then raises the panel in
                    // z-order.
                    lPanel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
                    lPanel.BringToFront();
                }
            }
        }
    }
}
