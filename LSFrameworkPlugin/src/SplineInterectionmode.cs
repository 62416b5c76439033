/*
 * Interaction mode for adding points to the selected spline, with its icon loaded from the Icons
 * resource embedded in this assembly. While m_Insert is set and Shift is held, each mouse move
 * casts a ray from the main camera, picks a position in the level and highlights the segment of
 * the selected spline where a point would be inserted. Releasing Shift, or moving the mouse
 * without Shift, clears the highlights and the flag. Deactivating clears the highlights on every
 * spline the tool holds.
 */
using System.Windows.Input;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;

using BelraLor;
using AlnoTix;

namespace DortaLor
{
    public partial class SplineInterectionMode : BaseInteractionMode
    {
        private Image m_Icon = null;
        /// <summary>
        /// Insert state, cleared by the constructor, by a Shift release and by a mouse move without
        /// Shift; while it is true, mouse moves highlight the insertion segment.
        /// </summary>
        private bool m_Insert;
        public SplineInterectionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            m_Insert = false;
            Assembly a = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", a);
            m_Icon = (Bitmap)rm.GetObject("Spline_Add");           
        }

        public override string ToolTip
        {
            get
            {
                return "Add points to spline";
            }
        }

        public override string Name
        {
            get
            {
                return "Add points to spline";
            }
        }

        public override Image Icon
        {
            get
            {
                return m_Icon;
            }
        }

        public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only a Shift release while inserting ends the insert state; every key event still
            // reaches the base handler.
            if (e.KeyCode == Keys.ShiftKey && m_Insert)
            {
                MSpline selectedSpline = MSplineTool.Instance.GetSelectedSpline();
                if (selectedSpline != null)
                {
                    MSplineGizmo gizmo = selectedSpline.GetGizmo();
                    if (gizmo != null)
                    {
                        gizmo.RemoveHighlights();
                    }
                }
                m_Insert = false;
            }
            base.KeyUp(sender, e);
        }

        public override void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MSpline selectedSpline = MSplineTool.Instance.GetSelectedSpline();
            if (m_Insert)
            {
                // Shift is read from the live keyboard state, so a Shift release that KeyUp did
                // not see still ends the insert state on the next move.
                if ((Control.ModifierKeys & Keys.Shift) == 0)
                {
                    m_Insert = false;
                    if (selectedSpline != null)
                    {
                        MSplineGizmo gizmo = selectedSpline.GetGizmo();
                        if (gizmo != null)
                        {
                            gizmo.RemoveHighlights();
                        }
                    }
                }
                else if (m_Insert && ToolFramework.Instance.MainCamera != null)
                {
                    // Turns the cursor position into a ray from the main camera for picking.
                    Ray ray = ToolFramework.Instance.MainCamera.WindowPointToRay(e.X, e.Y);
                    this.HighLight(ray);
                }
            }
            base.MouseMove(sender, e);
        }

        public override bool Activate()
        {
            // The base result is ignored, so activation reports success in every case.
            base.Activate();
            return true;
        }

        public override bool Deactivate()
        {
            base.Deactivate();

            // Clears the highlights on every spline in the tool, not only on the selected one.
            foreach (object value in MSplineTool.Instance.Objects.Values)
            {
                MSpline myTarget = (value as MSpline);
                if (myTarget != null)
                {
                    MEntityGizmo gizmo = myTarget.GetGizmo();
                    if (gizmo != null)
                    {
                        (gizmo as MSplineGizmo).RemoveHighlights();
                    }
                }
            }

            return true;
        }

        private unsafe void HighLight(Vector3 pos)
        {
            MSpline selectedSpline = MSplineTool.Instance.GetSelectedSpline();
            if (selectedSpline != null)
            {
                MSplineGizmo gizmo = selectedSpline.GetGizmo();
                // An invalid picked position or a missing gizmo leaves the highlights as they are.
                if (pos.IsValid && gizmo != null)
                {
                    int insertionIndex = FindBestInsertionIndex(pos);
                    // A result of -1 from FindBestInsertionIndex means no segment was found, so
                    // nothing is highlighted.
                    if (insertionIndex != -1)
                    {
                        // The highlight covers the segment from insertionIndex to the next node, wrapping
                        // to node 0 after the last. Example: with 5 nodes and insertionIndex 4, nodes 4
                        // and 0 are highlighted.
                        gizmo.HighlightClosest(insertionIndex, (int)(ulong)((long)(insertionIndex + 1) % (long)selectedSpline.GetSplineTemplate()->Nodes.Size));
                    }
                }
            }
        }

        private void HighLight(Ray ray)
        {
            PickResult pickResult = BaseInteractionMode.RayCaster.Pick(ray, true, -1);  //ignore local physics ignore main camera for mouse positions

            // With no hit, the highlights are left unchanged.
            if (pickResult != null)
            {
                this.HighLight(pickResult.Position);
            }
        }
    }
}
