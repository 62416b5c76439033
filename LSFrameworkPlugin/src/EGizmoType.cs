namespace DortaLor
{
    /// <summary>
    /// The kinds of gizmos the gizmo manager keeps. The game plugin's toolbar names some of them
    /// by their engine names (c...), and its trigger code the trigger kind by its own names;
    /// these stand for the same kinds.
    /// </summary>
    public enum EGizmoType
    {
        eGizmoType_Light,
        eGizmoType_Decal,
        eGizmoType_WallConstruction,
        eGizmoType_Trigger,
        eGizmoType_Particle,
        eGizmoType_LightProbe,
        eGizmoType_Spline,
        GizmoType_Dummy,
        VisualVFXGizmo,
        Trigger,
        DirectionVector,
        CameraRotateGizmo,
        Grass,
        ItemUses,

        cLIGHT = eGizmoType_Light,
        cDECAL = eGizmoType_Decal,
        cWALL = eGizmoType_WallConstruction,
        cTRIGGER = eGizmoType_Trigger,
        TriggerGizmo = eGizmoType_Trigger,
        TriggerGizmos = eGizmoType_Trigger,
        cPARTICLE_EFFECT = eGizmoType_Particle,
        cLIGHT_PROBE = eGizmoType_LightProbe,
        cCATMULL_ROM = eGizmoType_Spline,
        cLEVEL_TEMPLATE_DUMMY = GizmoType_Dummy,
        cITEM_USES = ItemUses,
    }
}
