/*
 * Waveform view built on ScaleableAssetSynchControl. Setting AssetName loads the named wave file.
 * Each paint renders one sample per pixel column into the first buffer, copies it into the second,
 * and overlays the title, a position readout and the play marker. Screen X and sample index map
 * through the view offset and scale, sample = (x + offset) * scale, and time is the sample's share
 * of the frame count times the length in seconds. Three dirty flags order the work: AssetChanged
 * forces a full re-render, while play position changes only set the information and marker flags,
 * so the cached waveform is reused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using Synchronization.Tools;

namespace Synchronization.Controls
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class WaveControl : ScaleableAssetSynchControl, ISynchControl
    {
        #region designer code
        private System.ComponentModel.Container components = null;
        #endregion
        #region protectedData
        private string assetName = "";

        private Synchronization.Tools.WaveFile waveFile = null;
        private Brush waveBackgroundBrush = Brushes.LightGray;
        private Brush waveBackground = Brushes.AliceBlue;
        private Color waveBackgroundColor = Color.White;
        private Color waveBackgroundColorInvalid = Color.LightGray;

        /// <summary>
        /// Dirty flags for the text overlay and the marker; a true AssetChanged in RedrawView sets
        /// both.
        /// </summary>
        private bool bAssetInformationChanged = true;
        private bool bAssetPositionMarkerChanged = true;
        #endregion
        #region Region Construction/destruction
        public WaveControl()
        {
            InitializeComponent();

            // Opaque skips background erasing, since OnPaint covers the client area from the
            // second buffer; ResizeRedraw repaints on every resize.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The scroll bar and buttons are created before AddScaleableControls configures them, and
        /// the final Size matches the fixed layout used there.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.ForeColor = Color.White;
            this.BackColor = Color.Black;

            this.Name = "WaveControl";

            CreateScaleableControls();
            this.SuspendLayout();

            AddScaleableControls(this);
          
            this.Size = new System.Drawing.Size(396, 231);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region synchronisation


        /// <summary>
        /// Fits the scroll range to the zoomed length and keeps the thumb at the same relative
        /// place. Example: 441000 frames at scale 128 give 3445 columns; minus a control width of
        /// 396, the maximum is 3049. An old value of 500 with an old maximum of 1000 becomes 500 /
        /// 1000 * 3049 = 1524. A wave narrower than the control gives a maximum of 1. Any exception
        /// is swallowed, leaving the bar as far as it got.
        /// </summary>
        public override void RecalculateScrollBar()
        {

            try
            {
                Size drawSize = this.Size;
                int xMax = (int)((float)LengthInFrames / (float)AssetScale) - drawSize.Width;
                if (xMax <= 1)
                    xMax = 1;

                int oldValue = this.horizontalScrollBar.Value;                
                int oldMax = this.horizontalScrollBar.Maximum;

                // Value is zeroed before the range changes, so it never lies outside the new
                // range.
                this.horizontalScrollBar.Value = 0;
                this.horizontalScrollBar.Maximum = xMax;
                this.horizontalScrollBar.Minimum = 0;
                this.horizontalScrollBar.SmallChange = 1;

                this.horizontalScrollBar.Value = (int)(((float)oldValue / (float)oldMax * (float)this.horizontalScrollBar.Maximum));

                this.horizontalScrollBar.Refresh();

                // Pushes the rescaled position into the view offset and forces a re-render.
                AssetViewOffsetX = this.horizontalScrollBar.Value;
                AssetChanged = true;
                this.Invalidate();
                

            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region publicProperties
        [Category("Data")]
        [Description("Internally loaded wave")]
        public string LoadedWaveName
        {
            get
            {
                if (waveFile != null)
                    if (waveFile.maindata != null)
                        return waveFile.maindata.FileName;


                return "";
            }
        }

        [Category("Data")]
        [Description("Length of the loaded wave (number of samples)")]
        public override int LengthInFrames
        {
            get
            {
                // Returns zero with no wave or no sample data; the setter ignores values because
                // the length comes from the file.
                if (waveFile != null)
                    if (waveFile.data != null)
                        return (int)waveFile.data.dwNumSamples;

                return 0;
            }
            set
            {
                // no set for temporal assets
            }
        }

        [Category("Data")]
        [Description("Length in second of the controllable asset")]
        public double LengthInSeconds
        {
            get
            {
                if (waveFile != null)
                    if (waveFile.data != null)
                        return waveFile.data.dSecLength;

                return 0;
            }
        }

        public double OffsetInViewInSeconds
        {
            get
            {
                // The offset is in pixel columns, so multiplying by the scale gives the first
                // visible sample.
                return this.SampleToSeconds((AssetViewOffsetX * this.AssetScale));
            }
            set
            {
                // Integer division rounds the offset down to whole columns.
                AssetViewOffsetX = (int)(this.SecondsToSample(value) / this.AssetScale);
            }
        }

        public double LengthInViewInSeconds
        {
            get
            {
                // The width is in pixels, so it is multiplied by the scale to get a sample count.
                return this.SampleToSeconds(this.Size.Width * this.AssetScale);
            }
        }

        public double PlayPositionInSeconds
        {
            get
            {
                return this.SampleToSeconds(PlayPosition);
            }
            set
            {
                PlayPosition = this.SecondsToSample(value);
            }
        }

       

        [Category("Layout")]
        [Description("Color of background")]
        public Brush WaveBackground
        {
            get
            {
                return waveBackground;
            }

            set
            {
                waveBackground = value;
                this.Invalidate();
            }
        }

        #endregion

        #region publicPropertiesWithSetables

        [Category("Data")]
        [Description("Name of the wave you want to load in this control")]
        [DefaultValue("")]
        [Browsable(true)]
        public string AssetName
        {
            get
            {
                return assetName;
            }

            set
            {
                // LoadWave makes a new WaveFile whenever the file exists, so setting the same name
                // again counts as a change, while a missing file with no wave already loaded
                // leaves AssetChanged false. The repaint here is requested only when a
                // LengthChangedEvent handler is attached.
                assetName = value;

                WaveFile oldWaveFile = waveFile;

                this.LoadWave(value);
                this.AssetChanged = (waveFile != oldWaveFile);
                if (this.AssetChanged && this.onLengthChanged != null)
                {
                    this.onLengthChanged(this, null);
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region publicMethods
        /// <summary>
        /// Example: x 10, offset 100 and scale 128 give (10 + 100) * 128 = 14080.
        /// </summary>
        public override int ScreenToSamplePosition(int nScreenPosition)
        {
            return (nScreenPosition + AssetViewOffsetX) * AssetScale;
        }

        public int SampleToScreenPosition(int nSamplePosition)
        {
            // Inverse with integer division: 14080 / 128 - 100 = 10. Samples within one column map
            // to the same X.
            return ((int)(nSamplePosition / AssetScale) - AssetViewOffsetX);
        }

        public override double SampleToSeconds(int nSamplePosition)
        {
            // Zero when no frames are loaded; otherwise the frame's fraction of the length times
            // the duration, divided in float. Example: frame 22050 of 44100 in a 1 s wave gives
            // 0.5.
            if (LengthInFrames > 0)
                return (float)nSamplePosition / (float)LengthInFrames * LengthInSeconds;
            return 0;
        }

        public int SecondsToSample(double fTime)
        {
            // Inverse of SampleToSeconds, truncated to a whole frame.
            return (int)((fTime/LengthInSeconds) * LengthInFrames);
        }

        protected override void OnPlayPositionChanged()
        { // additional redraws for wave information
            // Only the overlay and the marker are flagged, so a moving play position does not
            // re-render the waveform.
            AssetInformationChanged = true;
            AssetPositionMarkerChanged = true;
            base.OnPlayPositionChanged();
            
        }

        protected virtual void OnAssetChanged(EventArgs e)
        {
            RecalculateScrollBar();
            base.OnAssetChanged();
        }


        #endregion

        #region protectedMethods



        private void LoadWave(string fileName)
        {
            // A missing file clears the wave, which makes the lengths 0 and makes RedrawWave paint
            // the invalid background.
            if (BelraLor.IO.File.Exists((BelraLor.Path)fileName))
            {
                waveFile = new WaveFile();
                waveFile.Read(fileName);
            }
            else
                waveFile = null;

        }
        public bool AssetInformationChanged
        {
            get
            {
                return bAssetInformationChanged;
            }
            set
            {
                bAssetInformationChanged = value;                
            }
        }

        public bool AssetPositionMarkerChanged
        {
            get
            {
                return bAssetPositionMarkerChanged;
            }
            set
            {
                bAssetPositionMarkerChanged = value;
            }
        }

        /// <summary>
        /// The second buffer is rebuilt in layers: the clean waveform from the first buffer, then
        /// the text, then the marker. Copying the first buffer again whenever either overlay is
        /// dirty erases the old text and marker before they are redrawn.
        /// </summary>
        public override void RedrawView()
        {
            if (AssetChanged == true)
            {
                RedrawWave();
                this.AssetChanged = false;
                if (_backBuffer1 != null)
                    _graphics2.DrawImageUnscaled(_backBuffer1, 0, 0);
                // A fresh waveform has no overlays yet, so both are flagged.
                AssetPositionMarkerChanged = true;
                AssetInformationChanged = true;

            }


            if (AssetPositionMarkerChanged || AssetInformationChanged)
            {
                if(_backBuffer2 != null)
                    _graphics2.DrawImageUnscaled(_backBuffer1, 0, 0);
            }

            if (AssetInformationChanged)
            {
                RedrawWaveInformation();
                AssetInformationChanged = false;
            }

            if (AssetPositionMarkerChanged)
            {
                RedrawWavePositionMarker();
                AssetPositionMarkerChanged = false;
            }
        }

        /// <summary>
        /// Draws the file name as a full-width strip at the top left and the position readout
        /// right-aligned on the same row. Example: frame 22050 of a 44100 frame, 1 s wave gives
        /// "Frames: 22050 / 0.50 sec / 1.00 sec", and times under 0.01 print as 0.00. Both reuse
        /// textRect, and its final Height becomes the top offset that RedrawWave and the marker use
        /// on the next pass.
        /// </summary>
        private void RedrawWaveInformation()
        {
            if (_graphics2 != null)
            {
                if (waveFile != null)
                {

                    // write title
                    if (waveFile.maindata != null)
                    {
                        String titleInfo = waveFile.maindata.FileName;
                        if (titleInfo != null && titleInfo.Length > 0)
                        {
                            textSize = _graphics2.MeasureString(titleInfo, myFont);
                            textRect.Width = this.Size.Width;
                            textRect.Height = (int)textSize.Height + 1;
                            textRect.X = 0;
                            textRect.Y = 0;
                            _graphics2.FillRectangle(lightGrayBrush, textRect);
                            _graphics2.DrawString(titleInfo, myFont, lightBlackBrush, textRect);
                        }
                    }


                    if (waveFile.data != null)
                    {
                        double playPositionInSeconds = SampleToSeconds(PlayPosition);

                        string playPositionString = "Frames: " + PlayPosition.ToString() + " / ";
                        string playPositionStringInSeconds = (playPositionInSeconds >= 0.01) ? playPositionInSeconds.ToString("0.00 sec / ") : "0.00 sec / ";
                        string assetLengthString = LengthInSeconds.ToString("0.00 sec");

                        string waveInformation = playPositionString + playPositionStringInSeconds + assetLengthString;

                        if (waveInformation != null && waveInformation.Length > 0)
                        {
                            textSize = _graphics2.MeasureString(waveInformation, myFont);
                            textRect.Width = (int)textSize.Width + 1;
                            textRect.Height = (int)textSize.Height;
                            textRect.X = this.Size.Width - textRect.Width;
                            textRect.Y = 0;
                            _graphics2.FillRectangle(lightGrayBrush, textRect);
                            _graphics2.DrawString(waveInformation, myFont, lightBlackBrush, textRect);
                        }
                    }
                }
                _graphics2.Flush();
            }
        }

        private void RedrawWavePositionMarker()
        {
            // Only the X decides where the marker appears; the Y values are passed along and
            // stored by DrawPositionMarker.
            int yOffset = textRect.Height;
            int ySize = this.Size.Height - yOffset - horizontalScrollBar.Height;
            int xPosition = SampleToScreenPosition(PlayPosition);

            DrawPositionMarker(_graphics2, xPosition, yOffset, ySize);
        }
        /// <summary>
        /// Draws one sample per pixel column, the first sample of that column's range, as a
        /// polyline around the centre of the area between the text row and the scroll bar, with
        /// ticks from RenderTicks. Columns past the last frame are covered by a gray block.
        /// </summary>
        private void RedrawWave()
        {
            if (_graphics1 != null)
            {

                if (waveFile != null)
                {

                    _graphics1.Clear(waveBackgroundColor);

                    // height of drawn lines (not area)
                    int yOffset = textRect.Height;
                    int ySize = this.Size.Height-yOffset-horizontalScrollBar.Height;
                    int xPosition = 0;

                    System.Drawing.Point pointData = new System.Drawing.Point(xPosition, yOffset+(ySize / 2));
                    System.Drawing.Point previousPointData = pointData;
                    Pen wavePen = new Pen(this.AssetPenColor);

                    int nBufferSizeIndicator = -1; // when no indicator is set, then we are in the buffer

                    // Seeding from the offset parity puts short ticks on even absolute columns (x
                    // + offset), so they stay on the same content columns when the view scrolls by
                    // one.
                    bool bDrawShortLines = ((AssetViewOffsetX % 2) > 0);
                    double nCheckNextTimeStamp = this.TickSpacing;
                    // Advances the tick threshold past the first visible time, so long ticks land
                    // on multiples of TickSpacing. Example: a view starting at 1.1 s with spacing
                    // 0.25 gives a threshold of 1.25.
                    int sampleIndex = ScreenToSamplePosition(0);
                    while(SampleToSeconds(sampleIndex) > nCheckNextTimeStamp)
                        nCheckNextTimeStamp = nCheckNextTimeStamp + this.TickSpacing;
                    
                    System.Drawing.Point pointA = new Point(0,0);
                    System.Drawing.Point pointB = new Point(0,0);

                    if (waveFile.data != null)
                    {
                        // The divisor is four times the largest sample magnitude, so a full-scale
                        // sample reaches a quarter of the area height from the centre. Example: 16
                        // bits give 2 << 16 = 131072, and 32767 / 131072 is about 0.25.
                        float divide = (2L) << (int)(waveFile.format.dwBitsPerSample);
                        while (xPosition < this.Size.Width)
                        {

                            sampleIndex = ScreenToSamplePosition(xPosition);
                            if (sampleIndex < LengthInFrames)
                            {

                                // now it can only handle integers!!


                                float data = 0.0f;
                                // 8 and 16 bit samples come from shortArray and 24 and 32 bit
                                // samples from longArray; any other depth leaves 0, which draws a
                                // flat line.
                                switch (waveFile.format.dwBitsPerSample)
                                {
                                    case 8:
                                        data = (waveFile.data.shortArray[sampleIndex]);
                                        break;
                                    case 16:
                                        data = (waveFile.data.shortArray[sampleIndex]);
                                        break;
                                    case 24:
                                    case 32:
                                        data = (waveFile.data.longArray[sampleIndex]);
                                        break;
                                }
                                data = data / divide;

                                RenderWave(yOffset, ySize, xPosition, ref pointData, ref previousPointData, wavePen, data);
                                RenderTicks(yOffset, ySize, xPosition, wavePen, ref bDrawShortLines, ref nCheckNextTimeStamp, ref pointA, ref pointB, sampleIndex);
                            }
                            else
                            {
                                // Records the first column past the end of the wave.
                                if (nBufferSizeIndicator == -1)
                                    nBufferSizeIndicator = xPosition;
                            }

                            xPosition++;
                        }

                        if (nBufferSizeIndicator > -1)
                        {
                            // draw error color static
                            Point[] polygonPoints = new Point[4];
                            polygonPoints[0] = new Point(nBufferSizeIndicator, yOffset);
                            polygonPoints[1] = new Point(this.Size.Width, yOffset);
                            polygonPoints[2] = new Point(this.Size.Width, yOffset + ySize+1);
                            polygonPoints[3] = new Point(nBufferSizeIndicator, yOffset + ySize+1);
                            _graphics1.FillPolygon(waveBackgroundBrush, polygonPoints);
                        }

                        // draw last line
                        pointData = new Point(previousPointData.X + 1, yOffset + (ySize / 2));
                        _graphics1.DrawLine(wavePen, previousPointData, pointData);

                    }
                }
                else
                {
                    _graphics1.Clear(waveBackgroundColorInvalid);
                }

                _graphics1.Flush();
            }
        }

        /// <summary>
        /// Y is the centre of the area plus data times its height, so positive samples go downward
        /// because screen Y grows down. The first call connects from the starting point at the
        /// centre of column 0.
        /// </summary>
        private void RenderWave(int yOffset, int ySize, int xPosition, ref System.Drawing.Point point, ref System.Drawing.Point previousPoint, Pen wavePen, float data)
        {
            point.X = xPosition;
            point.Y = yOffset + (int)(ySize / 2 + ySize * data );
            _graphics1.DrawLine(wavePen, previousPoint, point);

            previousPoint = point;
        }
        #endregion      
    }
}
