/*
 * Lets the user resize terrain templates by dragging the faces and corners of a box gizmo, only in
 * the box's local X/Z plane. While the mouse drags, DoTranslate snaps each move to the control
 * scheme's step, grows or shrinks the gizmo box and adds how far each side moved to four integer
 * counters. UpdateEditGizmoTransform keeps the drag handle on the chosen face or corner, sized by
 * camera distance. On mouse release, MouseUp hands those counters to each editable terrain
 * template in the selection and shifts its position to offset the change, after offering to check
 * out a locked selection.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;

using BelraLor;
using AlnoTix;
using DortaLor;

#endregion

namespace EoCPlugin
{
    public partial class TerrainSizeInteractionMode : BoxEditInteractionMode
    {
        #region Fields

        /// <summary>
        /// Signed per-side growth in whole units, summed over DoTranslate calls and read by
        /// MouseUp. Left and bottom follow the local +X and +Z maximum of the box; right and top
        /// follow the -X and -Z minimum.
        /// </summary>
        protected int m_ExtendLeft;
        protected int m_ExtendRight;
        protected int m_ExtendTop;
        protected int m_ExtendBottom;

        protected static float s_MinYExtents = 5.0f;
        protected static float s_AddYExtents = 1.0f;

        #endregion


        #region Construction

        public TerrainSizeInteractionMode(MBoxGizmo shapeGizmo, IGizmo editGizmo, Object senderToListenTo)
            : base(shapeGizmo, editGizmo, senderToListenTo)
        {
            m_ExtendLeft = 0;
            m_ExtendRight = 0;
            m_ExtendTop = 0;
            m_ExtendBottom = 0;

            // Resizing stays in the X/Z plane, matching DoTranslate zeroing the local Y component.
            m_ShapeGizmo.YAxisModifiable = false;
            // With automatic checkout off, MouseUp asks the user itself before editing a locked
            // selection.
            m_AutoCheckout = false;
        }

        #endregion


        #region BaseInteractionMode Overrides

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Activate()
        {
            // Set before base activation so that DoTranslate, which rounds local X and Z to
            // StepSize, changes sides in multiples of 2.
            ControlScheme.SnapToStep = true;
            ControlScheme.StepSize = 2.0f;

            return base.Activate();
        }

        public override void Init()
        {
            name = "TerrainEdit";
        }

        public override void MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.MouseUp(sender, e);

            // Revert selection to boxgizmo
            if (SelectionManager.Instance.HasSelectedObject)
            {
                // Nothing is applied unless the drag moved at least one side.
                if (m_ExtendLeft != 0 || m_ExtendRight != 0 || m_ExtendBottom != 0 || m_ExtendTop != 0)
                {
                    SelectionSet selection = SelectionManager.Instance.CurrentSelection;
                    if (selection.Locked)
                    {
                        // Answering No returns before any terrain is changed and before CheckShape
                        // runs.
                        var msgBoxResult = System.Windows.MessageBox.Show("One or more selected objects are locked, would you like to check them out?", "Checkout selection", System.Windows.MessageBoxButton.YesNo);
                        if (msgBoxResult == System.Windows.MessageBoxResult.Yes)
                            selection.OpenForEdit();
                        else
                            return;
                    }

                    for (int i = 0; i < selection.Count; i++)
                    {
                        // Selected objects that are not terrain templates are skipped, as are
                        // terrains whose CanEdit returns false.
                        MTerrainTemplate terrain = selection[i] as MTerrainTemplate;

                        if (terrain != null && terrain.CanEdit())
                        {
                            // Move position s.t. it remains where it was before the size increase/decrease
                            Vector3 newPos = terrain.Position - m_ShapeGizmo.Rotation.Mul(new Vector3(m_ExtendRight, 0, m_ExtendTop));

                            // The new position is taken from the terrain's position before
                            // UpdateBounds runs. The right and top counters are rotated into world
                            // space and subtracted, e.g. ExtendRight 2 with no rotation moves the
                            // position by -2 on X.
                            terrain.UpdateBounds(m_ExtendLeft, m_ExtendRight, m_ExtendTop, m_ExtendBottom);

                            terrain.SetPosition(newPos);

                            HandleActivateGizmos();
                        }
                    }

                    // After the changes have been made, check the shape extensions
                    CheckShape();
                }
            }
        }

        #endregion


        #region Edit Help Functions

        public override int ShapeInteractionModeType
        {
            get
            {
                return (int)EShapeInteractionModeType.TerrainSize;
            }
        }

        protected override void DoTranslate(Vector3 translation)
        {
            // Moves with a squared length of 0.001 or less are ignored and m_LastPosition is not
            // advanced.
            if (translation.LengthSquared > 0.001f)
            {
                // The inverse gizmo rotation turns the world drag into the box's local axes, so
                // snapping and clamping act per box side.
                Vector3 localTranslation = Matrix3.Invert(m_ShapeGizmo.Rotation).Mul(translation);

                // snap to step
                localTranslation.X = RoundToStep(localTranslation.X, ControlScheme.StepSize);
                localTranslation.Y = 0.0f; // Ignore the Y-axis when doing terrain resizing
                localTranslation.Z = RoundToStep(localTranslation.Z, ControlScheme.StepSize);

                // A drag shorter than half a step on both X and Z snaps to zero and changes
                // nothing.
                if (localTranslation.LengthSquared > 0.0f)
                {
                    // The box is centred on the gizmo in local space, so the current bound spans
                    // from minus to plus the extents.
                    EditableObject.Bound beforeBound = new EditableObject.Bound(-m_ShapeGizmo.Extents, m_ShapeGizmo.Extents);
                    EditableObject.Bound afterBound = null;
                    CalculateLocalBoundLocal(ref afterBound, localTranslation);

                    Vector3 newExtents = (afterBound.Max) - (afterBound.Center);

                    bool moved = false;
                    // Any axis whose half-size would drop to 0.5 or less has its move cancelled,
                    // and the bound is then recomputed from the remaining components.
                    if (newExtents.X <= 0.5f)
                    {
                        localTranslation.X = 0.0f;
                        moved = true;
                    }

                    if (newExtents.Y <= 0.5f)
                    {
                        localTranslation.Y = 0.0f;
                        moved = true;
                    }

                    if (newExtents.Z <= 0.5f)
                    {
                        localTranslation.Z = 0.0f;
                        moved = true;
                    }

                    if (moved)
                        CalculateLocalBoundLocal(ref afterBound, localTranslation);

                    // adapt gizmo
                    m_ShapeGizmo.Position = m_ShapeGizmo.Position + m_ShapeGizmo.Rotation.Mul(afterBound.Center);
                    // The position is moved by the rotated local centre first, because the new
                    // bound can be off-centre when only one side moves.
                    m_ShapeGizmo.Extents = ((afterBound.Max) - (afterBound.Center));

                    // Calculate the numbers by which these things should be extended
                    m_ExtendLeft += (int)(afterBound.Max.X - beforeBound.Max.X);
                    // The int casts truncate toward zero. Example: with extents X 10, dragging the
                    // +X face one step of 2 makes afterBound.Max.X 12, so ExtendLeft gains 2, and
                    // ExtendRight is unchanged if Min.X stays at -10.
                    m_ExtendRight += (int)(beforeBound.Min.X - afterBound.Min.X);
                    m_ExtendBottom += (int)(afterBound.Max.Z - beforeBound.Max.Z);
                    m_ExtendTop += (int)(beforeBound.Min.Z - afterBound.Min.Z);

                    // Dragging goes one step further into the direction that it is stretched 
                    m_LastPosition = m_LastPosition + m_ShapeGizmo.Rotation.Mul(localTranslation);

                    // Keeps the dragged axis highlighted after the gizmo is rebuilt with its new
                    // extents.
                    m_ShapeGizmo.HighlightAxis(m_SelectedEditAxis, true);

                    // Raises the control scheme's snap-changed notification after the snapped
                    // resize.
                    ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();
                }
            }
        }

        /// <summary>
        /// Puts the edit handle on the selected face or corner of the box. The negative-side cases
        /// rotate the handle by pi, so the same positive local offset from the centre lands on the
        /// opposite side.
        /// </summary>
        protected override void UpdateEditGizmoTransform()
        {
            Vector3 position   = m_ShapeGizmo.Position;
            Vector3 extents    = m_ShapeGizmo.Extents;
            Vector3 rot        = m_ShapeGizmo.Rotation.ToEulerAnglesXYZ();

            switch (m_SelectedEditAxis)
            {
                case EditAxis.E_EditAxis.PosX:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = position +
                                           m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, 0.0f));
                    break;
                case EditAxis.E_EditAxis.NegX:
                    // y + 180 degrees
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new Vector3(rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = position +
                                           m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, 0.0f));
                    break;
                case EditAxis.E_EditAxis.PosZ:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = position +
                                            m_EditGizmo.Rotation.Mul(new Vector3(0.0f, 0.0f, extents.Z));
                    break;
                case EditAxis.E_EditAxis.NegZ:
                    // y + 180 degrees
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new Vector3(-rot.X, rot.Y + (float)Math.PI, rot.Z));
                    m_EditGizmo.Position = position +
                                           m_EditGizmo.Rotation.Mul(new Vector3(0.0f, 0.0f, extents.Z));
                    break;
                case EditAxis.E_EditAxis.PosXPosZ:
                    m_EditGizmo.Rotation = m_ShapeGizmo.Rotation;
                    m_EditGizmo.Position = position +
                        m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, extents.Z));
                    break;
                case EditAxis.E_EditAxis.NegXPosZ:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new Vector3(-rot.X, -rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = position +
                        m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, extents.Z));
                    break;
                case EditAxis.E_EditAxis.PosZNegX:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new Vector3((float)Math.PI - rot.X, -rot.Y, rot.Z + (float)Math.PI));
                    m_EditGizmo.Position = position +
                        m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, extents.Z));
                    break;
                case EditAxis.E_EditAxis.NegXNegZ:
                    m_EditGizmo.Rotation = Matrix3.FromEulerAnglesXYZ(new Vector3(rot.X + (float)Math.PI, rot.Y, rot.Z));
                    m_EditGizmo.Position = position +
                        m_EditGizmo.Rotation.Mul(new Vector3(extents.X, 0.0f, extents.Z));
                    break;
                // Axes not handled here use the base placement, but they are still resized by the
                // camera step below.
                default:
                    base.UpdateEditGizmoTransform();
                    break;

            }

            // update size
            if (Camera != null)
            {
                // Scale grows linearly with camera distance, so the handle keeps a similar
                // on-screen size; e.g. GizmoScale 0.05 at distance 40 gives a scale of 2.
                double dis = (Camera.Position - m_EditGizmo.Position).Length;
                float size = (float)(ToolFramework.Instance.CurrentControlScheme.GizmoScale * dis);
                m_EditGizmo.Scale = size;
            }
        }

        #endregion


        #region Helper Functions

        /// <summary>
        /// Rounds to a multiple of step by removing the fmodf remainder and adding one step when
        /// that remainder is more than half a step. A remainder of exactly half rounds down.
        /// Example: val 3.3 and step 2 give remainder 1.3 and rest 1, so the result is 2 + 3.3 -
        /// 1.3 = 4; val 2.9 gives remainder 0.9 and result 2.
        /// </summary>
        protected float RoundToStep(float val, float step)
        {
            float modVal = Module1.fmodf(val, step);
            float rest = modVal > step * 0.5f ? 1 : 0;
            return (float)(rest * step + val - modVal);
        }

        #endregion

    }
} // End of namespace
