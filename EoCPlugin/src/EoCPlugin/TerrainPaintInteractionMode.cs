using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Paints the active layer of the active terrain under the brush while the left button is
    /// down; the patches touched are queued for checkout.
    /// </summary>
    public class TerrainPaintInteractionMode : TerrainInteractionMode
    {
        public TerrainPaintInteractionMode(object senderToListenTo)
            : base(senderToListenTo, new BaseTerrainIModeParameters())
        {
            m_Name = "Paint terrain";
            ResourceManager rm = new ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            m_Icon = (Image)rm.GetObject("TerrainPaint");
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && TerrainManager.ActiveTerrain != null)
            {
                SetParametersActive(true);
                UpdateCursor(e.X, e.Y);
                m_CommandStarted = true;
            }
            base.MouseDown(sender, e);
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            UpdateCursor(e.X, e.Y);
            base.MouseMove(sender, e);
        }
    }
}
