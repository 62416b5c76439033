/*
 * Shows the graph items available in the active animation blueprint as a searchable list grouped
 * into categories, with a custom vertical scroll bar. Construction styles the child controls,
 * links the search box to the list's filter, and either forwards list clicks or leaves items
 * draggable. It then fills the list and sets up the scroll bar. The scroll bar's Value counts
 * whole rows, and the list's pixel ScrollOffset is derived from it. SetupScrollBar recomputes the
 * range whenever the list's size or content height changes, and keyboard navigation and the mouse
 * wheel move Value to follow the highlighted row.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Menus;
using Genome.DataModel;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Styles;
using AlnoTix;

namespace Genome.AnimEditor.Controls
{
	public partial class LibraryControl : UserControl
	{
		#region Constants
		private const string SearchTextBoxDefaultText = " Search";
		private const int ScrollBarWidth = 19;
        private const int ScrollBarLeftOffset = 2;
        private const int ScrollBarSmallChange = 1;
        private const int ScrollBarLargeChange = 4;
		/// <summary>
		/// Pixel height of one row; converts between scroll bar units (rows) and list pixels.
		/// </summary>
		private const int ItemHeightWithSeparator = 21;
		#endregion
		#region Fields
		/// <summary>
		/// Fixed at construction; decides whether clicks raise LibraryItemClicked and whether items
		/// are draggable.
		/// </summary>
		private readonly InteractionMode interactionMode;
		private readonly TableLayoutPanel scrollBarTablePanel = new TableLayoutPanel();
		private readonly UiLibrary.Controls.ScrollBar scrollBar = new UiLibrary.Controls.ScrollBar();
		#endregion
		#region Properties
		public BaseAnimationBlueprintDocument ActiveDocument { get; set; }
		public Func<GraphItemDescriptor, bool> ItemFilter { get; set; }
		#endregion Properties
		#region Methods
		public LibraryControl(InteractionMode interactionMode)
			: base()
		{
			this.interactionMode = interactionMode;
			InitializeComponent();

			// Layout is suspended so the many property changes in ManualInit are applied in a
			// single layout pass.
			this.SuspendLayout();
			ManualInit();
			this.ResumeLayout();

			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}
		public event EventHandler<LibraryItemClickedEventArgs> LibraryItemClicked;

		#region Custom Initialization

		private void ManualInit()
		{
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			DoubleBuffered = true;

			#region Search box & Clear search button
			searchTextBox.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			searchTextBox.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			searchTextBox.AutoSize = false;
			searchTextBox.Height = 14;
			searchTextBox.Text = SearchTextBoxDefaultText;
            searchTextBox.ContextMenuStrip = new TextBoxContextMenu(searchTextBox);
			// The default text acts as a placeholder: it is cleared on focus and restored on
			// leaving focus while empty.
			searchTextBox.GotFocus += (o, args) =>
			{
				if ( searchTextBox.Text == SearchTextBoxDefaultText )
				{
					searchTextBox.Text = String.Empty;
				}
				else
				{
					searchTextBox.SelectAll();
				}
			};
			searchTextBox.LostFocus += (o, args) =>
			{
				if ( searchTextBox.Text == String.Empty )
				{
					searchTextBox.Text = SearchTextBoxDefaultText;
				}
			};
			searchTextBox.TextChanged += (o, args) =>
			{
				// The placeholder counts as an empty search, so the clear button stays hidden
				// while it is shown.
				libraryList.SearchText = (searchTextBox.Text == SearchTextBoxDefaultText) ? String.Empty : searchTextBox.Text;
				clearSearchTextButton.Visible = !String.IsNullOrEmpty(libraryList.SearchText);
			};
			clearSearchTextButton.Click += (o, args) => { searchTextBox.Text = String.Empty; searchTextBox.Focus(); };
			clearSearchTextButton.Paint += (o, args) =>
			{
				using ( var pen = new Pen(StyleManager.CurrentStyle.TextForeColor, 1.0f) )
				{
					args.Graphics.DrawLine(pen, 5, 5, 11, 11);
                    args.Graphics.DrawLine(pen, 11, 5, 5, 11);
				}
			};
			#endregion

			#region Library List
			libraryList.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			libraryList.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			libraryList.HighlightedForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			// Every space-separated word must occur, ignoring case, in the item text or, for
			// non-category items, in the parent category text. For example, "blend pose" matches
			// an item "Blend Poses".
			libraryList.SearchFilter = (item, searchText) =>
				searchText.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
					.All(searchWord => item.Text.ToLower().Contains(searchWord) || (!item.IsCategory && item.Parent.Text.ToLower().Contains(searchWord)));
			#region Listen to item click
			if ( interactionMode == InteractionMode.Clicking )
			{
				libraryList.ItemClicked += (s, args) =>
				{
					// Wired only in Clicking mode; in Dragging mode, list clicks raise no event.
					LibraryItemClicked?.Invoke(this, new LibraryItemClickedEventArgs { ClickedItem = args.ClickedItem.Data as GraphItemDescriptor });
				};
			}
			#endregion Listen to item click
			#endregion

			// ActiveDocument cannot be set before the constructor runs, so this produces an empty
			// list until PopulateLibraryList is called again.
			PopulateLibraryList();

			#region Scrollbar
			scrollBarTablePanel.Dock = DockStyle.Right;
			scrollBarTablePanel.Margin = new Padding(0);
			scrollBarTablePanel.Width = ScrollBarWidth + ScrollBarLeftOffset;
			scrollBarTablePanel.ColumnStyles.Clear();
			scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ScrollBarLeftOffset));
			scrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			scrollBarTablePanel.RowStyles.Clear();
			scrollBarTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			scrollBarTablePanel.Controls.Add(scrollBar, 1, 0);
			listPanel.Controls.Add(scrollBarTablePanel);
			scrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
			scrollBar.Dock = DockStyle.Fill;
			scrollBar.Margin = new Padding(0);
			scrollBar.Orientation = ScrollBarOrientation.Vertical;
			scrollBar.Width = ScrollBarWidth;
            scrollBar.SmallChange = ScrollBarSmallChange;
			scrollBar.LargeChange = ScrollBarLargeChange;
			scrollBar.Minimum = 0;
			SetupScrollBar();
			// Resizing the list or changing its content alters how many rows can be hidden, so the
			// range is recomputed.
			libraryList.SizeChanged += (o, args) => { SetupScrollBar(); };
			libraryList.ContentHeightChanged += (o, args) => { SetupScrollBar(); };
			scrollBar.Value = 0;
			scrollBar.Scroll += (o, args) =>
			{
				if ( scrollBar.Enabled )
				{
					// Converts rows to a negative pixel offset: a Value of 3 gives -63.
					libraryList.ScrollOffset = -ItemHeightWithSeparator * scrollBar.Value;
				}
			};
			#endregion
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			// The list moves its highlight first; the scroll bar is then adjusted and the key
			// still goes to the base handler.
			if ( keyData == Keys.Down || keyData == Keys.Up || keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Enter )
			{
				libraryList.ProcessNavigationKeys(keyData);
				var highlightedItemIndex =  libraryList.HighlightedItemIndex;

				var visibleItemIndex = highlightedItemIndex - scrollBar.Value;
				// One pixel is subtracted before dividing; a 211-pixel list gives 210 / 21 = 10
				// fully visible rows.
				var visibleCount = ( libraryList.ClientRectangle.Height - 1 ) / ItemHeightWithSeparator;
				int delta;
				if ( visibleItemIndex > visibleCount - 1 )
				{
					// A highlight below the view is scrolled to the top row, limited to Maximum.
					scrollBar.Value = Math.Min(highlightedItemIndex, scrollBar.Maximum);
				}
				else if ( visibleItemIndex < 0  )
				{
					// Scrolling up by at least one view: with visibleItemIndex -2 and visibleCount
					// 10, delta is 10, reduced to Value if that is smaller.
					delta = Math.Max(-visibleItemIndex * visibleCount / visibleCount, visibleCount);
					scrollBar.Value -= Math.Min(delta, scrollBar.Value);
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void SetupScrollBar()
		{
			// Rows that do not fit: a content height of 500 in a 300-pixel list gives ceil(200 /
			// 21) = 10.
			var itemCountCanBeHidden = (int)Math.Ceiling(( libraryList.ContentHeight - libraryList.ClientSize.Height ) / (float)ItemHeightWithSeparator);
			if ( itemCountCanBeHidden > 0 )
			{
				scrollBar.Enabled = true;
				scrollBar.Maximum = itemCountCanBeHidden;
				// One page equals the number of whole rows in view; 300 / 21 gives 14.
				scrollBar.LargeChange = libraryList.ClientSize.Height / ItemHeightWithSeparator;
				scrollBar.ContentSize = libraryList.ContentHeight;
				scrollBarTablePanel.Visible = true;
			}
			else
			{
				// With nothing to hide, Value is reset so the list is not left offset, and the bar
				// is hidden.
				scrollBar.Value = 0;
				scrollBar.Enabled = false;
				scrollBarTablePanel.Visible = false;
			}
			listPanel.ResumeLayout(false);
		}

		public void PopulateLibraryList()
		{
			try
			{
				libraryList.Items.Clear();

				// Only AnimationBlueprintDocument fills the list; otherwise it stays cleared.
				if ( ActiveDocument != null && ActiveDocument is AnimationBlueprintDocument )
				{
					var isDraggable = interactionMode == InteractionMode.Dragging;

					// Categories are sorted by name, and each header row (not draggable, no data)
					// is followed by its items sorted by display name. A null ItemFilter keeps
					// every item.
					var itemsToAdd = ActiveDocument.AnimationBlueprint.GetDescriptorsOfAvailableGraphItems()
						.ExcludePlayAnimationNodesExceptNone()
						.ExcludeAnimationUpdateEventNodeIfExistsOnEventGraph(ActiveDocument.AnimationBlueprint)
						.Where(childItem => ItemFilter?.Invoke(childItem) ?? true)
						.GroupBy(item => item.CategoryName)
						.OrderBy(category => category.Key)
						.SelectMany(category =>
						{
							var categoryItem = new VerticalCategoryListItem(null, category.Key, libraryList, true, false);
							return new[] { categoryItem }
								.Concat(category.OrderBy(childItem => childItem.DisplayName)
									.Select(childItem => new VerticalCategoryListItem(childItem, childItem.DisplayName, libraryList, false, isDraggable, parent: categoryItem)));
						});
					libraryList.Items.AddRange(itemsToAdd);
				}

				// Raised even for an empty list, so the scroll bar range is refreshed through the
				// ContentHeightChanged handler.
				libraryList.OnContentHeightChanged(EventArgs.Empty);
				libraryList.UpdateLayout();
				libraryList.Invalidate();
			}
			catch ( Exception e )
			{
				// Any failure is reported as a warning and not rethrown; with no MessageService it
				// is silently ignored.
				ToolFramework.Instance.MessageService?.PostWarningMessage(String.Format("Can't display items from Library panel of Genome Editor.\nDetailed error message:\n{0}\nStackTrace:\n{1}", e.Message, e.StackTrace));
			}
		}

        public void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            // Moves one row per wheel event, whatever the size of Delta; a positive Delta (wheel
            // up) lowers Value.
            scrollBar.Value -= Math.Sign(e.Delta);
		}
		#endregion
		#endregion
	}
}
