/*
 * Handles the select-button click by casting a ray from the camera through the cursor. Each
 * managed instance within the manager's radius of the hit point is moved to the hit's height, and
 * its X and Y rotations are cleared. Other buttons, or a missing camera or ray caster, go to the
 * base look mode.
 */
using System;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A click stands the chosen visuals' instances within the brush radius upright on the ground
    /// where the mouse points.
    /// </summary>
    public partial class InstanceAlignInteractionMode
    {
        public override string ToolTip
        {
            get { return "Align instances to the ground"; }
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != ControlScheme.SelectButton || Camera == null || RayCaster == null)
            {
                base.MouseDown(sender, e);
                return;
            }
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(e.X, e.Y), true, -1);
            if (pick == null || !pick.Hit)
                return;
            MInstanceManager manager = MInstanceManager.Instance;
            foreach (MInstance instance in manager.Instances)
            {
                if (instance.Position.Distance(pick.Position) <= manager.Radius)
                {
                    instance.Position = new Vector3(instance.Position.X, pick.Position.Y, instance.Position.Z);
                    // Only the Z rotation is kept; for example, (10, 5, 90) becomes (0, 0, 90).
                    instance.Rotation = new Vector3(0, 0, instance.Rotation.Z);
                }
            }
        }

        public void Destroy()
        {
        }
    }
}
