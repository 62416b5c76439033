/*
 * An abstract base for list plugins: a subclass supplies a controller, a title and a panel
 * factory, and Start registers a toolbar button in the "Lists" group plus a hidden panel named
 * after the title. Clicking the button finds that panel again by name and docks it on the left.
 * The controller is cleared when the game exits or the level unloads, so the list never keeps
 * objects of a level that is gone.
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
    /// The game objects of a controller in the level: a toolbar button shows their panel (the list
    /// of the controller's objects and their palettes), named, titled and pictured by Title.
    /// </summary>
    public abstract class GameObjectListPlugin : IPlugin
    {
        protected abstract DortaLor.MGameObjectController Controller { get; }

        protected abstract string Title { get; }

        /// <summary>
        /// The panel of the controller's objects, of a type of its own (the panel service keeps
        /// one panel a type).
        /// </summary>
        protected abstract EntityPanel CreateListPanel();

        /// <summary>
        /// The key under which RegisterPanel stores the panel and CreatePanel finds it again; Title
        /// "Items" gives "ItemsPanel".
        /// </summary>
        private string PanelName
        {
            get { return Title + "Panel"; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            RegisterPanel();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            Controller.Clear();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            Controller.Clear();
        }

        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            // The icon is the resource in EoCPlugin.Icons whose name equals Title.
            button.Image = (Image)resources.GetObject(Title);
            button.Click += CreatePanel;
            button.ToolTipText = Title;
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(button, "Lists");

            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                EntityPanel panel = CreateListPanel();
                panel.Name = PanelName;
                panel.Text = Title;
                // The panel starts hidden and only appears when the toolbar button is clicked.
                panel.Hide();
                panelService.AddPanel(panel);
            }
        }

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // Null when there is no panel service or no EntityPanel under PanelName, for example
            // when the service was missing at registration; the click then does nothing.
            EntityPanel panel = panelService != null ? panelService.GetPanel(PanelName) as EntityPanel : null;
            if (panel != null)
            {
                panel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
                panel.BringToFront();
            }
        }
    }
}
