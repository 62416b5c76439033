/*
 * Base class for one row of the details panel's property value list. It holds the parent list and
 * the property, plus an optional blueprint resource variable; when that variable is set,
 * subclasses display and edit it instead of the property. Setting Bounds calls the OnBoundsChanged
 * hook so that subclasses can recompute their layout. The default Draw fills the row, draws its
 * bottom separator and writes the value text inside a one-pixel inset, while each subclass decides
 * what a click does through OnClick.
 */
using System;
using System.Drawing;
using BelraLor.Property;
using DortaLor;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    internal abstract class PropertyListItem : IDisposable
    {
        #region Fields

        protected readonly PropertyValuesListControl parent;
        protected Property property;
        private Rectangle bounds;

        #endregion

        #region Public methods

        public abstract void OnClick(Point location);

        #endregion

        #region Properties

        public bool ReadOnly { get; set; }

        /// <summary>
        /// When this is non-null, Draw shows its Text instead of the property's value.
        /// </summary>
        public AnimationBlueprintVariable AnimationBlueprintResourceVariable { get; set; }

        public bool IsCategory
        {
            get { return property.IsCategory; }
        }

        /// <summary>
        /// Also used as the width of the separator pen.
        /// </summary>
        protected int ItemMargin
        {
            get { return 1; }
        }

        #endregion

        #region ctor

        protected PropertyListItem(PropertyValuesListControl parent, Property property)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            this.parent = parent;
            this.property = property;
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// Every assignment calls OnBoundsChanged, even when the rectangle is unchanged.
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                OnBoundsChanged();
            }
        }

        protected virtual void OnBoundsChanged()
        {
        }

        public void DrawSeparator(Graphics graphics)
        {
            // An empty rectangle means the row has no laid-out area, so nothing is drawn.
            if (Bounds.IsEmpty)
            {
                return;
            }

            using (var pen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor, ItemMargin))
            {
                // The line runs along the bottom edge and stops one pixel short of Right, which is
                // the first column outside the rectangle.
                graphics.DrawLine(pen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
            }
        }

        public virtual void Draw(Graphics graphics)
        {
            if (Bounds.IsEmpty)
            {
                return;
            }
            using (var backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
            {
                graphics.FillRectangle(backgroundBrush, Bounds);
            }
            
            DrawSeparator(graphics);

            using (var font = new Font("Segoe UI", 8.0F))
            using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
            using (var stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.LineLimit,
            })
            {
                // Inset by one pixel on each side; for example, bounds (0, 0, 200, 20) give a text
                // area at (1, 1) that is 198 by 18.
                var layoutRectangle = new RectangleF(1 + Bounds.X, Bounds.Y + 1, Bounds.Width - 2, Bounds.Height - 2);
                graphics.DrawString(
                    AnimationBlueprintResourceVariable != null
                        ? AnimationBlueprintResourceVariable.Text
                        : property.ValueAsString, font, textBrush, layoutRectangle, stringFormat);
            }
        }

        public virtual void Dispose()
        {
        }

        #endregion
    }
}
