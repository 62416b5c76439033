namespace AlnoTix
{
    /// <summary>
    /// Space the transform gizmos work in: World keeps the gizmo on the selection's own rotation,
    /// Local uses the identity, as the interaction modes read it.
    /// </summary>
    public enum CoordinateSystem
    {
        World,
        Local
    }
}
