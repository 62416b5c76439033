/*
 * Keeps a dockable property-grid window in step with the editor's current selection. Start
 * subscribes to the selection manager's selected and deselected events. Only when a PanelService
 * is registered does it also create the SideBarForm and a SidebarPanelForm and add both to that
 * service, hidden. The handlers forward selections to the sidebar panel whenever the event asks to
 * update focus, but push them into the form's grid through UpdateSelection only while the form is
 * shown and not locked. DockPanel, ShowPanel and RefreshSelection resync the grid from the current
 * selection, and Stop undoes Start by unsubscribing, removing and disposing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using VisualHint.SmartPropertyGrid;

namespace AlnoTix
{
    /// <summary>
    /// Service hosting a dockable form with a Property Grid that shows the properties of the current selection
    /// </summary>
    public class SideBarService : IService
    {
        /// <summary>
        /// Both forms are created by Start only when a PanelService exists, and Stop sets them back
        /// to null.
        /// </summary>
        private SideBarForm m_SideBarForm = null;
        private SidebarPanelForm m_SidebarPanel = null;
        /// <summary>
        /// Tracks whether DockPanel or ShowPanel has shown the form; HidePanel acts only while it
        /// is true.
        /// </summary>
        private bool m_Visible = false;

        public SideBarService()
        {
            m_Visible = false;
        }

        /// <summary>
        /// outList is passed by reference so a handler can fill it or replace it with a new set.
        /// With several subscribers, each handler sees the set left by the one before it.
        /// </summary>
        public delegate void PropertySelectionHandler(object sender, string propertyName, object propertyValue, bool sameValue, ref SelectionSet outList);
        public event PropertySelectionHandler OnSelectObjectsWithProperty;
        /// <summary>
        /// With no subscribers, outList comes back unchanged.
        /// </summary>
        public void CallSelectObjectsWithProperty(object sender, string propertyName, object propertyValue, bool sameValue, ref SelectionSet outList)
        {
            if (OnSelectObjectsWithProperty != null)
            {
                OnSelectObjectsWithProperty(sender, propertyName, propertyValue, sameValue, ref outList);
            }
        }

        #region Public methods
        /// <summary>
        /// Does nothing without the form that Start creates; it is null when no PanelService was
        /// found, and after Stop.
        /// </summary>
        public void DockPanel(DockPanel dockPanel, DockState dockState)
        {
            if (m_SideBarForm == null)
                return;
            m_SideBarForm.DockPanel = dockPanel;
            m_SideBarForm.DockState = dockState;
            m_SideBarForm.Show();
            m_SideBarForm.BringToFront();
            // The form ignores selection changes while hidden, so it is synced here from the
            // current selection.
            UpdateSelection(SelectionManager.Instance.CurrentSelection);
            m_Visible = true;
        }

        public void ShowPanel()
        {
            // Docks the form on the right of the main dock panel and syncs it the same way
            // DockPanel does.
            m_SideBarForm.Show(ToolFramework.Instance.MainDockPanel, DockState.DockRight);
            m_SideBarForm.BringToFront();
            UpdateSelection(SelectionManager.Instance.CurrentSelection);
            m_Visible = true;
        }

        public void HidePanel()
        {
            if (m_Visible)
            {
                m_SideBarForm.Hide();
                // Clearing DockPanel takes the form out of the dock layout as well as hiding it.
                m_SideBarForm.DockPanel = null;
                m_Visible = false;
            }
        }

        /// <summary>
        /// The docked sidebar of the current selection; plugins add their own tool strip items to
        /// it. Null until Start found a PanelService.
        /// </summary>
        public SidebarPanelForm SidebarPanel
        {
            get { return m_SidebarPanel; }
        }

        /// <summary>
        /// SideBarForm calls this after a checkout so that the grid re-reads the selection's
        /// properties.
        /// </summary>
        public void RefreshSelection()
        {
            UpdateSelection(SelectionManager.Instance.CurrentSelection);
        }
        #endregion

        #region IService Members
        public virtual string Name
        {
            get { return "SideBarService"; }
        }

        public virtual bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Returns true whether or not a PanelService was found. Without one, the service runs with
        /// no form, and its selection handlers only reach the sidebar panel when it exists.
        /// </summary>
        public virtual bool Start()
        {
            // The selection handlers are hooked even if no form is made; they then ignore the
            // selection changes.
            SelectionManager.Instance.ObjectsSelected += new System.EventHandler<SelectionEventArgs>(SelectManager_ObjectSelected);
            SelectionManager.Instance.ObjectsDeselected += new System.EventHandler<SelectionEventArgs>(SelectManager_ObjectDeselected);

            PanelService panel = null;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                panel = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)) as PanelService;
            }
            else
            {
                panel = null;
            }
            if (panel != null)
            {
                // The form starts hidden and appears only through DockPanel, ShowPanel or the View
                // menu item.
                m_SideBarForm = new SideBarForm();
                m_SideBarForm.Hide();
                panel.AddPanel(m_SideBarForm);

                m_SidebarPanel = new SidebarPanelForm();
                panel.AddPanel(m_SidebarPanel, EDockState.DockRight);
                // The sidebar panel is docked on the right but starts hidden.
                panel.Hide(m_SidebarPanel);
            }
            return true;
        }

        public virtual bool Stop()
        {
            // Removing with a new delegate works because delegates compare equal when they wrap
            // the same method on the same instance.
            SelectionManager.Instance.ObjectsSelected -= new System.EventHandler<SelectionEventArgs>(SelectManager_ObjectSelected);
            SelectionManager.Instance.ObjectsDeselected -= new System.EventHandler<SelectionEventArgs>(SelectManager_ObjectDeselected);

            PanelService panel = null;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                panel = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)) as PanelService;
            }
            else
            {
                panel = null;
            }
            // This name matches the Name the form gives itself in InitializeComponent.
            if (panel != null)
                panel.RemovePanel("SideBarForm");

            // Both forms are disposed and cleared, so later calls such as DockPanel find no form
            // and return.
            if (m_SideBarForm != null)
                m_SideBarForm.Dispose();

            m_SideBarForm = null;

            if (m_SidebarPanel != null)
                m_SidebarPanel.Dispose();
            m_SidebarPanel = null;
            return true;
        }

        /// <summary>
        /// Adds a SideBar item with the Ctrl+B shortcut under the View menu when a MenuBarService
        /// exists; clicking it docks the form on the right.
        /// </summary>
        public virtual void AddMenuItem()
        {
            ToolStripMenuItem toolStripMenuItem = null;
            MenuBarService menuBar = null;
            toolStripMenuItem=null;

            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                menuBar = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService)) as MenuBarService;
            }
            else
            {
                menuBar = null;
            }
            if (menuBar != null)
            {
                toolStripMenuItem = new ToolStripMenuItem();
                toolStripMenuItem.Name = "SideBar";
                toolStripMenuItem.Text = "SideBar";

                toolStripMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.B | System.Windows.Forms.Keys.Control);
                toolStripMenuItem.ShowShortcutKeys = true;
                toolStripMenuItem.Click+=new EventHandler(OnMenuItemClicked);

                menuBar.AddSubMenuItem("View", toolStripMenuItem);
            }
        }

        /// <summary>
        /// The game, level, module, input and layout callbacks of IService need no work here, and
        /// the mouse handlers return false.
        /// </summary>
        public virtual void OnGameStarted(object sender, EventArgs e)
        {

        }

        public virtual void OnGameExits(object sender, EventArgs e)
        {

        }

        public virtual void OnGamePaused(object sender, EventArgs e)
        {

        }

        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {

        }

        public virtual void OnLevelLoaded(object sender, EventArgs e)
        {

        }

        public virtual void OnLevelUnloaded(object sender, EventArgs e)
        {

        }

        public virtual void OnModuleLoaded(object sender, EventArgs e)
        {

        }

        public virtual void OnModuleUnloaded(object sender, EventArgs e)
        {

        }

        public virtual bool MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            return false;
        }

        public virtual void MouseDrag(object sender, System.Windows.Forms.DragEventArgs e)
        {

        }

        public virtual bool MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            return false;
        }

        public virtual bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            return false;
        }

        public virtual void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        public virtual void DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {

        }

        public virtual void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        public virtual void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        public virtual void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {

        }

        public virtual void SaveLayout(object sender, System.EventArgs e)
        {

        }

        public virtual void LoadLayout(object sender, System.EventArgs e)
        {

        }

        public virtual void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        /// <summary>
        /// Enabling and disabling only touch the form while it is visible; a hidden form keeps its
        /// current state.
        /// </summary>
        public virtual void EnableUI()
        {
            if (m_SideBarForm != null && m_SideBarForm.Visible == true)
                m_SideBarForm.Enabled = true;

        }

        public virtual void DisableUI()
        {
            if (m_SideBarForm != null && m_SideBarForm.Visible == true)
                m_SideBarForm.Enabled = false;
        }


        #endregion

        private void OnMenuItemClicked(Object sender, EventArgs e)
        {
            DockPanel(ToolFramework.Instance.MainDockPanel, DockState.DockRight);
        }

        /// <summary>
        /// Shows a selection in the grid: several objects go in as an array through
        /// SelectedObjects, and a single one through SelectedObject. The grid is disabled when any
        /// shown object is Locked. For example, with three objects selected and one of them Locked,
        /// all three are shown but the grid cannot be edited. A non-null but empty selection
        /// changes nothing, while null clears the grid and re-enables it.
        /// </summary>
        private void UpdateSelection(SelectionSet selection)
        {
            if (selection != null)
            {
                if (selection.Count > 1)
                {
                    // The selection is walked twice: once to copy it into the array the grid
                    // takes, and once to look for locked objects.
                    object[] objs = new object[selection.Count];
                    int i = 0;
                    foreach (ISelectable sel in selection)
                    {
                        objs[i] = sel;
                        ++i;
                    }
                    if (m_SideBarForm != null)
                    {
                        bool lockedEntityFound = false;
                        using (IEnumerator<ISelectable> enumerator = selection.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                ISelectable current = enumerator.Current;
                                if (current.Locked == true)
                                    lockedEntityFound = true;
                            }
                        }
                        
                        if (lockedEntityFound == false) //no selected entity is locked
                            m_SideBarForm.MainPropertyGrid.Enabled = true;
                        else
                            m_SideBarForm.MainPropertyGrid.Enabled = false;
                        
                        m_SideBarForm.MainPropertyGrid.SelectedObjects = objs;
                    }
                }
                else if ((selection.Count == 1) && (m_SideBarForm != null))
                {
                    // A single Locked object also makes the grid non-editable.
                    if (selection[0].Locked == true)
                        m_SideBarForm.MainPropertyGrid.Enabled = false;
                    else
                        m_SideBarForm.MainPropertyGrid.Enabled = true;
                    
                    m_SideBarForm.MainPropertyGrid.SelectedObject = selection[0];
                }
            }
            else
            {
                // Both selection properties are cleared so that neither a single nor a multiple
                // selection stays shown.
                m_SideBarForm.MainPropertyGrid.Enabled = true;
                m_SideBarForm.MainPropertyGrid.SelectedObject = null;
                m_SideBarForm.MainPropertyGrid.SelectedObjects = null;
            }
        }

        /// <summary>
        /// The sidebar panel is updated before the form checks below, so it follows selections even
        /// while the form is hidden or locked.
        /// </summary>
        private void SelectManager_ObjectSelected(object o, SelectionEventArgs e)
        {
            if (m_SidebarPanel != null && e.UpdateFocus)
                m_SidebarPanel.SetSelectedObjects(e.Selection);

            // While the form is missing, hidden, disposed or locked, selection changes are ignored;
            // DockPanel and ShowPanel catch up on the selection.
            if (m_SideBarForm == null || m_SideBarForm.Visible == false || m_SideBarForm.IsDisposed == true || m_SideBarForm.SelectedObjectLocked == true)
                return;

            // Only selections that ask to update focus reach the grid.
            if (e.UpdateFocus == true)
            {
                UpdateSelection(e.Selection);
            }
        }

        /// <summary>
        /// On deselection, the sidebar panel is given the manager's current selection, while the
        /// form's grid is cleared completely.
        /// </summary>
        private void SelectManager_ObjectDeselected(object o, SelectionEventArgs e)
        {
            if (m_SidebarPanel != null && e.UpdateFocus)
                m_SidebarPanel.SetSelectedObjects(SelectionManager.Instance.CurrentSelection);

            // These are the same conditions as for selection: a missing, hidden, disposed or
            // locked form is left as it is.
            if (m_SideBarForm == null || m_SideBarForm.Visible == false || m_SideBarForm.IsDisposed == true || m_SideBarForm.SelectedObjectLocked == true)
                return;

            if (e.UpdateFocus == true)
            {
                UpdateSelection(null);
            }
        }
    }
}
