/*
 * Lays out a flag property's value as side-by-side columns, one per flag category that has flags.
 * One layout pass serves both painting and hit testing. LayoutFlags walks the MFlagSet in the
 * property value and hands each cell rectangle to a callback. DrawWithFocusElement paints inside
 * that callback, and GetFlagForPoint tests the point there and stops the walk on a hit. Because
 * both use the same walk, a drawn row and its clickable area match when they get the same rect and
 * graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
    public partial class MFlagCollectionLook
    {
        /// <summary>
        /// Walks the flag columns (one per category with flags): the title row, then one row per
        /// flag. The callback gets the category, the flag (null for the title) and the row.
        /// Returns the width used.
        /// </summary>
        internal int LayoutFlags(Graphics graphics, PropertyEnumerator propEnum, Rectangle rect, Func<IFlagInfo, IFlag, Rectangle, bool> visit)
        {
            // Any value other than an MFlagSet lays out nothing and returns width 0.
            MFlagSet set = propEnum.Property.Value.GetValue() as MFlagSet;
            if (set == null)
                return 0;
            int x = rect.X;
            int rowHeight = Value.Grid.BasicPropertyHeight;
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
            {
                // Empty categories get neither a column nor a margin.
                if (category.Value.Count == 0)
                    continue;
                int width = GetFlagColumnWidth(graphics, category.Key, category.Value);
                int y = rect.Y;
                // A callback that returns true stops the walk, and the width returned ends at the
                // right edge of the current column.
                if (visit(category.Key, null, new Rectangle(x, y, width, rowHeight)))
                    return x + width - rect.X;
                y += rowHeight;
                foreach (IFlag flag in category.Value)
                {
                    if (visit(category.Key, flag, new Rectangle(x, y, width, rowHeight)))
                        return x + width - rect.X;
                    y += rowHeight;
                }
                // Each column is followed by GlobalTextMargin, including the last. Example: rect.X
                // 10, widths 100 and 80, margin 5 gives x 10 → 115 → 200, so the result is 190.
                x += width + Value.Grid.GlobalTextMargin;
            }
            return x - rect.X;
        }

        /// <summary>
        /// Draws the flags column by column, each with its check box and parameter; the flag
        /// focusedSet/focusedFlag gets a focus frame. Returns the area drawn.
        /// </summary>
        public Rectangle DrawWithFocusElement(Graphics graphics, Rectangle rect, Color foreColor, PropertyEnumerator propEnum, string focusedSet, string focusedFlag)
        {
            // Bold underlined font for the category titles, disposed once the walk is done.
            Font boldFont = new Font(Value.Font, FontStyle.Bold | FontStyle.Underline);
            int width = LayoutFlags(graphics, propEnum, rect, (info, flag, row) =>
            {
                if (flag == null)
                {
                    TextRenderer.DrawText(graphics, info.Name + ":", boldFont, row, info.Color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                    return false;
                }
                // Square check box inset 2 px; with a row height of 20 it is 16 px at (X+2, Y+2).
                int box = row.Height - 4;
                Rectangle boxRect = new Rectangle(row.X + 2, row.Y + 2, box, box);
                ControlPaint.DrawCheckBox(graphics, boxRect, flag.CheckValue ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
                // The parameter width is measured for this flag alone, not for the whole column.
                int paramWidth = info.HasExtraParam ? GetFlagColumnParamWidth(graphics, info, new List<IFlag> { flag }) : 0;
                // The name gets what remains after the box, 6 px (2 px inset plus 4 px gap) and
                // the parameter. Example: width 150, box 16, parameter 40 leaves 88.
                Rectangle nameRect = new Rectangle(boxRect.Right + 4, row.Y, row.Width - box - 6 - paramWidth, row.Height);
                TextRenderer.DrawText(graphics, flag.Name, Value.Font, nameRect, foreColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                if (info.HasExtraParam)
                    DrawExtraParamField(graphics, propEnum, flag, new Rectangle(row.Right - paramWidth, row.Y, paramWidth, row.Height));
                // The focus frame covers the whole row and needs both the category name and the
                // flag name to match.
                if (info.Name == focusedSet && flag.Name == focusedFlag)
                    ControlPaint.DrawFocusRectangle(graphics, row);
                // Always false, so every cell is drawn.
                return false;
            });
            boldFont.Dispose();
            // Width comes from the layout; height is kept from rect.
            return new Rectangle(rect.X, rect.Y, width, rect.Height);
        }

        /// <summary>Finds the flag (its category and name) whose row holds the point.</summary>
        public bool GetFlagForPoint(PropertyEnumerator propEnum, Rectangle rect, Graphics graphics, Point point, ref IFlagInfo out_set, ref string out_flag)
        {
            IFlagInfo foundSet = null;
            string foundFlag = null;
            LayoutFlags(graphics, propEnum, rect, (info, flag, row) =>
            {
                // Title rows never count as hits.
                if (flag != null && row.Contains(point))
                {
                    foundSet = info;
                    foundFlag = flag.Name;
                    return true;
                }
                return false;
            });
            // When no flag row holds the point, the ref arguments stay as they were.
            if (foundSet == null)
                return false;
            out_set = foundSet;
            out_flag = foundFlag;
            return true;
        }
    }
}
