/*
 * Sets the AI grid's partial-generation region from a left-button drag. The terrain points under
 * the press and the release become opposite corners, converted to grid cells.
 */
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Drag with the left button over the terrain to mark the area a partial generation
    /// recomputes.
    /// </summary>
    public class AiSelectRegenerateInteractionMode : AiInteractionMode
    {
        /// <summary>
        /// Null when the press missed the terrain, and after every left release; a release then
        /// changes nothing.
        /// </summary>
        private PickResult m_Start;

        public AiSelectRegenerateInteractionMode(object senderToListenTo)
            : base(senderToListenTo, "Select AI regenerate area", "AiSelectRegenerate")
        {
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                m_Start = PickTerrain(e.X, e.Y);
            base.MouseDown(sender, e);
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && m_Start != null)
            {
                PickResult end = PickTerrain(e.X, e.Y);
                if (end != null)
                {
                    AiGridManager grid = AiGridManager.Instance;
                    // The corners may be in any order; SetRegenerateRegion sorts them and clamps
                    // them to the grid.
                    grid.SetRegenerateRegion(grid.ToCellX(m_Start.Position.X), grid.ToCellZ(m_Start.Position.Z),
                        grid.ToCellX(end.Position.X), grid.ToCellZ(end.Position.Z));
                }
                m_Start = null;
            }
            base.MouseUp(sender, e);
        }
    }
}
