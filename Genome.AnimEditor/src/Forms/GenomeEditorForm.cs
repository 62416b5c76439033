/*
 * Builds the editor's main window. A DocumentViewManager fills the form and holds one tabbed view
 * per document, with a menu strip and five docked tool panels around it. Documents arrive through
 * the File menu or the public OpenDocument overloads, and both paths end in ShowDocument, which
 * creates a view or activates the one that already exists. The tool panels and the form subscribe
 * to ActiveViewChanged. Every menu action looks up its target through ActiveView and
 * ActiveDocument when it is clicked, so no handler keeps a reference to the current document.
 * HideOnClose decides whether closing the form hides it or closes every document.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Controls;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Views;
using DortaLor;
using AlnoTix;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;

namespace Genome.AnimEditor.Forms
{
	/// <summary>
	/// Main window of the Genome editor: one tab per open blueprint or blueprint resource, with the
	/// node library, the blueprint components, the details, the find results and the preview docked
	/// around them. Every panel follows the active view.
	/// </summary>
	public class GenomeEditorForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Holds both the document tabs and the tool panels, and its ActiveDocument is what
		/// ActiveView reads.
		/// </summary>
		private readonly DocumentViewManager mainDockPanel;
		private readonly LibraryControl library;
		private readonly BlueprintComponentsForm blueprintComponents;
		private readonly DetailsPanel detailsPanel;
		private readonly FindResultsForm findResults;
		private readonly AnimationPreviewer previewer;
		private readonly AnimationPreviewEditorForm previewEditor;
		/// <summary>
		/// The Undo and Redo items are fields so that UpdateEditMenuItems can change their Enabled
		/// state and text each time the Edit menu opens.
		/// </summary>
		private readonly ToolStripMenuItem undoMenuItem;
		private readonly ToolStripMenuItem redoMenuItem;
		/// <summary>
		/// The last window state that was not Minimized; it starts as Normal and is kept up to date
		/// by the Resize handler.
		/// </summary>
		private FormWindowState previousWindowState = FormWindowState.Normal;

		public GenomeEditorForm()
		{
			Text = "Genome Editor";
			Size = new System.Drawing.Size(1400, 900);
			BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
			KeyPreview = true;
			// OnFormClosing reads HideOnClose, and while it is true a close by the user only hides
			// the window.
			HideOnClose = true;
			// The documents are MDI children of this form, so a view finds the form two levels up
			// (view, MDI client, form), as the blueprint resource view's "Open blueprint" does.
			IsMdiContainer = true;

			// Built over the GenomeEditorDocumentManager singleton, the same instance that the
			// File menu, OpenDocument and GetDocument use.
			mainDockPanel = new DocumentViewManager(GenomeEditorDocumentManager.Instance)
			{
				Dock = DockStyle.Fill,
				DocumentStyle = DocumentStyle.SystemMdi
			};
			Controls.Add(mainDockPanel);

			var menu = new MenuStrip { Renderer = DarkThemeRenderer.Instance };
			var fileMenu = new ToolStripMenuItem("&File");
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("&New", null, (s, a) => NewDocument(), Keys.Control | Keys.N));
			// The file choice is limited to the blueprint extension, and ShowDocument ignores a
			// null result.
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, (s, a) => ShowDocument(GenomeEditorDocumentManager.Instance.OpenDocumentWithExtensions(AnimationBlueprintDocument.AnimationBlueprintFactory.FileExtension)), Keys.Control | Keys.O));
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (s, a) => mainDockPanel.SaveDocument(), Keys.Control | Keys.S));
			// Save As acts only when the active document is an AnimationBlueprintDocument; any
			// other kind of blueprint document in the active tab is left alone.
			fileMenu.DropDownItems.Add("Save &As...", null, (s, a) => { if (ActiveDocument is AnimationBlueprintDocument) GenomeEditorDocumentManager.Instance.SaveDocumentAs(ActiveDocument); });
			fileMenu.DropDownItems.Add("&Close", null, (s, a) => ActiveView?.Close());
			fileMenu.DropDownItems.Add(new ToolStripSeparator());
			// Compile and Save and compile need an AnimationBlueprintView to be active; for any
			// other view the null-conditional call does nothing.
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("Compile", null, (s, a) => (ActiveView as AnimationBlueprintView)?.Compile(), Keys.F7));
			fileMenu.DropDownItems.Add("Save and compile", null, (s, a) => (ActiveView as AnimationBlueprintView)?.SaveAndCompile());
			var editMenu = new ToolStripMenuItem("&Edit");
			// Undo and Redo go to the active document's command stack and do nothing when no
			// blueprint document is active.
			undoMenuItem = new ToolStripMenuItem("Undo", null, (s, a) => ActiveDocument?.Commands.Undo(), Keys.Control | Keys.Z);
			redoMenuItem = new ToolStripMenuItem("Redo", null, (s, a) => ActiveDocument?.Commands.Redo(), Keys.Control | Keys.Y);
			editMenu.DropDownItems.Add(undoMenuItem);
			editMenu.DropDownItems.Add(redoMenuItem);
			editMenu.DropDownItems.Add(new ToolStripSeparator());
			// Cut and Copy ask the document first through CanCut and CanCopy, so the shortcut is
			// ignored when the document says it cannot act.
			editMenu.DropDownItems.Add(new ToolStripMenuItem("Cut", null, (s, a) => { if (ActiveDocument?.CanCut == true) ActiveDocument.Cut(); }, Keys.Control | Keys.X));
			editMenu.DropDownItems.Add(new ToolStripMenuItem("Copy", null, (s, a) => { if (ActiveDocument?.CanCopy == true) ActiveDocument.Copy(); }, Keys.Control | Keys.C));
			// Paste goes through the view, not the document, and only for an
			// AnimationBlueprintView.
			editMenu.DropDownItems.Add(new ToolStripMenuItem("Paste", null, (s, a) => (ActiveView as AnimationBlueprintView)?.Paste(), Keys.Control | Keys.V));
			// ToList copies the selected items of the current graph before DeleteItems runs, so
			// the deletion does not walk the collection it changes.
			editMenu.DropDownItems.Add(new ToolStripMenuItem("Delete", null, (s, a) => ActiveDocument?.DeleteItems(ActiveDocument.CurrentGraph.Items.Where(item => item.Selected).ToList()), Keys.Delete));
			// The Undo and Redo state is refreshed only when the menu drops down, not after every
			// command.
			editMenu.DropDownOpening += (s, a) => UpdateEditMenuItems();
			menu.Items.Add(fileMenu);
			menu.Items.Add(editMenu);
			MainMenuStrip = menu;
			Controls.Add(menu);

			// The library works in dragging mode, and OnActiveViewChanged points it at the active
			// document.
			library = new LibraryControl(LibraryControl.InteractionMode.Dragging) { Dock = DockStyle.Fill };
			var libraryPanel = new WeifenLuo.WinFormsUI.Docking.DockContent { Text = "Library", CloseButtonVisible = false };
			libraryPanel.Controls.Add(library);
			libraryPanel.Show(mainDockPanel, DockState.DockLeft);

			blueprintComponents = new BlueprintComponentsForm();
			blueprintComponents.Show(mainDockPanel, DockState.DockLeft);
			detailsPanel = new DetailsPanel();
			detailsPanel.Show(mainDockPanel, DockState.DockRight);
			previewer = new AnimationPreviewer();
			previewer.Show(mainDockPanel, DockState.DockRight);
			previewEditor = new AnimationPreviewEditorForm();
			previewEditor.Show(mainDockPanel, DockState.DockRight);
			findResults = new FindResultsForm();
			findResults.Show(mainDockPanel, DockState.DockBottom);

			// Multicast handlers run in the order they were added, so the panels update first and
			// the form's own handler runs last.
			mainDockPanel.ActiveViewChanged += blueprintComponents.OnActiveViewChanged;
			mainDockPanel.ActiveViewChanged += detailsPanel.OnActiveViewChanged;
			mainDockPanel.ActiveViewChanged += findResults.OnActiveViewChanged;
			mainDockPanel.ActiveViewChanged += previewer.OnActiveViewChanged;
			mainDockPanel.ActiveViewChanged += previewEditor.OnActiveViewChanged;
			mainDockPanel.ActiveViewChanged += OnActiveViewChanged;

			// Minimized is never stored, so RestorePreviousState brings back Normal or Maximized,
			// whichever the window had before it was minimized.
			Resize += (s, a) => { if (WindowState != FormWindowState.Minimized) previousWindowState = WindowState; };
			FormClosing += OnFormClosing;
		}

		/// <summary>
		/// Null when no DocumentView is the active document.
		/// </summary>
		private DocumentView ActiveView => mainDockPanel.ActiveDocument as DocumentView;

		/// <summary>
		/// Null when no view is active or when the view's working document is not a
		/// BaseAnimationBlueprintDocument. Every menu action and the library depend on this value.
		/// </summary>
		private BaseAnimationBlueprintDocument ActiveDocument => ActiveView?.WorkingDocument as BaseAnimationBlueprintDocument;

		/// <summary>
		/// The open document of a blueprint resource, or null when the editor doesn't show it.
		/// </summary>
		public static AnimationBlueprintResourceDocument GetDocument(AnimationBlueprintResource resource)
		{
			// A linear search over the manager's resource documents that compares resources with
			// == and returns the first match.
			return GenomeEditorDocumentManager.Instance.Documents.OfType<AnimationBlueprintResourceDocument>()
				.FirstOrDefault(document => document.AnimationBlueprintResource == resource);
		}

		public void RestorePreviousState()
		{
			WindowState = previousWindowState;
		}

		public void OpenDocument(string fileName)
		{
			ShowDocument(GenomeEditorDocumentManager.Instance.OpenDocument(fileName));
		}

		/// <summary>
		/// A resource is opened once; opening it again activates its tab.
		/// </summary>
		public void OpenDocument(AnimationBlueprintResource resource)
		{
			AnimationBlueprintResourceDocument document = GetDocument(resource);
			if (document == null)
			{
				// A new resource document is created through its factory, bound to the resource
				// and loaded from the resource's file, all before it is registered.
				document = (AnimationBlueprintResourceDocument)new AnimationBlueprintResourceDocument.AnimationBlueprintResourceFactory().CreateDocument(GenomeEditorDocumentManager.Instance);
				document.AnimationBlueprintResource = resource;
				// When the load fails, the document is disposed and never added to the manager, so
				// no empty tab and no stale entry is left behind.
				if (!document.Load(resource.FileName))
				{
					document.Dispose();
					return;
				}
				// Adding the document to the manager's list is what lets GetDocument find it next
				// time, which keeps each resource to one tab.
				GenomeEditorDocumentManager.Instance.Documents.Add(document);
			}
			ShowDocument(document);
		}

		private void NewDocument()
		{
			ShowDocument(GenomeEditorDocumentManager.Instance.NewDocument(AnimationBlueprintDocument.AnimationBlueprintFactory.FileExtension));
		}

		private void ShowDocument(Document document)
		{
			// A null document is ignored, which covers the open and new calls when they return
			// nothing.
			if (document == null)
				return;

			// A document has at most one view. An existing view is found by its working document
			// and activated instead of being duplicated.
			DocumentView view = mainDockPanel.Views.FirstOrDefault(v => v.WorkingDocument == document);
			if (view == null)
			{
				// The document creates its own view type, and the view is added to Views before it
				// is docked so that the lookup above finds it next time.
				view = document.CreateView();
				mainDockPanel.Views.Add(view);
				view.Show(mainDockPanel, DockState.Document);
			}
			else
			{
				view.Activate();
			}
		}

		private void UpdateEditMenuItems()
		{
			// commands is null when no blueprint document is active. The text lines read it only
			// when the matching item is enabled, which implies it is not null; for example, with
			// CanUndo true and an UndoCommandName of "Move", the item reads "Undo Move".
			var commands = ActiveDocument?.Commands;
			undoMenuItem.Enabled = commands != null && commands.CanUndo;
			redoMenuItem.Enabled = commands != null && commands.CanRedo;
			undoMenuItem.Text = undoMenuItem.Enabled ? "Undo " + commands.UndoCommandName : "Undo";
			redoMenuItem.Text = redoMenuItem.Enabled ? "Redo " + commands.RedoCommandName : "Redo";
		}

		private void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
		{
			// The library is pointed at the new document, which may be null, and its list is
			// rebuilt for that document.
			library.ActiveDocument = ActiveDocument;
			library.PopulateLibraryList();
		}

		/// <summary>
		/// Closing by the user only hides the form, which keeps its documents; a real close offers to
		/// save each one and closes them.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// With HideOnClose set, only a close by the user is cancelled and turned into Hide.
			// Any other close reason returns without cancelling and without closing the documents.
			if (HideOnClose)
			{
				if (e.CloseReason == CloseReason.UserClosing)
				{
					e.Cancel = true;
					Hide();
				}
				return;
			}

			// Reached only when HideOnClose has been turned off.
			GenomeEditorDocumentManager.Instance.CloseAll(true);
		}
	}
}
