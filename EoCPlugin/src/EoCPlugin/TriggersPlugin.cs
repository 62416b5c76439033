/*
 * Plugs trigger editing into the editor: Init caches the trigger manager singleton, and Start
 * registers a toolbar button in the Lists group plus one hidden TriggerPanel built around that
 * manager. Later callbacks find the panel again by the name TriggerPanel through the panel
 * service. They forward level load and unload to it, destroy its interaction modes when the game
 * exits, and clear the manager on exit and after unload. Init must run before Start, because the
 * panel is constructed with the cached manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;
using ScintillaNET;
using System.Reflection;
using WeifenLuo.WinFormsUI.Docking;
using DortaLor;
using EoCPluginCSharp;
using FreeImageAPI;
using mon;

namespace EoCPlugin
{
    public class TriggersPlugin : IEoCPlugin
    {
        private MTriggerManager m_TriggerManager;

        public override bool Init()
        {
            m_TriggerManager = MTriggerManager.Instance;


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
        /// Returns false without writing anything for auto-save.
        /// </summary>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGamePaused(object sender, EventArgs e)
        {

        }


        public override unsafe void OnGameUnPaused(object sender, EventArgs e)
        {
            ecl.Level* level = UtilFunctions.GetEoCEngineLevel();
            if (level != null)
            {
                // Reads the int stored 120 bytes into the engine level object and passes it to
                // EnterLevel; nothing is entered when there is no level.
                UtilFunctions.EnterLevel(*(int*)((long)level + 120));
            }  
        }



        /// <summary>
        /// Clears the manager before destroying the panel's modes; the panel itself stays
        /// registered with the panel service.
        /// </summary>
        public override void OnGameExits(object sender, EventArgs e)
        {
            m_TriggerManager.Clear();

            AlnoTix.PanelService panelService = (AlnoTix.PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.PanelService));
            if (panelService != null)
            {
                TriggerPanel panel = (TriggerPanel)panelService.GetPanel("TriggerPanel");
                if (panel != null)
                {
                    panel.Destroy();
                }
            }

            
        }


        public override void OnLevelLoaded(object sender, EventArgs e)
        {


            AlnoTix.PanelService panelService = (AlnoTix.PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.PanelService));
            if (panelService != null)
            {
                TriggerPanel panel = (TriggerPanel)panelService.GetPanel("TriggerPanel");
                if (panel != null)
                {
                    panel.Engine_OnLoaded(sender, e);
                }


            }
        }

        /// <summary>
        /// The panel hears about the unload first, and the manager is cleared afterwards, even when
        /// no panel service or panel is found.
        /// </summary>
        public override void OnLevelUnloaded(object sender, EventArgs e)
        {

            AlnoTix.PanelService panelService = (AlnoTix.PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.PanelService));
            if (panelService != null)
            {
                TriggerPanel panel = (TriggerPanel)panelService.GetPanel("TriggerPanel");
                if (panel != null)
                {
                    panel.Engine_OnUnloaded(sender, e);
                }


            }

            m_TriggerManager.Clear();
        }

        public override void OnDrawDebug(object sender, EventArgs e)
        {
            m_TriggerManager.OnDrawDebug();
        }


        /// <summary>
        /// Called once from Start. The toolbar button only shows the panel; the single panel
        /// instance is created here, hidden, and handed to the panel service. Without a panel
        /// service, clicks on the button find nothing to show.
        /// </summary>
        public void RegisterPanel()
        {
            ToolStripButton btn = new ToolStripButton();
            System.Reflection.Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);
            btn.Image = (Bitmap)resources.GetObject("Triggers");
            btn.Click += new System.EventHandler(this.CreatePanel);
            btn.ToolTipText = "Triggers";
            AlnoTix.ToolBarService toolBarService = (AlnoTix.ToolBarService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.ToolBarService));
            toolBarService.AddItem(btn, "Lists");


            AlnoTix.PanelService panelService = (AlnoTix.PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.PanelService));
            if (panelService != null)
            {
                // The panel gets a null button image.
                TriggerPanel panel = new TriggerPanel(m_TriggerManager, null);
                panel.Hide();
                panelService.AddPanel(panel);
            }
        }



        /// <summary>
        /// Docks the existing panel on the left of the main dock panel and brings it forward;
        /// clicking again reuses the same instance rather than creating another.
        /// </summary>
        public void CreatePanel(object sender, EventArgs e)
        {      
            AlnoTix.PanelService panelService = (AlnoTix.PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.PanelService));
            if (panelService != null)
            {
                TriggerPanel panel = (TriggerPanel)panelService.GetPanel("TriggerPanel");
                if (panel != null)
                {
                    panel.Show(AlnoTix.ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
                    panel.BringToFront();
                }
            }

        }

    }
}
