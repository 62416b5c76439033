// Stand-in for the engine's small vector struct Vector3f.
public struct Vector3f
{
    public float x;
    public float y;
    public float z;
}
