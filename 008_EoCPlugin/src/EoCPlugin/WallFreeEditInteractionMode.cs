using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Free editing of wall constructions: a click selects the picked construction; Delete removes
    /// the selected pieces and intersections.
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
