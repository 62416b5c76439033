/*
 * Presents the variables of an animation blueprint instance as two side-by-side lists, names on
 * the left and values on the right, with a search box above and a vertical scroll bar beside the
 * value list. Assigning AnimationBlueprintInstance subscribes the control to the instance's
 * Reloaded and UpdatedVariables events. A change of instance, of search text or a reload runs the
 * same refresh: item update, layout, scroll bar sizing, then repaint. The scroll offset is kept
 * between zero and the property list's content height minus its visible height, and the scroll bar
 * drives it through its Scroll event.
 */
namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Menus;
    using UiLibrary.Controls;
    using UiLibrary.Styles;

    public class AnimationPreviewEditorControl : UserControl
    {
        /// <summary>
        /// Shown as placeholder text while the box is empty and unfocused; the leading space is
        /// part of the value, and every comparison against the placeholder uses this exact string.
        /// </summary>
        private const string SearchTextBoxDefaultText = " Search";
        private const int SearchTextMaxLength = 100;
        /// <summary>
        /// Width of the scroll bar, also used as its SmallChange and as the largest step for each
        /// mouse-wheel event.
        /// </summary>
        private const int ScrollBarWidth = 19;
        private const int ScrollBarLeftOffset = 2;
        /// <summary>
        /// The splitter will not let the name list or the property list shrink below 100 pixels,
        /// and the name list starts 200 pixels wide.
        /// </summary>
        private const int NameListMinWidth = 100;
        private const int NameListInitialWidth = 200;
        private const int PropertyListMinWidth = 100;
        private const int ListSplitterWidth = 2;

        /// <summary>
        /// Empty means no filter; the TextChanged handler maps the placeholder to empty, so the
        /// placeholder never becomes the filter.
        /// </summary>
        private string searchText = string.Empty;
        /// <summary>
        /// Vertical pixel offset into the property list content; it is changed only through
        /// ScrollOffset, which clamps it.
        /// </summary>
        private int scrollOffset;
        private DortaLor.AnimationBlueprintInstance animationBlueprintInstance;

        private TableLayoutPanel tablePanel;
        private TableLayoutPanel searchPanel;
        private System.Windows.Forms.TextBox searchTextBox;
        private System.Windows.Forms.Button clearSearchTextButton;
        private TableLayoutPanel marginListTablePanel;
        private Panel listPanel;
        private SplitContainer listSplitter;
        private NameList nameList;
        private PropertyList propertyList;
        private System.Windows.Forms.TableLayoutPanel scrollBarTablePanel;
        private UiLibrary.Controls.ScrollBar scrollBar;

        /// <summary>
        /// Layout is suspended around ManualInit so the styling, handler wiring and first scroll
        /// bar sizing done there are laid out in one pass when resumed.
        /// </summary>
        public AnimationPreviewEditorControl()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this.ManualInit();
            this.ResumeLayout();
        }

        public string SearchText
        {
            get => this.searchText;
            set
            {
                // Assigning the same text does nothing, so the lists are not rebuilt for an
                // unchanged filter. The order items, layout, scroll bar matters because
                // UpdateScrollbar reads the property list's ContentHeight and client size.
                if (this.searchText != value)
                {
                    this.searchText = value;
                    this.UpdateItems();
                    this.UpdateLayout();
                    this.UpdateScrollbar();
                    this.InvalidateLists();
                }
            }
        }

        public int ScrollOffset
        {
            get => this.scrollOffset;
            set
            {
                if (value != this.scrollOffset)
                {
                    // Example: ContentHeight 500 and visible height 300 give a range of 0 to 200,
                    // so 250 becomes 200 and -10 becomes 0; when the content fits, the range is 0
                    // to 0. Only the offset moves, so items are not rebuilt.
                    this.scrollOffset = BelraLor.Helpers.MathHelper.Clamp(value, 0, Math.Max(0, this.propertyList.ContentHeight - this.propertyList.ClientRectangle.Height));
                    this.UpdateLayout();
                    this.InvalidateLists();
                }
            }
        }

        public DortaLor.AnimationBlueprintInstance AnimationBlueprintInstance
        {
            get => this.animationBlueprintInstance;

            set
            {
                if (this.animationBlueprintInstance != value)
                {
                    // Handlers are removed from the outgoing instance before it is replaced, so
                    // events from an instance that is no longer shown do not reach this control.
                    if (this.animationBlueprintInstance != null)
                    {
                        this.animationBlueprintInstance.UpdatedVariables -= this.OnBlueprintInstanceUpdated;
                        this.animationBlueprintInstance.Reloaded -= this.OnBlueprintInstanceReloaded;
                    }

                    this.animationBlueprintInstance = value;

                    if (this.animationBlueprintInstance != null)
                    {
                        this.animationBlueprintInstance.Reloaded += this.OnBlueprintInstanceReloaded;
                        this.animationBlueprintInstance.UpdatedVariables += this.OnBlueprintInstanceUpdated;
                    }

                    // A null instance is accepted; GetFilteredItems then returns an empty list.
                    this.UpdateItems();
                    this.UpdateLayout();
                    this.UpdateScrollbar();
                    this.InvalidateLists();
                }
            }
        }

        private void ManualInit()
        {
            this.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;

            this.searchTextBox.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
            this.searchTextBox.ForeColor = StyleManager.CurrentStyle.TextForeColor;
            this.searchTextBox.Text = SearchTextBoxDefaultText;
            this.searchTextBox.Multiline = false;
            this.searchTextBox.MaxLength = SearchTextMaxLength;
            this.searchTextBox.ContextMenuStrip = new TextBoxContextMenu(this.searchTextBox);
            // Focusing an empty box clears the placeholder so typing starts fresh; real search
            // text is selected instead, so typing replaces it.
            this.searchTextBox.GotFocus += (sender, args) =>
            {
                if (this.searchTextBox.Text == SearchTextBoxDefaultText)
                {
                    this.searchTextBox.Text = string.Empty;
                }
                else
                {
                    this.searchTextBox.SelectAll();
                }
            };
            // Restores the placeholder when focus leaves an empty box. This raises TextChanged,
            // which maps the placeholder back to an empty SearchText.
            this.searchTextBox.LostFocus += (sender, args) =>
            {
                if (this.searchTextBox.Text == string.Empty)
                {
                    this.searchTextBox.Text = SearchTextBoxDefaultText;
                }
            };
            this.searchTextBox.TextChanged += (sender, args) =>
            {
                // Text equal to the placeholder counts as no filter. The clear button shows only
                // while a non-empty filter is active.
                this.SearchText = this.searchTextBox.Text == SearchTextBoxDefaultText ? string.Empty : this.searchTextBox.Text;
                this.clearSearchTextButton.Visible = !string.IsNullOrEmpty(this.SearchText);
            };

            this.clearSearchTextButton.Click += (sender, args) =>
            {
                // Emptying the text goes through TextChanged, which clears SearchText and hides
                // this button; focusing afterwards leaves the box empty rather than showing the
                // placeholder.
                this.searchTextBox.Text = string.Empty;
                this.searchTextBox.Focus();
            };
            this.clearSearchTextButton.Paint += (sender, args) =>
            {
                // Draws the clear glyph as an X: two 1-pixel lines crossing between (5,5) and
                // (11,11) in the button's coordinates, in the current text color.
                using (Pen linePen = new Pen(StyleManager.CurrentStyle.TextForeColor, 1.0f))
                {
                    args.Graphics.DrawLine(linePen, 5, 5, 11, 11);
                    args.Graphics.DrawLine(linePen, 11, 5, 5, 11);
                }
            };

            this.scrollBar.Minimum = 0;
            this.scrollBar.Value = 0;

            this.UpdateScrollbar();

            // Only an enabled scroll bar moves the offset, and ScrollOffset clamps the value to
            // the content range.
            this.scrollBar.Scroll += (sender, args) =>
            {
                if (this.scrollBar.Enabled)
                {
                    this.ScrollOffset = this.scrollBar.Value;
                }
            };
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (!this.ClientSize.IsEmpty)
            {
                this.UpdateLayout();
                this.UpdateScrollbar();
                this.Invalidate();
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Enables the scroll bar and shows its column only when the property list content is
        /// taller than the list's visible area; otherwise the scroll bar is reset to the top and
        /// hidden.
        /// </summary>
        public void UpdateScrollbar()
        {
            if (this.propertyList.ClientSize.Height < this.propertyList.ContentHeight)
            {
                this.scrollBar.Enabled = true;
                this.scrollBar.Minimum = 0;
                // Example: content 500 and visible 300 give Maximum 200 and LargeChange min(300,
                // 200) = 200, so one page step is at most the whole scroll range.
                this.scrollBar.Maximum = this.propertyList.ContentHeight - this.propertyList.ClientSize.Height;
                this.scrollBar.LargeChange = Math.Min(this.propertyList.ClientSize.Height, this.propertyList.ContentHeight - this.propertyList.ClientSize.Height);
                this.scrollBar.SmallChange = ScrollBarWidth;
                this.scrollBar.ContentSize = this.propertyList.ContentHeight;
                this.scrollBarTablePanel.Visible = true;
            }
            else
            {
                this.scrollBar.Value = 0;
                this.scrollBar.Enabled = false;
                this.scrollBarTablePanel.Visible = false;
            }

            this.listPanel.ResumeLayout(false);
        }

        private void UpdateItems()
        {
            this.nameList.UpdateItems();
            this.propertyList.UpdateItems();
        }

        private void UpdateLayout()
        {
            this.nameList.UpdateLayout();
            this.propertyList.UpdateLayout();
        }

        private void InvalidateLists()
        {
            this.nameList.Invalidate();
            this.propertyList.Invalidate();
        }

        /// <summary>
        /// Steps at most ScrollBarWidth pixels per event, opposite to the wheel delta, without
        /// passing Minimum or Maximum. Example: Value 190, Maximum 200, Delta -120 gives sign -1
        /// and diff 10, so Value rises by 10 to 200; a Delta of 0 changes nothing.
        /// </summary>
        public void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            int sign = Math.Sign(e.Delta);
            int diff = sign == -1 ? this.scrollBar.Maximum - this.scrollBar.Value : this.scrollBar.Value - this.scrollBar.Minimum;
            this.scrollBar.Value -= sign * Math.Min(diff, ScrollBarWidth);
        }

        /// <summary>
        /// Each space-separated token of the lowercased filter must occur in the lowercased
        /// variable name, in any order: "run left" matches "LeftRunCycle" but not "RunCycle".
        /// Consecutive spaces give empty tokens, which every name contains. With no filter,
        /// Variables is returned as it is; with no instance, a new empty list is returned.
        /// </summary>
        public System.Collections.Generic.List<DortaLor.AnimationBlueprintVariable> GetFilteredItems(string filterText)
        {
            if (this.AnimationBlueprintInstance != null)
            {
                if (!string.IsNullOrEmpty(filterText))
                {
                    var filters = filterText.ToLower().Split(' ');
                    if (filters.Length > 0)
                    {
                        return this.AnimationBlueprintInstance.Variables.Where(v => filters.ToList().TrueForAll(f => v.Name.ToLower().Contains(f))).ToList();
                    }
                }

                return this.AnimationBlueprintInstance.Variables;
            }

            return new System.Collections.Generic.List<DortaLor.AnimationBlueprintVariable>();
        }

        private void OnBlueprintInstanceReloaded(object sender, EventArgs args)
        {
            // Events may arrive on another thread; Invoke runs this handler again on the UI thread
            // and blocks the caller until it finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.OnBlueprintInstanceReloaded(sender, args);
                }));
            }
            else
            {
                // Events from any instance other than the current one are ignored. A reload gets
                // the full refresh, including UpdateItems.
                if (this.AnimationBlueprintInstance == (DortaLor.AnimationBlueprintInstance)sender)
                {
                    this.UpdateItems();
                    this.UpdateLayout();
                    this.UpdateScrollbar();
                    this.InvalidateLists();
                }
            }
        }

        private void OnBlueprintInstanceUpdated(object sender, EventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.OnBlueprintInstanceUpdated(sender, args);
                }));
            }
            else
            {
                // A variable update repaints only the value list; items, layout and scroll bar are
                // left as they are.
                if (this.AnimationBlueprintInstance == (DortaLor.AnimationBlueprintInstance)sender)
                {
                    this.propertyList.Invalidate();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the instance's events so they are no longer delivered to this disposed
            // control.
            if (disposing && this.AnimationBlueprintInstance != null)
            {
                this.AnimationBlueprintInstance.UpdatedVariables -= this.OnBlueprintInstanceUpdated;
                this.AnimationBlueprintInstance.Reloaded -= this.OnBlueprintInstanceReloaded;
                this.AnimationBlueprintInstance = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. tablePanel has a 22-pixel search row above a row that fills the
        /// rest. searchPanel puts the text box in its stretching column and the clear button in the
        /// 16-pixel last column. marginListTablePanel adds 3-pixel side margins around listPanel.
        /// listPanel holds the splitter (name list in Panel1, property list in Panel2) and, docked
        /// right, a 21-pixel panel (ScrollBarWidth plus ScrollBarLeftOffset) with the scroll bar
        /// after a 2-pixel gap.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = AutoScaleMode.Font;
            this.tablePanel = new TableLayoutPanel();
            this.searchPanel = new TableLayoutPanel();
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.clearSearchTextButton = new System.Windows.Forms.Button();
            this.marginListTablePanel = new TableLayoutPanel();
            this.listPanel = new Panel();
            this.listSplitter = new SplitContainer();
            this.nameList = new NameList();
            this.propertyList = new PropertyList();
            this.scrollBarTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.scrollBar = new UiLibrary.Controls.ScrollBar();
            this.tablePanel.SuspendLayout();
            this.searchPanel.SuspendLayout();
            this.marginListTablePanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.listSplitter.SuspendLayout();
            this.scrollBarTablePanel.SuspendLayout();
            this.scrollBar.SuspendLayout();
            this.SuspendLayout();

            this.tablePanel.ColumnCount = 1;
            this.tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tablePanel.Dock = DockStyle.Fill;
            this.tablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.tablePanel.Location = new Point(0, 0);
            this.tablePanel.Margin = new Padding(1, 1, 1, 2);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.RowCount = 2;
            this.tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tablePanel.Size = new Size(284, 371);
            this.tablePanel.TabIndex = 0;
            this.tablePanel.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
            this.Controls.Add(this.tablePanel);

            this.searchPanel.ColumnCount = 4;
            this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1F));
            this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
            this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            this.searchPanel.RowCount = 1;
            this.searchPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.searchPanel.Dock = DockStyle.Fill;
            this.searchPanel.Margin = new Padding(3, 2, 3, 2);
            this.searchPanel.Name = "searchPanel";
            this.searchPanel.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
            this.searchPanel.BorderStyle = BorderStyle.FixedSingle;
            this.searchPanel.TabIndex = 1;
            this.tablePanel.Controls.Add(this.searchPanel, 0, 0);

            this.searchTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.searchTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.searchTextBox.BorderStyle = BorderStyle.None;
            this.searchTextBox.Font = new Font("Segoe UI", 8.0F, (System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
            this.searchTextBox.Location = new Point(0, 0);
            this.searchTextBox.Margin = new Padding(0);
            this.searchTextBox.Padding = new Padding(0);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.TabIndex = 2;
            this.searchTextBox.Text = SearchTextBoxDefaultText;
            this.searchTextBox.AutoSize = false;
            this.searchTextBox.Dock = DockStyle.Fill;
            this.searchPanel.Controls.Add(this.searchTextBox, 1, 0);

            this.clearSearchTextButton.Name = "clearSearchTextButton";
            this.clearSearchTextButton.AutoSize = true;
            this.clearSearchTextButton.Location = new Point(0, 0);
            this.clearSearchTextButton.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
            this.clearSearchTextButton.ForeColor = StyleManager.CurrentStyle.TextForeColor;
            this.clearSearchTextButton.Font = new Font("Segoe UI", 8.0F, (System.Drawing.FontStyle)System.Drawing.FontStyle.Bold);
            this.clearSearchTextButton.Padding = new Padding(0);
            this.clearSearchTextButton.Margin = new Padding(0);
            this.clearSearchTextButton.Dock = DockStyle.Fill;
            this.clearSearchTextButton.FlatStyle = FlatStyle.Flat;
            this.clearSearchTextButton.FlatAppearance.BorderSize = 0;
            this.clearSearchTextButton.FlatAppearance.BorderColor = StyleManager.CurrentStyle.ModuleSeparatorColor;
            this.clearSearchTextButton.TabStop = false;
            this.clearSearchTextButton.UseVisualStyleBackColor = false;
            this.clearSearchTextButton.CausesValidation = false;
            this.clearSearchTextButton.Visible = false;
            this.searchPanel.Controls.Add(this.clearSearchTextButton, 3, 0);

            this.marginListTablePanel.ColumnCount = 3;
            this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
            this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
            this.marginListTablePanel.Controls.Add(this.listPanel, 1, 1);
            this.marginListTablePanel.Dock = DockStyle.Fill;
            this.marginListTablePanel.Margin = new Padding(0);
            this.marginListTablePanel.Name = "marginListTablePanel";
            this.marginListTablePanel.RowCount = 3;
            this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            this.marginListTablePanel.Size = new Size(284, 354);
            this.marginListTablePanel.TabIndex = 3;
            this.tablePanel.Controls.Add(this.marginListTablePanel, 0, 1);

            this.listPanel.Dock = DockStyle.Fill;
            this.listPanel.Location = new Point(3, 1);
            this.listPanel.Margin = new Padding(0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new Size(278, 351);
            this.listPanel.TabIndex = 4;
            this.listPanel.Controls.Add(this.listSplitter);
            this.listPanel.BorderStyle = BorderStyle.FixedSingle;

            this.listSplitter.Dock = DockStyle.Fill;
            this.listSplitter.BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
            this.listSplitter.Panel1MinSize = NameListMinWidth;
            this.listSplitter.Panel2MinSize = PropertyListMinWidth;
            this.listSplitter.Size = new Size(400, 400);
            this.listSplitter.SplitterWidth = ListSplitterWidth;
            this.listSplitter.SplitterDistance = NameListInitialWidth;
            this.listSplitter.Panel1.Dock = DockStyle.Left;
            this.listSplitter.Panel2.Dock = DockStyle.Right;
            this.listSplitter.Panel1.Controls.Add(this.nameList);
            this.listSplitter.Panel2.Controls.Add(this.propertyList);

            this.scrollBarTablePanel.Dock = DockStyle.Right;
            this.scrollBarTablePanel.Margin = new Padding(0);
            this.scrollBarTablePanel.Width = ScrollBarWidth + ScrollBarLeftOffset;
            this.scrollBarTablePanel.ColumnStyles.Clear();
            this.scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, (float)ScrollBarLeftOffset));
            this.scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.scrollBarTablePanel.RowStyles.Clear();
            this.scrollBarTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.scrollBarTablePanel.Controls.Add(this.scrollBar, 1, 0);
            this.listPanel.Controls.Add(this.scrollBarTablePanel);

            // nameList
            this.nameList.Dock = DockStyle.Fill;
            this.nameList.Location = new Point(0, 0);
            this.nameList.Margin = new Padding(0);
            this.nameList.Name = "nameList";
            this.nameList.Width = NameListInitialWidth;
            this.nameList.TabIndex = 0;
            this.nameList.Text = "nameList";
            this.nameList.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;

            // propertyList
            this.propertyList.Dock = DockStyle.Fill;
            this.propertyList.Location = new Point(0, 0);
            this.propertyList.Margin = new Padding(0);
            this.propertyList.Name = "propertyList";
            this.propertyList.Size = new Size(150, 351);
            this.propertyList.TabIndex = 0;
            this.propertyList.Text = "propertyList";
            this.propertyList.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;

            this.scrollBar.ContextMenuStrip.Renderer = UiLibrary.DarkThemeRenderer.Instance;
            this.scrollBar.Dock = DockStyle.Fill;
            this.scrollBar.Margin = new Padding(0);
            this.scrollBar.Orientation = ScrollBarOrientation.Vertical;
            this.scrollBar.Width = ScrollBarWidth;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(284, 562);
            this.Font = new Font("Segoe UI", 8F);
            this.Name = "AnimationPreviewEditorForm";
            this.Text = "Animation Preview Editor";
            this.tablePanel.ResumeLayout(true);
            this.searchPanel.ResumeLayout(false);
            this.marginListTablePanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listSplitter.ResumeLayout(true);
            this.scrollBar.ResumeLayout(false);
            this.scrollBarTablePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
