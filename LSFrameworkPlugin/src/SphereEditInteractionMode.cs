using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using Cursor = System.Windows.Forms.Cursor;

using BelraLor;
using BelraLor.Commands;
using BelraLor.Helpers;

using AlnoTix;

namespace DortaLor
{
    public partial class SphereEditInteractionMode : IShapeEditInteractionMode
    {
        private MSphereGizmo m_SphereGizmo;

        public SphereEditInteractionMode(MSphereGizmo shapeGizmo, IGizmo editGizmo, object senderToListenTo)
            : base(shapeGizmo, editGizmo, senderToListenTo)
        {
            // Kept as the typed sphere gizmo so its face and hover colors can be set directly.
            m_SphereGizmo = shapeGizmo;
        }

        public override bool Activate()
        {
            // Overriden activate method to force SnapToGrid Option and Step Size.

            // Force SnapToGrid options for interaction mode to Enabled.
            BaseInteractionMode.ControlScheme.SnapToStep = true;
            // Force Step Size to 0.1f for interaction mode.
            BaseInteractionMode.ControlScheme.StepSize = 0.1f;

            // The forced snap settings are written before base activation runs.
            return base.Activate();
        }

        public override void Init()
        {
            name = "SphereEdit";
        }

        public override void HandleUpdate()
        {
            if (BaseInteractionMode.Camera != null)
            {
                //Gizmos around brush are scaled
                double distanceBetweenCamAndEditGizmo = (BaseInteractionMode.Camera.Position - m_EditGizmo.Position).Length;
                // The edit gizmo is scaled by its distance from the camera, so it keeps about the
                // same size on screen. Example: GizmoScale 0.01 at a distance of 50 gives a scale
                // of 0.5.
                float newGizmoScale = (float)(ToolFramework.Instance.CurrentControlScheme.GizmoScale * distanceBetweenCamAndEditGizmo);
                m_EditGizmo.Scale = newGizmoScale;
            }

            // Only Show the edit gizmo in these cases
            if (m_SelectedEditAxis != EGizmoAxis.NONE)
            {
                // The edit gizmo is only ever shown here; it is never hidden on this path.
                m_EditGizmo.Show();
            }
        }

        public override void HandleActivateGizmos()
        {
            m_ShapeGizmo.Show();
            // Extents are half sizes: a selection size of 4 gives extents of 2.
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;

            m_EditGizmo.Show();
            // The edit gizmo is shown, moved to the shape and then hidden again, so it starts at
            // the right place but out of view until an axis is selected.
            m_EditGizmo.Position = m_ShapeGizmo.Position;
            m_EditGizmo.Hide();
        }

        public override void RefreshShape()
        {
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
            m_EditGizmo.Position = m_ShapeGizmo.Position;
        }

        public override int ShapeInteractionModeType
        {
            get { return (int)EShapeType.eShapeType_Sphere; }
        }

        public override ShapeEditOptions ShapeOptions
        {
            set
            {
                m_SphereGizmo.FaceColor = value.FaceGizmoColor;
                m_SphereGizmo.HoverColor = value.GizmoHoverColor;
                // Subscribes on every assignment and never unsubscribes, so setting the same
                // options twice makes the handler run twice.
                value.PropertyChanged += OnOptionsPropertyChanged;

                base.ShapeOptions = value;
            }
        }

        protected void DoScaleOnPlane(Vector3 startPosition, Vector3 normal, Vector3 inputOrigin, Vector3 inputDirection)
        {
            // A zero last position means no drag is in progress: the first call only records the
            // anchor on the plane.
            if (m_LastPosition.IsZero)
            {
                m_LastPosition = MathHelper.TranslateOnPlane(startPosition, normal, inputOrigin, inputDirection) + startPosition;
            }
            else
            {
                Vector3 result = MathHelper.TranslateOnPlane(m_LastPosition, normal, inputOrigin, inputDirection);

                int sign;

                float oldLength = (startPosition - m_LastPosition).Length;
                // Dragging away from the start makes the sphere grow and dragging toward it makes
                // it shrink; only the Z axis applies the change.
                float newLength = (startPosition - (m_LastPosition + result)).Length;

                //check if scaling should move positively or negative
                if (newLength > oldLength)
                    sign = 1;
                else
                    sign = -1;

                if (m_CurrentEditAxis == EGizmoAxis.Z)
                    DoScale(result.Length * sign);
            }
        }

        protected void DoScale(float scaleDiff)
        {
            float diffAbs;

            diffAbs = Math.Abs(scaleDiff);

            //sanity checks, because we dont want to move faces fully around the extents "complex" object box
            if (diffAbs < 0.05f)
                return;

            //if snapping is on, move the position to the nearest step point
            if (BaseInteractionMode.ControlScheme.SnapToStep)
            {
                if (diffAbs < ToolFramework.Instance.CurrentControlScheme.StepSize)
                    return;

                float step = ToolFramework.Instance.CurrentControlScheme.StepSize;
                // The change is truncated toward zero to a whole number of steps. Example: with
                // step 0.1, a change of 0.37 becomes 0.3 and -0.37 becomes -0.3.
                scaleDiff -= scaleDiff % step;
            }

            SelectionSet gizmoSelection = SelectionManager.Instance.CurrentSelection;
            float newScale = m_ShapeGizmo.Extents.X + scaleDiff;
            // The drag anchor is reset before the lock and minimum checks, so even a refused scale
            // starts a new drag.
            m_LastPosition = new Vector3();
            // Don't scale if gizmoSelection has no gizmos selected or the new scale is too low
            if (gizmoSelection.Locked || newScale < 0.5f)
                return;

            gizmoSelection.UpdateSize(new Vector3(newScale * 2), 0); // multiplied by 2 because I want the half size for the gizmo but the full size for the selectionset
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2; //again, full extents

            // Listeners are notified only after the resize has been applied.
            ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();
        }

        private void OnOptionsPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            ShapeEditOptions options = sender as ShapeEditOptions;

            if (options != null)
            {
                if (eventArgs.PropertyName == "FaceGizmoColor")
                {
                    m_SphereGizmo.FaceColor = options.FaceGizmoColor;
                }
                else if (eventArgs.PropertyName == "GizmoHoverColor")
                {
                    m_SphereGizmo.HoverColor = options.GizmoHoverColor;
                }
            }
        }
    }
}
