/*
 * Service that owns the single preview panel. Assigning PreviewPanel moves the selection-event
 * subscriptions from the old panel to the new one. Start registers with the tick service, and each
 * Update is then passed to the panel while it is shown. Stop reverses this: it unregisters, closes
 * the panel and clears it through the property so the handlers detach. The remaining service and
 * input members do nothing.
 */
using System;
using System.Windows.Forms;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;

namespace DortaLor
{
    /// <summary>
    /// Holds the editor's resource preview panel, so the resource tools can show, dock and render
    /// into the same one. The held panel follows the editor's selection and is updated at each
    /// tick while it shows something.
    /// </summary>
    public class PreviewService : IService, IUpdateable
    {
        private PreviewPanelBasic m_PreviewPanel;

        public string Name
        {
            get { return "PreviewService"; }
        }

        public PreviewPanelBasic PreviewPanel
        {
            get { return m_PreviewPanel; }
            set
            {
                SelectionManager selection = SelectionManager.Instance;
                // The old panel is unsubscribed before the swap, so a replaced panel stops getting
                // selection events. Assigning the same panel again unsubscribes and resubscribes
                // it, so it never gets two copies of the handlers.
                if (m_PreviewPanel != null)
                {
                    selection.ObjectsSelected -= m_PreviewPanel.SelectManager_ObjectsSelected;
                    selection.ObjectsDeselected -= m_PreviewPanel.SelectManager_ObjectsDeselected;
                }
                m_PreviewPanel = value;
                if (m_PreviewPanel != null)
                {
                    selection.ObjectsSelected += m_PreviewPanel.SelectManager_ObjectsSelected;
                    selection.ObjectsDeselected += m_PreviewPanel.SelectManager_ObjectsDeselected;
                }
            }
        }

        /// <summary>
        /// Docks the preview panel in the dock panel; nothing happens while there is none.
        /// </summary>
        public void DockPanel(WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel, DockState dockState)
        {
            // A disposed panel is not shown and is not recreated. The caller has to assign a new
            // one.
            if (m_PreviewPanel != null && !m_PreviewPanel.IsDisposed)
                m_PreviewPanel.Show(dockPanel, dockState);
        }

        public bool Initialize() { return true; }

        public bool Start()
        {
            // If there is no tick service, the panel is never updated, but Start still reports
            // success.
            TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (tickService != null)
                tickService.AddUpdateableObject(this);
            return true;
        }

        public void Update(double currentTime, float deltaTime)
        {
            // Update runs only while a panel exists, is not disposed, is visible and IsShowing is
            // true. A hidden panel costs nothing per tick.
            if (m_PreviewPanel != null && !m_PreviewPanel.IsDisposed && m_PreviewPanel.Visible && m_PreviewPanel.IsShowing)
                m_PreviewPanel.Update(deltaTime);
        }

        public bool Stop()
        {
            TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (tickService != null)
                tickService.RemoveUpdateableObject(this);
            // The panel is closed before the field is cleared, and only when it is not already
            // disposed.
            if (m_PreviewPanel != null && !m_PreviewPanel.IsDisposed)
                m_PreviewPanel.Close();
            // Going through the property rather than the field detaches the selection handlers.
            // Otherwise SelectionManager would keep calling into the closed panel.
            PreviewPanel = null;
            return true;
        }

        public void AddMenuItem() { }
        public void OnGameStarted(object sender, EventArgs e) { }
        public void OnGameExits(object sender, EventArgs e) { }
        public void OnGamePaused(object sender, EventArgs e) { }
        public void OnGameUnpaused(object sender, EventArgs e) { }
        public void OnClientGamePaused(object sender, EventArgs e) { }
        public void OnClientGameUnpaused(object sender, EventArgs e) { }
        public void OnLevelLoaded(object sender, EventArgs e) { }
        public void OnLevelStarted(object sender, EventArgs e) { }
        public void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public void OnLevelUnloaded(object sender, EventArgs e) { }
        public void OnModuleLoaded(object sender, EventArgs e) { }
        public void OnModuleUnloaded(object sender, EventArgs e) { }
        /// <summary>
        /// Every input handler here returns false and does nothing.
        /// </summary>
        public bool MouseUp(object sender, MouseEventArgs eventArgs) { return false; }
        public void MouseDrag(object sender, DragEventArgs eventArgs) { }
        public bool MouseMove(object sender, MouseEventArgs eventArgs) { return false; }
        public bool MouseDown(object sender, MouseEventArgs eventArgs) { return false; }
        public void MouseWheel(object sender, MouseEventArgs eventArgs) { }
        public void DragEnter(object sender, DragEventArgs eventArgs) { }
        public void DragLeave(object sender, EventArgs eventArgs) { }
        public void DragDrop(object sender, DragEventArgs eventArgs) { }
        public void KeyDown(object sender, KeyEventArgs e) { }
        public void KeyUp(object sender, KeyEventArgs e) { }
        public void KeyPress(object sender, KeyPressEventArgs e) { }
        public void DoubleClick(object sender, MouseEventArgs e) { }
        public void SaveLayout(object sender, EventArgs e) { }
        public void LoadLayout(object sender, EventArgs e) { }
        public void EnableUI() { }
        public void DisableUI() { }
    }
}
