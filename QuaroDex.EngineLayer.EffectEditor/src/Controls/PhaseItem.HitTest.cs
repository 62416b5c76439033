/*
 * Maps a point to the part of a phase strip under it, so callers can tell the edge zones, the type
 * button, the type icon and the end-time box apart from the plain body; the geometry matches what
 * the drawing code paints.
 */
using System;
using System.Linq;
using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	public partial class PhaseItem
	{
        /// <summary>
        /// None means the point lies outside Bounds.
        /// </summary>
        public enum PhaseArea
        {
            None,
            Base,
            LeftBorder,
            RightBorder,
            TypeButton,
            TypeIcon,
            EndTime
        }

        public PhaseArea HitTest(Point point)
        {
            PhaseArea result = PhaseArea.None;

            if (Bounds.Contains(point))
            {
                result = PhaseArea.Base;

                // Edge zones are capped at half the width, so narrow strips split evenly: at width
                // 16 each zone is 8 pixels and only the exact middle column counts as Base.
                if (point.X < Bounds.Left + Math.Min(BorderAreaWidth, Bounds.Width / 2))
                {
                    result = PhaseArea.LeftBorder;
                }
                else if (point.X > Bounds.Right - Math.Min(BorderAreaWidth, Bounds.Width / 2))
                {
                    result = PhaseArea.RightBorder;
                }

                // The widgets are checked after the edges so they override LeftBorder or
                // RightBorder wherever they overlap, such as the end-time box inside the 12-pixel
                // right zone.
                int typeButtonX = PlayCountBounds.X - 1 - Properties.Resources.CircularArrowButton.Width; // pixel for border !!!!!!

                if (typeButtonX > Bounds.X)
                {
                    if ((new Rectangle(typeButtonX, Bounds.Top + TypeButtonsVerticalOffset, Properties.Resources.CircularArrowButton.Width, Properties.Resources.CircularArrowButton.Height)).Contains(point))
                    {
                        result = PhaseArea.TypeButton;
                    }
                    else if (PlayCountBounds.Contains(point))
                    {
                        result = PhaseArea.TypeIcon;
                    }
                    else if (EndTimeBounds.Contains(point))
                    {
                        result = PhaseArea.EndTime;
                    }
                }
            }

            return result;
        }
	}
}
