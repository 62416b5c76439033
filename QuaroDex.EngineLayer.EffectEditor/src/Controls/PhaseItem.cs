/*
 * Holds one phase's layout state: the phase data, the name font, and Bounds set by the caller. The
 * right-edge boxes are computed from Bounds on every access, so they follow any move or resize
 * without extra bookkeeping.
 */
using QuaroDex.DataLayer;
using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	public partial class PhaseItem
	{
        public const int TypeButtonRightMargin = 29;
        private const int BorderAreaWidth = 12;
        private const int TypeButtonsVerticalOffset = 6;
        private const int TypeIconRightMargin = 4;

        public readonly Phase PhaseData;
        public Rectangle Bounds { get; set; }
        private readonly Font fontForName;

        public PhaseItem(Phase phaseData, Font fontForName)
        {
            PhaseData = phaseData;

            this.fontForName = fontForName;
        }

        public Rectangle PlayCountBounds
        {
            get
            {
                // Laid out from the right: a 4-pixel margin, the end-time box, a 1-pixel gap, then
                // the type icon. With Right 200 and both images 20 wide, x = 200 - 4 - 20 - 1 - 20
                // = 155.
                return new Rectangle(Bounds.Right - TypeIconRightMargin - EndTimeIcon.Width - 1 - TypeIcon.Width, Bounds.Top + TypeButtonsVerticalOffset, TypeIcon.Width, TypeIcon.Height);
            }
        }

        private Bitmap TypeIcon
        {
            get
            {
                // -1 gets the infinity image and 1 the arrow; any other count uses the plain base,
                // which PaintPlayCount writes the number onto.
                switch (PhaseData.PlayCount)
                {
                    case -1: return Properties.Resources.InfinityButton;
                    case 1: return Properties.Resources.RightArrowButton;
                    default: return Properties.Resources.BaseOfButton;
                }
            }
        }

        private Bitmap EndTimeIcon
        {
            get
            {
                return Properties.Resources.BaseOfButton;
            }
        }

        public Rectangle EndTimeBounds
        {
            get
            {
                // The end-time box sits flush against the right margin; with Right 200 and a
                // 20-pixel image it starts at x = 176.
                return new Rectangle(Bounds.Right - TypeIconRightMargin - EndTimeIcon.Width, Bounds.Top + TypeButtonsVerticalOffset, EndTimeIcon.Width, EndTimeIcon.Height);
            }
        }
    }
}
