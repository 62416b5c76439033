/*
 * Plugs the instance tools into the platform's lifecycle. Start adds a toolbar button and one
 * hidden instance panel to the panel service. Clicking the button docks that same panel on the
 * right, and game exit destroys it; both find it again under the key "InstancePanel". Pause and
 * level-load events are forwarded to the MInstanceManager singleton, and reference searches go to
 * the current level cache. Init, Stop and AutoSave do no work of their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ls;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Instance Plugin.
    /// </summary>
    public class InstancePlugin : IPlugin
    {
        /// <summary>
        /// This function gets called when the platform first loads this
        /// plugin. 
        /// </summary>
        /// <returns></returns>
        public override bool Init()
        {
            return true;
        }
        /// <summary>
        /// This function gets called when the platform wants this
        /// plugin to start running after successfull initialization.
        /// </summary>
        /// <returns></returns>
        public override bool Start()
        {
            // The button and panel are created here, so before Start has run, CreatePanel and
            // OnGameExits find nothing to show or destroy.
            RegisterPanel();
            
            return true; 
        }
        /// <summary>
        /// This function gets called when the platform wants this
        /// plugin to stop.
        /// </summary>
        /// <returns></returns>
        public override bool Stop()
        {
            return true;
        }
        /// <summary>
        /// This function gets called when the platform wants this
        /// plugin to AutoSave.
        /// </summary>
        /// <returns></returns>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Returns false without writing anything to autoSavePath.
            return false;
        }

        public override void OnGamePaused(object sender, EventArgs e)
        {
            MInstanceManager.Instance.OnGamePaused();
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            // Both the service and the panel lookups are null-checked, so exiting without a
            // registered panel does nothing.
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                InstancePanel instancePanel = (InstancePanel)panelService.GetPanel("InstancePanel");
                if (instancePanel != null)
                {
                    instancePanel.Destroy();
                }
            }
        }

        public override void OnLevelLoaded(object sender, EventArgs e)
        {
            MInstanceManager.Instance.OnLevelLoaded();
        }

        public override void FindReferences(IResource asset, List<string> msgs)
        {
            MLevelCache levelCache = MLevelCacheManager.Instance.GetLevelCache();
            // Without a loaded level there is nothing to search, so the caller gets an explanatory
            // message instead of results.
            if (levelCache == null)
            {
                msgs.Add("Can not search for references since Level Cache does not exist. Please load a level first.");
                return;
            }
            // References are matched by the asset's GUID in string form.
            levelCache.FindInstanceReferences(asset.GUID.ToString(), msgs);
        }

        /// <summary>
        /// Adds the toolbar button and registers a hidden instance panel
        /// with the panel service.
        /// </summary>
        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The icon comes from the assembly's resource set LSFrameworkPlugin.Icons, entry
            // "Instances"; clicking the button calls CreatePanel.
            System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", assembly);
            button.Image = (Bitmap)resourceManager.GetObject("Instances");
            button.Click += new EventHandler(this.CreatePanel);
            button.ToolTipText = "Instances / Mesh Painter";

            ToolBarService toolbarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
            toolbarService.AddItem(button, "Tools");
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

            if (panelService != null)
            {
                
                // The panel is created once here and kept hidden. CreatePanel only shows this
                // instance and never constructs a new one.
                InstancePanel instancePanel = new InstancePanel();
                instancePanel.Hide();
                panelService.AddPanel(instancePanel);
            }
        }
        

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                InstancePanel instancePanel = (InstancePanel)panelService.GetPanel("InstancePanel");
                if (instancePanel != null)
                {
                    // Docks the existing panel to the right of the main dock panel and raises it
                    // above other windows.
                    instancePanel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
                    instancePanel.BringToFront();
                }
            }
        }
    }
}
