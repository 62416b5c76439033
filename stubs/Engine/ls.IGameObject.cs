// Stand-in for the engine type ls::IGameObject: used by the editor through pointers; it holds only
// what the editor reads and writes: its name and the triangle mesh of its visual (positions as
// x, y, z floats and three vertex indices per triangle).
namespace ls
{
    public unsafe struct IGameObject
    {
        private int m_Id;
        public FixedString mName;
        public float* mVertices;
        public int mVertexCount;
        public int* mIndices;
        public int mIndexCount;
    }
}
