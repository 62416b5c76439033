// Stand-in for the engine's 4x4 float matrix (row-major, m[row * 4 + column]).
public unsafe struct Matrix4x4f
{
    public fixed float m[16];
}
