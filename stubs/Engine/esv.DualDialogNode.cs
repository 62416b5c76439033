// Stand-in for the game server's dual dialog node (esv::DualDialogNode): the dialog it starts beside
// this one and whether that is a party dialog, over the node block LSDialogs.DialogNode.Create allots.
namespace esv
{
    public unsafe struct DualDialogNode
    {
        // the base node with room for the texts and jump target the editor's node copies read
        public LSDialogs.GreetingNode m_Base;
        /// <summary>The dialog's name, null-terminated (kept in the node block so node copies and saved dialogs hold it).</summary>
        public fixed char m_DualDialog[NameLength];
        public const int NameLength = 80;
        public byte m_PartyDialog;

        public static string GetDualDialog(DualDialogNode* node)
        {
            return new string(node->m_DualDialog);
        }

        /// <summary>Keeps at most NameLength - 1 characters.</summary>
        public static void SetDualDialog(DualDialogNode* node, string name)
        {
            name = name ?? "";
            int length = System.Math.Min(name.Length, NameLength - 1);
            for (int i = 0; i < length; ++i)
                node->m_DualDialog[i] = name[i];
            node->m_DualDialog[length] = '\0';
        }
    }
}
