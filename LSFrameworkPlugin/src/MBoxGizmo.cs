/*
 * Holds a box gizmo's transform, size, colours and per-axis edit flags, along with native shape
 * pointers for its 6 faces, 12 edges and 8 corner vertices. Setting Position, Rotation, Scale or
 * Extents calls UpdateBox, which always refreshes the faces but refreshes edges and vertices only
 * for axes marked modifiable. Setting Face, Edge or Vertex colour pushes the new colour to the
 * matching material. Dispose(true) releases the shapes through Destroy.
 */
using System;
using System.Windows;
using BelraLor;
using AlnoTix;
using System.Windows.Media;

namespace DortaLor
{
    public partial class MBoxGizmo : IGizmo, IDisposable
    {
        /// <summary>
        /// Each colour uses alpha 0x33 (51 of 255), so every part draws mostly transparent;
        /// HoverColor is stored but no material is updated from it here.
        /// </summary>
        private Color m_FaceColor, m_EdgeColor, m_HoverColor, m_VertexColor;

        unsafe private ls.StandardGameObject* m_GameObject;
        /// <summary>
        /// Supplied by the constructor; the gizmo does not create this view.
        /// </summary>
        unsafe private ls.GameRenderView* m_GameRenderView;
        private float m_Scale;
        private Matrix3 m_Rotation;
        private Vector3 m_Position;
        private Vector3 m_Extents;
        /// <summary>
        /// These flags decide which edge groups and vertices UpdateBox refreshes; changing them
        /// does not refresh anything until the next UpdateBox.
        /// </summary>
        private bool m_XAxisModifiable;
        private bool m_YAxisModifiable;
        private bool m_ZAxisModifiable;

        /// <summary>
        /// One face per side of the box; all stay null until the shapes are built.
        /// </summary>
        unsafe private ls.Shape* m_XposFace;
        unsafe private ls.Shape* m_XminFace;
        unsafe private ls.Shape* m_YposFace;
        unsafe private ls.Shape* m_YminFace;
        unsafe private ls.Shape* m_ZposFace;
        unsafe private ls.Shape* m_ZminFace;

        /// <summary>
        /// The four edges around the +Z face; the next four surround the -Z face.
        /// </summary>
        unsafe private ls.Shape* m_ZposLEdge;
        unsafe private ls.Shape* m_ZposREdge;
        unsafe private ls.Shape* m_ZposTEdge;
        unsafe private ls.Shape* m_ZposBEdge;

        unsafe private ls.Shape* m_ZminLEdge;
        unsafe private ls.Shape* m_ZminREdge;
        unsafe private ls.Shape* m_ZminTEdge;
        unsafe private ls.Shape* m_ZminBEdge;

        /// <summary>
        /// Four X-side edges, which bring the edge count to twelve with the eight Z-side ones.
        /// </summary>
        unsafe private ls.Shape* m_XposTEdge;
        unsafe private ls.Shape* m_XposBEdge;
        unsafe private ls.Shape* m_XminTEdge;
        unsafe private ls.Shape* m_XminBEdge;

        /// <summary>
        /// Eight corner vertices, four on each Z face; UpdateBox touches them only when all three
        /// axes are modifiable.
        /// </summary>
        unsafe private ls.Shape* m_ZposLTVertex;
        unsafe private ls.Shape* m_ZposRTVertex;
        unsafe private ls.Shape* m_ZposLBVertex;
        unsafe private ls.Shape* m_ZposRBVertex;

        unsafe private ls.Shape* m_ZminLTVertex;
        unsafe private ls.Shape* m_ZminRTVertex;
        unsafe private ls.Shape* m_ZminLBVertex;
        unsafe private ls.Shape* m_ZminRBVertex;

        private bool m_BoxGenerated;

