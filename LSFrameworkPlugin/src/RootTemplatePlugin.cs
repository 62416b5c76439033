/*
 * Links the tool framework's level and game events to a template panel and a template manager held
 * in one field. RegisterPanel adds a toolbar button and registers a hidden panel built on that
 * manager. The button's click runs CreatePanel, which docks the panel. The other panel methods
 * look the panel up by the name "RootTemplatePanel" through PanelService and do nothing if it is
 * not found, so they depend on RegisterPanel having run first.
 */
using System.Reflection;
using System.Resources;
using System;
using System.Windows.Forms;
using AlnoTix;
using System.Drawing;

namespace DortaLor
{
    public partial class RootTemplatePlugin : IPlugin
    {
        /// <summary>
        /// The same instance is handed to the panel in RegisterPanel. It is cleared when the game
        /// exits or a level unloads, and it answers reference searches.
        /// </summary>
        private ITemplateManager m_TemplateManager;

        public override bool Init()
        {
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Returns false and writes nothing to the autosave path.
        /// </summary>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGameExits(Object sender, EventArgs args)
        {
            m_TemplateManager.Clear();
        }

        public override void OnLevelLoaded(Object sender, EventArgs args)
        {
            PanelService panelService = (PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // The panel is fetched by name on every event rather than kept in a field.
                RootTemplatePanel templatePanel = (RootTemplatePanel)panelService.GetPanel("RootTemplatePanel");
                if (templatePanel != null)
                {
                    templatePanel.Engine_OnLoaded(sender, args);
                }
            }
        }

        public override void OnLevelUnloaded(Object sender, EventArgs args)
        {
            PanelService panelService = (PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                RootTemplatePanel templatePanel = (RootTemplatePanel)panelService.GetPanel("RootTemplatePanel");
                if (templatePanel != null)
                {
                    // The panel is notified before the manager is cleared, so its unload handler
                    // runs while the templates are still present.
                    templatePanel.Engine_OnUnloaded(sender, args);
                }
            }

            m_TemplateManager.Clear();
        }

        public override void FindReferences(IResource resource,System.Collections.Generic.List<string> references)
        {
            // Passes the caller's list straight to the template manager.
            m_TemplateManager.FindReferences(resource, references);
        }

        public void RegisterPanel()
        {
            ToolStripButton m_ToolButton = new ToolStripButton();

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // Loads the button icon from the "DortaLor.Icons" resource set embedded in this
            // assembly.
            System.Resources.ResourceManager RM = new System.Resources.ResourceManager("DortaLor.Icons", myAssembly);
            m_ToolButton.Image = (Bitmap)RM.GetObject("Templates");
            m_ToolButton.Click += new EventHandler(CreatePanel);
            m_ToolButton.ToolTipText = "Create and view templates";

            ((ToolBarService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService))).AddItem(m_ToolButton, "Tools");

            PanelService panelService = (PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

            if (panelService != null)
            {
                // The panel is built with a null second argument and registered hidden; it only
                // appears when the toolbar button runs CreatePanel.
                RootTemplatePanel _TemplatePanel = new RootTemplatePanel(m_TemplateManager, null);
                _TemplatePanel.Hide();

                panelService.AddPanel(_TemplatePanel);
            }
        }

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = (PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

            if (panelService != null)
            {
                RootTemplatePanel _watchPanel = (RootTemplatePanel)panelService.GetPanel("RootTemplatePanel");
                if (_watchPanel != null)
                {
                    // Docks the panel on the left of the framework's main dock panel and raises it
                    // above other docked content.
                    _watchPanel.Show(AlnoTix.ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
                    _watchPanel.BringToFront();
                }
            }
        }

        public void AddFilter(AlnoTix.TypeFilterBase filter)
        {            
            RootTemplatePanel _watchPanel = (RootTemplatePanel)((PanelService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))).GetPanel("RootTemplatePanel");
            // Filters are dropped if the panel has not been registered yet.
            if (_watchPanel != null)
            {
                _watchPanel.AddFilter(filter);  
            }
        }
    }
}
