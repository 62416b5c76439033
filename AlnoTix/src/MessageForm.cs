/*
 * Shows the messages of the MessageService in a dockable panel with two list views: Info for plain
 * messages and Debug for messages that also carry a file, a function and a line. The constructor
 * docks the panel at the bottom and hides it, builds the controls and subscribes to four service
 * events. The add handlers move onto the form's thread, append a row coloured by message type and
 * scroll to it when Auto Scroll is checked. The first time the panel is shown, the Info list is
 * rebuilt by asking the service to repost its messages. Double-clicking an Info row that names a
 * GUID selects that entity. The context menu clears messages and exports them to text files
 * through the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Text.RegularExpressions;

namespace AlnoTix
{
    public class MessageForm : DockContent
    {
        #region Windows Forms Controls
        /// <summary>
        /// One row per message, with its time, then its text; each row's Tag holds the Message,
        /// which the double-click handler reads back.
        /// </summary>
        private ListView lvMessagesInfo;
        private ColumnHeader chTime;
        private ColumnHeader chMessage;
        /// <summary>
        /// A single menu serves both tabs, and both export items are always present whichever tab
        /// is selected.
        /// </summary>
        private ContextMenuStrip cmsMenu;
        private ToolStripMenuItem tsmiClear;
        /// <summary>
        /// The checked state of this item is the only place the auto-scroll setting is stored.
        /// </summary>
        private ToolStripMenuItem tsmiAutoScroll;
        private ToolStripMenuItem tsmiOutputToFile;
        private TabControl tabControl;
        private TabPage tabInfo;
        private TabPage tabDebug;
        /// <summary>
        /// Five columns, in the same order as the sub-items DebugMessageAdded appends: time, text,
        /// file, function, line.
        /// </summary>
        private ListView lvMessagesDebug;
        private ColumnHeader chTimeDebug;
        private ColumnHeader chMessageDebug;
        private ColumnHeader chFile;
        private ColumnHeader chFunction;
        private ColumnHeader chLine;
        private ToolStripMenuItem tsmiDebuhOutputToFile;
        private ToolStripMenuItem tsmiClearBut;
        private ToolStripMenuItem tsmiAutoScrollBut;
        private ToolStripMenuItem tsmiOutput;
        private ToolStripMenuItem tsmiOutputInfoBut;
        private ToolStripMenuItem tsmiDebugOutputBut;
        #endregion

        #region Methods
        public MessageForm()
        {
            MessageService l_messageService = null;
            // Set only after every step has succeeded; the finally block reads it to tell whether
            // construction threw.
            bool l_constructed = false;
			
			try
			{
				// Attaches the content to the main dock panel in the bottom position before hiding
				// it.
				this.Show(ToolFramework.Instance.MainDockPanel, DockState.DockBottom);
				this.Hide();
				
				//Call to windows forms initialize method
				InitializeComponent();
				// Closing the panel then only hides it, so the service subscriptions and the
				// listed rows stay in place and PopUp can show it again.
				this.HideOnClose = true;
				
				//register for the message service events.
				l_messageService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
				// If no MessageService is registered, this line throws NullReferenceException,
				// l_constructed stays false, and the finally block disposes the form before the
				// exception leaves the constructor.
				l_messageService.MessageAdded += new EventHandler<MessageEventArgs>(MessageAdded);
				l_messageService.MessagesRemoved += new EventHandler(MessagesRemoved);
				l_messageService.DebugMessageAdded += new EventHandler<DebugMessageEventArgs>(DebugMessageAdded);
				l_messageService.DebugMessagesRemoved += new EventHandler(DebugMessagesRemoved);
				l_constructed = true;
			}
			finally
			{
				if (!l_constructed)
				{
					// Releases the partly built form while the exception keeps propagating to the
					// caller.
					base.Dispose(true);
				}
			}
        }
        
        /// <summary>
        /// Has the EventHandler signature so it can be wired directly to menu or button click
        /// events.
        /// </summary>
        public void PopUp(object sender, EventArgs e)
        {
            Show(ToolFramework.Instance.MainDockPanel, DockState.DockBottom);
            BringToFront();
        }

        public void PopUp()
        {
            PopUp(null, null);
        }

        /// <summary>
        /// Reads and writes the Auto Scroll menu check. It starts as true because
        /// InitializeComponent sets the item to Checked.
        /// </summary>
        private bool AutoScrollMessage
        {
            get { return tsmiAutoScroll.Checked; }
            set { tsmiAutoScroll.Checked = value; }
        }
        #endregion

        #region WindowsFormsGenerated
        /// <summary>
        /// Owns cmsMenu, which is created with this container, so Dispose releases the menu through
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ColumnHeader[] debugColumns = null;
            System.Windows.Forms.ColumnHeader[] infoColumns = null;
            System.Windows.Forms.ToolStripItem[] tabInfoContextMenu = null;
            System.Windows.Forms.ToolStripItem[] outputContextButtons = null;
            this.lvMessagesInfo = new System.Windows.Forms.ListView();
            this.chTime = new System.Windows.Forms.ColumnHeader();
            this.chMessage = new System.Windows.Forms.ColumnHeader();
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiClear = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAutoScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOutputToFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDebuhOutputToFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabInfo = new System.Windows.Forms.TabPage();
            this.tabDebug = new System.Windows.Forms.TabPage();
            this.lvMessagesDebug = new System.Windows.Forms.ListView();
            this.chTimeDebug = new System.Windows.Forms.ColumnHeader();
            this.chMessageDebug = new System.Windows.Forms.ColumnHeader();
            this.chFile = new System.Windows.Forms.ColumnHeader();
            this.chFunction = new System.Windows.Forms.ColumnHeader();
            this.chLine = new System.Windows.Forms.ColumnHeader();
            this.tsmiClearBut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAutoScrollBut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOutputInfoBut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDebugOutputBut = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsMenu.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabInfo.SuspendLayout();
            this.tabDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvMessagesInfo
            // 
            this.lvMessagesInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            infoColumns = new System.Windows.Forms.ColumnHeader[] {
            this.chTime,
            this.chMessage};
            this.lvMessagesInfo.Columns.AddRange(infoColumns);
            this.lvMessagesInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMessagesInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lvMessagesInfo.FullRowSelect = true;
            this.lvMessagesInfo.GridLines = true;
            this.lvMessagesInfo.Location = new System.Drawing.Point(3, 3);
            this.lvMessagesInfo.Name = "lvMessagesInfo";
            this.lvMessagesInfo.Size = new System.Drawing.Size(793, 227);
            this.lvMessagesInfo.TabIndex = 0;
            this.lvMessagesInfo.UseCompatibleStateImageBehavior = false;
            this.lvMessagesInfo.View = System.Windows.Forms.View.Details;
            this.lvMessagesInfo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(MessageView_MouseDoubleClick);
            // 
            // chTime
            // 
            this.chTime.Text = "Time";
            // 
            // chMessage
            // 
            this.chMessage.Text = "Message";
            this.chMessage.Width = 729;
            // 
            // cmsMenu
            // 
            tabInfoContextMenu = new System.Windows.Forms.ToolStripItem[] {
            this.tsmiClear,
            this.tsmiAutoScroll,
            this.tsmiOutputToFile,
            this.tsmiDebuhOutputToFile};
            this.cmsMenu.Items.AddRange(tabInfoContextMenu);
            this.cmsMenu.Name = "contextMenuStrip1";
            this.cmsMenu.Size = new System.Drawing.Size(205, 92);
            // 
            // tsmiClear
            // 
            this.tsmiClear.Name = "tsmiClear";
            this.tsmiClear.Size = new System.Drawing.Size(204, 22);
            this.tsmiClear.Text = "Clear";
            this.tsmiClear.Click += new System.EventHandler(ClearMessageItemsClick);
            // 
            // tsmiAutoScroll
            // 
            this.tsmiAutoScroll.Checked = true;
            this.tsmiAutoScroll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiAutoScroll.Name = "tsmiAutoScroll";
            this.tsmiAutoScroll.Size = new System.Drawing.Size(204, 22);
            this.tsmiAutoScroll.Text = "Auto Scroll";
            this.tsmiAutoScroll.Click += new System.EventHandler(AutoScrollClick);
            // 
            // tsmiOutputToFile
            // 
            this.tsmiOutputToFile.Name = "tsmiOutputToFile";
            this.tsmiOutputToFile.Size = new System.Drawing.Size(204, 22);
            this.tsmiOutputToFile.Text = "Output to text file";
            this.tsmiOutputToFile.Click += new System.EventHandler(TsmiOutputToFileClick);
            // 
            // tsmiDebuhOutputToFile
            // 
            this.tsmiDebuhOutputToFile.Name = "tsmiDebuhOutputToFile";
            this.tsmiDebuhOutputToFile.Size = new System.Drawing.Size(204, 22);
            this.tsmiDebuhOutputToFile.Text = "Output debug to text file";
            this.tsmiDebuhOutputToFile.Click += new System.EventHandler(TsmiDebugOutputToFileClick);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabInfo);
            this.tabControl.Controls.Add(this.tabDebug);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(807, 259);
            this.tabControl.TabIndex = 1;
            // 
            // tabInfo
            // 
            this.tabInfo.Controls.Add(this.lvMessagesInfo);
            this.tabInfo.Location = new System.Drawing.Point(4, 22);
            this.tabInfo.Name = "tabInfo";
            this.tabInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabInfo.Size = new System.Drawing.Size(799, 233);
            this.tabInfo.TabIndex = 0;
            this.tabInfo.Text = "Info";
            this.tabInfo.UseVisualStyleBackColor = true;
            // 
            // tabDebug
            // 
            this.tabDebug.Controls.Add(this.lvMessagesDebug);
            this.tabDebug.Location = new System.Drawing.Point(4, 22);
            this.tabDebug.Name = "tabDebug";
            this.tabDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabDebug.Size = new System.Drawing.Size(799, 233);
            this.tabDebug.TabIndex = 1;
            this.tabDebug.Text = "Debug";
            this.tabDebug.UseVisualStyleBackColor = true;
            // 
            // lvMessagesDebug
            // 
            this.lvMessagesDebug.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            debugColumns = new System.Windows.Forms.ColumnHeader[] {
            this.chTimeDebug,
            this.chMessageDebug,
            this.chFile,
            this.chFunction,
            this.chLine};
            this.lvMessagesDebug.Columns.AddRange(debugColumns);
            this.lvMessagesDebug.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMessagesDebug.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lvMessagesDebug.FullRowSelect = true;
            this.lvMessagesDebug.GridLines = true;
            this.lvMessagesDebug.Location = new System.Drawing.Point(3, 3);
            this.lvMessagesDebug.Name = "lvMessagesDebug";
            this.lvMessagesDebug.Size = new System.Drawing.Size(793, 227);
            this.lvMessagesDebug.TabIndex = 1;
            this.lvMessagesDebug.UseCompatibleStateImageBehavior = false;
            this.lvMessagesDebug.View = System.Windows.Forms.View.Details;
            // 
            // chTimeDebug
            // 
            this.chTimeDebug.Text = "Time";
            // 
            // chMessageDebug
            // 
            this.chMessageDebug.Text = "Message";
            this.chMessageDebug.Width = 547;
            // 
            // chFile
            // 
            this.chFile.Text = "File";
            // 
            // chFunction
            // 
            this.chFunction.Text = "Function";
            // 
            // chLine
            // 
            this.chLine.Text = "Line";
            // 
            // tsmiClearBut
            // 
            this.tsmiClearBut.Name = "tsmiClearBut";
            this.tsmiClearBut.Size = new System.Drawing.Size(32, 19);
            // 
            // tsmiAutoScrollBut
            // 
            this.tsmiAutoScrollBut.Name = "tsmiAutoScrollBut";
            this.tsmiAutoScrollBut.Size = new System.Drawing.Size(32, 19);
            // 
            // tsmiOutput
            // 
            outputContextButtons = new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOutputInfoBut,
            this.tsmiDebugOutputBut};
            this.tsmiOutput.DropDownItems.AddRange(outputContextButtons);
            this.tsmiOutput.Name = "tsmiOutput";
            this.tsmiOutput.Size = new System.Drawing.Size(53, 20);
            this.tsmiOutput.Text = "Ouput";
            // 
            // tsmiOutputInfoBut
            // 
            this.tsmiOutputInfoBut.Name = "tsmiOutputInfoBut";
            this.tsmiOutputInfoBut.Size = new System.Drawing.Size(67, 22);
            // 
            // tsmiDebugOutputBut
            // 
            this.tsmiDebugOutputBut.Name = "tsmiDebugOutputBut";
            this.tsmiDebugOutputBut.Size = new System.Drawing.Size(67, 22);
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(807, 259);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MessageForm";
            this.TabPageContextMenuStrip = this.cmsMenu;
            this.Text = "MessagePanel";
            this.Shown += new System.EventHandler(MessagePanelShown);
            this.Activated += new EventHandler(MessageFormActivated);
            this.cmsMenu.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabInfo.ResumeLayout(false);
            this.tabDebug.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed inside try so that base.Dispose still runs if disposing it
            // throws.
            if (disposing)
            {
                try
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
            }
            else
			{
				// On the finalizer path only the base class is told; managed components are left
				// alone.
				base.Dispose(false);
			}
        }
        
        //Handles message service event
        private void MessageAdded(object sender, MessageEventArgs args)
        {
            // Service events may be raised off the UI thread. BeginInvoke queues this same method
            // on the form's thread without blocking the raiser, and that second call takes the
            // else branch.
            if (lvMessagesInfo.InvokeRequired)
            {
                MessageAddedCallback messageAddedDelegate = new MessageAddedCallback(MessageAdded);
                object[] objectArray = { sender, args };
                BeginInvoke(messageAddedDelegate, objectArray);
            }
            else
            {
                Message l_message = args.MessageInstance;
                // The first column is the item text, so the time goes here and the text becomes
                // the second column.
                ListViewItem item = lvMessagesInfo.Items.Add(l_message.time);
                item.Tag = l_message;
                item.SubItems.Add(l_message.text);
                // This makes the ForeColor chosen below apply to the whole row, not just the time
                // cell.
                item.UseItemStyleForSubItems = true;
                // Error rows are red and Warning rows are royal blue; every other type uses the
                // system text colour.
                switch (l_message.messageType)
                {
                    case EMessageType.Error:
                        item.ForeColor = Color.Red;
                        break;
                    case EMessageType.Warning:
                        item.ForeColor = Color.RoyalBlue;
                        break;
                    default:
                        item.ForeColor = SystemColors.ControlText;
                        break;
                }
                // EnsureVisible scrolls the list so the new row is in view.
                if (AutoScrollMessage)
                {
                    item.EnsureVisible();
                }
            }
        }

        //Handles message service event
        private void DebugMessageAdded(object sender, DebugMessageEventArgs args)
        {
            // Uses the same marshalling as MessageAdded, with its own delegate type matching this
            // signature.
            if (lvMessagesDebug.InvokeRequired)
            {
                DebugMessageAddedCallback messageAddedDelegate = new DebugMessageAddedCallback(DebugMessageAdded);
                object[] objectArray = { sender, args };
                BeginInvoke(messageAddedDelegate, objectArray);
            }
            else
            {
                DebugMessage l_debugMessage = args.MessageInstance;
                ListViewItem item = lvMessagesDebug.Items.Add(l_debugMessage.time);
                item.Tag = l_debugMessage;
                item.SubItems.Add(l_debugMessage.text);
                item.SubItems.Add(l_debugMessage.file);
                item.SubItems.Add(l_debugMessage.funct);
                item.SubItems.Add(l_debugMessage.line);
                item.UseItemStyleForSubItems = true;
                switch (l_debugMessage.messageType)
                {
                    case EMessageType.Error:
                        item.ForeColor = Color.Red;
                        break;
                    case EMessageType.Warning:
                        item.ForeColor = Color.RoyalBlue;
                        break;
                    default:
                        item.ForeColor = SystemColors.ControlText;
                        break;
                }
                // The debug list shares the Info list's auto-scroll setting; there is no separate
                // toggle.
                if (AutoScrollMessage)
                {
                    item.EnsureVisible();
                }
            }
        }

        private void MessagesRemoved(object sender, EventArgs e)
        {
            // Empties only the Info list; the debug list is cleared by its own event.
            lvMessagesInfo.Items.Clear();
        }

        private void DebugMessagesRemoved(object sender, EventArgs e)
        {
            lvMessagesDebug.Items.Clear();
        }
        #endregion

        #region Events
        /// <summary>
        /// These delegate types match the two add handlers so BeginInvoke can call them back with
        /// the packed sender and args.
        /// </summary>
        private delegate void MessageAddedCallback(object sender, MessageEventArgs args);
        private delegate void DebugMessageAddedCallback(object sender, DebugMessageEventArgs args);

        /// <summary>
        /// Asks the service to clear instead of clearing the list here. The list empties only when
        /// the MessagesRemoved handler runs.
        /// </summary>
        private void ClearMessageItemsClick(object sender, EventArgs e)
        {
            MessageService l_messageService = null;
            l_messageService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
            if(l_messageService!=null)
                l_messageService.ClearMessages();
        }

        /// <summary>
        /// Form.Shown is raised once, the first time the panel is displayed. The list is cleared
        /// before RepostMessages so reposted messages do not duplicate rows already present.
        /// </summary>
        private void MessagePanelShown(object sender, EventArgs e)
        {
            MessageService l_messageService = null;
            lvMessagesInfo.Items.Clear();
            l_messageService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
            
            if (l_messageService != null)
                l_messageService.RepostMessages();
        }

        private void AutoScrollClick(object sender, EventArgs e)
        {
            AutoScrollMessage = !AutoScrollMessage;
        }

        private void MessageView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // GetItemAt returns null when the click is not on a row, for example below the last
            // item.
            ListViewItem l_item = lvMessagesInfo.GetItemAt(e.X, e.Y);
            if (l_item == null)
                return;
            Message l_message = (Message)l_item.Tag;
            // This matches text that contains " GUID <" followed by 36 hex digits and hyphens in
            // the 8-4-4-4-12 layout of a Guid.
            Regex l_regex = new Regex(@".* GUID <[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12}>");
            string l_stringMessage;
            string l_guidString = null;
            Guid l_realGuid;
            Entity l_selectedItem = null;

            l_stringMessage = l_message.text;
            // Because the pattern starts with a greedy ".*", a text holding several GUID tags
            // matches up to the last one.
            Match l_match = l_regex.Match(l_stringMessage);
            if (l_match.Success)
            {
                // Index+Length is the position just past the closing '>'. The bracketed GUID is 38
                // characters, so i lands on '<' and j on '>'.
                int i, j;
                // The '<' and '>' are taken from the end of the regex match, which closes with the
                // bracketed GUID.
                i = l_match.Index + l_match.Length - 38;
                j = l_match.Index + l_match.Length - 1;
                if (i != -1 && j != -1)
                {
                    // For a match ending at position 100, j is 99 and i is 62, so the 36
                    // characters from 63 to 98 are taken. Guid parses them in the hyphenated form
                    // the regex guarantees.
                    l_guidString = l_stringMessage.Substring(i + 1, 36);
                    l_realGuid = new Guid(l_guidString);
                    l_selectedItem = EntityRegistry.Instance.GetObject(l_realGuid);
                    // Debug.Assert only reports in debug builds; the null check below still guards
                    // the release path.
                    System.Diagnostics.Debug.Assert(l_selectedItem != null, String.Format("Object with guid <{0}> not found in EntityRegistry!", l_guidString));
                    if (l_selectedItem != null)
                    {
                        l_selectedItem.Focus();
                        // Passes the form as the source of the selection after focusing the
                        // entity.
                        SelectionManager.Instance.Select(this, l_selectedItem, true);
                    }
                }
            }
        }

        //Method to save info tab messages to a log file
        private void TsmiOutputToFileClick(object sender, EventArgs e)
        {
            // Exports what the service holds, not what the list view shows. Each line reads time,
            // colon, type name, dash, text; a Warning with text x gives "<time>: Warning - x".
            SaveFileDialog l_SaveFileDialog = null;
            List<string> l_File = null;
            MessageService l_messageService = null;
            //Show our saving dialog 
            l_SaveFileDialog = new SaveFileDialog();
            // EditorDataPath may hold forward slashes; they are turned into backslashes for the
            // dialog.
            l_SaveFileDialog.InitialDirectory = ToolFramework.Instance.EditorDataPath.Replace(@"/", @"\");
            l_SaveFileDialog.Filter = "Text file (*.txt) | *.txt";
            l_SaveFileDialog.CheckPathExists = true;
            l_SaveFileDialog.FileName = "messageoutput.txt";
            DialogResult l_result = l_SaveFileDialog.ShowDialog();
            if (l_result == DialogResult.OK)
            {
                l_messageService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
                if (l_messageService != null)
                {
                    //make a list of strings for the file
                    l_File = new List<string>();
                    //go through messages and save and format them
                    foreach (Message l_message in l_messageService.GetMessages())
                    {
                        //Format the string in plain text
                        l_File.Add(l_message.time + ": " + l_message.messageType.ToString() + " - " + l_message.text);
                    }

                    //Write every single item the output file
                    File.WriteAllLines(l_SaveFileDialog.FileName, l_File.ToArray());
                }
            }
        }

        //Method to save debug tab messages
        private void TsmiDebugOutputToFileClick(object sender, EventArgs e)
        {
            // Same flow as the Info export, but each line also appends the file, function and
            // line, each separated by " - ".
            SaveFileDialog l_SaveFileDialog = null;
            List<string> l_File = null;
            MessageService l_messageService = null;
            //Show our saving dialog 
            l_SaveFileDialog = new SaveFileDialog();
            l_SaveFileDialog.InitialDirectory = ToolFramework.Instance.EditorDataPath.Replace(@"/", @"\");
            l_SaveFileDialog.Filter = "Text file (*.txt) | *.txt";
            l_SaveFileDialog.CheckPathExists = true;
            l_SaveFileDialog.FileName = "debugmessageoutput.txt";
            DialogResult l_result = l_SaveFileDialog.ShowDialog();
            if (l_result == DialogResult.OK)
            {
                l_messageService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
                if (l_messageService != null)
                {
                    //make a list of strings for the file
                    l_File = new List<string>();
                    //go through messages and save and format them
                    foreach (DebugMessage l_message in l_messageService.GetDebugMessages())
                    {
                        //Format the string in plain text
                        l_File.Add(l_message.time + ": " + l_message.messageType.ToString() + " - " + l_message.text + " - " + l_message.file + " - " + l_message.funct + " - " + l_message.line);
                    }
                    //Write every single item the output file
                    File.WriteAllLines(l_SaveFileDialog.FileName, l_File.ToArray());
                }
            }
        }
        #endregion

        //Handle column header resizing
        private void MessageFormActivated(object sender, EventArgs e)
        {
            // Runs on every activation, so the designer widths (729 and 547) do not persist. A
            // ListView width of -2 sizes a column to its header, and the last column expands to
            // fill the remaining width.
            foreach (ColumnHeader l_column in lvMessagesInfo.Columns)
            {
                l_column.Width = -2;
            }

            foreach (ColumnHeader l_column in lvMessagesDebug.Columns)
            {
                l_column.Width = -2;
            }
        }
    }
}
