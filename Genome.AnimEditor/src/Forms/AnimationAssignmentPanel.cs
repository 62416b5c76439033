/*
 * Shows a dockable panel with two lists side by side: the sorted short names of the active
 * blueprint's animation sequences and, on the same rows, their long animation names. PopulateLists
 * rebuilds both lists from the active document at matching indices, so row i of one list always
 * belongs to row i of the other. UpdateFileredItems then copies each row pair that either list's
 * FilterItem accepts for the current search words. One scroll bar moves both lists together, and
 * it is shown only when the short-name content is taller than the visible area. Changes to the
 * search text, the Blueprint/All tab, the active view or the document each rebuild or refilter the
 * lists, then refresh the layout.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Controls;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Menus;
using Genome.DataModel.AnimationSequences;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Properties;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;

namespace Genome.AnimEditor.Forms
{
	/// <summary>
	/// A form to display the short names and animation names associated with the active view.
	/// </summary>
	public class AnimationAssignmentPanel : DockContent
	{
		#region Private Members

		/// <summary>
		/// The resize handler updates these two fields, so RestorePreviousState can go back to the
		/// state held before the most recent minimize or maximize.
		/// </summary>
		private FormWindowState currentWindowState;
		private FormWindowState previousWindowState;

		/// <summary>
		/// In Blueprint mode only sequences that the blueprint Contains are listed; in All mode
		/// every sequence in its collection is listed.
		/// </summary>
		private ShortNamesFilterModes shortNamesFilterMode = ShortNamesFilterModes.Blueprint;
		private const string SearchTextBoxDefaultText = " Search";
		/// <summary>
		/// Must equal the absolute width of the scroll bar column that SetupScrollBar adds to
		/// listsTablePanel.
		/// </summary>
		private const int ScrollBarWidth = 19;
		private const int ShortNameListMinWidth = 100;
		private const int AnimationNameListMinWidth = 100;
		private const int ListSplitterWidth = 2;

		/// <summary>
		/// Holds the search text with the placeholder removed. It starts null, so setting it to
		/// empty in ManualInit counts as a change and runs the first filter and layout pass.
		/// </summary>
		private string searchText;
		private BaseAnimationBlueprintDocument activeDocument;

		/// <summary>
		/// The two lists are kept row-aligned: every insert and every filter step acts on the same
		/// index in both.
		/// </summary>
		private readonly AnimationAssignmentList shortNameList = new AnimationAssignmentList("Short name", false);
		private readonly AnimationAssignmentList animationNameList = new AnimationAssignmentList("Animation", true);
		private readonly SplitContainer splitter = new SplitContainer();
		private readonly UiLibrary.Controls.ScrollBar scrollBar = new UiLibrary.Controls.ScrollBar();

		private TableLayoutPanel tablePanel;
		private TableLayoutPanel searchPanel;
		private TableLayoutPanel listsTablePanel;
		private TextBox searchTextBox;
		private System.Windows.Forms.Button clearSearchTextButton;
		private UiLibrary.Controls.TabControl shortNamesFilterModesTabControl;
		private TabPage blueprintShortNamesFilterModePage;
		private TabPage allShortNamesFilterModePage;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Constructor.
		/// </summary>
		public AnimationAssignmentPanel()
		{
			// Must run first, because ManualInit configures controls such as searchTextBox and
			// listsTablePanel that are created there.
			InitializeComponent();

			SuspendLayout();
			ManualInit();
			ResumeLayout();

			// Prevents scroll bar from flickering when a list is scrolled.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Does initialization beyond what the designer is capable of doing.
		/// </summary>
		private void ManualInit()
		{
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			Icon = Resources.TransparentIcon;

			// Setup the search text box.
			SearchText = string.Empty;
			searchTextBox.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			searchTextBox.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			searchTextBox.AutoSize = false;
			searchTextBox.Height = 14;
			// The placeholder is real text in the box; the TextChanged handler maps it back to an
			// empty search so it never filters anything.
			searchTextBox.Text = SearchTextBoxDefaultText;
			searchTextBox.ContextMenuStrip = new TextBoxContextMenu(searchTextBox);
			searchTextBox.GotFocus += delegate(object sender, EventArgs args)
			{
				// Clearing the placeholder here raises TextChanged, but SearchText is already
				// empty, so the setter does nothing.
				if (searchTextBox.Text == SearchTextBoxDefaultText)
				{
					searchTextBox.Text = string.Empty;
				}
				else
				{
					// Select all text when control receives focus.
					searchTextBox.SelectAll();
				}
			};
			searchTextBox.LostFocus += delegate(object sender, EventArgs args)
			{
				// Reset label back to default text when not used.
				if (searchTextBox.Text == string.Empty)
				{
					searchTextBox.Text = SearchTextBoxDefaultText;
				}
			};
			searchTextBox.TextChanged += delegate(object sender, EventArgs args)
			{
				// Runs on every keystroke, so each edit refilters the lists and refreshes the
				// layout through the SearchText setter.
				SearchText = searchTextBox.Text == SearchTextBoxDefaultText ? string.Empty : searchTextBox.Text;
				
				// Makes "X" button visible when text is typed in search box
				this.clearSearchTextButton.Visible = !string.IsNullOrEmpty(SearchText);
			};

			clearSearchTextButton.Click += delegate(object sender, EventArgs args)
			{
				// Clear the search text box for the next search when "X" button is clicked
				searchTextBox.Text = string.Empty;
				// Refocusing runs the GotFocus handler on the now empty box, and the LostFocus
				// handler will restore the placeholder if nothing is typed.
				searchTextBox.Focus();
			};

			clearSearchTextButton.Paint += delegate(object sender, PaintEventArgs args)
			{
				// Draws the "X" on the "Clear Search" button
				using (Pen pen = new Pen(StyleManager.CurrentStyle.TextForeColor, 1))
				{
					// The two lines form a 6 by 6 pixel cross between (5,5) and (11,11).
					args.Graphics.DrawLine(pen, 5, 5, 11, 11);	// Top left to bottom right line
					args.Graphics.DrawLine(pen, 11, 5, 5, 11);	// Top right to bottom left line
				}
			};

			// Setup the scroll bar.
			scrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
			scrollBar.Dock = DockStyle.Fill;
			// Starts disabled and hidden; SetupScrollBar turns it on only when the content
			// overflows.
			scrollBar.Enabled = false;
			scrollBar.Margin = new Padding(0);
			scrollBar.Orientation = ScrollBarOrientation.Vertical;
			scrollBar.Width = ScrollBarWidth;
			scrollBar.Maximum = 100;
			scrollBar.Minimum = 0;
			scrollBar.Value = 0;
			scrollBar.Visible = false;
			scrollBar.Scroll += delegate(object sender, ScrollEventArgs args)
			{
				// The value is negated into an offset, so Value 36 gives ScrollOffset -36 and both
				// lists shift up by the same 36 pixels.
				if (scrollBar.Enabled)
				{
					// Values returned by the scroll bar do not match what we need to do the scrolling properly.
					ApplyScrollbarValue(-scrollBar.Value);
				}
			};

			// Setup the form itself.
			SizeChanged += OnSizeChanged;

			// Setup the splitter.
			splitter.Dock = DockStyle.Fill;
			splitter.SplitterWidth = ListSplitterWidth;
			splitter.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			splitter.Panel1.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			splitter.Panel2.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			splitter.BorderStyle = BorderStyle.None;
			splitter.FixedPanel = FixedPanel.None;
			splitter.Margin = new Padding(0);
			splitter.SplitterDistance = 50;
			splitter.Panel1MinSize = ShortNameListMinWidth;
			splitter.Panel2MinSize = AnimationNameListMinWidth;
			splitter.Panel1.Dock = DockStyle.Left;
			splitter.Panel2.Dock = DockStyle.Right;
			// Panel1 holds the short names and Panel2 holds the animation names.
			splitter.Panel1.Controls.Add(shortNameList);
			splitter.Panel2.Controls.Add(animationNameList);

			// Setup the list boxes.
			shortNameList.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			shortNameList.Dock = DockStyle.Fill;
			shortNameList.Font = listsTablePanel.Font;
			shortNameList.Margin = new Padding(0);
			shortNameList.Name = "shortNameList";
			shortNameList.ScrollOffset = 0;
			shortNameList.TabIndex = 0;
			shortNameList.Text = "shortNameList";

			shortNameList.ItemForeColor = StyleManager.CurrentStyle.TextForeColor;
			shortNameList.ItemHeaderForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			shortNameList.ItemBackgroundColor = StyleManager.CurrentStyle.SubWindowBackColor;
			shortNameList.ItemHeaderBackgroundColor = StyleManager.CurrentStyle.SubWindowBackColor;
			shortNameList.SeparatorColor = StyleManager.CurrentStyle.ModuleSeparatorColor;

			animationNameList.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			animationNameList.Dock = DockStyle.Fill;
			animationNameList.Font = listsTablePanel.Font;
			animationNameList.Name = "animationNameList";
			animationNameList.Margin = new Padding(0);
			animationNameList.ScrollOffset = 0;
			animationNameList.TabIndex = 0;
			animationNameList.Text = "animationNameList";

			animationNameList.ItemForeColor = StyleManager.CurrentStyle.TextForeColor;
			animationNameList.ItemBackgroundColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			animationNameList.ItemHeaderForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			animationNameList.ItemHeaderBackgroundColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			animationNameList.SeparatorColor = StyleManager.CurrentStyle.AttributeSeparatorColor;

			// Setup the panel.
			UpdateLayout();
			listsTablePanel.AutoScroll = false;
			// With no cell given, the table fills cells in the order controls are added, so the
			// splitter takes the first column and the scroll bar the second.
			listsTablePanel.Controls.Add(splitter);
			listsTablePanel.Controls.Add(scrollBar);
			Resize += OnAnimationAssignmentPanelResize;
		}


		#endregion

		#region Event Handlers

		private void OnAnimationAssignmentPanelResize(object sender, EventArgs e)
		{
			// Only a real change of WindowState is recorded; a plain resize leaves both fields as
			// they are.
			if (currentWindowState != WindowState)
			{
				// This allows users to minimize and restore the panel as well as maximize and restore the panel.
				previousWindowState = currentWindowState;
				currentWindowState = WindowState;
			}
		}

		private void OnSizeChanged(object sender, EventArgs eventArgs)
		{
			UpdateLayout();
		}
		#endregion

		#region Private Methods

		private void SetupScrollBar()
		{
			// Reserves 18 pixels of the list's client height, clamped at 0. Content taller than
			// what is left turns the scroll bar on; otherwise it is turned off.
			int clientHeight = Math.Max(shortNameList.ClientSize.Height - 18, 0);
			if (shortNameList.ContentHeight > clientHeight)
			{
				// The Enabled flag guards the column change, so the extra column style is added
				// only once per switch from hidden to shown and removed only once per switch back.
				if (!scrollBar.Enabled)
				{
					// Need to adjust the tableLayoutPanel to allow space for scroll bar.
					listsTablePanel.ColumnCount = 2;
					listsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ScrollBarWidth));
					scrollBar.Visible = true;
					scrollBar.Enabled = true;
				}

				// Need to have scroller extended so that the last line can be seen in the exposed panel.
				scrollBar.Minimum = 0;
				// The range ends where the last line comes into view. For example, ContentHeight
				// 500 with a client height of 218 gives 200 visible pixels and a Maximum of 300,
				// which is an offset of -300.
				scrollBar.Maximum = shortNameList.ContentHeight - clientHeight;
				scrollBar.LargeChange = 90;
				scrollBar.SmallChange = 18;
				scrollBar.ContentSize = shortNameList.ContentHeight;
			}
			else
			{
				if (scrollBar.Enabled)
				{
					listsTablePanel.ColumnCount = 1;
					listsTablePanel.ColumnStyles.RemoveAt(1);
					// Resets to the top; without this the lists could keep a stale offset once no
					// scrolling is possible.
					scrollBar.Value = 0;
					scrollBar.Visible = false;
					scrollBar.Enabled = false;
				}
			}
		}

		private void ApplyScrollbarValue(int scrollbarValue)
		{
			// Both lists get the same offset so their rows stay paired on screen.
			shortNameList.ScrollOffset = scrollbarValue;
			animationNameList.ScrollOffset = scrollbarValue;
		}

		#endregion

		#region Public Methods

		public void HandleMouseWheel(object sender, MouseEventArgs e)
		{
			// Need to scale the values to be consistent with the logical lines.
			int value = scrollBar.Value - e.Delta * 18/120;
			// Clamps the result to the scroll bar's range, so wheeling past either end stops at
			// Minimum or Maximum.
			scrollBar.Value = Math.Min(Math.Max(value, scrollBar.Minimum), scrollBar.Maximum);
		}

		public void RestorePreviousState()
		{
			WindowState = previousWindowState;
		}

		public void SetActiveDocument(BaseAnimationBlueprintDocument document)
		{
			// Only rebuilds the lists; it does not subscribe to the document's change events or
			// call UpdateLayout.
			activeDocument = document;

			PopulateLists();
		}

		private enum ShortNamesFilterModes
		{
			Blueprint,
			All
		}

		/// <summary>
		/// Get the sorted position where the itemText needs to be inserted to maintain a sorted list.
		/// The short name list must be in sorted order initially.
		/// </summary>
		/// <param name="itemText">The text of the item to insert.</param>
		/// <returns>The sorted position where the itemText needs to be inserted.</returns>
		private int GetSortedPositionForItem(string itemText)
		{
			int positionIndex;
			// Linear scan for the first item that sorts ordinally after itemText. Equal names go
			// after the existing ones, and ordinal order puts "Z" before "a". For example, with
			// ["a","c"] the text "b" returns 1, "c" returns 2, and an empty list returns 0.
			for (positionIndex = 0; positionIndex < shortNameList.Items.Count; positionIndex++)
			{
				if (String.CompareOrdinal(itemText, shortNameList.Items[positionIndex].Text) < 0)
				{
					break;
				}
			}
			return positionIndex;
		}

		/// <summary>
		/// Populates the lists from the active document.
		/// </summary>
		public void PopulateLists()
		{
			// Populate the lists.
			shortNameList.Items.Clear();
			animationNameList.Items.Clear();

			// With no document or no blueprint, both lists stay empty.
			if (activeDocument?.AnimationBlueprint != null)
			{
				foreach (var entry in activeDocument.AnimationBlueprint.AnimationSequences.AnimationSequences)
				{
					if (shortNamesFilterMode == ShortNamesFilterModes.All ||
						activeDocument.AnimationBlueprint.Contains(entry.Value))
					{
						// The same position is used for both inserts, which keeps the two lists
						// row-aligned.
						var sortedPosition = GetSortedPositionForItem(entry.Value.ShortName.FullName);

						// The short-name item carries no sequence; only the matching
						// animation-name item holds the AnimationSequence.
						shortNameList.Items.Insert(sortedPosition, new AnimationAssignmentListItem(null, entry.Value.ShortName.FullName, shortNameList, false));
						animationNameList.Items.Insert(sortedPosition, new AnimationAssignmentListItem(entry.Value, activeDocument.GetAnimationLongName(entry.Value), animationNameList, false));
					}
				}
			}

			// Needed because Items was just cleared; FilteredItems would otherwise still hold the
			// old rows.
			UpdateFileredItems();
		}

		private void UpdateFileredItems()
		{
			// Populate the filtered lists from the lists.
			shortNameList.FilteredItems.Clear();
			animationNameList.FilteredItems.Clear();

			// Build a list of search words.
			string[] searchWords = SearchText.Split(' ').Select(s => s.ToLowerInvariant()).ToArray();

			// Loops over the short-name count and relies on both lists having the same length, so
			// a match in either list keeps the whole row.
			for (int idx = 0; idx < shortNameList.Items.Count; idx++)
			{
				// Short Names.
				if (shortNameList.FilterItem(idx, searchWords) ||
				    animationNameList.FilterItem(idx, searchWords))
				{
					shortNameList.FilteredItems.Add(shortNameList.Items[idx]);
					animationNameList.FilteredItems.Add(animationNameList.Items[idx]);
				}
			}
		}

		public void UpdateLayout()
		{
			// The lists are laid out first so that their ContentHeight and ClientSize are up to
			// date when SetupScrollBar reads them.
			shortNameList.UpdateLayout();
			shortNameList.Invalidate();
			animationNameList.UpdateLayout();
			animationNameList.Invalidate();
			SetupScrollBar();
		}

		/// <summary>
		/// Event hook that refreshes the lists when a working document changes significantly.
		/// </summary>
		private void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs e)
		{
			// Minor modifications leave the lists as they are; only significant changes rebuild
			// them.
			if (e.SignificantChange)
			{
				PopulateLists();
				UpdateLayout();
			}
		}

		public void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
		{
			// Cleared first, so a next view whose document is not a
			// BaseAnimationBlueprintDocument, or no next view at all, leaves the lists empty.
			activeDocument = null;

			// Unsubscribes from the old view's document so its later changes no longer rebuild
			// this panel.
			if (e.PrevView != null)
				e.PrevView.WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
			if (e.NextView != null)
			{
				e.NextView.WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;

				activeDocument = e.NextView.WorkingDocument as BaseAnimationBlueprintDocument;
			}

			PopulateLists();
			UpdateLayout();
		}

		public void OnAnimationAssignmentChanged(AnimationSequence sequence, Guid resourceId)
		{
			// Needs an active document; it forwards the new assignment to the document without
			// rebuilding the lists itself.
			activeDocument.SetAnimationLongName(sequence, resourceId);
		}
		#endregion

		/// <summary>
		/// Creates and lays out the form's controls.
		/// </summary>
		private void InitializeComponent()
		{
			tablePanel = new TableLayoutPanel();
			searchPanel = new TableLayoutPanel();
			searchTextBox = new TextBox();
			clearSearchTextButton = new System.Windows.Forms.Button();
			listsTablePanel = new TableLayoutPanel();

			shortNamesFilterModesTabControl = new UiLibrary.Controls.TabControl();
			blueprintShortNamesFilterModePage = new TabPage("Blueprint");
			allShortNamesFilterModePage = new TabPage("All");

			listsTablePanel.SuspendLayout();
			searchPanel.SuspendLayout();
			tablePanel.SuspendLayout();
			SuspendLayout();
			// 
			// tablePanel
			// 
			tablePanel.AutoSize = true;
			tablePanel.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			tablePanel.ColumnCount = 1;
			tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tablePanel.Dock = DockStyle.Fill;
			tablePanel.Font = new System.Drawing.Font("Segoe UI", 8F);
			tablePanel.Location = new System.Drawing.Point(0, 0);
			tablePanel.Margin = new Padding(0);
			tablePanel.Name = "tablePanel";
			tablePanel.Padding = new Padding(0);
			tablePanel.RowCount = 2;
			tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
			tablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tablePanel.Size = new System.Drawing.Size(248, 428);
			tablePanel.TabIndex = 0;
			// 
			// searchPanel
			// 
			searchPanel.ColumnCount = 5;
			searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1F));
			searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
			searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 128F));
			searchPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
			searchPanel.Dock = DockStyle.Fill;
			searchPanel.Margin = new Padding(3, 2, 3, 2);
			searchPanel.Name = "searchPanel";
			searchPanel.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			searchPanel.BorderStyle = BorderStyle.FixedSingle;
			searchPanel.TabIndex = 1;
			tablePanel.Controls.Add(searchPanel, 0, 0);
			// 
			// searchTextBox
			// 
			searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			searchTextBox.BorderStyle = BorderStyle.None;
			searchTextBox.Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Bold | FontStyle.Italic);
			searchTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
			searchTextBox.Margin = new Padding(0);
			searchTextBox.Name = "searchTextBox";
			searchTextBox.TabIndex = 0;
			searchTextBox.Text = SearchTextBoxDefaultText;
			searchTextBox.AutoSize = false;
			searchPanel.Controls.Add(searchTextBox, 1, 0);
			// 
			// clearSearchTextButton
			//
			clearSearchTextButton.Name = "clearSearchTextButton";
			clearSearchTextButton.AutoSize = true;
			clearSearchTextButton.Location = new System.Drawing.Point(0, 0);
			clearSearchTextButton.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			clearSearchTextButton.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			clearSearchTextButton.Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Bold);
			clearSearchTextButton.Padding = new Padding(0);
			clearSearchTextButton.Margin = new Padding(0);
			clearSearchTextButton.Dock = DockStyle.Fill;
			clearSearchTextButton.FlatStyle = FlatStyle.Flat;
			clearSearchTextButton.FlatAppearance.BorderSize = 0;
			clearSearchTextButton.FlatAppearance.BorderColor = StyleManager.CurrentStyle.ModuleSeparatorColor;
			clearSearchTextButton.TabStop = false;
			clearSearchTextButton.UseVisualStyleBackColor = false;
			clearSearchTextButton.CausesValidation = false;
			clearSearchTextButton.Visible = false;

			searchPanel.Controls.Add(clearSearchTextButton, 3, 0);

			// 
			// shortNamesFilterModesTabControl
			//
			shortNamesFilterModesTabControl.Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Bold);
			shortNamesFilterModesTabControl.Location = new System.Drawing.Point(0, 0);
			shortNamesFilterModesTabControl.Dock = DockStyle.Fill;
			shortNamesFilterModesTabControl.Appearance = TabAppearance.Normal;
			shortNamesFilterModesTabControl.Margin = new Padding(0);
			shortNamesFilterModesTabControl.Padding = new System.Drawing.Point(0);
			shortNamesFilterModesTabControl.Name = "shortNamesModeTabControl";
			shortNamesFilterModesTabControl.TabStop = false;
			shortNamesFilterModesTabControl.SelectedIndexChanged += OnShortNamesModeChanged;
			shortNamesFilterModesTabControl.TabPages.Add(blueprintShortNamesFilterModePage);
			shortNamesFilterModesTabControl.TabPages.Add(allShortNamesFilterModePage);
			shortNamesFilterModesTabControl.SelectedIndex = 0;

			searchPanel.Controls.Add(shortNamesFilterModesTabControl, 4, 0);

			// 
			// listsTablePanel
			// 
			listsTablePanel.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			listsTablePanel.BorderStyle = BorderStyle.FixedSingle;
			listsTablePanel.ColumnCount = 2;
			listsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			listsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 19F));
			listsTablePanel.Dock = DockStyle.Fill;
			listsTablePanel.Font = new System.Drawing.Font("Segoe UI", 8F);
			listsTablePanel.Margin = new Padding(3, 0, 3, 0);
			listsTablePanel.Name = "listsTablePanel";
			listsTablePanel.RowCount = 1;
			listsTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			listsTablePanel.TabIndex = 0;
			listsTablePanel.TabStop = false;
			tablePanel.Controls.Add(listsTablePanel, 0, 1);
			// 
			// ShortNameListForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tablePanel);
			Font = new System.Drawing.Font("Segoe UI", 8F);
			Name = "ShortNameListPanel";
			Text = "ShortNameListForm";

			listsTablePanel.ResumeLayout(false);
			listsTablePanel.PerformLayout();
			searchPanel.ResumeLayout(false);
			searchPanel.PerformLayout();
			tablePanel.ResumeLayout(false);
			tablePanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
        }
		
		#region User Interface Event Handlers

		public string SearchText
		{
			get { return searchText; }
			set
			{
				// Null and unchanged values are ignored; any other value refilters the current
				// items and refreshes the layout without rebuilding them.
				if (value != null && searchText != value)
				{
					searchText = value;
					UpdateFileredItems();
					UpdateLayout();
				}
			}
		}

		private void OnShortNamesModeChanged(object sender, EventArgs e)
		{
			// Maps the selected tab page to a filter mode, then rebuilds the lists, because the
			// mode decides which sequences are included.
			if (blueprintShortNamesFilterModePage == shortNamesFilterModesTabControl.SelectedTab)
			{
				shortNamesFilterMode = ShortNamesFilterModes.Blueprint;
			}
			else if (allShortNamesFilterModePage == shortNamesFilterModesTabControl.SelectedTab)
			{
				shortNamesFilterMode = ShortNamesFilterModes.All;
			}

			PopulateLists();
			UpdateLayout();
		}

		#endregion
	}

}
