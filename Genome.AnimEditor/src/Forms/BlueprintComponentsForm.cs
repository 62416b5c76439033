/*
 * Shows a dockable panel listing the components of the active animation blueprint document, with a
 * search box that filters the list and a custom vertical scroll bar. Switching views moves the
 * ModifiedStatusChanged subscription to the new view's working document. A view switch, a document
 * change or a search edit each refill the list, lay it out again and recompute the scroll range.
 * Scrolling counts whole items: the scroll bar value times ItemHeight becomes the list's pixel
 * offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Properties;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Menus;
using Genome.AnimEditor.Views;
using Genome.AnimEditor.Controls;
using AlnoTix;

namespace Genome.AnimEditor.Forms
{
	public partial class BlueprintComponentsForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Holds the scroll bar after a 2 px left gutter and is docked right inside listPanel. It
		/// is hidden whenever the content fits.
		/// </summary>
		private readonly TableLayoutPanel scrollBarTablePanel = new TableLayoutPanel();
		private readonly UiLibrary.Controls.ScrollBar scrollBar = new UiLibrary.Controls.ScrollBar();

		public BlueprintComponentsForm()
		{
			// ManualInit uses the controls created here, so this call must come first.
			this.InitializeComponent();
			this.SuspendLayout();
			ManualInit();
			this.ResumeLayout();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// The leading space is part of the placeholder, and every check against it is an exact
		/// match. Typing exactly " Search" is therefore treated as an empty search.
		/// </summary>
		private const string SearchTextBoxDefaultText = " Search";
		private const int SearchTextBoxHeight = 14;
		private const int ScrollBarWidth = 19;
		/// <summary>
		/// One scroll step moves the list offset by this many pixels.
		/// </summary>
		private const int ItemHeight = 19;

		/// <summary>
		/// Returns null when there is no active view or its working document is not a
		/// BaseAnimationBlueprintDocument. In that case PopulateItems receives null.
		/// </summary>
		BaseAnimationBlueprintDocument ActiveDocument
		{
			get
			{
				var activeView = this.ActiveView as DocumentView;
				return activeView?.WorkingDocument as BaseAnimationBlueprintDocument;
			}
		}

		private BaseAnimationBlueprintView activeView;
		BaseAnimationBlueprintView ActiveView
		{
			get { return activeView; }
			set
			{
				activeView = value;
				if (this.blueprintComponentsList != null)
				{
					this.blueprintComponentsList.ActiveView = activeView;
				}
			}
		}

		/// <summary>
		/// ActiveView is cleared first, so a next view that is not a BaseAnimationBlueprintView
		/// leaves it null. Unsubscribing from the previous document means only the current
		/// document's changes trigger a refill.
		/// </summary>
		public void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
		{
			ActiveView = null;

			if (e.PrevView != null)
			{
				e.PrevView.WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
			}

			if (e.NextView != null)
			{
				e.NextView.WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;
				ActiveView = e.NextView as BaseAnimationBlueprintView;
			}
			PopulateBlueprintComponentsList();
		}

		public void HandleMouseWheel(object sender, MouseEventArgs e)
		{
			// Each wheel event moves the bar by exactly one item, whatever the delta's size. A
			// positive delta (wheel up) lowers the value.
			this.scrollBar.Value -= Math.Sign(e.Delta);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The list's client height changes with the form, and that height feeds the last
			// scroll offset.
			SetupScrollBar();
		}

		internal BlueprintComponentsList BlueprintComponentsList
		{
			get { return this.blueprintComponentsList; }
		}

		private void ManualInit()
		{
			this.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			this.Icon = Resources.TransparentIcon;
			this.DoubleBuffered = true;

			// Search box
			this.searchTextBox.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			this.searchTextBox.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			this.searchTextBox.AutoSize = false;
			this.searchTextBox.Height = SearchTextBoxHeight;
			this.searchTextBox.Text = SearchTextBoxDefaultText;
			this.searchTextBox.ContextMenuStrip = new TextBoxContextMenu(this.searchTextBox);
			// Focusing clears the placeholder. Real text is selected instead, so typing replaces
			// it.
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

			this.searchTextBox.LostFocus += (sender, args) =>
			{
				if (this.searchTextBox.Text == string.Empty)
				{
					this.searchTextBox.Text = SearchTextBoxDefaultText;
				}
			};

			// This also fires when LostFocus restores the placeholder, and that text maps back to
			// an empty search.
			this.searchTextBox.TextChanged += (sender, args) =>
			{
				blueprintComponentsList.SearchText = this.searchTextBox.Text == SearchTextBoxDefaultText
					? string.Empty
					: this.searchTextBox.Text;

				this.clearSearchTextButton.Visible = !string.IsNullOrEmpty(this.blueprintComponentsList.SearchText);

				PopulateBlueprintComponentsList();
			};
			// Clear search text button
			this.clearSearchTextButton.Click += (sender, args) =>
			{
				// This raises TextChanged, which refills the list. The Focus call then finds empty
				// text and runs SelectAll.
				this.searchTextBox.Text = string.Empty;
				this.searchTextBox.Focus();
			};
			this.clearSearchTextButton.Paint += (sender, args) =>
			{
				using (var pen = new Pen(StyleManager.CurrentStyle.TextForeColor, 1.0f))
				{
					// Draws an X from (5,5) to (11,11) inside the 16 px button column.
					args.Graphics.DrawLine(pen, 5, 5, 11, 11);
					args.Graphics.DrawLine(pen, 11, 5, 5, 11);
				}
			};

			PopulateBlueprintComponentsList();

			this.scrollBarTablePanel.Dock = DockStyle.Right;
			this.scrollBarTablePanel.Margin = new Padding(0);
			this.scrollBarTablePanel.Width = ScrollBarWidth + 2; // 2 px for margins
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
			this.scrollBar.Orientation = ScrollBarOrientation.Vertical;
			this.scrollBar.Width = ScrollBarWidth;
			this.scrollBar.SmallChange = 1;
			this.scrollBar.LargeChange = 4;
			this.scrollBar.Minimum = 0;

			SetupScrollBar();

			// Only the list is relaid here; the scroll range is recomputed through OnSizeChanged
			// and PopulateBlueprintComponentsList.
			this.blueprintComponentsList.SizeChanged += (sender, args) =>
			{
				this.blueprintComponentsList.UpdateLayout();
				this.blueprintComponentsList.Invalidate();
			};

			this.scrollBar.Value = 0;
			this.scrollBar.Scroll += (sender, args) =>
			{
				// A disabled bar (content fits) leaves the list offset untouched.
				if (scrollBar.Enabled)
				{
					this.blueprintComponentsList.SetScrollOffset(ItemHeight * this.scrollBar.Value);
				}
			};
		}

		private void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs e)
		{
			PopulateBlueprintComponentsList();
		}

		private void PopulateBlueprintComponentsList()
		{
			try
			{
				blueprintComponentsList.PopulateItems(ActiveDocument?.AnimationBlueprint);
				blueprintComponentsList.UpdateLayout();
				SetupScrollBar();
				this.blueprintComponentsList.Invalidate();
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService?.PostWarningMessage("[Genome] Can't display items from Blueprint Components panel of Animation Editor.\n" +
					$"Detailed error message:\n{ex.Message}\nStackTrace:\n{ex.StackTrace}");
			}
		}

		private void SetupScrollBar()
		{
			// Counts the item steps needed to reveal the content below the visible area. Example:
			// content 400 and client 300 give 100 / 19 ≈ 5.26, rounded up to 6, with LargeChange
			// 300 / 19 = 15. A zero or negative result means everything fits, so the value resets
			// to 0 and the bar is hidden.
			int lastScrollOffset = (int)Math.Ceiling((float)(this.blueprintComponentsList.ContentHeight - this.blueprintComponentsList.ClientSize.Height) / ItemHeight);
			if (lastScrollOffset > 0)
			{
				this.scrollBar.Enabled = true;
				this.scrollBar.Maximum = lastScrollOffset;
				this.scrollBar.LargeChange = this.blueprintComponentsList.ClientSize.Height / ItemHeight;
				this.scrollBar.ContentSize = this.blueprintComponentsList.ContentHeight;
				this.scrollBarTablePanel.Visible = true;
			}
			else
			{
				this.scrollBar.Value = 0;
				this.scrollBar.Enabled = false;
				this.scrollBarTablePanel.Visible = false;
			}
		}
	}
}
