/*
 * Builds a dockable browser for effect files: a folder tree in the top splitter panel, and a
 * search box over a categorized list of effect files in the bottom panel. Picking a tree node sets
 * SelectedFolder, whose setter rebuilds the list from that folder and its subfolders.
 * Double-clicking an effect raises OpenDocumentRequested with its file path, and right-clicking
 * offers to copy its name. Each custom scroll bar is resized by its SetXScrollBarMaximum method
 * whenever its control's size or content height changes, and its Scroll handler turns the bar's
 * row value into a pixel offset. The constructor must run InitializeComponent before ManualInit,
 * because ManualInit styles and wires the controls that InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using DortaLor;
using AlnoTix;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Styles;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.IO;


namespace QuaroDex.EngineLayer.EffectEditor.Forms
{
	public class EffectBrowserForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Carries the full path of the effect file to open, with the DragAndDropTag prefix already
		/// removed.
		/// </summary>
		public class OpenDocumentRequestedEventArgs : EventArgs
		{
			public string FilePath { get; set; }
		}

		/// <summary>
		/// The placeholder is matched by exact equality, so text that equals it, leading space
		/// included, counts as an empty search.
		/// </summary>
		private const string SearchTextBoxDefaultText = " Search";
		/// <summary>
		/// Prefix on the Data of effect file rows; header rows have null Data, so the click
		/// handlers act only on rows carrying this prefix.
		/// </summary>
		private const string DragAndDropTag = "Effect:";
		/// <summary>
		/// Stored without the dot; it builds both the "*.lsefx" search pattern and the ".lsefx"
		/// suffix check.
		/// </summary>
		private const string EffectFileExtension = "lsefx";

		/// <summary>
		/// Each scroll bar host panel is this plus 2 pixels wide, leaving room for a 2-pixel spacer
		/// column.
		/// </summary>
		private const int ScrollBarWidth = 19;
		private const int PanelMinSize = 100;
		private const int SplitterWidth = 4;

		private readonly TableLayoutPanel treeScrollBarTablePanel = new TableLayoutPanel();
		private readonly UiLibrary.Controls.ScrollBar foldersTreeScrollBar = new UiLibrary.Controls.ScrollBar();
		private readonly TableLayoutPanel effectsListScrollBarTablePanel = new TableLayoutPanel();
		private readonly UiLibrary.Controls.ScrollBar effectsListScrollBar = new UiLibrary.Controls.ScrollBar();
		/// <summary>
		/// Set at the end of ManualInit; until then OnSizeChanged leaves the splitter minimums
		/// alone.
		/// </summary>
		private bool isInitialized;
		/// <summary>
		/// A single menu reused for every right-click; its items are built on demand and disposed
		/// when it closes.
		/// </summary>
		private ContextMenuStrip effectsListContextMenu;

		private SplitContainer mainSplitter;
		private TableLayoutPanel tablePanel;
		private TextBox searchTextBox;
		private TableLayoutPanel marginFoldersTablePanel;
		private Panel treeViewPanel;
		private UiLibrary.Controls.TreeView foldersTree;
		private TableLayoutPanel marginEffectsTablePanel;
		private Panel effectListPanel;
		private VerticalCategoryList effectsList;

		public event EventHandler<OpenDocumentRequestedEventArgs> OpenDocumentRequested;

		/// <summary>
		/// The setter rebuilds the list only when the value changes, which is why RefreshData
		/// assigns null before reassigning the same path.
		/// </summary>
		private string SelectedFolder
		{
			get => selectedFolder;
			set
			{
				if (selectedFolder != value)
				{
					selectedFolder = value;
					PopulateEffectsList();
					effectsList.Invalidate();
				}
			}
		}
		/// <summary>
		/// Null and empty both produce an empty effects list in PopulateEffectsList.
		/// </summary>
		private string selectedFolder = string.Empty;


		//-------------------------------------------------------------------------
		public EffectBrowserForm()
		{
			InitializeComponent();
			SuspendLayout();
			ManualInit();
			ResumeLayout();
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Routes a wheel notch to whichever tree, list or scroll bar lies under the point; the
		/// point is taken in this form's coordinates and mapped into each control's coordinates
		/// through screen space.
		/// </summary>
		public void OnMouseWheel(System.Drawing.Point clientPoint, int delta)
		{
			System.Drawing.Point point = PointToScreen(clientPoint);
			if (foldersTree.ClientRectangle.Contains(foldersTree.PointToClient(point)))
			{
				// Math.Sign makes each call move one row whatever the delta size: delta 120
				// subtracts 1 (scrolls up), and delta -240 adds only 1.
				foldersTreeScrollBar.Value = foldersTreeScrollBar.Value - Math.Sign(delta);
			}
			else if (foldersTreeScrollBar.DisplayRectangle.Contains(foldersTreeScrollBar.PointToClient(point)))
			{
				foldersTreeScrollBar.Value = foldersTreeScrollBar.Value - Math.Sign(delta);
			}
			else if (effectsList.ClientRectangle.Contains(effectsList.PointToClient(point)))
			{
				effectsListScrollBar.Value = effectsListScrollBar.Value - Math.Sign(delta);
			}
			else if (effectsListScrollBar.DisplayRectangle.Contains(effectsListScrollBar.PointToClient(point)))
			{
				effectsListScrollBar.Value = effectsListScrollBar.Value - Math.Sign(delta);
			}
		}


		//-------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The menu is created in ManualInit and never added to Controls, so it is disposed
				// here; the null check covers disposal before ManualInit has run.
				effectsListContextMenu?.Dispose();
			}
			base.Dispose(disposing);
		}

		//-------------------------------------------------------------------------
		protected override void OnSizeChanged(EventArgs e)
		{
			if (isInitialized)
			{
				if (!ClientSize.IsEmpty)
				{
					// Below 2*100+4 = 204 pixels the fixed minimums cannot both fit, so each panel
					// gets half of what remains: at height 150 each minimum is (150-4)/2 = 73, and
					// 73+73+4 = 150.
					if (ClientSize.Height < PanelMinSize * 2 + SplitterWidth)
					{
						// Below the splitter width the halves would be negative, so the minimums
						// are left as they are.
						if (ClientSize.Height >= SplitterWidth)
						{
							mainSplitter.Panel1MinSize = (ClientSize.Height - SplitterWidth) / 2;
							mainSplitter.Panel2MinSize = (ClientSize.Height - SplitterWidth) / 2;
						}
					}
					else
					{
						mainSplitter.Panel1MinSize = PanelMinSize;
						mainSplitter.Panel2MinSize = PanelMinSize;
					}
				}
			}
			base.OnSizeChanged(e);
		}


		//-------------------------------------------------------------------------
		private void ManualInit()
		{
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			Icon = UiLibrary.Properties.Resources.TransparentIcon;
			mainSplitter.BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
			mainSplitter.Panel1.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			mainSplitter.Panel2.BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			DoubleBuffered = true;

			/// Folders Tree

			foldersTree.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			foldersTree.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			foldersTree.SelectedBackColor = StyleManager.CurrentStyle.TreeViewNodeSelectedBackColor;
			foldersTree.SelectedForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			foldersTree.ScrollBar = foldersTreeScrollBar;
			foldersTree.Font = Font;
			// The selected node's text is used as the folder path to list.
			foldersTree.NodeSelected += (sender, args) =>
			{
				SelectedFolder = args.NodeText;
			};
			foldersTree.TopNodes.Clear();
			List<string> paths = FrameworkPlugin.EffectEditorEffectsSourcePathsLoadOrdered;
			foreach (string path in paths)
			{
				// A trailing backslash is removed before each root is built.
				PopulateFoldersTree(PathHelper.GetPathWithoutBackslash(path));
			}
			if (foldersTree.TopNodes.Any() && foldersTree.TopNodes.FirstOrDefault() != null)
			{
				// The first root node is selected together with the first configured path. This is
				// skipped when that root's directory is missing, because missing roots are added as
				// null.
				foldersTree.TopNodes.FirstOrDefault().IsSelected = true;
				SelectedFolder = paths.FirstOrDefault();
			}
			// Column 0 is a 2-pixel spacer and column 1 holds the bar; the panel docks to the
			// right edge of the tree's panel.
			treeScrollBarTablePanel.Dock = DockStyle.Right;
			treeScrollBarTablePanel.Margin = new Padding(0);
			treeScrollBarTablePanel.Width = ScrollBarWidth + 2;
			treeScrollBarTablePanel.ColumnStyles.Clear();
			treeScrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 2f));
			treeScrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			treeScrollBarTablePanel.RowStyles.Clear();
			treeScrollBarTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			treeScrollBarTablePanel.Controls.Add(foldersTreeScrollBar, 1, 0);
			treeViewPanel.Controls.Add(treeScrollBarTablePanel);
			foldersTreeScrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
			foldersTreeScrollBar.Dock = DockStyle.Fill;
			foldersTreeScrollBar.Margin = new Padding(0);
			foldersTreeScrollBar.Orientation = ScrollBarOrientation.Vertical;
			foldersTreeScrollBar.Width = ScrollBarWidth;
			foldersTreeScrollBar.SmallChange = 1;
			// Replaced by the visible row count whenever the content overflows.
			foldersTreeScrollBar.LargeChange = 4;
			foldersTreeScrollBar.Minimum = 0;
			SetFoldersTreeScrollBarMaximum();
			foldersTree.SizeChanged += (sender, args) =>
			{
				SetFoldersTreeScrollBarMaximum();
			};
			foldersTree.ContentHeightChanged += (sender, args) =>
			{
				SetFoldersTreeScrollBarMaximum();
			};
			foldersTreeScrollBar.Value = 0;
			foldersTreeScrollBar.Scroll += (sender, args) =>
			{
				if (foldersTreeScrollBar.Enabled)
				{
					// The offset is negative pixels, one item height per step: value 3 with height
					// 21 gives -63.
					foldersTree.ScrollOffset = -foldersTree.ItemHeight * foldersTreeScrollBar.Value;
				}
			};


			/// Search box

			searchTextBox.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			searchTextBox.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			// Auto-sizing is turned off so the 14-pixel height takes effect.
			searchTextBox.AutoSize = false;
			searchTextBox.Height = 14;
			searchTextBox.Text = SearchTextBoxDefaultText;
			// Focus clears the placeholder, or selects any real text so that typing replaces it.
			searchTextBox.GotFocus += (sender, args) =>
			{
				if (searchTextBox.Text == SearchTextBoxDefaultText)
				{
					searchTextBox.Text = string.Empty;
				}
				else
				{
					searchTextBox.SelectAll();
				}
			};
			searchTextBox.LostFocus += (sender, args) =>
			{
				if (searchTextBox.Text == string.Empty)
				{
					searchTextBox.Text = SearchTextBoxDefaultText;
				}
			};
			searchTextBox.TextChanged += (sender, args) =>
			{
				effectsList.SearchText = searchTextBox.Text == SearchTextBoxDefaultText ? string.Empty : searchTextBox.Text;
			};


			/// Effects List

			effectsListContextMenu = new ContextMenuStrip
			{
				Renderer = DarkThemeRenderer.Instance
			};
			// Disposing and clearing the items on close lets the next right-click start from an
			// empty menu.
			effectsListContextMenu.Closed += (sender, args) =>
			{
				effectsListContextMenu.Items.OfType<IDisposable>().ToList().ForEach(item => item.Dispose());
				effectsListContextMenu.Items.Clear();
			};
			effectsList.BackColor = StyleManager.CurrentStyle.SubWindowListBackColor;
			effectsList.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			effectsList.HighlightedForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			effectsList.Font = Font;
			effectsList.ItemDoubleClicked += (sender, args) =>
			{
				// Stripping the prefix leaves the full path the file row was built with.
				if ((args.ClickedItem.Data is string path) && path.StartsWith(DragAndDropTag))
				{
					OpenDocumentRequested?.Invoke(this, new OpenDocumentRequestedEventArgs()
					{
						FilePath = path.Substring(DragAndDropTag.Length)
					});
				}
			};
			effectsList.ItemRightClicked += (sender, args) =>
			{
				if ((args.ClickedItem.Data is string path) && path.StartsWith(DragAndDropTag))
				{
					ToolStripMenuItem copyNameMenuItem = new ToolStripMenuItem("Copy effect name");
					copyNameMenuItem.Click += (o, eventArgs) =>
					{
						// Copies the file name without its extension; passing true keeps the data
						// on the clipboard after the application exits.
						Clipboard.SetDataObject(Path.GetFileNameWithoutExtension(path.Substring(DragAndDropTag.Length)), true);
					};
					effectsListContextMenu.Items.Add(copyNameMenuItem);
					effectsListContextMenu.Show(effectsList, effectsList.PointToClient(Cursor.Position));
				}
			};
			// Rebuilds the list for the current SelectedFolder, which stays empty and lists
			// nothing when no root was selected above.
			PopulateEffectsList();
			effectsListScrollBarTablePanel.Dock = DockStyle.Right;
			effectsListScrollBarTablePanel.Margin = new Padding(0);
			effectsListScrollBarTablePanel.Width = ScrollBarWidth + 2;
			effectsListScrollBarTablePanel.ColumnStyles.Clear();
			effectsListScrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 2f));
			effectsListScrollBarTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			effectsListScrollBarTablePanel.RowStyles.Clear();
			effectsListScrollBarTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			effectsListScrollBarTablePanel.Controls.Add(effectsListScrollBar, 1, 0);
			effectListPanel.Controls.Add(effectsListScrollBarTablePanel);
			effectsListScrollBar.ContextMenuStrip.Renderer = DarkThemeRenderer.Instance;
			effectsListScrollBar.Dock = DockStyle.Fill;
			effectsListScrollBar.Margin = new Padding(0);
			effectsListScrollBar.Orientation = ScrollBarOrientation.Vertical;
			effectsListScrollBar.Width = ScrollBarWidth;
			effectsListScrollBar.SmallChange = 1;
			effectsListScrollBar.LargeChange = 4;
			effectsListScrollBar.Minimum = 0;
			SetEffectsListScrollBarMaximum();
			effectsList.SizeChanged += (sender, args) =>
			{
				SetEffectsListScrollBarMaximum();
			};
			effectsList.ContentHeightChanged += (sender, args) =>
			{
				SetEffectsListScrollBarMaximum();
			};
			effectsListScrollBar.Value = 0;
			effectsListScrollBar.Scroll += (sender, args) =>
			{
				if (effectsListScrollBar.Enabled)
				{
					// Uses a fixed 21-pixel row, the same constant as
					// SetEffectsListScrollBarMaximum; the two must change together.
					effectsList.ScrollOffset = -21 * effectsListScrollBar.Value;
				}
			};

			isInitialized = true;
		}

		/// <summary>
		/// Rebuilds the tree from the configured paths, then forces a list rebuild for the first
		/// path through the null-then-value assignment.
		/// </summary>
		public void RefreshData()
		{
			foldersTree.TopNodes.Clear();
			List<string> paths = FrameworkPlugin.EffectEditorEffectsSourcePathsLoadOrdered;
			// Refresh treeview
			foreach (string path in FrameworkPlugin.EffectEditorEffectsSourcePathsLoadOrdered)
			{
				PopulateFoldersTree(PathHelper.GetPathWithoutBackslash(path));
			}
			SelectedFolder = null;
			SelectedFolder = paths.FirstOrDefault();
		}

		private void SetFoldersTreeScrollBarMaximum()
		{
			// The maximum is the number of hidden rows, rounded up: content 500, client 185 and
			// item 21 give ceil(315/21) = 15, while content 200 gives ceil(15/21) = 1.
			int maximumValue = (int)Math.Ceiling(((float)(foldersTree.ContentHeight - foldersTree.ClientSize.Height)) / (float)foldersTree.ItemHeight);
			if (maximumValue > 0)
			{
				foldersTreeScrollBar.Enabled = true;
				foldersTreeScrollBar.Maximum = maximumValue;
				// A page is the number of whole rows visible: 185/21 = 8.
				foldersTreeScrollBar.LargeChange = foldersTree.ClientSize.Height / foldersTree.ItemHeight;
				foldersTreeScrollBar.ContentSize = foldersTree.ContentHeight;
				treeScrollBarTablePanel.Visible = true;
			}
			else
			{
				// With nothing to scroll, the bar is reset to the top, disabled and hidden.
				foldersTreeScrollBar.Value = 0;
				foldersTreeScrollBar.Enabled = false;
				treeScrollBarTablePanel.Visible = false;
			}
			treeViewPanel.ResumeLayout(false);
		}

		private void SetEffectsListScrollBarMaximum()
		{
			// The same row arithmetic as the tree, with a fixed 21-pixel row in place of an item
			// height.
			int maximumValue = (int)Math.Ceiling((effectsList.ContentHeight - effectsList.ClientSize.Height) / 21f);
			if (maximumValue > 0)
			{
				effectsListScrollBar.Enabled = true;
				effectsListScrollBar.Maximum = maximumValue;
				effectsListScrollBar.LargeChange = effectsList.ClientSize.Height / 21;
				effectsListScrollBar.ContentSize = effectsList.ContentHeight;
				effectsListScrollBarTablePanel.Visible = true;
			}
			else
			{
				effectsListScrollBar.Value = 0;
				effectsListScrollBar.Enabled = false;
				effectsListScrollBarTablePanel.Visible = false;
			}
			effectListPanel.ResumeLayout(false);
		}


		//-------------------------------------------------------------------------
		private void PopulateFoldersTree(string rootNode)
		{
			// An exception while reading a root, such as from directory enumeration, is reported
			// through the message service, and that root is skipped; with no message service the
			// error is dropped.
			try
			{
				foldersTree.TopNodes.Add(CreateTopDirectoryTreeNode(rootNode));
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage($"Exception occurs: {e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}


		//-------------------------------------------------------------------------
		private void PopulateEffectsList()
		{
			// The list is cleared first, so an exception during the rebuild leaves it empty.
			try
			{
				effectsList.Items.Clear();

				if (string.IsNullOrEmpty(SelectedFolder))
				{
					return;
				}
				// True when any root node is selected; the top header is then labelled through
				// TryGetModNameForTreeNode instead of by folder name.
				bool isTopNode = foldersTree.TopNodes.Any(e => e != null && e.IsSelected);
				effectsList.Items.AddRange(CreateEffectsListItems(SelectedFolder, isTopNode, null));
				// Raising the content height event triggers the handler that recomputes the list's
				// scroll bar.
				effectsList.OnContentHeightChanged(EventArgs.Empty);
				effectsList.UpdateLayout();
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage($"Exception occurs: {e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}


		//-------------------------------------------------------------------------
		private TreeViewNode CreateTopDirectoryTreeNode(string path)
		{
			// Missing directories give null, and the callers filter out null children.
			if (!Directory.Exists(path))
			{
				return null;
			}
			// Subfolders are sorted by the default string comparer and built recursively to any
			// depth.
			return new TreeViewNode(path, TryGetModNameForTreeNode(path),
				Directory.EnumerateDirectories(path).OrderBy(str => str)
				.Select(CreateDirectoryTreeNode).Where(node => node != null).ToArray());
		}

		private TreeViewNode CreateDirectoryTreeNode(string path)
		{
			if (!Directory.Exists(path))
			{
				return null;
			}
			// The label drops anything after the last dot, so a folder named "fx.old" shows as
			// "fx".
			return new TreeViewNode(path, Path.GetFileNameWithoutExtension(path),
				Directory.EnumerateDirectories(path).OrderBy(str => str)
				.Select(CreateDirectoryTreeNode).Where(node => node != null).ToArray());
		}

		/// <summary>
		/// Returns the path segment after the first case-sensitive "Mods/":
		/// "C:\Game\Mods\MyMod\Effects" gives "MyMod". With no "Mods/", nothing after it, or no
		/// later slash, it falls back to the last path segment.
		/// </summary>
		private string TryGetModNameForTreeNode(string path)
		{
			path = path.Replace(@"\", "/");
			string modPart = "Mods/";
			int modPartIndex = path.IndexOf(modPart);
			if (modPartIndex < 0 || modPartIndex + modPart.Length >= path.Length)
			{
				return Path.GetFileNameWithoutExtension(path);
			}
			modPartIndex += modPart.Length;
			int nextSlashIndex = path.IndexOf("/", modPartIndex);
			if (nextSlashIndex < 0)
			{
				return Path.GetFileNameWithoutExtension(path);
			}
			return path.Substring(modPartIndex, nextSlashIndex - modPartIndex);
		}


		//-------------------------------------------------------------------------
		private IEnumerable<VerticalCategoryListItem> CreateEffectsListItems(string path, bool isTopNode, VerticalCategoryListItem parentItem)
		{
			// A missing folder gives null, which the recursive caller filters out.
			if (!Directory.Exists(path))
			{
				return null;
			}
			// A header row with null Data; it is emitted only when this folder holds effect files.
			VerticalCategoryListItem parent = new VerticalCategoryListItem(null,
				isTopNode ? TryGetModNameForTreeNode(path) : Path.GetFileNameWithoutExtension(path),
				effectsList, true, false, false, parentItem, true);
			// File-system pattern matching on Windows ignores case, while EndsWith does not, so
			// "X.LSEFX" is dropped; the files are sorted ordinally, so "B.lsefx" comes before
			// "a.lsefx".
			var effectItems = Directory.EnumerateFiles(path, $"*.{EffectFileExtension}")
				.Where(file => file.EndsWith($".{EffectFileExtension}")).Distinct()
				.SortBy((path1, path2) => string.Compare(path1, path2, StringComparison.Ordinal))
				.Select(file => new VerticalCategoryListItem(string.Format("{0}{1}", DragAndDropTag, file), Path.GetFileName(file), effectsList, false, true, false, parent, true))
				.ToList();
			// Subfolders are visited in enumeration order, unlike the sorted tree, and their items
			// are parented to this folder's header object even when that header is not returned.
			IEnumerable<VerticalCategoryListItem> dirItems = Directory.EnumerateDirectories(path).Select(e => CreateEffectsListItems(e, false, parent))
				.Where(node => node != null).Select(l => l.ToList()).SelectMany(e => e);
			// A folder without effect files adds only its descendants: if Root has none and
			// Root/Fire has two, the result is the Fire header and its two files.
			if (!effectItems.Any())
			{
				return dirItems;
			}
			// Order: this header, its files, then each subfolder's section, depth first.
			return new List<VerticalCategoryListItem>() { parent }.Concat(effectItems).Concat(dirItems);
				
		}


		//-------------------------------------------------------------------------
		private void InitializeComponent()
		{
			mainSplitter = new SplitContainer();
			marginFoldersTablePanel = new TableLayoutPanel();
			treeViewPanel = new Panel();
			foldersTree = new UiLibrary.Controls.TreeView();
			tablePanel = new TableLayoutPanel();
			searchTextBox = new TextBox();
			marginEffectsTablePanel = new TableLayoutPanel();
			effectListPanel = new Panel();
			effectsList = new VerticalCategoryList();
			((System.ComponentModel.ISupportInitialize)mainSplitter).BeginInit();
			mainSplitter.Panel1.SuspendLayout();
			mainSplitter.Panel2.SuspendLayout();
			mainSplitter.SuspendLayout();
			marginFoldersTablePanel.SuspendLayout();
			treeViewPanel.SuspendLayout();
			tablePanel.SuspendLayout();
			marginEffectsTablePanel.SuspendLayout();
			effectListPanel.SuspendLayout();
			SuspendLayout();
			// 
			// mainSplitter
			// 
			mainSplitter.Dock = DockStyle.Fill;
			mainSplitter.Location = new System.Drawing.Point(0, 0);
			mainSplitter.Name = "mainSplitter";
			mainSplitter.Orientation = Orientation.Horizontal;
			mainSplitter.Panel1.Controls.Add(marginFoldersTablePanel);
			mainSplitter.Panel1MinSize = 100;
			mainSplitter.Panel2.Controls.Add(tablePanel);
			mainSplitter.Panel2MinSize = 100;
			mainSplitter.Size = new System.Drawing.Size(284, 562);
			mainSplitter.SplitterDistance = 187;
			mainSplitter.TabIndex = 0;
			// 
			// marginFoldersTablePanel
			// 
			marginFoldersTablePanel.ColumnCount = 3;
			marginFoldersTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3f));
			marginFoldersTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			marginFoldersTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3f));
			marginFoldersTablePanel.Controls.Add(treeViewPanel, 1, 1);
			marginFoldersTablePanel.Dock = DockStyle.Fill;
			marginFoldersTablePanel.Location = new System.Drawing.Point(0, 0);
			marginFoldersTablePanel.Margin = new Padding(0);
			marginFoldersTablePanel.Name = "marginFoldersTablePanel";
			marginFoldersTablePanel.RowCount = 3;
			marginFoldersTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
			marginFoldersTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			marginFoldersTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 0f));
			marginFoldersTablePanel.Size = new System.Drawing.Size(284, 187);
			marginFoldersTablePanel.TabIndex = 0;
			// 
			// treeViewPanel
			// 
			treeViewPanel.Controls.Add(foldersTree);
			treeViewPanel.Dock = DockStyle.Fill;
			treeViewPanel.Location = new System.Drawing.Point(3, 2);
			treeViewPanel.Margin = new Padding(0);
			treeViewPanel.Name = "treeViewPanel";
			treeViewPanel.Size = new System.Drawing.Size(278, 185);
			treeViewPanel.TabIndex = 0;
			// 
			// foldersTree
			// 
			foldersTree.Dock = DockStyle.Fill;
			foldersTree.IndentPerLevel = 19;
			foldersTree.ItemHeight = 21;
			foldersTree.Location = new System.Drawing.Point(0, 0);
			foldersTree.Margin = new Padding(0);
			foldersTree.Name = "foldersTree";
			foldersTree.ScrollBar = null;
			foldersTree.ScrollOffset = 0;
			foldersTree.SelectedBackColor = System.Drawing.SystemColors.Control;
			foldersTree.SelectedForeColor = System.Drawing.SystemColors.ControlText;
			foldersTree.Size = new System.Drawing.Size(278, 185);
			foldersTree.TabIndex = 0;
			// 
			// tablePanel
			// 
			tablePanel.ColumnCount = 1;
			tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tablePanel.Controls.Add(searchTextBox, 0, 0);
			tablePanel.Controls.Add(marginEffectsTablePanel, 0, 1);
			tablePanel.Dock = DockStyle.Fill;
			tablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			tablePanel.Location = new System.Drawing.Point(0, 0);
			tablePanel.Margin = new Padding(1, 1, 1, 2);
			tablePanel.Name = "tablePanel";
			tablePanel.RowCount = 2;
			tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18f));
			tablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tablePanel.Size = new System.Drawing.Size(284, 371);
			tablePanel.TabIndex = 0;
			// 
			// searchTextBox
			// 
			searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			searchTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			searchTextBox.BorderStyle = BorderStyle.FixedSingle;
			searchTextBox.Font = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			searchTextBox.Location = new System.Drawing.Point(3, 2);
			searchTextBox.Margin = new Padding(3, 2, 3, 2);
			searchTextBox.Name = "searchTextBox";
			searchTextBox.Size = new System.Drawing.Size(278, 22);
			searchTextBox.TabIndex = 2;
			searchTextBox.Text = " Search";
			// 
			// marginEffectsTablePanel
			// 
			marginEffectsTablePanel.ColumnCount = 3;
			marginEffectsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3f));
			marginEffectsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			marginEffectsTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3f));
			marginEffectsTablePanel.Controls.Add(effectListPanel, 1, 1);
			marginEffectsTablePanel.Dock = DockStyle.Fill;
			marginEffectsTablePanel.Location = new System.Drawing.Point(0, 17);
			marginEffectsTablePanel.Margin = new Padding(0);
			marginEffectsTablePanel.Name = "marginEffectsTablePanel";
			marginEffectsTablePanel.RowCount = 3;
			marginEffectsTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1f));
			marginEffectsTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			marginEffectsTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
			marginEffectsTablePanel.Size = new System.Drawing.Size(284, 354);
			marginEffectsTablePanel.TabIndex = 3;
			// 
			// effectListPanel
			// 
			effectListPanel.Controls.Add(effectsList);
			effectListPanel.Dock = DockStyle.Fill;
			effectListPanel.Location = new System.Drawing.Point(3, 1);
			effectListPanel.Margin = new Padding(0);
			effectListPanel.Name = "effectListPanel";
			effectListPanel.Size = new System.Drawing.Size(278, 351);
			effectListPanel.TabIndex = 4;
			// 
			// effectsList
			// 
			effectsList.Dock = DockStyle.Fill;
			effectsList.HighlightedForeColor = System.Drawing.Color.Empty;
			effectsList.Location = new System.Drawing.Point(0, 0);
			effectsList.Margin = new Padding(0);
			effectsList.Name = "effectsList";
			effectsList.ScrollOffset = 0;
			effectsList.Size = new System.Drawing.Size(278, 351);
			effectsList.TabIndex = 0;
			effectsList.Text = "effectsList";
			effectsList.ClickableItemCursor = Cursors.Default;
			// 
			// EffectBrowserForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(284, 562);
			Controls.Add(mainSplitter);
			Font = new System.Drawing.Font("Segoe UI", 8f);
			MinimumSize = new System.Drawing.Size(100, 100);
			Name = "EffectBrowserForm";
			ShowHint = DockState.DockLeft;
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Effect Browser";
			mainSplitter.Panel1.ResumeLayout(false);
			mainSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)mainSplitter).EndInit();
			mainSplitter.ResumeLayout(false);
			marginFoldersTablePanel.ResumeLayout(false);
			treeViewPanel.ResumeLayout(false);
			tablePanel.ResumeLayout(false);
			tablePanel.PerformLayout();
			marginEffectsTablePanel.ResumeLayout(false);
			effectListPanel.ResumeLayout(false);
			ResumeLayout(false);
		}


	}
}
