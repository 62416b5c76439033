using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

using ls;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Poly Trigger Interaction Mode.
    /// </summary>
    public partial class PolyTriggerInteractionMode : BaseTriggerInteractionMode, IDisposable
    {
        /// <summary>
        /// Name of the interaction mode.
        /// </summary>
        protected string m_Name;
        /// <summary>
        /// Tooltip of the interaction mode.
        /// </summary>
        protected string m_Tooltip;

        /// <summary>
        /// Current control points.
        /// </summary>
        protected List<PolyTriggerControlPoint> m_ControlPoints;

        /// <summary>
        /// Name property.
        /// </summary>
        public override string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// ToolTip property.
        /// </summary>
        public override string ToolTip
        {
            get { return m_Tooltip; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="senderToListenTo">Object to listen to.</param>
        public PolyTriggerInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            // The list holds control points built from the native trigger; RemoveControlPoints
            // frees their shapes before clearing it.
            m_ControlPoints = new List<PolyTriggerControlPoint>();
        }

        /// <summary>
        /// Activates this interaction mode.
        /// </summary>
        /// <returns>True, if successful.</returns>
        public override bool Activate()
        {
            base.Activate();
            // Old points are freed first so a reactivation never duplicates points.
            RemoveControlPoints();
            UpdateControlPointsFromTrigger();
            return true;
        }

        /// <summary>
        /// Deactivates this interaction mode.
        /// </summary>
        /// <returns>True, if successful.</returns>
        public override bool Deactivate()
        {
            base.Deactivate();
            // Points exist only while a mode is active; leaving frees their native shapes.
            RemoveControlPoints();
            return true;
        }

        /// <summary>
        /// Sets the current trigger, both the native one
        /// and its wrapper.
        /// </summary>
        /// <param name="trigger">Trigger template.</param>
        /// <param name="nativeTrigger">Native trigger.</param>
        public override unsafe void SetTrigger(MGameObjectTemplate trigger, Trigger* nativeTrigger)
        {
            base.SetTrigger(trigger, nativeTrigger);
            RemoveControlPoints();
            // Points are only rebuilt for an active mode with a native trigger; otherwise the list
            // stays empty until Activate.
            if (nativeTrigger != null && IsActive)
                UpdateControlPointsFromTrigger();
        }

        /// <summary>
        /// Removes the control point under the
        /// mouse cursor, if there is one, from the
        /// control points list and native trigger.
        /// </summary>
        /// <param name="x">Mouse X position.</param>
        /// <param name="y">Mouse Y position.</param>
        protected void RemoveControlPoint(int x, int y)
        {
            // With no points there is nothing to pick, so the lookup is skipped.
            if (m_ControlPoints.Count > 0)
            {
                int index = GetControlPointAt(x, y);
                RemoveControlPoint(index);
            }
        }

        /// <summary>
        /// Removes all of the control points from the
        /// control points list and from the current
        /// native trigger.
        /// </summary>
        protected unsafe void RemoveControlPoints()
        {
            foreach (PolyTriggerControlPoint point in m_ControlPoints)
            {
                MShape shape = point.Shape;
                // The native shape is returned to the shared shape list before the wrapper is
                // disposed; the wrapper alone does not free it.
                ls_ShapeFree(TemplateListManager.Instance.ShapeList, shape.Shape);
                point.Dispose();
            }
            // Cleared after the loop because the list cannot change while it is enumerated.
            m_ControlPoints.Clear();
        }

        public virtual void Destroy()
        {
            RemoveControlPoints();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only native shapes are freed here, and only on an explicit Dispose.
                RemoveControlPoints();
            }
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
