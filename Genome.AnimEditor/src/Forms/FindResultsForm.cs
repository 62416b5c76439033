/*
 * Shows the find results for the active animation blueprint view as a dockable panel: a custom
 * list plus a separate vertical scroll bar that moves the list in steps of one item height. When
 * the active view changes, the form moves its ModifiedStatusChanged subscription from the previous
 * view's document to the next one's and repopulates. Any later modification of that document
 * repopulates again. Repopulating reloads the items, lays them out, recomputes the scroll bar
 * range and repaints. Resizing the form also recomputes the scroll bar.
 */
using Genome.AnimEditor.Controls;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Views;
using System;
using System.Windows.Forms;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;

namespace Genome.AnimEditor.Forms
{
    public class FindResultsForm : DockContent
    {
        private TableLayoutPanel tablePanel;
        private TableLayoutPanel marginListTablePanel;
        private Panel listPanel;
        private FindResultsList findResultsList;

        private readonly TableLayoutPanel scrollBarTablePanel = new TableLayoutPanel();
        private readonly UiLibrary.Controls.ScrollBar scrollBar = new UiLibrary.Controls.ScrollBar();

        private const int ScrollBarWidth = 19;
        private const int ItemHeight = 19;

        public FindResultsForm()
        {
            InitializeComponent();

            SuspendLayout();
            {
                ManualInit();
            }
            ResumeLayout();

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        public BaseAnimationBlueprintDocument ActiveDocument
        {
            // Yields null when there is no active view or when its working document is not a
            // BaseAnimationBlueprintDocument.
            get { return ((DocumentView)ActiveView)?.WorkingDocument as BaseAnimationBlueprintDocument; }
        }

        public BaseAnimationBlueprintView ActiveView { get; set; }

        public void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
        {
            // Cleared first so it stays null when there is no next view or the next view is not a
            // BaseAnimationBlueprintView.
            ActiveView = null;

            if (e.PrevView != null)
            {
                // Unsubscribing keeps edits to the previously active document from repopulating
                // this list.
                e.PrevView.WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
            }
            if (e.NextView != null)
            {
                e.NextView.WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;
                ActiveView = e.NextView as BaseAnimationBlueprintView;
            }

            PopulateFindResultsList();
        }

        public void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            // Moves one step per wheel event whatever the delta's size; a positive delta (wheel
            // away from the user) lowers the value, scrolling up.
            scrollBar.Value -= Math.Sign(e.Delta);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.SetupScrollBar();
        }

        private void ManualInit()
        {
            BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
            // Hide the form's icon for better looks
            Icon = UiLibrary.Properties.Resources.TransparentIcon;
            this.DoubleBuffered = true;

            // The list is filled before the scroll bar is configured, so the SetupScrollBar call
            // below sees the real content height.
            this.PopulateFindResultsList();

            this.scrollBarTablePanel.Dock = DockStyle.Right;
            this.scrollBarTablePanel.Margin = new Padding(0);
            // The 2 extra pixels are the empty left column added below, which leaves a gap between
            // the list and the bar.
            this.scrollBarTablePanel.Width = ScrollBarWidth + 2;
            this.scrollBarTablePanel.ColumnStyles.Clear();
            this.scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 2));
            this.scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.scrollBarTablePanel.RowStyles.Clear();
            this.scrollBarTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.scrollBarTablePanel.Controls.Add(this.scrollBar, 1, 0);
            this.listPanel.Controls.Add(this.scrollBarTablePanel);

            this.scrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
            this.scrollBar.Dock = DockStyle.Fill;
            this.scrollBar.Margin = new Padding(0);
            this.scrollBar.Orientation = UiLibrary.Controls.ScrollBarOrientation.Vertical;
            this.scrollBar.Width = ScrollBarWidth;
            this.scrollBar.SmallChange = 1;
            // Only an initial value: SetupScrollBar replaces it with the number of fully visible
            // items whenever scrolling is needed.
            this.scrollBar.LargeChange = 4;
            this.scrollBar.Minimum = 0;
            this.SetupScrollBar();

            this.findResultsList.SizeChanged += (sender, args) =>
            {
                this.findResultsList.UpdateLayout();
                this.findResultsList.Invalidate();
            };

