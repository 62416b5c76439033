/*
 * Draws one phase as a strip inside its Bounds: a translucent fill in the phase color, top and
 * bottom lines, an outline when selected, and the centered name. At the right edge it adds the
 * circular-arrow type button, the type icon with an optional play count, and the end time. Paint
 * runs these steps in a fixed order, so later ones draw over earlier ones. The right-edge widgets
 * share one test on where the type button would sit. A strip too narrow for them shows only the
 * fill, lines, outline and name.
 */
using System;
using System.Drawing;
using UiLibrary.Styles;
using System.Windows.Forms;
using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	public partial class PhaseItem
	{
        /// <summary>
        /// The order is what keeps the icons visible: the name is centered across the whole of
        /// Bounds, so the icons drawn after it can cover it on a narrow strip.
        /// </summary>
        public void Paint(Graphics graphics)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics", "graphics can't be equal to null");
            }

            PaintBackground(graphics);
            PaintUpDown(graphics);
            PaintBorder(graphics);
            PaintText(graphics);
            PaintTypeButton(graphics);
            PaintTypeIcon(graphics);
            PaintPlayCount(graphics);
            PaintEndTime(graphics);
        }

        private void PaintBackground(Graphics graphics)
        {
            // An alpha of 100 out of 255 lets whatever lies behind the strip show through the
            // phase color.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(100, PhaseData.PhaseDefinition.Color)))
            {
                graphics.FillRectangle(brush, Bounds);
            }
        }

        private void PaintUpDown(Graphics graphics)
        {
            // Draws the top and bottom edges with a two-pixel pen, set one pixel inside Bounds so
            // the stroke stays near the inner side of the edge.
            using (Pen verticalPen = new Pen(Color.FromArgb(170, PhaseData.PhaseDefinition.Color), 2.0f))
            {
                graphics.DrawLine(verticalPen, Bounds.X, Bounds.Y + 1, Bounds.X + Bounds.Width, Bounds.Y + 1);
                graphics.DrawLine(verticalPen, Bounds.X, Bounds.Y + Bounds.Height - 1, Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height - 1);
            }
        }

        private void PaintBorder(Graphics graphics)
        {
            if (PhaseData.IsSelected)
            {
                using (Pen border = new Pen(StyleManager.CurrentStyle.BaseBorderColor))
                {
                    // Width and Height are reduced by one because DrawRectangle covers the far
                    // edge pixel; a 100×30 strip gets an outline from 0 to 99 across.
                    graphics.DrawRectangle(border, Bounds.X, Bounds.Y, Bounds.Width - 1, Bounds.Height - 1);
                }
            }
        }

        private void PaintText(Graphics graphics)
        {
            TextRenderer.DrawText(graphics, PhaseData.PhaseDefinition.Name, fontForName, Bounds,
                (PhaseData.IsSelected) ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void PaintTypeButton(Graphics graphics)
        {
            // The button sits one pixel left of PlayCountBounds, for example x = 150 - 1 - 20 =
            // 129 for a 20-pixel-wide image.
            int typeButtonX = PlayCountBounds.X - 1 - Properties.Resources.CircularArrowButton.Width; // pixel for border!!!

            // PaintTypeIcon, PaintPlayCount, PaintEndTime and HitTest repeat this same test, so
            // changing it in one place alone would make drawing and hit areas disagree.
            if (typeButtonX > Bounds.X)
            {
                graphics.DrawImage(Properties.Resources.CircularArrowButton, new Point(typeButtonX, Bounds.Top + TypeButtonsVerticalOffset));
            }
        }

        private void PaintTypeIcon(Graphics graphics)
        {
            int typeButtonX = PlayCountBounds.X - 1 - Properties.Resources.CircularArrowButton.Width; // pixel for border!!!

            if (typeButtonX > Bounds.X)
            {    
                graphics.DrawImage(TypeIcon, PlayCountBounds);
            }
        }

        private void PaintPlayCount(Graphics graphics)
        {
            // A count is written only above 1; -1 and 1 have their own TypeIcon images, while 0
            // and other values show the plain base with no number.
            if (PhaseData.PlayCount > 1)
            {
                int typeButtonX = PlayCountBounds.X - 1 - Properties.Resources.CircularArrowButton.Width; // pixel for border!!!

                if (typeButtonX > Bounds.X)
                {
                    // An 8-point font in the name's family is created and disposed on every paint.
                    using (Font fontForCount = new Font(fontForName.FontFamily, 8f))
                    {
                        TextRenderer.DrawText(graphics, PhaseData.PlayCount.ToString(), fontForCount, PlayCountBounds, 
                            (PhaseData.IsSelected) ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor, 
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            }
        }

        private void PaintEndTime(Graphics graphics)
        {
            int typeButtonX = PlayCountBounds.X - 1 - Properties.Resources.CircularArrowButton.Width; // pixel for border!!!

            if (typeButtonX > Bounds.X)
            {
                graphics.DrawImage(EndTimeIcon, EndTimeBounds);

                using (Font fontForCount = new Font(fontForName.FontFamily, 8f))
                {
                    // Passing GlobalizationHelper's number format makes the decimal separator
                    // independent of the current culture; End is shown with two decimals, e.g. 3.5
                    // as 3.50.
                    TextRenderer.DrawText(graphics, PhaseData.End.ToString("F2", GlobalizationHelper.NumberFormatInfo), fontForCount, EndTimeBounds,
                        (PhaseData.IsSelected) ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }
	}
}
