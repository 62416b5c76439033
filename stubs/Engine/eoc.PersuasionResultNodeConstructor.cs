// Stand-in for the game's persuasion result node constructor (eoc): the editor only keeps a pointer.
namespace eoc
{
    public struct PersuasionResultNodeConstructor
    {
        private int m_Id;
    }
}
