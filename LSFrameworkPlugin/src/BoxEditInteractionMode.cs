/*
 * Lets the user resize a box shape by dragging handles on its faces, edges and corners.
 * HandleUpdate places and orients an edit gizmo at the chosen handle. On a mouse move, the cursor
 * is turned into a ray and projected onto an axis or a plane, and the movement is snapped and
 * clamped in the box's local frame. The result is then written back to the current selection's
 * size and position. m_LastPosition carries the drag point between moves. The four gizmo colours
 * are copied from ShapeEditOptions and then kept in sync through its PropertyChanged event.
 */
using System;
using System.Windows.Media;
using System.ComponentModel;

using BelraLor;
using BelraLor.Helpers;
using AlnoTix;
using Matrix3 = AlnoTix.Matrix3;
using Vector3 = BelraLor.Vector3;
using Ray = AlnoTix.Ray;

using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace DortaLor
{
    public partial class BoxEditInteractionMode : IShapeEditInteractionMode
    {
        /// <summary>
        /// The same gizmo the constructor passes to the base, kept with its box-specific type so
        /// the colour setters (FaceColor, EdgeColor, HoverColor, VertexColor) can be reached
        /// without casting.
        /// </summary>
        MBoxGizmo m_BoxGizmo;
        public BoxEditInteractionMode(MBoxGizmo shapeGizmo, IGizmo editGizmo, Object senderToListenTo) : base(shapeGizmo, editGizmo, senderToListenTo)
        {
            m_BoxGizmo = shapeGizmo;
        }

        /// <summary>
        /// Turns on step snapping and sets a 0.1 step on every activation, before the base
        /// activation runs, so whatever step was set earlier is replaced while this mode is active.
        /// </summary>
        public override bool Activate()
        {
            BaseInteractionMode.ControlScheme.SnapToStep = true;
            BaseInteractionMode.ControlScheme.StepSize = 0.1f;
            return base.Activate();
        }

        public override void Init()
        {
            this.name = "BoxEdit";
        }

        /// <summary>
        /// Turns the mouse pixel into a world ray in the window of m_senderToListenTo, then hands
        /// it to DoTranslateOnEditAxis, which picks axis or plane dragging from the grabbed axis.
        /// </summary>
        public override void HandleMouseMoveOnAxis(System.Windows.Forms.MouseEventArgs e)
        {
            Ray ray = OverrideCamera.WindowPointToRayInWindow(e.X, e.Y, m_senderToListenTo);
            DoTranslateOnEditAxis(ray);
        }

        /// <summary>
        /// ShowSelectedEditAxes runs first because it hides the edit gizmo and reveals only the
        /// parts that fit the selected handle. The transform is recomputed only if something was
        /// left visible.
        /// </summary>
        public override void HandleUpdate()
        {
            ShowSelectedEditAxes();
            if (!m_EditGizmo.Hidden)
            {
                UpdateEditGizmoTransform();
            }
        }

        /// <summary>
        /// Matches the box gizmo to the selection: half the selection size becomes the extents, and
        /// the position and rotation are copied. The edit gizmo gets the same transform and is left
        /// hidden until ShowSelectedEditAxes reveals axes for a chosen handle.
        /// </summary>
        public override void HandleActivateGizmos()
        {
            m_ShapeGizmo.Show();
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
            m_ShapeGizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;

            m_EditGizmo.Show();
            m_EditGizmo.Position = m_ShapeGizmo.Position;
            m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
            m_EditGizmo.Hide();
        }

        /// <summary>
        /// Same syncing as HandleActivateGizmos, but it leaves the visibility of both gizmos
        /// untouched, so it can run while a handle is shown.
        /// </summary>
        public override void RefreshShape()
        {
            m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2;
            m_ShapeGizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
            m_ShapeGizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;

            m_EditGizmo.Position = m_ShapeGizmo.Position;
            m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
        }

        public override int ShapeInteractionModeType
        {
            get { return 1; }
        }

        public override ShapeEditOptions ShapeOptions
        {
            // Pushes all four colours to the box gizmo at once, then subscribes
            // OnOptionsPropertyChanged so later edits to this options object update the gizmo one
            // property at a time.
            set
            {
                Color VertexColor, GizmoHoverColor, EdgeGizmoColor, FaceGizmoColor;
                FaceGizmoColor = value.FaceGizmoColor;
                m_BoxGizmo.FaceColor = FaceGizmoColor;

                EdgeGizmoColor = value.EdgeGizmoColor;
                m_BoxGizmo.EdgeColor = EdgeGizmoColor;

                GizmoHoverColor = value.GizmoHoverColor;
                m_BoxGizmo.HoverColor = GizmoHoverColor;

                VertexColor = value.VertexGizmoColor;
                m_BoxGizmo.VertexColor = VertexColor;

                value.PropertyChanged += new PropertyChangedEventHandler(OnOptionsPropertyChanged);
                base.ShapeOptions = value;
            }
        }

        #region Dependent Protected functions
        /// <summary>
        /// A zero m_LastPosition is read as "no drag point yet". The first call only records where
        /// the ray meets the axis, as the returned offset plus startPosition, and resizes nothing.
        /// Later calls measure from that stored point, and DoTranslate advances it by the amount
        /// actually applied. A recorded point that is exactly zero reads the same as none.
        /// </summary>
        protected virtual void DoTranslateOnAxis(BelraLor.Vector3 startPosition, BelraLor.Vector3 axis, BelraLor.Vector3 inputOrigin, BelraLor.Vector3 inputDirection)
        {
            if (m_LastPosition.IsZero)
            {
                m_LastPosition = MathHelper.TranslateOnAxis(startPosition, axis, inputOrigin, inputDirection) + startPosition;
            }
            else
            {
                BelraLor.Vector3 translation = MathHelper.TranslateOnAxis(m_LastPosition, axis, inputOrigin, inputDirection);
                DoTranslate(translation);
            }
        }

        /// <summary>
        /// Same two-phase scheme as DoTranslateOnAxis, but the ray is projected onto the plane
        /// through the point with the given normal, so two components can change at once.
        /// </summary>
        protected virtual void DoTranslateOnPlane(BelraLor.Vector3 startPosition, BelraLor.Vector3 normal, BelraLor.Vector3 inputOrigin, BelraLor.Vector3 inputDirection)
        {
            if (m_LastPosition.IsZero)
            {
                m_LastPosition = MathHelper.TranslateOnPlane(startPosition, normal, inputOrigin, inputDirection) + startPosition;
            }
            else
            {
                BelraLor.Vector3 translation = MathHelper.TranslateOnPlane(m_LastPosition, normal, inputOrigin, inputDirection);
                DoTranslate(translation);
            }
        }

        /// <summary>
        /// Turns one drag step into a resize. Steps with a squared length of 0.001 or less (a
        /// length under about 0.032) are ignored. The step is snapped per component, then clamped
        /// in the box's local frame, and finally the selection's size and position are rewritten.
        /// </summary>
        protected virtual void DoTranslate(BelraLor.Vector3 translation)
        {
            EditableObject.Bound cloneBound = null;
            EditableObject.Bound localBoundInWorld = null;
            if (translation.LengthSquared > 0.001f) // dotproduct = lengthsquared
            {
                // Each component is cut toward zero to a multiple of the step size, and anything
                // smaller than one step becomes 0. With a step of 0.1: 0.37 - (0.37 % 0.1) = 0.3;
                // -0.25 gives -0.25 - (-0.05) = -0.2, since C#'s % keeps the dividend's sign; 0.05
                // becomes 0.
                if (BaseInteractionMode.ControlScheme.SnapToStep)
                {
                    if (Math.Abs(translation.X) >= ToolFramework.Instance.CurrentControlScheme.StepSize)
                        translation.X -= translation.X % ToolFramework.Instance.CurrentControlScheme.StepSize;
                    else
                        translation.X = 0.0f;
                    if (Math.Abs(translation.Y) >= ToolFramework.Instance.CurrentControlScheme.StepSize)
                        translation.Y -= translation.Y % ToolFramework.Instance.CurrentControlScheme.StepSize;
                    else
                        translation.Y = 0.0f;
                    if (Math.Abs(translation.Z) >= ToolFramework.Instance.CurrentControlScheme.StepSize)
                        translation.Z -= translation.Z % ToolFramework.Instance.CurrentControlScheme.StepSize;
                    else
                        translation.Z = 0.0f;
                }

                // Builds the bound that the local-space version of this translation would produce.
                // Max - Center is its half-extent, which is doubled below to give the new full
                // size.
                CalculateLocalBoundWorld(ref localBoundInWorld, translation);

                bool bZeroAxisUnchanged = false;
                Vector3 difference = localBoundInWorld.Max - localBoundInWorld.Center;

                // Minimum-size guard for each axis. If the resulting bound would be 0.5 or less
                // wide on an axis, that axis's movement is dropped for this step. For example,
                // Max.X 1.2 and Min.X 0.9 gives 1.2 <= 1.4, so X is zeroed.
                if (localBoundInWorld.Max.X <= localBoundInWorld.Min.X + 0.5f)
                {
                    translation.X = 0;
                    bZeroAxisUnchanged = true;
                }
                if (localBoundInWorld.Max.Y <= localBoundInWorld.Min.Y + 0.5f)
                {
                    translation.Y = 0;
                    bZeroAxisUnchanged = true;
                }
                if (localBoundInWorld.Max.Z <= localBoundInWorld.Min.Z + 0.5f)
                {
                    translation.Z = 0;
                    bZeroAxisUnchanged = true;
                }

                // After zeroing axes, the bound is rebuilt from the reduced translation. The
                // half-extent is taken again so that size and position both reflect only the
                // movement that was kept.
                if (bZeroAxisUnchanged)
                {
                    CalculateLocalBoundWorld(ref cloneBound, translation);
                    localBoundInWorld.Copy(cloneBound);

                    difference = localBoundInWorld.Max - localBoundInWorld.Center;
                }

                // Advances the drag point by the snapped and clamped amount, not by the raw
                // projection. The part lost to snapping therefore stays in the next step's
                // measurement and is not dropped.
                m_LastPosition += translation;

                SelectionSet selection = SelectionManager.Instance.CurrentSelection;

                // A locked selection still advances m_LastPosition above, but neither the gizmo
                // nor the selection changes.
                if (!selection.Locked)
                {
                    // The bound's Center is an offset in the box's local axes. Rotating it into
                    // world space and adding it moves the box so the handle side follows the mouse
                    // while the opposite side stays put. The selection then takes that new
                    // position and the doubled half-extent as its size.
                    m_ShapeGizmo.Position += m_ShapeGizmo.Rotation.Mul(localBoundInWorld.Center);

                    selection.UpdateSize(difference * 2, 0);
                    selection.SetPosition(m_ShapeGizmo.Position);   
                    m_ShapeGizmo.HighlightAxis(m_SelectedEditAxis, true);

                    ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();
                }
            }
        }

        /// <summary>
        /// Puts the edit gizmo on the selected handle. The offset is half the selection size in
        /// local axes, rotated and added to the selection position, giving a face centre, an edge
        /// midpoint or a corner. Handles on the negative side reuse a positive offset with a
        /// rotation flipped by π. With the shape unrotated, Sphere_TopWest gets a Y rotation of π,
        /// so (Size.X,0,0) maps to (-Size.X,0,0), the opposite face. The last eight corner cases
        /// keep the shape rotation and put the signs in the offset instead.
        /// </summary>
        protected virtual void UpdateEditGizmoTransform()
        {
            BelraLor.Vector3 Size = SelectionManager.Instance.CurrentSelection.Size / 2;
            BelraLor.Vector3 rot = m_ShapeGizmo.Rotation.ToEulerAnglesXYZ();
            switch (m_SelectedEditAxis)
            {
                case EGizmoAxis.Sphere_TopEast:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopNorth:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopSouth:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X + (float)Math.PI, rot.Y, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_DownEast:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(-rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_TopNorthEast:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopNorthWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X + (float)Math.PI, rot.Y, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopSouthEast:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_TopSouthWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3((float)Math.PI - rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, 0.0f));
                    break;
                case EGizmoAxis.Sphere_DownNorthEast:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownNorthWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(-rot.X, -rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownSouthEast:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownSouthWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(-rot.X, -rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownTopEast:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3((float)Math.PI - rot.X, -rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownTopWest:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X + (float)Math.PI, rot.Y, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, 0.0f, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownTopNorth:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(-rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownTopSouth:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new BelraLor.Vector3(rot.X, (float)Math.PI - rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(0.0f, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_TopNorthEastDown:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_TopNorthWestDown:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(-Size.X, Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_TopSouthEastDown:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, -Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_TopSouthWestDown:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(-Size.X, -Size.Y, Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownNorthEastTop:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(-Size.X, Size.Y, -Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownNorthWestTop:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, Size.Y, -Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownSouthEastTop:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(-Size.X, -Size.Y, -Size.Z));
                    break;
                case EGizmoAxis.Sphere_DownSouthWestTop:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = SelectionManager.Instance.CurrentSelection.Position + m_EditGizmo.Rotation.Mul(new BelraLor.Vector3(Size.X, -Size.Y, -Size.Z));
                    break;
            }
            // Scale grows linearly with distance from the camera, so the gizmo's on-screen size
            // stays about the same. For example, a GizmoScale of 0.05 at distance 20 gives a scale
            // of 1.0. Without an override camera, the scale is left as it was.
            if (OverrideCamera != null)
            {
                double dist = (OverrideCamera.Position - m_EditGizmo.Position).Length;
                float scale = (float)(ToolFramework.Instance.CurrentControlScheme.GizmoScale * dist);
                m_EditGizmo.Scale = scale;
            }
        }

        /// <summary>
        /// Starts from a hidden gizmo, then reveals parts by handle type. Face handles show one
        /// arrow. Edge handles show two arrows and the plane between them. Corner handles show the
        /// whole gizmo. Any other axis value leaves it fully hidden, and HandleUpdate then skips
        /// the transform update.
        /// </summary>
        protected virtual void ShowSelectedEditAxes()
        {
            m_EditGizmo.Hide();

            switch (m_SelectedEditAxis)
            {
                case EGizmoAxis.Sphere_TopEast:
                case EGizmoAxis.Sphere_TopWest:
                    m_EditGizmo.ShowAxis(EGizmoAxis.X);
                    break;
                case EGizmoAxis.Sphere_TopNorth:
                case EGizmoAxis.Sphere_TopSouth:
                    m_EditGizmo.ShowAxis(EGizmoAxis.Y);
                    break;
                case EGizmoAxis.Sphere_DownEast:
                case EGizmoAxis.Sphere_DownWest:
                    m_EditGizmo.ShowAxis(EGizmoAxis.Z);
                    break;
                case EGizmoAxis.Sphere_TopNorthEast:
                case EGizmoAxis.Sphere_TopNorthWest:
                case EGizmoAxis.Sphere_TopSouthEast:
                case EGizmoAxis.Sphere_TopSouthWest:
                    m_EditGizmo.ShowAxis(EGizmoAxis.X);
                    m_EditGizmo.ShowAxis(EGizmoAxis.Y);
                    m_EditGizmo.ShowAxis(EGizmoAxis.PXY);
                    break;
                case EGizmoAxis.Sphere_DownNorthEast:
                case EGizmoAxis.Sphere_DownNorthWest:
                case EGizmoAxis.Sphere_DownTopEast:
                case EGizmoAxis.Sphere_DownTopWest:
                    m_EditGizmo.ShowAxis(EGizmoAxis.X);
                    m_EditGizmo.ShowAxis(EGizmoAxis.Z);
                    m_EditGizmo.ShowAxis(EGizmoAxis.PXZ);
                    break;
                case EGizmoAxis.Sphere_DownSouthEast:
                case EGizmoAxis.Sphere_DownSouthWest:
                case EGizmoAxis.Sphere_DownTopNorth:
                case EGizmoAxis.Sphere_DownTopSouth:
                    m_EditGizmo.ShowAxis(EGizmoAxis.Y);
                    m_EditGizmo.ShowAxis(EGizmoAxis.Z);
                    m_EditGizmo.ShowAxis(EGizmoAxis.PYZ);
                    break;
                case EGizmoAxis.Sphere_TopNorthEastDown:
                case EGizmoAxis.Sphere_TopNorthWestDown:
                case EGizmoAxis.Sphere_TopSouthEastDown:
                case EGizmoAxis.Sphere_TopSouthWestDown:
                case EGizmoAxis.Sphere_DownNorthEastTop:
                case EGizmoAxis.Sphere_DownNorthWestTop:
                case EGizmoAxis.Sphere_DownSouthEastTop:
                case EGizmoAxis.Sphere_DownSouthWestTop:
                    m_EditGizmo.Show();
                    break;
            }
        }

        /// <summary>
        /// Routes on m_CurrentEditAxis, the part being dragged, rather than on the selected handle.
        /// Plain arrows and face handles drag along one axis. Planes, edges and corners drag in a
        /// plane, and for those the vector from ShapeGizmoController.GetAxis is passed as the plane
        /// normal. With nothing selected, the projection starts from the origin instead of the
        /// gizmo position. Axes outside both lists do nothing.
        /// </summary>
        protected virtual void DoTranslateOnEditAxis(Ray ray)
        {
            Vector3 editorPos = Vector3.Zero;
            if (SelectionManager.Instance.HasSelectedObjects)
            {
                editorPos = m_EditGizmo.Position;
            }
            switch (m_CurrentEditAxis)
            {
                case EGizmoAxis.X:
                case EGizmoAxis.Y:
                case EGizmoAxis.Z:
                case EGizmoAxis.Sphere_TopEast:
                case EGizmoAxis.Sphere_TopWest:
                case EGizmoAxis.Sphere_TopNorth:
                case EGizmoAxis.Sphere_TopSouth:
                case EGizmoAxis.Sphere_DownEast:
                case EGizmoAxis.Sphere_DownWest:
                    DoTranslateOnAxis(editorPos, ShapeGizmoController.Instance.GetAxis(m_CurrentEditAxis), ray.Position, ray.Direction);
                    break;
                case EGizmoAxis.PXY:
                case EGizmoAxis.PYZ:
                case EGizmoAxis.PXZ:
                case EGizmoAxis.Sphere_TopNorthEast:
                case EGizmoAxis.Sphere_TopNorthWest:
                case EGizmoAxis.Sphere_TopSouthEast:
                case EGizmoAxis.Sphere_TopSouthWest:
                case EGizmoAxis.Sphere_DownNorthEast:
                case EGizmoAxis.Sphere_DownNorthWest:
                case EGizmoAxis.Sphere_DownSouthEast:
                case EGizmoAxis.Sphere_DownSouthWest:
                case EGizmoAxis.Sphere_DownTopEast:
                case EGizmoAxis.Sphere_DownTopWest:
                case EGizmoAxis.Sphere_DownTopNorth:
                case EGizmoAxis.Sphere_DownTopSouth:
                case EGizmoAxis.Sphere_TopNorthEastDown:
                case EGizmoAxis.Sphere_TopNorthWestDown:
                case EGizmoAxis.Sphere_TopSouthEastDown:
                case EGizmoAxis.Sphere_TopSouthWestDown:
                case EGizmoAxis.Sphere_DownNorthEastTop:
                case EGizmoAxis.Sphere_DownNorthWestTop:
                case EGizmoAxis.Sphere_DownSouthEastTop:
                case EGizmoAxis.Sphere_DownSouthWestTop:
                    DoTranslateOnPlane(editorPos, ShapeGizmoController.Instance.GetAxis(m_CurrentEditAxis), ray.Position, ray.Direction);
                    break;
            }
        }

        /// <summary>
        /// Clamping and sizing work in the box's own axes. The world translation is multiplied by
        /// the inverse of the shape rotation, and CalculateLocalBoundLocal builds the bound from
        /// that local vector. DoTranslate later rotates the bound's Center back into world space.
        /// </summary>
        protected virtual void CalculateLocalBoundWorld(ref EditableObject.Bound localBoundInWorld, BelraLor.Vector3 worldTranslation)
        {
            BelraLor.Vector3 localTranslation = Matrix3.Invert(m_ShapeGizmo.Rotation).Mul(worldTranslation);
            CalculateLocalBoundLocal(ref localBoundInWorld, localTranslation);
        }
        #endregion
        #region Event Callbacks

        /// <summary>
        /// Keeps the box gizmo's colours live after ShapeOptions was assigned. Only the four colour
        /// property names are acted on, and the new value is read from the sender. Other
        /// properties, and senders that are not ShapeEditOptions, are ignored.
        /// </summary>
        void OnOptionsPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            ShapeEditOptions shapeOptions = sender as ShapeEditOptions;
            if (shapeOptions != null)
            {
                if (eventArgs.PropertyName == "FaceGizmoColor")
                {
                    Color FaceGizmoColor = shapeOptions.FaceGizmoColor;
                    m_BoxGizmo.FaceColor = FaceGizmoColor;
                }
                else if (eventArgs.PropertyName == "EdgeGizmoColor")
                {
                    Color EdgeGizmoColor = shapeOptions.EdgeGizmoColor;
                    m_BoxGizmo.EdgeColor = EdgeGizmoColor;
                }
                else if (eventArgs.PropertyName == "GizmoHoverColor")
                {
                    Color GizmoHoverColor = shapeOptions.GizmoHoverColor;
                    m_BoxGizmo.HoverColor = GizmoHoverColor;
                }
                else if (eventArgs.PropertyName == "VertexGizmoColor")
                {
                    Color VertexGizmoColor = shapeOptions.VertexGizmoColor;
                    m_BoxGizmo.VertexColor = VertexGizmoColor;
                }
            }
        }
        #endregion
    }
}
