using AlnoTix;
using System;
using System.Windows.Forms;

namespace DortaLor
{
    public class InvalidObjectPlugin : IPlugin, IDisposable
    {
        private MInvalidObjectManager m_InvalidObjectManager;

        public InvalidObjectPlugin()
        {
        }

        public override bool Init()
        {
            m_InvalidObjectManager = MInvalidObjectManager.Instance;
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

        public override void OnGameExits(Object b, EventArgs c)
        {
            m_InvalidObjectManager.Clear();
        }

        public override void OnLevelLoaded(Object b, EventArgs c)
        {
            // The service is looked up on each event rather than cached, so a missing PanelService
            // just means the event is not forwarded.
            PanelService service = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (service != null)
            {
                // The cast throws if another panel type is stored under this key; a null panel
                // skips the forwarding.
                InvalidObjectPanel panel = (InvalidObjectPanel)service.GetPanel("InvalidObjectPanel");
                if (panel != null)
                {
                    panel.Engine_OnLoaded(b, c);
                }
            }
        }

        public override void OnLevelUnloaded(Object b, EventArgs c)
        {
            PanelService service = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (service != null)
            {
                InvalidObjectPanel panel = (InvalidObjectPanel)service.GetPanel("InvalidObjectPanel");
                if (panel != null)
                {
                    panel.Engine_OnUnloaded(b, c);
                }
            }
            // This runs after the panel has been told of the unload, and it runs even when no
            // service or panel was found.
            m_InvalidObjectManager.Clear();
        }

        public void RegisterPanel()
        {
            PanelService service = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (service != null)
            {
                InvalidObjectPanel panel = new InvalidObjectPanel(m_InvalidObjectManager, null);
                // The panel stays hidden at registration and only appears when the View menu item
                // calls CreatePanel.
                panel.Hide();
                service.AddPanel(panel);
            }

            MenuBarService mbs = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            if (mbs != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Name = "Invalid objects";
                item.Text = "Invalid objects";
                item.ShortcutKeys = Keys.Control | Keys.I;
                item.ShowShortcutKeys = true;
                item.Click += new System.EventHandler(CreatePanel);
                mbs.AddSubMenuItem("View", item);
            }
        }

        /// <summary>
        /// Shows the panel registered by RegisterPanel, docked left in the main dock panel, and
        /// brings it to the front; no new panel is made here.
        /// </summary>
        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService service = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (service != null)
            {
                InvalidObjectPanel panel = (InvalidObjectPanel)service.GetPanel("InvalidObjectPanel");
                if (panel != null)
                {
                    panel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
                    panel.BringToFront();
                }
            }
        }

        protected virtual void Dispose(bool b)
        {
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
