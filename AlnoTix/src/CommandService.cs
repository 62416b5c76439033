using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace AlnoTix
{
    /// <summary>
    /// Undo/redo history for editor edits. Commands live on two linked lists with the newest entry
    /// at First; undoing moves a command from the undo list to the redo list and redoing moves it
    /// back.
    /// </summary>
    public class CommandService : IService
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        public virtual String Name
        {
            get
            {
                return "CommandService";
            }
        }

        #region Events

        /// <summary>
        /// this event gets fired whenever the undo/redo stacks or the active command change
        /// </summary>
        public event EventHandler<CommandEventArgs> CommandsUpdated;

        /// <summary>
        /// this event gets fired whenever the undo/redo stack is cleared
        /// </summary>
        public event EventHandler CommandsReset;

        protected void raise_CommandsUpdated(object sender, CommandEventArgs e)
        {
            // Copying the delegate to a local first means a handler unsubscribing between the null
            // check and the call cannot cause a null call.
            EventHandler<CommandEventArgs> handler = CommandsUpdated;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected void raise_CommandsReset(object sender, EventArgs e)
        {
            EventHandler handler = CommandsReset;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Fixed at 10; Initialize hands it to ToolFramework.Instance.MaxCommandHistory, the cap that
        /// StopCommand enforces.
        /// </summary>
        public int MaxStackSize
        {
            get
            {
                return 10;
            }
        }

        #endregion

        #region Member Variables

        private Command m_currentCommand;
        private LinkedList<Command> m_undoStack;
        private LinkedList<Command> m_redoStack;
        private ToolStripButton m_UndoButton;
        private ToolStripButton m_RedoButton;
        private ToolStripButton m_StackButton;
        private Boolean m_ExecutingCommand;
        private Boolean m_LevelLoaded;
        private Boolean m_Blocked;
        

        /////////////////////////////
        #region Service Functions
        /////////////////////////////

        public virtual Boolean Initialize()
        {
            m_undoStack = new LinkedList<Command>();
            m_redoStack = new LinkedList<Command>();

            m_currentCommand = null;
            m_ExecutingCommand = false;
            m_LevelLoaded = false;
            m_Blocked = false;
            // StopCommand caps the history at the framework's MaxCommandHistory.
            ToolFramework.Instance.MaxCommandHistory = (uint)MaxStackSize;

            // UpdateButtons uses the toolbar buttons, which are only created in Start, so Start
            // must run before anything raises CommandsUpdated.
            CommandsUpdated += UpdateButtons;

            return true;
        }

        public virtual Boolean Start()
        {
            Assembly assembly = null;
            ResourceManager rm = null;
            ToolBarService toolbar = null;
            PanelService panelService = null;
            CommandStackForm commandStackPanel = null;
            ShortcutService shortcutService = null;
            IControlScheme controlScheme = null;

            assembly = Assembly.GetExecutingAssembly();
            rm = new ResourceManager("AlnoTix.Icons", assembly);

            m_UndoButton = new ToolStripButton();
            m_UndoButton.Image = (Bitmap)rm.GetObject("Undo");
            m_UndoButton.Enabled = false;
            m_UndoButton.Click += UndoClicked;
            m_UndoButton.ToolTipText = "Undo";

            m_RedoButton = new ToolStripButton();
            m_RedoButton.Image = (Bitmap)rm.GetObject("Redo");
            m_RedoButton.Enabled = false;
            m_RedoButton.Click += RedoClicked;
            m_RedoButton.ToolTipText = "Redo";

            m_StackButton = new ToolStripButton();
            m_StackButton.Image = (Bitmap)rm.GetObject("commandstack");
            m_StackButton.Click += CreateCommandStackPanel;
            m_StackButton.ToolTipText = "Show the command stack";

            // GetService results for the toolbar and shortcut services are used without a null
            // check, so both services must already be registered when Start runs.
            toolbar = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
            toolbar.AddItem(m_UndoButton, "General");
            toolbar.AddItem(m_RedoButton, "General");
            toolbar.AddItem(m_StackButton, "General");
            toolbar.AddSeperator("General");

            panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                // The panel is created hidden and registered once here; CreateCommandStackPanel
                // later looks it up by the name "CommandStack" rather than creating a new one.
                commandStackPanel = new CommandStackForm();
                commandStackPanel.Hide();
                panelService.AddPanel(commandStackPanel);
            }

            shortcutService = (ShortcutService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ShortcutService));
            controlScheme = ToolFramework.Instance.CurrentControlScheme;
            shortcutService.RegisterShortcut(controlScheme.Undo, this.Undo);
            shortcutService.RegisterShortcut(controlScheme.Redo, this.Redo);
           
            return true;
        }

        public virtual Boolean Stop()
        {
            return true;
        }

        #endregion
        #region Override Functions

        /// <summary>
        /// this function will be called whenever our menu item gets clicked
        /// </summary>
        public virtual void AddMenuItem()
        {
        }

        public virtual void OnGameStarted(object sender, EventArgs e)
        {
        }

        public virtual void OnGameExits(object sender, EventArgs e)
        {
        }

        public virtual void OnGamePaused(object sender, EventArgs e)
        {
        }

        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// this function will get called when a level gets loaded, we currenlty use
        /// this change to the level to delete all transaction files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnLevelLoaded(object sender, EventArgs e)
        {
            string path = null;
            // EditorDataPath is joined by plain concatenation, so it has to end with a path
            // separator for this to name a subfolder.
            path = ToolFramework.Instance.EditorDataPath + "UndoRedo";
            if (System.IO.Directory.Exists(path))
            {
                System.IO.Directory.Delete(path, true);
            }
            // HandleEntityPropertyChanged records nothing until this flag is set, so property
            // changes made while the level loads never become undo history.
            m_LevelLoaded = true;
        }

        /// <summary>
        /// this function will get called when a level gets unloaded, we currenlty use
        /// this change to the level to reset our undo/redo stacks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnLevelUnloaded(object sender, EventArgs e)
        {

            // Clear runs before the flag is reset, so listeners receive an empty history while the
            // level is still treated as loaded.
            Clear();
            m_LevelLoaded = false;
        }

        public virtual void OnModuleLoaded(object sender, EventArgs e)
        {
        }

        public virtual void OnModuleUnloaded(object sender, EventArgs e)
        {
        }

        public virtual Boolean MouseUp(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual void MouseDrag(object sender, DragEventArgs e)
        {
        }

        public virtual Boolean MouseMove(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual Boolean MouseDown(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual void MouseWheel(object sender, MouseEventArgs e)
        {
        }

        public virtual void DragDrop(object sender, DragEventArgs e)
        {
        }

        public virtual void KeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual void KeyUp(object sender, KeyEventArgs e)
        {
        }

        public virtual void KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        public virtual void SaveLayout(object sender, EventArgs e)
        {
        }

        public virtual void LoadLayout(object sender, EventArgs e)
        {
        }

        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
        }

        public virtual void EnableUI()
        {
        }

        public virtual void DisableUI()
        {
        }
        #endregion
        ////////////////////////////
        #endregion

        public void StartCommand(Command command)
        {
            // dont allow command creation when we are blocked or executing a command
            if( m_Blocked || m_ExecutingCommand)
            {
                return;
            }

            // A second start is reported but not refused; the active command is replaced and
            // anything it had collected is dropped without reaching the undo list.
            if (m_currentCommand != null)
            {
                MessageService messageService;
                messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
                messageService.PostErrorMessage("Started a command while there is still one active");
            }
            // Any new edit makes the redo history invalid, so it is discarded as soon as a command
            // starts.
            ClearRedoStack();
            m_currentCommand = command;
            raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
        }

        public void StopCommand()
        {
            // dont allow command creation when we are blocked or executing a command
            if (m_Blocked || m_ExecutingCommand)
            {
                return;
            }

            if (m_currentCommand == null)
            {
                MessageService messageService;
                messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
                messageService.PostErrorMessage("Stopped a command while there is no active command");
                return;
            }

            // Commands with no operations are dropped, so an empty start/stop pair leaves no entry
            // in the history.
            if (m_currentCommand.OperationCount > 0)
            {
                m_currentCommand.Finish();
                m_undoStack.AddFirst(m_currentCommand);
                // The cap counts both lists together, but only the oldest undo entry is trimmed,
                // and only one per call. For example, with a cap of 10 and 10 entries already
                // present, adding an eleventh removes the oldest.
                if ((m_undoStack.Count + m_redoStack.Count) > ToolFramework.Instance.MaxCommandHistory)
                {
                    m_undoStack.RemoveLast();
                }
                raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
            }
            m_currentCommand = null;
        }

        public void Undo()
        {
            Command command = null;

            // dont allow undo when we are blocked
            if (m_Blocked)
            {
                return;
            }

            if (m_undoStack.Count != 0)
            {
                // The flag makes StartCommand, StopCommand, AddOperationToCurrentCommand and
                // HandleEntityPropertyChanged ignore the property changes that the undo itself
                // causes. It is not reset if command.Undo throws.
                m_ExecutingCommand = true;
                command = m_undoStack.First.Value;
                m_undoStack.RemoveFirst();
                command.Undo();
                m_redoStack.AddFirst(command);
                m_ExecutingCommand = false;
                raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
            }
        }

        public void Redo()
        {
            Command command = null;

            // dont allow redo when we are blocked
            if (m_Blocked)
            {
                return;
            }

            if (m_redoStack.Count != 0)
            {
                // This has the same guard as Undo, so replaying a command does not record new
                // operations or clear the redo list.
                m_ExecutingCommand = true;
                command = m_redoStack.First.Value;
                m_redoStack.RemoveFirst();
                command.Redo();
                m_undoStack.AddFirst(command);
                m_ExecutingCommand = false;
                raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
            }
        }

        /// <summary>
        /// resets both undo and redo stack, this should be called when we do something that
        /// is not officially supported, i.e. goto working directory, goto parent / child entity
        /// </summary>
        public void Clear()
        {
            ClearRedoStack();
            ClearUndoStack();
            raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
            // CommandsUpdated fires first so the buttons are disabled before reset listeners run.
            raise_CommandsReset(this, new EventArgs());
        }

        public void AddOperationToCurrentCommand(IOperation operation)
        {
            // no operations when we are blocked or executing an undo/redo
            if (m_Blocked || m_ExecutingCommand)
            {
                return;
            }
            if (m_currentCommand == null)
            {
                MessageService messageService;
                messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
                messageService.PostErrorMessage("You are trying to add an operation to a command that doesn't exist");
                return;
            }
            m_currentCommand.AddOperation(operation);

        }

        public Command GetCurrentActiveCommand()
        {
            return m_currentCommand;
        }

        public void DeleteLastAddedOperation()
        {
            // This requires an active command; with none it throws a NullReferenceException.
            if (m_currentCommand.OperationCount > 0)
            {
                m_currentCommand.RemoveLastOperation();
            }
        }

        public void DeleteLastAddedCommand()
        {
            // Removes the newest undo entry; this throws when the undo list is empty.
            m_undoStack.RemoveFirst();
            m_currentCommand = null;
            raise_CommandsUpdated(this, new CommandEventArgs(m_undoStack, m_redoStack));
        }

        private void CreateCommandStackPanel(object sender, EventArgs e)
        {
            PanelService panelService = null;

            CommandStackForm commandStackPanel = null;
            // The null checks let the click handler do nothing when the framework or its service
            // manager is not available.
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            }
            if (panelService != null)
            {
                commandStackPanel = (CommandStackForm)panelService.GetPanel("CommandStack");
                if (commandStackPanel != null)
                {
                    // The panel is always shown floating over the main dock panel, whatever dock
                    // state it had before.
                    commandStackPanel.Show(ToolFramework.Instance.MainDockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Float);
                    commandStackPanel.BringToFront();
                }
            }
        }

        private void UndoClicked(object sender, EventArgs e)
        {
            Undo();
        }

        private void RedoClicked(object sender, EventArgs e)
        {
            Redo();
        }

        private void ClearUndoStack()
        {
            // Only the Undo button is disabled here; callers still raise CommandsUpdated to bring
            // both buttons back into sync.
            m_undoStack.Clear();
            m_UndoButton.Enabled = false;
        }

        private void ClearRedoStack()
        {
            m_redoStack.Clear();
            m_RedoButton.Enabled = false;
        }

        public void HandleEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EntityPropertyOperation op = null;

            // event handling must be temporarily disabled when we are executing an undo / redo
            if (m_ExecutingCommand)
            {
                return;
            }

            // undo is only supported after the level has been loaded
            if (m_LevelLoaded == false)
            {
                return;
            }

            // don't allow any new commands and operations when we are blocked
            if (m_Blocked)
            {
                return;
            }

            // This is true only when this call started the command itself, so a command opened by
            // a caller stays open for further operations.
            Boolean createdCommand = false;
            PropertyInfo oldPropertyInfo = null;
            object oldValue = null;

            if (e != null)
            {
                Entity entity = e.m_Source as Entity;
                if (entity != null)
                {
                    // if the level name is empty, the level has not been loaded yet and we do
                    // not support undo for temporary entities with no level name such as CoreEntities
                    if (entity.LevelName == string.Empty)
                    {
                        return;
                    }
                    // This is looked up before the old-value check, but it is only used when an
                    // old value exists.
                    oldPropertyInfo = e.m_Source.GetType().GetProperty(e.m_PropertyName);

                    // undo / redo is only supported if we have something to undo, i.e. an old value to go back to
                    // in most cases when swatches or prefabs get loaded for the first time, they will not have an old value
                    if (e.m_OldValue == null)
                    {
                        return;
                    }

                    if (oldPropertyInfo != null)
                    {
                        if (m_currentCommand == null)
                        {
                            StartCommand(new EntityPropertyCommand(e.m_PropertyName, e.m_Source.ToString()));
                            createdCommand = true;
                        }
                        // The property already holds the new value here, so the value read is the
                        // redo value, while e.m_OldValue is the undo value.
                        oldValue = oldPropertyInfo.GetValue(e.m_Source, null);
                        op = new EntityPropertyOperation(e.m_Source, e.m_PropertyName, oldValue, e.m_OldValue);
                        // Any earlier operation with the same identifier is removed first, so
                        // repeated changes within one command keep a single entry, with the
                        // current value read from the object as the redo value.
                        m_currentCommand.RemoveOperation(op.Identifier);
                        AddOperationToCurrentCommand(op);
                        if (createdCommand)
                        {
                            StopCommand();
                        }
                    }
                    else
                    {
                        MessageService messageService;
                        messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
                        messageService.PostErrorMessage("Property '" + e.m_PropertyName + "' of object '" + e.m_Source.ToString() + "' not found!");

                        ErrorService logService;
                        logService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                        logService.Msg("Property '" + e.m_PropertyName + "' of object '" + e.m_Source.ToString() + "' not found!");
                    }
                }
            }
        }

        public void BlockCommands()
        {
            m_Blocked = true;
        }

        public void UnBlockCommands()
        {
            m_Blocked = false;
        }

        /// <summary>
        /// this function tells us whether we are currently executing an undo or redo command;
        /// in those cases the tools interface is disabled and editor commands should not edit the scene ( for example  
        /// EditorEntity.EditorUpdate should not modify the transform of the entity in these cases
        /// </summary>
        /// <returns></returns>
        public Boolean ExecutingCommand()
        {
            return m_ExecutingCommand;
        }

        /// <summary>
        /// this function will update our undo and redo buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateButtons(object sender, CommandEventArgs e)
        {
            // The buttons are always rebuilt from the list counts, not from the event arguments.
            m_UndoButton.Enabled = false;
            m_RedoButton.Enabled = false;
            if (m_undoStack.Count != 0)
            {
                m_UndoButton.Enabled = true;
            }
            if (m_redoStack.Count != 0)
            {
                m_RedoButton.Enabled = true;
            }
        }
    }
}
