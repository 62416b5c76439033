/*
 * Shows the keyword nodes as top-level items and their texts as children, each tree item holding
 * its native node or its text form. Dragging reorders items only among siblings. After a move the
 * owner hears NodeMoved and then NodeStopDrag. Right-clicking a top-level item and pressing Delete
 * are also passed on. Read-only mode blocks dragging and Delete only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KeywordPlugin
{
    /// <summary>
    /// Tree of the dialog's keyword nodes (parents) and their texts (children). Nodes are reordered
    /// by dragging within their own level; the owner is told through the callbacks.
    /// </summary>
    public unsafe class KeywordNodeView : TreeView
    {
        public class KeywordTreeNodeParent : TreeNode
        {
            /// <summary>
            /// The pointer is held but not owned; its lifetime is managed by whoever created the
            /// node.
            /// </summary>
            private readonly eoc.KeywordNode* m_Node;

            public KeywordTreeNodeParent(string text, eoc.KeywordNode* node) : base(text)
            {
                m_Node = node;
            }

            public eoc.KeywordNode* GetKeywordNode() => m_Node;
        }

        public class KeywordTreeNodeChild : TreeNode
        {
            private readonly KeywordTextForm m_Form;

            public KeywordTreeNodeChild(string text, KeywordTextForm form) : base(text)
            {
                m_Form = form;
            }

            public KeywordTextForm GetTextForm() => m_Form;
        }

        /// <summary>
        /// Receives the moved item, its index before the move and its index after it, within the
        /// same sibling collection.
        /// </summary>
        public Action<TreeNode, int, int> NodeMoved;
        public Action<TreeNode> RootNodeRightClick;
        public Action<TreeNode> NodeStopDrag;
        public Action NodeDelete;
        private bool m_ReadOnly;

        public KeywordNodeView()
        {
            AllowDrop = true;
            // Keeps the selected item highlighted while focus is elsewhere, for example in a text
            // form.
            HideSelection = false;
        }

        public void EnableReadOnly() => m_ReadOnly = true;

        public void DisableReadOnly() => m_ReadOnly = false;

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (!m_ReadOnly && e.Item is TreeNode node)
            {
                // The drag data is the tree item itself, which OnDragOver then checks against the
                // two item types.
                DoDragDrop(node, DragDropEffects.Move);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = e.Data.GetDataPresent(typeof(KeywordTreeNodeParent)) || e.Data.GetDataPresent(typeof(KeywordTreeNodeChild)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            TreeNode node = (TreeNode)(e.Data.GetData(typeof(KeywordTreeNodeParent)) ?? e.Data.GetData(typeof(KeywordTreeNodeChild)));
            // The drop point comes in screen coordinates and must be converted before the item
            // under it can be found.
            TreeNode target = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            // Only moves within the same level (same parent) are allowed.
            if (node == null || target == null || target == node || target.Parent != node.Parent)
            {
                return;
            }
            // The item takes the target's index. With items A, B, C, dropping A on C removes A and
            // inserts it at 2, giving B, C, A; dropping C on A gives C, A, B.
            int oldIndex = node.Index;
            int newIndex = target.Index;
            // Top-level items live in the view's own Nodes collection.
            TreeNodeCollection nodes = node.Parent == null ? Nodes : node.Parent.Nodes;
            nodes.RemoveAt(oldIndex);
            nodes.Insert(newIndex, node);
            SelectedNode = node;
            NodeMoved?.Invoke(node, oldIndex, newIndex);
            NodeStopDrag?.Invoke(node);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            // Only top-level items react. The item is selected before the callback, so the handler
            // can read SelectedNode.
            if (e.Button == MouseButtons.Right && e.Node.Parent == null)
            {
                SelectedNode = e.Node;
                RootNodeRightClick?.Invoke(e.Node);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (!m_ReadOnly && e.KeyCode == Keys.Delete && SelectedNode != null)
            {
                // The callback gets no argument; the handler works on SelectedNode.
                NodeDelete?.Invoke();
            }
        }
    }
}
