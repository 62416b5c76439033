/*
 * Wraps a new comment node around a set of graph items and places it at a chosen position in the
 * ZIndex stacking order. Create measures the items' bounding box, sizes the comment to it with
 * margins and picks the stacking index; Do and Redo run the base creation and then renumber every
 * item's ZIndex around the comment.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GraphLibrary.Commands;
using Genome.DataModel.CommonGraph.Nodes;
using BelraLor;
using BelraLor.Graph;

namespace Genome.AnimEditor.Commands
{
    public sealed class CreateCommentCommand : CreateGraphItemCommand
    {
        /// <summary>
        /// Space in graph units left on each side between the items' bounds and the comment's edge.
        /// </summary>
        private const float xMargin = 40.0f;
        private const float yMargin = 40.0f;

        private readonly Graph graph;
        private readonly CommentNode commentNode;
        private readonly int zIndex;

        public static CreateCommentCommand Create(Graph graph, List<GraphItem> items)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // An empty list also raises ArgumentNullException.
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException("items");
            }

            // Example: items at (100, 50) sized 200x100 and (400, 300) sized 100x50 give minX 100,
            // minY 50, maxX 500, maxY 350, so the comment is at (60, 10) with size 480x380.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            foreach (var item in items)
            {
                minX = Math.Min(item.X, minX);
                minY = Math.Min(item.Y, minY);
                maxX = Math.Max(item.X + item.Width, maxX);
                maxY = Math.Max(item.Y + item.Height, maxY);
            }

            // Create comment node around the items
            var commentNode = new CommentNode
            {
                X = minX - xMargin,
                Y = minY - yMargin,
                Width = maxX - minX + 2 * xMargin,
                Height = maxY - minY + 2 * yMargin,
            };

            // Get zIndex
            var graphItems = graph.ItemsContainer.Items.SortBy(
                (item1, item2) => item1.ZIndex.CompareTo(item2.ZIndex)).ToList();
            // In ascending ZIndex order, takes the first item that is either one of the selected
            // items or not a comment node, and its index becomes the comment's target position;
            // First throws if no item matches.
            var zIndex = graphItems.IndexOf(graphItems.First(item => items.Contains(item) || !(item is CommentNode)));

            return new CreateCommentCommand(graph, commentNode, zIndex);
        }

        public CreateCommentCommand(Graph graph, CommentNode commentNode, int zIndex = 0)
            : base(graph, commentNode, "Create Comment")
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (commentNode == null)
            {
                throw new ArgumentNullException("commentNode");
            }

            this.graph = graph;
            this.zIndex = zIndex;
            this.commentNode = commentNode;
        }

        public override void Do()
        {
            // The reordering runs after the base call, on the graph as the base call leaves it.
            base.Do();
            ApplyZIndex();
        }

        public override void Redo()
        {
            base.Redo();
            ApplyZIndex();
        }

        /// <summary>
        /// Sorts all items by ZIndex, calls Move with the comment node's current index and the
        /// stored zIndex, then rewrites ZIndex as 0, 1, 2 and so on in list order so the values
        /// stay consecutive.
        /// </summary>
        private void ApplyZIndex()
        {
            var graphItems = this.graph.ItemsContainer.Items.SortBy(
                (item1, item2) => item1.ZIndex.CompareTo(item2.ZIndex)).ToList();
            graphItems.Move(graphItems.IndexOf(this.commentNode), this.zIndex);
            for (int i = 0; i < graphItems.Count; ++i)
            {
                graphItems[i].ZIndex = i;
            }
        }
    }
}
