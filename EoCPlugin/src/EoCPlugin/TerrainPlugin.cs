/*
 * Wires terrain editing into the tool. Start registers the terrain panel and its toolbar button,
 * creates the paint and size interaction modes over the render form, adds the Resize Terrain menu
 * entry and subscribes to the tick service. Init has to run first because it caches
 * MTerrainManager.Instance, which every later method uses. Each tick calls ProcessPatchCheckouts,
 * and leaving the game or unloading a level clears the manager. The panel is created hidden at
 * start and is shown, docked left, only when its toolbar button is clicked.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    /// <summary>
    /// Terrain editing: the terrain panel (layers and properties of the selected terrain), the
    /// paint and resize modes, and "Level/Resize Terrain..." for the selected terrain. Queued
    /// patch checkouts are worked off on every tick.
    /// </summary>
    public class TerrainPlugin : IPlugin, IUpdateable
    {
        /// <summary>
        /// Cached in Init and shared by the panel, the tick handler, the clear handlers and the
        /// resize command.
        /// </summary>
        private MTerrainManager m_TerrainManager;
        private TerrainPaintInteractionMode m_PaintMode;
        private TerrainSizeInteractionMode m_SizeMode;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            m_TerrainManager = MTerrainManager.Instance;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Start()
        {
            RegisterPanel();

            object renderForm = ToolFramework.Instance.RenderForm;
            m_PaintMode = new TerrainPaintInteractionMode(renderForm);
            // The native render view of the editor app is fetched here because the box gizmo is
            // built over it; this is why Start is unsafe.
            ls.GameRenderView* renderView = ls.Globals.GetGameRenderView(ls.Globals.GetEditorApp());
            m_SizeMode = new TerrainSizeInteractionMode(new MBoxGizmo(renderView), new MTranslateGizmo(), renderForm);
            InteractionModeService modes = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
            // Without the service, both modes are still created but never registered.
            if (modes != null)
            {
                modes.Register(m_PaintMode);
                modes.Register(m_SizeMode);
            }

            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Level", new ToolStripMenuItem("Resize Terrain...", null, OnResizeTerrain));

            TickService tick = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            // Without a tick service, Update is never called, so queued checkouts are not
            // processed.
            if (tick != null)
                tick.AddUpdateableObject(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            TickService tick = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (tick != null)
                tick.RemoveUpdateableObject(this);
            return true;
        }

        public void Update(double currentTime, float deltaTime)
        {
            // Called on every tick while registered; this is where queued checkouts are worked
            // off.
            m_TerrainManager.ProcessPatchCheckouts();
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            m_TerrainManager.Clear();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            m_TerrainManager.Clear();
        }

        /// <summary>
        /// Opens the resize form for the terrain selected in the terrain panel.
        /// </summary>
        public void OnResizeTerrain(object sender, EventArgs e)
        {
            // Taken from the manager, which holds the terrain picked in the terrain panel.
            MTerrainTemplate terrain = m_TerrainManager.ActiveTerrain;
            if (terrain == null)
            {
                MessageBox.Show("Select a terrain in the terrain panel first.", "Resize Terrain");
                return;
            }
            // The using block disposes the form once the modal dialog closes.
            using (ResizeTerrainForm form = new ResizeTerrainForm(terrain))
                form.ShowDialog();
        }

        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            // Loads the button icon named "Terrain" from the EoCPlugin.Icons resources of this
            // assembly.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            button.Image = (Image)resources.GetObject("Terrain");
            button.Click += CreatePanel;
            button.ToolTipText = "Terrain";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(button, "Lists");

            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                // Created hidden so it is registered with the panel service but not shown until
                // CreatePanel runs.
                TerrainPanel panel = new TerrainPanel(m_TerrainManager, null);
                panel.Hide();
                panelService.AddPanel(panel);
            }
        }

        public void CreatePanel(object sender, EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // Looked up by the name "TerrainPanel"; nothing happens when there is no panel service
            // or no such panel.
            TerrainPanel panel = panelService != null ? (TerrainPanel)panelService.GetPanel("TerrainPanel") : null;
            if (panel != null)
            {
                // Docks the panel on the left of the main dock panel and brings it to the front.
                panel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
                panel.BringToFront();
            }
        }
    }
}
