/*
 * Turns left-button drags in the viewport into brush strokes on the AI grid. The press and every
 * move while the button is held pick the terrain under the cursor. The grid's current tile type is
 * painted there with this mode's radius.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Paints the AI grid's current tile type under the mouse while the left button is down.
    /// </summary>
    public class AiPaintInteractionMode : AiInteractionMode
    {
        /// <summary>
        /// Set only by a left press and cleared by any release, so moves paint only between the
        /// two.
        /// </summary>
        private bool m_Painting;

        public AiPaintInteractionMode(object senderToListenTo)
            : base(senderToListenTo, "Paint AI grid", "AiPaint")
        {
            Radius = 1.0f;
        }

        [Category("Brush")]
        public float Radius { get; set; }

        /// <summary>
        /// Exposes the mode itself, with its Radius, as the options object.
        /// </summary>
        public override object Options
        {
            get { return this; }
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_Painting = true;
                PaintAt(e.X, e.Y);
            }
            base.MouseDown(sender, e);
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Painting)
                PaintAt(e.X, e.Y);
            base.MouseMove(sender, e);
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            m_Painting = false;
            base.MouseUp(sender, e);
        }

        private void PaintAt(int x, int y)
        {
            PickResult pick = PickTerrain(x, y);
            // A miss of the terrain paints nothing; only the X and Z of the picked point go to the
            // grid.
            if (pick != null)
                AiGridManager.Instance.Paint(pick.Position.X, pick.Position.Z, Radius);
        }
    }
}
