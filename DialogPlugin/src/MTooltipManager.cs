namespace AlreRio {
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Imaging;

    /// <summary>
    /// Runs one fading tooltip per control, stepped by Update. Fade-in lasts 500 ms and fade-out
    /// 300 ms; while the tip stays fully visible, the node's text is checked for changes every 1000
    /// ms.
    /// </summary>
    public class MTooltipManager
    {
        // parent control
        private Control m_Parent;

        // tooltip image
        private Bitmap m_ToolTipImage;

        // tooltip display delta
        private float m_TimerDelta;

        // timer duration
        private float m_MaxTimerVal;

        // show delay (for the first time the image is shown)
        private float m_Delay;

        // visibility state
        private ETooltipState m_TipState;

        // intrinsic bounds
        private Rectangle m_TipBounds;

        // tooltip cursor pos
        private float m_PosX;
        private float m_PosY;

        // source node of current image
        private MDialogNode m_Src;

        // debug tooltip
        private string m_PrevTooltip;
        private float m_ChangeDelta;

        /// <summary>
        /// Constructor
        /// </summary>
        public MTooltipManager(Control parent)
        {
            m_Parent = parent;
            m_ToolTipImage = null;
            m_TimerDelta = 0.0f;
            m_MaxTimerVal = 0.0f;
            m_Delay = 0.0f;
            m_TipState = ETooltipState.Hidden;
            m_PosX = 0.0f;
            m_PosY = 0.0f;
            m_Src = null;
            // This starts high so the first change check waits one full interval.
            m_ChangeDelta = 1000.0f;
            m_TipBounds = Rectangle.Empty;
        }

        /// <summary>
        /// Called each update
        /// </summary>
        public void Update(float elapsed)
        {
            // Converts seconds to ms. The show delay is used up first, and only the time left over
            // advances the fade timer. Example: 50 ms elapsed with 30 ms of delay left leaves 20
            // ms for the fade.
            if (m_TipState != ETooltipState.Hidden)
            {
                // time domain in ms
                float remainder = (elapsed * 1000.0f);

                // test if we're done waiting for the tip to show
                float initialDelay = m_Delay;
                if (remainder >= initialDelay)
                {
                    // just process this separately
                    remainder -= initialDelay;

                    // create visual if this is the first time ..
                    if (initialDelay != 0.0f)
                    {
                        // determine screen postion
                        Point p = Cursor.Position;
                        Point pos = m_Parent.PointToClient(p);
                        m_PosX = pos.X;
                        m_PosY = pos.Y + 16;
                        Size csz = m_Parent.ClientSize;
                        // The tip is placed 16 px below the cursor, or 16 px above it when that
                        // would fall off the bottom of the client area.
                        if (m_PosY > csz.Height)
                        {
                            m_PosY = pos.Y - 16;
                        }

                        if (m_TipState == ETooltipState.Showing)
                        {
                            CreateTooltipImage();
                        }
                    }

                    // notified used of init data consumption (note: this flag is used in three different areas)
                    m_Delay = 0.0f;

                    // process all of reminaing time
                    float d = m_TimerDelta + remainder;

                    // simple timer with max
                    m_TimerDelta = d;
                    float t = m_MaxTimerVal;
                    // The timer is clamped to its maximum, so Render's alpha never goes past 1
                    // while showing or below 0 while vanishing.
                    if (d >= t)
                    {
                        // cap delta
                        m_TimerDelta = t;

                        // destroy after vanish
                        if (m_TipState == ETooltipState.Vanishing)
                        {
                            if (m_ToolTipImage != null) m_ToolTipImage.Dispose();
                            m_ToolTipImage = null;
                            m_TipState = ETooltipState.Hidden;
                        }

                        // check for tooltip change
                        float cd = m_ChangeDelta;
                        // Only leftover time after the fade counts toward the change interval.
                        // VanishImage zeroes this value, so the next check follows right away, but
                        // it does nothing because the source is cleared.
                        cd -= remainder;
                        m_ChangeDelta = cd;
                        if (cd <= 0.0f)
                        {
                            CheckToolTipChange();
                        }
                    }

                    m_Parent.Invalidate();
                }
                else
                {
                    // Still waiting, so reduce the remaining delay and show nothing yet.
                    m_Delay = initialDelay - remainder;
                }
            }
        }

        /// <summary>
        /// Setup the tooltip
        /// </summary>
        public void SetToolTip(MDialogNode node, uint delay)
        {
            // A null node starts the fade-out rather than clearing at once.
            if (node != null)
            {
                // clear debug tip timer delta
                m_ChangeDelta = 1000.0f;

                // visual data
                m_Src = node;
                m_MaxTimerVal = 500.0f;
                m_Delay = (float)delay;

                // create tip if image already existed, but we must still delay it when visible (hence the test)
                if (m_ToolTipImage != null)
                {
                    // no delay when refreshing!
                    m_Delay = 0.0f;

                    // determine screen postion
                    Point p = Cursor.Position;
                    Point pos = m_Parent.PointToClient(p);
                    m_PosX = pos.X;
                    m_PosY = pos.Y + 16;
                    Size csz = m_Parent.ClientSize;
                    if (m_PosY > csz.Height)
                    {
                        m_PosY = pos.Y - 16;
                    }

                    // create tip
                    CreateTooltipImage();
                }

                // start show timer
                m_TipState = ETooltipState.Showing;
                // Resetting the timer restarts the fade-in from alpha 0, even when the image was
                // just refreshed.
                m_TimerDelta = 0.0f;
            }
            else
            {
                VanishImage();
            }
        }

        /// <summary>
        /// Start vanishing the image
        /// </summary>
        public void VanishImage()
        {
            // unlink source
            m_Src = null;

            // we're already vanishing... BAD, BAD!
            if (m_TipState != ETooltipState.Vanishing)
            {
                m_Delay = 0.0f;
                m_MaxTimerVal = 300.0f;
                // Start the fade-out from the opacity currently shown.
                m_TimerDelta = (m_TipState == ETooltipState.Showing) ? (1.0f - Math.Min(m_TimerDelta / 500.0f, 1.0f)) * 300.0f : 0.0f;
                m_TipState = ETooltipState.Vanishing;
                m_ChangeDelta = 0.0f;
            }
        }

        /// <summary>
        /// Render the tooltip
        /// </summary>
        public void Render(Graphics g)
        {
            if (m_ToolTipImage != null)
            {
                g.ResetTransform();

                // fade in/out over time
                ColorMatrix CM = new ColorMatrix();
                CM.Matrix00 = 1.0f;
                CM.Matrix11 = 1.0f;
                CM.Matrix22 = 1.0f;

                float a;
                if (m_TipState == ETooltipState.Showing)
                {
                    // These divisors must match the maximums set in SetToolTip (500) and
                    // VanishImage (300), or the alpha will not end at exactly 1 or 0.
                    a = m_TimerDelta / 500.0f;
                }
                else
                {
                    a = (float)(1.0 - (m_TimerDelta / 300.0));
                }

                CM.Matrix33 = a;
                CM.Matrix44 = 1.0f;

                // Only the alpha row is scaled. Example: 250 ms into the fade-in gives 0.5
                // opacity.
                System.Drawing.Imaging.ImageAttributes _IA = new System.Drawing.Imaging.ImageAttributes();
                _IA.SetColorMatrix(CM);

                // display image
                Rectangle r = new Rectangle((int)m_PosX, (int)m_PosY, m_TipBounds.Width, m_TipBounds.Height);
                // Only the measured text area is copied from the 512x512 bitmap.
                g.DrawImage(m_ToolTipImage, r, 0, 0, m_TipBounds.Width, m_TipBounds.Height, GraphicsUnit.Pixel, _IA);
            }
        }

        /// <summary>
        /// Just clear the tooltip immediately
        /// </summary>
        public void Clear()
        {
            m_Src = null;
            if (m_ToolTipImage != null) m_ToolTipImage.Dispose();
            m_ToolTipImage = null;
            m_TimerDelta = 0.0f;
            m_Delay = 0.0f;
            m_MaxTimerVal = 0.0f;
            m_TipState = ETooltipState.Hidden;
        }

        /// <summary>
        /// Slice text data up into a visible tooltip
        /// </summary>
        private void CreateTooltipImage()
        {
            if (m_ToolTipImage != null) m_ToolTipImage.Dispose();
            m_ToolTipImage = null;

            // The caller must set m_Src first; every caller here does so.
            Debug.Assert(m_Src != null, "No source node!");
            string sText = m_Src.GetToolTip();

            // no text
            if (String.IsNullOrEmpty(sText))
            {
                // Empty tooltip text fades out rather than drawing an empty box.
                VanishImage();
            }
            else
            {
                // record last tooltip text
                m_PrevTooltip = (string)sText.Clone();

                Rectangle recBounds = new Rectangle(0, 0, 512, 512);

                // create bitmap with raw tooltip data in it
                Bitmap bmp = new Bitmap(512, 512);
                Graphics g = Graphics.FromImage(bmp);
                g.PageUnit = GraphicsUnit.Pixel;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                // background color
                Color backColor = Color.LightYellow;
                g.Clear(backColor);

                StringFormat sf = new StringFormat();

                // just draw the text with the caption font
                RectangleF dstRect = recBounds;

                // Text is drawn into a fixed 512x512 area, and anything beyond that is clipped.
                g.DrawString(sText, System.Drawing.SystemFonts.CaptionFont, Brushes.Black, dstRect, sf);
                SizeF sizF = g.MeasureString(sText, System.Drawing.SystemFonts.CaptionFont);
                Size sz = new Size((int)sizF.Width, (int)sizF.Height);
                m_TipBounds.Size = sz;
                // The size is measured without wrapping, so long lines are capped at 512 px to
                // match the bitmap.
                m_TipBounds.Width = Math.Min(512, m_TipBounds.Width);
                m_TipBounds.Height = Math.Min(512, m_TipBounds.Height);

                // clean up
                sf.Dispose();
                g.Dispose();

                // ta daa!
                m_ToolTipImage = bmp;
            }
        }

        /// <summary>
        /// Check if the node has updated it's tooltip buffer
        /// </summary>
        private void CheckToolTipChange()
        {
            if (m_Src != null)
            {
                // retrieve last commited tooltip to reset change interval
                string newTip = m_Src.GetToolTip();
                // A change or a null tip rebuilds it after a short 200 ms delay.
                if (newTip == null || !m_PrevTooltip.Equals(newTip))
                {
                    SetToolTip(m_Src, 200u);
                }

                // reset change delta
                m_ChangeDelta = 1000.0f;
            }
        }
    }
}
