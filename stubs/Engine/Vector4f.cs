// Stand-in for the engine's small vector struct Vector4f.
public struct Vector4f
{
    public float x;
    public float y;
    public float z;
    public float w;
}
