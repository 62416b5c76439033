/*
 * Shows one fixed-height row for each module of the single selected component in the enclosing
 * EffectView, and lets the user select, reorder, add and delete modules. UpdateControl rebuilds
 * the rows from the document, enables the context menu entries that apply to that component, and
 * stacks the rows shifted by ScrollOffset. A left press selects a module and, unless the module is
 * required, arms a drag. Mouse moves then draw a reordering line, and the release sends a
 * MoveModuleCommand. Text drops prefixed "Module:", the context menu, and the Delete, Ctrl+C,
 * Ctrl+X and Ctrl+V keys go to the document through DocumentView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using UiLibrary;
using UiLibrary.Styles;
using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    internal sealed class ModuleBookmarksList : UserControl
    {
        /// <summary>
        /// Height in pixels of every row, and also the scroll step for one wheel call.
        /// </summary>
        private const int ItemHeight = 24;
        private const int PreviewLineThickness = 4;
        /// <summary>
        /// Half the line thickness, 2 pixels. The scroll clamps add PreviewLineThickness / 2 below
        /// the last row, so a line drawn at its bottom edge ends exactly at the client bottom.
        /// </summary>
        private const int PreviewLineOffset = PreviewLineThickness / 2;

        public ModuleBookmarksList()
        {
            DoubleBuffered = true;
            AllowDrop = true;
            BackColor = StyleManager.CurrentStyle.EffectEditorBackColor;
            InitializeContextMenu();
        }

        private readonly List<ModuleBookmark> items = new List<ModuleBookmark>();

        private int ScrollOffset
        {
            get { return scrollOffset; }
            set
            {
                // A changed offset triggers a relayout and an immediate repaint through Refresh;
                // assigning the same value does nothing.
                if (value != scrollOffset)
                {
                    scrollOffset = value;
                    UpdateLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Bookmark armed by a left press on a non-required module and cleared on left release;
        /// while it is non-null a drag is in progress.
        /// </summary>
        private ModuleBookmark draggableItem;

        private bool IsDragging
        {
            get { return draggableItem != null; }
        }

        private int scrollOffset;

        private Views.EffectView DocumentView
        {
            get
            {
                // Walks up the parent chain to the nearest EffectView; returns null if no
                // EffectView encloses this control.
                var currentControl = Parent;
                while (currentControl != null)
                {
                    var view = currentControl as Views.EffectView;
                    if (view != null)
                    {
                        return view;
                    }

                    currentControl = currentControl.Parent;
                }

                return null;
            }
        }

        private int ContentHeight
        {
            // Sums the row heights from the last layout, so after UpdateLayout it equals
            // ItemHeight times the row count.
            get { return items.Sum(item => item.Bounds.Height); }
        }

        public void ScrollContent(Point clientPoint, int delta)
        {
            // Wheel scrolling applies only when the point is inside the control and the rows
            // overflow the client area.
            if (!ClientRectangle.Contains(clientPoint))
            {
                return;
            }

            if (ClientSize.Height >= ContentHeight)
            {
                return;
            }

            // Moves one row against the sign of delta and clamps to the overflow plus 2 pixels.
            // With 10 rows (240) in a client 200 high the range is 0 to 42, and a positive delta
            // from offset 30 gives 6.
            ScrollOffset = MathHelper.Clamp(ScrollOffset - ItemHeight * Math.Sign(delta), 0, ContentHeight - ClientSize.Height + PreviewLineThickness / 2);
        }

        public void UpdateControl()
        {
            // Order matters: UpdateItems sets the rows and selectedComponent, the menu update
            // reads selectedComponent, and layout then assigns the rows' bounds.
            UpdateItems();
            UpdateContextMenu();
            UpdateLayout();
        }

        public void ScrollToShowModule(Module module)
        {
            // The module must have a row, because First throws otherwise. A fully visible row
            // leaves the scroll unchanged.
            var item = items.First(i => i.Module == module);
            if (ClientRectangle.Contains(item.Bounds))
            {
                return;
            }

            // Scrolls the row's top to the client's top edge. From offset 0, a row at Y 216 asks
            // for 216, which the clamp cuts to 42 for 10 rows in a client 200 high.
            var offset = ScrollOffset + item.Bounds.Top - ClientRectangle.Top;
            ScrollOffset = MathHelper.Clamp(offset, 0, ContentHeight - ClientSize.Height + PreviewLineThickness / 2);
        }

        public void ScrollToBottom()
        {
            // Shows the last row plus the 2-pixel margin, or uses offset 0 when everything fits.
            ScrollOffset = Math.Max(0, ContentHeight - ClientSize.Height + PreviewLineThickness / 2);
        }

        public void UpdateScrollOffset()
        {
            // Re-clamps the offset after size or content changes, and resets it to 0 once the rows
            // fit.
            ScrollOffset = ClientSize.Height < ContentHeight
                                   ? MathHelper.Clamp(ScrollOffset, 0, ContentHeight - ClientSize.Height + PreviewLineThickness / 2)
                                   : 0;
        }

        protected override void Dispose(bool disposing)
        {
            // The context menu is created by this control in InitializeContextMenu and is disposed
            // along with it.
            if (disposing && ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
                ContextMenuStrip = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeContextMenu()
        {
            ContextMenuStrip = 
                new ContextMenuStrip
                    {
                        Renderer = DarkThemeRenderer.Instance
                    };

            // Adds one submenu per category with an entry for each module factory. A click adds
            // that factory's module to selectedComponent as it stands when the click happens.
            ComponentInstance.Definition.ModuleDefinition.Categories.Values.ToList().ForEach(category =>
            {
                ContextMenuStrip.Items.Add(
                    new ToolStripMenuItem(
                        category.Name, null,
                        category
                            .ModuleFactories.Values
                            .Select(module =>
                            {
                                return (ToolStripItem)new ToolStripMenuItem(
                                    module.Name, null,
                                    (sender, args) =>
                                    {
                                        DocumentView.AddModule(selectedComponent, module);
                                    });
                            })
                            .ToArray()));
            });

            // Set by the Opening handler and read by the Delete click.
            Module deletableModule = null;
            var deleteMenuItem =
                new ToolStripMenuItem(
                    "Delete Module", null,
                    (sender, args) =>
                    {
                        DocumentView.EffectDoc.DeleteModule(deletableModule);
                    });
            ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ContextMenuStrip.Items.Add(deleteMenuItem);

            ContextMenuStrip.Opening += (sender, args) =>
            {
                // The menu opens only when exactly one component is selected.
                if (selectedComponent == null)
                {
                    args.Cancel = true;
                    return;
                }

                // Converts the cursor position to client coordinates for the row hit test.
                var mousePos = PointToClient(Cursor.Position);

                /* Check if there is module item under cursor */
                deleteMenuItem.Enabled = false;
                // Rows are searched from the last one up. Delete is enabled only when the cursor
                // is over a row whose module exists and is not required; otherwise it stays
                // disabled.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].Bounds.Contains(mousePos))
                    {
                        var module = items[i].Module;
                        if (module == null || module.ModuleFactory.Required)
                        {
                            break;
                        }

                        deleteMenuItem.Enabled = true;
                        deletableModule = module;
                        return;
                    }
                }
            };
        }

        private void UpdateItems()
        {
            items.Clear();
            // Only a selection of exactly one component fills the list, with rows ordered by
            // module Index. Any other count leaves the list empty and clears selectedComponent.
            var selectedComponents = DocumentView.EffectDoc.VisualEffect.Components.Where(c => c.Selected).ToList();
            if (selectedComponents.Count == 1)
            {
                selectedComponent = selectedComponents[0];
                selectedComponent.Modules.Modules
                    .OrderBy(m => m.Index)
                    .ToList()
                    .ForEach(m => items.Add(new ModuleBookmark(m)));
            }
            else
            {
                selectedComponent = null;
            }
        }

        private void UpdateContextMenu()
        {
            // With no selected component the menu is left unchanged, because Opening cancels it
            // anyway.
            if (selectedComponent != null)
            {
                // Factories allowed for the selected component's name; menu entries are matched to
                // them by text.
                var moduleFactories =
                    ComponentInstance.Definition.ModuleDefinition.Modules.Values
                        .Where(m => m.IsEnabledForComponent(selectedComponent.Name))
                        .ToList();

                /* Edit enability items in context menu w.r.t. component. */
                foreach (var item in ContextMenuStrip.Items)
                {
                    // Only top-level items that have children count as categories, which skips the
                    // separator and Delete.
                    var category = item as ToolStripMenuItem;
                    if (category == null)
                    {
                        continue;
                    }

                    if (category.DropDownItems.Count > 0)
                    {
                        bool shouldBeEnabled = false;
                        foreach (var menuItem in category.DropDownItems)
                        {
                            var nestedToolStripMenuItem = menuItem as ToolStripMenuItem;
                            if (nestedToolStripMenuItem != null)
                            {
                                // An entry is enabled when an allowed factory has its name, and a
                                // category is enabled when at least one of its entries is.
                                nestedToolStripMenuItem.Enabled =
                                    moduleFactories.Exists(factory =>
                                        factory.Name == nestedToolStripMenuItem.Text);
                                if (nestedToolStripMenuItem.Enabled)
                                {
                                    shouldBeEnabled = true;
                                }
                            }
                        }
                        category.Enabled = shouldBeEnabled;
                    }
                }
            }
        }

        private void UpdateLayout()
        {
            // Stacks the rows from the top at full client width, shifted up by ScrollOffset. With
            // offset 30 the first row is at Y -30 and the second at -6.
            var currentPos = ClientRectangle.Top - ScrollOffset;

            items.ForEach(item =>
            {
                var itemHeight = ItemHeight;
                item.Bounds = new Rectangle(ClientRectangle.Left, currentPos, ClientRectangle.Width, itemHeight);
                currentPos += itemHeight;
            });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The reordering line is painted after the rows, so it overlays them.
            items.ForEach(item => item.Paint(e.Graphics));

            if (drawPreviewLine)
            {
                PaintDraggingPreviewLine(e.Graphics);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // Rows are searched from last to first. The hit module is selected, passing
                // whether Ctrl is held, and a drag is armed for it.
                for (var i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].Bounds.Contains(e.Location))
                    {
                        DocumentView.SelectModule(items[i].Module, (ModifierKeys & Keys.Control) == Keys.Control);
                        BeginDragging(items[i].Module);
                        return;
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PreviewDragging(e.Location);

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                EndDragging(e.Location);
            }

            base.OnMouseUp(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Re-clamps before layout, because a taller client lowers the largest allowed offset.
            UpdateScrollOffset();
            UpdateLayout();
            Invalidate();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// The only component whose modules are listed; null unless exactly one component is
        /// selected.
        /// </summary>
        private Component selectedComponent;

        /* DragOver and DragDrop are not sent to child controls. */
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Drops are refused unless HandleCreatingModule accepts the data.
            drgevent.Effect = DragDropEffects.None;

            HandleCreatingModule(drgevent);

            base.OnDragOver(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            HandleCreatedModule(drgevent);

            base.OnDragDrop(drgevent);
        }

        private void HandleCreatingModule(DragEventArgs drgevent)
        {
            /* Check if data is string and if 'Module:' prefix */
            if (drgevent.Data.GetDataPresent(DataFormats.Text))
            {
                // The drop is accepted as a copy only for text starting with "Module:" while a
                // component is selected; the control also takes focus.
                var data = (string)drgevent.Data.GetData(DataFormats.Text);
                if (data.StartsWith("Module:"))
                {
                    if (selectedComponent != null)
                    {
                        Focus();
                        drgevent.Effect = DragDropEffects.Copy;
                    }
                }
            }
        }

        private void HandleCreatedModule(DragEventArgs drgevent)
        {
            /* Check if data is string and if 'Module:' prefix */
            if (drgevent.Data.GetDataPresent(DataFormats.Text))
            {
                var data = (string)drgevent.Data.GetData(DataFormats.Text);
                if (data.StartsWith("Module:"))
                {
                    // The rest of the text is compared case-insensitively with factory names, and
                    // the first match is added to selectedComponent.
                    var moduleName = data.Substring("Module:".Length).ToLower();

                    var moduleFactory = ComponentInstance.Definition.ModuleDefinition.Modules.Values.FirstOrDefault(mf => mf.Name.ToLower() == moduleName);
                    DocumentView.AddModule(selectedComponent, moduleFactory);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete removes the component's selected modules, except while a drag is armed.
            if (!IsDragging && e.KeyCode == Keys.Delete)
            {
                DocumentView.EffectDoc.DeleteAllSelectedModules(selectedComponent);
            }

            base.OnKeyDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While a drag is armed, every command key is consumed, so clipboard shortcuts cannot
            // change the modules during the drag.
            if (IsDragging)
            {
                return true;
            }

            switch (keyData)
            {
                case Keys.Control | Keys.C:
                    DocumentView.EffectDoc.CopyModules();
                    break;
                case Keys.Control | Keys.X:
                    DocumentView.EffectDoc.CutModules();
                    break;
                case Keys.Control | Keys.V:
                    // After a paste that produced modules, the list scrolls to the end.
                    if (DocumentView.EffectDoc.PasteModules() == Documents.EffectDocument.PastedObject.Module)
                    {
                        DocumentView.ScrollModulesToBottom();
                    }
                    break;
                default:
                    // Any other key continues through normal command processing.
                    return base.ProcessCmdKey(ref msg, keyData);
            }

            return true;
        }

        private void BeginDragging(Module module)
        {
            // Required modules cannot be reordered, so no drag is armed for them.
            if (module.ModuleFactory.Required)
            {
                return;
            }

            draggableItem = items.First(i => i.Module == module);
        }

        /// <summary>
        /// End points of the reordering line. PreviewDragging writes them, and OnPaint draws them
        /// while drawPreviewLine is set.
        /// </summary>
        private readonly Point[] draggingPreviewLine = new Point[2];
        private bool drawPreviewLine = false;

        private void PreviewDragging(Point mouseLocation)
        {
            if (draggableItem == null)
            {
                return;
            }

            // Outside the client area no line is shown, and Refresh still repaints to clear any
            // line drawn earlier.
            drawPreviewLine = false;
            if (ClientRectangle.Contains(mouseLocation))
            {
                drawPreviewLine = true;
                var draggedModule = draggableItem.Module;

                var newIndex = CalculateNewModuleIndex(mouseLocation);

                // The line marks the row the module would land above. When moving down, the module
                // ends up after the target row, so the line goes on the next row: dragging index 2
                // onto index 5 draws at the top of index 6, or below the last row if there is no
                // index 6.
                if (newIndex > draggedModule.Index)
                {
                    ++newIndex;
                }

                var item = items.FirstOrDefault(m => m.Module.Index == newIndex);

                if (item != null)
                {
                    // The -2 offset and the +2 cancel, so the line is centred on the row's top
                    // edge and the 4-pixel pen spreads 2 pixels to each side.
                    draggingPreviewLine[0] = new Point(item.Bounds.Left, item.Bounds.Top - ModuleBookmarksList.PreviewLineOffset + 2);
                    draggingPreviewLine[1] = new Point(item.Bounds.Right, item.Bounds.Top - ModuleBookmarksList.PreviewLineOffset + 2);
                }
                else
                {
                    item = items.Last();
                    draggingPreviewLine[0] = new Point(item.Bounds.Left, item.Bounds.Bottom + ModuleBookmarksList.PreviewLineOffset - 2);
                    draggingPreviewLine[1] = new Point(item.Bounds.Right, item.Bounds.Bottom + ModuleBookmarksList.PreviewLineOffset - 2);
                }
            }
            Refresh();

        }

        private void EndDragging(Point mouseLocation)
        {
            if (draggableItem == null)
            {
                return;
            }

            // The line is always cleared. If no move happens, Invalidate repaints without it, and
            // the armed item is cleared in every case.
            drawPreviewLine = false;
            if (ClientRectangle.Contains(mouseLocation))
            {
                if (!HandleMovedModule(draggableItem.Module, mouseLocation))
                {
                    Invalidate(); /* Restore state */
                }
            }
            else
            {
                Invalidate(); /* Restore state */
            }

            draggableItem = null;
        }

        private int CalculateNewModuleIndex(Point location)
        {
            // Searches rows from the last one up. A row that contains Y gives its module's Index,
            // a Y below the bottom row gives LastIndex, and a Y above every row gives 1. The
            // result is clamped to 1 through LastIndex. With 24-pixel rows and offset 0, Y 50
            // lands in the third row.
            bool found = false;
            ModuleBookmark moduleBookmark = null;
            for (var i = items.Count - 1; i >= 0; i--)
            {
                var current = items[i];
                if (location.Y < current.Bounds.Bottom)
                {
                    if (location.Y < current.Bounds.Top)
                    {
                        continue;
                    }

                    found = true;
                    moduleBookmark = current;
                    break;
                }

                /* Handle last one (when mouse below bottom) */
                if (i == items.Count - 1)
                {
                    found = true;
                    break;
                }

                found = true;
                moduleBookmark = current;
                break;
            }

            var result = found
                             ? moduleBookmark == null
                                   ? selectedComponent.Modules.LastIndex
                                   : moduleBookmark.Module.Index
                             : 1;

            return MathHelper.Clamp(result, 1, selectedComponent.Modules.LastIndex);
        }

        private bool HandleMovedModule(Module module, Point location)
        {
            var newIndex = CalculateNewModuleIndex(location);

            // A command is issued only when the index actually changes; a false result makes
            // EndDragging repaint.
            if (newIndex != module.Index)
            {
                DocumentView.WorkingDocument.Commands.Do(new MoveModuleCommand(module, newIndex));
                return true;
            }

            return false;
        }

        private void PaintDraggingPreviewLine(Graphics g)
        {
            // The pen is disposed after the line is drawn.
            using (var pen = new Pen(StyleManager.CurrentStyle.ReorderingLineColor, PreviewLineThickness))
            {
                g.DrawLine(pen, draggingPreviewLine[0], draggingPreviewLine[1]);
            }
        }
    }
}
