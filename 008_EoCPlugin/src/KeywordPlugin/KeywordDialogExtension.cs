namespace KeywordPlugin
{
    /// <summary>
    /// Moves a node of a keyword dialog one place up or down; the first node does not move up
    /// and the last does not move down.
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
    }
}
