namespace ProtoTool
{
    // The AI grid's layers and brush kinds, as the AI grid panel selects and reports them.

    public enum EGridType
    {
        eGridTypeNone,
        eGridTypeAIGrid,
        eGridTypeVisionGrid,
        eGridTypeMaterialGrid
    }

    public enum EGenerationLayer
    {
        eGenerationLayerNone,
        eGenerationLayerGenerated,
        eGenerationLayerMerged
    }

    public enum EMovementLayer
    {
        eMovementLayerNone,
        eMovementLayerMovement,
        eMovementLayerProjectile
    }

    public enum EMovementType
    {
        eMovementTypeNone,
        eMovementTypeAllow,
        eMovementTypeBlock
    }
}
