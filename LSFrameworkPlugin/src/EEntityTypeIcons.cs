namespace DortaLor
{
    /// <summary>
    /// Indices of the entity icons in the framework's image list.
    /// </summary>
    public enum EEntityTypeIcons
    {
        Spline = 12,
    }
}
