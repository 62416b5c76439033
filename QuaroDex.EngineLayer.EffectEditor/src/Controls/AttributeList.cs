/*
 * Shows the modules of the one selected component of an effect as a vertical list of rows, each
 * module row followed by its visible attributes unless that module is collapsed. UpdateItems
 * rebuilds the rows when the selection changes, or reconciles them in place when the same
 * component stays selected. UpdateLayout then stacks the rows using the scroll offset stored on
 * the enclosing ScrollableDocumentView, and OnPaint draws them. Items and the child Controls
 * collection are kept in step: a row's editor control is added when the row is created and
 * disposed when it is removed. Dropping "Module:" text adds that module, and wheel input scrolls
 * or zooms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews;
using QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using QuaroDex.EngineLayer.EffectEditor.Views;
using UiLibrary.Styles;
using UiLibrary.Views;

using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	public sealed class AttributeList : Control
	{
		public const int ItemHeight = 18;
		public const int TallItemHeight = 206;
		public const int CallapsedTallItemHeight = 24;

		private const int TopOffset = 3;
		private const int ValueListItemBottomOffset = 5;

		private const int LeftMargin = 3;
		private const int RightMargin = 3;
		private const int ItemBorder = 1;

		private Component selectedComponent;

		/// <summary>
		/// Row order here drives layout, painting and hit testing: module header, then that
		/// module's attributes, then the next module.
		/// </summary>
		private readonly List<AttributeListItem> Items = new List<AttributeListItem>();

		public AttributeList()
		{
			AllowDrop = true;
			DoubleBuffered = true;

			BackColor = StyleManager.CurrentStyle.AttributeListBackColor;
		}

		public ScrollableDocumentView View
		{
			// Finds the nearest ScrollableDocumentView up the parent chain, or null when there is
			// none; UpdateLayout and ScrollContent need it to be non-null.
			get
			{
				Control control = Parent;
				while (control != null)
				{
					ScrollableDocumentView view = control as ScrollableDocumentView;
					if (view != null) return view;

					control = control.Parent;
				}

				return null;
			}
		}

		public EffectView EffectView
		{
			get { return View as EffectView; }
		}

		private int ContentHeight
		{
			get
			{
				// Row heights, plus one border pixel between rows, plus a
				// ValueListItemBottomOffset gap before every module except the first, plus
				// TopOffset. Example: two modules and two attributes, all 18 px, give 72 + 3 + 5 +
				// 3 = 83.
				return Items.Sum(item => item.Bounds.Height) + (Items.Count - 1) + (Items.Count(item => item.IsModule) - 1) * ValueListItemBottomOffset + TopOffset;
			}
		}

		public void UpdateItems()
		{
			// Content is shown only when exactly one component is selected; zero or several
			// selected components clear the list.
			List<Component> selectedComponents = EffectView.EffectDoc.VisualEffect.Components.Where(c => c.Selected).ToList();
			if (selectedComponents.Count == 1)
			{
				Component component = selectedComponents.First();
				// For the same component the rows are reconciled, so existing child controls are
				// kept; for a different component everything is rebuilt.
				if (component == selectedComponent)
				{
					UpdateAllControls();
				}
				else
				{
					selectedComponent = component;
					ClearAllControls();
					CreateAllControls();
				}

				// Refreshes each row's shown values after either path.
				Items.ForEach(item => item.Update());
			}
			else
			{
				selectedComponent = null;
				ClearAllControls();
			}
		}

		public void UpdateLayout()
		{
			// Starting one gap above the target cancels the gap the first module adds. With no
			// scroll and Top 0, top starts at -2, the first module adds 5, and that row lands at
			// 3.
			int top = ClientRectangle.Top - View.ExpandableListScrollOffset - ValueListItemBottomOffset + TopOffset;
			Items.ForEach(item =>
			{
				int height = item.DesiredHeight;
				if (item.IsModule)
				{
					top += ValueListItemBottomOffset;
				}

				// Rows span the width minus the margins; the next row starts one border pixel
				// below this one.
				item.Bounds = new Rectangle(ClientRectangle.Left + LeftMargin, top, ClientRectangle.Width - LeftMargin - RightMargin, height);
				top += height + ItemBorder;
			});

			// recalc positions for controls too
			foreach (object obj in Controls)
			{
				PlotControl plotControl = obj as PlotControl;
				if (plotControl != null)
				{
					plotControl.UpdateLayout();
				}
				else
				{
					FunctionPlotControl functionPlotControl = obj as FunctionPlotControl;
					if (functionPlotControl != null)
					{
						functionPlotControl.UpdateLayout();
					}
				}
			}
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// The drop is refused by default and only raised to Copy by HandleCreatingModule.
			drgevent.Effect = DragDropEffects.None;
			HandleCreatingModule(drgevent);

			base.OnDragOver(drgevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			HandleCreatedModule(drgevent);

			base.OnDragDrop(drgevent);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Rows paint in list order, so a later row draws over an earlier one where they
			// overlap.
			if (!e.ClipRectangle.IsEmpty)
			{
				Items.ForEach(item => item.Draw(e.Graphics));
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Layout is skipped while the client size is empty.
			if (!ClientSize.IsEmpty)
			{
				UpdateLayout();
				Invalidate();
			}

			base.OnSizeChanged(e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// The rows are built only once a parent exists, because View and EffectView are found
			// through the parent chain.
			if (Parent != null)
			{
				InitializeComponent();
			}

			base.OnParentChanged(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Taking focus lets ProcessCmdKey receive the copy and paste keys.
			Focus();

			if (e.Button == MouseButtons.Left)
			{
				AttributeListItem item = HitTest(e.Location);
				if (item != null)
				{
					item.OnClick(e.Location);
				}
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+C/X/V act on a focused TextBox child if there is one, or else on whole modules
			// of the effect document. Returning true stops any further handling of these keys.
			TextBox activeTextBox = WinFormsHelper.FindFocusedControl(this) as TextBox;

			switch (keyData)
			{
				case Keys.C | Keys.Control:		if (activeTextBox != null) activeTextBox.Copy();  else EffectView.EffectDoc.CopyModules();  return true;
				case Keys.X | Keys.Control:		if (activeTextBox != null) activeTextBox.Cut();   else EffectView.EffectDoc.CutModules();   return true;
				case Keys.V | Keys.Control:
					// After a paste that produced a module, the view scrolls its modules to the
					// bottom.
					if (activeTextBox != null)
						activeTextBox.Paste();
					else
						if (EffectView.EffectDoc.PasteModules() == EffectDocument.PastedObject.Module)
							EffectView.ScrollModulesToBottom();
					return true;

				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		private void HandleCreatingModule(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(DataFormats.Text))
			{
				string format = (string)drgevent.Data.GetData(DataFormats.Text); 
				// Copy is offered only for "Module:" text while a component is selected.
				if (format.StartsWith("Module:") && selectedComponent != null)
				{
					Focus();
					drgevent.Effect = DragDropEffects.Copy;
				}
			}
		}

		private void HandleCreatedModule(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(DataFormats.Text))
			{
				string format = (string)drgevent.Data.GetData(DataFormats.Text);
				if (format.StartsWith("Module:"))
				{
					// The name after the prefix is matched case-insensitively against the module
					// factories, so "Module:Color" looks up "color". When no factory matches, null
					// is passed to AddModule.
					string moduleName = format.Substring("Module:".Length).ToLower();
					ModuleFactory module = ComponentInstance.Definition.ModuleDefinition.Modules.Values.FirstOrDefault(mf => mf.Name.ToLower() == moduleName);
					EffectView.AddModule(selectedComponent, module);
				}
			}
		}

		private AttributeListItem CreateControl(ModuleAttribute a)
		{
			// Builds the row and adds its editor control, if it has one, as a child.
			AttributeListItem item = AttributeListItem.CreateItem(this, a);
			AddChild(item);

			return item;
		}

		private void CreateAllControls()
		{
			// Modules in Index order; each header is followed by its visible attributes in
			// ModuleAttributes.Values order.
			selectedComponent.Modules.Modules.OrderBy(m => m.Index).ToList().ForEach(m =>
			{
				Items.Add(new AttributeListItem(this, m));
				if (!m.IsCollapsed)
				{
					Items.AddRange(m.ModuleAttributes.Values.Where(ma => ma.IsVisible).Select(CreateControl));
				}
			});
		}

		private void UpdateAllControls()
		{
			// Runs in three passes: remove stale rows, append missing rows, then sort.
			List<AttributeListItem> itemsForRemoving = new List<AttributeListItem>(Items.Count);
			// A snapshot is iterated. A row is stale if its module left the component, or its
			// attribute is in no module or belongs to a collapsed module.
			Items.ToList().ForEach(item =>
			{
				if (item.IsModule && !selectedComponent.Modules.Modules.Contains(item.CurrentModule))
				{
					itemsForRemoving.Add(item);
				}
				else if (item.IsModuleAttribute)
				{
					if (!selectedComponent.Modules.Modules.SelectMany((Module module) => module.ModuleAttributes.Values).Contains(item.CurrentModuleAttribute) || item.CurrentModuleAttribute.Owner.IsCollapsed)
					{
						itemsForRemoving.Add(item);
					}
				}
			});
			itemsForRemoving.ForEach(item =>
			{
				// The child control is disposed and detached before the row itself is dropped.
				if (item.Control != null)
				{
					item.Control.Dispose();
					Controls.Remove(item.Control);
				}
				Items.Remove(item);
			});
			selectedComponent.Modules.Modules.ToList().ForEach(m =>
			{
				// Adds a header for any module without one, plus any visible attribute of an
				// expanded module that has no row. These rows are appended at the end, so
				// SortAllControls restores the order.
				if (Items.All(item => item.IsModuleAttribute || item.CurrentModule != m))
				{
					Items.Add(new AttributeListItem(this, m));
				}
				if (!m.IsCollapsed)
				{
					Items.AddRange(m.ModuleAttributes.Values
						.Where(attribute => attribute.IsVisible)
						.Where(new Func<ModuleAttribute, bool>(delegate(ModuleAttribute attribute)
						{
							return Items.All(item => item.IsModule || item.CurrentModuleAttribute != attribute);
						}))
						.Select(CreateControl));
				}
			});
			SortAllControls();
		}

		private void SortAllControls()
		{
			// Sorts by module Index, using the owner's Index for attributes. Within one module the
			// header comes first (-1 / 1), then attributes by their position in the owner's
			// values. Example: an attribute of module 1 against the header of module 2 gives 1 - 2
			// = -1.
			Items.Sort((item1, item2) =>
			{
				if (item1.IsModule)
				{
					if (item2.IsModule)
					{
						return item1.CurrentModule.Index - item2.CurrentModule.Index;
					}
					else
					{
						return item1.CurrentModule.Index == item2.CurrentModuleAttribute.Owner.Index ? -1 : item1.CurrentModule.Index - item2.CurrentModuleAttribute.Owner.Index;
					}
				}
				else
				{
					if (!item2.IsModule)
					{
						if (item1.CurrentModuleAttribute.Owner != item2.CurrentModuleAttribute.Owner)
						{
							return item1.CurrentModuleAttribute.Owner.Index - item2.CurrentModuleAttribute.Owner.Index;
						}
						else
						{
							return item1.CurrentModuleAttribute.Owner.ModuleAttributes.Values.ToList().IndexOf(item1.CurrentModuleAttribute) - item2.CurrentModuleAttribute.Owner.ModuleAttributes.Values.ToList().IndexOf(item2.CurrentModuleAttribute);
						}
					}
					else
					{
						return item1.CurrentModuleAttribute.Owner.Index == item2.CurrentModule.Index ? 1 : item1.CurrentModuleAttribute.Owner.Index - item2.CurrentModule.Index;
					}
				}
			});
		}

		public void AddChild(AttributeListItem item)
		{
			// Rows without a Control add nothing.
			if (item.Control != null)
			{
				Controls.Add(item.Control);
				item.Update();
			}
		}

		public void RemoveControl(AttributeListItem item)
		{
			if (item.Control != null)
			{
				// Clears ActiveControl on the nearest ContainerControl ancestor before disposing,
				// so focus is not left on the disposed control.
				Control control = Parent;
				while (control != null && !(control is ContainerControl))
				{
					control = control.Parent;
				}
				if (control != null)
				{
					((ContainerControl)control).ActiveControl = null;
				}
				item.Control.Dispose();
				Controls.Remove(item.Control);
			}
		}

		public void ScrollContent(Point location, int delta)
		{
			if (!ClientRectangle.IsEmpty)
			{
				if (ClientRectangle.Contains(location) && EffectView.CanScrollModulesPanel)
				{
					// With Ctrl held, the wheel zooms the row under the cursor: a negative delta
					// zooms in, a positive one zooms out, and zero does nothing.
					if ((ModifierKeys & Keys.Control) == Keys.Control)
					{
						AttributeListItem item = Items.FirstOrDefault(it => it.Bounds.Contains(location));
						if (item != null)
						{
							if (delta < 0)
							{
								item.ZoomIn(location);
							}
							else if (delta > 0)
							{
								item.ZoomOut(location);
							}
						}
					}
					else if (ClientSize.Height < ContentHeight)
					{
						// Otherwise the list scrolls one row (19 px) per notch, clamped to [0,
						// ContentHeight - ClientHeight + 2]. Example: content 300 and client 200
						// allow offsets up to 102.
						View.ExpandableListScrollOffset = MathHelper.Clamp(View.ExpandableListScrollOffset + (delta < 0 ? ItemHeight + 1 : -(ItemHeight + 1)), 0, ContentHeight - ClientSize.Height + TopOffset - 1);
					}
				}
			}
		}

		private void ClearAllControls()
		{
			// Children are disposed from a snapshot, then both collections are emptied.
			foreach (object obj in Controls.Cast<object>().ToList())
			{
				((Control)obj).Dispose();
			}
			Controls.Clear();
			Items.Clear();
		}

		private void InitializeComponent()
		{
			UpdateItems();
			UpdateLayout();
			Invalidate();
		}

		private AttributeListItem HitTest(Point location)
		{
			// Returns the last row whose bounds contain the point, or null when none does.
			AttributeListItem result = null;
			Items.ForEach(item =>
			{
				if (item.Bounds.Contains(location))
				{
					result = item;
				}
			});

			return result;
		}

		public void ClearSelection()
		{
			// Clears the selected key frames in each PlotControl child; other children are left as
			// they are.
			foreach (object obj in Controls)
			{
				PlotControl plotControl = obj as PlotControl;
				if (plotControl != null)
				{
					plotControl.SelectedKeyFrames.Clear();
				}
			}
		}
	}
}
