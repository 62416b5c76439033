/*
 * Shows the properties of the single selected entity as two side-by-side lists, names and values,
 * in a split container next to a custom vertical scroll bar. OnActiveViewChanged moves a
 * ModifiedStatusChanged subscription to the new view's document and stores that document.
 * UpdateContent gathers the document's selected entities plus the selected global variables. It
 * shows one only when exactly one is selected, then rebuilds the items, relays them out,
 * reconfigures the scroll bar and repaints. Scrolling only relays out and repaints; the lists
 * receive this panel in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Controls.DetailsPanel;
using BelraLor.Property;
using Entity = BelraLor.Property.Entity;
using AlnoTix;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;
using ScrollBar = UiLibrary.Controls.ScrollBar;
using Genome.AnimEditor.Documents;
using Genome.DataModel.Variables;

namespace Genome.AnimEditor.Forms
{
    /// <summary>
    /// Details panel class to visualize document properties.
    /// </summary>
    public class DetailsPanel : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Set only by UpdateContent; null when nothing or more than one object is selected.
        /// </summary>
        public Entity SelectedObject { get; private set; }

        #region Fields
        private readonly SplitContainer splitter = new SplitContainer();
        private readonly ScrollBar scrollBar = new ScrollBar();

        private readonly PropertyNamesListControl propertyNames;
        private readonly PropertyValuesListControl propertyValues;

        /// <summary>
        /// Matches the absolute 19 pixel second column built in InitializeComponent; SetupScrollBar
        /// sets that column back to this width when scrolling is needed.
        /// </summary>
        private const int ScrollBarWidth = 19;
        private const int ScrollBarSmallChange = 20;
        private const int ScrollBarLargeChange = 20;
        /// <summary>
        /// Scroll arithmetic below uses itemHeight + 1, so one row step is 21 pixels.
        /// </summary>
        private const int itemHeight = 20;
        private const int splitterWidth = 2;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public DetailsPanel()
        {
            // The list controls must exist before ManualInit, which adds them to the splitter
            // panels.
            this.propertyNames = new PropertyNamesListControl(this);
            this.propertyValues = new PropertyValuesListControl(this);
            // InitializeComponent must run first because ManualInit uses panel and
            // tableLayoutPanel, which are created there.
            InitializeComponent();
            this.SuspendLayout();
            ManualInit();
            this.ResumeLayout();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// Manual initialization of the panel controls.
        /// </summary>
        private void ManualInit()
        {
            BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
            DoubleBuffered = true;
            Icon = UiLibrary.Properties.Resources.TransparentIcon;

            // Scroll bar
            this.scrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
            this.scrollBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollBar.BorderColor = this.BackColor;
            this.scrollBar.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.scrollBar.Orientation = ScrollBarOrientation.Vertical;
            this.scrollBar.Width = ScrollBarWidth;
            this.scrollBar.SmallChange = ScrollBarSmallChange;
            this.scrollBar.LargeChange = ScrollBarLargeChange;
            this.scrollBar.Minimum = 0;
            this.scrollBar.Value = 0;
            this.scrollBar.Scroll += (sender, args) =>
            {
                // SetupScrollBar disables the bar when the content fits, so stray scroll events
                // then cause no relayout.
                if(this.scrollBar.Enabled)
                    ScrollbarValueOnChanged();
            };
            SizeChanged += OnSizeChanged;

            // SplitContainer
            this.splitter.Margin = new Padding(0);
            this.splitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitter.SplitterWidth = splitterWidth;
            this.splitter.Panel1.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
            this.splitter.Panel2.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
            this.splitter.Panel1.Dock = DockStyle.Left;
            this.splitter.Panel2.Dock = DockStyle.Right;
            this.splitter.BackColor = StyleManager.CurrentStyle.AttributeSeparatorColor;
            this.splitter.Panel1.Controls.Add(this.propertyNames);
            this.splitter.Panel2.Controls.Add(this.propertyValues);

            // ListControl
            this.propertyNames.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyNames.ItemHeight = itemHeight;
            this.propertyValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyValues.ItemHeight = itemHeight;
            this.propertyNames.Margin = new System.Windows.Forms.Padding(2, 1, 2, 0);
            this.propertyValues.Margin = new System.Windows.Forms.Padding(2, 1, 2, 0);
            panel.BackColor = BackColor;

            // Layout
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.Controls.Add(this.splitter);
            this.tableLayoutPanel.Controls.Add(this.scrollBar);
            SetupScrollBar();
            
            // The splitter width is not final until the form loads, so the 50% split is applied in
            // the Load handler.
            this.Load += OnControlLoad;
        }
        
        public void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
        {
            // Unsubscribing from the previous document keeps one subscription at a time, so edits
            // in inactive documents do not refresh this panel.
            if (e.PrevView != null)
                e.PrevView.WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
            if (e.NextView != null)
                e.NextView.WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;

            // The as cast gives null when there is no next view or its document is not an
            // animation blueprint document.
            CurrentDocument = e.NextView?.WorkingDocument as BaseAnimationBlueprintDocument;
            
            UpdateContent();
            Invalidate();
        }

        private void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            UpdateContent();
            Invalidate();
        }

        /// <summary>
        /// Negated scroll bar value, e.g. a value of 3 gives -3.
        /// </summary>
        public int ScrollOffset => -this.scrollBar.Value;
        
        public void UpdateContent()
        {
            // With no current document the whole chain is null, so selected global variables are
            // ignored too. Distinct removes duplicates. One blueprint entity plus one selected
            // variable gives a count of 2, so nothing is shown.
            var selected = (CurrentDocument?.AnimationBlueprint.SelectedEntities.Concat(GlobalVariablesManager.Instance.Variables.Variables.Where(@var => @var.IsSelected)))?.Distinct().ToList();

            UpdateContent(selected);
        }

        public BaseAnimationBlueprintDocument CurrentDocument;

        private void UpdateContent(List<Entity> selectedObjects)
        {
            Entity selectedEntity = null;
            // A null list fails this comparison, so it is handled the same as an empty or multiple
            // selection.
            if (selectedObjects?.Count == 1)
            {
                selectedEntity = selectedObjects.First();
            }

            SelectedObject = selectedEntity;
            // Items are rebuilt before layout, and SetupScrollBar reads ContentHeight only after
            // that, so the scroll range fits the new content.
            UpdateListControls();
            UpdateListControlLayouts();
            SetupScrollBar();
            InvalidateListControls();
        }

        private void ScrollbarValueOnChanged()
        {
            UpdateListControlLayouts();
            InvalidateListControls();
        }
        

        private void UpdateListControls()
        {
            this.propertyNames.UpdateItems();
            this.propertyValues.UpdateItems();
        }

        private void UpdateListControlLayouts()
        {
            this.propertyNames.UpdateLayout();
            this.propertyValues.UpdateLayout();
        }

        private void InvalidateListControls()
        {
            this.propertyNames.Invalidate();
            this.propertyValues.Invalidate();
        }

        private void OnSizeChanged(object sender, EventArgs eventArgs)
        {
            SetupScrollBar();
        }

        private void OnControlLoad(object sender, EventArgs eventArgs)
        {
            try
            {
                // Exceptions during this layout step are posted to the message service instead of
                // escaping the Load handler.
                this.splitter.SplitterDistance = (int)(this.splitter.Width * 0.5);
                SetupScrollBar();
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                    $"[Genome] Can not perform layouting of details panel. Detailed error message: {e.Message}\nStack trace:\n{e.StackTrace}");
            }
        }

        private void SetupScrollBar()
        {
            var contentHeight = this.propertyNames.ContentHeight;
            // Example: content 300 and client height 200 give ceil(100 / 21) = 5 steps. Content
            // that fits gives zero or less, which is clamped to 0.
            int numberOfNeededScrollingSteps
                = Math.Max((int) Math.Ceiling((contentHeight - this.tableLayoutPanel.ClientSize.Height)/(float)(itemHeight + 1)), 0);

            if (numberOfNeededScrollingSteps > 0)
            {
                this.scrollBar.Visible = this.scrollBar.Enabled = true;
                this.scrollBar.Maximum = numberOfNeededScrollingSteps;
                this.scrollBar.ContentSize = this.propertyNames.ContentHeight;
                this.tableLayoutPanel.ColumnStyles[1].Width = ScrollBarWidth;

                SetScrollBarValue();
            }
            else
            {
                this.scrollBar.Value = 0;
                this.scrollBar.Visible = this.scrollBar.Enabled = false;
                // With no scrolling needed, the scroll bar column collapses to zero width and the
                // splitter gets the full row.
                this.tableLayoutPanel.ColumnStyles[1].Width = 0;
            }

            // Replaces the constant LargeChange set in ManualInit with one page of client height.
            this.scrollBar.LargeChange = this.tableLayoutPanel.ClientSize.Height;
        }

        private void SetScrollBarValue()
        {
            var newSelectedIndex = this.propertyNames.SelectedItemIndex;
            // Treats the scroll value as a row count. With itemsOnPage 10 (210 / 21), index 15 and
            // value 2 give 13 > 9, so the value jumps to min(15, Maximum).
            var rowsBeforeSelect = newSelectedIndex - this.scrollBar.Value;

            var itemsOnPage = this.propertyNames.ClientSize.Height / (itemHeight + 1);

            // Selection is lower the visible area
            if (rowsBeforeSelect > itemsOnPage - 1)
                this.scrollBar.Value = Math.Min(newSelectedIndex, this.scrollBar.Maximum);
            // Selection is higher the visible area
            else if (rowsBeforeSelect < 0 && itemsOnPage != 0)
            {
                // The multiply and divide cancel, so the offset is max(-rowsBeforeSelect,
                // itemsOnPage). With value 8, index 5 and 10 rows per page, the offset is 10,
                // capped at 8, so the value becomes 0.
                var offset = Math.Max(-rowsBeforeSelect * itemsOnPage / itemsOnPage, itemsOnPage);
                this.scrollBar.Value -= Math.Min(offset, this.scrollBar.Value);
            }
        }

        public void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel down gives -1 and raises the value. Delta 0 gives 0 and leaves the value
            // unchanged.
            var scrollDirection = Math.Sign(e.Delta);
            var maxScroll = scrollDirection == -1
                ? this.scrollBar.Maximum - this.scrollBar.Value
                : this.scrollBar.Value - this.scrollBar.Minimum;
            // The step is 21, clamped to the remaining range. Example: value 0, Maximum 5 and
            // delta -120 give value 5.
            this.scrollBar.Value -= scrollDirection*
                                    Math.Min(maxScroll, itemHeight + 1);
        }

        /// <summary>
        /// Builds a 4 pixel padded panel holding a one-row table: a percent-width column for the
        /// splitter and a 19 pixel column for the scroll bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(248, 428);
            this.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.Name = "DetailsPanel";
            this.Text = "DetailsPanel";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(284, 562);
            this.tableLayoutPanel.TabIndex = 0;
            this.tableLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
            //
            // panel
            // 
            this.panel = new System.Windows.Forms.Panel();
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Padding = new Padding(4, 4, 4, 4);
            this.panel.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panel);
            this.ResumeLayout(false);

        }

        private Panel panel;
        private TableLayoutPanel tableLayoutPanel;
    }
}
