namespace KeywordPlugin
{
    /// <summary>
    /// Moves a node of a keyword dialog one place up or down; the first node does not move up
    /// and the last does not move down. Copies a node into a dialog in place of its namesake.
    /// </summary>
    public static unsafe class KeywordDialogExtension
    {
        public static void MoveNodeUp(eoc.KeywordDialog* dialog, eoc.KeywordNode* node)
        {
            int index = eoc.KeywordDialog.IndexOfNode(dialog, node);
            if (index > 0)
            {
                eoc.KeywordDialog.MoveNode(dialog, index, index - 1);
            }
        }

        public static void MoveNodeDown(eoc.KeywordDialog* dialog, eoc.KeywordNode* node)
        {
            int index = eoc.KeywordDialog.IndexOfNode(dialog, node);
            if (index >= 0 && index < eoc.KeywordDialog.GetNodeCount(dialog) - 1)
            {
                eoc.KeywordDialog.MoveNode(dialog, index, index + 1);
            }
        }

        /// <summary>
        /// Adds a copy of the node (of any dialog) in the place of the dialog's node of the same
        /// name, which it replaces, or at the end.
        /// </summary>
        public static void ReplaceNode(eoc.KeywordDialog* dialog, eoc.KeywordNode* node)
        {
            eoc.KeywordNode* old = eoc.KeywordDialog.FindNode(dialog, eoc.KeywordNode.GetName(node));
            int index = old != null ? eoc.KeywordDialog.IndexOfNode(dialog, old) : -1;
            eoc.KeywordDialog.RemoveNode(dialog, old);
            eoc.KeywordDialog.AddCopy(dialog, node);
            if (index >= 0)
            {
                eoc.KeywordDialog.MoveNode(dialog, eoc.KeywordDialog.GetNodeCount(dialog) - 1, index);
            }
        }
    }
}
