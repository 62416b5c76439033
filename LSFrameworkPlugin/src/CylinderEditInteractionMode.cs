using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlnoTix;
using BelraLor;
using BelraLor.Helpers;
using System.Diagnostics.CodeAnalysis;

using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace DortaLor
{
    /// <summary>
    /// Edit mode for a cylinder shape: one gizmo outlines the cylinder and the edit gizmo drives
    /// height and radius changes, snapped to the step size.
    /// </summary>
    public partial class CylinderEditInteractionMode : IShapeEditInteractionMode
    {
        #region Private Members
        /// <summary>
        /// Cylinder gizmo used for editing the wireframe cylinder
        /// </summary>
		private MCylinderGizmo m_CylinderGizmo;
        #endregion

        #region Constructor
        public CylinderEditInteractionMode(MCylinderGizmo shapeGizmo, IGizmo editGizmo, object senderToListenTo)
            : base(shapeGizmo, editGizmo, senderToListenTo)
		{
			m_CylinderGizmo = shapeGizmo;
		}
        #endregion

        #region Public Methods
        // Called when interaction mode is activated
        public override bool Activate()
        {
            // default to a sesible level for step change
            BaseInteractionMode.ControlScheme.SnapToStep = true;
            // Snapping is forced on with a 0.1 step every time the mode is activated, so any
            // earlier step setting is overwritten.
            BaseInteractionMode.ControlScheme.StepSize = 0.1f;
            return (base.Activate());
        }

        // Called once during initialisation
        public override void Init()
        {
            name = "CylinderEdit";
        }
        #endregion
        #region Virtual Methods
        // Called during update - we handle renormalising the gizmo size, given its Z-depth
        public override void HandleUpdate()
        {
            if (OverrideCamera != null)
            {
                float gizmoScale;
                // The edit gizmo is scaled by its distance from the camera so it keeps roughly the
                // same size on screen; for example GizmoScale 0.05 at depth 20 gives scale 1.
                double depth = (OverrideCamera.Position - m_EditGizmo.Position).Length;
                gizmoScale = (float)(ToolFramework.Instance.CurrentControlScheme.GizmoScale * depth);
                m_EditGizmo.Scale = (gizmoScale);
            }
        }

        // Called during Activate() to show shape and edit gizmos if required
        public override void HandleActivateGizmos()
        {
            m_ShapeGizmo.Show();
            // Size is the full size, so halving it gives extents measured from the centre; a 4x2x4
            // selection gives extents 2x1x2.
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
            m_ShapeGizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;

            // hide the gizmo until the cylinder bounds have been updated
            m_EditGizmo.Show();
            // Show and place the gizmo first, then hide it, so it already sits at the shape's pose
            // when it is shown later.
            m_EditGizmo.Position = m_ShapeGizmo.Position;
            m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
            m_EditGizmo.Hide();
        }

        // Called when the RefreshShape method is called
        public override void RefreshShape()
        {
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
            m_ShapeGizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;

            m_EditGizmo.Position = m_ShapeGizmo.Position;
            m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
        }

        // Returns the shape type for the edit mode
        public override int ShapeInteractionModeType
        {
            get { return ((int)EShapeType.eShapeType_Cylinder); }
        }

        // Configure the shape to display the correct colour
        public override ShapeEditOptions ShapeOptions
        {
            set
            {
                System.Windows.Media.Color faceColor;
                System.Windows.Media.Color hoverColor;

                faceColor = value.FaceGizmoColor;
                m_CylinderGizmo.FaceColor = faceColor;

                hoverColor = value.GizmoHoverColor;
                m_CylinderGizmo.HoverColor = hoverColor;

                // hook-up a property change delegate to handle any further changes
                value.PropertyChanged += OnOptionsPropertyChanged;

                // call the base to make sure all required is changed
                base.ShapeOptions = value;
            }
        }
        #endregion

        #region Protected Methods
        // Process position changes made by Position Gizmo when mouse is on a plane
        protected void DoScaleOnPlane(Vector3 startPosition, Vector3 normal, Vector3 inputOrigin, Vector3 inputDirection)
        {
            
            // A zero last position means no drag is in progress, so this call only records the
            // starting point on the plane and does not scale.
            if (m_LastPosition.IsZero)
            {
                m_LastPosition = MathHelper.TranslateOnPlane(startPosition, normal, inputOrigin, inputDirection) + startPosition;
            }
            else
            {
             	Int32 polarity;
                Vector3 cursorTranslation = MathHelper.TranslateOnPlane(m_LastPosition, normal, inputOrigin, inputDirection);
                float dist1 = (startPosition - m_LastPosition).Length;
                // The drag direction is found by comparing the distance to the start before and
                // after the move; if the distance grows, the cylinder widens.
                float dist2 = (startPosition - (m_LastPosition + cursorTranslation)).Length;

                // Only the YZ axis drives the side scale; other axes record nothing further here.
                if (m_CurrentEditAxis == EGizmoAxis.GIZMO_AXIS_YZ)
                {
                    if (dist1 < dist2) // cursor is moving away from the start position
                    {
                        polarity = 1;
                    }
                    else // cursor is moving towards the start position
                    {
                        polarity = -1;
                    }

                    DoScaleSide(cursorTranslation.Length * polarity);
                }
            }
        }

        // Performs anCylinder Top Scale along the Y axis
        protected void DoScaleYAxis(float diff)
        {
            Vector3 sizeDelta;
            SelectionSet selectionSet;

            float absDiff = (float)Math.Abs(diff);
            // Changes of 0.001 or less are treated as jitter and ignored.
            if (absDiff > 0.001f)
            {
                selectionSet = SelectionManager.Instance.CurrentSelection;

                // snap or round the incoming difference value to the step size
                if (BaseInteractionMode.ControlScheme.SnapToStep)
                {
                    // With snapping, the diff is truncated to a whole number of steps, and a move
                    // under one step becomes zero. For example, step 0.1 and diff 0.27 gives 0.27
                    // minus 0.07, which is 0.2.
                    if (absDiff >= ToolFramework.Instance.CurrentControlScheme.StepSize)
                    {
                        var stepSize = ToolFramework.Instance.CurrentControlScheme.StepSize;
                        var bet = DortaLor.Module1.fmodf(diff, stepSize);
                        diff = diff - bet;
                    }
                    else
                    {
                        diff = 0;
                    }
                }

                sizeDelta = new Vector3(0, diff, 0);
                // account for the center pivot is setup
                var currentSize = new Vector3(SelectionManager.Instance.CurrentSelection.Size);
                
                // Y axis of the partition
                currentSize = currentSize + sizeDelta;
                
                // The height must stay above 0.5; any change that would reach 0.5 or less is
                // dropped entirely.
                if (diff != 0 && currentSize.Y > 0.5f)
                {
                    // we are changing the size, remove the last position
                    m_LastPosition = Vector3.Zero;
                    // A locked selection is not resized here, unlike DoScaleSide, which tries
                    // OpenForEdit first.
                    if (!selectionSet.Locked)
                    {
                        selectionSet.UpdateSize(currentSize, 0);

                        if (m_CurrentEditAxis == EGizmoAxis.GIZMO_AXIS_NXNY)
                        {
                            // When the bottom end is dragged, the centre moves opposite the size
                            // change in local space, and the selection position follows so the top
                            // stays in place.
                            m_ShapeGizmo.Position = m_ShapeGizmo.Position + m_ShapeGizmo.Rotation.Mul(-sizeDelta);
                            selectionSet.SetPosition(m_ShapeGizmo.Position);
                        }
                        else
                        {
                            m_ShapeGizmo.Extents = currentSize / 2;
                        }
                        ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();
                    }
                }
            }
        }

        // Performs an Cylinder Scale of the X and Z axis
        protected void DoScaleSide(float diff)
        {
            Vector3 currentSize;
            SelectionSet selectionSet;
            float absDiff = (float)Math.Abs(diff);
            // The side threshold is 0.05, which is coarser than the 0.001 used for the height.
            if (absDiff >= 0.05f)
            {
                // snap or round the incoming difference value to the step size
                if (BaseInteractionMode.ControlScheme.SnapToStep)
                {
                    if (absDiff >= ToolFramework.Instance.CurrentControlScheme.StepSize)
                    {
                        diff = diff - DortaLor.Module1.fmodf(diff, ToolFramework.Instance.CurrentControlScheme.StepSize);
                    }
                    else
                    {
                        return;
                    }
                }
                selectionSet = SelectionManager.Instance.CurrentSelection;
                // X and Z grow by the same amount so the cross-section stays circular.
                var sizeDelta = new Vector3(diff, 0, diff);
                // account for the center pivot is setup
                currentSize = new Vector3(SelectionManager.Instance.CurrentSelection.Size);

                currentSize = currentSize + sizeDelta;
                // we are changing the size, remove the last position
                m_LastPosition = Vector3.Zero;
                if (selectionSet.Locked)
                {
                    // A locked selection is opened for edit first; if that fails, no resize
                    // happens.
                    bool lockResult = selectionSet.OpenForEdit();
                    if (!lockResult)
                    {
                        return;
                    }
                }
                // Both X and Z must stay at least 0.5; note this uses >= here, while the height
                // check uses >.
                if (((currentSize.X >= 0.5f)) && ((currentSize.Z >= 0.5f)))
                {
                    selectionSet.UpdateSize(currentSize, 0);
                    m_ShapeGizmo.Extents = currentSize / 2;
                    ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();
                }
            }
        }


        #endregion
        #region Private Methods
        // Update the gizmo colour if the shape options have changed
        private void OnOptionsPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            ShapeEditOptions options = sender as ShapeEditOptions;

            System.Windows.Media.Color gizmoColor;
            if (options != null)
            {
                // Property names are matched as literal strings, so renaming FaceGizmoColor or
                // GizmoHoverColor would silently break this update.
                if (eventArgs.PropertyName == "FaceGizmoColor")
                {
                    gizmoColor = options.FaceGizmoColor;
                    m_CylinderGizmo.FaceColor = gizmoColor;
                }
                else if (eventArgs.PropertyName == "GizmoHoverColor")
                {
                    gizmoColor = options.GizmoHoverColor;
                    m_CylinderGizmo.HoverColor = gizmoColor;
                }
            }
        }
        #endregion
    }
}
