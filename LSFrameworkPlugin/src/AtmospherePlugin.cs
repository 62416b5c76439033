/*
 * Connects the atmosphere editor to the host tool framework. Start registers a toolbar button and
 * a hidden AtmospherePanel with the panel service. Clicking the button docks and shows that panel.
 * Level load and unload events enable or disable the panel and forward to the MAtmosphereManager
 * singleton. Each handler looks the panel up by the name "AtmospherePanel", so these handlers
 * depend on RegisterPanel having added it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;

namespace DortaLor {
    public class AtmospherePlugin : IPlugin {

        public override void OnGameUnPaused(Object sender, EventArgs e) { }

        public override void OnLevelLoaded(Object sender, EventArgs e) {
            PanelService lPanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (lPanelService != null) {
                AtmospherePanel lPanel = (AtmospherePanel)lPanelService.GetPanel("AtmospherePanel");
                if (lPanel != null) {
                    // Tells the panel that editing is active again, undoing the disable done in
                    // OnLevelUnloaded, before the manager reloads its data.
                    lPanel.OnEditorModeActivated(sender, e);
                }
            }

            MAtmosphereManager pMgr = MAtmosphereManager.Instance;
            // Reads the level's own atmospheres first.
            pMgr.OnLevelLoaded();
            // Guarantees at least one atmosphere: a level that loads with a count of zero gets one
            // named "default".
            if (pMgr.AtmosphereCount <= 0) {
                pMgr.AddNewAtmosphere("default");
            }
            // Runs after the default may have been added, so the refreshed panel also lists that
            // new entry.
            pMgr.RefreshPanel(true);
        }

        public override void OnLevelUnloaded(Object sender, EventArgs e) {
            PanelService panel_service = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panel_service != null) {
                AtmospherePanel panel = (AtmospherePanel)panel_service.GetPanel("AtmospherePanel");
                // Without a level there is nothing to edit, and no level folder to save into.
                if (panel != null)
                    panel.Enabled = false;
            }
            MAtmosphereManager.Instance.OnLevelUnloaded();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init() {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start() {
            // The toolbar button and the hidden panel are created only here, so the level handlers
            // find no panel before Start.
            RegisterPanel();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop() {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AutoSave(String autoSavePath, AutoSavePlugin autoSavePlugin) {
            return false;
        }

        public override void OnGameExits(Object sender, EventArgs e) {

        }

        public void RegisterPanel() {
            AtmospherePanel panel;
            System.Reflection.Assembly lAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Loads the "Atmosphere" image from the "DortaLor.Icons" resources embedded in this
            // assembly.
            System.Resources.ResourceManager lResourceManager = new System.Resources.ResourceManager("DortaLor.Icons", lAssembly);
            ToolStripButton buttonAdvanced = new ToolStripButton();
            buttonAdvanced.Image = (Image)lResourceManager.GetObject("Atmosphere");
            buttonAdvanced.Click += new System.EventHandler(this.CreatePanel);
            buttonAdvanced.ToolTipText = "Atmosphere / light settings";
            ((ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService))).AddItem(buttonAdvanced, "Tools");


            PanelService m_PanelService;
            // Get panel service
            m_PanelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (m_PanelService != null) {
                panel = new AtmospherePanel();
                // Created and added while hidden so that GetPanel lookups succeed before the user
                // ever clicks the button.
                panel.Hide();
                m_PanelService.AddPanel(panel);
            }
        }

        public void CreatePanel(Object sender, EventArgs e) {
            PanelService panelService;
            panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null) {
                AtmospherePanel panel = (AtmospherePanel)panelService.GetPanel("AtmospherePanel");
                if (panel != null) {
                    // Each click docks the same panel on the left of the main dock panel and
                    // reloads its displayed values, so no duplicate panels are made.
                    panel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
                    panel.UpdateProperties(true);
                    panel.BringToFront();
                }
            }
        }
    }
} 
