// Stand-in for the game server's persuasion dialog node (esv::PersuasionNode): the stat checked and
// its difficulty, over the node block LSDialogs.DialogNode.Create allots.
namespace esv
{
    public struct PersuasionNode
    {
        // the base node with room for the texts and jump target the editor's node copies read
        public LSDialogs.GreetingNode m_Base;
        public int m_Stat;
        public int m_Difficulty;
    }
}
