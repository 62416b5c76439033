/*
 * Abstract Windows Forms control base that keeps a play position, a zoom scale and a horizontal
 * view offset for a time-based asset, and draws through three off-screen bitmaps: the rendered
 * asset, the composited frame that OnPaint copies to the screen, and a prebuilt play position
 * marker. Subclasses supply the sample, screen and time mapping, the length, the scroll bar range
 * and RedrawView, which OnPaint calls on every paint. Zoom clicks, scrolling and mouse drags of
 * the play position are forwarded to each controller registered through
 * AddScaleableAssetSynchControl, so linked controls move together. CreateScaleableControls must
 * run before AddScaleableControls, which lays out and wires the zoom buttons and scroll bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using BelraLor.IO;

namespace Synchronization.Controls
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public abstract class ScaleableAssetSynchControl : System.Windows.Forms.Control, ISynchController
    {
        protected ScaleableAssetSynchControl()
        {
        }

        #region protectedData
        /// <summary>
        /// Backing delegates for the public events below; the protected On... methods raise them.
        /// </summary>
        protected EventHandler onScaleChanged;
        protected EventHandler onAssetChanged;
        protected EventHandler onLengthChanged;
        protected EventHandler onPlayPositionChanged;
        protected EventHandler onOffsetViewChanged;

        /// <summary>
        /// The play position is in frames and kept within 0..LengthInFrames by its setter; the view
        /// offset comes from the scroll bar value and is never left below 0 by its setter.
        /// </summary>
        protected int assetPlayPosition = 0;
        protected int assetViewOffsetX = 0;
        /// <summary>
        /// True while the mouse button is held on this or a linked control, so mouse moves keep
        /// moving the play position.
        /// </summary>
        private bool bPlayPositionDragged = false;

        protected System.Windows.Forms.Button scaleUp;
        protected System.Windows.Forms.Button scaleDown;
        protected System.Windows.Forms.HScrollBar horizontalScrollBar;

        /// <summary>
        /// Buffer 1 holds the rendered asset, buffer 2 the frame painted to the screen and buffer 3
        /// the marker image, and each Graphics draws into the bitmap with the same number. Buffers
        /// 1 and 2 are created in OnPaint and dropped in OnSizeChanged.
        /// </summary>
        protected Graphics _graphics1;
        protected Graphics _graphics2;
        protected Graphics _graphics3;
        protected Bitmap _backBuffer1;
        protected Bitmap _backBuffer2;
        protected Bitmap _backBuffer3;

        /// <summary>
        /// Shared text layout state: WaveControl reads textRect.Height as the top of its drawing
        /// area, so the last text laid out here or in a subclass sets that offset.
        /// </summary>
        protected System.Drawing.Rectangle textRect = new System.Drawing.Rectangle();
        protected System.Drawing.SizeF textSize = new SizeF();

        /// <summary>
        /// Linked controllers that receive the zoom, scroll and play position changes made on this
        /// control.
        /// </summary>
        protected List<ISynchController> m_SynchControls = new List<ISynchController>();

        /// <summary>
        /// Zoom factor, at least 1 once set through AssetScale; the zoom buttons halve or double
        /// it.
        /// </summary>
        private int assetScale = 128;
        private Color assetPenColor = Color.Black;
        /// <summary>
        /// Dirty flag that starts true, so a subclass's first redraw renders the asset; setting it
        /// true also raises AssetChangedEvent.
        /// </summary>
        private bool bAssetChanged = true;

        protected static SolidBrush lightGrayBrush = new SolidBrush(Color.LightGray);
        protected static SolidBrush lightBlackBrush = new SolidBrush(Color.Black);

        protected Font myFont = SystemFonts.DialogFont;       
        protected Color assetBackgroundColorInvalid = Color.LightGray;

        private Brush waveTickBrush = Brushes.LightGray;
        private bool bEnabledTicks = true;
        /// <summary>
        /// Spacing of the long ticks in seconds, compared against SampleToSeconds in RenderTicks.
        /// </summary>
        private float fTickSpacing = 0.25f;

        /// <summary>
        /// Shared by all instances; buildMarker sets its colour key to white, so the marker's white
        /// background is left out when DrawPositionMarker draws it.
        /// </summary>
        protected static System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
     
        #endregion

        #region events

        public event EventHandler AssetChangedEvent
        {
            add
            {
                onAssetChanged += value;
            }
            remove
            {
                onAssetChanged -= value;
            }
        }

        public event EventHandler ScaleChangedEvent
        {
            add
            {
                onScaleChanged += value;
            }
            remove
            {
                onScaleChanged -= value;
            }
        }

        public event EventHandler LengthChangedEvent
        {
            add
            {
                onLengthChanged += value;
            }
            remove
            {
                onLengthChanged -= value;
            }
        }

        public event EventHandler PlayPositionChangedEvent
        {
            add
            {
                onPlayPositionChanged += value;
            }
            remove
            {
                onPlayPositionChanged -= value;
            }
        }

        public event EventHandler OffsetViewChangedEvent
        {
            add
            {
                onOffsetViewChanged += value;
            }
            remove
            {
                onOffsetViewChanged -= value;
            }
        }


        /// <summary>
        /// Each raiser passes null as the EventArgs, so handlers must not read e.
        /// </summary>
        protected virtual void OnOffsetViewChanged()
        {
            if (onOffsetViewChanged != null)
                onOffsetViewChanged(this, null);
        }

        protected virtual void OnPlayPositionChanged()
        {
            if (onPlayPositionChanged != null)
                onPlayPositionChanged(this, null);
        }

        protected virtual void OnScaleChanged()
        {
            if (onScaleChanged != null)
                onScaleChanged(this, null);
        }


        protected virtual void OnAssetChanged()
        {
            if (onAssetChanged != null)
                onAssetChanged(this, null);
        }
        #endregion

        #region properties
        public bool PlayPositionDragged 
        {
            get { return bPlayPositionDragged; }
            set { bPlayPositionDragged = value; }
        }

        public int PlayPosition
        {
            get
            {
                return assetPlayPosition;
            }

            set
            {
                // Only a different raw value does anything. The value is then clamped to
                // 0..LengthInFrames before the event is raised and a repaint is requested.
                // Example: with 1000 frames, setting 1500 stores 1000.
                if (assetPlayPosition != value)
                {
                    assetPlayPosition = value;
                    if (assetPlayPosition < 0)
                        assetPlayPosition = 0;
                    if (assetPlayPosition > LengthInFrames)
                        assetPlayPosition = LengthInFrames;
                   
                    OnPlayPositionChanged();
                     
                    this.Invalidate();
                }


            }
        }

        public int AssetScale
        {
            get
            {
                return assetScale;
            }

            set
            {
                // The change test uses the unclamped value, so at scale 1 a zoom-in that computes
                // 0 raises ScaleChanged while the scale stays at 1.
                bool bChanged = (assetScale != value);
                assetScale = value;
                if (assetScale < 1)
                    assetScale = 1;
                if (bChanged)
                    OnScaleChanged();

                // Runs on every set, changed or not, so the subclass can fit the scroll range to
                // the new scale.
                this.RecalculateScrollBar();
                
            }
        }

        public bool AssetChanged
        {
            get
            {
                return bAssetChanged;
            }
            set
            {
                bAssetChanged = value;

                // Raised on each set to true, even if the flag was already true; setting false
                // raises nothing.
                if (bAssetChanged)
                    OnAssetChanged();

            }
        }

        public Color AssetPenColor
        {
            get
            {
                return assetPenColor;
            }

            set
            {
                assetPenColor = value;
                this.Invalidate();
            }
        }

        public int AssetViewOffsetX
        {
            get
            {
                return assetViewOffsetX;
            }
            set
            {
                // Negative values become 0. The change also marks the asset dirty, so the next
                // RedrawView re-renders it at the new offset.
                if (assetViewOffsetX != value)
                {
                    assetViewOffsetX = value;
                    if (assetViewOffsetX < 0)
                        assetViewOffsetX = 0;
                    OnOffsetViewChanged();
                    AssetChanged = true;
                    this.Invalidate();
                }
            }
        }

        public Brush WaveTickBrush
        {
            get
            {
                return waveTickBrush;

            }
            set
            {
                waveTickBrush = value;
                // Ticks are drawn into the rendered asset, so tick settings mark it dirty instead
                // of only repainting.
                AssetChanged = true;
                this.Invalidate();
            }
        }

        public float TickSpacing
        {
            get
            {
                return fTickSpacing;

            }
            set
            {
                fTickSpacing = value;
                AssetChanged = true;
                this.Invalidate();
            }
        }

        public bool EnabledTicks
        {
            get
            {
                return bEnabledTicks;

            }
            set
            {
                bEnabledTicks = value;
                AssetChanged = true;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Total asset length in frames; PlayPosition clamps against it.
        /// </summary>
        public abstract int LengthInFrames
        {
            get;
            set;
        }

        #endregion

        #region abstractMethods

        /// <summary>
        /// Used by the mouse handlers to turn a client X coordinate into a play position.
        /// </summary>
        public abstract int ScreenToSamplePosition(int nScreenPositionX);
        public abstract double SampleToSeconds(int nSample);
        /// <summary>
        /// Whatever RedrawView leaves in the second buffer is what OnPaint copies to the screen.
        /// </summary>
        public abstract void RedrawView();
        public abstract void RecalculateScrollBar();
        #endregion

        // Handling of scaleable scrolllbar.
        public void AddScaleableAssetSynchControl(ISynchController synchControl)
        {
            // There is no duplicate check, so a controller added twice receives each forwarded
            // call twice.
            m_SynchControls.Add(synchControl);
        }

        public void RemoveScaleableAssetSynchControl(ISynchController synchControl)
        {
            m_SynchControls.Remove(synchControl);
        }

        /// <summary>
        /// CreateScaleableControls must run first, because this configures the three fields created
        /// there. Positions are fixed for a 396 by 231 control: the buttons sit at x 0 and 17 and
        /// the bar runs from 34 to 396, all 17 pixels high at y 214 = 231 - 17. Bottom anchoring
        /// keeps them on the bottom edge after resizes. The children go into control, while the
        /// mouse handlers attach to this.
        /// </summary>
        protected void AddScaleableControls(ScaleableAssetSynchControl control)
        {

            Bitmap buttonUpIcon = Synchronization.Properties.Resources.ZoomIn;
            Bitmap buttonDownIcon = Synchronization.Properties.Resources.ZoomOut;

            
            this.scaleUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.scaleUp.Image = buttonUpIcon;
            this.scaleUp.Location = new System.Drawing.Point(0, 214);
            this.scaleUp.Name = "button1";
            this.scaleUp.Size = new System.Drawing.Size(17, 17);
            this.scaleUp.TabIndex = 0;
            this.scaleUp.UseVisualStyleBackColor = true;
            this.scaleUp.Click += new EventHandler(scaleUp_Click);

            // button2
            this.scaleDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.scaleDown.Image = buttonDownIcon;
            this.scaleDown.Location = new System.Drawing.Point(17, 214);
            this.scaleDown.Name = "button2";
            this.scaleDown.Size = new System.Drawing.Size(17, 17);
            this.scaleDown.TabIndex = 1;
            this.scaleDown.UseVisualStyleBackColor = true;
            this.scaleDown.Click += new EventHandler(scaleDown_Click);
            // hScrollBar1
            this.horizontalScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalScrollBar.Location = new System.Drawing.Point(34, 214);
            this.horizontalScrollBar.Name = "hScrollBar1";
            this.horizontalScrollBar.Size = new System.Drawing.Size(362, 17);
            this.horizontalScrollBar.TabIndex = 2;
            this.horizontalScrollBar.Scroll += new ScrollEventHandler(horizontalScrollBar_Scroll);

            control.Controls.Add(this.horizontalScrollBar);
            control.Controls.Add(this.scaleDown);
            control.Controls.Add(this.scaleUp);


            this.MouseDown += WaveControl_MouseDown;
            this.MouseUp += WaveControl_MouseUp;
            this.MouseMove += WaveControl_MouseMove;

        }

        protected void CreateScaleableControls()
        {
            this.scaleUp = new System.Windows.Forms.Button();
            this.scaleDown = new System.Windows.Forms.Button();            
            this.horizontalScrollBar = new System.Windows.Forms.HScrollBar();
        }


        /// <summary>
        /// Doubling the scale zooms out, since WaveControl treats the scale as frames per pixel
        /// column. Every linked controller then receives the same click, so all of them stay at one
        /// scale.
        /// </summary>
        public void scaleDown_Click(System.Object sender, System.EventArgs e)
        {
            AssetScale = AssetScale * 2;

            // scale all for this newly created control as well 
            // (Needed because we need to link all controls together)
            foreach (ISynchController synchControl in m_SynchControls)
                synchControl.scaleDown_Click(sender, e);
        }

        public void scaleUp_Click(System.Object sender, System.EventArgs e)
        {
            // Integer halving: 3 becomes 1, and 1 becomes 0, which the setter raises back to 1.
            AssetScale = AssetScale / 2;

            // scale all for this newly created control as well 
            // (Needed because we need to link all controls together)
            foreach (ISynchController synchControl in m_SynchControls)
                synchControl.scaleUp_Click(sender, e);
        }


        public void horizontalScrollBar_Scroll(System.Object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // Values outside the bar's range are ignored. Each linked controller gets the same
            // event args and checks e.NewValue against its own scroll bar range.
            if (e.NewValue >= horizontalScrollBar.Minimum && e.NewValue <= horizontalScrollBar.Maximum)
            {
                horizontalScrollBar.Value = e.NewValue;
                horizontalScrollBar.Refresh();


                AssetViewOffsetX = e.NewValue;
                // Marks the asset dirty even when the offset did not change, which the
                // AssetViewOffsetX setter alone would not do.
                AssetChanged = true;

                this.Invalidate();

                // scroll all for this newly created control as well 
                // (Needed because we need to link all controls together)
                foreach (ISynchController synchControl in m_SynchControls)
                    synchControl.horizontalScrollBar_Scroll(sender, e);
            }
        }


        /// <summary>
        /// Pressing starts a drag on this and all linked controls and moves every play position to
        /// the pressed column.
        /// </summary>
        private void WaveControl_MouseDown(object sender, MouseEventArgs e)
        {
            foreach (ISynchController synchControl in m_SynchControls)
                synchControl.PlayPositionDragged = true;

            this.PlayPositionDragged = true;
            UpdateMarkerWithScreenPosition(e.Location);

        }

        /// <summary>
        /// Releasing ends the drag everywhere and sets the final position once more.
        /// </summary>
        private void WaveControl_MouseUp(object sender, MouseEventArgs e)
        {
            foreach (ISynchController synchControl in m_SynchControls)
                synchControl.PlayPositionDragged = false;

            this.PlayPositionDragged = false;
            UpdateMarkerWithScreenPosition(e.Location);
       }

        private void WaveControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.PlayPositionDragged)
                UpdateMarkerWithScreenPosition(e.Location);
        }

      
        private void UpdateMarkerWithScreenPosition(System.Drawing.Point screenLocation)
        {
            // The setter clamps, so linked controls receive the clamped value rather than the raw
            // mapping. Each one goes through its own setter, which raises its own
            // PlayPositionChanged.
            PlayPosition = this.ScreenToSamplePosition(screenLocation.X);
            foreach(ISynchController synchControl in m_SynchControls)
                synchControl.PlayPosition = this.PlayPosition;
        }

        /// <summary>
        /// Both getters return the rendered-asset buffer, not the composited frame. They are null
        /// until the first paint with a nonzero size and again after each size change.
        /// </summary>
        public Graphics GetOwnerGraphics()
        {
            return _graphics1;
        }

        public Bitmap GetOwnerBitmap()
        {
            return _backBuffer1;
        }

        #region markerDrawing
        /// <summary>
        /// Redraws the marker at the X recorded by the other overload, shifted by offsetlocation,
        /// so it can be drawn onto another surface. Example: a 16 pixel wide marker, a last X of
        /// 100 and an offset of (10, 20) put its left edge at 100 - 8 - 10 = 82 and its top at -20.
        /// </summary>
        public void DrawPositionMarker(Graphics destination, System.Drawing.Point offsetlocation)
        {
            if (destination != null)
            {
                System.Drawing.Rectangle dstRect = new System.Drawing.Rectangle(lastXPosition - _backBuffer3.Width / 2 - offsetlocation.X, -offsetlocation.Y, _backBuffer3.Width, _backBuffer3.Height);
                destination.DrawImage(_backBuffer3, dstRect, 0, 0, _backBuffer3.Width, _backBuffer3.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                destination.Flush();
            }
        }

        public void DrawPositionMarker(Graphics destination, int xPosition, int yOffset, int ySize)
        {
            // Nothing is drawn until buildMarker has made the marker. The marker is centred on
            // xPosition and drawn from y 0; yOffset and ySize are only stored.
            if (destination != null && _backBuffer3 != null)
            {
                lastYOffset = yOffset;
                lastXPosition = xPosition;
                lastYSize = ySize;
                System.Drawing.Rectangle dstRect = new System.Drawing.Rectangle(xPosition - _backBuffer3.Width / 2, 0, _backBuffer3.Width, _backBuffer3.Height);
                destination.DrawImage(_backBuffer3, dstRect, 0, 0, _backBuffer3.Width, _backBuffer3.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                destination.Flush();
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the marker bitmap. It disposes any previous one, then, for a positive height,
        /// draws a vertical line in the current AssetPenColor with the down arrow at the top and
        /// the up arrow at the bottom, on white that the static colour key hides. It runs only from
        /// OnPaint when the buffers are recreated, so a later pen colour change shows in the marker
        /// only after the next size change.
        /// </summary>
        private void buildMarker(int ySize)
        {
            Bitmap markerImageUp = Synchronization.Properties.Resources.UpArrow;
            Bitmap markerImageDown = Synchronization.Properties.Resources.DownArrow;

            if (_graphics3 != null)
            {
                _backBuffer3.Dispose();
                _graphics3.Dispose();
                _backBuffer3 = null;
                _graphics3 = null;
            }

            // With zero or negative height no marker is built and _backBuffer3 stays null, which
            // makes the four-argument DrawPositionMarker skip drawing.
            if (ySize > 0)
            {
                imageAttributes.SetColorKey(Color.White, Color.White);
                _backBuffer3 = new Bitmap(markerImageUp.Width, ySize);
                if (_graphics3 != null)
                {
                    _graphics3.Dispose();
                }
                _graphics3 = Graphics.FromImage(_backBuffer3);

                if (_graphics3 != null)
                {
                    _graphics3.Clear(Color.White);

                    System.Drawing.Point pointA;
                    System.Drawing.Point pointB;

                    pointA = new System.Drawing.Point(markerImageUp.Width / 2, 0);
                    pointB = new System.Drawing.Point(markerImageUp.Width / 2, ySize);

                    Pen newPen = new Pen(assetPenColor);
                    _graphics3.DrawLine(newPen, pointA, pointB);
                    newPen.Dispose();

                        System.Drawing.Imaging.ImageAttributes imageAttributes;
                        System.Drawing.Rectangle dstRect;

                        // transparancy I suppose
                        imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                        // The top-left pixel colour of the arrow image is treated as transparent
                        // while the arrows are copied in.
                        imageAttributes.SetColorKey(markerImageUp.GetPixel(0, 0), markerImageUp.GetPixel(0, 0));

                        // up/down arrow
                        dstRect = new System.Drawing.Rectangle(0, 0, markerImageDown.Width, markerImageDown.Height);
                        _graphics3.DrawImage(markerImageDown, dstRect, 0, 0, markerImageDown.Width, markerImageDown.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                        dstRect = new System.Drawing.Rectangle(0, ySize - markerImageUp.Height, markerImageUp.Width, markerImageUp.Height);
                        _graphics3.DrawImage(markerImageUp, dstRect, 0, 0, markerImageUp.Width, markerImageUp.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                            

 
                    _graphics3.Flush();
                }
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Buffers are created lazily on the first paint with a positive size, and again after
            // OnSizeChanged drops them.
            if (_backBuffer1 == null)
            {
                if (this.Size.Height > 0)
                {
                    if (this.Size.Width > 0)
                    {
                        _backBuffer1 = new Bitmap(this.Size.Width, this.Size.Height);
                        _backBuffer2 = new Bitmap(this.Size.Width, this.Size.Height);

                        if (_graphics1 != null)
                        {
                            _graphics1.Dispose();
                            _graphics2.Dispose();
                        }
                        _graphics1 = Graphics.FromImage(_backBuffer1);
                        _graphics2 = Graphics.FromImage(_backBuffer2);
                        // The marker spans the height above the scroll bar.
                        buildMarker(this.Size.Height - this.horizontalScrollBar.Height);

                        // Placeholder frame: a gray background and a hint strip. RedrawView runs
                        // next and may draw over it.
                        _graphics2.Clear(assetBackgroundColorInvalid);

                        String info = "Specify an asset or asset length in the properties.";
                        if (info != null && info.Length > 0)
                        {
                            textSize = _graphics2.MeasureString(info, myFont);
                            textRect.Width = this.Size.Width;
                            textRect.Height = (int)textSize.Height + 1;
                            textRect.X = 0;
                            textRect.Y = 0;
                            _graphics2.FillRectangle(lightGrayBrush, textRect);
                            _graphics2.DrawString(info, myFont, lightBlackBrush, textRect);
                        }
                    }
                }
            }

            // Runs on every paint; subclasses use their dirty flags to decide how much to redraw.
            RedrawView();

            if (_backBuffer2 != null)
                e.Graphics.DrawImageUnscaled(_backBuffer2, 0, 0);
        }

        /// <summary>
        /// A resize marks the asset dirty and refits the scroll range to the new width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            AssetChanged = true;
            base.OnResize(e);
            this.RecalculateScrollBar();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Dropping the buffers makes the next OnPaint recreate them at the new size and
            // rebuild the marker.
            if (_backBuffer1 != null)
            {
                _graphics1.Dispose(); _graphics1 = null;
                _graphics2.Dispose(); _graphics2 = null;
                _backBuffer1.Dispose(); _backBuffer1 = null;
                _backBuffer2.Dispose(); _backBuffer2 = null;
                AssetChanged = true;
            }
            base.OnSizeChanged(e);
            this.RecalculateScrollBar();
        }

        /// <summary>
        /// Marker position last drawn by the four-argument DrawPositionMarker; only lastXPosition
        /// is read, by the other overload.
        /// </summary>
        private int lastXPosition = 0;
        private int lastYOffset = 0;
        private int lastYSize = 0;

        /// <summary>
        /// Called once per drawn column, left to right. bDrawShortLines alternates on every call,
        /// which gives a 2 pixel tick near the top and bottom edges on every second column. A long
        /// tick in wavePen is drawn at the first column whose time passes nCheckNextTimeStamp, and
        /// the threshold then moves on by TickSpacing. Example: with spacing 0.25 and threshold
        /// 0.25, the first column past 0.25 s gets a long tick and the threshold becomes 0.5. The
        /// threshold advances one step per column, so if each column spans more than the spacing,
        /// every column gets a long tick.
        /// </summary>
        public void RenderTicks(int yOffset, int ySize, int xPosition, 
            Pen wavePen, ref bool bDrawShortLines, ref double nCheckNextTimeStamp,
            ref System.Drawing.Point pointA, ref System.Drawing.Point pointB,
            int nSamplePosition)
        {

            
            // small lines at the top and bottom

            Pen tickPen = new Pen(waveTickBrush);

            if (bEnabledTicks)
            {
                if (bDrawShortLines == false)
                {
                    pointA.X = xPosition;
                    pointA.Y = yOffset + 5;
                    pointB.X = xPosition;
                    pointB.Y = yOffset + 7;
                    _graphics1.DrawLine(tickPen, pointA, pointB);
                    pointA.X = xPosition;
                    pointA.Y = yOffset + ySize - 7;
                    pointB.X = xPosition;
                    pointB.Y = yOffset + ySize - 9;
                    _graphics1.DrawLine(tickPen, pointA, pointB);
                }

                // long lines at each tick spacing
                if (this.SampleToSeconds(nSamplePosition) > nCheckNextTimeStamp)
                {
                    nCheckNextTimeStamp = nCheckNextTimeStamp + TickSpacing;
                    pointA.X = xPosition;
                    pointA.Y = yOffset + 5;
                    pointB.X = xPosition;
                    pointB.Y = yOffset + 10;
                    _graphics1.DrawLine(wavePen, pointA, pointB);

                    pointA.X = xPosition;
                    pointA.Y = yOffset + ySize - 7;
                    pointB.X = xPosition;
                    pointB.Y = yOffset + ySize - 13;
                    _graphics1.DrawLine(wavePen, pointA, pointB);

                }

                // Toggled only when ticks are enabled, so the caller's flag keeps its value while
                // ticks are off.
                bDrawShortLines = !bDrawShortLines;
            }
            
            tickPen.Dispose();

        }
    }
}
