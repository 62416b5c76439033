using System;
using System.Drawing;
using Synchronization.Controls;

namespace DortaLor
{
    /// <summary>
    /// One block of the animation timeline: where it starts and ends, the line it sits on, and
    /// for text keys the event it stands for. The preview controls wrap it.
    /// </summary>
    public class AnimationData
    {
        public float Length { get; set; }
        public float Start { get; set; }
        public float End { get; set; }
        public float Offset { get; set; }
        public int SynchLine { get; set; }
        public bool Snapped { get; set; }
        public Rectangle ScreenRectangle { get; set; }
        public MAnimationEventProperties EventTypeProperties { get; set; }

        /// <summary>
        /// The type of the event the properties describe.
        /// </summary>
        public MAnimationTextkeyEventType EventType
        {
            get { return EventTypeProperties != null ? EventTypeProperties.GetEventType() : MAnimationTextkeyEventType.Default; }
        }
        private string m_Reference;

        public int BlockHeight
        {
            get { return 16; }
        }

        /// <summary>
        /// The last point clicked in the block, relative to the control.
        /// </summary>
        public Point ClickedPoint { get; private set; }

        public void MouseClicked(Point point)
        {
            ClickedPoint = point;
        }

        /// <summary>
        /// The name the block refers to, renamed when it is the old one.
        /// </summary>
        public string Reference
        {
            get { return m_Reference; }
            set { m_Reference = value; }
        }

        public void RenameReference(string oldReference, string newReference)
        {
            if (m_Reference == oldReference)
                m_Reference = newReference;
        }

        /// <summary>
        /// Draws the block as a filled rectangle with its name.
        /// </summary>
        public void Draw(Graphics graphics, string name, bool selected, byte alpha)
        {
            Rectangle rect = ScreenRectangle;
            using (Brush fill = new SolidBrush(Color.FromArgb(alpha, selected ? Color.Orange : Color.SteelBlue)))
            {
                graphics.FillRectangle(fill, rect);
            }
            graphics.DrawRectangle(Pens.Black, rect);
            if (!string.IsNullOrEmpty(name))
                graphics.DrawString(name, SystemFonts.DefaultFont, Brushes.Black, rect.Location);
        }
    }
}
