// Stand-in for the engine's small vector struct Vector4i.
public struct Vector4i
{
    public int x;
    public int y;
    public int z;
    public int w;
}
