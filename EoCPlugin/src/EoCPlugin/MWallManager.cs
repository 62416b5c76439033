/*
 * Keeps the wall constructions and the user's selection inside them: one selected construction,
 * lists of selected pieces and intersections, and the piece picked last. Adding a piece or
 * intersection also makes its parent construction the selected one and calls Select on the item.
 * The deselect and clear methods call Deselect before dropping an item from its list, so each
 * item's state and the lists stay in step. CreateObject builds a construction from an engine
 * template. DeleteSelected has each construction delete its own selection and then deletes the
 * constructions left empty. The single instance is created on first use of Instance.
 */
using System.Collections.Generic;
using System.Linq;
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public partial class MWallManager : MGameObjectController
    {
        /// <summary>
        /// Asks each construction in Objects in turn and returns the first non-null match; returns
        /// null when no construction knows the GUID, or when there are no constructions.
        /// </summary>
        public virtual MWallBaseComponent Lookup(System.Guid guid)
        {
            foreach (MWallConstruction construction in Objects.Values)
            {
                MWallBaseComponent component = construction.Lookup(guid);
                if (component != null)
                    return component;
            }
            return null;
        }

        /// <summary>
        /// The cast throws for an entity that is not an MWallConstruction, while null passes
        /// through. Unlike the other overload, this one leaves the SelectionManager selection as it
        /// is.
        /// </summary>
        public virtual void SetSelectedConstruction(Entity construction)
        {
            m_SelectedWallConstruction = (MWallConstruction)construction;
        }

        public virtual void SetSelectedConstruction(MWallConstruction construction)
        {
            // The SelectionManager selection is cleared first and then set to this one
            // construction, so it becomes the only selected item there.
            List<ISelectable> selectables = new(1);
            selectables.Add(construction);
            SelectionManager.Instance.DeselectAll(this, true);
            SelectionManager.Instance.Select(this, selectables, true);
            m_SelectedWallConstruction = construction;
        }

        public virtual void AddSelectedIntersection(MWallIntersection intersection)
        {
            // A null or already selected intersection is ignored entirely, so its parent
            // construction is not selected again.
            if (intersection != null && !m_SelectedWallIntersections.Contains(intersection))
            {
                m_SelectedWallIntersections.Add(intersection);
                SetSelectedConstruction(intersection.GetParentConstruction());
                intersection.Select();
            }
        }

        public virtual void AddSelectedWallPiece(MWallPiece piece)
        {
            // The last piece and the selected construction are updated even when the piece is
            // already selected. The piece must not be null, because it is dereferenced here.
            m_LastSelectedWallPiece = piece;
            SetSelectedConstruction(piece.GetParentWall().GetParent());
            if (!m_SelectedWallPieces.Contains(piece))
            {
                m_SelectedWallPieces.Add(piece);
                piece.Select();
            }
        }

        public virtual void DeselectWall(MWall wall)
        {
            // Only the pieces of this wall that are in the selection are deselected. The last
            // selected piece and the selected construction stay as they are.
            foreach (MWallPiece piece in wall.GetPieces())
            {
                int index = m_SelectedWallPieces.IndexOf(piece);
                if (index >= 0)
                {
                    piece.Deselect();
                    m_SelectedWallPieces.RemoveAt(index);
                }
            }
        }

        public virtual void DeselectWallPiece(MWallPiece piece)
        {
            int index = m_SelectedWallPieces.IndexOf(piece);
            if (index >= 0)
            {
                piece.Deselect();
                m_SelectedWallPieces.RemoveAt(index);
            }
        }

        public virtual void DeselectIntersection(MWallIntersection intersection)
        {
            int index = m_SelectedWallIntersections.IndexOf(intersection);
            if (index >= 0)
            {
                intersection.Deselect();
                m_SelectedWallIntersections.RemoveAt(index);
            }
        }

        public virtual void DeleteSelected()
        {
            // Empty constructions are collected first and deleted in a second loop, so Delete does
            // not run while Objects is being enumerated.
            List<MWallConstruction> list = [];
            foreach (MWallConstruction c in Objects.Values)
            {
                c.DeleteSelected();
                if (c.IsEmpty())
                    list.Add(c);
            }
            foreach (MWallConstruction construction in list)
            {
                System.Guid guid = construction.GUID;
                Delete(guid);
            }
        }

        public virtual void ClearSelectedIntersections()
        {
            // Only the intersection list is reset; the selected construction and the pieces are
            // kept.
            foreach (MWallIntersection intersection in m_SelectedWallIntersections)
                intersection.Deselect();
            m_SelectedWallIntersections.Clear();
        }

        public virtual void ClearSelectedWallPieces()
        {
            foreach (MWallPiece piece in m_SelectedWallPieces)
                piece.Deselect();
            m_SelectedWallPieces.Clear();
        }

        public override void Clear()
        {
            // Gizmos are destroyed before the base class clears the objects, while the
            // constructions can still be reached. Entities that are not wall constructions are
            // skipped.
            foreach (Entity construction in Objects.Values)
            {
                if (construction is MWallConstruction wall)
                    wall.DestroyGizmo();
            }
            base.Clear();
        }

        public virtual MWallConstruction GetSelectedConstruction()
        {
            return m_SelectedWallConstruction;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change the manager's
        /// selection.
        /// </summary>
        public virtual List<MWallIntersection> GetSelectedIntersections()
        {
            return m_SelectedWallIntersections;
        }

        public virtual List<MWallPiece> GetSelectedWallPieces()
        {
            return m_SelectedWallPieces;
        }

        public virtual MWallPiece GetLastSelectedWallPiece()
        {
            return m_LastSelectedWallPiece;
        }

        public static MWallManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new MWallManager();
                }
                return s_Instance;
            }
        }

        public override string Name => "Wall";

        public override bool HasGlobals => true;

        public override bool HasLocals => true;

        /// <summary>
        /// Builds the string from a path structure that sits at byte offset 28 of the client's data
        /// root.
        /// </summary>
        public override unsafe string DataRoot => new(Module1.GetPathData((GameObjects.Path*)((nint)Module1.GetClientDataRoot(Module1.Client) + 28)));

        /// <summary>
        /// Private, so the only instance comes from Instance. It registers TemplateType with the
        /// base controller.
        /// </summary>
        private MWallManager()
        {
            m_SelectedWallIntersections = [];
            m_SelectedWallConstruction = null;
            m_SelectedWallPieces = [];
            DefaultXML = "WallConstructions-";
            AddTemplateType(TemplateType);
        }

        /// <summary>
        /// The engine's type of wall construction templates.
        /// </summary>
        public const string TemplateType = "wallconstruction";

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            // Starts with an empty GUID and the template's name.
            MWallConstruction construction = new MWallConstruction(owner, System.Guid.Empty);
            construction.Rename(new string(template->mName.mData));
            // Of its level, so its changes are undone as other objects' are.
            construction.LevelName = new string(template->mLevelName.mData);
            // The engine's template holds the construction's walls and the intersections joining
            // them.
            foreach (System.Guid[] pieces in ls.Globals.Template_GetWalls(template))
            {
                // Each inner array becomes one wall, and its piece GUIDs are added in the
                // template's order.
                MWall wall = construction.AddWall();
                foreach (System.Guid piece in pieces)
                    wall.AddPiece(piece);
            }
            foreach (System.Guid intersection in ls.Globals.Template_GetIntersections(template))
                construction.AddIntersection(intersection);
            // One of the level (not a root template) has its pieces and intersections picked
            // through its gizmo; Clear destroys the gizmos of the constructions still in the level.
            if (owner == this)
                construction.CreateGizmo(template);
            return construction;
        }

        private static MWallManager s_Instance;

        private List<MWallPiece> m_SelectedWallPieces;

        private MWallPiece m_LastSelectedWallPiece;
    }
}