        /// <summary>
        /// Only stores default state; no shapes are created, so every shape pointer starts null.
        /// </summary>
        unsafe public MBoxGizmo(ls.GameRenderView* renderView)
        {
            m_FaceColor = Color.FromArgb(0x33, 0x00, 0x00, 0xff);
            m_EdgeColor = Color.FromArgb(0x33, 0x00, 0xff, 0x00);
            m_HoverColor = Color.FromArgb(0x33, 0xff, 0xff, 0x00);
            m_VertexColor = Color.FromArgb(0x33, 0xff, 0x00, 0x00);
            m_GameObject = null;
            m_GameRenderView = renderView;
            m_Scale = 1.0f;
            m_XAxisModifiable = true;
            m_YAxisModifiable = true;
            m_ZAxisModifiable = true;
            m_BoxGenerated = false;

            // With zero extents the box has no size until Extents is set.
            m_Rotation = Matrix3.Identity;
            m_Position = Vector3.Zero;
            m_Extents = Vector3.Zero;

            m_XposFace = null;
            m_XminFace = null;
            m_YposFace = null;
            m_YminFace = null;
            m_ZposFace = null;
            m_ZminFace = null;

            m_ZposLEdge = null;
            m_ZposREdge = null;
            m_ZposTEdge = null;
            m_ZposBEdge = null;

            m_ZminLEdge = null;
            m_ZminREdge = null;
            m_ZminTEdge = null;
            m_ZminBEdge = null;

            m_XposTEdge = null;
            m_XposBEdge = null;
            m_XminTEdge = null;
            m_XminBEdge = null;

            m_ZposLTVertex = null;
            m_ZposRTVertex = null;
            m_ZposLBVertex = null;
            m_ZposRBVertex = null;

            m_ZminLTVertex = null;
            m_ZminRTVertex = null;
            m_ZminLBVertex = null;
            m_ZminRBVertex = null;
        }

        #region Box Info

        /// <summary>
        /// Each setter stores the value and then calls UpdateBox at once, so the shapes follow
        /// every change.
        /// </summary>
        public virtual Vector3 Position { get { return m_Position; } set { m_Position = value; UpdateBox(); } }
        public virtual Matrix3 Rotation { get { return m_Rotation; } set { m_Rotation = value; UpdateBox(); } }
        public virtual float Scale { get { return m_Scale; } set { m_Scale = value; UpdateBox(); } }

        public virtual Color FaceColor
        {
            get { return m_FaceColor; }

            set
            {
                m_FaceColor = value;
                UpdateFaceMaterialColor();
            }
        }

        public virtual Color EdgeColor
        {
            get { return m_EdgeColor; }

            set
            {
                m_EdgeColor = value;
                UpdateEdgeMaterialColor();
            }
        }

        public virtual Color VertexColor
        {
            get { return m_VertexColor; }

            set
            {
                m_VertexColor = value;
                UpdateVertexMaterialColor();
            }
        }

        /// <summary>
        /// Unlike the other colours, this setter does not touch any material.
        /// </summary>
        public virtual System.Windows.Media.Color HoverColor
        {
            get { return m_HoverColor; }

            set
            {
                m_HoverColor = value;
            }
        }

        public virtual Vector3 Extents { get { return m_Extents; } set { m_Extents = value; UpdateBox(); } }

        public virtual bool XAxisModifiable
        {
            get { return m_XAxisModifiable; }

            set
            {
                m_XAxisModifiable = value;
            }
        }

        public virtual bool YAxisModifiable
        {
            get { return m_YAxisModifiable; }

            set
            {
                m_YAxisModifiable = value;
            }
        }

        public virtual bool ZAxisModifiable
        {
            get { return m_ZAxisModifiable; }

            set
            {
                m_ZAxisModifiable = value;
            }
        }

        #endregion

        #region Box Modification
        /// <summary>
        /// Has no body, so calling it has no effect.
        /// </summary>
        public virtual void ShowAxis(EGizmoAxis currentAxis)
        {
        }

        public virtual void Rotate(Matrix3 rot)
        {
            // Composes the current rotation with rot, current first. It writes the field directly,
            // so no UpdateBox runs; the shapes pick up the change on the next UpdateBox.
            m_Rotation = Rotation * rot;
        }
        #endregion

        #region Box Rendering and Destruction

        unsafe void UpdateBox()
        {
            // Faces are refreshed whatever the axis flags are.
            UpdateFaces();
            // An edge group in a plane needs both of that plane's axes to be modifiable. For
            // example, with only Z locked, this XY call is the only edge refresh that runs.
            if (m_XAxisModifiable && m_YAxisModifiable)
            {
                UpdateXYPlaneEdges();
            }
            if (m_YAxisModifiable && m_ZAxisModifiable)
            {
                UpdateYZPlaneEdges();
            }
            if (m_XAxisModifiable && m_ZAxisModifiable)
            {
                UpdateXZPlaneEdges();
            }
            // Vertices need all three axes, so locking any one axis leaves the corners as they
            // were.
            if (m_XAxisModifiable && m_YAxisModifiable && m_ZAxisModifiable)
            {
                UpdateVertices();
            }
        }

        void UpdateMaterialColor()
        {
            UpdateFaceMaterialColor();
            UpdateEdgeMaterialColor();
            UpdateVertexMaterialColor();
        }

        /// <summary>
        /// Only the disposing path calls Destroy; with disposing false this method does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
