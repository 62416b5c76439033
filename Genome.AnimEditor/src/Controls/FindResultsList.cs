/*
 * Shows find-references results as a flat, indented list built from a tree of references. A nested
 * factory walks the result container depth-first and descends into a graph reference only when it
 * is expanded, making one list item per reference. PopulateItems rebuilds the items from the
 * active document's blueprint and hooks double-click, and UpdateLayout then stacks their bounds
 * using the scroll offset. Mouse and keyboard input change selection or expansion through the
 * document rather than through the items. ProcessItem switches to the target graph and selects and
 * centers the referenced graph item.
 */
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using Genome.DataModel.FindReferences;
using BelraLor;
using BelraLor.Graph;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using UiLibrary.Controls;

namespace Genome.AnimEditor.Controls
{
    internal sealed class FindResultsList : ExpandableList
    {
        /// <summary>
        /// Turns a Results tree into list items; the document is held only so that clicking an
        /// arrow can toggle a category's collapsed state.
        /// </summary>
        private class FindResultsListItemFactory
        {
            private readonly BaseAnimationBlueprintDocument document;

            public FindResultsListItemFactory(BaseAnimationBlueprintDocument document)
            {
                if (document == null) throw new ArgumentNullException("document");
                this.document = document;
            }

            public List<ExpandableListItem> CreateItems(Results result)
            {
                var items = new List<ExpandableListItem>();
                FillItems(result.ReferenceContainer, items, 0);
                return items;
            }

            /// <summary>
            /// Pre-order walk: each reference is added before its children, so children sit
            /// directly under their parent. Children are added only when the item's arrow points
            /// down, meaning an expanded GraphReference; item and empty references get no arrow and
            /// never descend. Example: expanded graph A with two items, then collapsed graph B,
            /// yields A (depth 0), item (1), item (1), B (0).
            /// </summary>
            private void FillItems(ReferenceContainer referenceContainer, List<ExpandableListItem> items, int depth)
            {
                foreach (var reference in referenceContainer.References)
                {
                    var listItem = CreateListItem(reference, depth);
                    items.Add(listItem);
                    if (listItem.HasLeftArrow && listItem.LeftArrow == ExpandableListItem.ArrowDirection.Down)
                    {
                        FillItems(reference.ReferenceContainer, items, depth + 1);
                    }
                }
            }

            /// <summary>
            /// The item type follows the reference's runtime type; a reference matching none of the
            /// three casts yields null.
            /// </summary>
            private ExpandableListItem CreateListItem(Reference reference, int indentLevel)
            {
                var graphReference = reference as GraphReference;
                var graphItemReference = reference as GraphItemReference;
                var emptyReference = reference as EmptyReference;

                ExpandableListItem listItem = null;

                if (graphReference != null)
                {
                    listItem = new ExpandableListItem(graphReference)
                    {
                        Border = ExpandableListItem.BorderStyle.Top,
                        LevelIndent = indentLevel,
                        Text = graphReference.Name,
                        HasLeftArrow = true,
                        LeftArrow = graphReference.IsExpanded ? ExpandableListItem.ArrowDirection.Down : ExpandableListItem.ArrowDirection.Right,
                        IsSelected = graphReference.IsSelected,
                    };
                    // The handler reads the reference back from the sender's data instead of
                    // capturing it, and leaves the toggling to the document.
                    listItem.LeftArrowClicked += (sender, args) =>
                    {
                        document.ChangeReferenceCategoryCollapsedState((sender as ExpandableListItem)?.data as GraphReference);
                    };
                }
                if (graphItemReference != null)
                {
                    listItem = new GraphItemReferenceListItem(graphItemReference)
                    {
                        Border = ExpandableListItem.BorderStyle.None,
                        LevelIndent = indentLevel,
                        Text = graphItemReference.Name,
                        IsSelected = graphItemReference.IsSelected,
                    };
                }
                if (emptyReference != null)
                {
                    listItem = new ExpandableListItem(emptyReference)
                    {
                        Border = ExpandableListItem.BorderStyle.None,
                        LevelIndent = indentLevel,
                        Text = emptyReference.Name,
                        IsSelected = false
                    };
                }
                return listItem;
            }
        }

        private sealed class GraphItemReferenceListItem : ExpandableListItem
        {
            /// <summary>
            /// Maps a variable's value type to its capsule color; every entry uses alpha 196.
            /// </summary>
            private static readonly Dictionary<System.Type, Color> variableTypesToColors;

            /// <summary>
            /// A 16x8 area placed 24 pixels left of the text and 4 pixels below its top.
            /// </summary>
            private Rectangle ImageBounds
            {
                get { return new Rectangle(TextBounds.X - 24, TextBounds.Y + 4, 16, 8); }
            }

