/*
 * A user control that stacks three Scintilla editors (INIT, KB, EXIT) with splitters between them,
 * a tooltip label above, and Check Out / Check In buttons below. The constructor lays out the
 * controls and configures each editor with IntelliSense, an EditMenu context menu, a fold margin
 * and event handlers. It then copies the statically registered auto-complete actions into each
 * editor's menu. Those actions must be registered through the static method before a panel is
 * built, because the copy happens only in the constructor. Callers load text with the SetText
 * methods, switch editability with SetWriteable, and subscribe to editor and button events through
 * the Add methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScintillaNET;

namespace StoryPlugin
{
    public class StoryPanel : UserControl
    {
        private Label lblTooltip;
        private Label lblInit;
        private Scintilla sciInit;
        private Scintilla sciExit;
        private Label lblExit;
        private Panel pnlButtonHolder;
        private Panel pnlInit;
        private Panel pnlKB;
        private Panel pnlExit;
        private Label lblKB;
        private Scintilla sciKB;
        private OpenFileDialog openFileDialog1;
        private Button btnCheckOut;
        private Button btnCheckIn;
        private Splitter splFirstSecond;
        private Splitter splSecondThird;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Indexed by parameter type and shared by every panel; slots that were only padded stay
        /// null. Actions added after a panel is constructed never reach that panel's menus.
        /// </summary>
        private static readonly List<List<CustomAutoCompleteAction>> s_CustomAutoCompleteActions = new List<List<CustomAutoCompleteAction>>();

        public StoryPanel()
        {
            // Must run first, since configuration and registration use the editors it creates; the
            // tooltip is cleared because the designer leaves placeholder text in it.
            InitializeComponent();
            ConfigurateScintilla(sciInit);
            ConfigurateScintilla(sciKB);
            ConfigurateScintilla(sciExit);
            lblTooltip.Text = "";


            // Would also be possible that instead in constructor the editmenu raises event that calls
            // OnContextMenuStripChanged so then the registration would happen correctly no matter in what order
            // the panel & editmenu are created - currently this way saves extra events :-)
            RegisterCustomAutoCompleteActions();
        }

        /// <summary>
        /// Pairs a menu caption with the handler to run when that item is chosen.
        /// </summary>
        private class CustomAutoCompleteAction
        {
            public string m_Name;
            public EventHandler m_Handler;
        }

        // Static version called before we even have created the panel - panel itself could have something the registration
        // needs to access to complete the task => delay registration until we actually have the panel & scintillas
        public static void RegisterCustomAutoCompleteMenuAction(int paramType, string name, EventHandler actionPointer)
        {
            // Correct list for insert is auto created
            while (paramType >= s_CustomAutoCompleteActions.Count)
                s_CustomAutoCompleteActions.Add(null);

            // Example: registering paramType 2 into an empty list pads the count to 3 with nulls,
            // then gives slot 2 a new list while slots 0 and 1 stay null. A negative paramType
            // skips the padding, and the indexer throws.
            if (s_CustomAutoCompleteActions[paramType] == null)
                s_CustomAutoCompleteActions[paramType] = new List<CustomAutoCompleteAction>();

            CustomAutoCompleteAction action = new CustomAutoCompleteAction();
            action.m_Name = name;
            action.m_Handler = actionPointer;

            s_CustomAutoCompleteActions[paramType].Add(action);
        }

        public Scintilla GetInit()
        {
            return sciInit;
        }

        public Scintilla GetKB()
        {
            return sciKB;
        }

        public Scintilla GetExit()
        {
            return sciExit;
        }

        public void SetTextInit(string text)
        {
            // Read-only is lifted only for the assignment and then restored, so loading text
            // leaves editability unchanged. Emptying the undo buffer keeps undo from stepping back
            // past the loaded text.
            bool wasReadOnly = sciInit.IsReadOnly;
            sciInit.IsReadOnly = false;
            sciInit.Text = text;
            sciInit.IsReadOnly = wasReadOnly;
            sciInit.UndoRedo.EmptyUndoBuffer();
        }

        public void SetTextKB(string text)
        {
            bool wasReadOnly = sciKB.IsReadOnly;
            sciKB.IsReadOnly = false;
            sciKB.Text = text;
            sciKB.IsReadOnly = wasReadOnly;
            sciKB.UndoRedo.EmptyUndoBuffer();
        }

        public void SetTextExit(string text)
        {
            bool wasReadOnly = sciExit.IsReadOnly;
            sciExit.IsReadOnly = false;
            sciExit.Text = text;
            sciExit.IsReadOnly = wasReadOnly;
            sciExit.UndoRedo.EmptyUndoBuffer();
        }

        public void SetWriteable(bool writeable)
        {
            // The two buttons are mutually exclusive: Check Out is enabled only while the editors
            // are read-only, and Check In only while they are writable.
            sciInit.IsReadOnly = !writeable;
            sciKB.IsReadOnly = !writeable;
            sciExit.IsReadOnly = !writeable;
            btnCheckOut.Enabled = !writeable;
            btnCheckIn.Enabled = writeable;
        }

        public void SetFocusToScintilla(ESection index)
        {
            // Any value other than Init or KB focuses the EXIT editor.
            switch (index)
            {
                case ESection.eSection_Init:
                    sciInit.Focus();
                    break;
                case ESection.eSection_KB:
                    sciKB.Focus();
                    break;
                default:
                    sciExit.Focus();
                    break;
            }
        }
        public void AddCheckOutListener(EventHandler handler)
        {
            btnCheckOut.Click += handler;
        }

        public void AddTextChangedHandler(EventHandler handler)
        {
            sciInit.TextChanged += handler;
            sciKB.TextChanged += handler;
            sciExit.TextChanged += handler;
        }

        public void AddPreKeyDownListener(PreviewKeyDownEventHandler handler)
        {
            sciInit.PreviewKeyDown += handler;
            sciKB.PreviewKeyDown += handler;
            sciExit.PreviewKeyDown += handler;
        }

        public void AddCheckInListener(EventHandler handler)
        {
            btnCheckIn.Click += handler;
        }

        public void Highlight(ESection scintillaIndex, Range range)
        {
            Scintilla scintilla;
            // Unlike SetFocusToScintilla, an unknown section does nothing here.
            switch (scintillaIndex)
            {
                case ESection.eSection_Init:
                    scintilla = sciInit;
                    break;
                case ESection.eSection_KB:
                    scintilla = sciKB;
                    break;
                case ESection.eSection_Exit:
                    scintilla = sciExit;
                    break;
                default:
                    return;
            }
            List<Range> ranges = new List<Range>();
            // Rebuilding the range with the same bounds ties it to the chosen editor, so the
            // selection, highlight and caret move land there.
            range = new Range(range.Start, range.End, scintilla);
            ranges.Add(range);
            range.Select();
            scintilla.FindReplace.HighlightAll(ranges);
            scintilla.CurrentPos = range.End;
        }

        private void RegisterCustomAction(Scintilla scintilla, CustomAutoCompleteAction action, int type)
        {
            // ConfigurateScintilla assigns an EditMenu to every editor; the null check skips an
            // editor whose menu was removed.
            EditMenu editMenu = (EditMenu)scintilla.ContextMenuStrip;
            if (editMenu != null)
                editMenu.RegisterCustomItem(type, action.m_Name, action.m_Handler);

        }

        private void RegisterCustomAutoCompleteActions()
        {
            // i always equals j, so each action is registered under the paramType it was stored
            // with; null padding slots are skipped.
            int i = 0;
            for (int j = 0; j < s_CustomAutoCompleteActions.Count; ++j, ++i)
            {
                List<CustomAutoCompleteAction> actions = s_CustomAutoCompleteActions[j];

                if (actions == null) // Maybe just empty action list so no elements in here at all
                    continue;

                foreach (CustomAutoCompleteAction action in actions)
                {
                    RegisterCustomAction(sciInit, action, i);
                    RegisterCustomAction(sciKB, action, i);
                    RegisterCustomAction(sciExit, action, i);
                }
            }
        }

        /// <summary>
        /// Wires tooltip refresh on key-up and click, lets IntelliSense set up the editor, and
        /// disables Scintilla's own popup so the EditMenu serves as the context menu. It also turns
        /// margin 2 into a 15-pixel fold margin handled by scintilla_MarginClick.
        /// </summary>
        private void ConfigurateScintilla(Scintilla scintilla)
        {
            scintilla.MouseClick += scintilla_MouseClick;
            scintilla.KeyUp += scintilla_KeyUp;
            StoryEditorBackend.Instance.GetIntelliSense().InitScintilla(scintilla);
            scintilla.NativeInterface.UsePopUp(false);

            scintilla.ContextMenuStrip = new EditMenu(scintilla);

            scintilla.Margins.Margin2.Width = 15;
            scintilla.Margins.Margin2.IsFoldMargin = true;

            scintilla.MarginClick += scintilla_MarginClick;
            scintilla.Folding.IsEnabled = true;


        }

        void scintilla_KeyUp(object sender, KeyEventArgs e)
        {
            // The tooltip is recomputed after every key release and mouse click, using the editor
            // that raised the event.
            lblTooltip.Text = StoryEditorBackend.Instance.GetIntelliSense().GetTooltip((Scintilla)sender);
        }

        void scintilla_MouseClick(object sender, MouseEventArgs e)
        {
            lblTooltip.Text = StoryEditorBackend.Instance.GetIntelliSense().GetTooltip((Scintilla)sender);
        }

        void scintilla_MarginClick(object sender, MarginClickEventArgs e)
        {
            // Clicking a fold point flips the visibility of each following line whose fold level
            // is exactly one deeper, stopping at the first line with any other level. Example: a
            // header at level n followed by lines at n+1, n+1 and then n toggles only those two
            // lines. Deeper nested lines end the run, and if the next line is not at n+1 nothing
            // is toggled.
            if (e.Line.IsFoldPoint)
            {
                Line lineToToggle = e.Line;

                // Folding for functions
                if (lineToToggle.Next != null && lineToToggle.Next.FoldLevel == e.Line.FoldLevel + 1)
                {
                    do
                    {
                        lineToToggle = lineToToggle.Next;
                        lineToToggle.IsVisible = !lineToToggle.IsVisible;
                    }
                    while (lineToToggle.Next != null && lineToToggle.Next.FoldLevel == e.Line.FoldLevel + 1);
                }
            }
        }

        private void OnSciInitClicked(object sender, EventArgs e)
        {
            // Clicking an editor resets its current-line background to white.
            sciInit.Caret.CurrentLineBackgroundColor = Color.White;
        }

        private void OnSciKBClicked(object sender, EventArgs e)
        {
            sciKB.Caret.CurrentLineBackgroundColor = Color.White;
        }

        private void OnSciExitClicked(object sender, EventArgs e)
        {
            sciExit.Caret.CurrentLineBackgroundColor = Color.White;
        }

        /// <summary>
        /// Releases designer-owned components only when disposing explicitly, then defers to the
        /// base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. WinForms docks controls in reverse order of addition, so the
        /// tooltip docks first at the top, then INIT at the top, the buttons at the bottom, and
        /// EXIT above the buttons, with KB filling the remainder. Changing the Controls.Add order
        /// changes the layout. Inside each section panel the editor is added before its label, so
        /// the label takes the top and the editor fills the rest.
        /// </summary>
        void InitializeComponent()
        {
            this.lblTooltip = new System.Windows.Forms.Label();
            this.lblInit = new System.Windows.Forms.Label();
            this.lblKB = new System.Windows.Forms.Label();
            this.lblExit = new System.Windows.Forms.Label();
            this.sciInit = new Scintilla();
            this.pnlButtonHolder = new System.Windows.Forms.Panel();
            this.btnCheckIn = new System.Windows.Forms.Button();
            this.btnCheckOut = new System.Windows.Forms.Button();
            this.pnlInit = new System.Windows.Forms.Panel();
            this.pnlKB = new System.Windows.Forms.Panel();
            this.sciKB = new Scintilla();
            this.pnlExit = new System.Windows.Forms.Panel();
            this.sciExit = new Scintilla();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.splFirstSecond = new System.Windows.Forms.Splitter();
            this.splSecondThird = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.sciInit)).BeginInit();
            this.pnlButtonHolder.SuspendLayout();
            this.pnlInit.SuspendLayout();
            this.pnlKB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sciKB)).BeginInit();
            this.pnlExit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sciExit)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTooltip
            // 
            this.lblTooltip.AutoSize = true;
            this.lblTooltip.BackColor = System.Drawing.SystemColors.Control;
            this.lblTooltip.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTooltip.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblTooltip.Location = new System.Drawing.Point(0, 0);
            this.lblTooltip.Name = "lblTooltip";
            this.lblTooltip.Size = new System.Drawing.Size(61, 13);
            this.lblTooltip.TabIndex = 0;
            this.lblTooltip.Text = "labelTooltip";
            // 
            // lblInit
            // 
            this.lblInit.AutoSize = true;
            this.lblInit.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInit.Location = new System.Drawing.Point(0, 0);
            this.lblInit.Name = "lblInit";
            this.lblInit.Size = new System.Drawing.Size(28, 13);
            this.lblInit.TabIndex = 0;
            this.lblInit.Text = "INIT";
            // 
            // lblKB
            // 
            this.lblKB.AutoSize = true;
            this.lblKB.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblKB.Location = new System.Drawing.Point(0, 0);
            this.lblKB.Name = "lblKB";
            this.lblKB.Size = new System.Drawing.Size(21, 13);
            this.lblKB.TabIndex = 0;
            this.lblKB.Text = "KB";
            // 
            // lblExit
            // 
            this.lblExit.AutoSize = true;
            this.lblExit.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblExit.Location = new System.Drawing.Point(0, 0);
            this.lblExit.Name = "lblExit";
            this.lblExit.Size = new System.Drawing.Size(31, 13);
            this.lblExit.TabIndex = 0;
            this.lblExit.Text = "EXIT";
            // 
            // sciInit
            // 
            this.sciInit.AutoComplete.DropRestOfWord = true;
            this.sciInit.AutoComplete.IsCaseSensitive = false;
            this.sciInit.AutoComplete.ListString = "";
            this.sciInit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sciInit.Location = new System.Drawing.Point(0, 13);
            this.sciInit.Margins.Margin0.Width = 30;
            this.sciInit.Margins.Margin1.Width = 0;
            this.sciInit.Name = "sciInit";
            this.sciInit.Size = new System.Drawing.Size(536, 135);
            this.sciInit.TabIndex = 1;
            this.sciInit.Click += new System.EventHandler(this.OnSciInitClicked);
            // 
            // pnlButtonHolder
            // 
            this.pnlButtonHolder.Controls.Add(this.btnCheckIn);
            this.pnlButtonHolder.Controls.Add(this.btnCheckOut);
            this.pnlButtonHolder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonHolder.Location = new System.Drawing.Point(0, 627);
            this.pnlButtonHolder.Name = "pnlButtonHolder";
            this.pnlButtonHolder.Size = new System.Drawing.Size(536, 32);
            this.pnlButtonHolder.TabIndex = 0;
            // 
            // btnCheckIn
            // 
            this.btnCheckIn.Location = new System.Drawing.Point(84, 3);
            this.btnCheckIn.Name = "btnCheckIn";
            this.btnCheckIn.Size = new System.Drawing.Size(75, 23);
            this.btnCheckIn.TabIndex = 5;
            this.btnCheckIn.Text = "Check In";
            this.btnCheckIn.UseVisualStyleBackColor = true;
            // 
            // btnCheckOut
            // 
            this.btnCheckOut.Location = new System.Drawing.Point(3, 3);
            this.btnCheckOut.Name = "btnCheckOut";
            this.btnCheckOut.Size = new System.Drawing.Size(75, 23);
            this.btnCheckOut.TabIndex = 4;
            this.btnCheckOut.Text = "Check Out";
            this.btnCheckOut.UseVisualStyleBackColor = true;
            // 
            // pnlInit
            // 
            this.pnlInit.Controls.Add(this.sciInit);
            this.pnlInit.Controls.Add(this.lblInit);
            this.pnlInit.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInit.Location = new System.Drawing.Point(0, 13);
            this.pnlInit.Name = "pnlInit";
            this.pnlInit.Size = new System.Drawing.Size(536, 148);
            this.pnlInit.TabIndex = 0;
            // 
            // pnlKB
            // 
            this.pnlKB.Controls.Add(this.sciKB);
            this.pnlKB.Controls.Add(this.lblKB);
            this.pnlKB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlKB.Location = new System.Drawing.Point(0, 171);
            this.pnlKB.Name = "pnlKB";
            this.pnlKB.Size = new System.Drawing.Size(536, 331);
            this.pnlKB.TabIndex = 0;
            // 
            // sciKB
            // 
            this.sciKB.AutoComplete.DropRestOfWord = true;
            this.sciKB.AutoComplete.IsCaseSensitive = false;
            this.sciKB.AutoComplete.ListString = "";
            this.sciKB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sciKB.Location = new System.Drawing.Point(0, 13);
            this.sciKB.Margins.Margin0.Width = 30;
            this.sciKB.Margins.Margin1.Width = 0;
            this.sciKB.Name = "sciKB";
            this.sciKB.Size = new System.Drawing.Size(536, 318);
            this.sciKB.TabIndex = 2;
            this.sciKB.Click += new System.EventHandler(this.OnSciKBClicked);
            // 
            // pnlExit
            // 
            this.pnlExit.Controls.Add(this.sciExit);
            this.pnlExit.Controls.Add(this.lblExit);
            this.pnlExit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlExit.Location = new System.Drawing.Point(0, 512);
            this.pnlExit.Name = "pnlExit";
            this.pnlExit.Size = new System.Drawing.Size(536, 115);
            this.pnlExit.TabIndex = 0;
            // 
            // sciExit
            // 
            this.sciExit.AutoComplete.DropRestOfWord = true;
            this.sciExit.AutoComplete.IsCaseSensitive = false;
            this.sciExit.AutoComplete.ListString = "";
            this.sciExit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sciExit.Location = new System.Drawing.Point(0, 13);
            this.sciExit.Margins.Margin0.Width = 30;
            this.sciExit.Margins.Margin1.Width = 0;
            this.sciExit.Name = "sciExit";
            this.sciExit.Size = new System.Drawing.Size(536, 102);
            this.sciExit.TabIndex = 3;
            this.sciExit.Click += new System.EventHandler(this.OnSciExitClicked);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // splFirstSecond
            // 
            this.splFirstSecond.Dock = System.Windows.Forms.DockStyle.Top;
            this.splFirstSecond.Location = new System.Drawing.Point(0, 161);
            this.splFirstSecond.Name = "splFirstSecond";
            this.splFirstSecond.Size = new System.Drawing.Size(536, 10);
            this.splFirstSecond.TabIndex = 0;
            this.splFirstSecond.TabStop = false;
            // 
            // splSecondThird
            // 
            this.splSecondThird.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splSecondThird.Location = new System.Drawing.Point(0, 502);
            this.splSecondThird.Name = "splSecondThird";
            this.splSecondThird.Size = new System.Drawing.Size(536, 10);
            this.splSecondThird.TabIndex = 0;
            this.splSecondThird.TabStop = false;
            // 
            // StoryPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlKB);
            this.Controls.Add(this.splSecondThird);
            this.Controls.Add(this.pnlExit);
            this.Controls.Add(this.splFirstSecond);
            this.Controls.Add(this.pnlButtonHolder);
            this.Controls.Add(this.pnlInit);
            this.Controls.Add(this.lblTooltip);
            this.Name = "StoryPanel";
            this.Size = new System.Drawing.Size(536, 659);
            ((System.ComponentModel.ISupportInitialize)(this.sciInit)).EndInit();
            this.pnlButtonHolder.ResumeLayout(false);
            this.pnlInit.ResumeLayout(false);
            this.pnlInit.PerformLayout();
            this.pnlKB.ResumeLayout(false);
            this.pnlKB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sciKB)).EndInit();
            this.pnlExit.ResumeLayout(false);
            this.pnlExit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sciExit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
