/*
 * Edits a list of rich-text lines and applies bold, italic and underline to the selection of the
 * line in use. Each MTextLine sits in a top-down flow panel; the panel subscribes to its
 * selection, text and selection-change events. Clicking a style toggle restyles the selected
 * line's selection, and moving the selection sets the toggles to its font under m_BlockChange, so
 * the two directions never loop. Adding, removing or editing a line raises TextsUpdated, except
 * while TextLines is being replaced. TextLines converts to and from MTaggedTextLine, with the text
 * carried as HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlreRio
{
    public class MMultilineTextEditPanel : UserControl
    {
        /// <summary>
        /// True only inside the TextLines setter.
        /// </summary>
        private bool m_Updating;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private CheckBox m_Underline;
        private CheckBox m_Bold;
        private CheckBox m_Italic;
        private FlowLayoutPanel m_Texts;

        /// <summary>
        /// The line that last raised OnSelected; the style toggles act on it. It is cleared when
        /// that line is removed or the list is rebuilt.
        /// </summary>
        private MTextLine m_CurrentSelectedLine = null;
        private Button m_AddText;
        private ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True while the toggles are only mirroring a selection's font.
        /// </summary>
        private bool m_BlockChange = false;
        /// <summary>
        /// Kept so lines added later get the same setting as the existing ones.
        /// </summary>
        private bool m_AddColorTags;

        public MMultilineTextEditPanel()
        {
            try
            {
                InitializeComponent();
                m_BlockChange = false;
                m_CurrentSelectedLine = null;

                // The panel starts with one line, which is made undeletable because it is the only
                // one.
                AddTextLine();

                m_Updating = false;
            }
            catch
            {
                // Releases what was already created before the exception is rethrown.
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Creates a line, hooks its three events and applies the color-tag setting. Trace: the
        /// first call finds 0 lines and ends with 1 undeletable line; the second finds 1, makes it
        /// deletable, and adds a deletable second line.
        /// </summary>
        public MTextLine AddTextLine()
        {
            var line = new MTextLine();
            line.ParentEditor = this;
            line.OnSelected += new EventHandler(this.OnEntrySelected);
            line.TextUpdated += new EventHandler(this.OnEntryTextUpdated);
            line.OnTextSelectionChanged += new EventHandler(m_TextBox_SelectionChanged);
            line.AddColorTags(m_AddColorTags);

            // When a second line is about to be added, the first line becomes deletable too; the
            // panel keeps at least one line that cannot be removed.
            if (m_Texts.Controls.Count == 1)
                ((MTextLine)m_Texts.Controls[0]).CanBeDeleted = true;

            m_Texts.Controls.Add(line);
            // A new line is deletable exactly when it is not the only line.
            if (m_Texts.Controls.Count > 1)
            {                
                line.CanBeDeleted = true;
            }
            else
            {
                line.CanBeDeleted = false;
            }

            // Suppressed while the TextLines setter rebuilds the list, so a bulk load raises no
            // per-line events.
            ThrowTextsUpdated();

            return line;
        }

        public void RemoveTextLine(MTextLine line)
        {
            // A line that is not in the panel gives -1 and is ignored.
            int index = m_Texts.Controls.IndexOf(line);
            if (index >= 0)
            {
                // Unsubscribing with new delegate instances works because delegates compare equal
                // on target and method.
                line.OnSelected -= new EventHandler(this.OnEntrySelected);
                line.TextUpdated -= new EventHandler(this.OnEntryTextUpdated);
                line.OnTextSelectionChanged -= new EventHandler(m_TextBox_SelectionChanged);
                // Clears the selection so style toggles no longer apply to a line that has left
                // the panel.
                if (line == m_CurrentSelectedLine)
                    m_CurrentSelectedLine = null;

                m_Texts.Controls.RemoveAt(index);

                // With only one line left, it is made undeletable again so the panel never becomes
                // empty through the UI.
                if (m_Texts.Controls.Count == 1)
                    ((MTextLine)m_Texts.Controls[0]).CanBeDeleted = false;

                ThrowTextsUpdated();
            }
        }

        public void AddColorTags(bool add)
        {
            m_AddColorTags = add;
            // Applies the setting to the existing lines as well.
            foreach(MTextLine i in m_Texts.Controls)
                i.AddColorTags(add);
        }

        public List<MTaggedTextLine> TextLines
        {
            get
            {
                // A fresh list is built on every read, so changing the returned list does not
                // change the panel.
                List<MTaggedTextLine> texts = new List<MTaggedTextLine>();
                foreach(MTextLine i in m_Texts.Controls)
                {
                    MTaggedTextLine line = new MTaggedTextLine ();
                    // Text is read back as HTML so the bold, italic and underline styling
                    // survives; the string handle travels in the control's Tag.
                    line.Text = i.GetHTMLText();
                    line.Stub = i.Stub;
                    line.StringHandle = (String)i.Tag;
                    texts.Add(line);
                }
                return texts;
            }
            set
            {
                // Blocks TextsUpdated for every AddTextLine call below; the flag is reset only
                // after the loop, so an exception here leaves events suppressed.
                m_Updating = true;
                this.SuspendLayout();
                // Controls.Clear removes the lines without unhooking their handlers the way
                // RemoveTextLine does.
                var oldLines = m_Texts.Controls.Cast<Control>().ToList();
                m_Texts.Controls.Clear();
                m_CurrentSelectedLine = null;
                foreach (Control oldLine in oldLines)
                    oldLine.Dispose();
                // An empty list leaves the panel with no lines at all, unlike the constructor,
                // which always leaves one.
                foreach(MTaggedTextLine line in value)
                {
                    // Lines are added one at a time, so the deletable flags end up the same as if
                    // the user had added them.
                    MTextLine l = AddTextLine();
                    l.SetHTMLText(line.Text);
                    l.SetTranslatedText(line.TranslatedText);
                    l.Stub = line.Stub;
                    l.Tag = line.StringHandle;               
                }
                this.ResumeLayout(true);
                m_Updating = false;
            }
        }

        public event EventHandler TextsUpdated;
        /// <summary>
        /// Raises the event only outside a bulk load and only when there are subscribers.
        /// </summary>
        private void ThrowTextsUpdated()
        {
            if (!m_Updating)
                TextsUpdated?.Invoke(this, new EventArgs());
        }
       
        /// <summary>
        /// Only one line stays selected: the previous line is deselected unless it raised the event
        /// again itself.
        /// </summary>
        private void OnEntrySelected(object sender, EventArgs e)
        {
            // The previous line is deselected before the sender is stored, so at most one line
            // shows as selected.
            var currentLine = m_CurrentSelectedLine;
            if (currentLine != null)
            {
                if(currentLine != sender)
                    currentLine.Select(false);
            }

            // The sender must be an MTextLine; any other sender makes the cast throw.
            m_CurrentSelectedLine = (MTextLine)sender;
        }

        private void OnEntryTextUpdated(object sender, EventArgs e)
        {
            // Every text edit in any line is passed on as a change to the whole panel.
            ThrowTextsUpdated();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_AddText = new System.Windows.Forms.Button();
            this.m_Bold = new System.Windows.Forms.CheckBox();
            this.m_Italic = new System.Windows.Forms.CheckBox();
            this.m_Underline = new System.Windows.Forms.CheckBox();
            this.m_Texts = new System.Windows.Forms.FlowLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Texts, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(743, 351);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_AddText);
            this.panel1.Controls.Add(this.m_Bold);
            this.panel1.Controls.Add(this.m_Italic);
            this.panel1.Controls.Add(this.m_Underline);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(743, 20);
            this.panel1.TabIndex = 1;
            this.panel1.VisibleChanged += new System.EventHandler(this.panel1_VisibleChanged);
            // 
            // m_AddText
            // 
            this.m_AddText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AddText.Location = new System.Drawing.Point(679, 0);
            this.m_AddText.Name = "m_AddText";
            this.m_AddText.Size = new System.Drawing.Size(61, 19);
            this.m_AddText.TabIndex = 6;
            this.m_AddText.Text = "Add";
            this.toolTip1.SetToolTip(this.m_AddText, "Add Text Line");
            this.m_AddText.UseVisualStyleBackColor = true;
            this.m_AddText.Click += new System.EventHandler(this.m_AddText_Click);
            // 
            // m_Bold
            // 
            this.m_Bold.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_Bold.Location = new System.Drawing.Point(0, 0);
            this.m_Bold.Name = "m_Bold";
            this.m_Bold.Size = new System.Drawing.Size(19, 19);
            this.m_Bold.TabIndex = 4;
            this.m_Bold.Text = "B";
            this.m_Bold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_Bold.UseVisualStyleBackColor = true;
            this.m_Bold.CheckedChanged += new System.EventHandler(this.m_Bold_CheckedChanged);
            // 
            // m_Italic
            // 
            this.m_Italic.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_Italic.Location = new System.Drawing.Point(20, 0);
            this.m_Italic.Name = "m_Italic";
            this.m_Italic.Size = new System.Drawing.Size(19, 19);
            this.m_Italic.TabIndex = 3;
            this.m_Italic.Text = "I";
            this.m_Italic.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_Italic.UseVisualStyleBackColor = true;
            this.m_Italic.CheckedChanged += new System.EventHandler(this.m_Italic_CheckedChanged);
            // 
            // m_Underline
            // 
            this.m_Underline.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_Underline.Location = new System.Drawing.Point(40, 0);
            this.m_Underline.Name = "m_Underline";
            this.m_Underline.Size = new System.Drawing.Size(19, 19);
            this.m_Underline.TabIndex = 2;
            this.m_Underline.Text = "U";
            this.m_Underline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_Underline.UseVisualStyleBackColor = true;
            this.m_Underline.CheckedChanged += new System.EventHandler(this.m_Underline_CheckedChanged);
            // 
            // m_Texts
            // 
            this.m_Texts.AutoScroll = true;
            this.m_Texts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Texts.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_Texts.Location = new System.Drawing.Point(3, 23);
            this.m_Texts.Name = "m_Texts";
            this.m_Texts.Size = new System.Drawing.Size(737, 325);
            this.m_Texts.TabIndex = 2;
            this.m_Texts.WrapContents = false;
            // 
            // MMultilineTextEditPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "MMultilineTextEditPanel";
            this.Size = new System.Drawing.Size(743, 351);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void m_Underline_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTextFont();
        }

        private void m_Bold_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTextFont();
        }

        private void m_Italic_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTextFont();
        }

        void UpdateTextFont()
        {
            // Set while the toggles are being synced from a selection, so that syncing does not
            // write a font back into the text.
            if (!m_BlockChange)
            {
                // Bits match FontStyle: Bold 1, Italic 2, Underline 4. Bold and underline checked
                // gives 1 | 4 = 5.
                uint newStyle = 0;
                newStyle = m_Bold.Checked ? (uint)1 : (uint)0;
                newStyle = newStyle | (m_Italic.Checked ? (uint)2 : (uint)0);
                newStyle = newStyle | (m_Underline.Checked ? (uint)4 : (uint)0);

                // With no line selected, the toggles only change their own state.
                var currentLine = m_CurrentSelectedLine;
                if (currentLine != null)
                {
                    // SelectionFont is null when the selection mixes fonts; the box's base font is
                    // used then, and the whole selection takes one style.
                    if (currentLine.RichTextBox.SelectionFont != null)
                        m_CurrentSelectedLine.RichTextBox.SelectionFont = new System.Drawing.Font(m_CurrentSelectedLine.RichTextBox.SelectionFont, (System.Drawing.FontStyle)newStyle);
                    else
                        m_CurrentSelectedLine.RichTextBox.SelectionFont = new System.Drawing.Font(m_CurrentSelectedLine.RichTextBox.Font, (System.Drawing.FontStyle)newStyle);
                    // Focus goes back to the text box so clicking a toggle does not leave the
                    // caret in the toolbar.
                    m_CurrentSelectedLine.RichTextBox.Focus();
                }
            }
        }


        /// <summary>
        /// Wired to every line's OnTextSelectionChanged; when the sender is not a RichTextBox, the
        /// toggles are left as they were.
        /// </summary>
        private void m_TextBox_SelectionChanged(object sender, EventArgs e)
        {
            var box = sender as RichTextBox;
            if (box != null)
            {
                bool bold = false, italic = false, underline = false;
                // A mixed selection has no SelectionFont, so all three toggles show unchecked.
                if (box.SelectionFont != null)
                {
                    bold = box.SelectionFont.Bold;
                    italic = box.SelectionFont.Italic;
                    underline = box.SelectionFont.Underline;
                }

                
                // Each Checked assignment fires CheckedChanged; the block flag stops
                // UpdateTextFont from restyling the text while the buttons only mirror it.
                m_BlockChange = true;
                if (bold)
                    m_Bold.Checked = true;
                else
                    m_Bold.Checked = false;

                if (italic)
                    m_Italic.Checked = true;
                else
                    m_Italic.Checked = false;

                if (underline)
                    m_Underline.Checked = true;
                else
                    m_Underline.Checked = false;
                m_BlockChange = false;

            }
        }


        private void m_TextBox_VisibleChanged(object sender, EventArgs e)
        {
            m_BlockChange = false;
        }

        private void panel1_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds a line at the end; this raises TextsUpdated because m_Updating is false here.
        /// </summary>
        private void m_AddText_Click(object sender, EventArgs e)
        {
            AddTextLine();
        }
    }
}