            static GraphItemReferenceListItem()
            {
                variableTypesToColors = new Dictionary<System.Type, Color>();
                variableTypesToColors.Add(typeof(string), Color.FromArgb(196, 255, 0, 213));
                variableTypesToColors.Add(typeof(FixedString), Color.FromArgb(196, 233, 58, 133));
                variableTypesToColors.Add(typeof(int), Color.FromArgb(196, 62, 228, 207));
                variableTypesToColors.Add(typeof(float), Color.FromArgb(196, 193, 255, 101));
                variableTypesToColors.Add(typeof(bool), Color.FromArgb(196, 181, 0, 0));
                variableTypesToColors.Add(typeof(Vector3), Color.FromArgb(196, 245, 195, 25));
                variableTypesToColors.Add(typeof(Rotator3), Color.FromArgb(196, 161, 180, 255));
                variableTypesToColors.Add(typeof(DataModel.ShortNames.ShortName), Color.FromArgb(196, 0, 166, 240));
                variableTypesToColors.Add(typeof(DataModel.ShortNames.ShortNameReference), Color.FromArgb(196, 91, 124, 238));
            }

            public GraphItemReferenceListItem(object data)
                : base(data)
            {
            }

            public override void Paint(Graphics graphics)
            {
                base.Paint(graphics);
                PaintImage(graphics);
            }

