namespace AlnoTix
{
    /// <summary>
    /// Handle of a translate, rotate or select gizmo. The values match the first members of
    /// EGizmoAxis, so a value casts between the two enums unchanged.
    /// </summary>
    public enum GizmoAxis
    {
        NOAXIS = -2,
        IGNOREAXIS,
        XAXIS,
        YAXIS,
        ZAXIS,
        YZPLANE,
        XZPLANE,
        XYPLANE
    }
}
