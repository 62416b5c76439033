// Stand-in for the game server's pop dialog node (esv::PopNode): a dialog node that pops the given
// number of levels when reached. It lies over the node block LSDialogs.DialogNode.Create allots.
namespace esv
{
    public struct PopNode
    {
        // the base node with room for the texts and jump target the editor's node copies read
        public LSDialogs.GreetingNode m_Base;
        public int m_PopCount;
    }
}
