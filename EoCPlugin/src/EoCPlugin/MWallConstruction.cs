using System;
using System.Collections.Generic;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// A wall construction placed in a level: its walls and the intersections that join them.
    /// Deleting selected parts removes the selected pieces and intersections; a construction with
    /// nothing left is empty and is deleted by the wall manager. Its name, walls and intersections
    /// are kept in the engine's template.
    /// </summary>
    public class MWallConstruction : Entity
    {
        private readonly List<MWall> m_Walls = new List<MWall>();
        private readonly List<MWallIntersection> m_Intersections = new List<MWallIntersection>();
        private unsafe ls.WallConstructionGizmo* m_Gizmo;

        public MWallConstruction(EntityController controller, Guid guid)
            : base(controller, guid)
        {
        }

        public override string TypeId
        {
            get { return "wallconstruction"; }
        }

        public List<MWall> GetWalls()
        {
            return m_Walls;
        }

        public List<MWallIntersection> GetIntersections()
        {
            return m_Intersections;
        }

        public MWall AddWall()
        {
            MWall wall = new MWall(this);
            m_Walls.Add(wall);
            return wall;
        }

        public MWallIntersection AddIntersection(Guid guid)
        {
            MWallIntersection intersection = new MWallIntersection(this, guid);
            m_Intersections.Add(intersection);
            return intersection;
        }

        public MWallBaseComponent Lookup(Guid guid)
        {
            foreach (MWallIntersection intersection in m_Intersections)
            {
                if (intersection.GUID == guid)
                    return intersection;
            }
            foreach (MWall wall in m_Walls)
            {
                foreach (MWallPiece piece in wall.GetPieces())
                {
                    if (piece.GUID == guid)
                        return piece;
                }
            }
            return null;
        }

        /// <summary>
        /// The engine's template, which the save writes, keeps the walls and intersections left.
        /// </summary>
        public unsafe void DeleteSelected()
        {
            int removed = m_Intersections.RemoveAll(i => i.IsSelected);
            foreach (MWall wall in m_Walls)
                removed += wall.GetPieces().RemoveAll(p => p.IsSelected);
            m_Walls.RemoveAll(w => w.GetPieces().Count == 0);
            if (removed == 0)
                return;
            ls.Globals.Template_SetWalls(ls.Globals.Template_Find(GUID), m_Walls.ConvertAll(w => w.GetPieces().ConvertAll(p => p.GUID).ToArray()), m_Intersections.ConvertAll(i => i.GUID).ToArray());
            Controller.AddModifiedFile(FileName);
        }

        /// <summary>
        /// The bank of the engine's template.
        /// </summary>
        public override unsafe string FileName
        {
            get
            {
                ls.GameObjectTemplate* template = ls.Globals.Template_Find(GUID);
                return template != null && template->mFileName.mData != null ? new string(template->mFileName.mData) : string.Empty;
            }
        }

        /// <summary>
        /// The name is the engine template's (none yet while the construction is made from it).
        /// </summary>
        protected override unsafe bool DoRename(string newName)
        {
            ls.GameObjectTemplate* template = ls.Globals.Template_Find(GUID);
            if (template != null)
                template->mName.Set(newName);
            return true;
        }

        public bool IsEmpty()
        {
            return m_Walls.Count == 0 && m_Intersections.Count == 0;
        }

        /// <summary>
        /// The engine's gizmo shows the pieces and intersections of the construction's template.
        /// </summary>
        public unsafe void CreateGizmo(ls.GameObjectTemplate* template)
        {
            if (m_Gizmo == null)
                m_Gizmo = ls.Globals.WallConstructionGizmo_Create(template);
        }

        /// <summary>
        /// The id of the piece or intersection that the gizmo shows first along the ray, with how
        /// far along it; empty when it shows none there.
        /// </summary>
        public unsafe Guid PickGizmo(Ray ray, out float distance)
        {
            distance = 0.0f;
            if (m_Gizmo == null)
                return Guid.Empty;
            return ls.Globals.WallConstructionGizmo_Pick(m_Gizmo, new ls.Vector3 { x = Position.X, y = Position.Y, z = Position.Z },
                new ls.Vector3 { x = ray.Position.X, y = ray.Position.Y, z = ray.Position.Z }, new ls.Vector3 { x = ray.Direction.X, y = ray.Direction.Y, z = ray.Direction.Z }, ray.Length, out distance);
        }

        public unsafe void DestroyGizmo()
        {
            if (m_Gizmo != null)
            {
                ls.Globals.WallConstructionGizmo_Destroy(m_Gizmo);
                m_Gizmo = null;
            }
        }
    }
}