            private void PaintImage(Graphics graphics)
            {
                // The cast relies on this item having been built from a GraphItemReference, as the
                // factory does.
                var graphItem = ((GraphItemReference)data).GraphItem;

                var getNode = graphItem as DataModel.CommonGraph.Nodes.Variables.GetNode;
                var setNode = graphItem as DataModel.EventGraph.Nodes.Variables.SetNode;

                // Only get and set variable nodes draw a capsule; any other graph item leaves the
                // image area blank.
                var variable = getNode != null ? getNode.Variable : (setNode != null ? setNode.Variable : null);

                if (variable != null)
                {
                    // The dictionary indexer throws KeyNotFoundException for a variable type
                    // missing from the map.
                    var color = variableTypesToColors[variable.VariableFactory.Type];
                    var SCALE_FACTOR = 0.20;
                    // The gradient ends at 20% of each start channel with alpha kept, e.g. (196,
                    // 0, 166, 240) fades to (196, 0, 33, 48).
                    var endColor = Color.FromArgb(color.A, (int)(color.R * SCALE_FACTOR), (int)(color.G * SCALE_FACTOR), (int)(color.B * SCALE_FACTOR));
                    // Both points share x 0, so the gradient runs vertically from the top to the
                    // bottom of the image area.
                    using (var brush = new LinearGradientBrush(new PointF(0, ImageBounds.Top), new PointF(0, ImageBounds.Bottom), color, endColor))
                    {
                        // These quality settings are changed on the shared Graphics and are not
                        // restored after drawing.
                        graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        graphics.CompositingQuality = CompositingQuality.HighQuality;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;

                        graphics.FillCapsule(brush, ImageBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Null when the list is not inside a FindResultsForm or that form has no active document.
        /// </summary>
        private BaseAnimationBlueprintDocument document
        {
            get { return owner?.ActiveDocument; }
        }

        /// <summary>
        /// Dereferences document with no null check, so callers must check document first, as
        /// PopulateItems does.
        /// </summary>
        private DataModel.AnimationBlueprint blueprint
        {
            get { return document.AnimationBlueprint; }
        }

        protected override int ScrollOffset
        { get; set; }

        /// <summary>
        /// Walks up the control parent chain to the nearest FindResultsForm; null if there is none.
        /// </summary>
        private FindResultsForm owner
        {
            get
            {
                var parent = this.Parent;
                while (parent != null && !(parent is FindResultsForm))
                {
                    parent = parent.Parent;
                }
                return parent as FindResultsForm;
            }
        }

        public FindResultsList()
            : base()
        {
            ManualInit();
        }

        private void ManualInit()
        {
            AllowDrop = false;
        }

        /// <summary>
        /// Layout is recomputed and a repaint requested so the rows move as soon as the offset
        /// changes.
        /// </summary>
        public void SetScrollOffset(int value)
        {
            ScrollOffset = value;
            UpdateLayout();
            Invalidate();
        }

        /// <summary>
        /// Old items are dropped first, so with no active document the list ends up empty.
        /// Double-click handlers are attached once all new items are in place.
        /// </summary>
        public void PopulateItems()
        {
            Items.Clear();
            if (document == null)
                return;
            new FindResultsListItemFactory(document).CreateItems(blueprint.FindReferencesResults).ForEach(item => Items.Add(item));
            RegisterGraphItemsClicked(Items);
        }

        /// <summary>
        /// Rows are 18 pixels tall with a 1 pixel gap, plus 5 extra pixels above each top-bordered
        /// graph row except the first. Example with top 0 and offset 0: graph A at 0, its item at
        /// 19, graph B at 43.
        /// </summary>
        public void UpdateLayout()
        {
            bool first = true;
            // Subtracting the offset shifts every row up as the list scrolls.
            int y = ClientRectangle.Top - ScrollOffset;
            Items.ForEach(item =>
            {
                if (item.Border == ExpandableListItem.BorderStyle.Top)
                {
                    if (!first)
                        y += 5;
                    else
                        first = false;
                }
                item.Bounds = new Rectangle(ClientRectangle.Left, y, ClientRectangle.Width, 18);
                y += 19;
            });
        }

        private void RegisterGraphItemsClicked(List<ExpandableListItem> graphItems)
        {
            graphItems.ForEach(item => item.ItemDoubleClicked += (sender, args) => { ProcessItem((ExpandableListItem)sender); });
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            // Hit-tests against the bounds set by UpdateLayout.
            var listItem = Items.FirstOrDefault(item => item.Bounds.Contains(new Point(e.X, e.Y)));
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // Selection is requested from the document; the item's IsSelected is not changed
                // here.
                if (listItem != null && listItem.data != null)
                    SelectItem(listItem);
            }
            base.OnMouseDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Only the first selected item counts; the index is -1 when none is selected.
            var selectedItem = Items.FirstOrDefault(item => item.IsSelected);
            int selectedItemIndex = Items.IndexOf(selectedItem);
            if (selectedItem == null)
            {
                // With nothing selected, Up or Down selects the first row and every other key is
                // ignored.
                if (e.KeyData == Keys.Up || e.KeyData == Keys.Down)
                    SelectItem(Items.FirstOrDefault());
                return;
            }

            if (e.KeyData == Keys.Up && selectedItemIndex > 0)
            {
                SelectItem(Items[selectedItemIndex - 1]);
            }
            if (e.KeyData == Keys.Down && selectedItemIndex < Items.Count - 1)
            {
                SelectItem(Items[selectedItemIndex + 1]);
            }

            // Left collapses and Right expands a category only when the arrow and the reference's
            // IsExpanded agree. The cast holds because only graph references get a left arrow.
            if (e.KeyData == Keys.Left && selectedItem.HasLeftArrow)
            {
                if (selectedItem.LeftArrow == ExpandableListItem.ArrowDirection.Down
                    && ((GraphReference)selectedItem.data).IsExpanded)
                    document.ChangeReferenceCategoryCollapsedState((GraphReference)selectedItem.data);
            }
            if (e.KeyData == Keys.Right && selectedItem.HasLeftArrow)
            {
                if (selectedItem.LeftArrow == ExpandableListItem.ArrowDirection.Right
                    && !((GraphReference)selectedItem.data).IsExpanded)
                    document.ChangeReferenceCategoryCollapsedState((GraphReference)selectedItem.data);
            }

            // Return navigates exactly as a double-click does.
            if (e.KeyData == Keys.Return)
            {
                ProcessItem(selectedItem);
            }
        }
        private void SelectItem(ExpandableListItem listItem)
        {
            // Null items and the already selected item are skipped, so reselecting never calls the
            // document.
            if (listItem == null || listItem.IsSelected)
                return;
            document.SelectReference((Reference)listItem.data);
        }

        private void ProcessItem(ExpandableListItem itemList)
        {
            var graphReference = itemList.data as GraphReference;
            var graphItemReference = itemList.data as GraphItemReference;

            // A root graph no longer among the document's root graphs is ignored.
            if (graphReference != null && graphReference.Graph.IsRoot && !document.RootGraphContainer.Children.Contains(graphReference.Graph))
                return;

            // For a graph reference the graph's owner item is checked, for an item reference the
            // item itself; it must still be in some graph under the root container, or nothing
            // happens.
            var graphItem = graphReference != null ? graphReference.Graph.Owner : graphItemReference != null ? graphItemReference.GraphItem : null;
            if (graphItem != null)
                if (!document.RootGraphContainer.Descendants.SelectMany(x => x.ThisAndDescendants).SelectMany(x => x.ItemsContainer.Items).Contains(graphItem))
                    return;

            // The target is the referenced graph itself or the graph that owns the referenced
            // item.
            var targetGraph = graphReference != null ? graphReference.Graph : graphItemReference != null ? graphItemReference.GraphItem.Owner : null;
            if (document.CurrentGraph != targetGraph)
                document.ChangeCurrentGraph(targetGraph);

            if (graphItemReference != null)
            {
                // Selects and centers only when the item is unselected or the document's X/Y
                // differ from the item's center, e.g. X 100 with width 40 gives 120.
                if (!graphItemReference.GraphItem.Selected || (!document.X.Equals(graphItemReference.GraphItem.X + graphItemReference.GraphItem.Width / 2))
                    || (!document.Y.Equals(graphItemReference.GraphItem.Y + graphItemReference.GraphItem.Height / 2)))
                {
                    document.SelectAndCenterGraphItem(graphItemReference.GraphItem);
                }
            }
        }
    }
}
