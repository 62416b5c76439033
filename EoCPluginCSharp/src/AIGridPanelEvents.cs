/*
 * Defines the delegate types through which the AI grid panel reports toggles, generation requests,
 * brush and surface choices, shown layers, grid type and slider values.
 */
using ProtoTool;
using LSStaticFlags;

namespace EoCPluginCSharp
{
    public delegate void ToggleEventHandler(bool isChecked);
    public delegate void GenerateRequestedHandler(bool aiGrid, bool visionGrid, bool materialGrid, bool navigationPortals);
    public delegate void UpdateMovementBrushHandler(EMovementLayer layer, EMovementType type);
    public delegate void SurfaceLayerChangedHandler(ESurfaceLayer layer);
    public delegate void SurfaceBaseChangedHandler(ESurfaceLayer layer, ESurfaceBase surfaceBase);
    public delegate void SurfaceAdjectiveChangedHandler(ESurfaceLayer layer, ESurfaceBase surfaceBase, ESurfaceAdjective adjective);
    public delegate void SurfaceModifierChangedHandler(ESurfaceLayer layer, ESurfaceBase surfaceBase, ESurfaceModifier modifier);
    public delegate void UpdateSurfaceBrushHandler(ESurfaceLayer layer, ESurfaceBase surfaceBase, ESurfaceAdjective adjective, ESurfaceModifier modifier);
    /// <summary>
    /// Matches AIGridPanelMetadata.OnShowLayerChanged.
    /// </summary>
    public delegate void ShowLayerEventHandler(EGenerationLayer genLayer, EMovementLayer movLayer, bool showPainted, bool showSurfaces, bool showDynamics);
    public delegate void GridTypeEventHandler(EGridType gridType);
    /// <summary>
    /// Matches both OnGridOpacityChanged and OnGridViewDistanceChanged.
    /// </summary>
    public delegate void SliderValueChangedHandler(double value);
}
