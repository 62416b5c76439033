/*
 * Shows an effect's parameters in two side-by-side columns inside a split container: a names
 * column on the left and a values column with a shared vertical scroll bar on the right. The
 * DockContent owns the scroll offset and, when it changes, makes both lists recompute and repaint
 * together. UpdateLayout sizes the lists from the splitter position and enables the scroll bar
 * only when the names content is taller than its visible area. ValuesList rebuilds one row per
 * component, module, attribute and parameter of the effect it finds through its owner chain,
 * stacks the rows vertically and starts editing on a left click. NamesListHelper builds the
 * matching name rows, indenting each level by one step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Views;
using BelraLor.Helpers;
using DortaLor;
using UiLibrary.Controls;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters {
    /// <summary>
    /// Dockable window that can float or dock to any edge, but not to the document area.
    /// </summary>
    public class DockContent : WeifenLuo.WinFormsUI.Docking.DockContent {
        #region Constructor, Destructor

        #region Constructor, Destructor

        public DockContent() {
            Text = "Effect Parameters";

            // Closing only hides the window, so the same instance and its child lists are reused
            // when it is shown again.
            HideOnClose = true;
            DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockTop | DockAreas.DockLeft | DockAreas.DockRight;

            DoubleBuffered = true;
            Icon = UiLibrary.Properties.Resources.TransparentIcon;
            Font = new Font("Segoe UI", 9f);
            BackColor = StyleManager.CurrentStyle.EffectBackColor;
            Size = new Size(200, 300);

            splitter.Dock = DockStyle.Fill;
            splitter.Orientation = Orientation.Vertical;
            Controls.Add(splitter);
            // Pixel minimums for the names panel and the values panel, so the splitter cannot
            // collapse either column completely.
            splitter.Panel1MinSize = 0x28;
            splitter.Panel2MinSize = 0x3b;
            // The values column starts 80 px wide plus room for the scroll bar; for example, a 300
            // px splitter gives 300 - 80 - 19 = 201. OnShown repeats this once the real width is
            // known.
            splitter.SplitterDistance = splitter.Width - ValuesListDesirableWidth - ScrollBarWidth;
            splitter.SplitterWidth = 4;
            splitter.Panel1.BackColor = StyleManager.CurrentStyle.EffectBackColor;
            splitter.Panel2.BackColor = StyleManager.CurrentStyle.EffectEditorBackColor;
            // Keeps the values panel width fixed when the window resizes, so only the names column
            // grows or shrinks.
            splitter.FixedPanel = FixedPanel.Panel2;

            namesList = new NamesList();
            splitter.Panel1.Controls.Add(namesList);
            valuesList = new ValuesList();
            splitter.Panel2.Controls.Add(valuesList);

            scrollBar.Orientation = ScrollBarOrientation.Vertical;
            scrollBar.AutoSize = false;
            splitter.Panel2.Controls.Add(scrollBar);
            scrollBar.Scroll += ScrollBarOnScroll;

            splitter.SplitterMoved += SplitterOnSplitterMoved;

            // Set only after every child exists, because the Size assignment above already raises
            // OnSizeChanged, which must not lay out lists that are not created yet.
            isInitialized = true;
            UpdateLayout();
        }

        #endregion

        #endregion

        #region Public

        #region Public

        /// <summary>
        /// A negative delta (wheel toward the user) scrolls down 57 px, which is three 19 px rows.
        /// The result is clamped to the same range as the scroll bar's Maximum; for example,
        /// content 500 and client 300 give a range of 0..202. Nothing happens when the content
        /// fits.
        /// </summary>
        public void MouseWheelHandler(Point clientPoint, int delta) {
            var scrollStep = delta < 0 ? 57 : -57;
            if (namesList.ClientSize.Height < namesList.ContentHeight) {
                ScrollOffset = MathHelper.Clamp(ScrollOffset + scrollStep, 0, namesList.ContentHeight - namesList.ClientSize.Height + 2);
            }
        }

        private void SplitterOnSplitterMoved(object sender, SplitterEventArgs splitterEventArgs) {
            UpdateLayout();
            Invalidate();
        }

        /// <summary>
        /// The setter does not clamp, so callers must pass a value in range. It reacts only to a
        /// real change, and Update repaints both columns immediately so they never show different
        /// offsets.
        /// </summary>
        public int ScrollOffset {
            get => scrollOffset;
            set {
                if (scrollOffset != value) {
                    scrollOffset = value;
                    if (scrollBar.Enabled) {
                        scrollBar.Value = scrollOffset;
                    }

                    namesList.UpdateControl();
                    namesList.Invalidate();
                    valuesList.UpdateControl();
                    valuesList.Invalidate();
                    namesList.Update();
                    valuesList.Update();
                }
            }
        }

        private void ScrollBarOnScroll(object sender, ScrollEventArgs scrollEventArgs) {
            ScrollOffset = scrollEventArgs.NewValue;
        }

        protected override void OnSizeChanged(EventArgs e) {
            // Skipped until construction finishes and while the client area is empty, for example
            // when minimised.
            if (isInitialized && !ClientSize.IsEmpty) {
                splitter.Width = ClientSize.Width;
                splitter.Height = ClientSize.Height;
                UpdateLayout();
                Invalidate();
            }

            base.OnSizeChanged(e);
        }

        protected override void OnShown(EventArgs e) {
            // Recomputed here because the splitter's width in the constructor is not yet the shown
            // width.
            splitter.SplitterDistance = splitter.Width - ValuesListDesirableWidth - ScrollBarWidth;
            UpdateControl();
            base.OnShown(e);
        }

        /// <summary>
        /// Handlers are detached before each child is disposed, and fields are nulled so a second
        /// call skips them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (scrollBar != null) {
                    scrollBar.Scroll -= ScrollBarOnScroll;
                    scrollBar.Dispose();
                    scrollBar = null;
                }

                if (valuesList != null) {
                    valuesList.Dispose();
                    valuesList = null;
                }

                if (namesList != null) {
                    namesList.Dispose();
                    namesList = null;
                }

                if (splitter != null) {
                    splitter.SplitterMoved -= SplitterOnSplitterMoved;
                    splitter.Dispose();
                    splitter = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The lists rebuild first so that namesList.ContentHeight is current before UpdateLayout
        /// sets the scroll range. Refresh then repaints synchronously.
        /// </summary>
        public void UpdateControl() {
            namesList.UpdateControl();
            valuesList.UpdateControl();
            UpdateLayout();
            Refresh();
        }

        #endregion

        #endregion

        #region Private

        #region Private

        private void UpdateLayout() {
            // Example: SplitterDistance 101 and SplitterWidth 4 give a names width of 99; with a
            // client width of 200, the values width is 200 - 19 - 4 - 2 - 99 = 76.
            var namesWidth = splitter.SplitterDistance - splitter.SplitterWidth / 2;
            var width = ClientRectangle.Width - ScrollBarWidth - splitter.SplitterWidth - splitter.SplitterWidth / 2 - namesWidth;
            namesList.Left = splitter.Panel1.ClientRectangle.Left + NamesLeftOffset;
            namesList.Top = 0;
            namesList.Width = namesWidth;
            namesList.Height = splitter.Panel1.ClientRectangle.Height;
            valuesList.Left = splitter.Panel2.ClientRectangle.Left;
            valuesList.Top = 0;
            valuesList.Width = width;
            valuesList.Height = splitter.Panel2.ClientRectangle.Height;
            scrollBar.Left = splitter.Panel2.ClientRectangle.Right - ScrollBarWidth;
            scrollBar.Top = 0;
            scrollBar.Width = ScrollBarWidth;
            scrollBar.Height = splitter.Panel2.ClientRectangle.Height;
            // The range ends 2 px past the last full page: content 500 and client 300 give Maximum
            // 202 and LargeChange 300. The current value is clamped into the new range when the
            // content shrinks. When everything fits, the bar is reset to 0 and disabled.
            if (namesList.ClientSize.Height < namesList.ContentHeight) {
                scrollBar.Enabled = true;
                scrollBar.SmallChange = 19;
                scrollBar.LargeChange = namesList.ClientSize.Height;
                scrollBar.Minimum = 0;
                scrollBar.Maximum = namesList.ContentHeight - namesList.ClientSize.Height + 2;
                scrollBar.Value = MathHelper.Clamp(scrollBar.Value, scrollBar.Minimum, scrollBar.Maximum);
            } else {
                scrollBar.Value = 0;
                scrollBar.Enabled = false;
            }
        }

        #endregion

        #endregion

        #region Attributes

        #region Attributes

        private const int ScrollBarWidth = 19;
        private const int NamesLeftOffset = 3;
        private const int ValuesListDesirableWidth = 80;
        private NamesList namesList;
        private SplitContainer splitter = new SplitContainer();
        private UiLibrary.Controls.ScrollBar scrollBar = new UiLibrary.Controls.ScrollBar();
        private ValuesList valuesList;
        /// <summary>
        /// Current vertical scroll position in pixels for both columns; change it only through
        /// ScrollOffset.
        /// </summary>
        private int scrollOffset;
        private bool isInitialized;

        #endregion

        #endregion
    }

    /// <summary>
    /// Builds the name-column rows. Components are at indent 0 with a top and bottom border,
    /// modules at 1, attributes at 2 and parameters at 3. Collapsible rows show a right arrow when
    /// collapsed and a down arrow when expanded.
    /// </summary>
    internal static class NamesListHelper {
        public static ExpandableListItem CreateComponentItem(Component component) => new ExpandableListItem(component) {
            Border = ExpandableListItem.BorderStyle.TopBottom,
            HasLeftArrow = true,
            LeftArrow = component.IsCollapsed ? ExpandableListItem.ArrowDirection.Right : ExpandableListItem.ArrowDirection.Down,
            Text = component.Name
        };

        public static ExpandableListItem CreateModuleItem(Module module) => new ExpandableListItem(module) {
            Border = ExpandableListItem.BorderStyle.None,
            HasLeftArrow = true,
            LeftArrow = module.IsCollapsed ? ExpandableListItem.ArrowDirection.Right : ExpandableListItem.ArrowDirection.Down,
            LevelIndent = 1,
            Text = module.Name
        };

        public static ExpandableListItem CreateAttributeItem(ModuleAttribute moduleAttribute) => new ExpandableListItem(moduleAttribute) {
            LevelIndent = 2,
            Text = moduleAttribute.Name,
            Border = ExpandableListItem.BorderStyle.None,
            IsSelected = moduleAttribute.IsSelected
        };

        public static ExpandableListItem CreateParameterItem(ModuleAttributeParameter moduleAttributeParameter) => new ExpandableListItem(moduleAttributeParameter) {
            Border = ExpandableListItem.BorderStyle.None,
            IsSelected = moduleAttributeParameter.IsSelected,
            LevelIndent = 3,
            Text = moduleAttributeParameter.Name
        };
    }

    /// <summary>
    /// Values column: one row per visible effect element, in the same order as the names column,
    /// with row controls hosted as children.
    /// </summary>
    internal sealed class ValuesList : UserControl {
        #region Constructor, Destructor

        public ValuesList() {
            DoubleBuffered = true;
            BackColor = StyleManager.CurrentStyle.AttributeListBackColor;
        }

        #endregion

        #region Public

        /// <summary>
        /// Walks up the owner chain until it reaches an EffectInstanceView, and returns null if
        /// there is none, for example before the list is parented.
        /// </summary>
        public EffectInstanceView View {
            get {
                for (Control control = OwnerOf(this); control != null; control = OwnerOf(control)) {
                    if (control is EffectInstanceView) {
                        return (EffectInstanceView) control;
                    }
                }

                return null;
            }
        }

        public void UpdateControl() {
            UpdateItems();
            UpdateLayout();
        }

        /// <summary>
        /// Disposes the row's editor control and detaches it; rows without a control are left
        /// alone.
        /// </summary>
        public void RemoveControl(ValuesListItem item) {
            if (item.Control != null) {
                item.Control.Dispose();
                Controls.Remove(item.Control);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            // Each row draws itself into its own Bounds; nothing is drawn when the clip area is
            // empty.
            if (!e.ClipRectangle.IsEmpty) {
                items.ForEach(item => item.Draw(e.Graphics));
            }
        }

        protected override void OnSizeChanged(EventArgs e) {
            if (!ClientSize.IsEmpty) {
                UpdateLayout();
                Invalidate();
            }

            base.OnSizeChanged(e);
        }

        protected override void OnParentChanged(EventArgs e) {
            // Rebuilds once the list is attached, because View can only be resolved through a
            // parent chain.
            if (Parent != null) {
                UpdateControl();
                Invalidate();
            }

            base.OnParentChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // A left click on a row that carries a value starts editing it; component and module
            // rows carry none.
            Focus();
            if (e.Button == MouseButtons.Left) {
                var item = HitTest(e.Location);
                if (item is {ContainsValue: true}) {
                    item.BeginEditing();
                }
            }
        }

        #endregion

        #region Private

        private Control OwnerOf(Control c) {
            // When hosted in a dock window whose panel is a DocumentViewManager, the chain jumps
            // to the manager's first view instead of following control parents.
            if (c.Parent is WeifenLuo.WinFormsUI.Docking.DockContent dockContent && dockContent.DockPanel is DocumentViewManager manager) {
                return manager.Views.FirstOrDefault();
            }

            return c.Parent;
        }

        private void UpdateItems() {
            ClearAllControls();
            CreateAllControls();
        }

        private void UpdateLayout() {
            // Rows are stacked at a 19 px pitch but are only 18 px tall, and each component after
            // the first gets 5 px extra above it. For example, with offset 0, a component at 0
            // with one module at 19 puts the next component at 38 + 5 = 43.
            var scrollOffset = View != null ? View.ExpandableListScrollOffset : 0;
            var top = ClientRectangle.Top - scrollOffset;
            var first = true;
            items.ForEach(item => {
                if (item.IsComponent) {
                    if (!first) {
                        top += ValueListItemBottomOffset;
                    } else {
                        first = false;
                    }
                }

                item.Bounds = new Rectangle(ClientRectangle.Left + LeftMargin, top, ClientRectangle.Width - LeftMargin - RightMargin, ItemHeight);
                top += 19;
            });
        }

        private void ClearAllControls() {
            // Children are copied to an array first, because disposing a control removes it from
            // Controls during enumeration.
            foreach (var control in Controls.Cast<Control>().ToArray()) {
                control.Dispose();
            }

            Controls.Clear();
            items.Clear();
        }

        /// <summary>
        /// Module rows appear only under expanded components, and attribute rows only under
        /// expanded modules. An attribute with parameters gets a value-less header row followed by
        /// one row per parameter; otherwise its row is bound to the attribute itself.
        /// </summary>
        private void CreateAllControls() {
            if (View != null) {
                View.EffectInstanceDoc.Effect.Components.ForEach(c => {
                    AddItem(new ValuesListItem(this, true));
                    if (!c.IsCollapsed) {
                        c.Modules.ForEach(m => {
                            AddItem(new ValuesListItem(this, false));
                            if (!m.IsCollapsed) {
                                m.Attributes.ForEach(a => {
                                    AddItem(a.HasParameters ? new ValuesListItem(this, false) : new ValuesListItem(this, a));
                                    a.Parameters.ForEach(p => AddItem(new ValuesListItem(this, p)));
                                });
                            }
                        });
                    }
                });
            }
        }

        private void AddItem(ValuesListItem item) {
            // Hosting the row's control as a child lets ClearAllControls dispose it on the next
            // rebuild.
            if (item.Control != null) {
                Controls.Add(item.Control);
            }

            items.Add(item);
        }

        /// <summary>
        /// Returns the last row containing the point, or null. Rows do not overlap, because 18 px
        /// bounds sit on a 19 px pitch.
        /// </summary>
        private ValuesListItem HitTest(Point location) {
            ValuesListItem result = null;
            items.ForEach(item => {
                if (item.Bounds.Contains(location)) {
                    result = item;
                }
            });
            return result;
        }

        #endregion

        #region Attributes

        private const int ItemHeight = 18;
        private const int ValueListItemBottomOffset = 5;
        private const int LeftMargin = 3;
        private const int RightMargin = 3;
        private readonly List<ValuesListItem> items = new List<ValuesListItem>();

        #endregion
    }
}
