/*
 * Connects the shared resource manager to the tool framework's toolbar, menus, panels, side bar
 * and game events. Init caches the resource manager singleton, which FindReferences then uses.
 * Start builds the UI entry points and subscribes to the side bar's property-selection event.
 * Module load and unload reload or drop the resources, and a load also refreshes the content
 * browser tree. The resource dialog and sound control are created lazily and reused until
 * disposed; Stop destroys the sound control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class ResourceManagerPlugin : IPlugin
    {
        /// <summary>
        /// Set in Init, so FindReferences needs Init to have run first; the other methods read
        /// ResourceManager.Instance directly.
        /// </summary>
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Created by CreatePanel and replaced by a new one once the old one is disposed.
        /// </summary>
        private ResourceDialog m_Dialog;
        /// <summary>
        /// Created on demand by ShowSoundControl and destroyed in Stop; clearing it to null lets a
        /// later ShowSoundControl build a fresh one.
        /// </summary>
        private SoundControl m_SoundControl;

        public override bool Init()
        {
            m_ResourceManager = ResourceManager.Instance;
            return true;
        }

        public override bool Start()
        {
            RegisterPanel();

            // The cast result is used without a null check, so the framework must have a
            // SideBarService registered before Start.
            SideBarService sideBarService = (SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
            sideBarService.OnSelectObjectsWithProperty += CallSelectObjectsWithProperty;

            return true;
        }

        public override bool Stop()
        {
            // The guard covers a Stop before any ShowSoundControl call and a control that was
            // already disposed.
            if ((m_SoundControl != null) && (!m_SoundControl.IsDisposed))
            {
                m_SoundControl.Hide();
                m_SoundControl.Destroy();
                m_SoundControl = null;
            }
            return true;
        }

        // auto save
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Returning false means no auto-save data is written for this plugin.
            return false;
        }

        // game events
        public override void OnGameStarted(object b, EventArgs c)
        {
        }

        public override void OnGameExits(object b, EventArgs c)
        {
            if ((m_Dialog != null) && (!m_Dialog.IsDisposed))
            {
                m_Dialog.Close();
            }
        }

        public override void OnGamePaused(object b, EventArgs c)
        {
            if ((m_Dialog != null) && (!m_Dialog.IsDisposed))
            {
                // The dialog is enabled only while the game is paused; OnGameUnPaused disables it
                // again.
                m_Dialog.Enabled = true;
            }
        }

        public override void OnGameUnPaused(object b, EventArgs c)
        {
            if ((m_Dialog != null) && (!m_Dialog.IsDisposed))
            {
                m_Dialog.Enabled = false;
            }
        }

        // module loaded
        public override void OnModuleLoaded(object sender, EventArgs e)
        {
            // Resources are reloaded before the tree is refreshed so the browser shows the new
            // module's set.
            ResourceManager.Instance.Load();
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                ContentBrowser browser = (ContentBrowser)panelService.GetPanel("ContentBrowserPanel");
                if (browser != null)
                    browser.RefreshTreeView();
            }
        }

        public override void OnModuleUnloaded(object sender, EventArgs e)
        {
            ResourceManager.Instance.Unload();
        }

        //plugin
        public override void FindReferences(IResource resource, List<string> skipReferences)
        {
            m_ResourceManager.FindReferences(resource, skipReferences);
        }

        // panel
        public void RegisterPanel()
        {
            // add tool bar item
            ToolStripButton CBButton = new ToolStripButton();
            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            // Loads the embedded "LSFrameworkPlugin.Icons" resource set from this assembly;
            // GetObject returns null for a missing "Resources" entry, leaving the button without
            // an image.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", a);
            CBButton.Image = (Image)resources.GetObject("Resources");
            CBButton.Click += CreatePanel;
            CBButton.ToolTipText = "Create and view resources";
            ToolBarService toolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
            toolBarService.AddItem(CBButton, "Tools");

            // create dockable window
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // The browser is added hidden; later code finds it through PanelService.GetPanel
                // instead of keeping a field.
                ContentBrowser browser = new ContentBrowser();
                browser.OpenInEditorRequested += OnOpenInEditorRequested;
                browser.Hide();
                panelService.AddPanel(browser);
            }

            // Add MenuButton
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            if (menuBarService != null)
            {
                ToolStripMenuItem resResourceUsageMenuItem = new ToolStripMenuItem();
                resResourceUsageMenuItem.Name = "Resource usage";
                resResourceUsageMenuItem.Text = "Resources usage";

                // Ctrl+U runs the same handler as clicking the item.
                resResourceUsageMenuItem.ShortcutKeys = (Keys.Control | Keys.U);
                resResourceUsageMenuItem.ShowShortcutKeys = true;

                resResourceUsageMenuItem.Click += CreateResourceUsagePanel;
                menuBarService.AddSubMenuItem("View", resResourceUsageMenuItem);
            }
        }

        /// <summary>
        /// Adds the resources whose named property equals the value (or differs from it, when
        /// sameValue is false) to the list the side bar selects.
        /// </summary>
        public void CallSelectObjectsWithProperty(object sender, string propertyName, object propertyValue, bool sameValue, ref SelectionSet outList)
        {
            // Reflection runs on each resource's runtime type, so resources of different classes
            // can match the same property name.
            foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
            {
                System.Reflection.PropertyInfo property = resource.GetType().GetProperty(propertyName);
                // A resource without a readable property of that name is never added, even when
                // sameValue is false.
                if (property == null || !property.CanRead)
                    continue;
                // The static object.Equals treats two nulls as equal and compares boxed values
                // including their type. For example, propertyValue int 10 against a long property
                // holding 10 counts as different, so that resource is added only when sameValue is
                // false.
                if (Equals(property.GetValue(resource, null), propertyValue) == sameValue)
                    outList.Add(resource);
            }
        }

        public void DockPreviewWindow()
        {
            if (m_Dialog != null)
            {
                // Does nothing until CreatePanel has created the dialog.
                m_Dialog.DockPreviewWindow();
            }
        }

        public void CreatePanel(object sender, EventArgs e = null)
        {
            // A live dialog is reused: it is shown again with the main form as owner if hidden,
            // then raised.
            if ((m_Dialog != null) && (!m_Dialog.IsDisposed))
            {
                if (!m_Dialog.Visible)
                {
                    m_Dialog.Show(ToolFramework.Instance.MainForm);
                }

                m_Dialog.BringToFront();
            }
            else
            {
                m_Dialog = new ResourceDialog();
                // Init runs before Show so the dialog is set up before it appears.
                m_Dialog.Init();
                m_Dialog.Show(ToolFramework.Instance.MainForm);
            }
        }

        public void CreateResourceUsagePanel(object sender, EventArgs e)
        {
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // Reuses the registered panel if there is one; otherwise a new one is built.
                ResourceUsagePanel panel = (ResourceUsagePanel)panelService.GetPanel("ResourceUsagePanel");
                if (panel != null)
                {
                    panel.Show();
                    panel.BringToFront();
                }
                else
                {
                    ResourceUsagePanel newPanel = new ResourceUsagePanel();
                    // HideOnClose keeps the panel registered when the user closes it, so the next
                    // call finds and reshows it.
                    newPanel.HideOnClose = true;
                    newPanel.Show();
                    panelService.AddPanel(newPanel);
                }
            }
        }

        public void ShowSoundControl()
        {
            if ((m_SoundControl == null) || (m_SoundControl.IsDisposed))
            {
                m_SoundControl = new SoundControl();
                m_SoundControl.Init();
            }

            if (!m_SoundControl.Visible)
            {
                // The sound control is shown with the content browser as its owner.
                ContentBrowser browser = (ContentBrowser)((PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))).GetPanel("ContentBrowserPanel");
                m_SoundControl.Show(browser);
            }
        }

        public bool IsPanelOpen()
        {
            // False when the dialog was never created or is hidden.
            if ((m_Dialog != null) && (m_Dialog.Visible))
            {
                return true;
            }

            return false;
        }

        public bool CanPanelFocus()
        {
            if ((m_Dialog != null) && (m_Dialog.CanFocus))
            {
                return true;
            }

            return false;
        }

        public void ReOpenPanel()
        {
            if ((m_Dialog != null) && (m_Dialog.Visible))
            {
                ResourceDialog.WindowStateSettings resourceDialogState;
                // The window state is captured before Close, because closing a modeless form
                // disposes it.
                resourceDialogState = m_Dialog.SaveWindowState();

                m_Dialog.Close();
                // The old dialog is disposed by now, so CreatePanel builds a new one, which then
                // gets the saved state.
                CreatePanel(null, null);
                m_Dialog.LoadWindowState(resourceDialogState);
            }
            else
            {
                CreatePanel(null, null);
            }
        }

        public List<ISelectable> SelectedObjects
        {
            get
            {
                // Returns the content browser's selection, or null when no content browser panel
                // is registered, so callers must handle null.
                ContentBrowser browser = (ContentBrowser)((PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))).GetPanel("ContentBrowserPanel");
                if (browser != null)
                    return browser.SelectedObjects;

                return null;
            }
        }
    }
}
