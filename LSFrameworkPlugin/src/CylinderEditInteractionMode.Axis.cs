using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public partial class CylinderEditInteractionMode
    {
        /// <summary>
        /// Dragging on an axis scales the cylinder on the ground plane through the selection.
        /// </summary>
        public override void HandleMouseMoveOnAxis(MouseEventArgs e)
        {
            Ray ray = OverrideCamera.WindowPointToRayInWindow(e.X, e.Y, m_senderToListenTo);
            DoScaleOnPlane(SelectionManager.Instance.CurrentSelection.Position, new Vector3(0, 1, 0), ray.Position, ray.Direction);
        }
    }
}
