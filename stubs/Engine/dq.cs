// Stand-in for the engine's line point pair (dq): the two ends of a debug line.
public struct dq
{
    public Vector3f p0;
    public Vector3f p1;
}
