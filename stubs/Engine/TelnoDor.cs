using System.Runtime.InteropServices;

// Stand-in for the engine's dialog node extensions (namespace TelnoDor): jump nodes and dialog
// templates. It keeps what the editor stores in it and runs no game logic.
namespace TelnoDor
{
    public enum EJumpDestination
    {
        JUMP_NODE_START = 0,
        JUMP_NODE_END = 1,
    }

    public struct DialogNode
    {
        public LSDialogs.DialogNode m_Base;
    }

    public unsafe struct JumpNode
    {
        public DialogNode m_Base;
        public ls.FixedString m_JumpTarget;
        public EJumpDestination m_JumpTargetPoint;
    }

    public struct Template
    {
        private int m_Id;
    }
}
