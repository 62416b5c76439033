/*
 * Hosts the effect editor window: a docking panel of effect document views, a browser and a
 * preview panel, and menus that act on whichever document is active. Documents come from the
 * shared document manager and reach the panel through ShowDocument, which reuses an existing view
 * when one already holds the document. The preview is recompiled when the active view changes,
 * when a view is shown, and when the active document reports a modified-status change, so it
 * follows edits and undo. Closing saves all documents first and only then detaches handlers,
 * closes the documents and unloads the preview.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using QuaroDex.EngineLayer.EffectEditor.Helpers;
using QuaroDex.EngineLayer.EffectEditor.Properties;
using QuaroDex.EngineLayer.EffectEditor.Views;
using AlnoTix;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;

namespace QuaroDex.EngineLayer.EffectEditor
{
    /// <summary>
    /// Host window of the effect editor: one tab per open effect document, the effect browser on
    /// the left and the preview on the right. Every change of the active document is compiled to
    /// the preview folder and played in the preview.
    /// </summary>
    public class EffectEditorForm : Form
    {
        /// <summary>
        /// Extension of the build output, which is written beside the source file.
        /// </summary>
        private const string CompiledEffectExtension = "lsfx";

        private readonly DocumentViewManager mainDockPanel;
        private readonly Forms.EffectBrowserForm effectBrowser;
        private readonly Forms.EffectPreviewPanel previewPanel;
        private readonly ToolStripMenuItem undoMenuItem;
        private readonly ToolStripMenuItem redoMenuItem;

        public EffectEditorForm()
        {
            Text = "Effect Editor";
            Icon = Resources.FXTool_Icon;
            Size = new System.Drawing.Size(1280, 800);
            BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
            // Lets the form see key presses before the focused child control does.
            KeyPreview = true;

            mainDockPanel = new DocumentViewManager(EffectEditorDocumentManager.Instance)
            {
                Dock = DockStyle.Fill,
                DocumentStyle = DocumentStyle.DockingWindow,
                DockBackColor = StyleManager.CurrentStyle.EffectEditorBackColor
            };
            Controls.Add(mainDockPanel);

            var menu = new MenuStrip { Renderer = DarkThemeRenderer.Instance };
            var fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&New", null, (s, a) => NewEffectDocument(), Keys.Control | Keys.N));
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, (s, a) => OpenEffectDocumentFromDialog(), Keys.Control | Keys.O));
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (s, a) => mainDockPanel.SaveDocument(), Keys.Control | Keys.S));
            fileMenu.DropDownItems.Add("Save &As...", null, (s, a) => { if (ActiveDocument != null) EffectEditorDocumentManager.Instance.SaveDocumentAs(ActiveDocument); });
            fileMenu.DropDownItems.Add("&Close", null, (s, a) => ActiveView?.Close());
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Build", null, (s, a) => BuildActiveDocument(), Keys.F7));
            var editMenu = new ToolStripMenuItem("&Edit");
            // Undo and redo act on the active document's own command stack, so each tab keeps a
            // separate history; with no active effect view they do nothing.
            undoMenuItem = new ToolStripMenuItem("Undo", null, (s, a) => ActiveDocument?.Commands.Undo(), Keys.Control | Keys.Z);
            redoMenuItem = new ToolStripMenuItem("Redo", null, (s, a) => ActiveDocument?.Commands.Redo(), Keys.Control | Keys.Y);
            editMenu.DropDownItems.Add(undoMenuItem);
            editMenu.DropDownItems.Add(redoMenuItem);
            editMenu.DropDownItems.Add(new ToolStripSeparator());
            editMenu.DropDownItems.Add("Cut", null, (s, a) => { if (ActiveDocument?.CanCut == true) ActiveDocument.Cut(); });
            editMenu.DropDownItems.Add("Copy", null, (s, a) => { if (ActiveDocument?.CanCopy == true) ActiveDocument.Copy(); });
            editMenu.DropDownItems.Add("Paste", null, (s, a) => { if (ActiveDocument?.CanPaste == true) ActiveDocument.Paste(null, 0); });
            editMenu.DropDownItems.Add(new ToolStripSeparator());
            editMenu.DropDownItems.Add("Add Track Group", Resources.AddTrackGroupButton, (s, a) => ActiveDocument?.AddNewTrackGroup());
            editMenu.DropDownItems.Add("Add Track", Resources.AddTrackButton, (s, a) => ActiveDocument?.AddNewTrack());
            editMenu.DropDownItems.Add("Delete Track", Resources.DeleteTrackButton, (s, a) => ActiveDocument?.DeleteSelectedTrack());
            // Enabled state and captions are refreshed each time the menu drops down, not kept up
            // to date in between.
            editMenu.DropDownOpening += (s, a) => UpdateEditMenuItems();
            menu.Items.Add(fileMenu);
            menu.Items.Add(editMenu);
            MainMenuStrip = menu;
            Controls.Add(menu);

            effectBrowser = new Forms.EffectBrowserForm();
            effectBrowser.OpenDocumentRequested += (s, a) => OpenEffectDocument(a.FilePath);
            effectBrowser.Show(mainDockPanel, DockState.DockLeft);

            previewPanel = new Forms.EffectPreviewPanel();
            previewPanel.Show(mainDockPanel, DockState.DockRight);
            // Besides the preview panel's own handler, the form's handler recompiles and reloads
            // the preview for the newly active document.
            mainDockPanel.ActiveViewChanged += previewPanel.OnActiveViewChanged;
            mainDockPanel.ActiveViewChanged += OnActiveViewChanged;

            // The wheel position arrives in form coordinates and is turned into the screen
            // coordinates that MouseWheelHandler expects.
            MouseWheel += (s, a) => MouseWheelHandler(PointToScreen(a.Location), a.Delta);
            // Records the last state that was not minimized, so restoring the window knows whether
            // to return to normal or maximized.
            Resize += (s, a) => { if (WindowState != FormWindowState.Minimized) LastState = WindowState; };
            FormClosing += OnFormClosing;
        }

        /// <summary>
        /// The state before the window was minimized, to restore it.
        /// </summary>
        public FormWindowState LastState { get; private set; } = FormWindowState.Normal;

        /// <summary>
        /// Null when no tab is open or the active one is not an EffectView; most menu actions then
        /// do nothing.
        /// </summary>
        private EffectView ActiveView
        {
            get { return mainDockPanel.ActiveDocument as EffectView; }
        }

        private EffectDocument ActiveDocument
        {
            get { return ActiveView?.EffectDoc; }
        }

        /// <summary>
        /// Without a file name this creates a new, empty document instead of opening one.
        /// </summary>
        public void OpenEffectDocument()
        {
            NewEffectDocument();
        }

        public void OpenEffectDocument(string fileName)
        {
            ShowDocument(EffectEditorDocumentManager.Instance.OpenDocument(fileName));
        }

        public void RefreshData()
        {
            effectBrowser.RefreshData();
        }

        public void UnloadPreviewEffect()
        {
            previewPanel.UnloadEffect();
        }

        public void MouseWheelHandler(System.Drawing.Point screenPoint, int delta)
        {
            // The browser gets the wheel when the pointer is inside its display rectangle, tested
            // in the browser's own coordinates; every other position goes to the active view, if
            // there is one.
            if (effectBrowser.DisplayRectangle.Contains(effectBrowser.PointToClient(screenPoint)))
            {
                effectBrowser.OnMouseWheel(effectBrowser.PointToClient(screenPoint), delta);
            }
            else
            {
                ActiveView?.MouseWheelHandler(screenPoint, delta);
            }
        }

        private void NewEffectDocument()
        {
            ShowDocument(EffectEditorDocumentManager.Instance.NewDocument("lsefx"));
        }

        private void OpenEffectDocumentFromDialog()
        {
            ShowDocument(EffectEditorDocumentManager.Instance.OpenDocumentWithExtensions("lsefx"));
        }

        /// <summary>
        /// An open document gets its existing tab activated; a new one gets a view.
        /// </summary>
        private void ShowDocument(Document document)
        {
            // A null document is ignored, so callers can pass the manager's result straight in.
            if (document == null)
                return;

            // Views are matched by document reference, so opening a document that is already open
            // activates its tab instead of adding a second one.
            var view = mainDockPanel.Views.FirstOrDefault(v => v.WorkingDocument == document);
            if (view == null)
            {
                view = document.CreateView();
                mainDockPanel.Views.Add(view);
                // The handler is attached only when a view is created, so each document gets it
                // once; OnFormClosing removes it again.
                document.ModifiedStatusChanged += OnDocumentModifiedStatusChanged;
                view.Show(mainDockPanel, DockState.Document);
            }
            else
            {
                view.Activate();
            }
            // Runs in both branches, so the preview always shows the document that was just shown.
            UpdatePreview();
        }

        private void BuildActiveDocument()
        {
            var document = ActiveDocument;
            // The document is saved first and the build reads the saved file; a failed or declined
            // save skips the build.
            if (document == null || !EffectEditorDocumentManager.Instance.SaveDocument(document))
                return;

            try
            {
                // For example, a source named fire.lsefx builds to fire.lsfx in the same folder.
                EffectCompiler.Instance.Build(document.FileName, Path.ChangeExtension(document.FileName, CompiledEffectExtension));
            }
            catch (Exception ex)
            {
                // Errors are reported through the message service instead of being thrown; if no
                // service is available they are dropped.
                MacrosHelper.GetMessageService()?.PostErrorMessage("[QuaroDex] Can not build effect: " + ex.Message);
            }
        }

        /// <summary>
        /// Compiles the active document's in-memory effect, not its file, so unsaved edits show in
        /// the preview; with no active document the preview is emptied.
        /// </summary>
        private void UpdatePreview()
        {
            var document = ActiveDocument;
            if (document == null)
            {
                previewPanel.UnloadEffect();
                return;
            }

            try
            {
                string previewFile = EffectFileNameHelper.GetPreviewFileName(document);
                EffectCompiler.Instance.CompileForPreview(document.VisualEffect, previewFile);
                previewPanel.LoadPreviewEffect(previewFile);
            }
            catch (Exception ex)
            {
                // Preview failures are posted as warnings, while build failures are posted as
                // errors.
                MacrosHelper.GetMessageService()?.PostWarningMessage("[QuaroDex] Can not preview effect: " + ex.Message);
            }
        }

        private void UpdateEditMenuItems()
        {
            // Null when no effect document is active, which disables both items and resets their
            // captions.
            var commands = ActiveDocument?.Commands;
            undoMenuItem.Enabled = commands != null && commands.CanUndo;
            redoMenuItem.Enabled = commands != null && commands.CanRedo;
            // The command name is read only when the item is enabled, which means commands is not
            // null; a command named Add Track, for example, gives the caption "Undo Add Track".
            undoMenuItem.Text = undoMenuItem.Enabled ? "Undo " + commands.UndoCommandName : "Undo";
            redoMenuItem.Text = redoMenuItem.Enabled ? "Redo " + commands.RedoCommandName : "Redo";
        }

        private void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
        {
            UpdatePreview();
        }

        private void OnDocumentModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
        {
            // Changes in background documents do not recompile the preview; they are picked up
            // when their tab becomes active.
            if (sender == ActiveDocument)
                UpdatePreview();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling a save prompt keeps the editor open; otherwise its documents close with it.
            if (!EffectEditorDocumentManager.Instance.SaveAllDocuments())
            {
                e.Cancel = true;
                return;
            }
            // Handlers are removed before the documents close, so no status change during closing
            // reaches UpdatePreview.
            mainDockPanel.Views.ToList().ForEach(v => v.WorkingDocument.ModifiedStatusChanged -= OnDocumentModifiedStatusChanged);
            // Both collections are copied with ToList before the loops, so the closing steps work
            // over a fixed snapshot.
            EffectEditorDocumentManager.Instance.Documents.ToList().ForEach(d => EffectEditorDocumentManager.Instance.CloseDocument(d));
            previewPanel.UnloadEffect();
        }
    }
}
