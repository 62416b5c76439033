/*
 * Declares enumerations for camera damping, coordinate space, rotate and scale pivots, shape kinds
 * and gizmo handle identifiers. Most members take implicit values, so reordering or inserting
 * members changes the integers behind them.
 */
namespace AlnoTix
{
    public enum ECameraDamping
    {
        High,
        Medium,
        Low,
        Off
    }

    public enum ECoordinateSystem
    {
        Local,
        World
    }

    public enum ERotatePivot
    {
        ObjectCenter,
        SelectionCenter
    }

    public enum EScaleCenter
    {
        ObjectCenter,
        SelectionCenter
    }

    /// <summary>
    /// eShapeType_BaseCount is 5, one past None and the four solid shapes. The light probe shapes
    /// follow implicitly at 6 and 7, and Invalid is set to -1 on its own.
    /// </summary>
    public enum EShapeType : int
    {
        eShapeType_None = 0,
        eShapeType_Box = 1,
        eShapeType_Sphere = 2,
        eShapeType_Cone = 3,
        eShapeType_Cylinder = 4,
        eShapeType_BaseCount = 5,
        eShapeType_LightProbe_Sphere,
        eShapeType_LightProbe_Box,
        eShapeType_Invalid = -1,
    }

    public enum EGizmoAxis
    {
        /// <summary>
        /// NOAXIS is -2 and IGNOREAXIS -1, so XAXIS lands on 0. Each later member counts up by one,
        /// which puts NONE at 39 and FIRSTMOVEAXIS at 40.
        /// </summary>
        NOAXIS = -2,
        IGNOREAXIS,
        XAXIS,
        YAXIS,
        ZAXIS,
        YZPLANE,
        XZPLANE,
        XYPLANE,
        XposFACE,
        XminFACE,
        YposFACE,
        YminFACE,
        ZposFACE,
        ZminFACE,
        XposTEDGE,
        XposBEDGE,
        XminTEDGE,
        XminBEDGE,
        ZposLEDGE,
        ZposREDGE,
        ZposTEDGE,
        ZposBEDGE,
        ZminLEDGE,
        ZminREDGE,
        ZminTEDGE,
        ZminBEDGE,
        ZposLTVERTEX,
        ZposRTVERTEX,
        ZposLBVERTEX,
        ZposRBVERTEX,
        ZminLTVERTEX,
        ZminRTVERTEX,
        ZminLBVERTEX,
        ZminRBVERTEX,
        SPHEREAXIS,
        CONEAXIS,
        BASEAXIS,
        CYLINDERTOPAXIS,
        CYLINDERSIDEAXIS,
        CYLINDERBOTTOMAXIS,
        BOX,
        NONE,
        // Handles of the edit gizmo that move rather than resize; IShapeEditInteractionMode tests
        // the range FIRSTMOVEAXIS..LASTMOVEAXIS.
        FIRSTMOVEAXIS,
        /// <summary>
        /// X takes FIRSTMOVEAXIS's value of 40 rather than a new one, so X, Y, Z, PXY, PXZ and PYZ
        /// run from 40 to 45.
        /// </summary>
        X = FIRSTMOVEAXIS,
        Y,
        Z,
        PXY,
        PXZ,
        PYZ,
        /// <summary>
        /// LASTMOVEAXIS shares PYZ's value of 45, so the inclusive move range holds exactly six
        /// handles. GIZMO_AXIS_ALL continues at 46.
        /// </summary>
        LASTMOVEAXIS = PYZ,
        GIZMO_AXIS_ALL,
        GIZMO_AXIS_NXNY,
        GIZMO_AXIS_YZ,
        Sphere_DownEast,
        Sphere_DownNorthEast,
        Sphere_DownNorthEastTop,
        Sphere_DownNorthWest,
        Sphere_DownNorthWestTop,
        Sphere_DownSouthEast,
        Sphere_DownSouthEastTop,
        Sphere_DownSouthWest,
        Sphere_DownSouthWestTop,
        Sphere_DownTopEast,
        Sphere_DownTopNorth,
        Sphere_DownTopSouth,
        Sphere_DownTopWest,
        Sphere_DownWest,
        Sphere_TopEast,
        Sphere_TopNorth,
        Sphere_TopNorthEast,
        Sphere_TopNorthEastDown,
        Sphere_TopNorthWest,
        Sphere_TopNorthWestDown,
        Sphere_TopSouth,
        Sphere_TopSouthEast,
        Sphere_TopSouthEastDown,
        Sphere_TopSouthWest,
        Sphere_TopSouthWestDown,
        Sphere_TopWest
    }
}
