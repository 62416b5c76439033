using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Run once a level is loaded: selects nothing and hides the wall construction gizmos until
    /// the wall panel asks for them.
    /// </summary>
    public class WallConstructionInitOperation
    {
        public void Finish()
        {
            MWallManager manager = MWallManager.Instance;
            manager.ClearSelectedWallPieces();
            manager.ClearSelectedIntersections();
            foreach (Entity entity in manager.Objects.Values)
            {
                MWallConstruction construction = entity as MWallConstruction;
                if (construction != null)
                    construction.DestroyGizmo();
            }
        }
    }
}
