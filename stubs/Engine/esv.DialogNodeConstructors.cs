// Stand-in for the game server's dialog node constructors (namespace esv): the engine registers
// the game's own node kinds with its dialog manager through them. The editor only keeps pointers.
namespace esv
{
    public struct DualDialogNodeConstructor
    {
        private int m_Id;
    }

    public struct PopNodeConstructor
    {
        private int m_Id;
    }

    public struct PersuasionNodeConstructor
    {
        private int m_Id;
    }
}
