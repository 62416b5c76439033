/*
 * A lazily created singleton that marks itself dirty when the selection changes, a property of the
 * current selection changes, a gizmo is set or the coordinate system changes. The actual placing
 * is done only in Update, at most once per change. Update either hides the gizmo or puts it at the
 * selection's position with the selection's rotation or the identity. GetAxis turns a handle into
 * a direction using that same gizmo rotation, so the directions it returns match the gizmo as
 * drawn.
 */
using System;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Keeps the gizmo of the active transform mode on the current selection: shown while a
    /// pickable selection exists, moved and turned with it, and answering the world direction of a
    /// picked axis.
    /// </summary>
    public class GizmoController
    {
        /// <summary>
        /// The instance is created on first access; its constructor subscribes to SelectionManager
        /// and ToolFramework, so both must exist by then.
        /// </summary>
        private static GizmoController s_Instance;

        private IGizmo m_Gizmo;
        private bool m_NeedsUpdate;
        private EventHandler<PropertyChangedEventArgs> m_SelectionChangedHandler;

        public static GizmoController Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new GizmoController();
                return s_Instance;
            }
        }

        private GizmoController()
        {
            m_Gizmo = null;
            m_SelectionChangedHandler = new EventHandler<PropertyChangedEventArgs>(CurrentSelection_PropertyChanged);
            SelectionManager.Instance.ObjectsSelected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsSelected);
            SelectionManager.Instance.ObjectsDeselected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsDeselected);
            ToolFramework.Instance.CoordinateSystemChanged += new EventHandler(CoordinateSystemChanged);
        }

        public IGizmo CurrentGizmo
        {
            get { return m_Gizmo; }
            set
            {
                m_Gizmo = value;
                // Setting any gizmo, even null, forces the next Update to place it again.
                m_NeedsUpdate = true;
            }
        }

        private void SelectManager_ObjectsSelected(object sender, SelectionEventArgs e)
        {
            // The same delegate is removed before it is added, so a selection set that is selected
            // again does not get the handler twice.
            e.Selection.PropertyChanged -= m_SelectionChangedHandler;
            e.Selection.PropertyChanged += m_SelectionChangedHandler;
            m_NeedsUpdate = true;
        }

        private void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
        {
            m_NeedsUpdate = true;
        }

        private void CurrentSelection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the current selection counts; a set that has since been replaced may stay
            // subscribed, but its changes are ignored.
            if (sender == SelectionManager.Instance.CurrentSelection)
                m_NeedsUpdate = true;
        }

        private void CoordinateSystemChanged(object sender, EventArgs e)
        {
            m_NeedsUpdate = true;
        }

        /// <summary>
        /// Called every frame before the active mode updates.
        /// </summary>
        public void Update()
        {
            // Without a gizmo the method returns before clearing the flag.
            if (!m_NeedsUpdate || m_Gizmo == null)
                return;
            m_NeedsUpdate = false;

            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            // An empty or non-pickable selection hides the gizmo and leaves its position and
            // rotation as they were.
            if (selection.Count == 0 || !selection.Pickable)
            {
                m_Gizmo.Hide();
                return;
            }

            m_Gizmo.Show();
            m_Gizmo.Position = selection.Position;
            if (ToolFramework.Instance.CoordinateSystemProperty == CoordinateSystem.World)
                m_Gizmo.Rotation = selection.TransformProp.Rotate;
            else
                m_Gizmo.Rotation = Matrix3.Identity;
        }

        /// <summary>
        /// The cast assumes GizmoAxis and EGizmoAxis share the same numbering.
        /// </summary>
        public Vector3 GetAxis(GizmoAxis axis)
        {
            return GetAxis((EGizmoAxis)axis);
        }

        /// <summary>
        /// World direction of an axis handle, or the normal of a plane handle, turned with the
        /// gizmo.
        /// </summary>
        public Vector3 GetAxis(EGizmoAxis axis)
        {
            Vector3 currentAxis;
            switch (axis)
            {
                // A plane handle gives the axis that is not in the plane, which is the plane's
                // normal; for example, YZPLANE gives the X direction.
                case EGizmoAxis.XAXIS:
                case EGizmoAxis.YZPLANE:
                    currentAxis = new Vector3(1, 0, 0);
                    break;
                case EGizmoAxis.YAXIS:
                case EGizmoAxis.XZPLANE:
                    currentAxis = new Vector3(0, 1, 0);
                    break;
                case EGizmoAxis.ZAXIS:
                case EGizmoAxis.XYPLANE:
                    currentAxis = new Vector3(0, 0, 1);
                    break;
                // Any other value returns zero at once, without applying the rotation.
                default:
                    return Vector3.Zero;
            }
            if (m_Gizmo != null)
            {
                // A pure rotation keeps the length at 1; Normalize removes any scale or drift in
                // the matrix. With the identity rotation, YAXIS stays (0, 1, 0).
                currentAxis = m_Gizmo.Rotation.Mul(currentAxis);
                currentAxis.Normalize();
            }
            return currentAxis;
        }
    }
}
