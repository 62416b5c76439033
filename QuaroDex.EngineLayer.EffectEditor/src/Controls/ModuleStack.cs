/*
 * Shows the modules of the single selected effect component as a flat, manually laid out list of
 * module, attribute and parameter rows, and turns clicks, drags, drops and shortcuts into edits of
 * the effect document. UpdateControl rebuilds the rows from the document's selection, enables the
 * add-module menu entries that suit the selected component, then recomputes every row's bounds.
 * Most edits are issued as commands on the working document's command stack; adding and deleting
 * modules go through the effect view and document. A left-button press on a module row arms a
 * reorder drag, mouse movement draws a preview line, and release issues a move. The scroll offset
 * is held by the enclosing ScrollableDocumentView.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Types;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Views;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Styles;
using UiLibrary.Views;
using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	public sealed class ModuleStack : ExpandableList
	{
		/// <summary>
		/// Pen width of the drop-position line drawn while a module is being reordered.
		/// </summary>
		private const int PreviewLineThickness = 4;
		/// <summary>
		/// Height of an expanded ramp or fixed-function attribute row, whose parameter rows are
		/// laid out inside it; ordinary rows are 18 high.
		/// </summary>
		public const int TallItemHeight = 206;
		public const int CollapsedTallItemHeight = 24;
		/// <summary>
		/// Gap above the first row; both UpdateLayout and ContentHeight add it, so the scroll range
		/// matches the drawn content.
		/// </summary>
		private const int TopOffset = 3;

		public ModuleStack()
			: base()
		{
			AllowDrop = true;
			InitializeContextMenu();
		}

		/// <summary>
		/// Last left-button position; OnMouseMove ignores move events at the same point, so a plain
		/// click does not start a drag preview.
		/// </summary>
		private Point previousMouseLocation = new Point();
		/// <summary>
		/// Module row armed by a click on a non-required module; EndDragging always clears it.
		/// </summary>
		private ExpandableListItem draggableItem = null;
		/// <summary>
		/// Set only once the pointer has moved while a row is armed, so a click without movement
		/// never reorders.
		/// </summary>
		private bool isDragging = false;
		private bool drawPreviewLine = false;
		/// <summary>
		/// Endpoints written by PreviewDragging and drawn by OnPaint while drawPreviewLine is set.
		/// </summary>
		private readonly Point[] draggingPreviewLine = new Point[2];
		/// <summary>
		/// Component whose modules are listed; null when zero or several components are selected,
		/// which cancels the context menu and refuses drag-and-drop adds.
		/// </summary>
		private Component selectedComponent = null;
		private ContextMenuStrip inputContextMenu = null;

		/// <summary>
		/// Walks up the parent chain on every access and returns the first ScrollableDocumentView;
		/// if none is found it posts an error and yields null.
		/// </summary>
		private ScrollableDocumentView View
		{
			get
			{
				Control parentControl = Parent;
				while (parentControl != null)
				{
					var view = parentControl as ScrollableDocumentView;
					if (view != null)
					{
						return view;
					}
					parentControl = parentControl.Parent;
				}
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[QuaroDex] Parent control of module stack was not found. Module stack may not work correctly");
				return null;
			}
		}

		/// <summary>
		/// Reads give 0 and writes are dropped when there is no enclosing view.
		/// </summary>
		protected override int ScrollOffset
		{
			get
			{
				return View?.ExpandableListScrollOffset ?? 0;
			}
			set
			{
				var view = View;
				if (view != null)
				{
					view.ExpandableListScrollOffset = value;
				}
			}
		}

		/// <summary>
		/// Null when the enclosing view is not an EffectView.
		/// </summary>
		private EffectView EffectView
		{
			get
			{
				return View as EffectView;
			}
		}

		/// <summary>
		/// Counts only rows at indent 0 and 1, because expanded parameter rows sit inside their
		/// attribute row. Example: two modules of one 18-pixel attribute each give 4*18 + 3 gaps +
		/// 5 for the second module's border + 3 = 83, matching the bottom UpdateLayout reaches. An
		/// empty list gives -3.
		/// </summary>
		public override int ContentHeight
		{
			get
			{
				var itemsAllowedInScroll = Items.Where(i => i.LevelIndent < 2).ToList();
				return itemsAllowedInScroll.Sum(m => m.Bounds.Height) +
					   (itemsAllowedInScroll.Count - 1) + // size of spaces between elements
					   (itemsAllowedInScroll.Count(m => m.Border == ExpandableListItem.BorderStyle.Top) - 1) * 5 + // earlier calculation contain +1 for first encountered module, so subtract 1 and multiply by border length
					   TopOffset; // top offset
			}
		}

		/// <summary>
		/// Order matters: UpdateItems sets selectedComponent, which UpdateContextMenu reads, and
		/// the layout needs the rebuilt rows.
		/// </summary>
		public void UpdateControl()
		{
			UpdateItems();
			UpdateContextMenu();
			UpdateLayout();
		}

		/// <summary>
		/// Enables a menu entry when its text equals the name of a module definition enabled for
		/// the selected component, and disables a category submenu when none of its entries
		/// qualify. Items without drop-down entries, such as Delete Module, are left alone.
		/// </summary>
		private void UpdateContextMenu()
		{
			if (selectedComponent != null)
			{
				var enabledModules = ComponentInstance.Definition.ModuleDefinition.Modules.Values.Where(m => m.IsEnabledForComponent(selectedComponent.Name)).ToList();
				foreach (var item in ContextMenuStrip.Items)
				{
					if (item is ToolStripMenuItem topToolStripMenuItem)
					{
						if (topToolStripMenuItem.DropDownItems.Count > 0)
						{
							bool topMenuEnabled = false;
							foreach (var _nestedItem in topToolStripMenuItem.DropDownItems)
							{
								if (_nestedItem is ToolStripMenuItem nestedToolStripMenuItem)
								{
									nestedToolStripMenuItem.Enabled = enabledModules.Exists(factory => factory.Name == nestedToolStripMenuItem.Text);
									if (nestedToolStripMenuItem.Enabled)
									{
										topMenuEnabled = true;
									}
								}
							}
							topToolStripMenuItem.Enabled = topMenuEnabled;
						}
					}
				}
			}
		}

		/// <summary>
		/// Rows are added in display order, with modules sorted by Index: each module, its visible
		/// attributes when the module is expanded, and an attribute's parameters only when it is
		/// expanded and has more than one. Handlers read the clicked row's data back from the
		/// sender.
		/// </summary>
		private void UpdateItems()
		{
			Items.Clear();
			var selectedComponents = EffectView.EffectDoc.VisualEffect.Components.Where(c => c.Selected).ToList();
			if (selectedComponents.Count == 1)
			{
				selectedComponent = selectedComponents.First();
				selectedComponent.Modules.Modules.OrderBy(m => m.Index).ToList().ForEach(m =>
				{
					var moduleItem = ModuleStackHelper.CreateModuleItem(m);
					moduleItem.ItemClicked += (_sender, _args) => SelectModule((_sender as ExpandableListItem).data as Module);
					moduleItem.LeftArrowClicked += (_sender, _args) => ChangeModuleCollapseState((_sender as ExpandableListItem).data as Module);
					moduleItem.MuteButtonClicked += (_sender, _args) => ChangeModuleMuteState((_sender as ExpandableListItem).data as Module);
					Items.Add(moduleItem);
					if (!m.IsCollapsed)
					{
						m.ModuleAttributes.Values.Where(ma => ma.IsVisible).ToList().ForEach(ma =>
						{
							var attributeItem = ModuleStackHelper.CreateAttributeItem(ma);
							attributeItem.ItemClicked += (_sender, _args) => SelectAttribute((_sender as ExpandableListItem).data as ModuleAttribute);
							attributeItem.RightArrowClicked += (_sender, _args) => ChangeAttributeCollapseState((_sender as ExpandableListItem).data as ModuleAttribute);
							attributeItem.ExposeButtonClicked += (_sender, _args) => ChangeAttributeExposeState((_sender as ExpandableListItem).data as ModuleAttribute);
							attributeItem.InputButtonClicked += (_sender, _args) => ShowInputContextMenu((_sender as ExpandableListItem).data as ModuleAttribute);
							Items.Add(attributeItem);
							if (!ma.IsCollapsed && ma.Parameters.Count > 1)
							{
								ma.Parameters.ForEach(map =>
								{
									var parameterItem = ModuleStackHelper.CreateParameterItem(map);
									parameterItem.ItemClicked += (_sender, _args) => SelectParameter((_sender as ExpandableListItem).data as ModuleAttributeParameter);
									parameterItem.ExposeButtonClicked += (_sender, _args) => ChangeParameterExposeState((_sender as ExpandableListItem).data as ModuleAttributeParameter);
									Items.Add(parameterItem);
								});
							}
						});
					}
				});
			}
			else
			{
				// With no single selection the list stays empty.
				selectedComponent = null;
			}
		}

		public void ScrollToShowModule(Module module)
		{
			ScrollToShowContent(TakeModuleAndChildsBounds(module));
		}

		/// <summary>
		/// Scrolls just enough for the given bounds (client coordinates) to come into view.
		/// </summary>
		private void ScrollToShowContent(Rectangle bounds)
		{
			// Bounds are in client coordinates, which already include the scroll. Content above
			// the top scrolls up by its overhang; content below scrolls by the smaller of its top
			// and its overhang, so the top stays visible. Example: height 100, Top 80, Bottom 150
			// scrolls 50; Top 60, Bottom 260 scrolls 60. The result is clamped to the scrollable
			// range.
			int offset = ScrollOffset;
			if (bounds.Top < 0)
			{
				offset += bounds.Top;
			}
			else if (bounds.Bottom > ClientSize.Height)
			{
				offset += Math.Min(bounds.Top, bounds.Bottom - ClientSize.Height);
			}
			ScrollOffset = MathHelper.Clamp(offset, 0, Math.Max(0, ContentHeight - ClientSize.Height));
			UpdateLayout();
			Invalidate();
		}

		private void SelectModule(Module module)
		{
			// Passes whether Ctrl is held, then arms a possible reorder drag from the same click.
			EffectView.SelectModule(module, ModifierKeys.HasFlag(Keys.Control));
			BeginDragging(module);
		}

		private void ChangeModuleCollapseState(Module module)
		{
			if (module.IsCollapsed)
			{
				EffectView.WorkingDocument.Commands.Do(new ExpandModuleCommand(module));
				// After expanding, scrolls so the module and its child rows come into view.
				ScrollToShowModule(module);
			}
			else
			{
				EffectView.WorkingDocument.Commands.Do(new CollapseModuleCommand(module));
			}
		}

		/// <summary>
		/// A collapsed module covers just its own row. Otherwise the span runs from the module row
		/// to the last following non-module row before the next module, skipping parameter rows
		/// because they lie inside their attribute row. Throws when the module has no row.
		/// </summary>
		private Rectangle TakeModuleAndChildsBounds(Module module)
		{
			ExpandableListItem first = Items.First(i => (i.data as Module) == module);
			if (module.IsCollapsed)
			{
				return first.Bounds;
			}
			ExpandableListItem last = Items.SkipWhile(item => (item.data as Module) != module)
				.TakeWhile(item => item.LevelIndent > 0 || (item.data as Module) == module).Last(item => item.LevelIndent != 2);
			return new Rectangle(first.Bounds.Left, first.Bounds.Top, first.Bounds.Width, last.Bounds.Bottom - first.Bounds.Top);
		}

		/// <summary>
		/// Required modules are refused with a message box. Unmuting first mutes the first unmuted
		/// module of the same type name, so this path swaps which module of that type is active.
		/// </summary>
		private void ChangeModuleMuteState(Module module)
		{
			if (!module.ModuleFactory.Required)
			{
				if (module.IsMuted)
				{
					var unmutableModule = selectedComponent.Modules.Modules.FirstOrDefault(m => !m.IsMuted && m.TypeName == module.TypeName);
					if (unmutableModule != null)
					{
						View.WorkingDocument.Commands.Do(new MuteModuleCommand(unmutableModule));
					}

					View.WorkingDocument.Commands.Do(new UnmuteModuleCommand(module));
				}
				else
				{
					View.WorkingDocument.Commands.Do(new MuteModuleCommand(module));
				}
			}
			else
			{
				MessageBox.Show("Required component can't be muted", "Invalid operation");
			}
		}

		private void SelectAttribute(ModuleAttribute attribute)
		{
			EffectView.EffectDoc.SelectModuleAttribute(attribute);
		}

		private void ChangeAttributeCollapseState(ModuleAttribute attribute)
		{
			if (attribute.IsCollapsed)
			{
				EffectView.WorkingDocument.Commands.Do(new ExpandModuleAttributeCommand(attribute));
				var attributeItem = Items.First(i => (i.data as ModuleAttribute) == attribute);
				// Brings only the attribute's own row into view.
				ScrollToShowContent(attributeItem.Bounds);
			}
			else
			{
				EffectView.WorkingDocument.Commands.Do(new CollapseModuleAttributeCommand(attribute));
			}
		}

		private void ChangeAttributeExposeState(ModuleAttribute attribute)
		{
			// A null parameter makes the command act on the whole attribute.
			View.WorkingDocument.Commands.Do(new ExposeParametersCommand(attribute, null, !attribute.IsExposed));
		}

		/// <summary>
		/// Lists the component definition's inputs that are compatible with the attribute's
		/// property type, except the target visual input, and checks the current one. Clicking the
		/// current input issues no command. Delete input is enabled only when the property has an
		/// input.
		/// </summary>
		private void ShowInputContextMenu(ModuleAttribute attribute)
		{
			// recreate input context menu because of changed visibility of some inputs
			if (inputContextMenu != null)
			{
				inputContextMenu.Dispose();
				inputContextMenu = null;
			}
			inputContextMenu = new ContextMenuStrip
			{
				Renderer = DarkThemeRenderer.Instance
			};

			ComponentInstance.Definition.Inputs.Where(input => input.Id != Input.TargetVisualId && input.IsCompatible(attribute.Property.GetType())).ToList().ForEach(input =>
				inputContextMenu.Items.Add(new ToolStripMenuItem(input.Name, null, (sender, args) =>
					{
						if (attribute.Property.Input != input)
						{
							View.WorkingDocument.Commands.Do(new SetInputCommand(attribute, input));
						}
					})
				{
					CheckOnClick = true,
					Checked = attribute.Property.Input == input
				}));

			inputContextMenu.Items.Add(new ToolStripSeparator());
			inputContextMenu.Items.Add(new ToolStripMenuItem("Delete input", null, (sender, args) => View.WorkingDocument.Commands.Do(new DeleteInputCommand(attribute)))
			{
				Enabled = attribute.Property.HasInput
			});
			inputContextMenu.Show(Cursor.Position);
		}

		private void SelectParameter(ModuleAttributeParameter parameter)
		{
			EffectView.EffectDoc.SelectModuleAttributeParameter(parameter);
			// Selecting a parameter also clears the attribute list selection.
			EffectView.ClearAttributeListSelection();
		}

		private void ChangeParameterExposeState(ModuleAttributeParameter parameter)
		{
			// A null attribute makes the command act on this parameter alone.
			View.WorkingDocument.Commands.Do(new ExposeParametersCommand(null, parameter, !parameter.IsExposed));
		}

		private void BeginDragging(Module module)
		{
			// Required modules are never armed, so they cannot be dragged.
			if (!module.ModuleFactory.Required)
			{
				draggableItem = Items.First(i => (i.data as Module) == module);
			}
		}

		/// <summary>
		/// When the target index lies after the dragged module, it is incremented so the line is
		/// drawn above the module that will follow the moved one. Example: dragging index 2 onto
		/// index 4 draws above module 5. With no such module, the line goes under the last module
		/// or attribute row. Refresh repaints immediately; outside the client area the line is
		/// hidden but the drag stays active.
		/// </summary>
		private void PreviewDragging(Point mouseLocation)
		{
			if (draggableItem != null)
			{
				isDragging = true;
				drawPreviewLine = false;
				if (ClientRectangle.Contains(mouseLocation))
				{
					drawPreviewLine = true;
					var module = draggableItem.data as Module;
					var newIndex = CalculateNewModuleIndex(mouseLocation);
					if (newIndex > module.Index)
					{
						newIndex++;
					}
					var previewItem = Items.FirstOrDefault(m => m.LevelIndent == 0 && (m.data as Module).Index == newIndex);
					if (previewItem != null)
					{
						draggingPreviewLine[0].X = previewItem.Bounds.Left;
						draggingPreviewLine[0].Y = previewItem.Bounds.Top - 2 - 1; // -2 space between elements
						draggingPreviewLine[1].X = previewItem.Bounds.Right;
						draggingPreviewLine[1].Y = previewItem.Bounds.Top - 2 - 1; // -2 space between elements
					}
					else
					{
						// draw line under last root module
						previewItem = Items.Last(m => m.LevelIndent == 0 || m.LevelIndent == 1);
						draggingPreviewLine[0].X = previewItem.Bounds.Left;
						draggingPreviewLine[0].Y = previewItem.Bounds.Bottom + 2 + 1; // +2 because space between elements
						draggingPreviewLine[1].X = previewItem.Bounds.Right;
						draggingPreviewLine[1].Y = previewItem.Bounds.Bottom + 2 + 1; // +2 because space between elements
					}
				}
				Refresh();
			}
		}

		/// <summary>
		/// When no move command is issued, it invalidates so the preview line is erased.
		/// </summary>
		private void EndDragging(Point mouseLocation)
		{
			drawPreviewLine = false;
			if (isDragging)
			{
				isDragging = false;
				if (ClientRectangle.Contains(mouseLocation))
				{
					if (!HandleMovedModule(draggableItem.data as Module, mouseLocation))
					{
						Invalidate();
					}
				}
				else
				{
					Invalidate();
				}
			}
			draggableItem = null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (drawPreviewLine)
			{
				PaintDraggingPreviewLine(e.Graphics);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				previousMouseLocation = e.Location;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Only left-button movement drives the drag preview.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (previousMouseLocation != e.Location)
				{
					previousMouseLocation = e.Location;
					PreviewDragging(e.Location);
				}
			}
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

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// Defaults to refusing the drop; HandleCreatingModule upgrades it to Copy.
			drgevent.Effect = DragDropEffects.None;
			HandleCreatingModule(drgevent);
			base.OnDragOver(drgevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			HandleCreatedModule(drgevent);
			base.OnDragDrop(drgevent);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Deletes the selected modules of the listed component.
				EffectView.EffectDoc.DeleteAllSelectedModules(selectedComponent);
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Returning true consumes the shortcut before key-down handling. Paste scrolls to the
		/// bottom only when a module was pasted.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Control | Keys.C:
					EffectView.EffectDoc.CopyModules();
					return true;

				case Keys.Control | Keys.X:
					EffectView.EffectDoc.CutModules();
					return true;

				case Keys.Control | Keys.V:
					if (EffectView.EffectDoc.PasteModules() == EffectEditor.Documents.EffectDocument.PastedObject.Module)
					{
						EffectView.ScrollModulesToBottom();
					}
					return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// A resize rebuilds rows, menu state and layout.
			UpdateControl();
			Invalidate();
			base.OnSizeChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (ContextMenuStrip != null)
				{
					ContextMenuStrip.Dispose();
					ContextMenuStrip = null;
				}
				if (inputContextMenu != null)
				{
					inputContextMenu.Dispose();
					inputContextMenu = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds one submenu per module category, with one entry per factory; each entry adds its
		/// factory to whatever component is selected when it is clicked. deletableModule is a
		/// captured local shared by the Opening handler and the Delete click.
		/// </summary>
		private void InitializeContextMenu()
		{
			ContextMenuStrip = new ContextMenuStrip
			{
				Renderer = DarkThemeRenderer.Instance
			};
			ComponentInstance.Definition.ModuleDefinition.Categories.Values.ToList().ForEach(category =>
					ContextMenuStrip.Items.Add(new ToolStripMenuItem(category.Name, null,
						category.ModuleFactories.Values.Select(module =>
							(ToolStripItem)(new ToolStripMenuItem(module.Name, null, (sender, args) => EffectView.AddModule(selectedComponent, module)))).ToArray()))
			);

			Module deletableModule = null;
			var deleteMenuItem = new ToolStripMenuItem("Delete Module", null, (_sender, _args) => EffectView.EffectDoc.DeleteModule(deletableModule));
			ContextMenuStrip.Items.Add(new ToolStripSeparator());
			ContextMenuStrip.Items.Add(deleteMenuItem);

			// Scans rows from last to first and stops at the first one under the cursor; Delete is
			// enabled only when that row is a non-required module, so attribute rows leave it
			// disabled.
			ContextMenuStrip.Opening += (sender, args) =>
			   {
				   if (selectedComponent == null)
				   {
					   args.Cancel = true;
				   }
				   else
				   {
					   var mouseLocation = PointToClient(Cursor.Position);
					   deleteMenuItem.Enabled = false;
					   for (int i = Items.Count - 1; i >= 0; i--)
					   {
						   if (Items[i].Bounds.Contains(mouseLocation))
						   {
							   if (Items[i].data is Module module)
							   {
								   if (!module.ModuleFactory.Required)
								   {
									   deleteMenuItem.Enabled = true;
									   deletableModule = module;
								   }
							   }
							   break;
						   }
					   }
				   }
			   };
		}

		/// <summary>
		/// Accepts only text starting with "Module:" while a component is selected, and takes focus
		/// so keys reach this control.
		/// </summary>
		private void HandleCreatingModule(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(DataFormats.Text) &&
				((string)drgevent.Data.GetData(DataFormats.Text)).StartsWith("Module:") &&
				selectedComponent != null)
			{
				Focus();
				drgevent.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Matches the text after the prefix against module definition names ignoring case, e.g.
		/// "Module:Color" becomes "color". The match may be null when nothing fits.
		/// </summary>
		private void HandleCreatedModule(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(DataFormats.Text) &&
				((string)drgevent.Data.GetData(DataFormats.Text)).StartsWith("Module:"))
			{
				var moduleFactoryName = ((string)drgevent.Data.GetData(DataFormats.Text))
					.Substring("Module:".Length).ToLower();
				var modelFactory = ComponentInstance.Definition.ModuleDefinition.Modules.Values.FirstOrDefault(mf => mf.Name.ToLower() == moduleFactoryName);
				EffectView.AddModule(selectedComponent, modelFactory);
			}
		}

		/// <summary>
		/// Returns whether a move command was issued, so EndDragging can skip its own repaint.
		/// </summary>
		private bool HandleMovedModule(Module module, Point location)
		{
			var newIndex = CalculateNewModuleIndex(location);
			if (newIndex != module.Index)
			{
				View.WorkingDocument.Commands.Do(new MoveModuleCommand(module, newIndex));
				return true;
			}
			return false;
		}

		private void PaintDraggingPreviewLine(Graphics g)
		{
			using (var pen = new Pen(StyleManager.CurrentStyle.ReorderingLineColor, PreviewLineThickness))
			{
				g.DrawLine(pen, draggingPreviewLine[0], draggingPreviewLine[1]);
			}
		}

		/// <summary>
		/// Scans rows bottom-up. A pointer inside a row picks that row; a pointer below the last
		/// row picks none, meaning the end; a pointer in a gap picks the row just above it; no
		/// break, as above all rows or on an empty list, falls back to 1. The row is then mapped to
		/// its owning module's index and clamped to 1..LastIndex.
		/// </summary>
		private int CalculateNewModuleIndex(Point location)
		{
			var isValidPosition = false;
			ExpandableListItem item = null;
			for (int i = Items.Count - 1; i >= 0; i--)
			{
				var _item = Items[i];
				if (location.Y < _item.Bounds.Bottom)
				{
					if (location.Y >= _item.Bounds.Top)
					{
						isValidPosition = true;
						item = _item;
						break;
					}
				}
				else
				{
					if (i == Items.Count - 1)
					{
						isValidPosition = true;
					}
					else
					{
						isValidPosition = true;
						item = _item;
					}
					break;
				}
			}
			int newIndex;
			if (!isValidPosition)
			{
				newIndex = 1;
			}
			else if (item == null)
			{
				newIndex = selectedComponent.Modules.LastIndex;
			}
			else
			{
				switch (item.LevelIndent)
				{
					case 0:
						newIndex = (item.data as Module).Index;
						break;

					case 1:
						newIndex = (item.data as ModuleAttribute).Owner.Index;
						break;

					case 2:
						newIndex = (item.data as ModuleAttributeParameter).ModuleAttribute.Owner.Index;
						break;

					default:
						throw new NotImplementedException("Unknown indent level: " + item.LevelIndent);
				}
			}
			return MathHelper.Clamp(newIndex, 1, selectedComponent.Modules.LastIndex);
		}

		/// <summary>
		/// Positions rows top-down from the top gap minus the scroll, with 1-pixel gaps and 5 extra
		/// pixels before each top-bordered row after the first. Parameter rows are placed only
		/// inside an expanded ramp or fixed-function attribute.
		/// </summary>
		private void UpdateLayout()
		{
			// every f*ing thing is rendered manually
			bool noPreviousRootModule = true;  // indicate that root module was not encounted -> no space needed
			int topOffset = ClientRectangle.Top - View.ExpandableListScrollOffset;
			topOffset += TopOffset;
			for (int i = 0; i < Items.Count; i++)
			{
				var item = Items[i];

				// skip unnecessary updates
				if (item.LevelIndent == 2)
				{
					continue;
				}

				// render root module border
				if (item.Border == ExpandableListItem.BorderStyle.Top)
				{
					if (noPreviousRootModule)  // no space needed for first root module 
					{
						noPreviousRootModule = false;
					}
					else
					{
						topOffset += 5;  // separate root modules with space
					}
				}

				bool childVisible = false;
				int itemHeightWith = 18;
				var attribute = item.data as ModuleAttribute;
				if (attribute != null)
				{
					if (attribute.Property is RampProperty ||
						attribute.Property is FixedFunctionProperty)
					{
						if (attribute.IsCollapsed)
						{
							itemHeightWith = CollapsedTallItemHeight;
						}
						else
						{
							itemHeightWith = TallItemHeight;
							childVisible = true;
						}
					}
				}
				// Every row spans the full client width.
				item.Bounds = new Rectangle(ClientRectangle.Left, topOffset, ClientRectangle.Width, itemHeightWith);

				// display child rect(s)
				if (childVisible)
				{
					for (int j = 1; i + j < Items.Count; j++)
					{
						var child = Items[i + j];
						// no more childs found
						if (child.LevelIndent != 2)
						{
							break;
						}
						// Children start 25 below the attribute's top at a 19-pixel pitch.
						// Example: an attribute at 100 puts its parameters at 125 and 144.
						child.Bounds = new Rectangle(
							ClientRectangle.Left,
							topOffset + (j - 1) * 19 + 25,
							ClientRectangle.Width,
							18);
					}
				}
				// Advancing by height plus 1 is the per-row gap that ContentHeight counts as Count
				// - 1.
				topOffset += itemHeightWith + 1;
			}
		}
	}
}
