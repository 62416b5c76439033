// Stand-in for the engine's polygon point record (8 bytes: x at 0, y at 4).
public struct PointRecord
{
    public float X;
    public float Y;
}
