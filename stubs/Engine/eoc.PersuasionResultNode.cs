// Stand-in for the game's persuasion result dialog node (eoc::PersuasionResultNode): whether it
// follows a won or a lost persuasion, over the node block LSDialogs.DialogNode.Create allots.
namespace eoc
{
    public struct PersuasionResultNode
    {
        // the base node with room for the texts and jump target the editor's node copies read
        public LSDialogs.GreetingNode m_Base;
        public byte m_Success;
    }
}
