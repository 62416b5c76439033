/*
 * Implements two Windows Forms editors for tagged dialog text. MTagTextEdit is a form that shows
 * one MTaggedTextControl per tagged text in a flow panel. It numbers the controls from 1 in
 * display order and raises ContentsUpdated when texts are added, removed, reordered or edited, but
 * not while a whole list is being loaded. Controls can be dragged to reorder them within a form or
 * dropped on another form to copy them. MTextEditPanel pairs a rich text box with bold, italic and
 * underline toggles that follow the selection, and converts between RTF and tagged text through
 * GlobalFunctions. MFlagListContainer wraps a flag panel so it shows as its FlagType text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using AlnoTix;
using DortaLor;
using BelraLor;

namespace AlreRio
{
    /// <summary>
    /// Set TargetNode before adding texts: every path that creates a text control reads
    /// m_ParentNode.Properties.ParentDialog and throws if no node is set.
    /// </summary>
    public class MTagTextEdit : Form
    {
        public MTagTextEdit()
            : this(false)
        {
        }
        /// <summary>
        /// A read-only editor disables the toolbar panel holding the Add button, and each text
        /// control is created disabled. If InitializeComponent or the wiring after it throws, the
        /// finally block disposes the half-built form.
        /// </summary>
        public MTagTextEdit([MarshalAs(UnmanagedType.U1)] bool @readonly)
            : base()
        {
            bool constructed = false;
            try
            {
                InitializeComponent();
                this.isReadOnly = @readonly;
                this.panel1.Enabled = !@readonly;
                this.m_Populating = false;
                this.m_ParentNode = null;
                // Both activation and Enter refresh speakers on every text control, so speaker
                // lists pick up changes made while another window was active.
                this.Activated += new EventHandler(this.MTagTextEdit_Enter);
                this.Deactivate += new EventHandler(this.MTagTextEdit_OnDeactivated);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Add and remove are synchronized on the instance, so subscribers attached from several
        /// threads do not lose each other's delegates.
        /// </summary>
        public event EventHandler ContentsUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_ContentsUpdated = (EventHandler)Delegate.Combine(this.m_ContentsUpdated, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_ContentsUpdated = (EventHandler)Delegate.Remove(this.m_ContentsUpdated, value);
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        [SpecialName]
        protected void raise_ContentsUpdated(object sender, EventArgs e)
        {
            EventHandler handler = this.m_ContentsUpdated;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        private void DisposeComponents()
        {
            IContainer container = this.components;
            if (container != null)
            {
                container.Dispose();
            }
        }
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.m_AddTagText = new Button();
            this.m_TagTextsPanel = new FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.BackColor = SystemColors.GradientActiveCaption;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_TagTextsPanel, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(0x46f, 0x1e5);
            this.tableLayoutPanel1.TabIndex = 0;
            this.panel1.BackColor = SystemColors.ControlLight;
            this.panel1.Controls.Add(this.m_AddTagText);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x46f, 30);
            this.panel1.TabIndex = 1;
            this.m_AddTagText.Location = new Point(3, 3);
            this.m_AddTagText.Name = "m_AddTagText";
            this.m_AddTagText.Size = new Size(40, 0x17);
            this.m_AddTagText.TabIndex = 0;
            this.m_AddTagText.Text = "Add";
            this.m_AddTagText.UseVisualStyleBackColor = true;
            this.m_AddTagText.Click += new EventHandler(this.m_AddTagText_Click);
            this.m_TagTextsPanel.AllowDrop = true;
            this.m_TagTextsPanel.AutoScroll = true;
            this.m_TagTextsPanel.BackColor = SystemColors.ControlDark;
            this.m_TagTextsPanel.Dock = DockStyle.Fill;
            this.m_TagTextsPanel.Location = new Point(3, 0x21);
            this.m_TagTextsPanel.Name = "m_TagTextsPanel";
            this.m_TagTextsPanel.Size = new Size(0x469, 0x1c1);
            this.m_TagTextsPanel.TabIndex = 2;
            this.m_TagTextsPanel.ControlRemoved += new ControlEventHandler(this.m_TagTextsPanel_ControlRemoved);
            this.m_TagTextsPanel.DragDrop += new DragEventHandler(this.m_TagTextsPanel_DragDrop);
            this.m_TagTextsPanel.DragEnter += new DragEventHandler(this.m_TagTextsPanel_DragEnter);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.AutoScroll = true;
            this.BackColor = SystemColors.InactiveCaption;
            base.ClientSize = new Size(0x46f, 0x1e5);
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "MTagTextEdit";
            this.Text = "Edit Tagged Texts";
            base.FormClosing += new FormClosingEventHandler(this.MTagTextEdit_FormClosing);
            base.Enter += new EventHandler(this.MTagTextEdit_Enter);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// A user close hides the form instead of destroying it, so the same instance and its
        /// controls can be shown again. Closes for any other reason, such as application exit, go
        /// ahead.
        /// </summary>
        private void MTagTextEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                base.Hide();
            }
        }

        /// <summary>
        /// This is the single gate for ContentsUpdated. It is also used as the handler for each
        /// control's TextLinesChanged and RulesChanged. While the TaggedTexts setter is loading
        /// (m_Populating), all notifications are dropped, including those from ControlRemoved
        /// during the clear.
        /// </summary>
        public void ThrowContentsUpdated(object sender, EventArgs e)
        {
            if (!this.m_Populating)
            {
                this.raise_ContentsUpdated(this, new EventArgs());
            }
        }

        /// <summary>
        /// TextIndex is read after the Add, so the new control gets the 1-based count. With two
        /// texts present it becomes 3. The update fires before the change handlers are attached, so
        /// it reports the addition itself.
        /// </summary>
        private void m_AddTagText_Click(object sender, EventArgs e)
        {
            MTaggedTextControl control = new MTaggedTextControl();
            control.InitForDialog(this.m_ParentNode.Properties.ParentDialog);
            this.m_TagTextsPanel.Controls.Add(control);
            this.ThrowContentsUpdated(this, new EventArgs());
            control.TextLinesChanged += new EventHandler(this.ThrowContentsUpdated);
            control.RulesChanged += new EventHandler(this.ThrowContentsUpdated);
            control.TextIndex = this.m_TagTextsPanel.Controls.Count;
            control.Enabled = !this.isReadOnly;
        }

        /// <summary>
        /// Numbering follows the panel's child order, starting at 1. Every child is cast to
        /// MTaggedTextControl, so the panel must hold nothing else.
        /// </summary>
        public void UpdateTextIndices()
        {
            int textIndex = 1;
            IEnumerator enumerator = this.m_TagTextsPanel.Controls.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ((MTaggedTextControl)enumerator.Current).TextIndex = textIndex;
                    textIndex++;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Setting a node retitles the window, for example "Edit Tagged Texts for node Intro (
        /// &lt;uuid&gt; )". Setting null clears the node but leaves the old title.
        /// </summary>
        public MDialogNode TargetNode
        {
            get
            {
                return this.m_ParentNode;
            }
            set
            {
                this.m_ParentNode = value;
                if (value != null)
                {
                    this.Text = string.Concat(new object[] { "Edit Tagged Texts for node ", value.LogicalName, " ( ", value.Properties.UUID, " )" });
                }
            }
        }

        /// <summary>
        /// The getter returns a new list of each control's TaggedText in display order.
        /// </summary>
        public List<MTaggedText> TaggedTexts
        {
            get
            {
                IEnumerator enumerator;
                IDisposable disposable = null;
                List<MTaggedText> list = new List<MTaggedText>();
                enumerator = this.m_TagTextsPanel.Controls.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        MTaggedTextControl current = (MTaggedTextControl)enumerator.Current;
                        list.Add(current.TaggedText);
                    }
                }
                finally
                {
                    disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                return list;
            }
            set
            {
                // The setter replaces all controls and raises no ContentsUpdated, because
                // m_Populating stays true until the end.
                this.m_Populating = true;
                this.SuspendLayout();
                // The loop runs backwards so that removing a control, which shifts later indices,
                // never skips one.
                for (int i = this.m_TagTextsPanel.Controls.Count - 1; i >= 0; i--)
                {
                    MTaggedTextControl control = (MTaggedTextControl)this.m_TagTextsPanel.Controls[i];
                    control.TextLinesChanged -= new EventHandler(this.ThrowContentsUpdated);
                    control.RulesChanged -= new EventHandler(this.ThrowContentsUpdated);
                    if (control != null)
                    {
                        control.Dispose();
                    }
                }
                // Clear runs after the loop and empties the panel of any children the loop's
                // disposals did not remove.
                this.m_TagTextsPanel.Controls.Clear();
                foreach (MTaggedText text in value)
                {
                    MTaggedTextControl textControl = new MTaggedTextControl();
                    textControl.InitForDialog(this.m_ParentNode.Properties.ParentDialog);
                    textControl.TextLinesChanged += new EventHandler(this.ThrowContentsUpdated);
                    textControl.RulesChanged += new EventHandler(this.ThrowContentsUpdated);
                    textControl.TaggedText = text;
                    // TextIndex is set before the Add, hence Count + 1. This keeps the numbering
                    // 1-based, in step with m_AddTagText_Click and UpdateTextIndices.
                    textControl.TextIndex = this.m_TagTextsPanel.Controls.Count + 1;
                    textControl.Enabled = !this.isReadOnly;
                    this.m_TagTextsPanel.Controls.Add(textControl);
                }
                this.ResumeLayout(true);
                this.m_Populating = false;
            }
        }

        /// <summary>
        /// Builds a control the same way as the TaggedTexts setter but raises ContentsUpdated
        /// afterwards. The drag-drop copy path calls this on the target form.
        /// </summary>
        public void AddText(MTaggedText text)
        {
            MTaggedTextControl control = new MTaggedTextControl();
            control.InitForDialog(this.m_ParentNode.Properties.ParentDialog);
            control.TextLinesChanged += new EventHandler(this.ThrowContentsUpdated);
            control.RulesChanged += new EventHandler(this.ThrowContentsUpdated);
            control.TaggedText = text;
            control.TextIndex = this.m_TagTextsPanel.Controls.Count + 1;
            control.Enabled = !this.isReadOnly;
            this.m_TagTextsPanel.Controls.Add(control);
            this.ThrowContentsUpdated(this, new EventArgs());
        }

        private void MTagTextEdit_Enter(object sender, EventArgs e)
        {
            IEnumerator enumerator = this.m_TagTextsPanel.Controls.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ((MTaggedTextControl)enumerator.Current).RefreshSpeakers();
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Losing activation moves focus to the Add button.
        /// </summary>
        private void MTagTextEdit_OnDeactivated(object sender, EventArgs e)
        {
            this.m_AddTagText.Focus();
        }

        /// <summary>
        /// Any removal, whether by Clear, disposal or drag, renumbers the remaining controls so the
        /// indices stay contiguous from 1.
        /// </summary>
        private void m_TagTextsPanel_ControlRemoved(object sender, ControlEventArgs e)
        {
            this.UpdateTextIndices();
            this.ThrowContentsUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Only MTaggedTextControl payloads are accepted. A control from another panel is offered
        /// as Copy; a control already in this panel is offered as Move, which means reordering.
        /// </summary>
        private void m_TagTextsPanel_DragEnter(object sender, DragEventArgs e)
        {
            MTaggedTextControl data = (MTaggedTextControl)e.Data.GetData(typeof(MTaggedTextControl));
            if (data == null)
            {
                e.Effect = DragDropEffects.None;
            }
            else if (sender != data.Parent)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// e.Data is assumed to hold an MTaggedTextControl, because DragEnter refused any other
        /// payload.
        /// </summary>
        private void m_TagTextsPanel_DragDrop(object sender, DragEventArgs e)
        {
            MTagTextEdit editForm;
            MTaggedTextControl data = (MTaggedTextControl)e.Data.GetData(typeof(MTaggedTextControl));
            if (data.Parent != sender)
            {
                // For a cross-panel drop, the dragged control stays on its own form. A new
                // MTaggedText built from its TaggedText is added to the form that owns the drop
                // panel.
                MTaggedText text = new MTaggedText(data.TaggedText);
                MTagTextEdit edit = ((Control)sender).FindForm() as MTagTextEdit;
                if (edit != null)
                {
                    edit.AddText(text);
                }
            }
            else
            {
                editForm = ((Control)sender).FindForm() as MTagTextEdit;
                if (editForm != null)
                {
                    // Drag coordinates are in screen space, so they are converted to the panel's
                    // client space before the child under the cursor is found.
                    Point location = new Point(e.X, e.Y);
                    Point clientPoint = ((Control)sender).PointToClient(location);
                    Control control = ((Control)sender).GetChildAtPoint(clientPoint);
                    // If the drop lands on empty panel space, no child is found and GetChildIndex
                    // returns -1. SetChildIndex treats -1 as moving the control to the end of the
                    // collection.
                    int childIndex = ((Control)sender).Controls.GetChildIndex(control, false);
                    ((Control)sender).Controls.SetChildIndex(data, childIndex);
                    editForm.UpdateTextIndices();
                    editForm.ThrowContentsUpdated(sender, new EventArgs());
                    ((Control)sender).Invalidate();
                }
            }
        }

        /// <summary>
        /// A managed dispose releases designer components first and then always reaches
        /// base.Dispose(true), even if that release throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try { this.DisposeComponents(); }
                finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }
        }
        /// <summary>
        /// Backing delegate for ContentsUpdated, changed only through the synchronized accessors.
        /// </summary>
        private EventHandler m_ContentsUpdated;
        protected MDialogNode m_ParentNode;
        /// <summary>
        /// True only while the TaggedTexts setter rebuilds the panel; ThrowContentsUpdated drops
        /// notifications while it is set.
        /// </summary>
        protected bool m_Populating;
        private bool isReadOnly;
        private TableLayoutPanel tableLayoutPanel1;
        private Button m_AddTagText;
        private Panel panel1;
        private FlowLayoutPanel m_TagTextsPanel;
        private IContainer components;
    }

    /// <summary>
    /// ToString returns the wrapped panel's FlagType, so wherever the container is rendered as text
    /// it shows the flag type. m_Panel must be set before that happens.
    /// </summary>
    internal class MFlagListContainer
    {
        public MFlagListPanel m_Panel;

        public override string ToString()
        {
            return this.m_Panel.FlagType;
        }
    }

    public class MTextEditPanel : UserControl
    {
        /// <summary>
        /// The opaque, double-buffered painting styles are set after the layout is built. If
        /// construction fails partway, the control is disposed.
        /// </summary>
        public MTextEditPanel()
        {
            bool constructed = false;
            try
            {
                this.InitializeComponent();
                base.SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                this.m_BlockChange = false;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Null or empty input is replaced by a single space before conversion, so TaggedTextToRtf
        /// always receives at least one character. The selection is then collapsed to length 0.
        /// </summary>
        public void SetHTMLText(string str)
        {
            string taggedText = " ";
            if (!string.IsNullOrEmpty(str))
            {
                taggedText = str;
            }
            string rtf = GlobalFunctions.TaggedTextToRtf(taggedText, false);
            this.m_TextBox.Rtf = rtf;
            this.m_TextBox.Select(rtf.Length - 1, 0);
        }

        /// <summary>
        /// This is the inverse of SetHTMLText and converts the box's current RTF back to tagged
        /// text.
        /// </summary>
        public string GetHTMLText()
        {
            return GlobalFunctions.RtfToTaggedText(this.m_TextBox.Rtf, false);
        }

        private void DisposeComponents()
        {
            IContainer container = this.components;
            if (container != null)
            {
                container.Dispose();
            }
        }
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.m_Bold = new CheckBox();
            this.m_Italic = new CheckBox();
            this.m_Underline = new CheckBox();
            this.m_TextBox = new RichTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 0);
            tableLayoutPanel1.Controls.Add(m_TextBox, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 108f));
            tableLayoutPanel1.Size = new Size(0x9a, 0x80);
            tableLayoutPanel1.TabIndex = 0;
            this.panel1.Controls.Add(this.m_Bold);
            this.panel1.Controls.Add(this.m_Italic);
            this.panel1.Controls.Add(this.m_Underline);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x9a, 20);
            this.panel1.TabIndex = 1;
            this.panel1.VisibleChanged += new EventHandler(this.panel1_VisibleChanged);
            this.panel1.Enter += new EventHandler(this.panel1_Enter);
            this.m_Bold.Appearance = Appearance.Button;
            this.m_Bold.Location = new Point(0, 0);
            this.m_Bold.Name = "m_Bold";
            this.m_Bold.Size = new Size(0x13, 0x13);
            this.m_Bold.TabIndex = 4;
            this.m_Bold.Text = "B";
            this.m_Bold.TextAlign = ContentAlignment.MiddleCenter;
            this.m_Bold.UseVisualStyleBackColor = true;
            this.m_Bold.CheckedChanged += new EventHandler(this.m_Bold_CheckedChanged);
            this.m_Italic.Appearance = Appearance.Button;
            this.m_Italic.Location = new Point(20, 0);
            this.m_Italic.Name = "m_Italic";
            this.m_Italic.Size = new Size(0x13, 0x13);
            this.m_Italic.TabIndex = 3;
            this.m_Italic.Text = "I";
            this.m_Italic.TextAlign = ContentAlignment.MiddleCenter;
            this.m_Italic.UseVisualStyleBackColor = true;
            this.m_Italic.CheckedChanged += new EventHandler(this.m_Italic_CheckedChanged);
            this.m_Underline.Appearance = Appearance.Button;
            this.m_Underline.Location = new Point(40, 0);
            this.m_Underline.Name = "m_Underline";
            this.m_Underline.Size = new Size(0x13, 0x13);
            this.m_Underline.TabIndex = 2;
            this.m_Underline.Text = "U";
            this.m_Underline.TextAlign = ContentAlignment.MiddleCenter;
            this.m_Underline.UseVisualStyleBackColor = true;
            this.m_Underline.CheckedChanged += new EventHandler(this.m_Underline_CheckedChanged);
            this.m_TextBox.Anchor = AnchorStyles.Top;
            this.m_TextBox.DetectUrls = false;
            this.m_TextBox.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_TextBox.Location = new Point(3, 0x17);
            this.m_TextBox.Name = "m_TextBox";
            this.m_TextBox.Size = new Size(0x94, 0x65);
            this.m_TextBox.TabIndex = 2;
            this.m_TextBox.Text = "";
            this.m_TextBox.SelectionChanged += new EventHandler(this.m_TextBox_SelectionChanged);
            this.m_TextBox.VisibleChanged += new EventHandler(this.m_TextBox_VisibleChanged);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.None;
            base.Controls.Add(tableLayoutPanel1);
            Name = "MTextEditPanel";
            Size = new Size(0x9a, 0x80);
            tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Focus entering the toolbar panel is passed on to the text box.
        /// </summary>
        private void panel1_Enter(object sender, EventArgs e)
        {
            this.m_TextBox.Focus();
        }

        private void m_Underline_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateTextFont();
        }

        private void m_Bold_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateTextFont();
        }

        private void m_Italic_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateTextFont();
        }

        /// <summary>
        /// The style bits match the System.Drawing.FontStyle values Bold=1, Italic=2 and
        /// Underline=4. For example, Bold and Underline checked gives 1|4 = 5, which is
        /// Bold|Underline. Strikeout is never set.
        /// </summary>
        private void UpdateTextFont()
        {
            // m_BlockChange is set while m_TextBox_SelectionChanged syncs the toggles from the
            // selection. This stops that sync from writing a font back onto the text.
            if (!this.m_BlockChange)
            {
                uint fontStyle = 0;
                fontStyle |= !this.m_Bold.Checked ? ((uint)0) : ((uint)1);
                if (this.m_Italic.Checked)
                {
                    fontStyle |= 2;
                }
                if (this.m_Underline.Checked)
                {
                    fontStyle |= 4;
                }
                // SelectionFont is null when the selection mixes fonts; the box's own font is then
                // used as the base for family and size.
                Font font = this.m_TextBox.SelectionFont ?? this.m_TextBox.Font;
                this.m_TextBox.SelectionFont = new Font(font, (FontStyle)fontStyle);
            }
        }

        /// <summary>
        /// Mirrors the selection's bold, italic and underline state onto the toggles. For a
        /// mixed-font selection (null SelectionFont) the toggles keep their current state.
        /// </summary>
        private void m_TextBox_SelectionChanged(object sender, EventArgs e)
        {
            if (this.m_TextBox.SelectionFont == null)
            {
                return;
            }
            bool bold = this.m_TextBox.SelectionFont.Bold;
            bool italic = this.m_TextBox.SelectionFont.Italic;
            bool underline = this.m_TextBox.SelectionFont.Underline;
            // Setting Checked raises CheckedChanged, so the flag keeps UpdateTextFont from
            // reapplying a font while the toggles are being synced.
            this.m_BlockChange = true;
            if (bold)
            {
                this.m_Bold.Checked = true;
            }
            else
            {
                this.m_Bold.Checked = false;
            }
            if (italic)
            {
                this.m_Italic.Checked = true;
            }
            else
            {
                this.m_Italic.Checked = false;
            }
            if (underline)
            {
                this.m_Underline.Checked = true;
            }
            else
            {
                this.m_Underline.Checked = false;
            }
            this.m_BlockChange = false;
        }

        private void m_TextBox_VisibleChanged(object sender, EventArgs e)
        {
            // Becoming visible or hidden clears the guard, so a leftover true value cannot block
            // later formatting.
            this.m_BlockChange = false;
        }

        /// <summary>
        /// When the control is visible, showing the toolbar panel gives focus to the text box.
        /// </summary>
        private void panel1_VisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible)
            {
                this.m_TextBox.Focus();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private RichTextBox m_TextBox;
        private CheckBox m_Underline;
        private CheckBox m_Bold;
        private CheckBox m_Italic;
        private IContainer components;
        /// <summary>
        /// True only while SelectionChanged writes the toggles; UpdateTextFont does nothing while
        /// it is set.
        /// </summary>
        private bool m_BlockChange;
    }
}
