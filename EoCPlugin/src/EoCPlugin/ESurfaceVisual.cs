namespace EoCPlugin
{
    /// <summary>
    /// The kind of visual a surface spawns (MSurfaceVisual.m_VisualType).
    /// </summary>
    public enum ESurfaceVisual
    {
    }
}
