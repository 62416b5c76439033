/*
 * Represents a serializable rectangular comment region with a caption bar above its body and a
 * square handle inside each corner. Bounds covers only the body; TitleBound and the four handle
 * rectangles are derived from it on every read, so moving or resizing only needs Bounds to change.
 * The constructor applies the defaults, and so does the OnDeserializing hook before stored members
 * are filled in, so members missing from stored data keep those defaults. Render draws the region
 * from Color, Comment and RenderFlag, lightening it for hover, drag or focus as the node renderer
 * does.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace NodeGraph
{
    [DataContract]
    public class NodeGroup : UIElement
    {
        /// <summary>
        /// Hidden from property grids; always reports NodeGroup.
        /// </summary>
        [Browsable(false)]
        public UIElementType UIElementType { get { return UIElementType.NodeGroup; } }

        /// <summary>
        /// Side length of each corner handle and height of the caption bar.
        /// </summary>
        private const float m_ResizeBoundSize = 20f;
        private const float m_TitleBoundHeight = 20f;

        private PointF m_MouseDownLocation { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public Color Color { get; set; }

        /// <summary>
        /// Color at half strength per channel with alpha 128; DarkOrange (255,140,0) gives
        /// (127,70,0).
        /// </summary>
        internal Color FillColor
        {
            get
            {
                return Color.FromArgb(128, (int)(Color.R * 0.5f), (int)(Color.G * 0.5f), (int)(Color.B * 0.5f));
            }
        }

        [DataMember]
        public RectangleF Bounds { get; set; }

        /// <summary>
        /// The four handles lie inside the body at its corners, so they overlap the body's edges.
        /// </summary>
        internal RectangleF ResizeBoundTopLeft
        {
            get
            {
                return new RectangleF(Bounds.Left, Bounds.Top, m_ResizeBoundSize, m_ResizeBoundSize);
            }
        }

        internal RectangleF ResizeBoundTopRight
        {
            get
            {
                return new RectangleF(Bounds.Right - m_ResizeBoundSize, Bounds.Top, m_ResizeBoundSize, m_ResizeBoundSize);
            }
        }

        internal RectangleF ResizeBoundBottomLeft
        {
            get
            {
                return new RectangleF(Bounds.Left, Bounds.Bottom - m_ResizeBoundSize, m_ResizeBoundSize, m_ResizeBoundSize);
            }
        }

        internal RectangleF ResizeBoundBottomRight
        {
            get
            {
                return new RectangleF(Bounds.Right - m_ResizeBoundSize, Bounds.Bottom - m_ResizeBoundSize, m_ResizeBoundSize, m_ResizeBoundSize);
            }
        }

        /// <summary>
        /// The caption bar sits directly above Bounds, outside it, at the same width.
        /// </summary>
        internal RectangleF TitleBound
        {
            get
            {
                return new RectangleF(Bounds.Left, Bounds.Top - m_TitleBoundHeight, Bounds.Width, m_TitleBoundHeight);
            }
        }

        /// <summary>
        /// Not a data member, so it is not stored; after deserialization it is Default.
        /// </summary>
        internal RenderFlag RenderFlag { get; set; }

        public NodeGroup(RectangleF rect)
        {
            // The defaults are applied first; the given rectangle then replaces the default
            // 100x100 bounds.
            InitializeValueTypes(default(System.Runtime.Serialization.StreamingContext));
            InitializeReferenceTypes(default(System.Runtime.Serialization.StreamingContext));

            Bounds = rect;
        }

        [System.Runtime.Serialization.OnDeserializing]
        void InitializeValueTypes(System.Runtime.Serialization.StreamingContext context)
        {
            Comment = "Add Comment Here...";
            Color = Color.DarkOrange;
            Bounds = new RectangleF(0, 0, 100, 100);
            RenderFlag = RenderFlag.Default;
        }

        [System.Runtime.Serialization.OnDeserialized]
        void InitializeReferenceTypes(System.Runtime.Serialization.StreamingContext context)
        {
        }

        protected void OnMouseDown(MouseEventArgs e)
        {
        }

        public void Render(PaintEventArgs e)
        {
            // The body is filled with the group colour at alpha 32, so anything drawn before it
            // stays visible beneath.
            Color fillColor = Color.FromArgb(32, Color.R, Color.G, Color.B);
            Color borderColor = this.Color;
            Color captionFontColor = Color.Black;

            // Hover, dragging or focus blends the border and caption bar halfway to white, so the
            // black bar becomes (127,127,127).
            if ((RenderFlag & (RenderFlag.Hover | RenderFlag.Dragging | RenderFlag.Focus)) > 0)
            {
                borderColor = Color.FromArgb((borderColor.R + 255) / 2, (borderColor.G + 255) / 2, (borderColor.B + 255) / 2);
                captionFontColor = Color.FromArgb((captionFontColor.R + 255) / 2, (captionFontColor.G + 255) / 2, (captionFontColor.B + 255) / 2);
            }

            using (SolidBrush fill_brush = new SolidBrush(fillColor))
            {
                e.Graphics.FillRectangle(fill_brush, Bounds);
            }

            using (SolidBrush brush = new SolidBrush(captionFontColor))
            {
                // The caption bar is filled with captionFontColor, and the comment is written over
                // it in white.
                e.Graphics.FillRectangle(brush, TitleBound);
            }

            e.Graphics.DrawString(Comment, NodeGraphConstants.TitleFont, Brushes.White, TitleBound.Location);

            e.Graphics.FillRectangle(Brushes.Black, ResizeBoundTopLeft);
            e.Graphics.FillRectangle(Brushes.Black, ResizeBoundTopRight);
            e.Graphics.FillRectangle(Brushes.Black, ResizeBoundBottomLeft);
            e.Graphics.FillRectangle(Brushes.Black, ResizeBoundBottomRight);

            // The outline encloses the caption bar and body together, truncated to whole units.
            // The line along Bounds.Top separates the two.
            using (Pen pen = new Pen(borderColor))
            {
                e.Graphics.DrawRectangle(pen, new Rectangle((int)Bounds.Left, (int)TitleBound.Top, (int)Bounds.Width, (int)(Bounds.Height + TitleBound.Height)));
                e.Graphics.DrawLine(pen, Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Top);
            }

            // Writes the current RenderFlag name at the body's top-left corner.
            e.Graphics.DrawString(RenderFlag.ToString(), SystemFonts.DefaultFont, Brushes.White, Bounds.Location);
        }
    }
}
