namespace EoCPlugin
{
    /// <summary>
    /// Run once a level is loaded: no piece or intersection is selected.
    /// </summary>
    public class WallConstructionInitOperation
    {
        public void Finish()
        {
            MWallManager manager = MWallManager.Instance;
            manager.ClearSelectedWallPieces();
            manager.ClearSelectedIntersections();
        }
    }
}
