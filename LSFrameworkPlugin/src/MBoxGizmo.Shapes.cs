/*
 * Creates and shows or hides the engine shapes of the box gizmo: six faces, twelve edges and eight
 * corners, each held in its own field as a native shape pointer. Show and Hide set the shared
 * hidden flag and then call UpdateBox, so the flag is already set when UpdateBox runs. The Update
 * methods pin each group of fields and pass their addresses to UpdateShape, which creates a
 * missing shape in the game render view and sets its visibility from the flag. Destroy only resets
 * the two flags.
 */
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The shapes of the box gizmo: the engine keeps one shape per face, edge and corner; they
    /// follow the box's position, rotation, scale and extents.
    /// </summary>
    public partial class MBoxGizmo
    {
        /// <summary>
        /// Starts true, so shapes created before the first Show are made invisible.
        /// </summary>
        private bool m_Hidden = true;

        public virtual bool Hidden
        {
            get { return m_Hidden; }
        }

        public virtual void Show()
        {
            m_Hidden = false;
            UpdateBox();
        }

        public virtual void Hide()
        {
            m_Hidden = true;
            UpdateBox();
        }

        /// <summary>
        /// The box has no axes to pick: its faces are dragged as a whole.
        /// </summary>
        public virtual EGizmoAxis PickAxis(Ray ray)
        {
            return EGizmoAxis.NOAXIS;
        }

        public virtual void HighlightAxis(EGizmoAxis axis, bool highlight)
        {
        }

        public virtual void Destroy()
        {
            m_Hidden = true;
            m_BoxGenerated = false;
        }

        /// <summary>
        /// Takes the address of a shape field so a newly created shape is stored back into that
        /// field; later calls reuse it and only change its visibility. Any call also marks the box
        /// as generated.
        /// </summary>
        private unsafe void UpdateShape(ls.Shape** shape)
        {
            if (*shape == null)
                *shape = ls.Globals.Shape_Create(m_GameRenderView);
            ls.Globals.Shape_SetVisible(*shape, !m_Hidden);
            m_BoxGenerated = true;
        }

        private unsafe void UpdateFaces()
        {
            // The fixed statement pins the six face fields so their addresses stay valid while
            // UpdateShape writes through them.
            fixed (ls.Shape** a = &m_XposFace, b = &m_XminFace, c = &m_YposFace, d = &m_YminFace, e = &m_ZposFace, f = &m_ZminFace)
            {
                UpdateShape(a); UpdateShape(b); UpdateShape(c); UpdateShape(d); UpdateShape(e); UpdateShape(f);
            }
        }

        private unsafe void UpdateXYPlaneEdges()
        {
            fixed (ls.Shape** a = &m_ZposLEdge, b = &m_ZposREdge, c = &m_ZposTEdge, d = &m_ZposBEdge)
            {
                UpdateShape(a); UpdateShape(b); UpdateShape(c); UpdateShape(d);
            }
        }

        private unsafe void UpdateYZPlaneEdges()
        {
            // Updates the four m_Zmin edge shapes.
            fixed (ls.Shape** a = &m_ZminLEdge, b = &m_ZminREdge, c = &m_ZminTEdge, d = &m_ZminBEdge)
            {
                UpdateShape(a); UpdateShape(b); UpdateShape(c); UpdateShape(d);
            }
        }

        private unsafe void UpdateXZPlaneEdges()
        {
            // The m_Xpos and m_Xmin top and bottom edges complete the twelve edges together with
            // the eight m_Zpos and m_Zmin edges.
            fixed (ls.Shape** a = &m_XposTEdge, b = &m_XposBEdge, c = &m_XminTEdge, d = &m_XminBEdge)
            {
                UpdateShape(a); UpdateShape(b); UpdateShape(c); UpdateShape(d);
            }
        }

        private unsafe void UpdateVertices()
        {
            // The eight corner shapes, four named m_Zpos and four named m_Zmin.
            fixed (ls.Shape** a = &m_ZposLTVertex, b = &m_ZposRTVertex, c = &m_ZposLBVertex, d = &m_ZposRBVertex,
                e = &m_ZminLTVertex, f = &m_ZminRTVertex, g = &m_ZminLBVertex, h = &m_ZminRBVertex)
            {
                UpdateShape(a); UpdateShape(b); UpdateShape(c); UpdateShape(d);
                UpdateShape(e); UpdateShape(f); UpdateShape(g); UpdateShape(h);
            }
        }

        private void UpdateFaceMaterialColor()
        {
        }

        private void UpdateEdgeMaterialColor()
        {
        }

        private void UpdateVertexMaterialColor()
        {
        }
    }
}
