using System;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The resource manager window that the toolbar opens: it shows the registered content browser
    /// ("ContentBrowserPanel"), which the editors listen to, kept above the main window.
    /// </summary>
    public class ResourceDialog : Form
    {
        /// <summary>
        /// Where the window stood, so a reopened dialog comes back in the same place.
        /// </summary>
        public struct WindowStateSettings
        {
            public Point Location;
            public Size Size;
            public FormWindowState WindowState;
            public string Package;
        }

        private ContentBrowser m_Browser;

        public ResourceDialog()
        {
            Text = "Resources";
            ClientSize = new Size(800, 500);
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows the resource bank in the registered browser, which the dialog hosts while open.
        /// </summary>
        public void Init()
        {
            ResourceManager.Instance.Init();

            m_Browser = (ContentBrowser)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("ContentBrowserPanel");
            m_Browser.TopLevel = false;
            m_Browser.FormBorderStyle = FormBorderStyle.None;
            m_Browser.Dock = DockStyle.Fill;
            Controls.Add(m_Browser);
            m_Browser.Show();
            m_Browser.RefreshTreeView();

            // Above the browser, the button that docks the preview of the chosen resource.
            ToolStrip toolStrip = new ToolStrip();
            System.Resources.ResourceManager icons = new System.Resources.ResourceManager("DortaLor.Icons", typeof(ResourceDialog).Assembly);
            ToolStripButton dockPreview = new ToolStripButton("Dock preview", (Image)icons.GetObject("DockPreview"), (sender, e) => DockPreviewWindow());
            dockPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            dockPreview.ImageTransparentColor = Color.Magenta;
            toolStrip.Items.Add(dockPreview);
            Controls.Add(toolStrip);
        }

        public ContentBrowser Browser
        {
            get { return m_Browser; }
        }

        /// <summary>
        /// Docks the editor's preview panel beside the main view.
        /// </summary>
        public void DockPreviewWindow()
        {
            PreviewService previewService = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>();
            if (previewService != null)
            {
                previewService.DockPanel(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
            }
        }

        /// <summary>
        /// The registered browser outlives the dialog: it is handed back before the dialog's
        /// controls are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Browser != null)
            {
                m_Browser.Hide();
                Controls.Remove(m_Browser);
            }
            base.Dispose(disposing);
        }

        public WindowStateSettings SaveWindowState()
        {
            WindowStateSettings settings = new WindowStateSettings();
            settings.WindowState = WindowState;
            settings.Location = WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
            settings.Size = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
            settings.Package = m_Browser != null ? m_Browser.FirstActivePackage : null;
            return settings;
        }

        public void LoadWindowState(WindowStateSettings settings)
        {
            StartPosition = FormStartPosition.Manual;
            Location = settings.Location;
            Size = settings.Size;
            WindowState = settings.WindowState;
            if (m_Browser != null && settings.Package != null)
                m_Browser.SelectPackage(settings.Package);
        }
    }
}
