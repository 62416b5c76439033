/*
 * Runs the main window of a dialog editor: a node graph of dialog nodes, a property grid for the
 * selected node and a strip of dialog-wide controls, all arranged in docking panes. The plugin
 * interface creates, loads and destroys IDialog instances; assigning ActiveDialog rebuilds the
 * graph and the controls, so the loading paths run StartNewDialog first to clear the old graph,
 * the undo queue and the autosave state. Graph edits become commands on m_CommandQueue, often with
 * a UUID-to-location snapshot of the nodes that moved. Saving first passes an
 * invalid-flag-combination check, a timer writes hidden autosave copies, and diff mode opens a
 * second read-only copy of this form alongside.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using NodeGraph;

using VisualHint.SmartPropertyGrid;
using System.Text.RegularExpressions;
using System.Drawing;

using WeifenLuo.WinFormsUI.Docking;

using Path = BelraLor.Path;
using File = BelraLor.IO.File;
using Directory = BelraLor.IO.Directory;
using DirectoryInfo = BelraLor.IO.DirectoryInfo;
using OpenFileDialog = BelraLor.IO.OpenFileDialog;
using SaveFileDialog = BelraLor.IO.SaveFileDialog;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

namespace AlreRio
{

    public partial class MMainDialogForm : Form
    {
        private System.Windows.Forms.MenuStrip m_ToolBar;
        private System.Windows.Forms.ToolStripMenuItem fToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_CommandMenu;
        private System.Windows.Forms.ToolStripMenuItem addNodeToolStripMenuItem;
        private VisualHint.SmartPropertyGrid.PropertyGrid m_NodeProperties;
        private System.Windows.Forms.CheckBox m_AutomatedDialogBox;
        private System.Windows.Forms.Label m_DialogCategoryLabel;
        private System.Windows.Forms.ComboBox m_DialogCategoryBox;
        private System.Windows.Forms.TabControl m_PropertyTabs;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage m_AdvancedProperties;
        private System.Windows.Forms.ContextMenuStrip m_PropertyCopyMenu;
        private System.Windows.Forms.ToolStripMenuItem m_CopyProperty;
        private System.Windows.Forms.ToolStripMenuItem m_PasteProperty;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem emptyDialogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromTemplateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveAsTemplateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dialogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem templateToolStripMenuItem;
        private System.Windows.Forms.Label m_SpeakersLabel;
        private System.Windows.Forms.Button m_EditSpeakers;
        private System.Windows.Forms.ComboBox m_SpeakerList;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem relayoutNodesToolStripMenuItem;
        private System.Windows.Forms.Button m_PlayButton;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem convertDialogsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFolderInExplorerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openContainingFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem validateDialogsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editCharacterGroupsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private WeifenLuo.WinFormsUI.Docking.DockPanel m_DockPanel;
        private System.Windows.Forms.Panel m_TopDialogContent;
        private System.Windows.Forms.ToolStripMenuItem insertNodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nodePropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertTemplateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findInFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exportMetricsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFileAsReadOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editScriptFlagsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editDialogVariablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem currentDialogVariablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CopyDisplayString;
        private System.Windows.Forms.ToolStripMenuItem showDialogPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDialogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem diffDialogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem movedNodesToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set only by SetWindowReadOnly. When true, the ActiveDialog and DiffDialog setters drop
        /// replaced dialogs without destroying them, and the open, new and find-in-files commands
        /// do nothing. The diff handler sets it on the second form it creates.
        /// </summary>
        private bool m_ReadOnlyWindow;
        /// <summary>
        /// The dialog being edited. Outside a read-only window, this form destroys it through
        /// m_Interface whenever it is replaced or when Shutdown runs.
        /// </summary>
        private IDialog m_ActiveDialog;
        /// <summary>
        /// The dialog compared against in diff mode, null otherwise. Whether it is null decides
        /// which graph renderer is used and whether "Show Moved Nodes" is visible.
        /// </summary>
        private IDialog m_DiffDialog;
        /// <summary>
        /// Back colour used to mark dialog-level fields (category, speakers, automated) that differ
        /// from m_DiffDialog. It is also handed to the game options component.
        /// </summary>
        private System.Drawing.Color m_DiffColor;
        /// <summary>
        /// Second instance of this form that shows the other side of a diff. DoUpdate drives it,
        /// shift-clicks are mirrored between the two forms, and it is closed when this form's diff
        /// dialog is replaced.
        /// </summary>
        private MMainDialogForm m_DiffDialogForm;
        /// <summary>
        /// Used to create dialogs from templates and to save the active dialog as a template. While
        /// it is null, "From Template" does nothing and "Save As Template" saves nothing.
        /// </summary>
        private IDialogTemplateFactory m_TemplateFactory;
        private IDialogPluginInterface m_Interface;
        /// <summary>
        /// Undo and redo queue for every graph and property edit. HasChanges on it counts as
        /// unsaved work in the same way as IDialog.Changed does.
        /// </summary>
        private readonly MCommandQueue m_CommandQueue;
        /// <summary>
        /// The single play window. The Play button reuses it, and OnPlayerClosed clears it when
        /// that window closes.
        /// </summary>
        private MDialogPlayWindow m_ActivePlayWindow;
        /// <summary>
        /// Non-null only while a folder conversion runs. The convert command refuses to start while
        /// it is set, and OnProgress clears it when the final callback arrives.
        /// </summary>
        private ProgressControl m_ProgressControl;
        private MDialogNodeGraph m_DialogNodeGraph;
        private OpenFileDialog m_OpenFileDialog;
        private SaveFileDialog m_SaveFileDialog;
        private MSearchWindow m_SearchWindow;
        private MDiffDialog m_DiffWindow;
        /// <summary>
        /// Positions of all nodes, keyed by UUID, taken on the first drag move while the dictionary
        /// is empty. It has to be emptied between drags, or the next drag keeps the stale snapshot.
        /// </summary>
        private readonly Dictionary<string, PointF> m_LocationsBeforeDragging;
        /// <summary>
        /// Repeating autosave timer configured in SetupAutoSave and restarted by ResetAutoSave.
        /// Disposal puts it last, after the form itself.
        /// </summary>
        private readonly System.Timers.Timer m_AutoSaveTimer;
        /// <summary>
        /// Full path of the newest autosave file, or empty when there is none. Each autosave
        /// deletes the file named here before recording the new one.
        /// </summary>
        private string m_AutoSaveFile;
        /// <summary>
        /// When true, SetupAutoSave treats files left in the autosave folder as leftovers of an
        /// unexpected shutdown and moves them to the Recovered folder.
        /// </summary>
        private bool m_FirstInstance;
        /// <summary>
        /// The windows held in this field and the next three are created on first use and reused
        /// afterwards.
        /// </summary>
        private MFindInFilesForm m_FindInFilesForm;
        private MScriptFlagsEditor m_ScriptFlagsEditorWindow;
        private MDialogVariableEditor m_DialogVariableEditorWindow;
        private MValidateDialogsForm m_ValidateDialogsForm;

        #region Init & Exit
        /// <summary>
        /// Passes true so this instance counts as the first one for autosave recovery. The diff
        /// handler also builds its second form through this constructor.
        /// </summary>
        public MMainDialogForm()
            : this(true /* first instance of dialog editor */)
        {
        }

        /// <summary>
        /// Tears down everything this form owns that outlives a single dialog. Each field is nulled
        /// after its object is released, so a second call does nothing.
        /// </summary>
        public void Shutdown()
        {
            // The play window is shut down before it is disposed, so it can stop its own playback
            // first.
            if (m_ActivePlayWindow != null)
            {
                m_ActivePlayWindow.Shutdown();
                if (m_ActivePlayWindow != null) { m_ActivePlayWindow.Dispose(); }
            }

            // The active dialog is destroyed through the same interface that created it. If
            // m_Interface is null the reference is only dropped.
            if (m_ActiveDialog != null && m_Interface != null)
            {
                m_Interface.DestroyDialogInstance(m_ActiveDialog);
            }

            m_ActiveDialog = null;
            m_ActivePlayWindow = null;

            // The search, find-in-files, validation and diff windows are closed and forgotten, so
            // any later use of them starts from a fresh instance.
            if (m_SearchWindow != null) { m_SearchWindow.Close(); }
            m_SearchWindow = null;

            if (m_FindInFilesForm != null) { m_FindInFilesForm.Close(); }
            m_FindInFilesForm = null;

            if (m_ValidateDialogsForm != null) { m_ValidateDialogsForm.Close(); }
            m_ValidateDialogsForm = null;

            if (m_DiffWindow != null) { m_DiffWindow.Close(); }
            m_DiffWindow = null;
        }

        /// <summary>
        /// Runs only from Dispose(true). It disposes the designer container, which owns the two
        /// context menus, and empties the undo queue.
        /// </summary>
        private void _OnClose()
        {
            if (components != null)
            {
                components.Dispose();
            }

            m_CommandQueue.ClearQueue();
        }

        /// <summary>
        /// The nested try/finally blocks make sure base.Dispose and the timer disposal still run
        /// when _OnClose throws. On the finalizer path (disposing false) only the base class is
        /// called, and no managed field is touched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _OnClose();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_AutoSaveTimer.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Designer-style construction of the menus, the property tabs, the speaker and category
        /// controls and the dock panel. m_TopDialogContent and m_PropertyTabs are not added to the
        /// form here; SetupDialogNodeGraph later places them inside dock panes. The Add Node and
        /// Insert Node items get no click handler, because RegisterNodeConstructor fills their
        /// submenus.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            this.m_DockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.m_DockPanel.Theme = new WeifenLuo.WinFormsUI.Docking.VS2015LightTheme();
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MMainDialogForm));
            this.m_ToolBar = new System.Windows.Forms.MenuStrip();
            this.fToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emptyDialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileAsReadOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openContainingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diffDialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findInFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.templateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.relayoutNodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDialogPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nodePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.movedNodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCharacterGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editScriptFlagsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editDialogVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentDialogVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.convertDialogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.validateDialogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exportMetricsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CommandMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PropertyTabs = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.m_NodeProperties = new VisualHint.SmartPropertyGrid.PropertyGrid();
            this.m_PropertyCopyMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_CopyProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PasteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CopyDisplayString = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AdvancedProperties = new System.Windows.Forms.TabPage();
            this.m_PlayButton = new System.Windows.Forms.Button();
            this.m_EditSpeakers = new System.Windows.Forms.Button();
            this.m_SpeakerList = new System.Windows.Forms.ComboBox();
            this.m_SpeakersLabel = new System.Windows.Forms.Label();
            this.m_DialogCategoryLabel = new System.Windows.Forms.Label();
            this.m_DialogCategoryBox = new System.Windows.Forms.ComboBox();
            this.m_AutomatedDialogBox = new System.Windows.Forms.CheckBox();
            this.m_TopDialogContent = new System.Windows.Forms.Panel();
            this.m_ToolBar.SuspendLayout();
            this.m_CommandMenu.SuspendLayout();
            this.m_PropertyTabs.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NodeProperties)).BeginInit();
            this.m_PropertyCopyMenu.SuspendLayout();
            this.m_TopDialogContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolBar
            // 
            this.m_ToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fToolStripMenuItem,
            this.editToolStripMenuItem,
            this.importToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.m_ToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_ToolBar.Name = "m_ToolBar";
            this.m_ToolBar.Size = new System.Drawing.Size(1384, 24);
            this.m_ToolBar.TabIndex = 0;
            this.m_ToolBar.Text = "menuStrip1";
            // 
            // fToolStripMenuItem
            // 
            this.fToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openFolderToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.diffDialogToolStripMenuItem,
            this.quitToolStripMenuItem});
            this.fToolStripMenuItem.Name = "fToolStripMenuItem";
            this.fToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.emptyDialogToolStripMenuItem,
            this.fromTemplateToolStripMenuItem});
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.newToolStripMenuItem.Text = "New";
            // 
            // emptyDialogToolStripMenuItem
            // 
            this.emptyDialogToolStripMenuItem.Name = "emptyDialogToolStripMenuItem";
            this.emptyDialogToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.emptyDialogToolStripMenuItem.Text = "Empty Dialog";
            this.emptyDialogToolStripMenuItem.Click += new System.EventHandler(this.emptyDialogToolStripMenuItem_Click);
            // 
            // fromTemplateToolStripMenuItem
            // 
            this.fromTemplateToolStripMenuItem.Name = "fromTemplateToolStripMenuItem";
            this.fromTemplateToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.fromTemplateToolStripMenuItem.Text = "From Template";
            this.fromTemplateToolStripMenuItem.Click += new System.EventHandler(this.fromTemplateToolStripMenuItem_Click);
            // 
            // openFolderToolStripMenuItem
            // 
            this.openFolderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.openFileAsReadOnlyToolStripMenuItem,
            this.openContainingFolderToolStripMenuItem});
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            this.openFolderToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.openFolderToolStripMenuItem.Text = "Open";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.openToolStripMenuItem.Text = "Open File";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // openFileAsReadOnlyToolStripMenuItem
            // 
            this.openFileAsReadOnlyToolStripMenuItem.Name = "openFileAsReadOnlyToolStripMenuItem";
            this.openFileAsReadOnlyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
            | System.Windows.Forms.Keys.O)));
            this.openFileAsReadOnlyToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.openFileAsReadOnlyToolStripMenuItem.Text = "Open File as Read Only";
            this.openFileAsReadOnlyToolStripMenuItem.Click += new System.EventHandler(this.openReadOnlyToolstripMenuItemClick);
            // 
            // openContainingFolderToolStripMenuItem
            // 
            this.openContainingFolderToolStripMenuItem.Name = "openContainingFolderToolStripMenuItem";
            this.openContainingFolderToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.openContainingFolderToolStripMenuItem.Text = "Open Containing Folder";
            this.openContainingFolderToolStripMenuItem.Click += new System.EventHandler(this.openFolderInExplorerToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem1,
            this.saveAsToolStripMenuItem,
            this.saveAsTemplateToolStripMenuItem});
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.saveToolStripMenuItem.Text = "Save";
            // 
            // saveToolStripMenuItem1
            // 
            this.saveToolStripMenuItem1.Name = "saveToolStripMenuItem1";
            this.saveToolStripMenuItem1.Size = new System.Drawing.Size(175, 22);
            this.saveToolStripMenuItem1.Text = "Save...";
            this.saveToolStripMenuItem1.Click += new System.EventHandler(this.saveToolStripMenuItem1_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.saveAsToolStripMenuItem.Text = "Save As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // saveAsTemplateToolStripMenuItem
            // 
            this.saveAsTemplateToolStripMenuItem.Name = "saveAsTemplateToolStripMenuItem";
            this.saveAsTemplateToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.saveAsTemplateToolStripMenuItem.Text = "Save As Template...";
            this.saveAsTemplateToolStripMenuItem.Click += new System.EventHandler(this.saveAsTemplateToolStripMenuItem_Click);
            // 
            // diffDialogToolStripMenuItem
            // 
            this.diffDialogToolStripMenuItem.Name = "diffDialogToolStripMenuItem";
            this.diffDialogToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.diffDialogToolStripMenuItem.Text = "Diff Dialog";
            this.diffDialogToolStripMenuItem.Click += new System.EventHandler(this.diffDialogToolStripMenuItem_Click);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findToolStripMenuItem,
            this.findInFilesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.findToolStripMenuItem.Text = "Find...";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // findInFilesToolStripMenuItem
            // 
            this.findInFilesToolStripMenuItem.Name = "findInFilesToolStripMenuItem";
            this.findInFilesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
            | System.Windows.Forms.Keys.F)));
            this.findInFilesToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.findInFilesToolStripMenuItem.Text = "Find In Files...";
            this.findInFilesToolStripMenuItem.Click += new System.EventHandler(this.findInFilesToolStripMenuItem_Click);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dialogToolStripMenuItem,
            this.templateToolStripMenuItem});
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.importToolStripMenuItem.Text = "Import";
            // 
            // dialogToolStripMenuItem
            // 
            this.dialogToolStripMenuItem.Name = "dialogToolStripMenuItem";
            this.dialogToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.dialogToolStripMenuItem.Text = "Dialog...";
            this.dialogToolStripMenuItem.ToolTipText = "Put all the dialog nodes from a dialog file into the current dialog.";
            this.dialogToolStripMenuItem.Click += new System.EventHandler(this.dialogToolStripMenuItem_Click);
            // 
            // templateToolStripMenuItem
            // 
            this.templateToolStripMenuItem.Name = "templateToolStripMenuItem";
            this.templateToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.templateToolStripMenuItem.Text = "Template...";
            this.templateToolStripMenuItem.ToolTipText = "Add all the dialog nodes from a dialog template  to the current dialog.";
            this.templateToolStripMenuItem.Click += new System.EventHandler(this.templateToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.relayoutNodesToolStripMenuItem,
            this.showGridToolStripMenuItem,
            this.showDialogPropertiesToolStripMenuItem,
            this.nodePropertiesToolStripMenuItem,
            this.showDialogToolStripMenuItem,
            this.movedNodesToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // relayoutNodesToolStripMenuItem
            // 
            this.relayoutNodesToolStripMenuItem.Name = "relayoutNodesToolStripMenuItem";
            this.relayoutNodesToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.relayoutNodesToolStripMenuItem.Text = "Re-layout nodes";
            this.relayoutNodesToolStripMenuItem.ToolTipText = "Organizes the dialog node tree in the default format.";
            this.relayoutNodesToolStripMenuItem.Click += new System.EventHandler(this.relayoutNodesToolStripMenuItem_Click);
            // 
            // showGridToolStripMenuItem
            // 
            this.showGridToolStripMenuItem.CheckOnClick = true;
            this.showGridToolStripMenuItem.Name = "showGridToolStripMenuItem";
            this.showGridToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.showGridToolStripMenuItem.Text = "Show Grid";
            this.showGridToolStripMenuItem.Click += new System.EventHandler(this.OnShowGridClick);
            // 
            // showDialogPropertiesToolStripMenuItem
            // 
            this.showDialogPropertiesToolStripMenuItem.Checked = true;
            this.showDialogPropertiesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDialogPropertiesToolStripMenuItem.Name = "showDialogPropertiesToolStripMenuItem";
            this.showDialogPropertiesToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.showDialogPropertiesToolStripMenuItem.Text = "Show Dialog Properties";
            this.showDialogPropertiesToolStripMenuItem.ToolTipText = "Show or hide the Dialog Properties sidebar";
            this.showDialogPropertiesToolStripMenuItem.Click += new System.EventHandler(this.showDialogPropertiesToolStripMenuItem_Click);
            // 
            // nodePropertiesToolStripMenuItem
            // 
            this.nodePropertiesToolStripMenuItem.Checked = true;
            this.nodePropertiesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.nodePropertiesToolStripMenuItem.Name = "nodePropertiesToolStripMenuItem";
            this.nodePropertiesToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.nodePropertiesToolStripMenuItem.Text = "Show Node Properties";
            this.nodePropertiesToolStripMenuItem.ToolTipText = "Show or hide the node properties sidebar.";
            this.nodePropertiesToolStripMenuItem.Click += new System.EventHandler(this.nodePropertiesToolStripMenuItem_Click);
            // 
            // showDialogToolStripMenuItem
            // 
            this.showDialogToolStripMenuItem.Checked = true;
            this.showDialogToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDialogToolStripMenuItem.Name = "showDialogToolStripMenuItem";
            this.showDialogToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.showDialogToolStripMenuItem.Text = "Show Dialog";
            this.showDialogToolStripMenuItem.ToolTipText = "Show or hide the dialog area";
            this.showDialogToolStripMenuItem.Click += new System.EventHandler(this.showDialogToolStripMenuItem_Click);
            // 
            // movedNodesToolStripMenuItem
            // 
            this.movedNodesToolStripMenuItem.Checked = true;
            this.movedNodesToolStripMenuItem.CheckOnClick = true;
            this.movedNodesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.movedNodesToolStripMenuItem.Name = "movedNodesToolStripMenuItem";
            this.movedNodesToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.movedNodesToolStripMenuItem.Text = "Show Moved Nodes";
            this.movedNodesToolStripMenuItem.ToolTipText = "Show moved nodes when showing the difference between two versions";
            this.movedNodesToolStripMenuItem.Click += new System.EventHandler(this.OnMovedNodesClicked);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editCharacterGroupsToolStripMenuItem,
            this.editScriptFlagsToolStripMenuItem,
            this.editDialogVariablesToolStripMenuItem,
            this.currentDialogVariablesToolStripMenuItem,
            this.toolStripSeparator1,
            this.convertDialogsToolStripMenuItem,
            this.validateDialogsToolStripMenuItem,
            this.toolStripSeparator2,
            this.exportMetricsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // editCharacterGroupsToolStripMenuItem
            // 
            this.editCharacterGroupsToolStripMenuItem.Name = "editCharacterGroupsToolStripMenuItem";
            this.editCharacterGroupsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.editCharacterGroupsToolStripMenuItem.Text = "Edit Speaker Groups";
            this.editCharacterGroupsToolStripMenuItem.ToolTipText = "Manage Speaker Groups";
            this.editCharacterGroupsToolStripMenuItem.Click += new System.EventHandler(this.editCharacterGroupsToolStripMenuItem_Click);
            // 
            // editScriptFlagsToolStripMenuItem
            // 
            this.editScriptFlagsToolStripMenuItem.Name = "editScriptFlagsToolStripMenuItem";
            this.editScriptFlagsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.editScriptFlagsToolStripMenuItem.Text = "Edit Script Flags";
            this.editScriptFlagsToolStripMenuItem.Click += new System.EventHandler(this.editScriptFlagsToolStripMenuItem_Click);
            // 
            // editDialogVariablesToolStripMenuItem
            // 
            this.editDialogVariablesToolStripMenuItem.Name = "editDialogVariablesToolStripMenuItem";
            this.editDialogVariablesToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.editDialogVariablesToolStripMenuItem.Text = "Edit Dialog Variables";
            this.editDialogVariablesToolStripMenuItem.Click += new System.EventHandler(this.OnEditDialogVariablesClick);
            // 
            // currentDialogVariablesToolStripMenuItem
            // 
            this.currentDialogVariablesToolStripMenuItem.Name = "currentDialogVariablesToolStripMenuItem";
            this.currentDialogVariablesToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.currentDialogVariablesToolStripMenuItem.Text = "Current Dialog Variables";
            this.currentDialogVariablesToolStripMenuItem.Click += new System.EventHandler(this.OnCurrentDialogVariablesClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(197, 6);
            // 
            // convertDialogsToolStripMenuItem
            // 
            this.convertDialogsToolStripMenuItem.Name = "convertDialogsToolStripMenuItem";
            this.convertDialogsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.convertDialogsToolStripMenuItem.Text = "Convert Dialogs";
            this.convertDialogsToolStripMenuItem.ToolTipText = "Converts/Updates all dialog files contained in a folder and stores them in another" +
                " folder.";
            this.convertDialogsToolStripMenuItem.Click += new System.EventHandler(this.convertDialogsToolStripMenuItem_Click);
            // 
            // validateDialogsToolStripMenuItem
            // 
            this.validateDialogsToolStripMenuItem.Name = "validateDialogsToolStripMenuItem";
            this.validateDialogsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.validateDialogsToolStripMenuItem.Text = "Validate Dialogs";
            this.validateDialogsToolStripMenuItem.ToolTipText = "Validates all dialog files contained in a folder. ";
            this.validateDialogsToolStripMenuItem.Click += new System.EventHandler(this.OnValidateDialogsClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(197, 6);
            // 
            // exportMetricsToolStripMenuItem
            // 
            this.exportMetricsToolStripMenuItem.Name = "exportMetricsToolStripMenuItem";
            this.exportMetricsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.exportMetricsToolStripMenuItem.Text = "Export metrics";
            this.exportMetricsToolStripMenuItem.Click += new System.EventHandler(this.exportMetricsToolStripMenuItem_Click);
            // 
            // m_CommandMenu
            // 
            this.m_CommandMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNodeToolStripMenuItem,
            this.insertNodeToolStripMenuItem,
            this.insertTemplateToolStripMenuItem});
            this.m_CommandMenu.Name = "m_CommandMenu";
            this.m_CommandMenu.Size = new System.Drawing.Size(165, 70);
            this.m_CommandMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_CommandMenu_Opening);
            // 
            // addNodeToolStripMenuItem
            // 
            this.addNodeToolStripMenuItem.Name = "addNodeToolStripMenuItem";
            this.addNodeToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.addNodeToolStripMenuItem.Text = "Add Node...";
            // 
            // insertNodeToolStripMenuItem
            // 
            this.insertNodeToolStripMenuItem.Name = "insertNodeToolStripMenuItem";
            this.insertNodeToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.insertNodeToolStripMenuItem.Text = "Insert Node...";
            // 
            // insertTemplateToolStripMenuItem
            // 
            this.insertTemplateToolStripMenuItem.Name = "insertTemplateToolStripMenuItem";
            this.insertTemplateToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.insertTemplateToolStripMenuItem.Text = "Insert Template...";
            this.insertTemplateToolStripMenuItem.Click += new System.EventHandler(this.insertTemplateToolStripMenuItem_Click);
            // 
            // m_PropertyTabs
            // 
            this.m_PropertyTabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.m_PropertyTabs.Controls.Add(this.tabPage1);
            this.m_PropertyTabs.Controls.Add(this.m_AdvancedProperties);
            this.m_PropertyTabs.Location = new System.Drawing.Point(209, 65);
            this.m_PropertyTabs.Name = "m_PropertyTabs";
            this.m_PropertyTabs.SelectedIndex = 0;
            this.m_PropertyTabs.Size = new System.Drawing.Size(350, 218);
            this.m_PropertyTabs.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.m_NodeProperties);
            this.tabPage1.Location = new System.Drawing.Point(4, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(251, 192);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Properties";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // m_NodeProperties
            // 
            this.m_NodeProperties.AutoScroll = true;
            this.m_NodeProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_NodeProperties.CommentsHeight = 36;
            this.m_NodeProperties.CommentsVisibility = true;
            this.m_NodeProperties.ContextMenuStrip = this.m_PropertyCopyMenu;
            this.m_NodeProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NodeProperties.Location = new System.Drawing.Point(3, 3);
            this.m_NodeProperties.Name = "m_NodeProperties";
            this.m_NodeProperties.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            this.m_NodeProperties.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            this.m_NodeProperties.Size = new System.Drawing.Size(245, 186);
            this.m_NodeProperties.TabIndex = 0;
            this.m_NodeProperties.Text = "propertyGrid1";
            // 
            // m_PropertyCopyMenu
            // 
            this.m_PropertyCopyMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CopyProperty,
            this.m_PasteProperty,
            this.m_CopyDisplayString});
            this.m_PropertyCopyMenu.Name = "m_PropertyCopyMenu";
            this.m_PropertyCopyMenu.Size = new System.Drawing.Size(243, 70);
            this.m_PropertyCopyMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_PropertyCopyMenu_Opening);
            // 
            // m_CopyProperty
            // 
            this.m_CopyProperty.Enabled = false;
            this.m_CopyProperty.Name = "m_CopyProperty";
            this.m_CopyProperty.Size = new System.Drawing.Size(242, 22);
            this.m_CopyProperty.Text = "Copy";
            this.m_CopyProperty.Click += new System.EventHandler(this.m_CopyProperty_Click);
            // 
            // m_PasteProperty
            // 
            this.m_PasteProperty.Enabled = false;
            this.m_PasteProperty.Name = "m_PasteProperty";
            this.m_PasteProperty.Size = new System.Drawing.Size(242, 22);
            this.m_PasteProperty.Text = "Paste";
            this.m_PasteProperty.Click += new System.EventHandler(this.m_PasteProperty_Click);
            // 
            // m_CopyDisplayString
            // 
            this.m_CopyDisplayString.Name = "m_CopyDisplayString";
            this.m_CopyDisplayString.Size = new System.Drawing.Size(242, 22);
            this.m_CopyDisplayString.Text = "Copy display string to clipboard";
            this.m_CopyDisplayString.Click += new System.EventHandler(this.OnCopyDisplayString);
            // 
            // m_AdvancedProperties
            // 
            this.m_AdvancedProperties.Location = new System.Drawing.Point(4, 4);
            this.m_AdvancedProperties.Name = "m_AdvancedProperties";
            this.m_AdvancedProperties.Padding = new System.Windows.Forms.Padding(3);
            this.m_AdvancedProperties.Size = new System.Drawing.Size(251, 192);
            this.m_AdvancedProperties.TabIndex = 1;
            this.m_AdvancedProperties.Text = "Advanced";
            this.m_AdvancedProperties.UseVisualStyleBackColor = true;
            // 
            // m_PlayButton
            // 
            this.m_PlayButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_PlayButton.BackgroundImage")));
            this.m_PlayButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_PlayButton.Location = new System.Drawing.Point(3, 54);
            this.m_PlayButton.Name = "m_PlayButton";
            this.m_PlayButton.Size = new System.Drawing.Size(24, 24);
            this.m_PlayButton.TabIndex = 6;
            this.m_PlayButton.UseVisualStyleBackColor = true;
            this.m_PlayButton.Click += new System.EventHandler(this.m_PlayButton_Click);
            // 
            // m_EditSpeakers
            // 
            this.m_EditSpeakers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_EditSpeakers.Location = new System.Drawing.Point(901, 26);
            this.m_EditSpeakers.Name = "m_EditSpeakers";
            this.m_EditSpeakers.Size = new System.Drawing.Size(39, 21);
            this.m_EditSpeakers.TabIndex = 5;
            this.m_EditSpeakers.Text = "Edit";
            this.m_EditSpeakers.UseVisualStyleBackColor = true;
            this.m_EditSpeakers.Click += new System.EventHandler(this.m_EditSpeakers_Click);
            // 
            // m_SpeakerList
            // 
            this.m_SpeakerList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SpeakerList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_SpeakerList.FormattingEnabled = true;
            this.m_SpeakerList.Location = new System.Drawing.Point(777, 26);
            this.m_SpeakerList.Name = "m_SpeakerList";
            this.m_SpeakerList.Size = new System.Drawing.Size(118, 21);
            this.m_SpeakerList.TabIndex = 4;
            this.m_SpeakerList.DropDown += new System.EventHandler(this.m_SpeakerList_DropDown);
            this.m_SpeakerList.SelectedIndexChanged += new System.EventHandler(this.m_SpeakerList_SelectedIndexChanged);
            // 
            // m_SpeakersLabel
            // 
            this.m_SpeakersLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SpeakersLabel.AutoSize = true;
            this.m_SpeakersLabel.Location = new System.Drawing.Point(692, 29);
            this.m_SpeakersLabel.Name = "m_SpeakersLabel";
            this.m_SpeakersLabel.Size = new System.Drawing.Size(55, 13);
            this.m_SpeakersLabel.TabIndex = 3;
            this.m_SpeakersLabel.Text = "Speakers:";
            // 
            // m_DialogCategoryLabel
            // 
            this.m_DialogCategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DialogCategoryLabel.AutoSize = true;
            this.m_DialogCategoryLabel.Location = new System.Drawing.Point(692, 6);
            this.m_DialogCategoryLabel.Name = "m_DialogCategoryLabel";
            this.m_DialogCategoryLabel.Size = new System.Drawing.Size(85, 13);
            this.m_DialogCategoryLabel.TabIndex = 2;
            this.m_DialogCategoryLabel.Text = "Dialog Category:";
            // 
            // m_DialogCategoryBox
            // 
            this.m_DialogCategoryBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DialogCategoryBox.FormattingEnabled = true;
            this.m_DialogCategoryBox.Location = new System.Drawing.Point(777, 3);
            this.m_DialogCategoryBox.Name = "m_DialogCategoryBox";
            this.m_DialogCategoryBox.Size = new System.Drawing.Size(163, 21);
            this.m_DialogCategoryBox.TabIndex = 1;
            this.m_DialogCategoryBox.SelectedIndexChanged += new System.EventHandler(this.OnDialogCategoryBoxSelectedIndexChanged);
            // 
            // m_AutomatedDialogBox
            // 
            this.m_AutomatedDialogBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AutomatedDialogBox.AutoSize = true;
            this.m_AutomatedDialogBox.Location = new System.Drawing.Point(863, 61);
            this.m_AutomatedDialogBox.Name = "m_AutomatedDialogBox";
            this.m_AutomatedDialogBox.Size = new System.Drawing.Size(77, 17);
            this.m_AutomatedDialogBox.TabIndex = 0;
            this.m_AutomatedDialogBox.Text = "Automated";
            this.m_AutomatedDialogBox.UseVisualStyleBackColor = true;
            this.m_AutomatedDialogBox.Click += new System.EventHandler(this.m_AutomatedDialogBox_Click);
            // 
            // m_DockPanel
            // 
            this.m_DockPanel.ActiveAutoHideContent = null;
            this.m_DockPanel.Dock = DockStyle.Fill;
            this.m_DockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.m_DockPanel.Location = new System.Drawing.Point(0, 24);
            this.m_DockPanel.Name = "m_DockPanel";
            this.m_DockPanel.Size = new System.Drawing.Size(1384, 826);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.InactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.InactiveCaptionText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.m_DockPanel.TabIndex = 3;

            // m_TopDialogContent
            // 
            this.m_TopDialogContent.Controls.Add(this.m_PlayButton);
            this.m_TopDialogContent.Controls.Add(this.m_EditSpeakers);
            this.m_TopDialogContent.Controls.Add(this.m_SpeakerList);
            this.m_TopDialogContent.Controls.Add(this.m_SpeakersLabel);
            this.m_TopDialogContent.Controls.Add(this.m_DialogCategoryLabel);
            this.m_TopDialogContent.Controls.Add(this.m_DialogCategoryBox);
            this.m_TopDialogContent.Controls.Add(this.m_AutomatedDialogBox);
            this.m_TopDialogContent.Location = new System.Drawing.Point(0, 0);
            this.m_TopDialogContent.Name = "m_TopDialogContent";
            this.m_TopDialogContent.Size = new System.Drawing.Size(950, 90);
            this.m_TopDialogContent.TabIndex = 5;
            // 
            // MMainDialogForm
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1384, 850);
            Controls.Add(this.m_DockPanel);
            Controls.Add(this.m_ToolBar);
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.m_ToolBar;
            this.Name = "MMainDialogForm";
            this.Text = "Dialog Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MMainDialogForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MMainDialogForm_KeyDown);
            this.m_ToolBar.ResumeLayout(false);
            this.m_ToolBar.PerformLayout();
            this.m_CommandMenu.ResumeLayout(false);
            this.m_PropertyTabs.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_NodeProperties)).EndInit();
            this.m_PropertyCopyMenu.ResumeLayout(false);
            this.m_TopDialogContent.ResumeLayout(false);
            this.m_TopDialogContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Updating
        /// <summary>
        /// Called from outside on every tick to advance the graph. The diff form has no timing
        /// source of its own, so it is driven from here.
        /// </summary>
        public void DoUpdate(double currentTime, float deltaTime)
        {
            m_DialogNodeGraph.Update(currentTime, deltaTime);

            // IsDisposed is checked because the user can close the diff form on their own while
            // this field still refers to it.
            if (m_DiffDialogForm != null && !m_DiffDialogForm.IsDisposed)
            {
                m_DiffDialogForm.DoUpdate(currentTime, deltaTime);
            }
        }
        #endregion

        #region Properties
        public MDialogPlayWindow ActiveDialogPlayer
        {
            get { return m_ActivePlayWindow; }
        }

        /// <summary>
        /// Setting a non-null interface points the open and save dialogs at the default dialog
        /// directory and starts the autosave service. Both need the interface, so Init and any file
        /// command must come after this setter.
        /// </summary>
        public IDialogPluginInterface Interface
        {
            set
            {
                m_Interface = value;
                if (value != null)
                {
                    //Set up the dialog open dialog box path and filters
                    Path initialDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace("/", "\\");
                    // The directory from the interface may use forward slashes; they are replaced
                    // with backslashes before the path is used as an initial folder.
                    m_OpenFileDialog.InitialDirectory = initialDir;

                    // Each supported format must already be a complete "description|pattern" pair.
                    // The loop joins them with "|": for example "A (*.lsj)|*.lsj" and "B
                    // (*.lsx)|*.lsx" become "A (*.lsj)|*.lsj|B (*.lsx)|*.lsx".
                    List<string> filters = m_Interface.GetSupportedDialogFormats();
                    string filter = "";
                    foreach (string supported in filters)
                    {
                        if (filter.Length > 0)
                            filter += "|" + supported;
                        else
                            filter = supported;
                    }
                    m_OpenFileDialog.Filter = filter;

                    //Set up the dialog save dialog box path and filters
                    Path saveDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace("/", "\\");
                    m_SaveFileDialog.InitialDirectory = saveDir;
                    // Saving always offers only the .lsj filter, whatever formats can be opened.
                    // SetupAutoSave runs last because it needs the interface to find the autosave
                    // folder.
                    m_SaveFileDialog.Filter = "Dialog files (*.lsj)|*.lsj";

                    //Set up the autosave 
                    SetupAutoSave();
                }

                // Menu enabling is brought in line with the interface's read-only state every time
                // the interface is assigned.
                SetEditorReadOnly();
            }
            get { return m_Interface; }
        }

        /// <summary>
        /// Write-only. The diff handler copies the factory into the second form before calling Init
        /// on it.
        /// </summary>
        public IDialogTemplateFactory TemplateFactory
        {
            set { m_TemplateFactory = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Requires Interface to be set first, as the assert states; without it nothing beyond
        /// clearing the progress control happens. The order matters: the graph is cleared, then the
        /// queue listener is attached, then the first empty dialog is created.
        /// </summary>
        public void Init()
        {
            m_ProgressControl = null;
            System.Diagnostics.Debug.Assert(m_Interface != null, "No interface set!");
            if (m_Interface != null)
            {
                // "Save..." starts disabled; OnCommandQueueChanged and SetDialogProperties turn it
                // on once there are changes.
                saveToolStripMenuItem1.Enabled = false;

                StartNewDialog();
                // The listener is attached after StartNewDialog has already cleared the queue.
                m_CommandQueue.QueueChanged += new System.EventHandler(OnCommandQueueChanged);

                List<string> categories = new List<string>();
                m_Interface.GetDialogCategories(categories);
                // Items are appended, so calling Init a second time would list every category
                // twice.
                m_DialogCategoryBox.Items.AddRange(categories.ToArray());

                SetEditorReadOnly();
                // A fresh empty dialog is assigned through the setter, which fills the speaker,
                // category and title controls and loads the graph.
                ActiveDialog = m_Interface.CreateDialogInstance();

                SetDialogReadOnly();

                MGameOptionsEditComponent editorcomponent = m_Interface.CreateGameOptionsEditComponent();
                // The interface may return no component. When it does return one, the component is
                // added hidden as the first control of the Advanced tab, and SetSelectedDialogNode
                // and the DiffDialog setter find it as Controls[0].
                if (editorcomponent != null)
                {
                    editorcomponent.Location = new System.Drawing.Point(3, 3);
                    editorcomponent.Dock = System.Windows.Forms.DockStyle.Fill;
                    editorcomponent.Visible = false;
                    m_AdvancedProperties.Controls.Add(editorcomponent);
                }
            }
        }

        /// <summary>
        /// Disables the menus that create, open, save, diff, search files, import, view and run
        /// tools. It also stores the flag that stops the setters from destroying dialogs this
        /// window only displays. The diff handler calls it before setting Interface and calling
        /// Init.
        /// </summary>
        public void SetWindowReadOnly(bool readOnly)
        {
            newToolStripMenuItem.Enabled = !readOnly;
            openFolderToolStripMenuItem.Enabled = !readOnly;
            saveToolStripMenuItem.Enabled = !readOnly;
            diffDialogToolStripMenuItem.Enabled = !readOnly;
            findInFilesToolStripMenuItem.Enabled = !readOnly;
            importToolStripMenuItem.Enabled = !readOnly;
            viewToolStripMenuItem.Enabled = !readOnly;
            toolsToolStripMenuItem.Enabled = !readOnly;

            m_ReadOnlyWindow = readOnly;
        }

        /// <summary>
        /// Replacing the dialog destroys the previous one unless this window is read-only. The new
        /// dialog's nodes are then loaded into the graph. Every assignment ends diff mode, so in
        /// diff mode DiffDialog has to be set after ActiveDialog.
        /// </summary>
        public IDialog ActiveDialog
        {
            set
            {
                if (m_ActiveDialog != null)
                {
                    IDialogPluginInterface diagInterface = m_Interface;
                    if (diagInterface != null)
                    {
                        // A read-only window shows dialogs owned by another form, so it must not
                        // destroy them.
                        if (!m_ReadOnlyWindow)
                        {
                            diagInterface.DestroyDialogInstance(m_ActiveDialog);
                        }

                        m_ActiveDialog = null;
                    }
                }

                m_ActiveDialog = value;
                m_NodeProperties.Tag = value;
                // Recreate the tree properties part
                if (value != null)
                {
                    // Speakers, category, automated flag and title are refreshed from the new
                    // dialog before its nodes are added to the graph.
                    SetDialogProperties(value);
                    m_DialogNodeGraph.ReadOnly = value.ReadOnly;
                    m_DialogNodeGraph.AllowElementDragging = !value.ReadOnly;
                    // The NodeAdded handler is removed while the graph is filled from the dialog,
                    // so nodes the dialog already holds are not added to it a second time by
                    // OnDialogGraphNodeAdded. Removing before adding back also leaves exactly one
                    // subscription.
                    m_DialogNodeGraph.NodeAdded -= new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnDialogGraphNodeAdded);
                    m_DialogNodeGraph.AddNodesFromDialog(ActiveDialog);
                    m_DialogNodeGraph.NodeAdded += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnDialogGraphNodeAdded);
                    // Changes to dialog-level properties are turned into undo commands by
                    // OnDialogPropertyChanged.
                    value.DialogPropertyChanged += OnDialogPropertyChanged;
                }
                else
                {
                    // With no dialog, the speaker box is emptied, the title shows "Untitled" and
                    // "Open Containing Folder" is disabled.
                    m_SpeakerList.Items.Clear();
                    Text = "Untitled - Dialog Editor";
                    openContainingFolderToolStripMenuItem.Enabled = false;
                }
                
                // Read-only state depends on the new dialog, so it is recomputed after each
                // assignment.
                SetDialogReadOnly();
                DiffDialog = null;
            }
            get { return m_ActiveDialog; }
        }

        /// <summary>
        /// Replacing a diff dialog closes the diff form and destroys the old comparison dialog, but
        /// only outside a read-only window. Null restores the normal node renderer and hides "Show
        /// Moved Nodes". Any value is passed on to the game options component and to the
        /// dialog-level difference markers.
        /// </summary>
        public IDialog DiffDialog
        {
            set
            {
                if (m_DiffDialog != null && m_Interface != null)
                {
                    if (!m_ReadOnlyWindow)
                    {
                        if (m_DiffDialogForm != null && !m_DiffDialogForm.IsDisposed)
                        {
                            m_DiffDialogForm.Close();
                            m_DiffDialogForm = null;
                        }

                        m_Interface.DestroyDialogInstance(m_DiffDialog);
                    }

                    m_DiffDialog = null;
                }

                // With a non-null value the renderer is left unchanged here; the diff handler
                // installs a diff renderer after this assignment.
                m_DiffDialog = value;

                if (value == null)
                {
                    m_DialogNodeGraph.SetCustomNodeGraphRenderer(new MDialogNodeRenderer());
                    movedNodesToolStripMenuItem.Visible = false;
                }
                else
                {
                    movedNodesToolStripMenuItem.Visible = true;
                }

                // The game options component, when present, is the first control of the Advanced
                // tab. It receives the diff dialog and colour so it can mark its own differences.
                if (m_AdvancedProperties != null && m_AdvancedProperties.Controls.Count > 0)
                {
                    MGameOptionsEditComponent component = m_AdvancedProperties.Controls[0] as MGameOptionsEditComponent;
                    if (component != null)
                    {
                        component.DiffDialog = value;
                        component.DiffColor = m_DiffColor;
                    }
                }

                ShowGeneralDialogDiff(value);
            }
            get { return m_DiffDialog; }
        }

        public MCommandQueue CommandQueue
        {
            get { return m_CommandQueue; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Moves the property grid and the game options component to the given node, or clears both
        /// when node is null. The previously shown node is told it lost focus and is detached from
        /// the grid first, so it stops pushing changes into a grid that now shows another node.
        /// </summary>
        private void SetSelectedDialogNode(MDialogNode node)
        {
            if (m_NodeProperties.SelectedObject is INodeProperties)
            {
                INodeProperties current = ((INodeProperties)m_NodeProperties.SelectedObject);
                MDialogNode currentnode = current.ParentDialogNode;
                if (currentnode != null && currentnode != node)
                {
                    currentnode.OnLosefocus();
                    if (currentnode.Properties != null)
                    {
                        currentnode.Properties.ParentPropertyGrid = null;
                    }
                }
            }
            if (node != null)
            {
                // For a read-only dialog, a ReadOnlyAttribute is attached to this properties
                // object through TypeDescriptor, so the grid shows every property as not editable.
                if (ActiveDialog.ReadOnly)
                { 
                    System.ComponentModel.TypeDescriptor.AddAttributes(node.Properties, new System.ComponentModel.ReadOnlyAttribute(true)); 
                }
                // The properties object is given the grid before it becomes the grid's selected
                // object.
                node.Properties.ParentPropertyGrid = m_NodeProperties;
                m_NodeProperties.SelectedObject = node.Properties;
                if (m_AdvancedProperties.Controls.Count > 0)
                {
                    MGameOptionsEditComponent editorcomponent = m_AdvancedProperties.Controls[0] as MGameOptionsEditComponent;
                    if (editorcomponent != null)
                    {
                        editorcomponent.InitComponentForNode(node);
                        editorcomponent.ReadOnly = ActiveDialog.ReadOnly;
                    }
                }
            }
            else
            {
                // With no node, the grid is emptied and the game options component is hidden.
                m_NodeProperties.SelectedObject = null;
                if (m_AdvancedProperties.Controls.Count > 0)
                {
                    MGameOptionsEditComponent editorcomponent = m_AdvancedProperties.Controls[0] as MGameOptionsEditComponent;
                    if (editorcomponent != null)
                    {
                        editorcomponent.Visible = false;
                    }
                }
            }

            // The Add Node and Insert Node menus depend on the selected node having outputs, so
            // they are refreshed after every selection change.
            RefreshNodeMenu();
        }

        /// <summary>
        /// Builds the graph control and three dock panes: "Dialog Properties" docked at the top,
        /// "Dialog Overview" holding the graph as the document, and "Node Properties" docked on the
        /// right. The View menu toggles find panes by these TabText strings, so renaming a tab
        /// breaks its toggle. Node types are registered in the menus before the graph's Init, and
        /// the graph and grid events are wired afterwards.
        /// </summary>
        private void SetupDialogNodeGraph()
        {
            m_DialogNodeGraph       = new MDialogNodeGraph();
            m_DialogNodeGraph.Dock  = System.Windows.Forms.DockStyle.Fill;
            m_DialogNodeGraph.Location = new System.Drawing.Point(0, 0);
            m_DialogNodeGraph.Name = "m_DialogNodeGraph";
            m_DialogNodeGraph.Size = new System.Drawing.Size(689, 415);
            m_DialogNodeGraph.TabIndex = 0;
            m_DialogNodeGraph.Text = "mDialogNodeGraph1";
            m_DialogNodeGraph.BackColor = System.Drawing.SystemColors.ControlDarkDark;

            // Height of the top pane, which holds the 90-pixel-high dialog property strip.
            m_DockPanel.DockTopPortion = 108;
            
            // The label column takes a fifth of the grid's width; the value column takes the rest.
            m_NodeProperties.LabelColumnWidthRatio = 0.2;

            MBaseDockPanel dockWindow;
            // The property strip fills its pane and is moved into the pane's controls, so it is
            // not a direct child of the form.
            m_TopDialogContent.Dock = DockStyle.Fill;
            dockWindow = new MBaseDockPanel();
            dockWindow.Controls.Add(m_TopDialogContent);
            dockWindow.Show(m_DockPanel, DockState.DockTop);
            dockWindow.HideOnClose = true;
            dockWindow.CloseButtonVisible = false;
            dockWindow.TabText = "Dialog Properties";
            // Closing a pane only hides it (HideOnClose); these handlers clear the matching View
            // menu check when that happens.
            dockWindow.DockStateChanged += new System.EventHandler(this.OnDialogPropertiesDockStateChanged);

            MBaseDockPanel dialogPanel;
            dialogPanel = new MBaseDockPanel();
            dialogPanel.Controls.Add(m_DialogNodeGraph);

            // The graph pane uses the node command menu as its context menu and cannot be docked
            // elsewhere by the user.
            dialogPanel.Show(m_DockPanel, DockState.Document);
            dialogPanel.AllowEndUserDocking = false;
            dialogPanel.HideOnClose = true;
            dialogPanel.CloseButtonVisible = false;
            dialogPanel.TabText = "Dialog Overview";
            dialogPanel.ContextMenuStrip = m_CommandMenu;
            dialogPanel.DockStateChanged += new System.EventHandler(this.OnDialogOverviewDockStateChanged);

            MBaseDockPanel propertiesPanel;
            propertiesPanel = new MBaseDockPanel();
            propertiesPanel.Controls.Add(m_PropertyTabs);
            m_PropertyTabs.Dock = DockStyle.Fill;

            propertiesPanel.Show(m_DockPanel, DockState.DockRight);
            propertiesPanel.HideOnClose = true;
            propertiesPanel.TabText = "Node Properties";
            propertiesPanel.DockStateChanged += new System.EventHandler(this.OnNodePropertiesDockStateChanged);

            // Now insert node addition items
            foreach (IDialogNodeConstructionInfo info in 
                MDialogNodeFactory.GetInstance().GetRegisteredNodeInfos())
            {
                RegisterNodeConstructor(info);
            }

            // The graph is initialised only after node types are registered, and its focus, hover
            // and drag state start out empty and editable.
            m_DialogNodeGraph.Init();

            m_DialogNodeGraph.DragElement = null;
            m_DialogNodeGraph.FocusElement = null;
            m_DialogNodeGraph.HoverElement = null;
            m_DialogNodeGraph.ReadOnly = false;

            // Hover and focus drive node highlighting and property grid selection; NodeAdded and
            // NodeRemoved keep the dialog's node list in step with the graph.
            m_DialogNodeGraph.HoverChanged += new System.EventHandler<NodeGraph.HoverEventArgs>(this.OnDialogGraphHoverChange);
            m_DialogNodeGraph.FocusChanged += new System.EventHandler<NodeGraph.FocusEventArgs>(this.OnDialogGraphFocusChange);
            m_DialogNodeGraph.NodeAdded += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnDialogGraphNodeAdded);
            m_DialogNodeGraph.NodeRemoved += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnDialogGraphNodeRemoved);

            m_NodeProperties.PropertyChanged += new PropertyGrid.PropertyChangedEventHandler(this.OnDialogNodePropertyChanged);
            // Properties that ask for the "FlagCollection" feel are edited with
            // MFlagCollectionFeel.
            m_NodeProperties.RegisterFeel("FlagCollection", new MFlagCollectionFeel(m_NodeProperties));
            m_NodeProperties.Enter += new System.EventHandler(this.OnDialogPropertiesGotFocus);

            // These events record pastes, deletions, drags and connection changes as undo
            // commands.
            m_DialogNodeGraph.OnNodesPasted += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnNodesPasted);
            m_DialogNodeGraph.OnNodesRemoved += new System.EventHandler<NodeGraph.AcceptNodeEventArgs>(this.OnNodesRemoved);
            m_DialogNodeGraph.DragElementMoved += new System.EventHandler<DragElementMovedEventArgs>(this.OnDragElementMoved);
            m_DialogNodeGraph.DragCompleted += new System.EventHandler(this.OnDragCompleted);
            m_DialogNodeGraph.ConnectionAdded += new System.EventHandler<AcceptNodeConnectionEventArgs>(this.OnConnectionAdded);
            m_DialogNodeGraph.UserDisconnectedNodes += new System.EventHandler<AcceptNodeConnectionEventArgs>(this.OnConnectionRemoved);
            m_DialogNodeGraph.OnShiftClickNode += new System.EventHandler<MShiftClickNodeEventArgs>(this.OnDialogGraphNodeShiftClicked);
        }

        /// <summary>
        /// Enables Add Node entries according to the selected node. A node type that needs an input
        /// is enabled only when the selected node has outputs, because the new node is wired to the
        /// selected node's first output. Input-less types are always enabled. Insert Node needs a
        /// selection with outputs. A non-null grid selection is expected to be an INodeProperties
        /// with a parent node.
        /// </summary>
        private void RefreshNodeMenu()
        {
            bool outputsAvailable = false;;
            
            if(m_NodeProperties.SelectedObject != null)
            {
                outputsAvailable = (m_NodeProperties.SelectedObject as INodeProperties).ParentDialogNode.HasOutputs();
            }

            // Every submenu entry carries its node type's construction info in Tag, as set by
            // RegisterNodeConstructor.
            foreach (ToolStripMenuItem item in addNodeToolStripMenuItem.DropDownItems)
            {
                IDialogNodeConstructionInfo info = item.Tag as IDialogNodeConstructionInfo;

                if (info != null)
                {
                    if (info.HasInputs())
                    {
                        item.Enabled = outputsAvailable;
                    }
                    else
                    {
                        item.Enabled = true;
                    }

                }
            }

            if (m_NodeProperties.SelectedObject != null)
            {
                insertNodeToolStripMenuItem.Enabled = outputsAvailable;
            }
            else
            {
                insertNodeToolStripMenuItem.Enabled = false;
            }

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Refills the speaker box with the dialog's speaker slots; each item is the MSpeakerList
        /// object itself and is shown through its ToString.
        /// </summary>
        private void SetSpeakers(IDialog diag)
        {
            List<MSpeakerList> speakers = diag.SpeakerList;
            
            m_SpeakerList.Items.Clear();
            foreach(MSpeakerList speakerlist in speakers)
            {
                m_SpeakerList.Items.Add(speakerlist);
            }
        }

        /// <summary>
        /// Progress callback for folder conversion. A call from another thread is re-posted to the
        /// UI thread with BeginInvoke, so the worker does not wait for the UI. When abort is set,
        /// max 0 means the run was aborted and any other max means it finished; for example (0, 0,
        /// "", true) aborts, (10, 10, "", true) completes and (3, 10, "a", false) shows 3 of 10.
        /// </summary>
        private void OnProgress(int current, int max, string item, bool abort)
        {
            if (this.InvokeRequired)
            {
                IDialogPluginInterface.ProgressCallback callback = new IDialogPluginInterface.ProgressCallback(this.OnProgress);
                this.BeginInvoke(callback, new object[] { current, max, item, abort });
            }
            else
            {
                if (abort)
                {
                    if (max == 0)
                    {
                        m_ProgressControl.AbortProcessing();
                    }
                    else
                    {
                        m_ProgressControl.DoneProcessing();
                    }
                    // Clearing the control marks the conversion as over, so the convert menu can
                    // start another.
                    m_ProgressControl = null;
                }
                else
                {
                    m_ProgressControl.UpdateProgress(current, max, item);
                }
            }
        }

        /// <summary>
        /// Runs when a node that was not fully constructed at creation finishes construction. It
        /// re-lays out just that node unless the node's Tag already equals its UUID, then adds the
        /// node to the dialog, queues its addition, and reselects and centres it.
        /// </summary>
        private void OnNodeConstructed(object sender, EventArgs e)
        {
            List<string> uuid = new List<string>();
            uuid.Add(((MDialogNode)sender).Properties.UUID);


            if (((Node)sender).Tag == null || !((Node)sender).Tag.Equals(((MDialogNode)sender).Properties.UUID))
            {
                List<Node> nodes = new List<Node>();
                nodes.Add((Node)sender);
                m_DialogNodeGraph.RelayoutNodes(nodes);
                
            }
            // The dialog gets the node only now; OnDialogGraphNodeAdded skipped it while it was
            // incomplete.
            ActiveDialog.AddNode((MDialogNode)sender);

            // The add command has no location map, so only the new node's UUID is recorded.
            m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuid, false));

            // The node stays selected, so its properties are shown again as now constructed.
            SetSelectedDialogNode((MDialogNode)sender);
            m_DialogNodeGraph.CenterOnNodeAndSelect((Node)sender);
        }

        /// <summary>
        /// The graph reports a new connection once per direction. Only the one joining the dragged
        /// element and the hovered element, in either order, is queued, so a single user connection
        /// gives a single undo step.
        /// </summary>
        private void OnConnectionAdded(object sender, AcceptNodeConnectionEventArgs e)
        {
            NodeConnection con = (NodeConnection)e.Connection;

            // Only register adding of output connections (else we get one for each direction)
            if ((con.From == m_DialogNodeGraph.DragElement && con.To == m_DialogNodeGraph.HoverElement) ||
                (con.To == m_DialogNodeGraph.DragElement && con.From == m_DialogNodeGraph.HoverElement))
            {
                MNodeConnectionCommand cmd = new MNodeConnectionCommand(
                    m_DialogNodeGraph, con, false);

                m_CommandQueue.AddToQueue(cmd);
            }

        }

        /// <summary>
        /// Every user disconnection is queued, with true marking the command as a removal.
        /// </summary>
        private void OnConnectionRemoved(object sender, AcceptNodeConnectionEventArgs e)
        {
            NodeConnection con = (NodeConnection)e.Connection;

            MNodeConnectionCommand cmd = new MNodeConnectionCommand(
                    m_DialogNodeGraph, con, true);

            m_CommandQueue.AddToQueue(cmd);
        }


        /// <summary>
        /// Snapshots every node's position on the first move of a drag, only while the snapshot is
        /// empty, so it holds the positions from before the drag began. Dictionary.Add throws on a
        /// duplicate UUID, so node UUIDs must be unique.
        /// </summary>
        private void OnDragElementMoved(object sender, DragElementMovedEventArgs e)
        {
            if (m_LocationsBeforeDragging.Count == 0)
            {
                List<MDialogNode> nodeList = new List<MDialogNode>();
                ActiveDialog.GetNodes(nodeList);
                
                foreach (MDialogNode cNode in nodeList) 
                {
                    PointF pt = cNode.Location;
                    m_LocationsBeforeDragging.Add(cNode.Properties.UUID, pt);
                }
            }
        }

        /// <summary>
        /// Records a paste as one add command holding the pasted UUIDs and the positions of every
        /// node in the dialog at the time of the event. Nothing is recorded when there is no active
        /// dialog.
        /// </summary>
        private void OnNodesPasted(object sender, AcceptNodeEventArgs e)
        {
            if (ActiveDialog != null)
            {
                List<string> uuids = new List<string>();
                
                // Dictionary.Add throws if two dialog nodes share a UUID.
                Dictionary<string, PointF> locationMap = new Dictionary<string,PointF>();
                List<MDialogNode> nodeList = new List<MDialogNode>();
                ActiveDialog.GetNodes(nodeList);
                foreach (MDialogNode cNode in nodeList)
                {
                    PointF pt = cNode.Location;
                    locationMap.Add(cNode.Properties.UUID, pt);
                }
                
                foreach (MDialogNode node in e.Nodes)
                {
                    uuids.Add(node.Properties.UUID);
                }

                m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuids, false, locationMap));
            }
        }

        /// <summary>
        /// Mirrors OnNodesPasted for deletions. The same add-nodes command type is used, with true
        /// marking the UUIDs as removed.
        /// </summary>
        private void OnNodesRemoved(object sender, AcceptNodeEventArgs e)
        {
            if (ActiveDialog != null)
            {
                List<string> uuids = new List<string>();
                Dictionary<string, PointF> locationMap = new Dictionary<string, PointF>();
                List<MDialogNode> nodeList = new List<MDialogNode>();
                ActiveDialog.GetNodes(nodeList);
                foreach (MDialogNode cNode in nodeList)
                {
                    PointF pt = cNode.Location;
                    locationMap.Add(cNode.Properties.UUID, pt);
                }

                foreach (MDialogNode node in e.Nodes)
                {
                    uuids.Add(node.Properties.UUID);
                }

                m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuids, true, locationMap));
            }
        }


        /// <summary>
        /// Keeps the dialog and the property grid in step when the graph drops nodes. e.Nodes is
        /// only handled when it is a List&lt;Node&gt;; any other collection is ignored.
        /// </summary>
        private void OnDialogGraphNodeRemoved(object sender, AcceptNodeEventArgs e)
        {
            List<Node> nodes = e.Nodes as List<Node>;
            if (nodes != null && nodes.Count > 0)
            {
                foreach (MDialogNode node in nodes)
                {
                    // When the removed node is the one shown in the grid, the grid is cleared
                    // first so it does not keep editing a deleted node.
                    if (node.Properties == null || node.Properties == m_NodeProperties.SelectedObject)
                    {
                        SetSelectedDialogNode(null);
                    }

                    // The node is removed from the dialog only when the dialog holds its UUID, so
                    // nodes the dialog never received are skipped.
                    if (ActiveDialog != null && ActiveDialog.GetNodeByUUID(node.Properties.UUID) != null)
                    {
                        ActiveDialog.RemoveNode(node);
                    }
                }
            }
        }

        /// <summary>
        /// Only fully constructed nodes join the dialog here. Incomplete nodes are added by
        /// OnNodeConstructed once they finish.
        /// </summary>
        private void OnDialogGraphNodeAdded(object sender, AcceptNodeEventArgs e)
        {
            foreach (MDialogNode node in e.Nodes)
            {
                if (node.FullyConstructed)
                {
                    ActiveDialog.AddNode(node);
                }
            }
        }

        /// <summary>
        /// A property edit can change how a node draws and whether it has outputs, so the graph is
        /// redrawn and the node menu re-evaluated.
        /// </summary>
        private void OnDialogNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            m_DialogNodeGraph.Refresh();
            RefreshNodeMenu();
        }

        /// <summary>
        /// The focus element can be a single node or a selection. A selection of exactly one node
        /// counts as that node; an empty or larger selection, or any other element, clears the
        /// grid.
        /// </summary>
        private void OnDialogGraphFocusChange(object sender, NodeGraph.FocusEventArgs e)
        {
            NodeGraph.Node node = e.FocusElement as NodeGraph.Node;
            if (node == null)
            {
                NodeGraph.NodeSelection selection = e.FocusElement as NodeGraph.NodeSelection;
                if (selection != null)
                {
                    Array nodes = selection.Nodes;
                    if (nodes != null && nodes.Length == 1)
                    {
                        node = nodes.GetValue(0) as NodeGraph.Node;
                    }
                }
            }

            SetSelectedDialogNode(node as MDialogNode);
        }

        /// <summary>
        /// Ends the hover effect on the node being left and starts it on the node being entered;
        /// elements that are not dialog nodes are ignored.
        /// </summary>
        private void OnDialogGraphHoverChange(object sender, NodeGraph.HoverEventArgs e)
        {
            if (e.PreviousHoverElement != null)
            {
                MDialogNode oldnode = e.PreviousHoverElement as MDialogNode;
                if (oldnode != null)
                {
                    oldnode.EndHover();
                }
            }

            if (e.HoverElement != null)
            {
                MDialogNode newnode = e.HoverElement as MDialogNode;
                if (newnode != null)
                {
                    newnode.StartHover();
                }
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Click handler for each Add Node submenu entry; the entry's Tag holds the node type to
        /// build. The new node is wired to the selected node, added to the graph, recorded for undo
        /// with the positions of the nodes the addition moved, then selected.
        /// </summary>
        private void addNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem senderStripMenuItem = sender as ToolStripMenuItem;
            if (senderStripMenuItem != null)
            {
                IDialogNodeConstructionInfo info = senderStripMenuItem.Tag as IDialogNodeConstructionInfo;
                if (info != null)
                {
                    // Positions are captured before the graph changes. If there is no dialog yet,
                    // the map stays empty.
                    Dictionary<string, PointF> locationMap = new Dictionary<string, PointF>();
                    List<MDialogNode> nodeList = new List<MDialogNode>();
                    if (ActiveDialog != null) { ActiveDialog.GetNodes(nodeList); }
                    foreach (MDialogNode cNode in nodeList)
                    {
                        PointF pt = cNode.Location;
                        locationMap.Add(cNode.Properties.UUID, pt);
                    }

                    // The node needs a dialog to be created in, so an empty one is made through
                    // the setter when none exists.
                    if (m_ActiveDialog == null)
                    {
                        // We have no dialog yet, so we create a new one
                        ActiveDialog = m_Interface.CreateDialogInstance();                        
                    }

                    MDialogNode transNode = info.CreateInstance(m_ActiveDialog, false);

                    // Add outputs of selected node as input of new node
                    if (m_NodeProperties.SelectedObject != null)
                    {
                        // The new node's first input is connected to the selected node's first
                        // output, but only when both ends exist.
                        MDialogNode selectedNode = (m_NodeProperties.SelectedObject as INodeProperties).ParentDialogNode;
                        if (selectedNode.HasOutputs() && transNode.HasInputs())
                        {
                            m_DialogNodeGraph.Connect(selectedNode.GetOutput(0), transNode.GetInput(0));
                        }
                    }

                    
                    // Adding to the graph can reposition existing nodes.
                    m_DialogNodeGraph.AddNode(transNode);
                    
                    // Add to dialog if no construct method is needed. Else wait untill constructed event
                    if (transNode.FullyConstructed)
                    {
                        List<MDialogNode> allNodes = new List<MDialogNode>();
                        ActiveDialog.GetNodes(allNodes);

                        // Entries for nodes whose position did not change are dropped, so the map
                        // keeps only the old positions of nodes that moved. For example, A at
                        // (0,0) stays put and B goes from (100,0) to (100,50): the map keeps only
                        // B at (100,0).
                        foreach (MDialogNode cNode in allNodes)
                        {
                            PointF prevLocation;
                            if (locationMap.TryGetValue(cNode.Properties.UUID, out prevLocation))
                            {
                                PointF newLocation = cNode.Location;
                                if (prevLocation.Equals(newLocation))
                                {
                                    locationMap.Remove(cNode.Properties.UUID);
                                }
                            }
                        }
                        
                        List<string> uuid = new List<string>();
                        uuid.Add(transNode.Properties.UUID);
                        m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuid, false, locationMap));
                    }
                    else
                    {
                        // Nodes that still need construction are recorded later by
                        // OnNodeConstructed.
                        transNode.OnConstructed += OnNodeConstructed;
                    }

                    // Select the new node
                    List<NodeGraph.Node> set = new List<NodeGraph.Node>();
                    set.Add(transNode);
                    m_DialogNodeGraph.SelectNodes(set);
                    m_DialogNodeGraph.Focus();
                }
            }
        }

        /// <summary>
        /// Inserts one node of the clicked type between the selected node and its children. Nothing
        /// happens unless a node is selected, that node has outputs and the chosen type has inputs.
        /// </summary>
        private void insertNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem senderStripMenuItem = sender as ToolStripMenuItem;
            if (senderStripMenuItem != null)
            {
                IDialogNodeConstructionInfo info = senderStripMenuItem.Tag as IDialogNodeConstructionInfo;
                if (info != null)
                {
                    if (m_ActiveDialog == null)
                    {
                        // We have no dialog yet, so we create a new one
                        ActiveDialog = m_Interface.CreateDialogInstance();                        
                    }

                    // Only proceed when there is a selected node
                    if (m_NodeProperties.SelectedObject != null)
                    {
                        MDialogNode selectedNode = (m_NodeProperties.SelectedObject as INodeProperties).ParentDialogNode;
                        if (selectedNode.HasOutputs() && info.HasInputs())
                        {
                            MDialogNode insertedNode = info.CreateInstance(m_ActiveDialog, false);

                            List<MDialogNode> l = new List<MDialogNode>();
                            l.Add(insertedNode);

                            InsertNodes(selectedNode, l);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splices a group of nodes between selectedNode and its former children, with graph layout
        /// suspended throughout, and records the whole insertion as one undo command. The command
        /// holds the inserted UUIDs, the group's entry and exit nodes and the old positions of
        /// nodes that moved.
        /// </summary>
        private void InsertNodes(MDialogNode selectedNode, List<MDialogNode> nodes)
        {
            m_DialogNodeGraph.LockLayout();

            //Save the current node locations
            Dictionary<string, PointF> locationMap = new Dictionary<string, PointF>();
            // Positions of the existing nodes are saved first, and the selected node's children
            // are captured and disconnected before any new wiring.
            List<MDialogNode> nodeList = new List<MDialogNode>();
            ActiveDialog.GetNodes(nodeList);
            foreach (MDialogNode cNode in nodeList)
            {
                PointF pt = cNode.Location;
                locationMap.Add(cNode.Properties.UUID, pt);
            }

            //Store references to all the node Children
            ICollection<NodeGraph.Node> nodeChildren = selectedNode.GetChildNodes();

            //Disconnect the nodes
            selectedNode.DisconnectChildNodes();
            // Entry nodes of the group become the selected node's new children; exit nodes feed
            // the former children.
            List<MDialogNode> innerInputNodes = new List<MDialogNode>();
            List<string> innerInputNodeUuids = new List<string>();
            List<MDialogNode> innerOutputNodes = new List<MDialogNode>();
            List<string> innerOutputNodeUuids = new List<string>();

            // The set starts with every inserted UUID, and each UUID that is a child of another
            // inserted node is removed from it. What remains are the group's roots.
            HashSet<string> innerNodeHashSet = new HashSet<string>();
            foreach(MDialogNode insertedNode in nodes)
            {
                innerNodeHashSet.Add(insertedNode.Properties.UUID);
            }

            //Find the input & ouput nodes of the included nodes
            foreach(MDialogNode insertedNode in nodes)
            {
                List<string> childnodes = new List<string>();
                insertedNode.Properties.GetChildren(childnodes);
                // An inserted node with no children but with outputs is an exit (leaf) of the
                // group.
                if(childnodes.Count == 0 && insertedNode.HasOutputs())
                {
                    innerOutputNodes.Add(insertedNode);
                    innerOutputNodeUuids.Add(insertedNode.Properties.UUID);
                }

                // Child UUIDs from outside the group are not in the set, so removing them changes
                // nothing.
                foreach(string child in childnodes)
                {
                    innerNodeHashSet.Remove(child);
                }
            }

            // A remaining root becomes an entry node only if it has an input to receive the
            // selected node. For a chain X→Y: the set {X, Y} loses Y as X's child, so X is the
            // entry, and Y has no children, so Y is the exit.
            foreach(MDialogNode insertedNode in nodes)
            {
                if(insertedNode.HasInputs() && innerNodeHashSet.Contains(insertedNode.Properties.UUID))
                {
                    innerInputNodes.Add(insertedNode);
                    innerInputNodeUuids.Add(insertedNode.Properties.UUID);
                }
            }
            
            //Connect all the input nodes to the output nodes
            foreach (Node child in nodeChildren)
            {
                // Every exit's first output is connected to every former child's first input. With
                // S→C and the chain X→Y inserted, this gives Y→C.
                foreach (MDialogNode innerOutputNode in innerOutputNodes)
                {
                    m_DialogNodeGraph.Connect(innerOutputNode.GetOutput(0), ((MDialogNode)child).GetInput(0));
                }
            }

            // Connect the selected node to all the input nodes
            foreach (MDialogNode innerInputNode in innerInputNodes)
            {
                // The selected node's first output feeds every entry node, giving S→X and so
                // S→X→Y→C. A single inserted node N is both entry and exit, giving S→N→C.
                m_DialogNodeGraph.Connect(selectedNode.GetOutput(0), innerInputNode.GetInput(0));                
            }
            
            //Generate the uuid list & node list
            List<string> uuidlist = new List<string>();
            List<NodeGraph.Node> selectedItems = new List<NodeGraph.Node>();            
            foreach (MDialogNode node in nodes)
            {
                uuidlist.Add(node.Properties.UUID);
                selectedItems.Add(node);
            }

            // The flag is set before the nodes are added, so the graph lays them out.
            ActiveDialog.NeedsLayout = true;
            m_DialogNodeGraph.AddNodes(nodes, ActiveDialog);

            // Check if there are any nodes that are repositioned
            foreach(MDialogNode cNode in nodeList)
            {
                // Only the nodes that existed before are compared. Entries for unmoved nodes are
                // dropped, so the map keeps only old positions of nodes the insertion moved.
                PointF prevLocation;
                string uuid = cNode.Properties.UUID;
                if (locationMap.TryGetValue(uuid, out prevLocation))
                {
                    PointF newLocation = cNode.Location;
                    if (prevLocation.Equals(newLocation))
                    {
                        locationMap.Remove(uuid);
                    }                    
                }
                
            }
            
            // Add to command queue            
            m_CommandQueue.AddToQueue(new MInsertNodeCommand(ActiveDialog, selectedNode.Properties.UUID, uuidlist, innerInputNodeUuids, innerOutputNodeUuids, locationMap));
            
            // Select the new nodes
            m_DialogNodeGraph.SelectNodes(selectedItems);
            m_DialogNodeGraph.Focus();

            // Layout resumes only after the command is queued and the new nodes are selected.
            m_DialogNodeGraph.UnlockLayout();
        }

        /// <summary>
        /// Copies the checkbox state into the dialog's Automated flag; nothing happens without a
        /// dialog.
        /// </summary>
        private void m_AutomatedDialogBox_Click(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                ActiveDialog.Automated = m_AutomatedDialogBox.Checked;
            }
        }

        /// <summary>
        /// Forgets the play window only if the closed window is the current one, so the next Play
        /// creates a new window.
        /// </summary>
        private void OnPlayerClosed(object sender, EventArgs e)
        {
            if (sender == m_ActivePlayWindow)
            {
                m_ActivePlayWindow = null;
            }
        }

        /// <summary>
        /// Sets the title as "*" (unsaved, editable only), then "READ ONLY - " for read-only
        /// dialogs with a path, then the file name without extension. An edited dialog at
        /// ...\intro.lsj gives "*intro - Dialog Editor"; an edited dialog with no path gives
        /// "*Untitled - Dialog Editor".
        /// </summary>
        private void UpdateTitle(IDialog diag)
        {
            string changedstr;
            if (diag.ReadOnly == false && (diag.Changed || m_CommandQueue.HasChanges()))
            {
                changedstr = "*";
            }
            else
            {
                changedstr = "";
            }

            if (diag.FilePath.Length > 0)
            {
                string readonlyStr = diag.ReadOnly ? "READ ONLY - " : "";

                Text = changedstr + readonlyStr + Path.GetFileNameWithoutExtension(diag.FilePath) + " - Dialog Editor";
            }
            else
            {
                Text = changedstr + "Untitled - Dialog Editor";
            }
        }

        /// <summary>
        /// Copies the selected property's value to the clipboard under the custom
        /// "PropertyValueCopy" format and as plain text. Only values that
        /// GlobalFunctions.IsSerializable accepts are copied; the true argument asks for the data
        /// to stay on the clipboard after the program exits.
        /// </summary>
        private void m_CopyProperty_Click(object sender, EventArgs e)
        {
            PropertyEnumerator selected = m_NodeProperties.SelectedPropertyEnumerator;
            if (selected != null 
                && selected.Property != null
                && selected.Property.Value != null)
            {
                System.Windows.IDataObject ido = new System.Windows.DataObject();

                object value = selected.Property.Value.GetValue();

                if (GlobalFunctions.IsSerializable(value))
                {
                    ido.SetData("PropertyValueCopy", value, false);
                    ido.SetData(value.ToString());
                    Clipboard.SetDataObject(ido, true);
                    m_PasteProperty.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Pastes a value copied with m_CopyProperty into the selected property. The value's
        /// runtime type must equal the current value's type exactly, and the property must not be
        /// read-only. Paste is disabled afterwards; opening the menu enables it again.
        /// </summary>
        private void m_PasteProperty_Click(object sender, EventArgs e)
        {
            PropertyEnumerator selected = m_NodeProperties.SelectedPropertyEnumerator;
            if (selected != null
                && selected.Property != null && selected.Property.Value != null && !selected.Property.Value.ReadOnly)
            {
                IDataObject dataObject = Clipboard.GetDataObject();
                if (dataObject != null
                    && dataObject.GetDataPresent("PropertyValueCopy"))
                {
                    object newValue = dataObject.GetData("PropertyValueCopy");

                    if (newValue != null
                        && selected.Property.Value.GetValue().GetType() == newValue.GetType())
                    {
                        // We replicate the property changed code of
                        // the property feel
                        try
                        {
                            // Begin-commit, set and property-changed are raised in the order the
                            // grid uses for in-place edits, so OnDialogNodePropertyChanged and
                            // other listeners react to a paste as to a normal edit.
                            selected.Property.ParentGrid.NotifyBeginCommitChanges(new CommitChangesEventArgs(selected, newValue, false));
                            selected.Property.Value.SetValueFromInPlaceCtrl(newValue, null);
                            selected.Property.ParentGrid.NotifyPropertyChanged(new PropertyChangedEventArgs(selected));
                        }
                        finally
                        {
                            // The end-commit notification is in finally, so the grid is not left
                            // in the middle of a commit if setting the value throws.
                            selected.Property.ParentGrid.NotifyEndCommitChanges(new CommitChangesEventArgs(selected, newValue, false));
                        }

                        if (selected.Property.Value.Look != null)
                        {
                            selected.Property.Value.Look.ControlHeightMultiplier();
                        }
                        selected.Property.Value.Grid.UpdateInPlaceControlFromValue();

                        this.m_NodeProperties.Invalidate();
                        this.Invalidate(true);
                    }
                }
            }

            m_PasteProperty.Enabled = false;
        }

        /// <summary>
        /// Opening the grid's context menu enables Copy only when the cursor is over a property
        /// value. Paste additionally needs a writable value, a dialog that is not read-only, and
        /// clipboard data in the custom format with the same runtime type as the current value.
        /// </summary>
        private void m_PropertyCopyMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Point mousePos = System.Windows.Forms.Cursor.Position;
            Point mPos = m_NodeProperties.PointToClient(mousePos);

            if (m_NodeProperties.HitTest(mPos) == PropertyGrid.HitTests.PropertyValue
                && this.m_NodeProperties.SelectedPropertyEnumerator.Property != null
                && this.m_NodeProperties.SelectedPropertyEnumerator.Property.Value != null)
            {
                m_CopyProperty.Enabled = true;
                if (!this.m_NodeProperties.SelectedPropertyEnumerator.Property.Value.ReadOnly
                    && (this.ActiveDialog == null || !this.ActiveDialog.ReadOnly))
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    if (dataObject != null
                        && dataObject.GetDataPresent("PropertyValueCopy"))
                    {
                        object newValue = dataObject.GetData("PropertyValueCopy");

                        if (newValue != null
                            && this.m_NodeProperties.SelectedPropertyEnumerator.Property.Value.GetValue().GetType() == newValue.GetType())
                        {
                            m_PasteProperty.Enabled = true;
                        }
                        else
                        {
                            m_PasteProperty.Enabled = false;
                        }
                    }
                    else
                    {
                        m_PasteProperty.Enabled = false;
                    }
                }
                else
                {
                    m_PasteProperty.Enabled = false;
                }
            }
            else
            {
                m_CopyProperty.Enabled = false;
                m_PasteProperty.Enabled = false;
            }
        }

        /// <summary>
        /// Creates a new dialog from a .tmpl template. The factory must exist, unsaved changes must
        /// be settled and the window must be editable. The template's parameters are filled in a
        /// modal window, and the resulting dialog replaces the current one.
        /// </summary>
        private void fromTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IDialog templatediag = null;
            if (m_TemplateFactory != null)
            {
                if (ConfirmNewDialog() && !m_ReadOnlyWindow)
                {
                    OpenFileDialog fileDlg = new OpenFileDialog();
                    fileDlg.Title = "Choose template";
                    fileDlg.Filter = "Template files (*.tmpl)|*.tmpl";
                    fileDlg.RestoreDirectory = true;

                    Path initialDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace("/", "\\");
                    fileDlg.InitialDirectory = initialDir;
                    if (fileDlg.ShowDialog() == DialogResult.OK)
                    {
                        MCreateDialogFromTemplate paramWindow = new MCreateDialogFromTemplate();
                        if (!paramWindow.InitFromTemplate(m_Interface, m_TemplateFactory, fileDlg.FileName, false))
                        {
                            MessageBox.Show("Error loading dialog template!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        else
                        {
                            SetChildWindowLocation(paramWindow);
                            if (paramWindow.ShowDialog() == DialogResult.OK)
                            {
                                StartNewDialog();
                                templatediag = paramWindow.Dialog;
                                Dictionary<string, string> localizationUUIDMap = null;
                                if (templatediag != null)
                                {
                                    localizationUUIDMap = new Dictionary<string, string>();
                                    // UUIDs are regenerated so the new dialog's nodes do not share
                                    // IDs with the template. The map of replaced localization IDs
                                    // is handed to PostSerializing after the dialog becomes
                                    // active.
                                    templatediag.RegenerateUUIDs(ref localizationUUIDMap);
                                    // force save for Load time dlg ids
                                    templatediag.Changed = true;
                                }

                                // The dialog is assigned before PostSerializing runs on it.
                                ActiveDialog = templatediag;
                                if (templatediag != null)
                                {
                                    templatediag.PostSerializing(localizationUUIDMap);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a node search over the active dialog. Every location name must match one added in
        /// SetupSearchWindow: "Text" and "Tags" together give ESP_TEXT | ESP_TAGS. Each result row
        /// goes to HandleResult, and a final null marks the end of the results.
        /// </summary>
        private void OnDialogNodesearchStarted(object sender, EventArgs e)
        {
            if (e != null && ActiveDialog != null)
            {
                // The first check assigns instead of OR-ing, which works because prop still holds
                // ESP_NONE at that point.
                ESearchProperty prop = ESearchProperty.ESP_NONE;
                if (((MSearchStartOptions)e).Locations.Contains("Logical Name"))
                {
                    prop = ESearchProperty.ESP_NAME ;
                }
                if (((MSearchStartOptions)e).Locations.Contains("UUID"))
                {
                    prop |= ESearchProperty.ESP_NODE_UUID;
                }
                if (((MSearchStartOptions)e).Locations.Contains("ID"))
                {
                    prop |= ESearchProperty.ESP_NODE_ID;
                }
                if (((MSearchStartOptions)e).Locations.Contains("Text"))
                {
                    prop |= ESearchProperty.ESP_TEXT;
                }
                if (((MSearchStartOptions)e).Locations.Contains("Flags"))
                {
                    prop |= ESearchProperty.ESP_NODE_FLAGS;
                }
                if (((MSearchStartOptions)e).Locations.Contains("Tags"))
                {
                    prop |= ESearchProperty.ESP_TAGS;
                }

                ESearchOptions options = ESearchOptions.ESO_NONE;
                if (((MSearchStartOptions)e).Options.Contains("Match Case"))
                {
                    options = ESearchOptions.ESO_MATCH_CASE;
                }

                List<string[]> results = new List<string[]>();
                // The options' cancellation token is passed through to the dialog's search.
                ActiveDialog.GetNodesThatMatch(prop, options, ((MSearchStartOptions)e).Searchstring, results, ((MSearchStartOptions)e).Token);

                foreach (string[] result in results)
                {
                    ((MSearchStartOptions)e).HandleResult(result);
                }

                ((MSearchStartOptions)e).HandleResult(null);
            }
        }

        /// <summary>
        /// Centres the graph on the node whose UUID is the first entry of the double-clicked result
        /// row, if the active dialog has that node.
        /// </summary>
        private void OnDialogNodesearchDoubleClicked(object sender, EventArgs e)
        {
            if (e != null)
            {
                string[] result = ((MSearchResultArgs)e).Result;
                if (result != null)
                {
                    if (ActiveDialog != null)
                    {                        
                        string uuid = result[0];

                        MDialogNode node = ActiveDialog.GetNodeByUUID(uuid);
                        if (node != null)
                        {
                            m_DialogNodeGraph.CenterOnNodeAndSelect(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a dialog file and makes it active. An editable request becomes read-only when the
        /// interface is read-only, or when the file is not the latest version and the user answers
        /// No. The current dialog is cleared only after loading succeeds, so a failed load leaves
        /// it untouched.
        /// </summary>
        private void OpenFile(string filePath, bool readOnly)
        {
            if(readOnly == false) 
            {
                if( m_Interface.IsReadOnly())
                {
                    readOnly = true;
                }
                else if (!m_Interface.HasLatestVersion(filePath))
                {
                    // Answering Yes keeps readOnly false.
                    if (MessageBox.Show("Get latest revision of this file?", "Outdated dialog", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        readOnly = true;
                    }
                }
            }
            IDialog diag = m_Interface.CreateDialogInstanceFrom(filePath, readOnly);
            if (diag != null)
            {
                StartNewDialog();
                ActiveDialog = diag;
                // PostSerializing runs with no localization map, because IDs are not regenerated
                // when opening a file.
                diag.PostSerializing(null);

                // A loaded dialog without a file path is treated as new: all its nodes are queued
                // as added, so it counts as unsaved.
                if (String.IsNullOrEmpty(diag.FilePath))
                {
                    List<MDialogNode> nodes = new List<MDialogNode>();
                    diag.GetNodes(nodes);

                    List<string> uuids = new List<string>();
                    foreach (MDialogNode node in nodes)
                    {
                        uuids.Add(node.Properties.UUID);
                    }

                    m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuids, false));
                }

                // The view is centred on the first root node without changing the zoom.
                List<MDialogNode> rootNodes = new List<MDialogNode>();
                ActiveDialog.GetRootNodes(rootNodes);
                if (rootNodes.Count != 0)
                {
                    m_DialogNodeGraph.CenterNodeWithoutZoom(rootNodes[0]);
                }
            }
            else
            {
                MessageBox.Show("Failed to load dialog " + filePath + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }


        private void OpenFile(string filePath)
        {
            OpenFile(filePath, false);
        }

        /// <summary>
        /// Builds the node search window. Its location names are the exact strings
        /// OnDialogNodesearchStarted tests for, and "Text" is the only location enabled by default.
        /// </summary>
        private void SetupSearchWindow()
        {
            MSearchWindow searchWindow  = new MSearchWindow();
            m_SearchWindow              = searchWindow;
            m_SearchWindow.Text         = "Find Dialog Nodes";
            m_SearchWindow.AddSearchLocation("Logical Name");
            m_SearchWindow.AddSearchLocation("UUID");
            m_SearchWindow.AddSearchLocation("ID");
            m_SearchWindow.AddSearchLocation("Text");
            m_SearchWindow.AddSearchLocation("Flags");
            m_SearchWindow.AddSearchLocation("Tags");
            m_SearchWindow.EnableLocation("Text");

            // Column headers for the result rows.
            string[] resultFormat = { "Logical Name", "UUID", "Found in" };
            m_SearchWindow.SetResultFormat(resultFormat);

            m_SearchWindow.AddSearchOption("Match Case");
            m_SearchWindow.SearchRequested += new System.EventHandler(this.OnDialogNodesearchStarted);
            m_SearchWindow.ResultDoubleClicked += new System.EventHandler(this.OnDialogNodesearchDoubleClicked);

            m_SearchWindow.Init();
        }

        /// <summary>
        /// Creates the find-in-files window on first use; a double-clicked result opens the file
        /// and jumps to the node through OnResultDoubleClicked.
        /// </summary>
        private void SetupFindInFilesWindow()
        {
            MFindInFilesForm findInFilesForm    = new MFindInFilesForm();
            m_FindInFilesForm                   = findInFilesForm;
            m_FindInFilesForm.PluginInterface   = m_Interface;
            m_FindInFilesForm.ResultDoubleClicked += new System.EventHandler(this.OnResultDoubleClicked);
        }

        /// <summary>
        /// Creates the validation window on first use; it shares OnResultDoubleClicked with
        /// find-in-files.
        /// </summary>
        private void SetupValidateDialogsWindow()
        {
            MValidateDialogsForm validateDialogsForm    = new MValidateDialogsForm();
            m_ValidateDialogsForm                       = validateDialogsForm;
            m_ValidateDialogsForm.PluginInterface       = m_Interface;
            m_ValidateDialogsForm.ResultDoubleClicked   += new System.EventHandler(this.OnResultDoubleClicked);
        }

        //this constructs a new dialog
        private void StartNewDialog()
        {
            // Clears everything tied to the current dialog. The dialog is destroyed directly and
            // the field is nulled first, so the ActiveDialog = null below has nothing left to
            // destroy.
            IDialog diag = m_ActiveDialog;
            if (diag != null)
            {
                IDialogPluginInterface diagInterface = m_Interface;
                if (diagInterface != null)
                {
                    diagInterface.DestroyDialogInstance(diag);
                    m_ActiveDialog = null;
                }
            }

            // Disable node graph updating
            m_DialogNodeGraph.LockLayout();


            // With layout locked, the save item is disabled, the selection is cleared and every
            // node is detached from the graph before the graph is emptied.
            saveToolStripMenuItem1.Enabled = false;
            ActiveDialog = null;
            m_NodeProperties.SelectedObject = null;

            // The loop runs over a copy of the graph's node list.
            List<NodeGraph.Node> nodeList = new List<NodeGraph.Node>();
            nodeList.AddRange(m_DialogNodeGraph.Nodes);
            foreach (MDialogNode node in nodeList)
            {
                node.ParentGraph = null;
            }

            // Any node filter active in the graph is dropped along with the nodes.
            m_DialogNodeGraph.ClearNodes();
            m_DialogNodeGraph.EscapeSelectionFiltering();

            m_DialogNodeGraph.Refresh();
            // The undo history is cleared and the autosave file is removed, so leftovers of the
            // old dialog do not carry over.
            DiscardDialogChanges();
            ResetAutoSave();

            m_DialogNodeGraph.UnlockLayout();
        }

        /// <summary>
        /// Settles unsaved changes before the current dialog is replaced. It returns true when the
        /// caller may proceed. With no changes it returns true; for No it returns allowNo; for Yes
        /// it returns true only if the save succeeds; Cancel and failed saves return false. A
        /// read-only interface always proceeds.
        /// </summary>
        private bool ConfirmNewDialog(bool allowNo)
        {
            // No confirmations for opening an windows in readonly mode, 
            // since no changes are to be expected
            if (m_Interface.IsReadOnly())  { return true; }

            // Unsaved means queued commands or a dialog whose Changed flag is set.
            if (!m_CommandQueue.HasChanges() && (ActiveDialog == null || !ActiveDialog.Changed))
            {
                if(ActiveDialog != null && !String.IsNullOrEmpty(ActiveDialog.FilePath))
                { 
                    // Important: Revert in case an automated save has locked the versioned file
                    m_Interface.RevertUnchangedFile(ActiveDialog.FilePath);
                }
                return true;

            }

            // Yes saves, No discards and Cancel aborts.
            DialogResult res = MessageBox.Show("You have unsaved changes! Do you want to save first?", "Unsaved changes!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (res == DialogResult.No)
            {
                if(ActiveDialog != null && !String.IsNullOrEmpty(ActiveDialog.FilePath))
                { 
                    // Important: Revert in case an automated save has locked the versioned file
                    m_Interface.RevertUnchangedFile(ActiveDialog.FilePath);
                }
                // Play passes false, so discarding does not let playback start from unsaved state.
                return allowNo;
            }
            else if (res == DialogResult.Yes)
            {
                // A null path from GetDialogSavePath skips the save, and the method falls through
                // to false.
                string path = GetDialogSavePath(ActiveDialog);
                if (path != null && ActiveDialog.SaveToFile(path, false))
                {
                    UpdateTitle(ActiveDialog);
                    return true;
                }

                // After a failed or cancelled save the file is reverted, then the caller is told
                // to stop.
                m_Interface.RevertUnchangedFile(path);
            }

            return false;
        }

        private bool ConfirmNewDialog()
        {
            return ConfirmNewDialog(true);
        }

        /// <summary>
        /// Restarts the autosave interval and deletes the last autosave file, so the next autosave
        /// comes a full interval after a new, opened or saved dialog. If the delete throws, a
        /// message is shown and the timer stays stopped, and m_AutoSaveFile keeps the path, so the
        /// next reset tries again.
        /// </summary>
        private void ResetAutoSave()
        {
            m_AutoSaveTimer.Stop();
            if (!String.IsNullOrEmpty(m_AutoSaveFile))
            {
                try                
                {
                    File.Delete((Path)m_AutoSaveFile);
                    m_AutoSaveFile = "";
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("Could not start autosave service for Dialog editor: {0}", 
                        e.Message) , "Error");
                    return;
                }
            }

            // Reached only when there was no file to delete or the delete succeeded.
            m_AutoSaveTimer.Start();
        }


        /// <summary>
        /// Prepares the autosave folder under the default dialog directory and configures the
        /// timer. A newly created folder is made hidden. On a first instance, leftover files from
        /// an earlier run are moved to the Recovered folder and listed to the user. Any exception
        /// is reported, and the timer is then left unconfigured.
        /// </summary>
        private void SetupAutoSave()
        {
            try
            {
                string autosavepath = GetAutoSavePath();
                if (!Directory.Exists((Path)autosavepath))
                {
                    DirectoryInfo info = Directory.CreateDirectory((Path)autosavepath);
                    info.FileAttributes = BelraLor.Win32.Win32Structs.Win32FileAttributes.Hidden | BelraLor.Win32.Win32Structs.Win32FileAttributes.Directory;
                }
                else if (m_FirstInstance)
                {
                    // On first instance, check for backuped files, because something ended unexpected
                    string[] unsavedfiles = Directory.GetFiles((Path)autosavepath);
                    // Each file is copied and deleted on its own; a failure is noted in the
                    // message and the loop moves on to the next file.
                    if (unsavedfiles.Length > 0)
                    {
                        Directory.CreateDirectory((Path)GetRecoverPath(""));
                        StringBuilder str = new StringBuilder();
                        str.AppendLine("Following file(s) could be recovered from an unexpected shutdown: ");
                        str.AppendLine();
                        foreach (string file in unsavedfiles)
                        {
                            try
                            {
                                // If a recovered file of that name already exists, a time stamp in
                                // "yyyyMMddhhmmss" form is added before the extension, so "a.lsj"
                                // becomes "a" plus 14 digits plus ".lsj".
                                string npath = GetRecoverPath(file);
                                if (File.Exists((Path)npath))
                                {
                                    DateTime now = DateTime.Now;
                                    npath = Path.Combine(Path.GetDirectoryName(npath),
                                        Path.GetFileNameWithoutExtension(npath) + now.ToString("yyyyMMddhhmmss") + Path.GetExtension(npath));
                                }
                                File.WriteAllBytes((Path)npath, System.IO.File.ReadAllBytes(file));
                                File.Delete((Path)file);
                                str.AppendLine(Path.GetFileName(file));
                            }
                            catch(Exception)
                            {
                                str.Append(Path.GetFileName(file));
                                str.AppendLine(" (Error while copying: Check (hidden) Autosave folder)");
                            }
                        }

                        str.AppendLine();
                        str.AppendLine("and can be found under:");
                        str.AppendLine(GetRecoverPath(""));
                        new MSelectableMessageBox(str.ToString(), "Recover files").ShowDialog();
                    }
                }
                // The timer fires every five minutes and keeps repeating. SynchronizingObject
                // raises Elapsed on this form's UI thread, so OnAutoSave can use controls and the
                // dialog directly.
                m_AutoSaveTimer.AutoReset = true;
                m_AutoSaveTimer.Interval = 5 * 60 * 1000; // 5 minutes
                m_AutoSaveTimer.SynchronizingObject = this;
                m_AutoSaveTimer.Elapsed += this.OnAutoSave;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Could not setup autosave service for Dialog editor: {0}", 
                    e.Message), "Error");
            }
        }

        /// <summary>
        /// The autosave folder is the "Autosave" subfolder of the default dialog directory.
        /// </summary>
        private string GetAutoSavePath()
        {
            // Get the default folder
            return Path.Combine(m_Interface.GetDefaultDialogDirectory(), "Autosave");
        }

        /// <summary>
        /// Gives the path inside the "Recovered" subfolder for a file's name; SetupAutoSave calls
        /// it with an empty name for the folder itself.
        /// </summary>
        private string GetRecoverPath(string file)
        {
            // Get the default folder
            return Path.Combine(m_Interface.GetDefaultDialogDirectory(), "Recovered", Path.GetFileName(file));
        }

        /// <summary>
        /// Colours the category label, speakers label and automated box with m_DiffColor where the
        /// active dialog differs from the diff dialog, and clears all three when either dialog is
        /// missing. Speakers differ when the slot counts differ or when SequenceEqual finds any
        /// slot that is not equal.
        /// </summary>
        private void ShowGeneralDialogDiff(IDialog diag)
        {
            if (diag != null && ActiveDialog != null)
            {
                if (!m_DiffDialog.Category.Equals(ActiveDialog.Category))
                {
                    m_DialogCategoryLabel.BackColor = m_DiffColor;
                }
                else
                {
                    m_DialogCategoryLabel.BackColor = System.Drawing.Color.Transparent;
                }

                if (m_DiffDialog.SpeakerList.Count != ActiveDialog.SpeakerList.Count)
                {
                    m_SpeakersLabel.BackColor = m_DiffColor;
                }
                else if(!ActiveDialog.SpeakerList.SequenceEqual(m_DiffDialog.SpeakerList))
                {
                    m_SpeakersLabel.BackColor = m_DiffColor;
                }
                else
                {
                    m_SpeakersLabel.BackColor = System.Drawing.Color.Transparent;
                }

                
                if (m_DiffDialog.Automated != ActiveDialog.Automated)
                {
                    m_AutomatedDialogBox.BackColor = m_DiffColor;
                }
                else
                {
                    m_AutomatedDialogBox.BackColor = System.Drawing.Color.Transparent;
                }

            }else
            {
                m_DialogCategoryLabel.BackColor = System.Drawing.Color.Transparent;
                m_SpeakersLabel.BackColor = System.Drawing.Color.Transparent;
                m_AutomatedDialogBox.BackColor = System.Drawing.Color.Transparent;
            }
        }

        /// <summary>
        /// Applies the "Show Moved Nodes" check to a graph, but only when its renderer is a diff
        /// renderer; any other renderer is left unchanged.
        /// </summary>
        private void ShowMovedNodes(MDialogNodeGraph nodeGraph)
        {
            MDialogDiffRenderer renderer = nodeGraph.GetCustomNodeGraphRenderer() as MDialogDiffRenderer;

            if(renderer != null)
            {
                renderer.ShowMovedNodes = movedNodesToolStripMenuItem.Checked;
                nodeGraph.Refresh();
            }
        }

        /// <summary>
        /// Replaces the current dialog with a new empty one once unsaved changes are settled,
        /// unless this window is read-only.
        /// </summary>
        private void emptyDialogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ConfirmNewDialog() && !m_ReadOnlyWindow)
            {
                StartNewDialog();
                IDialogPluginInterface pluginInterface = m_Interface;
                if (pluginInterface != null)
                {
                    ActiveDialog = pluginInterface.CreateDialogInstance();
                }
            }
        }

        /// <summary>
        /// Saves the active dialog as a template. The parameter window starts in the save dialog's
        /// folder. With no template factory, the window still opens but nothing is saved.
        /// </summary>
        private void saveAsTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_DialogNodeGraph.Focus();
            MCreateTemplateFromDialog paramDialog = new MCreateTemplateFromDialog();
            Path initialDir = (m_SaveFileDialog.InitialDirectory);
            paramDialog.InitForDialog(m_ActiveDialog, initialDir.StringPath);
            SetChildWindowLocation(paramDialog);
            if (paramDialog.ShowDialog() == DialogResult.OK && m_TemplateFactory != null)
            {
                Dictionary<string, List<MTemplateParamInfo>> paramReplacements = new Dictionary<string, List<MTemplateParamInfo>>();
                paramDialog.GetTemplateParams(paramReplacements);
                m_TemplateFactory.SaveDialogAsTemplate(ActiveDialog, paramDialog.TemplateFilePath, paramDialog.TemplateName, paramDialog.ExportText, paramReplacements);
            }
        }

        /// <summary>
        /// Adds a node type to the node menus. Every type goes into Add Node; only types with both
        /// inputs and outputs go into Insert Node, because insertion wires them in between two
        /// existing nodes. Tag carries the info the click handlers read back.
        /// </summary>
        protected void RegisterNodeConstructor(IDialogNodeConstructionInfo info)
        {
            // Register in node creation menu
            ToolStripMenuItem creatorItem = new ToolStripMenuItem();
            creatorItem.Tag = info;
            creatorItem.Name = info.GetName();
            creatorItem.Text = info.ToString();
            creatorItem.Click += this.addNodeToolStripMenuItem_Click;
            addNodeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { creatorItem });

            // Register in insert node menu
            if (info.HasOutputs() && info.HasInputs())
            {
                ToolStripMenuItem insertItem = new ToolStripMenuItem();
                insertItem.Tag = info;
                insertItem.Name = info.GetName();
                insertItem.Text = info.ToString();
                insertItem.Click += this.insertNodeToolStripMenuItem_Click;
                insertNodeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { insertItem });
            }

            // The new entries are enabled or disabled to match the current selection.
            RefreshNodeMenu();
        }

        /// <summary>
        /// Enables "Save..." only for an editable dialog that has queued commands or its Changed
        /// flag set, and keeps the title's leading "*" in step. Adding and removing the star by
        /// checking the prefix means repeated calls never stack stars.
        /// </summary>
        protected void OnCommandQueueChanged(object sender, EventArgs e)
        {
            if ((m_CommandQueue.HasChanges() || (ActiveDialog != null && ActiveDialog.Changed)) && ActiveDialog != null && !ActiveDialog.ReadOnly)
            {
                saveToolStripMenuItem1.Enabled = true;
            }
            else
            {
                saveToolStripMenuItem1.Enabled = false;
            }

            if (saveToolStripMenuItem1.Enabled)
            {
                if (!Text.StartsWith("*"))
                {
                    Text = "*" + Text;
                }
            }
            else
            {
                if (Text.StartsWith("*"))
                {
                    Text = Text.Substring(1);
                }
            }
        }

        /// <summary>
        /// Turns dialog-level property changes into undo commands. Events from any dialog other
        /// than the active one are ignored.
        /// </summary>
        protected void OnDialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            if (sender == ActiveDialog)
            {
                object oldvalue;
                object newvalue;
                string property = e.PropertyName;
                oldvalue = e.OldValue;
                newvalue = e.NewValue;

                // Always add when ounly one of them is null
                if (oldvalue == null && newvalue != null || oldvalue != null && !oldvalue.Equals(newvalue) || oldvalue != null && newvalue == null)
                {
                    // A command is queued when exactly one value is null or the two differ by
                    // Equals; null to null, or "A" to "A", queues nothing, while null to "B" is
                    // queued.
                    MDialogPropertyCommand command = new MDialogPropertyCommand(ActiveDialog, property, oldvalue, newvalue);
                    m_CommandQueue.AddToQueue(command);
                }

                // Force a property update for dirty indication
                SetDialogProperties(ActiveDialog);
                Refresh();
            }
        }

        /// <summary>
        /// Copies speakers, category and automated flag into the dialog controls and updates the
        /// title; category and automated are read from ActiveDialog.
        /// </summary>
        protected void SetDialogProperties(IDialog diag)
        {
            // Properties
            SetSpeakers(diag);
            m_DialogCategoryBox.SelectedItem = ActiveDialog.Category;
            m_AutomatedDialogBox.Checked = ActiveDialog.Automated;

            UpdateTitle(diag);
        }

        /// <summary>
        /// Writes the selected category into the dialog. With nothing selected, SelectedItem is
        /// null and the category becomes null.
        /// </summary>
        private void OnDialogCategoryBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                ActiveDialog.Category = (string)m_DialogCategoryBox.SelectedItem;
            }
        }

        /// <summary>
        /// Saves the active dialog. If it has flag combinations that are invalid and not ignored,
        /// the validation form opens without blocking and the save continues from its Closed
        /// handler. Otherwise the handler is called at once with a null sender, which it treats as
        /// "proceed".
        /// </summary>
        private void saveToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                m_DialogNodeGraph.Focus();

                if (!ShowIgnoreInvalidFlagCombinationsForm(OnIgnoreInvalidFlagCombinationsFormClosed))
                {
                    OnIgnoreInvalidFlagCombinationsFormClosed(null, null);
                }
            }
        }

        /// <summary>
        /// Returns true only when the form was shown, which takes at least one combination not
        /// marked Ignore. The form receives the whole list, ignored entries included.
        /// </summary>
        private bool ShowIgnoreInvalidFlagCombinationsForm(EventHandler onClosed)
        {
            List<MInvalidFlagCombination> invalidFlagCombinationList = ActiveDialog.GetInvalidFlagCombinations();

            if (invalidFlagCombinationList.Count > 0)
            {
                foreach (MInvalidFlagCombination combination in invalidFlagCombinationList)
                {
                    if (!combination.Ignore)
                    {
                        MIgnoreInvalidFlagCombinationsForm form = new MIgnoreInvalidFlagCombinationsForm(ActiveDialog, invalidFlagCombinationList);
                        SetChildWindowLocation(form);
                        form.NodeDoubleClicked += OnIgnoreInvalidFlagCombinationsFormNodeDoubleClicked;
                        form.Closed += onClosed;
                        form.Show();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Save As runs through the same validation gate as Save, then goes on in
        /// OnSaveAsIgnoreInvalidFlagCombinationsFormClosed.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                m_DialogNodeGraph.Focus();

                if (!ShowIgnoreInvalidFlagCombinationsForm(OnSaveAsIgnoreInvalidFlagCombinationsFormClosed))
                {
                    OnSaveAsIgnoreInvalidFlagCombinationsFormClosed(null, null);
                }
            }
        }

        /// <summary>
        /// Opens a dialog file for editing after settling unsaved changes, then remembers the
        /// chosen folder for the next open.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_Interface != null && !m_ReadOnlyWindow && ConfirmNewDialog())
            {
                if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    OpenFile(m_OpenFileDialog.FileName);

                    Path curdir = (Path)Path.GetDirectoryName(m_OpenFileDialog.FileName);
                    m_OpenFileDialog.InitialDirectory = curdir;
                }
            }
        }

        /// <summary>
        /// Clears the undo history and restarts autosave; it runs after a successful save too, so
        /// undo history does not survive a save.
        /// </summary>
        private void DiscardDialogChanges()
        {
            m_CommandQueue.ClearQueue();
            ResetAutoSave();
        }

        /// <summary>
        /// Loads a .lsj or .lsx file read-only and merges its nodes into the current dialog through
        /// ImportDialog.
        /// </summary>
        private void dialogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Title = "Open dialog";
            fileDlg.Filter = "Dialog files (*.lsj)|*.lsj|Lsx Files (*.lsx)|*.lsx";
            fileDlg.RestoreDirectory = true;

            Path initialDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace("/", "\\");
            fileDlg.InitialDirectory = initialDir;
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                IDialog importDiag = m_Interface.CreateDialogInstanceFrom(fileDlg.FileName, true);
                if (importDiag != null)
                {
                    ImportDialog(importDiag);
                }
                else
                {
                    MessageBox.Show("Failed to load dialog " + (string)fileDlg.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Merges another dialog's nodes into the active one, or makes the other dialog active when
        /// there is none. In both cases the imported UUIDs are queued as one add command.
        /// </summary>
        private void ImportDialog(IDialog diag)
        {
            List<MDialogNode> nodes = new List<MDialogNode>();
            Dictionary<string, string> localizationUUIDMap = new Dictionary<string, string>();
            if (ActiveDialog != null)
            {
                // The path is cleared and the UUIDs regenerated, so the imported nodes cannot
                // collide with existing ones.
                diag.FilePath = "";
                diag.RegenerateUUIDs(ref localizationUUIDMap);
                // Speaker slots are padded first, so imported nodes that refer to higher slot
                // indexes find a slot.
                ReserveSpeakers(diag);
                diag.GetNodes(nodes);

                foreach (MDialogNode node in nodes)
                {
                    // Each imported node now belongs to the active dialog.
                    node.Properties.ParentDialog = ActiveDialog;
                    // A Jump to a node of the import finds it only after PostSerializing.
                    if (!node.FullyConstructed)
                        ActiveDialog.AddNode(node);
                }

                // Adding to the graph raises NodeAdded, and OnDialogGraphNodeAdded adds the fully
                // constructed nodes to the active dialog.
                m_DialogNodeGraph.AddNodesFromDialog(diag);
                // PostSerializing runs after the nodes are in place, using the regenerated
                // localization map.
                diag.PostSerializing(localizationUUIDMap);
                // The nodes are then removed from the source dialog, which leaves it without them.
                foreach (MDialogNode node in nodes)
                {
                    diag.RemoveNode(node);
                }
            }
            else
            {
                // Without an active dialog, the import becomes the active dialog with fresh UUIDs.
                diag.RegenerateUUIDs(ref localizationUUIDMap);
                ActiveDialog = diag;
                diag.PostSerializing(localizationUUIDMap);
                diag.GetNodes(nodes);
            }

            List<string> uuids = new List<string>();
            foreach (MDialogNode node in nodes)
            {
                uuids.Add(node.Properties.UUID);
            }

            m_CommandQueue.AddToQueue(new MAddNodesCommand(ActiveDialog, uuids, false));
        }

        /// <summary>
        /// Adds placeholder speaker slots so the active dialog has at least as many slots as diag,
        /// warns the user when it does, and refreshes the speaker box either way. Importing 4 slots
        /// into a dialog with 2 adds PLACEHOLDER_1 and PLACEHOLDER_2, each holding one speaker with
        /// an empty ID.
        /// </summary>
        private void ReserveSpeakers(IDialog diag)
        {
            if (diag.SpeakerList.Count > ActiveDialog.SpeakerList.Count)
            {
                MessageBox.Show("Import has more speakers than the current dialog. Placeholder speakers have been added. Replace those or delete them and modify the imported nodes.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                int amountToAdd = diag.SpeakerList.Count - ActiveDialog.SpeakerList.Count;
                var speakers = ActiveDialog.SpeakerList;

                int counter = 1;
                for (; counter <= amountToAdd; counter++)
                {
                    var speakerM = new MSpeakerList();
                    speakerM.m_SpeakerSlotIndex = ActiveDialog.SpeakerList.Count + (counter - 1);
                    speakerM.m_Speakers = new List<MSpeaker>();
                    var speakerMq = new MSpeaker();
                    speakerMq.m_ID = "";
                    speakerMq.m_DisplayName = "PLACEHOLDER_" + counter;
                    speakerM.m_Speakers.Add(speakerMq);

                    speakers.Add(speakerM);
                }

                // The padded list is written back through the property setter.
                ActiveDialog.SpeakerList = speakers;
            }

            SetSpeakers(ActiveDialog);            
        }

        /// <summary>
        /// Imports a .tmpl template's nodes into the current dialog; parameters are filled in a
        /// modal window first, and each failure is reported.
        /// </summary>
        private void templateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Title = "Open template";
            fileDlg.Filter = "Template files (*.tmpl)|*.tmpl";
            fileDlg.RestoreDirectory = true;

            Path initialDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace("/", "\\");
            fileDlg.InitialDirectory = initialDir;
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                MCreateDialogFromTemplate paramWindow = new MCreateDialogFromTemplate();
                if (paramWindow.InitFromTemplate(m_Interface, m_TemplateFactory, fileDlg.FileName, true))
                {
                    SetChildWindowLocation(paramWindow);
                    if (paramWindow.ShowDialog() == DialogResult.OK)
                    {
                        IDialog importDiag = paramWindow.Dialog;
                        if (importDiag != null)
                        {
                            ImportDialog(importDiag);
                        }
                        else
                        {
                            MessageBox.Show("Failed to load template " + (string)fileDlg.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Failed to load template " + (string)fileDlg.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The speaker box is for display only; any selection is cleared at once. Setting -1 raises
        /// this event again, and since the index does not change the second time, the loop ends
        /// there.
        /// </summary>
        private void m_SpeakerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_SpeakerList.SelectedIndex = -1;
        }

        /// <summary>
        /// Opens the speaker editor modally. On OK it installs the edited speaker list through
        /// ReplaceSpeakerList, with the map of which old slots were replaced by which new ones.
        /// </summary>
        private void m_EditSpeakers_Click(object sender, EventArgs e)
        {
            using (MSpeakerEditor speakerWindow = new MSpeakerEditor())
            {
                if (speakerWindow.InitForDialog(ActiveDialog, this))
                {
                    SetChildWindowLocation(speakerWindow);
                    if (speakerWindow.ShowDialog() == DialogResult.OK)
                    {
                        Dictionary<MSpeakerList, MSpeakerList> replacedByMap = speakerWindow.GetReplacedByMap();

                        m_SpeakerList.Items.Clear();

                        List<MSpeakerList> speakerDescriptions = new List<MSpeakerList>();
                        speakerWindow.GetSpeakers(speakerDescriptions);

                        ActiveDialog.ReplaceSpeakerList(speakerDescriptions, replacedByMap);

                        SetSpeakers(ActiveDialog);

                        // Reassign the selected object
                        object selectedObject = m_NodeProperties.SelectedObject;
                        // The grid's selection is set to null and back, so it rebuilds its rows
                        // for the new speaker choices.
                        m_NodeProperties.SelectedObject = null;
                        m_NodeProperties.SelectedObject = selectedObject;

                        // Hack to let selectedObject be regenerated
                        if(selectedObject != null)
                        {
                            ((INodeProperties)selectedObject).ParentPropertyGrid = m_NodeProperties;
                        }

                        m_NodeProperties.Invalidate(true);
                        m_DialogNodeGraph.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Widens the speaker drop-down to the widest item's measured text, plus the scrollbar
        /// width when there are more items than MaxDropDownItems. It never narrows below the
        /// current width. Items measuring 150 and 210 pixels, more items than the maximum and a
        /// 17-pixel scrollbar give 227.
        /// </summary>
        private void m_SpeakerList_DropDown(object sender, EventArgs e)
        {
            int width = m_SpeakerList.DropDownWidth;
            Graphics g = m_SpeakerList.CreateGraphics();
            Font font = m_SpeakerList.Font;

            //checks if a scrollbar will be displayed.
            //If yes, then get its width to adjust the size of the drop down list.
            int vertScrollBarWidth =
                (m_SpeakerList.Items.Count > m_SpeakerList.MaxDropDownItems)
                ? SystemInformation.VerticalScrollBarWidth : 0;

            int newWidth;
            //Loop through list items and check size of each items.
            //set the width of the drop down list to the width of the largest item.
            foreach (MSpeakerList s in m_SpeakerList.Items)
            {
                newWidth = (int)g.MeasureString(s.ToString(), font).Width
                   + vertScrollBarWidth;
                if (width < newWidth)
                {
                    width = newWidth;
                }
            }
            m_SpeakerList.DropDownWidth = width;

        }

        /// <summary>
        /// Re-lays out every node and queues one position command holding the old positions of the
        /// nodes that moved.
        /// </summary>
        private void relayoutNodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                Dictionary<string, PointF> locationMap = new Dictionary<string, PointF>();
                foreach (MDialogNode cNode in m_DialogNodeGraph.Nodes)
                {
                    PointF pt = cNode.Location;
                    locationMap.Add(cNode.Properties.UUID, pt);
                }

                // Positions are compared before and after the relayout; unmoved nodes are dropped
                // from the map.
                m_DialogNodeGraph.RelayoutNodes();

                foreach (MDialogNode cNode in m_DialogNodeGraph.Nodes)
                {
                    PointF prevLocation;
                    if (locationMap.TryGetValue(cNode.Properties.UUID, out prevLocation))
                    {
                        PointF newLocation = cNode.Location;
                        if (prevLocation.Equals(newLocation))
                        {
                            locationMap.Remove(cNode.Properties.UUID);
                        }
                    }
                }

                m_CommandQueue.AddToQueue(new MNodePositionCommand(m_DialogNodeGraph, locationMap, ActiveDialog));
            }
        }

        /// <summary>
        /// KeyPreview makes the form see keys before its controls do. Ctrl+Z undoes and Ctrl+Y
        /// redoes, but only with Control as the sole modifier and no mouse button held, so they
        /// cannot fire in the middle of a drag.
        /// </summary>
        private void MMainDialogForm_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Modifiers == Keys.Control) && (Control.MouseButtons == 0))
            {
                if (e.KeyCode == Keys.Z)
                {
                    m_DialogNodeGraph.Focus();
                    // The graph's focus element is cleared before the queue changes the nodes it
                    // could point to.
                    m_DialogNodeGraph.FocusElement = null;
                    m_CommandQueue.Undo();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Y)
                {
                    m_DialogNodeGraph.FocusElement = null;
                    m_CommandQueue.Redo();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Closing first asks the script flags and dialog variable editors to close; their Closing
        /// handlers hide them instead. If one is still visible afterwards, closing is cancelled.
        /// Then unsaved changes are settled, the history is cleared, autosave stops and diff mode
        /// ends.
        /// </summary>
        private void MMainDialogForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_ScriptFlagsEditorWindow != null)
            {
                m_ScriptFlagsEditorWindow.Close();
                if (m_ScriptFlagsEditorWindow != null && m_ScriptFlagsEditorWindow.Visible)
                {
                    e.Cancel = true;
                    return;
                }
            }

            if (m_DialogVariableEditorWindow != null)
            {
                m_DialogVariableEditorWindow.Close();
                if (m_DialogVariableEditorWindow != null && m_DialogVariableEditorWindow.Visible)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Cancel, or a failed save, keeps the form open.
            if (!ConfirmNewDialog())
            {
                e.Cancel = true;
                return;
            }
            else
            {
                //Confirm that there are no changed saved 
                DiscardDialogChanges();
            }

            m_AutoSaveTimer.Stop();

            // Clearing the diff dialog also closes the diff form and destroys the comparison
            // dialog.
            DiffDialog = null;
        }

        /// <summary>
        /// Plays a copy of the active dialog. Changes must be saved or none may exist, because
        /// ConfirmNewDialog(false) refuses on No.
        /// </summary>
        private void m_PlayButton_Click(object sender, EventArgs e)
        {
            if (ConfirmNewDialog(false))
            {
                // Confirm that there are no changed saved 
                DiscardDialogChanges();

                // The player gets a clone in a fresh instance, so playing never touches the dialog
                // being edited.
                IDialog diag = m_Interface.CreateDialogInstance();
                diag.Clone(ActiveDialog);

                // The existing play window is reused and reinitialised; otherwise a new owned
                // window is created and tracked.
                if (m_ActivePlayWindow != null)
                {
                    m_ActivePlayWindow.InitForDialog(diag, m_Interface);
                    m_ActivePlayWindow.BringToFront();
                    m_ActivePlayWindow.Focus();
                }
                else
                {
                    MDialogPlayWindow window = new MDialogPlayWindow();
                    window.Closed += new System.EventHandler(this.OnPlayerClosed);
                    window.Owner = this;
                    window.InitForDialog(diag, m_Interface);
                    SetChildWindowLocation(window);
                    window.Show();

                    m_ActivePlayWindow = window;
                }
            }
        }

        /// <summary>
        /// The node menu is not shown while the graph has a node selection filter or while a drag
        /// is in progress.
        /// </summary>
        private void m_CommandMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_DialogNodeGraph.HasNodeSelectionFilter() || m_DialogNodeGraph.Dragging)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// When the grid takes focus, the node it shows gets OnLosefocus.
        /// </summary>
        private void OnDialogPropertiesGotFocus(object sender, EventArgs e)
        {
            if (m_NodeProperties.SelectedObject is INodeProperties)
            {
                INodeProperties props = (INodeProperties)m_NodeProperties.SelectedObject;
                MDialogNode node = props.ParentDialogNode;
                if (node != null)
                {
                    node.OnLosefocus();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Converts every dialog in a source folder into a destination folder. The same folder
        /// browser is shown twice, first for the source and then for the destination. Only one
        /// conversion may run at a time.
        /// </summary>
        private void convertDialogsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_ProgressControl == null)
            {
                // Get the source folder
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                folder.Description = "Select source folder";
                IDialogPluginInterface pluginInterface = m_Interface;
                if (pluginInterface != null)
                {
                    folder.SelectedPath = pluginInterface.GetDefaultDialogDirectory();
                }
                if (folder.ShowDialog(this) == DialogResult.OK)
                {
                    string sourcePath = folder.SelectedPath;

                    // Get the destination folder
                    folder.Description = "Select destination folder";
                    if (folder.ShowDialog(this) == DialogResult.OK)
                    {
                        string destPath = folder.SelectedPath;

                        if (m_Interface != null)
                        {
                            // The progress control exists before the conversion starts, because
                            // OnProgress uses it for every callback.
                            m_ProgressControl = new ProgressControl();
                            IDialogPluginInterface.ProgressCallback func = this.OnProgress;
                            m_Interface.ConvertDialogsInFolder(sourcePath, destPath, func);
                            SetChildWindowLocation(m_ProgressControl);
                            m_ProgressControl.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens Explorer with the active dialog's file selected; it does nothing for dialogs that
        /// have no file path.
        /// </summary>
        private void openFolderInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveDialog != null && !String.IsNullOrEmpty(ActiveDialog.FilePath))
            {
                var selectFileArg = "/select, \"" + ActiveDialog.FilePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", selectFileArg);
            }
        }

        /// <summary>
        /// Edits speaker groups in a modal window, then asks the interface to free the speaker
        /// groups it has allocated.
        /// </summary>
        private void editCharacterGroupsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (MSpeakerGroupEditor groupWindow = new MSpeakerGroupEditor())
            {
                groupWindow.Interface = m_Interface;
                SetChildWindowLocation(groupWindow);
                groupWindow.ShowDialog();
            }
            
            m_Interface.FreeAllocatedSpeakerGroups();
        }

        /// <summary>
        /// Shows or hides the pane whose TabText is "Node Properties" and keeps the menu check in
        /// step.
        /// </summary>
        private void nodePropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach(IDockContent content in m_DockPanel.Contents)
            {
                MBaseDockPanel cContent = content as MBaseDockPanel;
                if(cContent != null && cContent.TabText == "Node Properties")
                {
                    if (cContent.Visible)
                    {
                        cContent.Hide();
                        nodePropertiesToolStripMenuItem.Checked = false;
                    }
                    else
                    {
                        cContent.Show();
                        nodePropertiesToolStripMenuItem.Checked = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Inserts a template's nodes between the selected node and its children. With no
        /// selection, or a selected node that has no outputs, it falls back to a plain template
        /// import. The parameter window is shown only when the template has parameters.
        /// </summary>
        private void insertTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_NodeProperties.SelectedObject != null)
            {
                MDialogNode selectedNode = (m_NodeProperties.SelectedObject as INodeProperties).ParentDialogNode;
                if (selectedNode.HasOutputs())
                {
                    OpenFileDialog fileDlg = new OpenFileDialog();
                    fileDlg.Title = "Open template";
                    fileDlg.Filter = "Template files (*.tmpl)|*.tmpl";
                    fileDlg.RestoreDirectory = true;

                    Path initialDir = (Path)m_Interface.GetDefaultDialogDirectory().Replace('/', '\\');
                    fileDlg.InitialDirectory = initialDir;
                    if (fileDlg.ShowDialog() == DialogResult.OK)
                    {
                        MCreateDialogFromTemplate paramWindow = new MCreateDialogFromTemplate();
                        if (paramWindow.InitFromTemplate(m_Interface, m_TemplateFactory, fileDlg.FileName, true))
                        {
                            if (!paramWindow.HasTemplateParameters || paramWindow.ShowDialog() == DialogResult.OK)
                            {
                                IDialog importDiag = paramWindow.Dialog;
                                if (importDiag != null)
                                {
                                    Dictionary<string, string> localizationUUIDMap = new Dictionary<string, string>();
                                    importDiag.FilePath = "";
                                    // As in ImportDialog, the path is cleared, UUIDs are
                                    // regenerated and speaker slots are padded before the nodes
                                    // are reparented.
                                    importDiag.RegenerateUUIDs(ref localizationUUIDMap);
                                    ReserveSpeakers(importDiag);

                                    List<MDialogNode> nodes = new List<MDialogNode>();
                                    importDiag.GetNodes(nodes);

                                    foreach (MDialogNode node in nodes)
                                    {
                                        node.Properties.ParentDialog = ActiveDialog;
                                        if (!node.FullyConstructed)
                                            ActiveDialog.AddNode(node);
                                    }

                                    // InsertNodes adds the nodes to the graph and records the undo
                                    // command; PostSerializing runs only after that, so references
                                    // resolve against the nodes in their new place.
                                    InsertNodes(selectedNode, nodes);

                                    importDiag.PostSerializing(localizationUUIDMap);

                                    // The source dialog then gives up the nodes it no longer owns.
                                    foreach (MDialogNode node in nodes)
                                    {
                                        importDiag.RemoveNode(node);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Failed to load template " + (string)fileDlg.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Failed to load template " + (string)fileDlg.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                else
                {
                    templateToolStripMenuItem_Click(sender, e);
                }
            }
            else
            {
                templateToolStripMenuItem_Click(sender, e);
            }
        }

        /// <summary>
        /// Brings the node search window to the front next to this form. The window is not created
        /// here, so SetupSearchWindow must already have run.
        /// </summary>
        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_SearchWindow.WindowState == FormWindowState.Minimized)
            {
                m_SearchWindow.WindowState = FormWindowState.Normal;
            }
            SetChildWindowLocation(m_SearchWindow);
            m_SearchWindow.Show();
            m_SearchWindow.BringToFront();
            m_SearchWindow.MSearchWindow_Setfocus(null, null);
        }

        /// <summary>
        /// Find in files is not offered in a read-only window; the window is created on first use.
        /// </summary>
        private void findInFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnlyWindow)
            {
                if (m_FindInFilesForm == null)
                {
                    SetupFindInFilesWindow();
                }
                if (m_FindInFilesForm.WindowState == FormWindowState.Minimized)
                {
                    m_FindInFilesForm.WindowState = FormWindowState.Normal;
                }
                SetChildWindowLocation(m_FindInFilesForm);
                m_FindInFilesForm.Show();
                m_FindInFilesForm.BringToFront();
                m_FindInFilesForm.MFindInFilesForm_Setfocus(null, null);
            }
        }

        /// <summary>
        /// Shows the metrics export window modally.
        /// </summary>
        private void exportMetricsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MMetricsForm window = new MMetricsForm();
            window.PluginInterface = m_Interface;
            SetChildWindowLocation(window);
            window.ShowDialog();
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles a double-clicked find-in-files or validation result: entry 0 is a file path and
        /// entry 1 a node UUID. The file is opened when it differs from the active dialog's file by
        /// full path. The node is then looked up in whichever dialog is active.
        /// </summary>
        private void OnResultDoubleClicked(object sender, EventArgs e)
        {
            if (e != null)
            {
                string[] result = ((MSearchResultArgs)e).Result;
                if (result != null && ActiveDialog != null)
                {
                    string filepath = result[0];
                    // ConfirmNewDialog is evaluated first, so it runs even when the file is
                    // already open.
                    if (ConfirmNewDialog()
                        && (m_ActiveDialog == null || String.IsNullOrEmpty(m_ActiveDialog.FilePath) || !System.IO.Path.GetFullPath(filepath).Equals(System.IO.Path.GetFullPath(m_ActiveDialog.FilePath))))
                    {
                        OpenFile(filepath);
                    }

                    string uuid = result[1];
                    MDialogNode node = ActiveDialog.GetNodeByUUID(uuid);
                    if (node != null)
                    {
                        m_DialogNodeGraph.CenterOnNodeAndSelect(node);
                    }
                }
            }
        }

        /// <summary>
        /// Places a child window 30 pixels right of and below this form's top-left corner.
        /// </summary>
        private void SetChildWindowLocation(Form childWindow)
        {            
            childWindow.StartPosition = FormStartPosition.Manual;
            childWindow.Location = Point.Add(this.Location, new Size(30, 30));

        }

        /// <summary>
        /// The script flags editor is kept alive: its Closing handler hides it instead. A new one
        /// is created only when none exists or the old one was disposed.
        /// </summary>
        private void editScriptFlagsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_ScriptFlagsEditorWindow == null || m_ScriptFlagsEditorWindow.IsDisposed)
            {
                m_ScriptFlagsEditorWindow = new MScriptFlagsEditor();
                m_ScriptFlagsEditorWindow.Interface = m_Interface;
                m_ScriptFlagsEditorWindow.Closing += OnScriptFlagsEditorWindowClosing;
            }

            m_ScriptFlagsEditorWindow.Show();
            // TopMost keeps the editor above the main window.
            m_ScriptFlagsEditorWindow.TopMost = true;
            SetChildWindowLocation(m_ScriptFlagsEditorWindow);
        }

        /// <summary>
        /// Opens a file read-only, changing the shared open dialog's title for this one use and
        /// restoring the title afterwards.
        /// </summary>
        private void openReadOnlyToolstripMenuItemClick(object sender, EventArgs e)
        {
            if (m_Interface != null && ConfirmNewDialog() && !m_ReadOnlyWindow)
            {
                string title = m_OpenFileDialog.Title;
                m_OpenFileDialog.Title = "Open Dialog as Read-Only";
                if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    OpenFile(m_OpenFileDialog.FileName, true);

                    Path curdir = (Path)Path.GetDirectoryName(m_OpenFileDialog.FileName);
                    m_OpenFileDialog.InitialDirectory = curdir;
                }
                m_OpenFileDialog.Title = title;
            }
        }

        /// <summary>
        /// Same reuse pattern as the script flags editor, for the global dialog variable editor.
        /// </summary>
        private void OnEditDialogVariablesClick(object sender, EventArgs e)
        {
            if (m_DialogVariableEditorWindow == null || m_DialogVariableEditorWindow.IsDisposed)
            {
                m_DialogVariableEditorWindow = new MDialogVariableEditor();
                m_DialogVariableEditorWindow.Interface = m_Interface;
                m_DialogVariableEditorWindow.Closing += OnDialogVariableEditorWindowClosing;
            }

            m_DialogVariableEditorWindow.Show();
            m_DialogVariableEditorWindow.TopMost = true;
            SetChildWindowLocation(m_DialogVariableEditorWindow);
        }

        /// <summary>
        /// Shows the variables of the active dialog in a modal editor built for that dialog;
        /// nothing happens without a dialog.
        /// </summary>
        private void OnCurrentDialogVariablesClick(object sender, EventArgs e)
        {
            IDialog currentDialog = m_ActiveDialog;
            if (currentDialog != null)
            {
                MDialogVariableEditor currentDialogVariablesWindow = new MDialogVariableEditor(currentDialog);
                currentDialogVariablesWindow.Interface = m_Interface;
                SetChildWindowLocation(currentDialogVariablesWindow);
                currentDialogVariablesWindow.ShowDialog();
            }
        }

        private void OnShowGridClick(object sender, EventArgs e)
        {
            ToggleGrid();
        }

        /// <summary>
        /// CheckOnClick flips the check before Click fires, so Checked already holds the new grid
        /// state. The cast expects the current renderer to be an MDialogNodeRenderer.
        /// </summary>
        private void ToggleGrid()
        {
            ((MDialogNodeRenderer)m_DialogNodeGraph.GetCustomNodeGraphRenderer()).SetDrawGrid(showGridToolStripMenuItem.Checked);
            m_DialogNodeGraph.Refresh();
        }

        /// <summary>
        /// Closing is cancelled and the window hidden, so its state survives.
        /// MMainDialogForm_FormClosing depends on this to tell whether the editor let go.
        /// </summary>
        private void OnScriptFlagsEditorWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            MScriptFlagsEditor window = m_ScriptFlagsEditorWindow;
            if (window != null)
            {
                window.Hide();
            }
        }

        private void OnDialogVariableEditorWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            MDialogVariableEditor window = m_DialogVariableEditorWindow;
            if (window != null)
            {
                window.Hide();
            }
        }

        /// <summary>
        /// Copies the value text the grid displays for the selected property; an empty display
        /// string leaves the clipboard untouched.
        /// </summary>
        private void OnCopyDisplayString(object sender, EventArgs e)
        {
            PropertyEnumerator selected = m_NodeProperties.SelectedPropertyEnumerator;
            if (selected != null && selected.Property != null && selected.Property.Value != null)
            {
                string displayString = selected.Property.Value.DisplayString;
                if (!string.IsNullOrEmpty(displayString))
                {
                    System.Windows.Forms.Clipboard.SetText(displayString);
                }
            }
        }

        /// <summary>
        /// Writes a hidden temporary copy of an unsaved, editable dialog into the autosave folder,
        /// then deletes the previous copy. It runs on the UI thread because of SynchronizingObject.
        /// </summary>
        private void OnAutoSave(object sender, System.Timers.ElapsedEventArgs e)
        {
            IDialogPluginInterface pluginInterface = m_Interface;
            if (pluginInterface != null && !pluginInterface.IsReadOnly())
            {
                if (m_CommandQueue.HasChanges() || ActiveDialog != null && ActiveDialog.Changed)
                {
                    string filename = null;
                    // The name is the dialog's file name, or "Unsaved", plus "-AutoSave-", a
                    // random 8-character part and the first supported extension (".txt" if there
                    // is none). intro.lsj gives Autosave\intro-AutoSave-ab12cd34.lsj when ".lsj"
                    // is listed first.
                    if (ActiveDialog != null && !string.IsNullOrEmpty(ActiveDialog.FilePath))
                    {
                        filename = Path.Combine(GetAutoSavePath(), Path.GetFileNameWithoutExtension(m_ActiveDialog.FilePath));
                    }
                    if (string.IsNullOrEmpty(filename))
                    {
                        filename = Path.Combine(GetAutoSavePath(), "Unsaved");
                    }
                    List<string> extensions = m_Interface.GetSupportedDialogFileExtensions();
                    string extension;
                    if (extensions != null && extensions.Count > 0)
                    {
                        extension = extensions[0];
                    }
                    else
                    {
                        extension = ".txt";
                    }
                    filename += "-AutoSave-" + Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + extension;
                    if (ActiveDialog != null)
                    {
                        // FilePath and Changed are saved and put back after SaveTempToFile, so an
                        // autosave neither repoints the dialog nor marks it saved.
                        bool changed = ActiveDialog.Changed;
                        string filepath = ActiveDialog.FilePath;
                        if (ActiveDialog.SaveTempToFile(filename))
                        {
                            File.SetAttributes((Path)filename, System.IO.File.GetAttributes(filename) | System.IO.FileAttributes.Hidden);

                            ActiveDialog.FilePath = filepath;
                            ActiveDialog.Changed = changed;

                            // If the previous copy cannot be deleted, a message is shown and the
                            // timer stops; the new file is still recorded.
                            if (!string.IsNullOrEmpty(m_AutoSaveFile))
                            {
                                try
                                {
                                    File.Delete((Path)m_AutoSaveFile);
                                }
                                catch (Exception x)
                                {
                                    MessageBox.Show(string.Format("Auto save service stopped. Could not delete previous auto saved file: {0}", x.Message), "Error");
                                    m_AutoSaveTimer.Stop();
                                }
                            }
                            m_AutoSaveFile = filename;
                        }
                    }
                }
            }
        }

        #region Dock Panel

        /// <summary>
        /// Shows or hides the "Dialog Properties" pane by its TabText and keeps the menu check in
        /// step.
        /// </summary>
        private void showDialogPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (IDockContent content in m_DockPanel.Contents)
            {
                MBaseDockPanel cContent = content as MBaseDockPanel;
                if (cContent != null && cContent.TabText == "Dialog Properties")
                {
                    if (cContent.Visible)
                    {
                        cContent.Hide();
                        showDialogPropertiesToolStripMenuItem.Checked = false;
                    }
                    else
                    {
                        cContent.Show();
                        showDialogPropertiesToolStripMenuItem.Checked = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Same toggle for the "Dialog Overview" pane.
        /// </summary>
        private void showDialogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (IDockContent content in m_DockPanel.Contents)
            {
                MBaseDockPanel cContent = content as MBaseDockPanel;
                if (cContent != null && cContent.TabText == "Dialog Overview")
                {
                    if (cContent.Visible)
                    {
                        cContent.Hide();
                        showDialogToolStripMenuItem.Checked = false;
                    }
                    else
                    {
                        cContent.Show();
                        showDialogToolStripMenuItem.Checked = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A pane closed by the user becomes Hidden, so the View check is cleared; the menu
        /// handlers set it again when the pane is shown.
        /// </summary>
        private void OnDialogPropertiesDockStateChanged(object sender, EventArgs e)
        {
            DockContent content = sender as DockContent;
            if (content.DockState == DockState.Hidden)
            {
                showDialogPropertiesToolStripMenuItem.Checked = false;
            }
        }

        private void OnNodePropertiesDockStateChanged(object sender, EventArgs e)
        {
            DockContent content = sender as DockContent;
            if (content.DockState == DockState.Hidden)
            {
                nodePropertiesToolStripMenuItem.Checked = false;
            }
        }

        private void OnDialogOverviewDockStateChanged(object sender, EventArgs e)
        {
            DockContent content = sender as DockContent;
            if (content.DockState == DockState.Hidden)
            {
                showDialogToolStripMenuItem.Checked = false;
            }
        }

        /// <summary>
        /// Creates the validation window on first use, then restores it if it is minimised, places
        /// it and brings it to the front.
        /// </summary>
        private void OnValidateDialogsClicked(object sender, EventArgs e)
        {
            if (m_ValidateDialogsForm == null)
            {
                SetupValidateDialogsWindow();
            }

            if(m_ValidateDialogsForm.WindowState == FormWindowState.Minimized)
            {
                m_ValidateDialogsForm.WindowState = FormWindowState.Normal;
            }

            SetChildWindowLocation(m_ValidateDialogsForm);
            m_ValidateDialogsForm.Show();
            m_ValidateDialogsForm.BringToFront();
            m_ValidateDialogsForm.MValidateDialogsForm_Setfocus(null, null);
        }

        /// <summary>
        /// Locks dialog editing when the dialog or the interface is read-only. "Save..." stays
        /// enabled only with unsaved changes, and "Open Containing Folder" only when the dialog has
        /// a path.
        /// </summary>
        private void SetDialogReadOnly()
        {
            bool readOnly = (ActiveDialog != null && ActiveDialog.ReadOnly) || (m_Interface != null && m_Interface.IsReadOnly());
                        
            m_DialogNodeGraph.AllowElementDragging  = !readOnly;
            m_EditSpeakers.Enabled                  = !readOnly;
            m_AutomatedDialogBox.Enabled            = !readOnly;
            m_DialogCategoryBox.Enabled             = !readOnly;

            saveToolStripMenuItem1.Enabled          = !readOnly && (m_CommandQueue.HasChanges() || (ActiveDialog != null && ActiveDialog.Changed));
            m_CommandMenu.Enabled                   = !readOnly;
            importToolStripMenuItem.Enabled         = !readOnly;

            if (ActiveDialog != null && !String.IsNullOrEmpty(ActiveDialog.FilePath))
            {
                openContainingFolderToolStripMenuItem.Enabled = true;
            }
            else
            { 
                openContainingFolderToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Applies the interface-wide read-only state to the new, import, tools, relayout and save
        /// menus.
        /// </summary>
        private void SetEditorReadOnly()
        {
            bool readOnly = m_Interface.IsReadOnly();

            emptyDialogToolStripMenuItem.Enabled    = !readOnly;
            importToolStripMenuItem.Enabled         = !readOnly;
            toolsToolStripMenuItem.Enabled          = !readOnly;
            relayoutNodesToolStripMenuItem.Enabled  = !readOnly;
            newToolStripMenuItem.Enabled            = !readOnly;
            toolsToolStripMenuItem.Enabled          = !readOnly;
            newToolStripMenuItem.Enabled            = !readOnly;
            saveToolStripMenuItem.Enabled           = !readOnly;
        }

        /// <summary>
        /// Compares two versions of the active dialog's file. The diff window is created once and
        /// reused. When both versions load, this form shows the first version against the second,
        /// and a new read-only form shows the second against the first. The two forms then split
        /// the screen.
        /// </summary>
        private void diffDialogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_DiffWindow == null)
            {
                m_DiffWindow = new MDiffDialog(m_Interface, m_ActiveDialog.FilePath);
                m_DiffWindow.Closing += OnDiffDialogClosing;
            }
            else
            {
                m_DiffWindow.Reset();
                m_DiffWindow.FilePath = m_ActiveDialog.FilePath;
            }

            SetChildWindowLocation(m_DiffWindow);
            m_DiffWindow.BringToFront();
            // The call blocks until the diff window is closed; its Closing handler only hides it.
            m_DiffWindow.ShowDialog();

            MDiffDialog diag = m_DiffWindow;
            if (diag.DialogV1 != null && diag.DialogV2 != null)
            {
                // The current dialog is cleared, then version 1 becomes active. That assignment
                // ends any diff, so version 2 is set as the diff dialog afterwards.
                StartNewDialog();
                
                ActiveDialog = m_DiffWindow.DialogV1;
                ActiveDialog.PostSerializing(null);
                
                DiffDialog = m_DiffWindow.DialogV2;
                DiffDialog.PostSerializing(null);

                // Create the diff renderer for the current dialog
                MDialogDiffRenderer diffRenderer = new MDialogDiffRenderer(true);
                // This form's renderer marks version 1 against version 2; the other form's
                // renderer, built with false, marks version 2 against version 1.
                diffRenderer.SetDiffDialog(m_DiffWindow.DialogV2);
                m_DialogNodeGraph.SetCustomNodeGraphRenderer(diffRenderer);

                // Create the diff renderer for the reference dialog
                MDialogDiffRenderer diffFormDiffRenderer = new MDialogDiffRenderer(false);
                diffFormDiffRenderer.SetDiffDialog(m_DiffWindow.DialogV1);

                // Delete previous diff form
                ShowMovedNodes(m_DialogNodeGraph);
                // Any earlier diff form still open is closed before a new one is created.
                if (m_DiffDialogForm != null && !m_DiffDialogForm.IsDisposed)
                {
                    m_DiffDialogForm.Close();
                }

                // Create a new diff form and initialize it with the data obtained
                // from the diff dialog
                m_DiffDialogForm = new MMainDialogForm();
                // The new form is made read-only before it gets the interface and runs Init, so it
                // never destroys the dialogs it shows; this form owns both.
                m_DiffDialogForm.SetWindowReadOnly(true);
                m_DiffDialogForm.Interface = m_Interface;
                m_DiffDialogForm.TemplateFactory = m_TemplateFactory;
                m_DiffDialogForm.Init();
                m_DiffDialogForm.ActiveDialog = m_DiffWindow.DialogV2;
                m_DiffDialogForm.DiffDialog = m_DiffWindow.DialogV1;
                m_DiffDialogForm.m_DialogNodeGraph.SetCustomNodeGraphRenderer(diffFormDiffRenderer);
                // Shift-clicking a node in the diff form centres the same UUID here, mirroring
                // OnDialogGraphNodeShiftClicked.
                m_DiffDialogForm.m_DialogNodeGraph.OnShiftClickNode += OnDiffFormDialogGraphNodeShiftClicked;
                ShowMovedNodes(m_DiffDialogForm.m_DialogNodeGraph);

                m_DiffDialogForm.Show(this.Owner);

                // Bounds
                var screen = Screen.FromControl(this);
                // Each form gets half the working-area width at full working-area height: on a
                // 1920×1040 working area, this form sits at the screen's left edge and the diff
                // form 960 pixels to the right, both 960×1040.
                Location = new Point(screen.Bounds.X, (screen.Bounds.Y));
                Size = new System.Drawing.Size(screen.WorkingArea.Width / 2, screen.WorkingArea.Height);
                m_DiffDialogForm.StartPosition = FormStartPosition.Manual;
                m_DiffDialogForm.Location = new Point(screen.Bounds.X + (screen.WorkingArea.Width / 2), (screen.Bounds.Y));
                m_DiffDialogForm.Size = new System.Drawing.Size(screen.WorkingArea.Width / 2, screen.WorkingArea.Height);
            }
        }

        /// <summary>
        /// Compares each newly created grid property with the property of the same name on the diff
        /// dialog's node that has the same UUID. Equal values are shown plain on white; anything
        /// else, including a value missing on either side, is shown bold on light blue.
        /// </summary>
        private void OnPropertyCreated(object sender, PropertyCreatedEventArgs e)
        {
            if (DiffDialog != null)
            {
                INodeProperties nodeProps = ((PropertyGrid)sender).SelectedObject as INodeProperties;
                // get the corresponding property from the diff dialog
                MDialogNode diffNode = DiffDialog.GetNodeByUUID(nodeProps.UUID);
                if(diffNode != null)
                {
                    INodeProperties props = diffNode.Properties;
                    PropertyEnumerator propEnum = e.PropertyEnum;
                    if (propEnum.Property.Value != null)
                    {
                        object value = propEnum.Property.Value.GetValue();
                        object diffValue = null;

                        // The property is looked up on the node properties object first and then
                        // on its GameData; GameData itself is skipped.
                        string diffProperty = ((PropertyEventArgs)e).PropertyEnum.Property.Name;
                        if (diffProperty.Equals("GameData"))
                        {
                            /* We don't view lsj diff so we skip any GameData diff*/
                            return;
                        }
                        else
                        {
                            if(props.GetType().GetProperty(diffProperty) != null)
                            {
                                diffValue = props.GetType().GetProperty(diffProperty).GetValue(props, null);
                            }
                            else if (props.GameData.GetType().GetProperty(diffProperty) != null)
                            {
                                diffValue = props.GameData.GetType().GetProperty(diffProperty).GetValue(props.GameData, null);
                            }

                            if (value != null && diffValue != null && value.Equals(diffValue))
                            {
                                propEnum.Property.Font = this.Font;
                                propEnum.Property.BackColor = System.Drawing.Color.White;
                            }
                            else
                            {
                                propEnum.Property.BackColor = System.Drawing.Color.LightBlue;
                                propEnum.Property.Font = new System.Drawing.Font(propEnum.Property.Value.Font, System.Drawing.FontStyle.Bold);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the toggle to this graph and to the diff form's graph.
        /// </summary>
        private void OnMovedNodesClicked(object sender, EventArgs e)
        {
            if (DiffDialog != null)
            {
                ShowMovedNodes(m_DialogNodeGraph);

                if (m_DiffDialogForm != null && !m_DiffDialogForm.IsDisposed)
                {
                    ShowMovedNodes(m_DiffDialogForm.m_DialogNodeGraph);
                }
            }
        }

        /// <summary>
        /// In diff mode, a shift-clicked node is centred and selected in the diff form, matched by
        /// UUID.
        /// </summary>
        private void OnDialogGraphNodeShiftClicked(object sender, MShiftClickNodeEventArgs e)
        {
            if (m_DiffDialogForm != null && !m_DiffDialogForm.IsDisposed)
            {
                MDialogNode targetNode = m_DiffDialogForm.ActiveDialog.GetNodeByUUID(e.NodeUUID);
                if (targetNode != null)
                {
                    m_DiffDialogForm.m_DialogNodeGraph.CenterOnNodeAndSelect(targetNode);
                    m_DiffDialogForm.m_DialogNodeGraph.Refresh();
                }
            }
        }

        /// <summary>
        /// Centres the node of the same UUID in this form when it is shift-clicked in the diff
        /// form.
        /// </summary>
        private void OnDiffFormDialogGraphNodeShiftClicked(object sender, MShiftClickNodeEventArgs e)
        {
            MDialogNode targetNode = ActiveDialog.GetNodeByUUID(e.NodeUUID);
            if (targetNode != null)
            {
                m_DialogNodeGraph.CenterOnNodeAndSelect(targetNode);
            }
        }

        /// <summary>
        /// The diff window is hidden instead of closed, so diffDialogToolStripMenuItem_Click can
        /// reuse it.
        /// </summary>
        private void OnDiffDialogClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            MDiffDialog diag = m_DiffWindow;
            if (diag != null)
            {
                diag.Hide();
            }
        }

        /// <summary>
        /// Continues a save after validation. A null sender means no validation form was needed;
        /// otherwise the save goes ahead unless the form closed with Cancel or None.
        /// </summary>
        private void OnIgnoreInvalidFlagCombinationsFormClosed(object sender, EventArgs e)
        {
            if (sender == null || (((Form)sender).DialogResult != DialogResult.Cancel && ((Form)sender).DialogResult != DialogResult.None))
            {
                string path = GetDialogSavePath(ActiveDialog);
                if (path != null)
                {
                    m_DialogNodeGraph.Focus();
                    // On success the dialog is marked unchanged, the folder command enabled, the
                    // title refreshed and the undo history cleared.
                    if (ActiveDialog.SaveToFile(path, false))
                    {
                        ActiveDialog.Changed = false;
                        openContainingFolderToolStripMenuItem.Enabled = true;
                        UpdateTitle(ActiveDialog);
                        DiscardDialogChanges();
                    }
                    else
                    {
                        MessageBox.Show("Failed to save dialog " + path + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Continues Save As after validation. It counts as a rename when the dialog had a path and
        /// the chosen path, with forward slashes turned into backslashes, differs from it. A
        /// successful save reloads the file as the active dialog.
        /// </summary>
        private void OnSaveAsIgnoreInvalidFlagCombinationsFormClosed(object sender, EventArgs e)
        {
            if (sender == null || (((Form)sender).DialogResult != DialogResult.Cancel && ((Form)sender).DialogResult != DialogResult.None))
            {
                m_SaveFileDialog.FileName = ActiveDialog.FilePath;
                if (m_SaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = m_SaveFileDialog.FileName.Replace('/', '\\');
                    bool renamed;
                    if (ActiveDialog.FilePath.Length != 0 && ActiveDialog.FilePath != path)
                    {
                        renamed = true;
                    }
                    else
                    {
                        renamed = false;
                    }
                    if (ActiveDialog.SaveToFile(m_SaveFileDialog.FileName, renamed))
                    {
                        // Actively assign a brand new dialog, as we want to remove any old meta data.
                        IDialog dialog = m_Interface.CreateDialogInstanceFrom(m_SaveFileDialog.FileName, false);
                        // If the reload fails, the save has still happened.
                        if (dialog != null)
                        {
                            StartNewDialog();
                            ActiveDialog = dialog;
                            dialog.PostSerializing(null);
                        }
                        else
                        {
                            MessageBox.Show("Failed to load dialog " + m_SaveFileDialog.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Failed to save dialog " + m_SaveFileDialog.FileName + "!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    // The chosen folder becomes the next starting folder for Save As.
                    Path curdir = (Path)Path.GetDirectoryName(m_SaveFileDialog.FileName);
                    m_SaveFileDialog.InitialDirectory = curdir;
                }
            }
        }

        /// <summary>
        /// Centres the graph on the node double-clicked in the invalid-flag-combinations form.
        /// </summary>
        private void OnIgnoreInvalidFlagCombinationsFormNodeDoubleClicked(object sender, EventArgs e)
        {
            if (ActiveDialog != null)
            {
                MDialogNode targetNode = ActiveDialog.GetNodeByUUID(((MIgnoreInvalidFlagCombinationsEventArgs)e).NodeUUID);
                if (targetNode != null)
                {
                    m_DialogNodeGraph.CenterOnNodeAndSelect(targetNode);
                }
            }
        }

        #endregion
        #endregion
    }
}
