/*
 * Shows the objects of one entity controller as rows of a list view, each row keyed by its
 * object's GUID string. Three sources keep the rows in step. Controller add, remove and refresh
 * events rebuild the whole list, a change to an object's Name renames its row, and the global
 * selection manager marks or unmarks rows. Rows picked by the user go the other way and become a
 * selection through SelectionManager. The m_UpdatingSelection flag separates the two directions,
 * so rows marked by code are not sent back as a new selection. Handlers are attached in the
 * constructor and detached in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelraLor.Controls;
using EditorFramework.Interfaces;

namespace AlnoTix
{
    /// <summary>
    /// Dockable list of the objects of one entity controller. Picking rows selects the objects in
    /// the editor and the rows follow the editor's selection; filters hide rows, a tool strip holds
    /// the panel's actions, and a custom control may sit below the list.
    /// </summary>
    public class EntityPanel : DockContentControl, IToolPanel
    {
        private EntityController m_Controller;
        private Image m_ButtonImage;
        private bool m_DisplayPalettes;
        private bool m_DisplayLoad;
        /// <summary>
        /// This is true while rows are rebuilt or marked by code. OnListSelectionChanged ignores
        /// row changes during that time; otherwise it would call Select again from inside a
        /// selection event.
        /// </summary>
        private bool m_UpdatingSelection;
        private Control m_CustomControl;
        /// <summary>
        /// The handlers are kept so Dispose can detach them from the singleton, which would
        /// otherwise keep this panel reachable and keep calling into it.
        /// </summary>
        private EventHandler<SelectionEventArgs> m_SelectHandler;
        private EventHandler<SelectionEventArgs> m_DeselectHandler;

        protected List<EditableObjectFilter> m_Filters;
        /// <summary>
        /// Left false by this class; when it is true, the Delete key asks before deleting.
        /// </summary>
        protected bool m_ConfirmDelete;
        protected ListView m_lstPalettes;
        protected ToolStrip toolStripActions;
        protected ToolStrip toolStripFilters;
        protected SplitContainer splitContainer;
        protected ContextMenuStrip RightClickMenu;

        public EntityPanel(EntityController controller, Image buttonImage)
        {
            m_Controller = controller;
            m_ButtonImage = buttonImage;
            m_Filters = new List<EditableObjectFilter>();
            m_DisplayPalettes = true;

            // InitializeComponent must run first, because the handlers and ApplyFilters below use
            // the list view.
            InitializeComponent();

            m_SelectHandler = new EventHandler<SelectionEventArgs>(this.OnObjectsSelected);
            m_DeselectHandler = new EventHandler<SelectionEventArgs>(this.OnObjectsDeselected);
            SelectionManager.Instance.ObjectsSelected += m_SelectHandler;
            SelectionManager.Instance.ObjectsDeselected += m_DeselectHandler;
            // With a null controller the list stays empty, and every later use of the controller
            // is guarded.
            if (m_Controller != null)
            {
                m_Controller.ObjectAdded += OnControllerChanged;
                m_Controller.ObjectRemoved += OnControllerChanged;
                m_Controller.ObjectsRefreshed += OnControllerChanged;
            }
            // The filter list is still empty here, so the first fill shows every object of the
            // controller.
            ApplyFilters();
        }

        /// <summary>
        /// WinForms lays out docked controls from the end of the Controls collection. Adding the
        /// split container first and the two strips after it puts the actions strip at the very top
        /// and the filters strip below it, and the list fills the rest. HideSelection false keeps
        /// picked rows highlighted when the list loses focus. Ascending sorting orders rows by
        /// their text, which is the object name. The lower panel starts collapsed until a custom
        /// control is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStripActions = new ToolStrip();
            this.toolStripFilters = new ToolStrip();
            this.splitContainer = new SplitContainer();
            this.m_lstPalettes = new ListView();
            this.RightClickMenu = new ContextMenuStrip();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();

            this.toolStripActions.Dock = DockStyle.Top;
            this.toolStripActions.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripActions.Name = "toolStripActions";
            this.toolStripFilters.Dock = DockStyle.Top;
            this.toolStripFilters.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripFilters.Name = "toolStripFilters";

            this.m_lstPalettes.Dock = DockStyle.Fill;
            this.m_lstPalettes.View = View.List;
            this.m_lstPalettes.HideSelection = false;
            this.m_lstPalettes.Sorting = SortOrder.Ascending;
            this.m_lstPalettes.Name = "m_lstPalettes";
            this.m_lstPalettes.ContextMenuStrip = this.RightClickMenu;
            this.m_lstPalettes.SelectedIndexChanged += new EventHandler(this.OnListSelectionChanged);
            this.m_lstPalettes.KeyDown += new KeyEventHandler(this.OnListKeyDown);

            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.m_lstPalettes);
            this.splitContainer.Panel2Collapsed = true;

            this.RightClickMenu.Name = "RightClickMenu";

            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStripFilters);
            this.Controls.Add(this.toolStripActions);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EntityController Controller
        {
            get { return m_Controller; }
        }

        /// <summary>
        /// Whether the panel is meant to offer its objects as palettes to create from; the list is
        /// shown either way.
        /// </summary>
        public bool DisplayPalettes
        {
            get { return m_DisplayPalettes; }
            set { m_DisplayPalettes = value; }
        }

        /// <summary>
        /// Whether the panel is meant to offer loading its objects; kept for the panels that turn
        /// it off.
        /// </summary>
        public bool DisplayLoad
        {
            get { return m_DisplayLoad; }
            set { m_DisplayLoad = value; }
        }

        /// <summary>
        /// Control shown below the list; null hides the lower part.
        /// </summary>
        public Control CustomControl
        {
            get { return m_CustomControl; }
            set
            {
                // The replaced control is only removed, not disposed, so disposing it stays with
                // whoever created it.
                if (m_CustomControl != null)
                    splitContainer.Panel2.Controls.Remove(m_CustomControl);
                m_CustomControl = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    splitContainer.Panel2.Controls.Add(value);
                }
                // Collapsing the lower panel when the value is null gives the whole height to the
                // list.
                splitContainer.Panel2Collapsed = value == null;
            }
        }

        #region IToolPanel

        public virtual Image ButtonImage
        {
            get { return m_ButtonImage; }
        }

        /// <summary>
        /// The base panel returns null for all four handlers and does nothing on Save, so it reacts
        /// to no editor start or stop; subclasses override what they need.
        /// </summary>
        public virtual EventHandler EditorStartedHandler
        {
            get { return null; }
        }

        public virtual EventHandler EditorStoppedHandler
        {
            get { return null; }
        }

        public virtual EventHandler ClientEditorStartedHandler
        {
            get { return null; }
        }

        public virtual EventHandler ClientEditorStoppedHandler
        {
            get { return null; }
        }

        public virtual void Save()
        {
        }

        #endregion

        /// <summary>
        /// The base panel has nothing to store, so it always reports success.
        /// </summary>
        public virtual bool SavePalettes()
        {
            return true;
        }

        #region Right click menu

        public void AddRightClickMenuItem(ToolStripMenuItem item)
        {
            RightClickMenu.Items.Add(item);
        }

        public void AddRightClickMenuSeperator()
        {
            RightClickMenu.Items.Add(new ToolStripSeparator());
        }

        #endregion

        #region Filters

        /// <summary>
        /// A checked button means the filter is off, so Enabled starts as the opposite of the
        /// button's state. For example, a checked button gives Enabled false, and IsFiltered then
        /// skips this filter. Every later state change of the filter rebuilds the whole list.
        /// </summary>
        public void AddFilter(TypeFilterBase filter)
        {
            filter.FilterStateChanged += new EventHandler(this.OnFilterChanged);
            filter.Enabled = !filter.Button.Checked;
            m_Filters.Add(filter);
            toolStripFilters.Items.Add(filter.Button);
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// An entity is hidden as soon as one enabled filter returns null for it. Disabled filters
        /// are skipped without calling Filter, and with no filters nothing is hidden.
        /// </summary>
        protected bool IsFiltered(Entity entity)
        {
            foreach (EditableObjectFilter filter in m_Filters)
            {
                if (filter.Enabled && filter.Filter(entity) == null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the controller's objects that pass the filters, with the selected ones marked.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            // The flag is set before clearing because Items.Clear and the Selected assignments
            // below can fire SelectedIndexChanged. Without it, a partial or empty pick would be
            // pushed into SelectionManager.
            m_UpdatingSelection = true;
            m_lstPalettes.BeginUpdate();
            m_lstPalettes.Items.Clear();
            if (m_Controller != null)
            {
                foreach (Entity entity in m_Controller.Objects.Values)
                {
                    // Removing the handler before adding it leaves each entity with exactly one
                    // subscription, however often the list is rebuilt. Hidden entities are
                    // subscribed too; their renames find no row and are ignored.
                    entity.PropertyChanged -= OnEntityPropertyChanged;
                    entity.PropertyChanged += OnEntityPropertyChanged;
                    if (IsFiltered(entity))
                        continue;
                    ListViewItem item = new ListViewItem(entity.Name);
                    // Name holds the GUID string, which IndexOfKey looks up for renames and
                    // selection marks. Tag keeps the GUID itself for looking up the entity in the
                    // controller.
                    item.Name = entity.GUID.ToString();
                    item.Tag = entity.GUID;
                    item.ImageIndex = entity.ImageIndex;
                    // Copying each entity's own selected state keeps the selection across a
                    // rebuild without going through SelectionManager.
                    item.Selected = entity.IsSelected;
                    m_lstPalettes.Items.Add(item);
                }
            }
            m_lstPalettes.EndUpdate();
            m_UpdatingSelection = false;
        }

        private void OnControllerChanged(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// A row follows its object's name.
        /// </summary>
        private void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Entity entity = sender as Entity;
            // A sender that is not an Entity, a change to any other property, or an entity without
            // a row all give -1, and nothing changes.
            int index = entity != null && e.m_PropertyName == "Name" ? m_lstPalettes.Items.IndexOfKey(entity.GUID.ToString()) : -1;
            if (index == -1)
                return;
            m_lstPalettes.Items[index].Text = entity.Name;
            // Re-sorting moves the renamed row to its place by name.
            m_lstPalettes.Sort();
        }

        #endregion

        #region Selection

        /// <summary>
        /// These private forwarders stay fixed for Dispose to detach, while the protected virtual
        /// methods they call can be overridden.
        /// </summary>
        private void OnObjectsSelected(object sender, SelectionEventArgs e)
        {
            SelectManager_ObjectSelected(sender, e);
        }

        private void OnObjectsDeselected(object sender, SelectionEventArgs e)
        {
            SelectManager_ObjectsDeselected(sender, e);
        }

        /// <summary>
        /// Marks the rows of the selected objects.
        /// </summary>
        protected virtual void SelectManager_ObjectSelected(object sender, SelectionEventArgs e)
        {
            MarkRows(e.Selection, true);
        }

        protected virtual void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
        {
            MarkRows(e.Selection, false);
        }

        /// <summary>
        /// Only Entity objects that have a row in this list are touched; objects of other kinds and
        /// filtered-out entities are skipped. The flag stops these marks from being sent back as a
        /// new selection.
        /// </summary>
        private void MarkRows(SelectionSet objects, bool selected)
        {
            m_UpdatingSelection = true;
            foreach (ISelectable obj in objects)
            {
                Entity entity = obj as Entity;
                if (entity == null)
                    continue;
                int index = m_lstPalettes.Items.IndexOfKey(entity.GUID.ToString());
                if (index != -1)
                    m_lstPalettes.Items[index].Selected = selected;
            }
            m_UpdatingSelection = false;
        }

        /// <summary>
        /// Maps the picked rows back through the GUID in Tag. Rows whose object is no longer in the
        /// controller are dropped, and a null controller gives an empty list.
        /// </summary>
        private List<Entity> SelectedEntities()
        {
            List<Entity> entities = new List<Entity>();
            if (m_Controller == null)
                return entities;
            foreach (ListViewItem item in m_lstPalettes.SelectedItems)
            {
                Entity entity;
                if (item.Tag is Guid && m_Controller.Objects.TryGetValue((Guid)item.Tag, out entity))
                    entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Rows picked in the list become the editor's selection.
        /// </summary>
        private void OnListSelectionChanged(object sender, EventArgs e)
        {
            if (m_UpdatingSelection)
                return;
            List<ISelectable> objects = new List<ISelectable>();
            foreach (Entity entity in SelectedEntities())
                objects.Add(entity);
            // An empty pick is passed on as well, as an empty list.
            SelectionManager.Instance.Select(this, objects, true);
        }

        /// <summary>
        /// The delete key deletes the picked objects as one undoable command, after asking when the
        /// panel wants a confirmation.
        /// </summary>
        private void OnListKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key code is tested; any modifier keys held with it are ignored.
            if (e.KeyCode != Keys.Delete || m_Controller == null)
                return;
            List<Entity> entities = SelectedEntities();
            if (entities.Count == 0)
                return;
            if (m_ConfirmDelete && System.Windows.Forms.MessageBox.Show("Delete the " + entities.Count + " selected object(s)?", "Delete", MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
                return;

            // Without a command service, the objects are still deleted, only with no undo record.
            CommandService commandService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) as CommandService;
            if (commandService != null)
                commandService.StartCommand(new DeleteCommand());
            // The picks were copied into a list first, so rebuilds of the list during deletion
            // leave this loop's set unchanged. Each operation is recorded before the controller
            // deletes its entity and is taken out again when Delete returns false. For example,
            // with 3 picks where one cannot be deleted and one Delete fails, the command ends with
            // 1 operation.
            foreach (Entity entity in entities)
            {
                if (!entity.CanBeDeleted())
                    continue;
                if (commandService != null)
                    commandService.AddOperationToCurrentCommand(new EntityDeleteOperation(entity));
                if (!m_Controller.Delete(entity.GUID) && commandService != null)
                    commandService.DeleteLastAddedOperation();
            }
            // The command started above is closed even when no operation remains in it.
            if (commandService != null)
                commandService.StopCommand();
        }

        #endregion

        /// <summary>
        /// Detaches from the singleton selection manager, the controller and every entity, so none
        /// of them keeps a reference to the disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SelectionManager.Instance.ObjectsSelected -= m_SelectHandler;
                SelectionManager.Instance.ObjectsDeselected -= m_DeselectHandler;
                if (m_Controller != null)
                {
                    m_Controller.ObjectAdded -= OnControllerChanged;
                    m_Controller.ObjectRemoved -= OnControllerChanged;
                    m_Controller.ObjectsRefreshed -= OnControllerChanged;
                    foreach (Entity entity in m_Controller.Objects.Values)
                        entity.PropertyChanged -= OnEntityPropertyChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
