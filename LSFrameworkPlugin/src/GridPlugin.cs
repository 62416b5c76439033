/*
 * Start adds two View menu entries: a check item that turns a grid overlay on the render form on
 * or off, and a Ruler item that docks the grid panel on the right. Start also creates the panel
 * once, hides it and registers it with the panel service. ShowGridPanel later finds the panel by
 * its name, so the two names must match. The overlay is created lazily on first show, and Stop
 * closes it.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// View > Grid overlay: shows or hides a grid drawn over the game view.
    /// </summary>
    public class GridPlugin : IPlugin
    {
        private GridOverlay m_GridOverlay;

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            if (menuBarService != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Name = "Grid overlay";
                item.Text = "Grid overlay";
                item.CheckOnClick = true;
                // CheckOnClick flips the item's check state before Click is raised, so the new
                // state is what gets passed on.
                item.Click += (sender, e) => ShowGrid(item.Checked);
                menuBarService.AddSubMenuItem("View", item);

                ToolStripMenuItem ruler = new ToolStripMenuItem();
                ruler.Name = "Ruler";
                ruler.Text = "Ruler";
                ruler.Click += (sender, e) => ShowGridPanel();
                menuBarService.AddSubMenuItem("View", ruler);
            }

            // The grid panel holds the ruler; it is made once, hidden, and shown from the menu.
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                GridPanel gridPanel = new GridPanel();
                gridPanel.Hide();
                panelService.AddPanel(gridPanel);
            }
            return true;
        }

        public void ShowGridPanel()
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // "GridPanel" is the Name the panel sets in its constructor. A missing service or
            // panel makes this method do nothing.
            GridPanel gridPanel = panelService != null ? panelService.GetPanel("GridPanel") as GridPanel : null;
            if (gridPanel != null)
            {
                gridPanel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
                gridPanel.BringToFront();
            }
        }

        public override bool Stop()
        {
            ShowGrid(false);
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public unsafe void ShowGrid(bool show)
        {
            if (show)
            {
                // A missing or disposed overlay is replaced by a new one, made on the render form
                // and the current game render view.
                if (m_GridOverlay == null || m_GridOverlay.IsDisposed)
                {
                    Form renderForm = ToolFramework.Instance.RenderForm;
                    m_GridOverlay = new GridOverlay(renderForm, renderForm, Module1.GetGameRenderView());
                }
                m_GridOverlay.Show();
            }
            else if (m_GridOverlay != null && !m_GridOverlay.IsDisposed)
            {
                // Hiding closes and drops the overlay instead of keeping it, so the next show
                // always builds a new one.
                m_GridOverlay.Close();
                m_GridOverlay = null;
            }
        }
    }
}