            this.scrollBar.Value = 0;
            this.scrollBar.Scroll += (sender, args) =>
            {
                if (this.scrollBar.Enabled)
                {
                    // Converts the item index into a pixel offset; for example, a value of 3
                    // scrolls the list by 57 pixels.
                    this.findResultsList.SetScrollOffset(ItemHeight * this.scrollBar.Value);
                }
            };
        }

        private void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs e)
        {
            PopulateFindResultsList();
        }

        private void PopulateFindResultsList()
        {
            try
            {
                this.findResultsList.PopulateItems();
                this.findResultsList.UpdateLayout();
                this.SetupScrollBar();
                this.findResultsList.Invalidate();
            }
            catch (Exception e)
            {
                // Errors are reported as a warning rather than rethrown; if no message service is
                // available, nothing is reported.
                AlnoTix.ToolFramework.Instance.MessageService?.PostWarningMessage(string.Format("[Genome] Can't display items from FindResults panel of Animation Editor." +
                               "\nDetailed error message:\n{0}\nStackTrace:\n{1}", e.Message, e.StackTrace));
            }
        }

        private void SetupScrollBar()
        {
            // Example: content 400 px high in a 351 px client area gives ceil(49 / 19) = 3 hidden
            // items, so Maximum is 3 and LargeChange is 351 / 19 = 18. Content that fits gives 0
            // or less.
            int hiddenItemsCount = (int)Math.Ceiling((this.findResultsList.ContentHeight - this.findResultsList.ClientSize.Height) / (float)ItemHeight);

            if (hiddenItemsCount > 0)
            {
                this.scrollBar.Enabled = true;
                this.scrollBar.Maximum = hiddenItemsCount;
                this.scrollBar.LargeChange = this.findResultsList.ClientSize.Height / ItemHeight;
                this.scrollBar.ContentSize = this.findResultsList.ContentHeight;
                this.scrollBarTablePanel.Visible = true;
            }
            else
            {
                // Once everything fits, the value is reset to 0 and the bar's panel is hidden.
                this.scrollBar.Value = 0;
                this.scrollBar.Enabled = false;
                this.scrollBarTablePanel.Visible = false;
            }
        }

        /// <summary>
        /// tablePanel fills the form. marginListTablePanel is a 3×3 grid with 3 px side columns, a
        /// 1 px top row and a 2 px bottom row, framing listPanel in the centre cell. listPanel
        /// holds the list; ManualInit later adds the scroll bar panel there, docked right.
        /// </summary>
        private void InitializeComponent()
        {
            this.tablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.marginListTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.listPanel = new System.Windows.Forms.Panel();
            this.findResultsList = new FindResultsList();
            this.tablePanel.SuspendLayout();
            this.marginListTablePanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // tablePanel
            //
            this.tablePanel.ColumnCount = 1;
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tablePanel.Location = new System.Drawing.Point(0, 0);
            this.tablePanel.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.RowCount = 1;
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePanel.Size = new System.Drawing.Size(284, 371);
            this.tablePanel.TabIndex = 0;
            //
            // marginListTablePanel
            //
            this.marginListTablePanel.ColumnCount = 3;
            this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.marginListTablePanel.Controls.Add(this.listPanel, 1, 1);
            this.marginListTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.marginListTablePanel.Location = new System.Drawing.Point(0, 17);
            this.marginListTablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.marginListTablePanel.Name = "marginListTablePanel";
            this.marginListTablePanel.RowCount = 3;
            this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.marginListTablePanel.Size = new System.Drawing.Size(284, 354);
            this.marginListTablePanel.TabIndex = 3;
            this.tablePanel.Controls.Add(this.marginListTablePanel, 0, 0);
            //
            // listPanel
            //
            this.listPanel.Controls.Add(this.findResultsList);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPanel.Location = new System.Drawing.Point(3, 1);
            this.listPanel.Margin = new System.Windows.Forms.Padding(0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(278, 351);
            this.listPanel.TabIndex = 4;
            //
            // findResultsList
            //
            this.findResultsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.findResultsList.Location = new System.Drawing.Point(0, 0);
            this.findResultsList.Margin = new System.Windows.Forms.Padding(0);
            this.findResultsList.Name = "findResultsList";
            this.findResultsList.Size = new System.Drawing.Size(278, 351);
            this.findResultsList.TabIndex = 0;
            this.findResultsList.Text = "list";
            //
            // FindResultsForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 562);
            this.Controls.Add(this.tablePanel);
            this.Font = new System.Drawing.Font(
                "Segoe UI",
                8F);
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "FindResultsForm";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Find Results";
            this.tablePanel.ResumeLayout(false);
            this.tablePanel.PerformLayout();
            this.marginListTablePanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
