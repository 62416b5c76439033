using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Free editing of wall constructions: a click selects a piece or an intersection that a
    /// construction's gizmo picks; Delete removes the selected pieces and intersections.
    /// </summary>
    public class WallFreeEditInteractionMode : WallInteractionMode
    {
        public WallFreeEditInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
            m_Name = "Wall Free Edit";
            ResourceManager rm = new ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            m_Icon = (Image)rm.GetObject("WallEditor");
        }

        private Ray m_PickRay;

        /// <summary>
        /// The select mode hands a click to HandlePick: the ray under the cursor is kept for it.
        /// </summary>
        public override void MouseUp(object sender, MouseEventArgs e)
        {
            m_PickRay = Camera != null ? Camera.WindowPointToRay(e.X, e.Y) : null;
            base.MouseUp(sender, e);
        }

        /// <summary>
        /// A click selects the piece or intersection under the cursor in place of the object.
        /// </summary>
        protected override void HandlePick(PickResult pickedItem)
        {
            WallManager.SelectPicked(m_PickRay, Control.ModifierKeys == Keys.Control);
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                WallManager.DeleteSelected();
                WallManager.ClearSelectedWallPieces();
                WallManager.ClearSelectedIntersections();
                return;
            }
            base.KeyDown(sender, e);
        }
    }
}
