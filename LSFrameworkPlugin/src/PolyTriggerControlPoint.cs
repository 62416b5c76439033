using BelraLor;
using System;

using ls;
using AlnoTix;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// Class that wraps the ls::Shape structure.
    /// </summary>
    public class MShape
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shape">ls::Shape.</param>
        public unsafe MShape(Shape* shape)
        {
            m_Shape = shape;
        }
        /// <summary>
        /// Shape property.
        /// </summary>
        unsafe public Shape* Shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }
        unsafe private Shape* m_Shape;
    }

    /// <summary>
    /// A Poly Trigger Control Point object.
    /// </summary>
    public class PolyTriggerControlPoint : IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shape">ls::Shape structure.</param>
        public PolyTriggerControlPoint(MShape shape)
        {
            m_Shape = shape;
            // New points start unselected with no color.
            m_Selected = false;
            m_Color = null;
        }

        /// <summary>
        /// The shape structure.
        /// </summary>
        public MShape Shape
        {
            get { return m_Shape; }
        }

        /// <summary>
        /// Whether the control point is slected.
        /// </summary>
        public bool Selected
        {
            get { return m_Selected; }
        }

        /// <summary>
        /// The color of the control point while it is being drawn.
        /// </summary>
        public Vector3 Color
        {
            get { return m_Color; }
            set
            {
                // The old color is disposed if it supports IDisposable before being replaced;
                // callers must not keep using a color they set earlier.
                Vector3 col = m_Color;
                if (col != null)
                {
                    IDisposable disp = col as IDisposable;
                    if (disp != null)
                        disp.Dispose();
                }
                m_Color = value;
            }
        }

        /// <summary>
        /// Marks the point as selected; selected points are drawn highlighted and move together.
        /// </summary>
        public void Select()
        {
            m_Selected = true;
            Color = new Vector3(1.0f, 1.0f, 0.0f);
        }

        public void UnSelect()
        {
            m_Selected = false;
            Color = new Vector3(1.0f, 1.0f, 1.0f);
        }

        protected virtual void Dispose(bool b)
        {
            if (b)
            {
                IDisposable color = m_Color as IDisposable;
                if (color != null)
                    color.Dispose();
                // MShape does not implement IDisposable in this file, so this check finds nothing
                // and the native shape is freed only by RemoveControlPoints.
                IDisposable shape = m_Shape as IDisposable;
                if (shape != null)
                    shape.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Radius of the control points when drawn.
        /// </summary>
        public static float RADIUS;
        /// <summary>
        /// Distance within which the control point
        /// is picked when using the mouse cursor.
        /// </summary>
        public static float PICK_TRESHOLD;
        /// <summary>
        /// Level of detail when being drawn. Total
        /// number of faces used for the control
        /// point sphere.
        /// </summary>
        public static int DETAIL;

        /// <summary>
        /// Shape object.
        /// Used for picking and rendering the control point.
        /// </summary>
        private MShape m_Shape;
        /// <summary>
        /// Whether the control point is selected.
        /// </summary>
        private bool m_Selected;
        /// <summary>
        /// The color of the control point.
        /// </summary>
        private Vector3 m_Color;

        static PolyTriggerControlPoint()
        {
            DETAIL = 6;
            RADIUS = 0.1f;
            // Squared pick distance of five radii: 0.1 × 5 = 0.5, squared 0.25, so it is meant to
            // be compared against squared distances.
            PICK_TRESHOLD = (float)(RADIUS * 5.0 * (RADIUS * 5.0));
        }
    }
}
