/*
 * Pressing the select button starts a stroke. The press and every later move pick the ground under
 * the cursor, then paint at the hit point through the instance manager, or erase there when
 * Control is down. Releasing that button ends the stroke. Other buttons, and moves outside a
 * stroke, go to the base look mode.
 */
using System;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Paints instances of the chosen visuals where the mouse points on the ground while the
    /// select button is held; with Control held it erases them instead.
    /// </summary>
    public partial class InstancePaintInteractionMode
    {
        private bool m_Painting;

        public override string ToolTip
        {
            get { return "Paint instances (Ctrl erases)"; }
        }

        private void PaintAt(int x, int y)
        {
            if (Camera == null || RayCaster == null)
                return;
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(x, y), true, -1);
            if (pick == null || !pick.Hit)
                return;
            MInstanceManager manager = MInstanceManager.Instance;
            // Control is read at each pick, so pressing or releasing it mid-stroke switches
            // between erasing and painting.
            if ((Control.ModifierKeys & Keys.Control) != 0)
                manager.Erase(pick.Position);
            else
                manager.Paint(pick.Position);
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == ControlScheme.SelectButton)
            {
                m_Painting = true;
                PaintAt(e.X, e.Y);
            }
            else
            {
                base.MouseDown(sender, e);
            }
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // During a stroke, moves are not passed to the base mode.
            if (m_Painting)
                PaintAt(e.X, e.Y);
            else
                base.MouseMove(sender, e);
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == ControlScheme.SelectButton)
                m_Painting = false;
            else
                base.MouseUp(sender, e);
        }

        public void Destroy()
        {
            // Clearing the flag stops a stroke from carrying on if the mode is destroyed mid-drag.
            m_Painting = false;
        }
    }
}
