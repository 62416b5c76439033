using System;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public unsafe sealed partial class MSplinePoint
    {
        /// <summary>
        /// A point of the spline that the parent gizmo draws: it registers with the spline point
        /// controller and gets a gizmo of its own.
        /// </summary>
        public MSplinePoint(MSplineGizmo parentGizmo, ulong index, Guid parentGuid)
            : base(MSplinePointController.Instance)
        {
            m_ParentGizmo = parentGizmo;
            m_Index = index;
            m_ParentGuid = parentGuid;
            m_SplineTemplate = parentGizmo.GetSplineTemplate();
            m_Gizmo = new MSplinePointGizmo(this);
            MGizmoManager.Instance.AddGizmo(m_Gizmo);
            MSplinePointController.Instance.Add(this);
            Position = Location;
        }

        /// <summary>
        /// Where the point's node lies, or the origin while no node is bound.
        /// </summary>
        public Vector3 Location
        {
            get
            {
                ls.SplineNodeProperties* node = GetNode();
                if (node == null)
                    return Vector3.Zero;
                return new Vector3(node->Position.x, node->Position.y, node->Position.z);
            }
        }

        private ls.SplineNodeProperties* GetNode()
        {
            if (m_SplineTemplate == null || m_SplineTemplate->Nodes.Items == null || m_Index >= m_SplineTemplate->Nodes.Size)
                return null;
            return m_SplineTemplate->Nodes.Items[m_Index];
        }

        /// <summary>
        /// Removes the point from its spline. The parent gizmo renumbers the points after it.
        /// With removeNode the spline's node goes too; without it only the point's data and
        /// visuals go.
        /// </summary>
        public bool DoDestroy(bool removeNode)
        {
            RemoveBoundLine();
            MSpline spline = m_ParentGizmo != null ? m_ParentGizmo.Parent : null;
            if (removeNode && spline != null)
                spline.RemoveSplinePoint((int)m_Index);
            else if (m_ParentGizmo != null)
                m_ParentGizmo.RemovePoint(m_Index);
            else
                RemoveData();
            return true;
        }
    }
}
