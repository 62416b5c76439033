/*
 * Hosts a stack of SynchTrackControl rows over a shared timeline and keeps three units in step:
 * asset frames (samples), seconds and screen pixels. Seconds come from frames through cached
 * reciprocals of LengthInFrames and LengthInSeconds, and pixels come from frames through
 * AssetScale and the pixel offset AssetViewOffsetX, which RecalculateScrollBar ties to the
 * horizontal scroll bar. Drawing is driven by dirty flags: RedrawView redraws the tick ruler into
 * the first back buffer only when AssetChanged is set, copies that buffer onto the second, then
 * overlays the play-time text and the position marker. Selection, update and preset notifications
 * from the tracks are forwarded to subscribers through five events, and RegisterSynchControl
 * publishes the control in SynchControlHelper.Hashes under its Name.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Security.Permissions;
using Synchronization.Controls.Data;

namespace Synchronization.Controls
{
    /// <summary>
    /// Summary description for SynchControl.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class SynchControl : ScaleableAssetSynchControl, ISynchControl, ISynchPointProvider
    {
        /// <summary>
        /// Handler signatures for the five events below; each receives this control as sender and
        /// arguments naming the track and the element concerned.
        /// </summary>
        public delegate void ElementDataUpdatedEventHandler(object sender, ElementUpdatedEventArgs e);
        public delegate void ElementDataSelectedEventHandler(object sender, ElementSelectionEventArgs e);
        public delegate void ElementDataDeselectedEventHandler(object sender, ElementSelectionEventArgs e);
        public delegate void ElementDataPresetOpenEventHandler(object sender, ElementPresetEventArgs e);
        public delegate void ElementDataPresetClosedEventHandler(object sender, ElementPresetEventArgs e);

        private int nLengthInFrames;

        /// <summary>
        /// Cached 1 / LengthInFrames so SampleToSeconds multiplies instead of dividing; it is
        /// refreshed only for positive lengths, so setting zero or a negative length keeps the
        /// previous value.
        /// </summary>
        private double n1DivLengthInFrames;

        /// <summary>
        /// Cached 1 / LengthInSeconds for SecondsToSample; it stays 0 until a positive length is
        /// set and keeps its last value when a non-positive one is set later.
        /// </summary>
        private double f1DivLengthInSeconds;

        private double fLengthInSeconds;

        private System.Drawing.Brush waveBackgroundBrush = Brushes.LightGray;

        private System.Drawing.Brush waveTickBrush = Brushes.LightGray;

        private Brush trackPenBrush = Brushes.Black;

        private Color waveBackgroundColor = Color.White;

        private int numberOfLinesPerTrack = 6;

        [NonSerialized]
        private ISynchPointProvider synchPointProvider;

        /// <summary>
        /// Default snap tolerance of 0.05, read and written through SnapSensitivity, whose
        /// XmlIgnore keeps it out of XML.
        /// </summary>
        [NonSerialized]
        private float fSnapSensitivity = 0.05f;

        private System.ComponentModel.Container components;

        [XmlIgnore]
        public ISynchPointProvider SynchPointProvider
        {
            get
            {
                return synchPointProvider;
            }

            set
            {
                synchPointProvider = value;
            }
        }

        /// <summary>
        /// Unlike the XmlIgnore properties, SynchControlDataSet is picked up by XmlSerializer;
        /// RegisterSynchControl recreates it if it has been set to null and stamps it with this
        /// control's Name.
        /// </summary>
        private Synchronization.Controls.Data.SynchControlData synchControlData =
            new Synchronization.Controls.Data.SynchControlData();

        public Synchronization.Controls.Data.SynchControlData SynchControlDataSet
        {
            get
            {
                return synchControlData;
            }

            set
            {
                synchControlData = value;
            }
        }

        /// <summary>
        /// Tracks in top-to-bottom order; GetNextControlPosition and RemoveElementTrackControl
        /// derive y positions from this order, and every broadcast (deselect, refresh, rename,
        /// enable) walks it.
        /// </summary>
        public List<SynchTrackControl> synchTrackControls = new List<SynchTrackControl>();

        [XmlIgnore]
        public int NumberOfLinesPerTrack
        {
            get
            {
                return numberOfLinesPerTrack;
            }
            set
            {
                numberOfLinesPerTrack = value;
            }
        }

        [XmlIgnore]
        public float SnapSensitivity
        {
            get
            {
                return fSnapSensitivity;
            }
            set
            {
                fSnapSensitivity = value;
            }
        }

        /// <summary>
        /// Gets/sets the  of the asset that should be displayed
        /// </summary>
        [Category("Data")]
        [Description("Length of the loaded wave (number of samples)")]
        public override int LengthInFrames
        {
            get
            {
                return nLengthInFrames;
            }

            set
            {
                // Unlike LengthInSeconds, this setter neither raises onLengthChanged nor marks the
                // view as changed.
                nLengthInFrames = value;

                if (nLengthInFrames > 0)
                {
                    n1DivLengthInFrames = 1.0 / nLengthInFrames;
                }
            }
        }

        /// <summary>
        /// Gets/sets the length od the asset in seconds
        /// </summary>
        [Category("Data")]
        [Description("Length in second of the controllable asset")]
        public double LengthInSeconds
        {
            get
            {
                return fLengthInSeconds;
            }
            set
            {
                fLengthInSeconds = value;

                if (fLengthInSeconds > 0.0)
                {
                    f1DivLengthInSeconds = 1.0 / fLengthInSeconds;
                }

                // onLengthChanged is declared in the base class; listeners receive null event
                // arguments.
                if (this.onLengthChanged != null)
                {
                    this.onLengthChanged(this, null);
                }

                // invalidates the drawing area
                this.AssetChanged = true;
                this.Invalidate();
            }
        }

        public double OffsetInViewInSeconds
        {
            get
            {
                // Converts the pixel offset to frames by multiplying by AssetScale: scale 4 and
                // offset 100 give frame 400, which is then turned into seconds.
                return this.SampleToSeconds(this.AssetViewOffsetX * this.AssetScale);
            }

            set
            {
                // Inverse of the getter, truncated to whole pixels: with 44100 frames per second
                // of asset and scale 4, 1.0 s gives 44100 / 4 = 11025.
                this.AssetViewOffsetX =
                    (int)(this.SecondsToSample(value) / (float)AssetScale);
            }
        }

        public double LengthInViewInSeconds
        {
            get
            {
                // The full control width in pixels times AssetScale gives the visible span in
                // frames, then seconds.
                return this.SampleToSeconds(Size.Width * this.AssetScale);
            }
        }

        protected override void OnPlayPositionChanged()
        {
            // Only the overlay flags are set, so the next RedrawView repaints the time text and
            // marker from the cached ruler buffer without redrawing the ticks.
            this.AssetInformationChanged = true;
            this.AssetPositionMarkerChanged = true;

            base.OnPlayPositionChanged();
        }

        public double PlayPositionInSeconds
        {
            get
            {
                return this.SampleToSeconds(this.PlayPosition);
            }
            set
            {
                // Truncates to a whole frame, so reading the property back can give a slightly
                // smaller time than was set.
                this.PlayPosition = this.SecondsToSample(value);
            }
        }


        /// <summary>
        /// Gets/sets the pen to be used for drawing the waveform
        /// </summary>
        [Category("Layout")]
        [Description("Color of track ticks")]
        public Brush TrackPenBrush
        {
            get
            {
                return this.trackPenBrush;
            }

            set
            {
                // RedrawElementTrack reads this brush only when AssetChanged is set; this setter
                // invalidates without setting that flag.
                this.trackPenBrush = value;
                this.Invalidate();
            }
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
        /// Both flags start true so the first RedrawView paints the time text and marker.
        /// </summary>
        private bool bAssetInformationChanged = true;

        private bool bAssetPositionMarkerChanged = true;

        public SynchControl()
        {
            controlDelegate = new Synchronization.Controls.Data.ElementControlDelegate();

            // The single list that GetSynchPoints clears and refills on every call.
            synchPoints = new List<float>();

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Opaque stops Windows Forms from painting the background before each paint;
            // ResizeRedraw repaints the whole control whenever its size changes.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Publishes this control under its current Name, replacing any control already registered
        /// with that name; renaming the control later leaves the old key in the dictionary, so this
        /// is meant to run once Name is final.
        /// </summary>
        public void RegisterSynchControl()
        {
            if (!SynchControlHelper.Hashes.ContainsKey(this.Name))
            {
                SynchControlHelper.Hashes.Add(this.Name, this);
            }
            else
            {
                SynchControlHelper.Hashes[this.Name] = this;
            }

            if (synchControlData == null)
            {
                synchControlData = new Synchronization.Controls.Data.SynchControlData();
            }

            synchControlData.ParentName = this.Name;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers and references are dropped whether disposing is true or false; only the
            // designer components depend on the flag.
            controlDelegate.Dispose();

            synchTrackControls = null;
            synchPoints = null;
            SynchPointProvider = null;
            synchControlData = null;
            onElementUpdated = null;
            onElementSelected = null;
            onElementDeselected = null;
            onElementPresetOpen = null;
            onElementPresetClosed = null;

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            //
            // WaveControl
            //
            this.ForeColor = System.Drawing.Color.White;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "WaveControl";

            this.CreateScaleableControls();

            this.SuspendLayout();

            this.AddScaleableControls(this);

            this.Size = new System.Drawing.Size(396, 231); //default
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Adds the track to synchTrackControls at (0, 0) but, unlike the overload taking a Point,
        /// not to this control's Controls collection.
        /// </summary>
        public SynchTrackControl CreateElementTrackControl(int numberOfLines)
        {
            SynchTrackControl control = new SynchTrackControl(this, numberOfLines);

            SynchControlDataSet.ParentName = this.Name;

            synchTrackControls.Add(control);

            control.Location = new Point(0, 0);

            return control;
        }


        public SynchTrackControl CreateElementTrackControl(Point p, int numberOfLines)
		{
            SynchTrackControl control = new SynchTrackControl(this, numberOfLines);

            SynchControlDataSet.ParentName = this.Name;

            synchTrackControls.Add(control);

			control.Location = p;
			this.Controls.Add(control);

			return control;
		}


        /// <summary>
        /// Detaches every track from Controls before clearing the list; the track controls
        /// themselves are not disposed here.
        /// </summary>
        public void RemoveAllElementTrackControls()
        {
            foreach (SynchTrackControl control in synchTrackControls)
            {
                this.Controls.Remove(control);
            }

            synchTrackControls.Clear();
        }


		/// <summary>
		/// Each remaining track is restacked from y = 0 downward using the running sum of
		/// heights.
		/// </summary>
		public void RemoveElementTrackControl(string trackName)
		{
			int y = 0;
			foreach( SynchTrackControl control in synchTrackControls.ToArray() )
			{
				// nach oben verschieben
				control.Location = new Point(control.Location.X, y );
							
				// A matching track is still moved to the current y, but y is not advanced past it,
				// so the next track takes its slot; every track with this name is removed, not
				// just the first. With heights 40, 50 and 60, removing the middle one leaves
				// tracks at y 0 and 40.
				if( control.ElementTrackDataSet.TrackName == trackName )
				{
					this.Controls.Remove(control);
					// The loop runs over a copy, so removing from the list here is safe.
					synchTrackControls.Remove(control);
					continue;
				}
				
				y += control.Height;
			}
		}

			
		public void RenameElementTrackControl(string oldTrackName, string newTrackName)
		{
            // trick: make sure that any dependent elements
            //        are renamed as well, if there are any
            foreach (SynchTrackControl control in synchTrackControls)
            {
                foreach (IElementData data in control.ElementTrackDataSet.GetElements())
                {
                    data.RenameReference(oldTrackName, newTrackName);
                }
                 
                // All tracks carrying oldTrackName are renamed, because the loop does not stop at
                // the first match.
                if (control.ElementTrackDataSet.TrackName == oldTrackName)
                {
                    control.ElementTrackDataSet.TrackName = newTrackName;
                }
            }
		}
			
		
		/// <summary>
		/// Switches all tracks (bitmap) (dis)abled
		/// </summary>
		/// <param name="enabled"></param>
		public void SetTrackControlsEnabled(bool enabled)
		{
			foreach( SynchTrackControl control in synchTrackControls )
			{
				control.Enabled = enabled;
			}
		}
			


		/// <summary>
		/// Calculates the next control position
		/// </summary>
		public Point GetNextControlPosition()
		{
			Point new_pos = new Point(0, 30); // the y position of the first control is 30.

			int padding = 0;


			foreach( SynchTrackControl control in synchTrackControls )
			{
				// Adds each track's height to the start of 30, so two 50-pixel tracks give (0,
				// 130); with padding 0 the tracks touch.
				new_pos.Y += control.Height + padding;
			}

			return new_pos;
		}


		/// <summary>
		/// Recalculates the scroll bar so that all elements exactly fit
		/// </summary>
		public override void RecalculateScrollBar()
		{
			try
			{
				Size size = this.Size;
				
				// Scroll range in pixels: the asset's width at the current scale minus the visible
				// width, at least 1. For example, 10000 frames at scale 4 in a 396-pixel control
				// give 2500 - 396 = 2104.
				int maxBarSize = (int) ((float) LengthInFrames / (float) AssetScale) - this.Size.Width;
				
				if( maxBarSize <= 1 ) 
					maxBarSize = 1;
				
				int oldBarValue = this.horizontalScrollBar.Value;
				int oldBarMaxValue = this.horizontalScrollBar.Maximum;
				
				// Value is zeroed before Maximum changes so it never lies outside the new range,
				// which ScrollBar rejects with an exception.
				this.horizontalScrollBar.Value = 0;
				
				// adjust the maximum to the new value
				this.horizontalScrollBar.Maximum = maxBarSize;
				this.horizontalScrollBar.Minimum = 0;
				this.horizontalScrollBar.SmallChange = 1;
                // Restores the old relative position: value 500 of maximum 1000 becomes 0.5 × 2104
                // = 1052.
                this.horizontalScrollBar.Value = (int)((float)oldBarValue / (float)oldBarMaxValue * this.horizontalScrollBar.Maximum);
                this.horizontalScrollBar.Refresh();

                // draw the control new because the scrollbar position has moved
				AssetViewOffsetX = horizontalScrollBar.Value;
				AssetChanged = true;
				Invalidate();
			}
			catch (Exception)
			{
			}
		}
						

		/// <summary>
		/// Calculates the game time depending on the position in the wave
		/// </summary>
		/// <param name="nScreenPosition">scroll bar offset</param>
		/// <returns>game time</returns>
		public override int ScreenToSamplePosition(int nScreenPosition)
		{	
			// Pixel column to frame: screen 10, offset 100 and scale 4 give (10 + 100) × 4 = 440.
			return ( nScreenPosition + AssetViewOffsetX ) * AssetScale;
		}


		/// <summary>
		/// Calculates the screen position depending on the given game time
		/// </summary>
		/// <param name="nSamplePosition">game time</param>
		/// <returns>scroll bar offset</returns>
		public int SampleToScreenPosition(int nSamplePosition)
		{	
			// Inverse of ScreenToSamplePosition: 440 / 4 - 100 = 10; frames between multiples of
			// AssetScale truncate toward zero before the offset is subtracted.
			return (int) ( (float) nSamplePosition / (float) AssetScale ) - AssetViewOffsetX;
		}


        public override double SampleToSeconds(int nSamplePosition)
        {
            // Scales by the cached reciprocal: frame 22050 of a 44100-frame, 1.0-second asset
            // gives 22050 × (1 / 44100) × 1.0 = 0.5 s. The frame is cast to float first.
            return (float) nSamplePosition * n1DivLengthInFrames * LengthInSeconds;
        }

        public int SecondsToSample(double fTime)
        {
            // Truncates toward zero: 0.5 s of the same asset gives 0.5 × 1.0 × 44100 = 22050;
            // until LengthInSeconds has been set to a positive value the reciprocal is 0 and every
            // time maps to frame 0.
            return (int)(fTime * f1DivLengthInSeconds * LengthInFrames);
        }



        /// <summary>
        /// Explicit accessors store handlers in the private delegate fields, which Dispose resets;
        /// the On... methods below invoke them.
        /// </summary>
        public event ElementDataUpdatedEventHandler ElementUpdated
        {
            add
            {
                this.onElementUpdated += value;
            }

            remove
            {
                this.onElementUpdated -= value;
            }
        }

        public event ElementDataSelectedEventHandler ElementSelected
        {
            add
            {
                this.onElementSelected += value;
            }

            remove
            {
                this.onElementSelected -= value;
            }
        }

        public event ElementDataDeselectedEventHandler ElementDeselected
        {
            add
            {
                this.onElementDeselected += value;
            }

            remove
            {
                this.onElementDeselected -= value;
            }
        }

        public event ElementDataPresetOpenEventHandler ElementPresetOpen
        {
            add
            {
                this.onElementPresetOpen += value;
            }

            remove
            {
                this.onElementPresetOpen -= value;
            }
        }


        public event ElementDataPresetClosedEventHandler ElementPresetClosed
        {
            add
            {
                this.onElementPresetClosed += value;
            }

            remove
            {
                this.onElementPresetClosed -= value;
            }
        }

        protected virtual void OnAssetChanged(EventArgs e)
        {
            // Recomputes the scroll range for the new asset before the base class handles the
            // change.
            RecalculateScrollBar();
            base.OnAssetChanged();
        }


        public virtual void OnElementDeselected(SynchTrackControl animationTrackControl, IElementData elementData)
        {
            // Nothing is raised when there are no subscribers or the element is null.
            if ( this.onElementDeselected != null && elementData != null)
            {
                this.onElementDeselected(
                    this,
                    new ElementSelectionEventArgs(animationTrackControl, elementData));
            }
        }

        public virtual void OnElementUpdated(SynchTrackControl animationTrackControl, IElementData elementData)
        {
            if (this.onElementUpdated != null && elementData != null)
            {
                this.onElementUpdated(
                    this,
                    new ElementUpdatedEventArgs(animationTrackControl, elementData));
            }
        }

        public virtual void OnElementSelected(SynchTrackControl selectedSynchTrackControl, IElementData elementData)
        {
            // The whole step, including deselecting other tracks, is skipped unless someone
            // handles ElementSelected and elementData is not null.
            if (onElementSelected != null && elementData != null)
            {
                // deselect what was selected before
                foreach (SynchTrackControl synchTrackControl in synchTrackControls)
                {
                    // Each other track that holds a selection raises ElementDeselected, loses its
                    // selection and is marked for repaint, so after this loop no track but the
                    // selecting one holds a selected element.
                    if (synchTrackControl != selectedSynchTrackControl &&
                        synchTrackControl.ElementTrackDataSet.SelectedElement != null)
                    {
                        this.OnElementDeselected(
                            synchTrackControl,
                            synchTrackControl.ElementTrackDataSet.SelectedElement);

                        synchTrackControl.ElementTrackDataSet.SelectedElement = null;

                        synchTrackControl.AssetChanged = true;
                        synchTrackControl.Invalidate();

                    }
                }

                onElementSelected(
                    this,
                    new ElementSelectionEventArgs(selectedSynchTrackControl, elementData));
            }
        }


        internal void OnElementPresetOpen(SynchTrackControl synchTrackControl, IElementData elementData)
        {
            // Called by tracks in the same assembly; nothing is raised when unsubscribed or when
            // elementData is null, as with OnElementPresetClosed.
            if (onElementPresetOpen != null && elementData != null)
            {
                onElementPresetOpen(
                    this,
                    new ElementPresetEventArgs(synchTrackControl, elementData));
            }
        }


        internal void OnElementPresetClosed(SynchTrackControl synchTrackControl, IElementData elementData)
        {
            if (onElementPresetClosed != null && elementData != null)
            {
                onElementPresetClosed(
                    this,
                    new ElementPresetEventArgs(synchTrackControl, elementData));
            }
        }


        /// <summary>
        /// Unlike OnElementSelected, this clears selections whether or not anyone handles
        /// ElementDeselected, because OnElementDeselected makes its own null check.
        /// </summary>
        public void DeselectAllElements()
        {
            foreach (SynchTrackControl synchTrackControl in synchTrackControls)
            {
                if (synchTrackControl.ElementTrackDataSet.SelectedElement != null)
                {
                    this.OnElementDeselected(
                        synchTrackControl,
                        synchTrackControl.ElementTrackDataSet.SelectedElement);

                    synchTrackControl.ElementTrackDataSet.SelectedElement = null;

                    synchTrackControl.AssetChanged = true;
                    synchTrackControl.Invalidate();
                }
            }
        }

        public void UpdateAllElementTracks()
        {
            // Marks every track as changed and invalidates it, so each one repaints.
            foreach (SynchTrackControl synchTrackControl in synchTrackControls)
            {
                synchTrackControl.AssetChanged = true;
                synchTrackControl.Invalidate();
            }
        }


        /// <summary>
        /// Renders the control area if necessary
        /// </summary>
        public override void RedrawView()
        {
            // A ruler redraw also dirties the overlays, so both overlay flags are set to repaint
            // the text and marker over the new buffer.
            if (AssetChanged)
            {
                this.RedrawElementTrack();

                AssetChanged = false;
                AssetPositionMarkerChanged = true;
                AssetInformationChanged = true;
            }

            // display the actual bitmaps only
            if (AssetPositionMarkerChanged || AssetInformationChanged)
            {
                // Copying the ruler buffer overwrites the previous text and marker before they are
                // drawn again below; the order ruler, copy, text, marker is therefore required.
                if (_backBuffer1 != null)
                {
                    _graphics2.DrawImageUnscaled(_backBuffer1, 0, 0);
                }
            }


            // display every xx msec the elapsed time and the remaining time
            if (AssetInformationChanged)
            {
                this.RedrawTrackTimeInformation();
                AssetInformationChanged = false;
            }

            if (AssetPositionMarkerChanged)
            {
                this.RedrawPositionMarker();

                AssetPositionMarkerChanged = false;

                // repaint all controls so that they can draw their position 
                // ticks correctly
                foreach (SynchTrackControl control in this.synchTrackControls)
                {
                    control.Refresh();
                }
            }
        }

        private void RedrawTrackTimeInformation()
        {
            if (_graphics2 != null)
            {
                double fSeconds = SampleToSeconds(PlayPosition);

                // Times under 0.01, negatives included, show as 0.00 sec; otherwise 3.456 becomes
                // "3.46 sec", and with a 10-second asset the label reads "3.46 sec / 10.00 sec".
                string my_s0 =
                (fSeconds >= 0.01) ?
                fSeconds.ToString("0.00 sec") :
                "0.00 sec";

                string my_s1 = LengthInSeconds.ToString("0.00 sec");

                string my_s2 = my_s0 + " / " + my_s1;

                if (my_s2 != null && my_s2.Length > 0)
                {
                    // textRect is kept in the field because RedrawPositionMarker and
                    // RedrawElementTrack use its height as the height of the top time strip.
                    textSize = _graphics2.MeasureString(my_s2, myFont);

                    textRect.Width = (int)(textSize.Width) + 1;
                    textRect.Height = (int)(textSize.Height);

                    // Right-aligns the label at the top edge; the strip behind it is widened to
                    // the full control width and filled first, so earlier text is covered.
                    textRect.X = Size.Width - textRect.Width;
                    textRect.Y = 0;


                    Rectangle topBackGroundRect = new Rectangle(
                        textRect.X,
                        textRect.Y,
                        textRect.Width,
                        textRect.Height);

                    topBackGroundRect.Width = Size.Width;
                    topBackGroundRect.X = 0;

                    _graphics2.FillRectangle(
                        ScaleableAssetSynchControl.lightGrayBrush,
                        topBackGroundRect);
                    _graphics2.FillRectangle(
                        ScaleableAssetSynchControl.lightGrayBrush,
                        textRect);
                    _graphics2.DrawString(my_s2, myFont, ScaleableAssetSynchControl.lightBlackBrush, textRect);
                }

                _graphics2.Flush();
            }
        }


        private void RedrawPositionMarker()
        {
            int textRectHeight = textRect.Height;
            // The marker spans from below the time strip down to the scroll bar: a 231-pixel
            // control with a 15-pixel strip and a 17-pixel scroll bar leaves 199.
            int height = (Size.Height) -
                         textRectHeight -
                         horizontalScrollBar.Height;

            int x = SampleToScreenPosition(PlayPosition);
            DrawPositionMarker(_graphics2, x, textRectHeight, height);
        }


        /// <summary>
        /// Draws the tracks
        /// </summary>
        private void RedrawElementTrack()
        {
            if (_graphics1 != null)
            {
                // A non-positive length clears the buffer to assetBackgroundColorInvalid instead
                // of drawing ticks.
                if (LengthInSeconds > 0.0)
                {
                    _graphics1.Clear(waveBackgroundColor);

                    int textRectHeight = textRect.Height;

                    int height = (Size.Height) -
                                 textRectHeight -
                                 horizontalScrollBar.Height;

                    int x = 0;

                    // Created for each redraw and disposed after the column loop.
                    Pen onSecondsRulerPen = new Pen(trackPenBrush);

                    // The initial alternation state is the parity of the pixel offset; RenderTicks
                    // receives it by reference.
                    bool bOddNumber = ((AssetViewOffsetX % 2) > 0);

                    // for the first visible second 
                    double time_in_seconds = TickSpacing;
                    int nSampleAtPosition = ScreenToSamplePosition(0);

                    // Advances to the first tick at or after the time under the left edge: with
                    // TickSpacing 1 and 2.3 s at x = 0, the first tick is at 3 s.
                    while (SampleToSeconds(nSampleAtPosition) > time_in_seconds)
                    {
                        time_in_seconds += TickSpacing;
                    }

                    // draw ticks for each second and in the middle every second tick
                    Point ptOldTickBottom = new Point(0, 0);
                    Point ptOldTickTop = new Point(0, 0);

                    // Walks every pixel column of the control, one at a time.
                    while (x < Size.Width)
                    {
                        nSampleAtPosition = ScreenToSamplePosition(x);

                        // this asset ends at excactly LengthInFrames;
                        // forbid time to be negative or greater that this asset can provide
                        double render_time_in_seconds = SampleToSeconds(nSampleAtPosition);
                        // Columns before time 0 are clamped to 0.
                        if (render_time_in_seconds < 0.0) 
                            render_time_in_seconds = 0.0;

                        // Columns at or past LengthInSeconds get no ticks but still advance x, so
                        // nothing is drawn beyond the end of the asset.
                        if (render_time_in_seconds < LengthInSeconds)
                        {
                            // The tick time, alternation flag and previous tick points are passed
                            // by reference, so whatever RenderTicks changes carries over to the
                            // next column.
                            this.RenderTicks(
                                textRectHeight,
                                height,
                                x,
                                onSecondsRulerPen,
                                ref bOddNumber,
                                ref time_in_seconds,
                                ref ptOldTickBottom,
                                ref ptOldTickTop,
                                nSampleAtPosition);
                        }
                        x++;
                    }

                    onSecondsRulerPen.Dispose();
                }
                else // else no wave data has been loaded
                {
                    _graphics1.Clear(assetBackgroundColorInvalid);
                }
                _graphics1.Flush();
            }
        }


        List<float> synchPoints;

        public List<float> GetSynchPoints(IElementData animationData)
        {
            // The same list instance is cleared and returned on every call, so a caller holding an
            // earlier result sees it replaced by the next call.
            synchPoints.Clear();

            foreach (SynchTrackControl control in synchTrackControls)
            {
                // Concatenates each track's points in track order; duplicates across tracks are
                // kept.
                synchPoints.AddRange(control.GetSynchPoints(animationData));
            }

            return synchPoints;
        }


        public void ScaleBestFit()
        {
            // Resets the scale to 1, so with zero frames or zero width the scale stays 1.
            AssetScale = 1;

            if ((LengthInFrames == 0) || (Size.Width == 0))
                return;

            while (AssetScale > 1 && (int)((float)LengthInFrames / (float)AssetScale) < Size.Width)
            {
                AssetScale /= 2;
            }

            // Doubles until the scaled asset fits the width: 10000 frames in 396 pixels go through
            // 1, 2, ... 16 (625 pixels) to 32, where 10000 / 32 = 312 fits.
            while ((int)((float)LengthInFrames / (float)AssetScale) > Size.Width)
            {
                AssetScale *= 2;
            }
        }

        /// <summary>
        /// Created in the constructor and disposed first in Dispose.
        /// </summary>
        public ElementControlDelegate controlDelegate;

        /// <summary>
        /// Backing fields for the five events; null means no subscribers, and Dispose resets them
        /// all to null.
        /// </summary>
        private SynchControl.ElementDataUpdatedEventHandler onElementUpdated;
        private SynchControl.ElementDataSelectedEventHandler onElementSelected;
        private SynchControl.ElementDataDeselectedEventHandler onElementDeselected;
        private SynchControl.ElementDataPresetOpenEventHandler onElementPresetOpen;
        private SynchControl.ElementDataPresetClosedEventHandler onElementPresetClosed;
    }
}
