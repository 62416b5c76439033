/*
 * Draws an editable fixed-function curve (linear, quadratic or sinusoidal) against a time axis and
 * a value axis, with a toolbar, grid, timeline, phase markers and value labels. Control points are
 * stored in Data.ControlPoints as normalized 0..1 pairs. They are mapped to device pixels through
 * the owner's location time range, Data.Minimum/Maximum, the pan offsets and the zoom ratio
 * selected by Data.ScaleFactor. Mouse input goes through HitTest, then CreateDragContext, then a
 * DragContext subclass. That subclass changes only local positions or drag offsets while the mouse
 * moves, and commits through the document's command list when the gesture ends. After data
 * changes, UpdateLayout must run to rebuild the grid, points, curve and toolbar, in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Properties;

using BelraLor;
using BelraLor.Helpers;

using UiLibrary.Commands;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>
    /// Control that hosts the plot; every command and every phase lookup casts Parent to
    /// AttributeList, so the control only works while it is placed inside one.
    /// </summary>
    internal sealed class FunctionPlotControl : Control
    {
        /// <summary>
        /// Pixel sizes of the bottom timeline strip, the left value-axis strip and the top toolbar;
        /// every area rectangle and the chart area are carved out of the client rectangle with
        /// these.
        /// </summary>
        public const int VertOffset = 24;
        public const int HorzOffset = 36;
        public const int ToolbarOffset = 25;

        /// <summary>
        /// One-pixel gaps between the axes and the chart area, subtracted when the chart area is
        /// computed on resize.
        /// </summary>
        private const int vertMargin = 1;
        private const int horzMargin = 1;

        private readonly ModuleAttribute moduleAttribute;

        /// <summary>
        /// Lazily filled caches for the edited data, the owner's time range and the visual effect;
        /// this class fills them on first access and never clears them.
        /// </summary>
        private FixedFunctionPropertyData fixedFunctionPropertyData;
        private FloatRangePropertyData timeData;
        private Effect effect;

        private ToolStrip topToolStrip;
        private ToolStripButton toggleLinearCurve;
        private ToolStripButton toggleQuadraticCurve;
        private ToolStripButton toggleSinusoidalCurve;
        private ToolStripButton toggleLinkControlPoints;
        private ToolStripButton toggleMagnet;
        private ToolStripButton centerGraph;
        private ToolStripButton showLabelsButton;
        private ToolStripLabel labelFrequency;
        private UpdatableToolStripTextBox textBoxFrequency;
        private ToolStripLabel labelAmplitude;
        private UpdatableToolStripTextBox textBoxAmplitude;
        private ToolStripLabel labelDCOffset;
        private UpdatableToolStripTextBox textBoxDCOffset;
        private ToolStripLabel labelPhase;
        private UpdatableToolStripTextBox textBoxPhase;

        /// <summary>
        /// The control points and labels are parallel lists: index i in each matches index i in
        /// Data.ControlPoints, and drag code relies on that to move a label together with its
        /// point.
        /// </summary>
        private readonly List<ControlPoint> controlPoints = new List<ControlPoint>();
        private readonly List<Label> labels = new List<Label>();
        /// <summary>
        /// Device-space polyline drawn for the curve, rebuilt by UpdateCurvePoints.
        /// </summary>
        private readonly List<Vector2> curvePoints = new List<Vector2>();

        /// <summary>
        /// Device rectangle of the plot area; it stays empty until the first resize with a
        /// non-empty size sets it.
        /// </summary>
        private RectangleF chartArea = RectangleF.Empty;
        /// <summary>
        /// Active mouse gesture, or null when idle; mouse-down only starts a new gesture while this
        /// is null.
        /// </summary>
        private DragContext dragContext;

        /// <summary>
        /// Uncommitted pan, in logical time and value units, added to Data.OffsetX/OffsetY while an
        /// axis or the chart is being dragged and reset to zero when the move is committed.
        /// </summary>
        private float dragOffsetX;
        private float dragOffsetY;

        /// <summary>
        /// Grid density and time unit chosen by UpdateGridLines and shared by grid drawing,
        /// snapping and the axis markers.
        /// </summary>
        private int numberOfHorizontalGridLines = 2;
        private int numberOfMinorGridLinesPerMajorGridLine = 1;
        private BelraLor.Helpers.TimelineHelper.TimeDivision timeDivision = BelraLor.Helpers.TimelineHelper.TimeDivision.Second;

        public FixedFunctionProperty Property
        {
            // The module attribute's property is assumed to be a FixedFunctionProperty; any other
            // type throws on the cast.
            get { return (FixedFunctionProperty)moduleAttribute.Property; }
        }

        public FixedFunctionPropertyData Data
        {
            // Fetches and caches the data for the default platform and default level of detail;
            // those are the only platform and level this control edits.
            get
            {
                if (fixedFunctionPropertyData == null)
                {
                    fixedFunctionPropertyData = (FixedFunctionPropertyData)moduleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
                }
                return fixedFunctionPropertyData;
            }
        }

		private Effect VisualEffect
        {
            // Reads the effect through the parent AttributeList's document on first use, so it
            // must not be called before the control has been parented.
            get
            {
                if (effect == null)
                {
                    effect = ((AttributeList)Parent).EffectView.EffectDoc.VisualEffect;
                }
                return effect;
            }
        }

		public RectangleF ChartArea
		{
			get
			{
				return chartArea;
			}
		}

		public RectangleF ViewChartArea
        {
            // Converts the device chart rectangle into view space, so zoom and pan enlarge and
            // move it. For example, at scale ratio 2 with no pan, a 100-pixel-wide chart area
            // becomes 200 pixels wide starting at the same left edge.
            get
            {
                Vector2 p1 = DeviceToView(new Vector2(ChartArea.Location));
                Vector2 p2 = DeviceToView(new Vector2(ChartArea.Location) + new Vector2(ChartArea.Size));

                return new RectangleF(p1, p2 - p1);
            }
        }

        public RectangleF TimelineArea
        {
            // Strip along the bottom, to the right of the value axis, where the time labels and
            // phase bands are drawn.
            get
            {
                return new RectangleF(ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset, ClientRectangle.Width - HorzOffset, VertOffset);
            }
        }

        public RectangleF MaxValueArea
        {
            // Box at the top of the value axis, aligned with the top of the view chart area, that
            // a click turns into a maximum-value editor; it moves with pan and zoom.
            get
            {
                return new RectangleF(ClientRectangle.Left, ViewChartArea.Top, HorzOffset, VertOffset);
            }
        }

        public RectangleF MinValueArea
        {
            // Matching box at the bottom of the view chart area for editing the minimum value.
            get
            {
                return new RectangleF(ClientRectangle.Left, ViewChartArea.Bottom - VertOffset, HorzOffset, VertOffset);
            }
        }

        private Rectangle ValueAxisArea
        {
            // Value-axis column between the toolbar and the timeline; HitTest checks the min and
            // max boxes first, because they lie inside this column.
            get
            {
                return new Rectangle(ClientRectangle.Left, ClientRectangle.Top + ToolbarOffset, HorzOffset, ClientRectangle.Height - ToolbarOffset - VertOffset);
            }
        }

        public float MinTime
        {
			// Reads the owner's location property as a float range and caches it; MinTime and
			// MaxTime share the cache, so whichever is read first fills it for both.
			get
			{
				if (timeData == null)
				{
					timeData = (FloatRangePropertyData)Property.Owner.Properties[ComponentFactory.LocationId].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
				}
				return timeData.Lower;
			}
		}

		public float MaxTime
        {
			get
			{
				if (timeData == null)
				{
					timeData = (FloatRangePropertyData)Property.Owner.Properties[ComponentFactory.LocationId].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
				}
				return timeData.Upper;
			}
		}

        public bool SnapToGrid { get; set; }
		public bool ShowLabels { get; set; }

        /// <summary>
        /// Throws when moduleAttribute is null. The field must be set before CreateToolbar runs,
        /// because the link toggle reads Property while it is being built. Double buffering avoids
        /// flicker, since every drag step repaints the whole control.
        /// </summary>
        public FunctionPlotControl(ModuleAttribute moduleAttribute)
        {
            if (moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute");
            }

            this.moduleAttribute = moduleAttribute;

            DoubleBuffered = true;
			BackColor = StyleManager.CurrentStyle.AttributeBackColor;

			ShowLabels = true;

            Paint += FunctionPlotControl_Paint;
            SizeChanged += FunctionPlotControl_SizeChanged;

            MouseDown += FunctionPlotControl_MouseDown;
            MouseMove += FunctionPlotControl_MouseMove;
            MouseUp += FunctionPlotControl_MouseUp;

            CreateToolbar();
        }

        /// <summary>
        /// Builds the top toolbar once; only the sinusoidal text boxes are added later, on demand,
        /// by UpdateItems.
        /// </summary>
        private void CreateToolbar()
        {
            topToolStrip = new ToolStrip();
            topToolStrip.BackColor = Color.Empty;  /* Set ToolStrip color to transparent */
            topToolStrip.Renderer = new GraphToolsRenderer(new GraphToolsColorTable());
            topToolStrip.Height = ToolbarOffset;
            topToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            CreateFunctionTypeToggles();
            CreateLinkControlPointsToggle();
            CreateMagnetToggleAndCenterGraph();
            CreateShowLabelsToggle();

            Controls.Add(topToolStrip);
        }

        /// <summary>
        /// Creates one toggle per function type; each click issues a command, and the checked state
        /// is set from Data in UpdateItems rather than here.
        /// </summary>
        private void CreateFunctionTypeToggles()
        {
            toggleLinearCurve = new ToolStripButton("Linear", null, OnToggleLinearCurveClick);
            toggleLinearCurve.ToolTipText = "Toggle Linear Curve";

            toggleQuadraticCurve = new ToolStripButton("Quadratic", null, OnToggleQuadraticCurveClick);
            toggleQuadraticCurve.ToolTipText = "Toggle Quadratic Curve";

            toggleSinusoidalCurve = new ToolStripButton("Sinusoidal", null, OnToggleSinusoidalCurveClick);
            toggleSinusoidalCurve.ToolTipText = "Toggle Sinusoidal Curve";

            topToolStrip.Items.Add(toggleLinearCurve);
            topToolStrip.Items.Add(toggleQuadraticCurve);
            topToolStrip.Items.Add(toggleSinusoidalCurve);
            topToolStrip.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Changes go through the document command list instead of writing Data directly, like
        /// every other data edit in this control.
        /// </summary>
        private void OnToggleLinearCurveClick(object sender, EventArgs e)
        {
            ((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ChangeFixedFunctionTypeCommand(Data, FixedFunctionType.Linear));
        }

        private void OnToggleQuadraticCurveClick(object sender, EventArgs e)
        {
            ((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ChangeFixedFunctionTypeCommand(Data, FixedFunctionType.Quadratic));
        }

        private void OnToggleSinusoidalCurveClick(object sender, EventArgs e)
        {
            ((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ChangeFixedFunctionTypeCommand(Data, FixedFunctionType.Sinusoidal));
        }

        /// <summary>
        /// The caption depends on the current linked state and is refreshed again by UpdateItems
        /// after each change.
        /// </summary>
        private void CreateLinkControlPointsToggle()
        {
            toggleLinkControlPoints = new ToolStripButton(Property.ControlPointsLinked ? "Unlink Control Points" : "Link ControlPoints", null, OnToggleLinkControlPointsClick);
            toggleLinkControlPoints.ToolTipText = Property.ControlPointsLinked ? "Unlink Control Points" : "Link ControlPoints";

            topToolStrip.Items.Add(toggleLinkControlPoints);
        }

        /// <summary>
        /// Requests the opposite of the current linked state through a command;
        /// ControlPointDragContext reads this flag to decide whether points move together.
        /// </summary>
        private void OnToggleLinkControlPointsClick(object sender, EventArgs e)
        {
            ((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new LinkControlPointsCommand(Property, !Property.ControlPointsLinked));
        }

        private void CreateMagnetToggleAndCenterGraph()
        {
            // Image buttons for snapping and recentering; both are handled locally or through the
            // centering command.
            toggleMagnet = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_Magnet_Shared_A), OnToggleMagnetClick);
            toggleMagnet.ToolTipText = "Toggle Magnet";

            centerGraph = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_CenterGraph_Shared_A), OnCenterGraphClick);
            centerGraph.ToolTipText = "Center Graph";

            topToolStrip.Items.Add(toggleMagnet);
            topToolStrip.Items.Add(centerGraph);
        }

		/// <summary>
		/// Snapping is view-only state, so it is toggled without a command and only the toolbar
		/// check mark and the paint need refreshing.
		/// </summary>
		private void OnToggleMagnetClick(object sender, EventArgs e)
		{
			SnapToGrid = !SnapToGrid;
			UpdateItems();
			Invalidate();
		}

        private void OnCenterGraphClick(object sender, EventArgs e)
        {
			CenterGraph();
        }

		private void CreateShowLabelsToggle()
		{
			showLabelsButton = new ToolStripButton("Labels", null, OnShowLabelsClick);
			showLabelsButton.ToolTipText = "Show or Hide Labels";

			topToolStrip.Items.Add(showLabelsButton);
			topToolStrip.Items.Add(new ToolStripSeparator());
		}

		/// <summary>
		/// Hiding labels also changes hit testing, so the layout is rebuilt before repainting.
		/// </summary>
		private void OnShowLabelsClick(object sender, EventArgs e)
		{
			ShowLabels = !ShowLabels;
			UpdateItems();
			UpdateLayout();
			Invalidate();
		}

		/// <summary>
		/// Runs only once, and only when the function is sinusoidal: a non-null labelFrequency
		/// marks the boxes as already created. Afterwards UpdateItems only changes their visibility
		/// and text.
		/// </summary>
		private void CreateSinusoidalCurveTextBoxes()
		{
			if (Data.FunctionType != FixedFunctionType.Sinusoidal || labelFrequency != null)
			{
				return;
			}

			labelFrequency = new ToolStripLabel("Frequency ");

			textBoxFrequency = new UpdatableToolStripTextBox();
			textBoxFrequency.TextBoxTextAlign = HorizontalAlignment.Right;
			textBoxFrequency.Font = new Font("Segoe UI", 8.0f);
			textBoxFrequency.Size = new Size(60, 0);
			textBoxFrequency.ToolTipText = "Show or Set Frequency";
			textBoxFrequency.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
			textBoxFrequency.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
			textBoxFrequency.ApplyChanges += OnTextBoxFrequencyApplyChanges;
			textBoxFrequency.RevertChanges += OnTextBoxFrequencyRevertChanges;

			labelAmplitude = new ToolStripLabel("Amplitude ");

			textBoxAmplitude = new UpdatableToolStripTextBox();
			textBoxAmplitude.TextBoxTextAlign = HorizontalAlignment.Right;
			textBoxAmplitude.Font = new Font("Segoe UI", 8.0f);
			textBoxAmplitude.Size = new Size(60, 0);
			textBoxAmplitude.ToolTipText = "Show or Set Amplitude";
			textBoxAmplitude.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
			textBoxAmplitude.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
			textBoxAmplitude.ApplyChanges += OnTextBoxAmplitudeApplyChanges;
			textBoxAmplitude.RevertChanges += OnTextBoxAmplitudeRevertChanges;

			labelDCOffset = new ToolStripLabel("DC Offset ");

			textBoxDCOffset = new UpdatableToolStripTextBox();
			textBoxDCOffset.TextBoxTextAlign = HorizontalAlignment.Right;
			textBoxDCOffset.Font = new Font("Segoe UI", 8.0f);
			textBoxDCOffset.Size = new Size(60, 0);
			textBoxDCOffset.ToolTipText = "Show or Set DC Offset";
			textBoxDCOffset.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
			textBoxDCOffset.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
			textBoxDCOffset.ApplyChanges += OnTextBoxDCOffsetApplyChanges;
			textBoxDCOffset.RevertChanges += OnTextBoxDCOffsetRevertChanges;

			labelPhase = new ToolStripLabel("Phase ");

			textBoxPhase = new UpdatableToolStripTextBox();
			textBoxPhase.TextBoxTextAlign = HorizontalAlignment.Right;
			textBoxPhase.Font = new Font("Segoe UI", 8.0f);
			textBoxPhase.Size = new Size(60, 0);
			textBoxPhase.ToolTipText = "Show or Set Phase";
			textBoxPhase.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
			textBoxPhase.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
			textBoxPhase.ApplyChanges += OnTextBoxPhaseApplyChanges;
			textBoxPhase.RevertChanges += OnTextBoxPhaseRevertChanges;

			topToolStrip.Items.Add(labelFrequency);
			topToolStrip.Items.Add(textBoxFrequency);
			topToolStrip.Items.Add(labelAmplitude);
			topToolStrip.Items.Add(textBoxAmplitude);
			topToolStrip.Items.Add(labelDCOffset);
			topToolStrip.Items.Add(textBoxDCOffset);
			topToolStrip.Items.Add(labelPhase);
			topToolStrip.Items.Add(textBoxPhase);
		}

		/// <summary>
		/// Frequency is stored as its period in the X of the second control point. For example, an
		/// entered value of 4 becomes X = 0.25 of the time range. Input is clamped to 1..1000, and
		/// unparsable text is ignored.
		/// </summary>
		private void OnTextBoxFrequencyApplyChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				float value;
				if (float.TryParse(textBoxFrequency.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out value))
				{
					value = MathHelper.Clamp(value, 1.0f, 1000.0f);

					Vector2 newEmbeddedValue = new Vector2(1.0f / value, Data.ControlPoints[1].Y);
					// Issues the move command only when the period actually changed, so pressing
					// Enter on an unchanged value adds nothing to the command list.
					if (Data.ControlPoints[1] != newEmbeddedValue)
					{
						((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Data, new Vector2[] { Data.ControlPoints[0], newEmbeddedValue }));
					}
				}
			}
		}

		private void OnTextBoxFrequencyRevertChanges(object sender, EventArgs e)
		{
			// Reverting shows the frequency derived in FunctionValues[0], or clears the box when
			// the curve is not sinusoidal.
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxFrequency.Text = Data.FunctionValues[0].ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}
			else
			{
				textBoxFrequency.Text = "";
			}
		}

		/// <summary>
		/// Amplitude is the normalized distance between the two control-point Y values. The change
		/// is split half above and half below, shifted when a point would leave 0..1. Example with
		/// range 0..10 and points at 0.4 and 0.6: entering 4 gives a distance of 0.4 against the
		/// current 0.2. Each side moves by 0.1, giving 0.3 and 0.7.
		/// </summary>
		private void OnTextBoxAmplitudeApplyChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				float value;
				if (float.TryParse(textBoxAmplitude.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out value))
				{
					value = MathHelper.Clamp(value, 0.0f, Data.Maximum - Data.Minimum);
					
					float newDistance = value / (Data.Maximum - Data.Minimum) - Math.Abs(Data.ControlPoints[0].Y - Data.ControlPoints[1].Y);
					if (!MathHelper.FloatEqual(newDistance, 0.0f, 0.000001f))
					{
						// The point with the larger Y is treated as the top one; on a tie, index 1
						// is chosen.
						int topControlPoint = Data.ControlPoints[0].Y <= Data.ControlPoints[1].Y ? 1 : 0;
						int bottomControlPoint = 1 - topControlPoint;

						float topDelta = 0.5f * newDistance;
						float bottomDelta = newDistance - topDelta;

						// Moves any overflow past 1 onto the bottom point instead. For example, a
						// top point at 0.95 with a delta of 0.1 overflows by 0.05, so the top
						// moves 0.05 and the bottom 0.15.
						if (Data.ControlPoints[topControlPoint].Y + topDelta > 1.0f)
						{
							float shift = Data.ControlPoints[topControlPoint].Y + topDelta - 1.0f;
							bottomDelta += shift;
							topDelta -= shift;
						}
						else if (Data.ControlPoints[bottomControlPoint].Y - bottomDelta < 0.0f)
						{
							float shift = bottomDelta - Data.ControlPoints[bottomControlPoint].Y;
							topDelta += shift;
							bottomDelta -= shift;
						}

						if (topDelta != 0.0f || bottomDelta != 0.0f)
						{
							if (topControlPoint == 0)
							{
								((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Data, new Vector2[] 
								{ 
									new Vector2(Data.ControlPoints[0].X, Data.ControlPoints[0].Y + topDelta), 
									new Vector2(Data.ControlPoints[1].X, Data.ControlPoints[1].Y - bottomDelta) 
								}));
							}
							else
							{
								((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Data, new Vector2[] 
								{ 
									new Vector2(Data.ControlPoints[0].X, Data.ControlPoints[0].Y - bottomDelta), 
									new Vector2(Data.ControlPoints[1].X, Data.ControlPoints[1].Y + topDelta) 
								}));
							}
						}
					}
				}
			}

			// The box is rewritten from Data after every apply, whether or not a command ran, so
			// clamped or rejected input is replaced by the stored amplitude.
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxAmplitude.Text = Data.FunctionValues[1].ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}
			else
			{
				textBoxAmplitude.Text = "";
			}
		}

		private void OnTextBoxAmplitudeRevertChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxAmplitude.Text = Data.FunctionValues[1].ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}
			else
			{
				textBoxAmplitude.Text = "";
			}
		}

		/// <summary>
		/// DC offset is the center of the two control-point Y values. The entered value is clamped
		/// to Minimum..Maximum and normalized, then the points are placed half an amplitude above
		/// and below it. Example with range 0..10 and amplitude 4: an offset of 5 gives center 0.5
		/// and half-span 0.2, so the points go to 0.7 and 0.3.
		/// </summary>
		private void OnTextBoxDCOffsetApplyChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				float value;
				if (float.TryParse(textBoxDCOffset.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out value))
				{
					value = MathHelper.Clamp(value, Data.Minimum, Data.Maximum);

					if (!MathHelper.FloatEqual(value, Data.FunctionValues[2], 0.00001f))
					{
						float controlPointOffsetValue = ((value - Data.Minimum) / (Data.Maximum - Data.Minimum));
						float topOffset = 0.5f * Data.FunctionValues[1] / (Data.Maximum - Data.Minimum);

						// Uses a strict comparison, so on equal Y values index 0 counts as the top
						// point.
						int topControlPointIndex = Data.ControlPoints[0].Y < Data.ControlPoints[1].Y ? 1 : 0;

						// When center plus or minus the half-span would leave 0..1, topOffset is
						// recomputed from the center before the two values are assigned.
						if (controlPointOffsetValue + topOffset > 1.0f)
						{
							topOffset = controlPointOffsetValue - 1.0f;
						}
						else if (controlPointOffsetValue - topOffset < 0.0f)
						{
							topOffset = -controlPointOffsetValue;
						}

						float topValue, bottomValue;
						if (topControlPointIndex == 0)
						{
							topValue = controlPointOffsetValue + topOffset;
							bottomValue = controlPointOffsetValue - topOffset;
						}
						else
						{
							topValue = controlPointOffsetValue - topOffset;
							bottomValue = controlPointOffsetValue + topOffset;
						}
						
						// Issues a command only when either Y differs from Data by more than the
						// tolerance.
						if (!MathHelper.FloatEqual(Data.ControlPoints[0].Y, topValue, 0.00001f) || !MathHelper.FloatEqual(Data.ControlPoints[1].Y, bottomValue, 0.00001f))
						{
							((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Data, new Vector2[]
							{
								new Vector2(Data.ControlPoints[0].X, topValue),
								new Vector2(Data.ControlPoints[1].X, bottomValue)
							}));
						}
					}
				}
			}
		}

		private void OnTextBoxDCOffsetRevertChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxDCOffset.Text = Data.FunctionValues[2].ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}
			else
			{
				textBoxDCOffset.Text = "";
			}
		}

		/// <summary>
		/// Phase is a fraction of a cycle, clamped to 0..1, and is set through its own command
		/// rather than by moving points.
		/// </summary>
		private void OnTextBoxPhaseApplyChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				float value;
				if (float.TryParse(textBoxPhase.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out value))
				{
					value = MathHelper.Clamp(value, 0.0f, 1.0f);

					if (!MathHelper.FloatEqual(Data.Phase, value, 0.00001f))
					{
						((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ModifyPhaseCommand(Data, value));
					}
				}
			}
		}

		private void OnTextBoxPhaseRevertChanges(object sender, EventArgs e)
		{
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxPhase.Text = Data.Phase.ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}
			else
			{
				textBoxPhase.Text = "";
			}
		}

		/// <summary>
		/// Rebuilds the point and label lists from Data in device coordinates. End points are
		/// created with X fixed, so dragging keeps them at the range edges. The quadratic middle
		/// point and the sinusoidal second point have a free X, because that X carries the curve's
		/// shape or period. Any other function type leaves both lists empty.
		/// </summary>
		private void UpdateControlPointsAndLabels()
		{
			controlPoints.Clear();
			labels.Clear();

			switch (Data.FunctionType)
			{
			case FixedFunctionType.Linear:
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[0]), true));
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[1]), true));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[0])));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[1])));
				break;
			case FixedFunctionType.Quadratic:
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[0]), true));
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[1]), false));
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[2]), true));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[0])));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[1])));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[2])));
				break;
			case FixedFunctionType.Sinusoidal:
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[0]), true));
				controlPoints.Add(new ControlPoint(this, ControlPointToPosition(Data.ControlPoints[1]), false));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[0])));
				labels.Add(new Label(this, ControlPointToPosition(Data.ControlPoints[1])));
				break;
			}
		}

		/// <summary>
		/// Linear curves are drawn straight between the two point positions. For the other two
		/// types, the device positions are written into Data so the function coefficients can be
		/// regenerated, and the curve is sampled. Data is then restored from the XML snapshot taken
		/// first. This is what lets a drag preview the curve without leaving Data changed. It
		/// requires controlPoints to match Data.ControlPoints in count.
		/// </summary>
		private void UpdateCurvePoints()
		{
			curvePoints.Clear();

			if (Data.FunctionType == FixedFunctionType.Linear)
			{
				curvePoints.Add(controlPoints[0].Position);
				curvePoints.Add(controlPoints[1].Position);
			}
			else if (Data.FunctionType == FixedFunctionType.Quadratic || Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				var element = Data.SaveAsXElement();

				for (int i = 0; i < Data.ControlPoints.Count; i++)
				{
					Data.ControlPoints[i] = PositionToControlPoint(controlPoints[i].Position);
				}

				Data.RegenerateFunctionValues();

				RectangleF area = ViewChartArea;
				// Samples once per view pixel column across the view chart area, with viewX
				// running from 0 to just under 1.
				int startPoint = (int)Math.Floor(area.Left);
				int endPoint = (int)Math.Ceiling(area.Right);

				for (int i = startPoint; i < endPoint; i++)
				{
					float viewX = (i - startPoint) / area.Width;
					float viewY = 0.0f;

					switch (Data.FunctionType)
					{
					case FixedFunctionType.Quadratic:
						float a = Data.FunctionValues[0];
						float b = Data.FunctionValues[1];
						float c = Data.FunctionValues[2];
						// Evaluates a*x^2 + b*x + c in value units, then normalizes it against
						// Minimum..Maximum to get a 0..1 Y.
						viewY = (a * (viewX * viewX) + b * viewX + c - Data.Minimum) / (Data.Maximum - Data.Minimum);
						break;
					case FixedFunctionType.Sinusoidal:
						// The second point's X is used as the period in normalized time, kept away
						// from 0 and 1. The quarter-cycle shift means that, at phase 0, viewX 0
						// gives sin = 1. The curve therefore starts at the second point's Y and
						// swings to the first point's Y half a period later.
						float frequency = MathHelper.Clamp(Data.ControlPoints[1].X, 0.001f, 0.999f);
						viewY = Data.ControlPoints[0].Y + (float)((1.0 + Math.Sin(2.0 * Math.PI * viewX / frequency + 0.5 * Math.PI + Math.PI * Data.Phase * 2.0)) / 2.0 * (Data.ControlPoints[1].Y - Data.ControlPoints[0].Y));
						break;
					}

					var point = ControlPointToPosition(new Vector2(viewX, viewY));
					// Runs of equal height collapse into one segment by replacing the previous
					// point instead of appending. The first two samples and the last sample are
					// always kept, so the polyline always spans the full width.
					if (i > startPoint + 1 && i < endPoint - 1 && MathHelper.FloatEqual(point.Y, curvePoints.Last().Y, 0.00001f))
					{
						curvePoints[curvePoints.Count - 1] = point;
					}
					else
					{
						curvePoints.Add(point);
					}
				}

				// Restores the snapshot so the temporary point and coefficient writes above leave
				// no trace in Data.
				Data.Load(element);
			}
		}

		/// <summary>
		/// Syncs toolbar state with Data and local flags inside SuspendLayout/ResumeLayout, so
		/// showing or hiding the sinusoidal boxes relayouts the strip once.
		/// </summary>
		public void UpdateItems()
		{
			topToolStrip.SuspendLayout();

			CreateSinusoidalCurveTextBoxes();

			toggleMagnet.Checked = SnapToGrid;
			toggleLinearCurve.Checked = Data.FunctionType == FixedFunctionType.Linear;
			toggleQuadraticCurve.Checked = Data.FunctionType == FixedFunctionType.Quadratic;
			toggleSinusoidalCurve.Checked = Data.FunctionType == FixedFunctionType.Sinusoidal;
			toggleLinkControlPoints.Text = Property.ControlPointsLinked ? "Unlink Control Points" : "Link ControlPoints";
			toggleLinkControlPoints.ToolTipText = Property.ControlPointsLinked ? "Unlink Control Points" : "Link ControlPoints";
			showLabelsButton.Checked = ShowLabels;

			// Text is only refreshed for sinusoidal curves; for other types the boxes are hidden
			// below, so stale text is never visible.
			if (Data.FunctionType == FixedFunctionType.Sinusoidal)
			{
				textBoxFrequency.Text = Data.FunctionValues[0].ToString("N2", GlobalizationHelper.NumberFormatInfo);
				textBoxAmplitude.Text = Data.FunctionValues[1].ToString("N2", GlobalizationHelper.NumberFormatInfo);
				textBoxDCOffset.Text = Data.FunctionValues[2].ToString("N2", GlobalizationHelper.NumberFormatInfo);
				textBoxPhase.Text = Data.Phase.ToString("N2", GlobalizationHelper.NumberFormatInfo);
			}

			if (labelFrequency != null)
			{
				labelFrequency.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				labelAmplitude.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				labelDCOffset.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				labelPhase.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				textBoxFrequency.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				textBoxAmplitude.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				textBoxDCOffset.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
				textBoxPhase.Visible = Data.FunctionType == FixedFunctionType.Sinusoidal;
			}

			topToolStrip.ResumeLayout();
		}

        /// <summary>
        /// The order matters: the grid step sets timeDivision and the line counts used later, and
        /// the curve is sampled from the freshly rebuilt control points.
        /// </summary>
        public void UpdateLayout()
        {
			topToolStrip.Location = ClientRectangle.Location;

			UpdateGridLines();
            UpdateControlPointsAndLabels();
            UpdateCurvePoints();
            UpdateItems();
        }

        /// <summary>
        /// Skips painting when the clip is empty. The separators are painted last so they stay on
        /// top of the axis, timeline and chart fills.
        /// </summary>
        private void FunctionPlotControl_Paint(object sender, PaintEventArgs e)
        {
            if (!e.ClipRectangle.IsEmpty)
            {
				DrawYAxis(e.Graphics);
				DrawTimeline(e.Graphics);
				DrawChartArea(e.Graphics);
                
				DrawSeparators(e.Graphics);
            }
        }

        /// <summary>
        /// Clips all chart content to the chart rectangle, then restores the previous clip. Layers
        /// go from grid up to labels, so points and labels sit over the curve.
        /// </summary>
        private void DrawChartArea(Graphics graphics)
        {
            using (var region = new Region(ChartArea))
            {                
				Region oldClip = graphics.Clip;
                graphics.Clip = region;

                DrawGrid(graphics);
                DrawPhaseBorders(graphics);
                DrawFixedFunction(graphics);
                DrawControlPoints(graphics);
                DrawLabels(graphics);

                graphics.Clip = oldClip;
            }
        }

		/// <summary>
		/// Fills the value-axis column and blanks the bottom-left corner below it. It then draws a
		/// 3-pixel tick and a right-aligned value for each marker lying vertically inside the chart
		/// area, keeping the text box within the chart's top and bottom.
		/// </summary>
		private void DrawYAxis(Graphics graphics)
        {
			using (var valueBrush = new SolidBrush(StyleManager.CurrentStyle.GraphAttributeAxisColor))
			{
				graphics.FillRectangle(valueBrush, ClientRectangle.Left, ClientRectangle.Top + ToolbarOffset, HorzOffset, ClientRectangle.Height - ToolbarOffset - VertOffset);
			}

			using (var emptyBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
			{
				graphics.FillRectangle(emptyBrush, ClientRectangle.Left, ClientRectangle.Bottom - VertOffset, HorzOffset, VertOffset);
			}

			List<ValueMarker> valueMarkers = GetVisibleValueMarkers();
			if (valueMarkers.Count > 0)
			{
				using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
				{
					using (var valueFont = new Font("Segoe UI", 8.0f, FontStyle.Italic))
					{
						using (var sf = new StringFormat() { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
						{
							using (var pen = new Pen(StyleManager.CurrentStyle.GraphAttributeGridColor, 1.0f))
							{
								for (int i = 0; i < valueMarkers.Count; i++)
								{
									ValueMarker vm = valueMarkers[i];

									// The decimal count comes from MathHelper.GetSignificantDigits
									// for each value, and the current culture is used here, unlike
									// the toolbar boxes, which use
									// GlobalizationHelper.NumberFormatInfo.
									string text = vm.Value.ToString(string.Format("N{0}", MathHelper.GetSignificantDigits(valueMarkers[i].Value)), CultureInfo.CurrentCulture);
									SizeF textSize = graphics.MeasureString(text, valueFont);
									if (valueMarkers[i].Y >= ChartArea.Top && valueMarkers[i].Y <= ChartArea.Bottom)
									{
										graphics.DrawLine(pen, ClientRectangle.Left + HorzOffset - 3.0f, valueMarkers[i].Y, ClientRectangle.Left + HorzOffset, valueMarkers[i].Y);

										float posY = MathHelper.Clamp(valueMarkers[i].Y - 0.5f * textSize.Height, ChartArea.Top, ChartArea.Bottom - textSize.Height);
										PointF p1 = new PointF(ClientRectangle.Left + HorzOffset - textSize.Width - 3.0f - 2.0f, posY);
										
										graphics.DrawString(text, valueFont, textBrush, new RectangleF(p1, textSize), sf);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the vertical line between the value axis and the chart, and the horizontal line
		/// above the timeline, ending one pixel above the timeline strip.
		/// </summary>
		private void DrawSeparators(Graphics graphics)
		{
			using (var separatorPen = new Pen(StyleManager.CurrentStyle.GraphAxisSeparatorColor, 1.0f))
			{
				graphics.DrawLine(separatorPen, ClientRectangle.Left + HorzOffset, ClientRectangle.Top + ToolbarOffset, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset - 1);
				graphics.DrawLine(separatorPen, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset - 1, ClientRectangle.Right, ClientRectangle.Bottom - VertOffset - 1);
			}
		}

		/// <summary>
		/// Horizontal lines are spaced by the scaled chart height divided by the interval count,
		/// with at least 1 pixel; for example, height 149 at ratio 1 with 11 lines gives 14.9
		/// pixels. Vertical lines are spaced one minor time step apart, and every
		/// numberOfMinorGridLinesPerMajorGridLine-th one uses the large-grid pen. The pens are
		/// disposed at the end instead of in using blocks.
		/// </summary>
		private void DrawGrid(Graphics graphics)
		{
			var gridPen = new Pen(StyleManager.CurrentStyle.GraphAttributeGridColor, 1.0f);
			var largeGridPen = new Pen(StyleManager.CurrentStyle.GraphAttributeLargeGridColor, 1.0f);

			float offsetY = Math.Max(ChartArea.Height * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / (numberOfHorizontalGridLines - 1), 1.0f);
			int yCount = (int)(ChartArea.Height / offsetY);
			// Starts counting at the first line at or below the top after the vertical pan, so no
			// lines above the visible area are iterated.
			int yStart = (int)Math.Ceiling(Math.Abs(WindowYOffset / offsetY));
			for (int i = yStart; i <= yStart + yCount; i += 1)
			{
				float posY = WindowYOffset + ChartArea.Top + i * offsetY;
				if (posY >= ChartArea.Top && posY <= ChartArea.Bottom)
				{
					graphics.DrawLine(gridPen, ChartArea.Left, posY, ChartArea.Right, posY);
				}
			}

			float timeDelta = MaxTime - MinTime;
			float unitTimeLength = TimelineHelper.GetUnitTimeLength(timeDivision);
			// Aligns the first vertical line down to a whole time unit, taking the current pan
			// into account.
			float startTime = (float)(Math.Floor((MinTime - Data.OffsetX - dragOffsetX) / unitTimeLength) * unitTimeLength);
			float subGridLineTimeLength = unitTimeLength / numberOfMinorGridLinesPerMajorGridLine;
			int subGridLineCounter = 0;
			int subGridLineCount = (int)Math.Round(timeDelta / subGridLineTimeLength);
			float subOffsetX = Math.Max(ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / subGridLineCount, 1.0f);
			int xSubStart = (int)Math.Round(startTime / subGridLineTimeLength);
			// This loop has no upper bound of its own; it ends only through the break once a line
			// passes the chart's right edge, which relies on subOffsetX being at least 1 pixel.
			for (int i = xSubStart; ; i += 1)
			{
				if (subGridLineCounter == numberOfMinorGridLinesPerMajorGridLine)
				{
					subGridLineCounter = 0;
				}

				float posX = ChartArea.Left + i * subOffsetX + (Data.OffsetX + dragOffsetX - MinTime) * ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / timeDelta;
				if (posX >= ChartArea.Left)
				{
					if (posX > ChartArea.Right)
					{
						break;
					}

					graphics.DrawLine(subGridLineCounter == 0 ? largeGridPen : gridPen, posX, ChartArea.Top, posX, ChartArea.Bottom);
				}
				subGridLineCounter++;
			}

			largeGridPen.Dispose();
			gridPen.Dispose();
		}

		/// <summary>
		/// Accumulates phase durations from zero and draws a dotted vertical line at each phase end
		/// that falls within MinTime..MaxTime, spanning the value range.
		/// </summary>
		private void DrawPhaseBorders(Graphics graphics)
		{
			if (VisualEffect.Phases.Count > 0)
			{
				using (Pen pen = new Pen(StyleManager.CurrentStyle.PhaseSeparatorColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot, DashPattern = new float[] { 1.0f, 2.0f } })
				{
					float timeCounter = 0.0f;
					foreach (var phase in VisualEffect.Phases)
					{
						timeCounter += phase.Duration;

						if (timeCounter >= MinTime && timeCounter <= MaxTime)
						{
							Vector2 p1 = LogicalToScaledView(Data.ScaleFactor, timeCounter, Data.Minimum);
							Vector2 p2 = LogicalToScaledView(Data.ScaleFactor, timeCounter, Data.Maximum);

							graphics.DrawLine(pen, (Point)p1, (Point)p2);
						}
					}
				}
			}
		}

		/// <summary>
		/// DrawLines needs at least two points, so an empty or single-point curve is skipped.
		/// </summary>
		private void DrawFixedFunction(Graphics graphics)
		{
			if (curvePoints.Count > 1)
			{
				using (Pen pen = new Pen(Color.White, 1.0f))
				{
					graphics.DrawLines(pen, curvePoints.Select(cp => (PointF)cp).ToArray());
				}
			}
		}

		/// <summary>
		/// Fills all point circles first, then outlines them, so each point appears as a white disc
		/// with a black rim.
		/// </summary>
		private void DrawControlPoints(Graphics graphics)
		{
			using (var whiteBrush = new SolidBrush(Color.White))
			{
				controlPoints.ForEach(p => graphics.FillEllipse(whiteBrush, p.Area));
			}

			using (var blackPen = new Pen(Color.Black, 1.0f))
			{
				controlPoints.ForEach(p => graphics.DrawEllipse(blackPen, p.Area));
			}
		}

		/// <summary>
		/// Values come from the live device positions of the matching control points, not from
		/// Data, so labels follow a point while it is dragged. For example, a normalized Y of 0.25
		/// on a 0..10 range shows 2.50.
		/// </summary>
		private void DrawLabels(Graphics graphics)
		{
			if (ShowLabels)
			{
				using (var brush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
				{
					labels.ForEach(l => graphics.FillRectangle(brush, l.Area));
				}

				using (var pen = new Pen(StyleManager.CurrentStyle.GraphAttributeGridColor, 1.0f))
				{
					labels.ForEach(l => graphics.DrawRectangle(pen, l.Area.Left, l.Area.Top, l.Area.Width, l.Area.Height));
				}

				using (var brush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
				{
					using (var font = new Font("Segoe UI", 8.0f, FontStyle.Italic))
					{
						var sf = new StringFormat()
						{
							LineAlignment = StringAlignment.Center,
							Alignment = StringAlignment.Center
						};
						using (sf)
						{
							for (int i = 0 ; i < labels.Count; i++)
							{
								float val = Data.Minimum + PositionToControlPoint(controlPoints[i].Position).Y * (Data.Maximum - Data.Minimum);
								// N2 is formatted here without a format provider, so the current
								// culture applies.
								graphics.DrawString(val.ToString("N2"), font, brush, labels[i].Area, sf);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Fills the timeline strip with the axis color before the phase bands and markers are
        /// drawn over it.
        /// </summary>
        private void DrawTimelineBackground(Graphics graphics)
        {
			using (var brush = new SolidBrush(StyleManager.CurrentStyle.GraphAttributeAxisColor))
			{
				graphics.FillRectangle(brush, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset, ClientRectangle.Width - HorzOffset, VertOffset);
			}
		}

		/// <summary>
		/// Each phase becomes a translucent band, alpha 50 in the phase's color, from its
		/// cumulative start time to its end time. Only the X of the mapped points is used; the
		/// band's height is the timeline strip.
		/// </summary>
		private void DrawPhasesOnTimeline(Graphics graphics)
		{
			if (VisualEffect.Phases.Count > 0)
			{
				float time = 0.0f;
				foreach (var phase in VisualEffect.Phases)
				{
					float oldTime = time;
					time += phase.Duration;

					Vector2 p1 = LogicalToScaledView(Data.ScaleFactor, oldTime, Data.Minimum);
					Vector2 p2 = LogicalToScaledView(Data.ScaleFactor, time, Data.Minimum);

					using (var brush = new SolidBrush(Color.FromArgb(50, phase.PhaseDefinition.Color)))
					{
						graphics.FillRectangle(brush, p1.X, TimelineArea.Top, p2.X - p1.X, TimelineArea.Height);
					}
				}
			}
		}

		/// <summary>
		/// Draws a label for each visible time marker, centered on its X but clamped inside the
		/// chart's horizontal span. A 3-pixel tick is drawn only for markers strictly inside the
		/// span, so no tick sits on the edges.
		/// </summary>
		private void DrawTimelineAxis(Graphics graphics)
        {
			List<TimeMarker> timeMarkers = GetVisibleTimeMarkers();
			if (timeMarkers.Count > 0)
			{
				using (var blackBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
				{
					using (var timeFont = new Font("Segoe UI", 8.0f, FontStyle.Italic))
					{
						var sf = new StringFormat()
						{
							LineAlignment = StringAlignment.Center,
							Alignment = StringAlignment.Center
						};

						using (sf)
						{
							using (var pen = new Pen(StyleManager.CurrentStyle.GraphAttributeLargeGridColor, 1.0f))
							{
								for (int i = 0; i < timeMarkers.Count; i++)
								{
									string text = TimelineHelper.TimeToString(timeMarkers[i].Time, timeDivision);
									SizeF textSize = graphics.MeasureString(text, timeFont);

									if (timeMarkers[i].X >= ChartArea.Left && timeMarkers[i].X <= ChartArea.Right)
									{
										if ((timeMarkers[i].X > ChartArea.Left) && (timeMarkers[i].X < ChartArea.Right))
										{
											graphics.DrawLine(pen, timeMarkers[i].X, ClientRectangle.Bottom - VertOffset, timeMarkers[i].X, ClientRectangle.Bottom - VertOffset + 3.0f);
										}

										float posX = MathHelper.Clamp(timeMarkers[i].X - 0.5f * textSize.Width, ChartArea.Left, ChartArea.Right - textSize.Width);
										PointF p1 = new PointF(posX, ClientRectangle.Bottom - VertOffset + 3.0f + 2.0f);
										
										graphics.DrawString(text, timeFont, blackBrush, new RectangleF(p1, textSize), sf);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Repeats the dotted phase-end lines across the timeline strip, using the same time-range
		/// filter as DrawPhaseBorders.
		/// </summary>
		private void DrawPhaseBordersOnTimeline(Graphics graphics)
        {
			if (VisualEffect.Phases.Count > 0)
			{
				using (Pen pen = new Pen(StyleManager.CurrentStyle.PhaseSeparatorColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot, DashPattern = new float[] { 1.0f, 2.0f } })
				{
					float timeCounter = 0.0f;

					foreach (var phase in VisualEffect.Phases)
					{
						timeCounter += phase.Duration;
						if (timeCounter >= MinTime && timeCounter <= MaxTime)
						{
							Vector2 p = LogicalToScaledView(Data.ScaleFactor, timeCounter, Data.Minimum);
							graphics.DrawLine(pen, p.X, TimelineArea.Top, p.X, TimelineArea.Bottom);
						}
					}
				}
			}
		}

        /// <summary>
        /// Restores the previous clip after the clip region is disposed, so later drawing is not
        /// limited to the timeline.
        /// </summary>
        private void DrawTimeline(Graphics graphics)
        {
            if (!TimelineArea.IsEmpty)
            {
				Region oldClip = graphics.Clip;
                using (var clipRegion = new Region(TimelineArea))
                {
					graphics.Clip = clipRegion;
					{
						DrawTimelineBackground(graphics);
						DrawPhasesOnTimeline(graphics);
						DrawTimelineAxis(graphics);
						DrawPhaseBordersOnTimeline(graphics);
					}
                }
				graphics.Clip = oldClip;
            }
        }

		private Vector2 ControlPointToPosition(Vector2 p)
		{
			// Converts a normalized control point to device pixels through logical time and value.
			// With time 0..2 and values 0..10, the point (0.5, 0.3) becomes time 1 and value 3
			// before being mapped to the screen.
			return LogicalToScaledView(Data.ScaleFactor, MinTime + p.X * (MaxTime - MinTime), Data.Minimum + p.Y * (Data.Maximum - Data.Minimum));
		}

		private Vector2 PositionToControlPoint(Vector2 p)
		{
			// Inverse of ControlPointToPosition at the current scale; the result is not clamped,
			// so positions outside the range give values outside 0..1.
			Vector2 l = ScaledViewToLogical(Data.ScaleFactor, p.X, p.Y);
			return new Vector2((l.X - MinTime) / (MaxTime - MinTime), (l.Y - Data.Minimum) / (Data.Maximum - Data.Minimum));
		}

		private void FunctionPlotControl_SizeChanged(object sender, EventArgs e)
		{
			// Ignores zero sizes, so chartArea keeps its last usable value. With a 400x200 client,
			// the chart area is x 37, y 25, width 363 and height 200-25-24-2 = 149. UpdateLayout
			// calls UpdateItems again, after the new grid and points exist.
			if (!Size.IsEmpty)
			{
				chartArea = new Rectangle(ClientRectangle.Left + HorzOffset + horzMargin, ClientRectangle.Top + ToolbarOffset, ClientRectangle.Width - HorzOffset - horzMargin, ClientRectangle.Height - ToolbarOffset - VertOffset - 2 * vertMargin);
                UpdateItems();
                UpdateLayout();
                Invalidate();
            }
		}

		/// <summary>
		/// Moves a rectangle, without resizing it, so it lies inside the view chart area, keeping
		/// its right edge one pixel inside. If it is wider or taller than the area, the left or top
		/// bound wins because Max is applied last.
		/// </summary>
		public RectangleF LimitViewRectangle(RectangleF source)
		{
			RectangleF newValue = source;
			RectangleF viewArea = ViewChartArea;

			newValue.X = Math.Max(Math.Min(source.Left, viewArea.Right - source.Width - 1.0f), viewArea.Left);
			newValue.Y = Math.Max(Math.Min(source.Top, viewArea.Bottom - source.Height), viewArea.Top);

			return newValue;
		}

		/// <summary>
		/// Clamps a point into the view chart area, keeping it one pixel left of the right edge, to
		/// match LimitViewRectangle.
		/// </summary>
		public Vector2 LimitViewPoint(Vector2 p)
		{
			Vector2 newValue = new Vector2(p);
			RectangleF viewArea = ViewChartArea;

			newValue.X = Math.Max(Math.Min(p.X, viewArea.Right - 1.0f), viewArea.Left);
			newValue.Y = Math.Max(Math.Min(p.Y, viewArea.Bottom), viewArea.Top);

			return newValue;
		}

		/// <summary>
		/// When snapping is on, moves a device point to the nearest grid intersection. It uses the
		/// same spacing and origin as DrawGrid: minor time steps horizontally and grid-line
		/// intervals vertically. When snapping is off, the point is returned unchanged.
		/// </summary>
		private Vector2 Snap(Vector2 p)
		{
			Vector2 newValue = new Vector2(p);

			if (SnapToGrid)
			{
				float timeDelta = MaxTime - MinTime;
				float unitTimeLength = TimelineHelper.GetUnitTimeLength(timeDivision);
				float subGridLineTimeLength = unitTimeLength / numberOfMinorGridLinesPerMajorGridLine;
				int subGridLineCount = (int)Math.Round(timeDelta / subGridLineTimeLength);

				float startTime = (float)(Math.Floor((MinTime - Data.OffsetX - dragOffsetX) / unitTimeLength) * unitTimeLength);
				float subOffsetX = Math.Max(chartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / subGridLineCount, 1.0f);
				float subOffsetY = Math.Max(chartArea.Height * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / (numberOfHorizontalGridLines - 1), 1.0f);

				float posX = (Data.OffsetX + dragOffsetX + startTime - MinTime) / timeDelta * chartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor];
				int xIndex = (int)Math.Round((p.X - chartArea.Left - posX) / subOffsetX);
				int yIndex = (int)Math.Round((p.Y - chartArea.Top - WindowYOffset) / subOffsetY);
				newValue.X = chartArea.Left + xIndex * subOffsetX + posX;
				newValue.Y = chartArea.Top + yIndex * subOffsetY + WindowYOffset;
			}

			return newValue;
		}

        private Vector2 LogicalToScaledView(int scaleFactor, float time, float value)
        {
            // Normalizes time and value, adds the pan offset in normalized units, scales by the
            // zoom ratio and inverts Y, so Maximum is at the top. With time 0..2, values 0..10, no
            // pan, ratio 1 and chart (37, 25, 363x149): time 1 and value 3 map to (37 + 181.5, 25
            // + 0.7*149) = (218.5, 129.3).
            float x = (time - MinTime) / (MaxTime - MinTime);
			float y = (value - Data.Minimum) / (Data.Maximum - Data.Minimum);
			float offsetX = (Data.OffsetX + dragOffsetX) / (MaxTime - MinTime);
			float offsetY = (Data.OffsetY + dragOffsetY) / (Data.Maximum - Data.Minimum);

			float viewX = (x + offsetX) * ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[scaleFactor];
			float viewY = (1.0f - y + offsetY) * ChartArea.Height * FixedFunctionPropertyData.ScaleRatios[scaleFactor];

			float devX = ChartArea.Left + viewX;
			float devY = ChartArea.Top + viewY;

            return new Vector2() { X = devX, Y = devY };
        }

        /// <summary>
        /// Inverse of LogicalToScaledView. The scale index is passed explicitly so Zoom can convert
        /// with the old scale while it computes the new one.
        /// </summary>
        private Vector2 ScaledViewToLogical(int scaleFactor, float x, float y)
        {
            float viewX = (x - ChartArea.Left) / (FixedFunctionPropertyData.ScaleRatios[scaleFactor] * ChartArea.Width);
            float viewY = (y - ChartArea.Top) / (FixedFunctionPropertyData.ScaleRatios[scaleFactor] * ChartArea.Height);

			float offsetX = (Data.OffsetX + dragOffsetX) / (MaxTime - MinTime);
            float offsetY = (Data.OffsetY + dragOffsetY) / (Data.Maximum - Data.Minimum);

            float time = MinTime + (viewX - offsetX) * (MaxTime - MinTime);
            float value = Data.Minimum + (1.0f - viewY + offsetY) * (Data.Maximum - Data.Minimum);

            return new Vector2() { X = time, Y = value };
		}

        /// <summary>
        /// Zooms a device point about the chart's top-left corner and adds the pan in pixels;
        /// ViewToDevice below undoes exactly this.
        /// </summary>
        public Vector2 DeviceToView(Vector2 p)
		{
			return new Vector2(ChartArea.Left + WindowXOffset + ((p.X - ChartArea.Left) * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]), ChartArea.Top + WindowYOffset + ((p.Y - ChartArea.Top) * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]));
		}

        public Vector2 ViewToDevice(Vector2 p)
		{
			return new Vector2(ChartArea.Left + (p.X - WindowXOffset - ChartArea.Left) / FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor], ChartArea.Top + (p.Y - WindowYOffset - ChartArea.Top) / FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]);
		}

		/// <summary>
		/// Checks the regions in priority order. The min and max boxes come before the value axis
		/// that contains them. Inside the chart, a control point beats a label, and the first
		/// matching point in list order wins. Labels are hit only while they are shown.
		/// </summary>
		private HitTestResult HitTest(Point p)
		{
			if (MaxValueArea.Contains(p))
            {
                return new MaxValueHitTestResult();
            }

			if (MinValueArea.Contains(p))
            {
                return new MinValueHitTestResult();
            }

			if (ValueAxisArea.Contains(p))
			{
				return new ValueAxisHitTestResult();
			}

			if (TimelineArea.Contains(p))
			{
				return new TimeAxisHitTestResult();
			}

			if (ChartArea.Contains(p))
			{
				var hitControlPoint = controlPoints.FirstOrDefault(cp => cp.Area.Contains(p));
				if (hitControlPoint != null)
				{
					return new ControlPointHitTestResult(hitControlPoint);
				}
				if (ShowLabels)
				{
					var labelIndex = labels.FindIndex(l => l.Area.Contains(p));
					if (labelIndex >= 0 && labelIndex < labels.Count)
					{
						return new LabelHitTestResult(labelIndex);
					}
				}
				return new AreaPointHitTestResult();
			}

			return new OtherHitTestResult();
		}

		/// <summary>
		/// Maps a hit to the gesture handler. Chart-area panning starts only with the middle
		/// button. Any other hit, including a left click on empty chart space, gives null, so no
		/// gesture starts.
		/// </summary>
		private DragContext CreateDragContext(HitTestResult hitTestResult, MouseEventArgs args)
		{
			var controlPointHitTestResult = hitTestResult as ControlPointHitTestResult;
			if (controlPointHitTestResult != null)
			{
				return new ControlPointDragContext(this, controlPointHitTestResult.HitControlPoint);
			}

			var labelHitTestResult = hitTestResult as LabelHitTestResult;
			if (labelHitTestResult != null)
			{
				return new LabelDragContext(this, labelHitTestResult.LabelIndex);
			}

			if (hitTestResult is MaxValueHitTestResult)
			{
				return new MinMaxDragContext(this, true);
			}

			if (hitTestResult is MinValueHitTestResult)
			{
				return new MinMaxDragContext(this, false);
			}

			if (hitTestResult is TimeAxisHitTestResult)
			{
				return new TimeAxisDragContext(this);
			}
			
			if (hitTestResult is ValueAxisHitTestResult)
			{
				return new ValueAxisDragContext(this);
			}

			if (hitTestResult is AreaPointHitTestResult && args.Button == MouseButtons.Middle)
			{
				return new ChartAreaDragContext(this);
			}

			return null;
		}

		/// <summary>
		/// Hand cursor for draggable points and axes, I-beam for the label and min/max boxes that
		/// open text editors, arrow elsewhere.
		/// </summary>
		private void UpdateCursor(HitTestResult hitTestResult)
		{
			if (hitTestResult is ControlPointHitTestResult)
			{
				Cursor = Cursors.Hand;
			}
			else if (hitTestResult is LabelHitTestResult)
			{
				Cursor = Cursors.IBeam;
			}
			else if (hitTestResult is MaxValueHitTestResult || hitTestResult is MinValueHitTestResult)
			{
				Cursor = Cursors.IBeam;
			}
			else if (hitTestResult is TimeAxisHitTestResult || hitTestResult is ValueAxisHitTestResult)
			{
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Ignores a press while a gesture is active. Taking focus first makes any open text box
		/// lose focus, which runs its LostFocus handler before the new hit is evaluated.
		/// </summary>
		private void FunctionPlotControl_MouseDown(object sender, MouseEventArgs e)
        {
			if (dragContext == null)
			{
				Focus();
				dragContext = CreateDragContext(HitTest(e.Location), e);
				if (dragContext != null)
				{
					dragContext.StartDragging(e);
				}
			}
        }

        /// <summary>
        /// While idle, only the cursor reacts to hovering; during a gesture, every move goes to the
        /// active context.
        /// </summary>
        private void FunctionPlotControl_MouseMove(object sender, MouseEventArgs e)
        {
			if (dragContext == null)
			{
				UpdateCursor(HitTest(e.Location));
			}
			else
			{
				dragContext.DragMouse(e);
			}
		}

		/// <summary>
		/// Ends the gesture and drops the context, so the next press can start a new one.
		/// </summary>
		private void FunctionPlotControl_MouseUp(object sender, MouseEventArgs e)
        {
			if (dragContext != null)
			{
                dragContext.EndDragging(e);
                dragContext = null;
            }
        }

        /// <summary>
        /// Pan expressed in pixels at the current zoom. For example, OffsetX -0.5 on a time range
        /// of 2 with width 363 at ratio 1 gives -90.75 pixels.
        /// </summary>
        private float WindowXOffset
        {
            get
            {
                return (Data.OffsetX + dragOffsetX) * chartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / (MaxTime - MinTime);
            }
        }

        private float WindowYOffset
        {
            get
            {
                return (Data.OffsetY + dragOffsetY) * chartArea.Height * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / (Data.Maximum - Data.Minimum);
            }
        }

		/// <summary>
		/// Picks the time unit and grid densities from the scaled chart size. Major time lines
		/// should be at least 65 pixels apart and minor cells at least 13 pixels, and the vertical
		/// line count is built from the 13-pixel cell size. Example height 149: floor(149/13) = 11,
		/// power of ten 1, block count 1 &lt;&lt; floor(log2(1)) = 1, so there are 1*10+1 = 11
		/// horizontal lines.
		/// </summary>
		private void UpdateGridLines()
		{
			float viewWidth = ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor];
			float viewHeight = ChartArea.Height * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor];
			float optimalGridSizeHorz = (float)Math.Floor(viewWidth / 65.0f);
			float optimalGridSizeVert = (float)Math.Floor(viewHeight / 13.0f);
			int power10Horz = (int)Math.Log10(optimalGridSizeHorz);
			int power10Vert = (int)Math.Log10(optimalGridSizeVert);
			int pow10ForHorzGridBlock = (int)MathHelper.Pow(10, power10Horz);
			// Initial minor count from the width alone; it is kept only if the loop below breaks
			// before choosing a division.
			int gridBlockCountHorz = 1 << (int)(Math.Log(Math.Floor(optimalGridSizeHorz / pow10ForHorzGridBlock), 2.0));
			float timeWidth = MaxTime - MinTime;
			timeDivision = BelraLor.Helpers.TimelineHelper.TimeDivision.Second;

			// Walks the division enum downward from Millisecond. A division is skipped when its
			// major lines would be under 65 pixels apart and the next lower value still yields
			// divisions. The loop stops as soon as a division yields none.
			for (BelraLor.Helpers.TimelineHelper.TimeDivision division = BelraLor.Helpers.TimelineHelper.TimeDivision.Millisecond; (int)division >= 0; division--)
			{
				int numberOfDivisions = BelraLor.Helpers.TimelineHelper.GetNumberOfDivisions(timeWidth, division);
				if (numberOfDivisions == 0)
				{
					break;
				}

				float sizePerLargeGridLine = viewWidth / numberOfDivisions;
				if (sizePerLargeGridLine < 65.0f && (int)division > 0 && BelraLor.Helpers.TimelineHelper.GetNumberOfDivisions(timeWidth, (BelraLor.Helpers.TimelineHelper.TimeDivision)((int)division - 1)) > 0)
				{
					continue;
				}

				gridBlockCountHorz = 1;
				// Picks the largest minor count from 10 down to 1 whose minor cells are still at
				// least 13 pixels wide.
				for (int i = 10; i > 0; i--)
				{
					if (sizePerLargeGridLine / i >= 13)
					{
						gridBlockCountHorz = i;
						break;
					}
				}

				if (sizePerLargeGridLine / gridBlockCountHorz >= 13)
				{
					timeDivision = division;
					break;
				}
			}

			int gridBlockCountVert = (1 << (int)(Math.Log(Math.Floor(optimalGridSizeVert / (float)Math.Pow(10.0, power10Vert)), 2.0)));

			numberOfHorizontalGridLines = gridBlockCountVert * (int)Math.Pow(10.0, power10Vert) + 1;
			numberOfMinorGridLinesPerMajorGridLine = gridBlockCountHorz;
		}

		/// <summary>
		/// Returns one marker per whole time unit whose X lies within the chart's horizontal span,
		/// using the same origin and spacing as the major grid lines. Times are rounded to three
		/// decimals to remove float noise in the labels.
		/// </summary>
		public List<TimeMarker> GetVisibleTimeMarkers()
		{
			float timeDelta = MaxTime - MinTime;
			float unitTimeLength = TimelineHelper.GetUnitTimeLength(timeDivision);
			float startTime = (float)(Math.Floor((MinTime - Data.OffsetX - dragOffsetX) / unitTimeLength) * unitTimeLength);

			List<TimeMarker> timeMarkers = new List<TimeMarker>();

			int subGridLineCount = (int)Math.Round(timeDelta / unitTimeLength);
			float subOffsetX = Math.Max(ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / subGridLineCount, 1.0f);
			int xSubStart = (int)Math.Round(startTime / unitTimeLength);
			for (int i = xSubStart; ; i += 1)
			{
				float posX = ChartArea.Left + i * subOffsetX + (Data.OffsetX + dragOffsetX - MinTime) * ChartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] / timeDelta;
				// Columns left of the chart are skipped rather than ending the loop; the loop only
				// ends when a column passes the right edge.
				if (posX < ChartArea.Left)
				{
					continue;
				}

				if (posX > ChartArea.Right)
				{
					break;
				}

				float time = i * unitTimeLength;
				timeMarkers.Add(new TimeMarker { Time = 0.001f * (float)Math.Round(time * 1000), X = posX });
			}

			return timeMarkers;
		}

		/// <summary>
		/// Returns markers at the horizontal grid lines, with the value stepping down from Maximum
		/// by the range divided by the interval count. With 0..10 and 11 lines, each step is 1.0
		/// and the first line shows 10. Markers can fall outside the chart area; DrawYAxis filters
		/// them.
		/// </summary>
		public List<ValueMarker> GetVisibleValueMarkers()
		{
			float valueDelta = Data.Maximum - Data.Minimum;
			int gridLineCount = numberOfHorizontalGridLines;
			float unitValueLength = Math.Max(FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor] * (float)ChartArea.Height / (gridLineCount - 1), 1.0f);
			float minimumValueLength = valueDelta / (gridLineCount - 1);

			int yCount = (int)Math.Floor(ChartArea.Height / unitValueLength);
			int yStart = (int)Math.Ceiling(Math.Abs(WindowYOffset / unitValueLength));

			List<ValueMarker> valueMarkers = new List<ValueMarker>();
			for (int i = yStart; i <= yStart + yCount; i += 1)
			{
				valueMarkers.Add(new ValueMarker { Value = Data.Maximum - (i * minimumValueLength), Y = WindowYOffset + ChartArea.Top + i * unitValueLength });
			}

			return valueMarkers;
		}

		public void MoveTimeAxis(float offset, bool isDragging)
		{
			MoveAxes(offset, 0.0f, isDragging);
		}

		public void MoveValueAxis(float offset, bool isDragging)
		{
			MoveAxes(0.0f, offset, isDragging);
		}

		/// <summary>
		/// Converts a pixel delta to logical units and clamps the resulting offset between
		/// range*(1-r)/r and 0, where r is the zoom ratio. For example, with r 2 and a time range
		/// of 2, OffsetX stays within -1..0. During a drag, only dragOffset changes and the view is
		/// refreshed locally. At the end, one command stores the absolute offset for the whole
		/// gesture.
		/// </summary>
		public void MoveAxes(float offsetX, float offsetY, bool isDragging)
		{
			float deltaX = offsetX / (chartArea.Width * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]);
			float deltaY = offsetY / (chartArea.Height * FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]);

			float posX = MathHelper.Clamp(Data.OffsetX + dragOffsetX + deltaX * (MaxTime - MinTime), (MaxTime - MinTime) * (1.0f - FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]) / FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor], 0.0f);
			float posY = MathHelper.Clamp(Data.OffsetY + dragOffsetY + deltaY * (Data.Maximum - Data.Minimum), (Data.Maximum - Data.Minimum) * (1.0f - FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor]) / FixedFunctionPropertyData.ScaleRatios[Data.ScaleFactor], 0.0f);

			if (isDragging)
			{
				dragOffsetX = posX - Data.OffsetX;
				dragOffsetY = posY - Data.OffsetY;

				UpdateGridLines();
				UpdateControlPointsAndLabels();
				UpdateCurvePoints();
				Invalidate();
			}
			else
			{
				// The drag offsets are cleared before the command, because the committed posX and
				// posY already include them.
				dragOffsetX = 0.0f;
				dragOffsetY = 0.0f;
				((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ZoomFixedFunctionGraphCommand("Move graph", Data, posX, posY, Data.ScaleFactor));
			}
		}

		/// <summary>
		/// Resets pan to zero and the scale index to 0 through one command.
		/// </summary>
		public void CenterGraph()
        {
			((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ZoomFixedFunctionGraphCommand("Center graph", Data, 0.0f, 0.0f, 0));
		}

		/// <summary>
		/// Steps the scale index by the sign of diff and does nothing, returning false, when the
		/// new index is out of range. It keeps the logical point under the cursor in place: the
		/// point is computed at the old scale and placed at the new scale. The pixel gap is
		/// converted back into a time and value offset, which is clamped like MoveAxes.
		/// </summary>
		private bool Zoom(Point center, int diff)
		{
			int newScale = Data.ScaleFactor + Math.Sign(diff);
			if (newScale >= 0 && newScale < FixedFunctionPropertyData.ScaleRatios.Length && newScale != Data.ScaleFactor)
			{
				Vector2 process = ScaledViewToLogical(Data.ScaleFactor, center.X, center.Y);
				Vector2 sp = LogicalToScaledView(newScale, process.X, process.Y);
				Vector2 d = new Vector2(center) - sp;
				float deltaX = d.X / (chartArea.Width * FixedFunctionPropertyData.ScaleRatios[newScale]);
				float deltaY = d.Y / (chartArea.Height * FixedFunctionPropertyData.ScaleRatios[newScale]);

				float deltaTime = deltaX * (MaxTime - MinTime);
				float deltaValue = deltaY * (Data.Maximum - Data.Minimum);

				float posX = MathHelper.Clamp(Data.OffsetX + dragOffsetX + deltaTime, (MaxTime - MinTime) * (1.0f - FixedFunctionPropertyData.ScaleRatios[newScale]) / FixedFunctionPropertyData.ScaleRatios[newScale], 0.0f);
				float posY = MathHelper.Clamp(Data.OffsetY + dragOffsetY + deltaValue, (Data.Maximum - Data.Minimum) * (1.0f - FixedFunctionPropertyData.ScaleRatios[newScale]) / FixedFunctionPropertyData.ScaleRatios[newScale], 0.0f);

				((AttributeList)Parent).EffectView.EffectDoc.Commands.Do(new ZoomFixedFunctionGraphCommand(diff > 0 ? "Zoom in" : "Zoom out", Data, posX, posY, newScale));

				return true;
			}

			return false;
		}

		public bool ZoomIn(Point center)
		{
			return Zoom(center, 1);
		}

		public bool ZoomOut(Point center)
		{
			return Zoom(center, -1);
		}

		/// <summary>
		/// A time to print and the device X where its timeline label and tick go.
		/// </summary>
		public struct TimeMarker
        {
			public float Time;
			public float X;
		}

		/// <summary>
		/// A value to print and the device Y of its grid line.
		/// </summary>
		public struct ValueMarker
        {
			public float Value;
			public float Y;
		}

		/// <summary>
		/// Device-space handle for one control point. Its hit area is a 10x10 box centered on
		/// Position and clamped into the view chart area, so points on the edge stay fully
		/// clickable. IsFixedX makes drags keep the point's X.
		/// </summary>
		private class ControlPoint
        {
            private const int Width = 10;
            private const int Height = 10;
			private FunctionPlotControl Parent;

			public Vector2 Position;
			public bool IsFixedX;

			public RectangleF Area
            {
				get
                {
					return Parent.LimitViewRectangle(new RectangleF(Position.X - Width * 0.5f, Position.Y - Height * 0.5f, Width, Height));
                }
            }

            public ControlPoint(FunctionPlotControl parent, Vector2 position, bool isFixedX)
            {
				if (parent == null)
				{
					throw new ArgumentNullException("parent");
				}

                Parent = parent;
                Position = position;
                IsFixedX = isFixedX;
            }
		}

		/// <summary>
		/// Device-space value label for one control point. The 60x20 box is placed on the side
		/// facing the view's center. Left-half points get a box starting 5 pixels left of the
		/// point. Points in the upper half get a box whose top is 15 pixels below the point; those
		/// in the lower half get one whose top is 35 pixels above it. The box is then clamped into
		/// the view chart area.
		/// </summary>
		private class Label
        {
            private const int Width = 60;
            private const int Height = 20;
			private FunctionPlotControl Parent;

			public Vector2 Position;

            public RectangleF Area
            {
				get
                {
					var viewArea = Parent.ViewChartArea;

					Vector2 p1 = new Vector2(Position);
					if (Position.X < viewArea.Left + 0.5f * viewArea.Width)
					{
						p1.X = Position.X - 5.0f; 
					}
					else
					{
						p1.X = Position.X + 5.0f - Width; 
                    }

					if (Position.Y < viewArea.Top + 0.5f * viewArea.Height)
					{
						p1.Y = Position.Y + Height - 5.0f; 
					}
					else
					{
						p1.Y = Position.Y - 15.0f - Height; 
                    }

					return Parent.LimitViewRectangle(new RectangleF(p1.X, p1.Y, Width, Height));
                }
			}

			public Label(FunctionPlotControl parent, Vector2 position)
            {
				if (parent == null)
				{
					throw new ArgumentNullException("parent");
				}

                Parent = parent;
                Position = position;
			}
        }

		/// <summary>
		/// Base type for HitTest results; only the control-point and label results carry data,
		/// while the others act as type tags.
		/// </summary>
		private class HitTestResult
		{
			public HitTestResult()
			{
			}
		}

		private sealed class ControlPointHitTestResult : HitTestResult
		{
			public readonly ControlPoint HitControlPoint;

			public ControlPointHitTestResult(ControlPoint hitControlPoint)
			{
				if (hitControlPoint == null)
				{
					throw new ArgumentNullException("hitControlPoint");
				}
				HitControlPoint = hitControlPoint;
			}
		}

		private sealed class LabelHitTestResult : HitTestResult
		{
			public readonly int LabelIndex;

			public LabelHitTestResult(int labelIndex)
			{
				LabelIndex = labelIndex;
			}
		}

		private sealed class MaxValueHitTestResult : HitTestResult
		{
			public MaxValueHitTestResult()
			{
			}
		}

		private sealed class MinValueHitTestResult : HitTestResult
		{
			public MinValueHitTestResult()
			{
			}
		}

		private sealed class TimeAxisHitTestResult : HitTestResult
		{
			public TimeAxisHitTestResult()
			{
			}
		}

		private sealed class ValueAxisHitTestResult : HitTestResult
		{
			public ValueAxisHitTestResult()
			{
			}
		}

		private sealed class AreaPointHitTestResult : HitTestResult
		{
			public AreaPointHitTestResult()
			{
			}
		}

		private sealed class OtherHitTestResult : HitTestResult
		{
			public OtherHitTestResult()
			{
			}
		}

		/// <summary>
		/// Gesture protocol driven by the mouse handlers: StartDragging on press, DragMouse on each
		/// move and EndDragging on release, after which the control discards the context.
		/// IsDragging keeps repeated or stray calls from acting twice.
		/// </summary>
		private abstract class DragContext
        {
			protected readonly FunctionPlotControl Parent;
            protected bool IsDragging;

			public DragContext(FunctionPlotControl parent)
			{
				if (parent == null)
				{
					throw new ArgumentNullException("parent");
                }
                Parent = parent;
			}

			public abstract void StartDragging(MouseEventArgs args);
			public abstract void DragMouse(MouseEventArgs args);
			public abstract void EndDragging(MouseEventArgs args);
		}

		/// <summary>
		/// Drags control points. Linked mode moves every point together, vertically only; unlinked
		/// mode moves the pressed point. Moves only change device positions for a live preview, and
		/// on release the snapped result is committed as one MoveControlPointsCommand if anything
		/// changed.
		/// </summary>
		private sealed class ControlPointDragContext : DragContext
        {
			private readonly ControlPoint draggedControlPoint;
			private Vector2 offset = new Vector2();

			public ControlPointDragContext(FunctionPlotControl parent, ControlPoint draggedControlPoint)
				: base(parent)
			{
				if (draggedControlPoint == null)
				{
					throw new ArgumentNullException("draggedControlPoint");
				}

				this.draggedControlPoint = draggedControlPoint;
			}

			public override void StartDragging(MouseEventArgs args)
			{
				if (!IsDragging)
				{
					IsDragging = true;

					Vector2 p = new Vector2(args.Location);
					if (Parent.Property.ControlPointsLinked)
					{
						// In linked mode the grab offset is taken from the bounding box of all
						// points, so the whole box can be clamped into the view as a unit.
						offset = p - new Vector2(MovingArea.Location);
					}
					else
					{
						offset = p - draggedControlPoint.Position;
					}
				}
			}

			public override void DragMouse(MouseEventArgs args)
			{
				if (IsDragging)
				{
					if (Parent.Property.ControlPointsLinked)
					{
						Vector2 tempNewPosition = Parent.LimitViewPoint(new Vector2(args.Location)) - offset;
						RectangleF newMovingArea = Parent.LimitViewRectangle(new RectangleF(tempNewPosition, MovingArea.Size));

						// The difference between the clamped box and the current one becomes the
						// move; MoveControlPoints applies only its Y.
						MoveControlPoints(new Vector2(newMovingArea.Location) - new Vector2(MovingArea.Location));
					}
					else
					{
						// The dragged handle is found by reference to locate its label at the same
						// index; if the lists were rebuilt during the drag, the handle is gone and
						// this throws.
						int controlIndex = Parent.controlPoints.FindIndex(cp => cp == draggedControlPoint);
						if (controlIndex < 0 || controlIndex >= Parent.controlPoints.Count)
						{
							throw new IndexOutOfRangeException("index");
						}

						Vector2 newPos = Parent.LimitViewPoint(new Vector2(args.Location)) - offset;
						if (draggedControlPoint.IsFixedX)
						{
							newPos.X = draggedControlPoint.Position.X;
						}
						draggedControlPoint.Position = newPos;
						Parent.labels[controlIndex].Position = newPos;
					}

					// Resamples the curve from the new device positions; UpdateCurvePoints
					// restores Data afterwards, so only the preview changes.
					Parent.UpdateCurvePoints();
					Parent.Invalidate();
				}
			}

			public override void EndDragging(MouseEventArgs args)
			{
				if (IsDragging)
				{
					IsDragging = false;

					if (Parent.Property.ControlPointsLinked)
					{
						Vector2 tempNewPosition = Parent.LimitViewPoint(new Vector2(args.Location)) - offset;
						RectangleF newMovingArea = Parent.LimitViewRectangle(new RectangleF(tempNewPosition, MovingArea.Size));

						// Only the box origin is snapped, so the group keeps its spacing while
						// landing on the grid.
						MoveControlPoints(Parent.Snap(new Vector2(newMovingArea.Location)) - new Vector2(MovingArea.Location));

						// Converts every device position back to normalized values and compares
						// them with Data, so a release without movement issues no command.
						Vector2[] target = Parent.Data.ControlPoints.ToArray();
						for (int i = 0; i < target.Length; i++)
						{
							target[i] = Parent.PositionToControlPoint(Parent.controlPoints[i].Position);
						}

						if (!Parent.Data.ControlPoints.SequenceEqual(target))
						{
							((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Parent.Data, target));
						}
					}
					else
					{
						int controlIndex = Parent.controlPoints.FindIndex(cp => cp == draggedControlPoint);
						if (controlIndex < 0 || controlIndex >= Parent.controlPoints.Count)
						{
							throw new IndexOutOfRangeException("index");
						}

						// On release the grab offset is applied first, the point is then clamped
						// into the view and finally snapped.
						Vector2 tempNewPosition = Parent.Snap(Parent.LimitViewPoint(new Vector2(args.Location) - offset));
						if (draggedControlPoint.IsFixedX)
						{
							tempNewPosition.X = draggedControlPoint.Position.X;
						}

						Vector2[] target = Parent.Data.ControlPoints.ToArray();

						target[controlIndex] = Parent.PositionToControlPoint(tempNewPosition);
						if (!Parent.Data.ControlPoints.SequenceEqual(target))
						{
							((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Parent.Data, target));
						}
					}
				}
			}

			/// <summary>
			/// Bounding box of all control-point positions in device space.
			/// </summary>
			private RectangleF MovingArea
            {
				get
                {
					float min_x = float.MaxValue;
					float min_y = float.MaxValue;
					float max_x = float.MinValue;
					float max_y = float.MinValue;

					Parent.controlPoints.ForEach(cp =>
                    {
						min_x = Math.Min(min_x, cp.Position.X);
						max_x = Math.Max(max_x, cp.Position.X);
						min_y = Math.Min(min_y, cp.Position.Y);
						max_y = Math.Max(max_y, cp.Position.Y);
                    });

					return new RectangleF(min_x, min_y, max_x - min_x, max_y - min_y);
                }
            }

			private void MoveControlPoints(Vector2 moveSize)
			{
				for (int i = 0; i < Parent.controlPoints.Count; i++)
				{
					Vector2 newControlPointPosition = new Vector2(Parent.controlPoints[i].Position);
					newControlPointPosition.Y = Parent.controlPoints[i].Position.Y + moveSize.Y;

					Parent.controlPoints[i].Position = newControlPointPosition;
					Parent.labels[i].Position = newControlPointPosition;
                }
            }
		}

		/// <summary>
		/// A press on a label opens a text box over it instead of dragging; moves and the release
		/// are ignored, so the editor stays open. Escape restores the stored text and Enter or Tab
		/// move focus away. Losing focus commits the text and closes the editor.
		/// </summary>
		private sealed class LabelDragContext : DragContext
		{
			private readonly int labelIndex;
			private TextBox labelEditor;

			public LabelDragContext(FunctionPlotControl parent, int labelIndex) 
				: base(parent)
			{
				if (labelIndex < 0 || labelIndex >= Parent.labels.Count)
				{
					throw new IndexOutOfRangeException("index");
				}
				this.labelIndex = labelIndex;
			}

			private string LabelText
			{
				get
				{
					// Built from Data, not from the device position, so the text matches the last
					// committed value.
					return (Parent.Data.Minimum + Parent.Data.ControlPoints[labelIndex].Y * (Parent.Data.Maximum - Parent.Data.Minimum)).ToString("N2", GlobalizationHelper.NumberFormatInfo);
				}
			}

			public override void StartDragging(MouseEventArgs args)
			{
				CloseEditor();
				OpenEditor();
			}

			public override void DragMouse(MouseEventArgs e)
			{
			}

			public override void EndDragging(MouseEventArgs e)
			{
			}

			private void labelEditor_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
					labelEditor.Text = LabelText;
                    Parent.Focus();
                }
                else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
				{
					Parent.Focus();
                }
            }

			private void labelEditor_LostFocus(object sender, EventArgs e)
			{
                Update();
                CloseEditor();
			}

			private void OpenEditor()
			{
				if (labelEditor == null)
				{
					labelEditor = new TextBox();
					labelEditor.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
					labelEditor.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
					labelEditor.Font = new Font("Segoe UI", 8.0f, FontStyle.Italic);
					labelEditor.Location = new Vector2(Parent.labels[labelIndex].Area.Location);
					labelEditor.Size = new Vector2(Parent.labels[labelIndex].Area.Size);
					labelEditor.TextAlign = HorizontalAlignment.Center;
					labelEditor.Text = LabelText;
					labelEditor.KeyDown += labelEditor_KeyDown;
					labelEditor.LostFocus += labelEditor_LostFocus;
					Parent.Controls.Add(labelEditor);
					labelEditor.Show();
					labelEditor.Focus();
					labelEditor.SelectAll();
				}
			}

			private void CloseEditor()
			{
				if (labelEditor != null)
				{
					labelEditor.Hide();
					Parent.Controls.Remove(labelEditor);
					labelEditor.KeyDown -= labelEditor_KeyDown;
					labelEditor.Dispose();
					labelEditor = null;
					// Clearing the control's drag context here lets a later press start a new
					// gesture once the editor is gone.
					Parent.dragContext = null;
				}
			}

			/// <summary>
			/// Parses the text and clamps it to Minimum..Maximum, then replaces only this point's
			/// normalized Y, keeping its X. For example, on 0..10, typing 12 becomes 10 and is
			/// stored as 1.0. Unchanged or unparsable text issues no command.
			/// </summary>
			private void Update()
			{
				if (labelEditor != null && labelEditor.Text != LabelText)
                { 
					float val;
					if (float.TryParse(labelEditor.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out val))
					{
						val = MathHelper.Clamp(val, Parent.Data.Minimum, Parent.Data.Maximum);

						Vector2[] target = Parent.Data.ControlPoints.ToArray();

						target[labelIndex] = new Vector2(Parent.Data.ControlPoints[labelIndex].X, (val - Parent.Data.Minimum) / (Parent.Data.Maximum - Parent.Data.Minimum));
						if (!Parent.Data.ControlPoints.ToArray().SequenceEqual(target))
						{
							((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new MoveControlPointsCommand(Parent.Data, target));
						}
					}
                }
			}
		}

		/// <summary>
		/// A press on the min or max box opens a text box over it. Enter commits and returns focus;
		/// Escape only returns focus. Losing focus closes the editor without committing, so only
		/// Enter changes the range.
		/// </summary>
		private sealed class MinMaxDragContext : DragContext
		{
			private TextBox valueEditor;
			private bool isMaxValue;

			public MinMaxDragContext(FunctionPlotControl parent, bool isMaxValue) 
				: base(parent)
			{
				this.isMaxValue = isMaxValue;
			}

			public override void StartDragging(MouseEventArgs args)
			{
				CloseEditor();
				OpenEditor(args.Location);
			}

			public override void DragMouse(MouseEventArgs e)
			{
			}

			public override void EndDragging(MouseEventArgs e)
			{
			}

			private void ValueEditorKeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Parent.Focus();
                }
                else if (e.KeyCode == Keys.Enter)
				{
					Update();
                    Parent.Focus();
                }
            }

			private void ValueEditorLostFocus(object sender, EventArgs e)
			{
				CloseEditor();
			}

			private void OpenEditor(Point loc)
			{
				if (valueEditor == null)
				{
					valueEditor = new TextBox();
					valueEditor.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
					valueEditor.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
					valueEditor.Font = new Font("Segoe UI", 8.0f, FontStyle.Italic);
					valueEditor.Location = (isMaxValue ? new Vector2(Parent.MaxValueArea.Location) : new Vector2(Parent.MinValueArea.Location));
					valueEditor.Size = (isMaxValue ? new Vector2(Parent.MaxValueArea.Size) : new Vector2(Parent.MinValueArea.Size));
					valueEditor.TextAlign = HorizontalAlignment.Center;
					valueEditor.Text = isMaxValue ? Parent.Data.Maximum.ToString("N2", GlobalizationHelper.NumberFormatInfo) : Parent.Data.Minimum.ToString("N2", GlobalizationHelper.NumberFormatInfo);
					valueEditor.KeyDown += ValueEditorKeyDown;
					valueEditor.LostFocus += ValueEditorLostFocus;
					Parent.Controls.Add(valueEditor);
					valueEditor.Show();
					valueEditor.Focus();
					valueEditor.SelectAll();
				}
			}

			private void CloseEditor()
			{
				if (valueEditor != null)
				{
					valueEditor.Hide();
					Parent.Controls.Remove(valueEditor);
					valueEditor.KeyDown -= ValueEditorKeyDown;
					valueEditor.Dispose();
					valueEditor = null;
					Parent.dragContext = null;
				}
			}

			/// <summary>
			/// A new maximum must exceed the current minimum, and a new minimum must stay below the
			/// current maximum; values within 0.0001 of the current one are ignored.
			/// </summary>
			private void Update()
			{
				if (valueEditor != null)
				{
					float val;
					if (float.TryParse(valueEditor.Text, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo, out val))
					{
						if ((isMaxValue && val > Parent.Data.Minimum) || (!isMaxValue && val < Parent.Data.Maximum))
						{
							if ((isMaxValue && !MathHelper.FloatEqual(val, Parent.Data.Maximum, 0.0001f)) || (!isMaxValue && !MathHelper.FloatEqual(val, Parent.Data.Minimum, 0.0001f)))
							{
								((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new SetMinMaxCommand(Parent.Data, val, isMaxValue));
							}
						}
					}
                }
			}
		}

		/// <summary>
		/// Pans time by feeding the horizontal pixel change since the previous mouse event into
		/// MoveTimeAxis. This works because MoveAxes adds each delta onto dragOffsetX. The release
		/// commits the total.
		/// </summary>
		private sealed class TimeAxisDragContext : DragContext
		{
			private Vector2 curDragLocation = new Vector2();

            public TimeAxisDragContext(FunctionPlotControl parent)
				: base(parent)
			{
			}

			public override void StartDragging(MouseEventArgs e)
			{
				if (!IsDragging)
				{
					IsDragging = true;
					curDragLocation = new Vector2(e.Location);
				}
			}

			public override void DragMouse(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveTimeAxis(e.Location.X - curDragLocation.X, true);
					curDragLocation = new Vector2(e.Location);
				}
			}

			public override void EndDragging(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveTimeAxis(e.Location.X - curDragLocation.X, false);
					IsDragging = false;
				}
			}
		}

		/// <summary>
		/// Vertical counterpart: the value axis pans by the Y change since the last event,
		/// committed on release.
		/// </summary>
		private sealed class ValueAxisDragContext : DragContext
		{
			private Vector2 curDragLocation = new Vector2();

            public ValueAxisDragContext(FunctionPlotControl parent)
				: base(parent)
			{
			}

			public override void StartDragging(MouseEventArgs e)
			{
				if (!IsDragging)
				{
					IsDragging = true;
					curDragLocation = new Vector2(e.Location);
				}
			}

			public override void DragMouse(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveValueAxis(e.Location.Y - curDragLocation.Y, true);
					curDragLocation = new Vector2(e.Location);
				}
			}

			public override void EndDragging(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveValueAxis(e.Location.Y - curDragLocation.Y, false);
					IsDragging = false;
				}
			}
		}

		/// <summary>
		/// Pans both axes with the middle button, using the same incremental deltas as the axis
		/// drags. The hand cursor is set on the containing control and reset to an arrow when the
		/// drag ends.
		/// </summary>
		private sealed class ChartAreaDragContext : DragContext
		{
			private Vector2 currentLocation = new Vector2();

            public ChartAreaDragContext(FunctionPlotControl parent) 
				: base(parent)
			{
			}

			public override void StartDragging(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Middle && !IsDragging)
				{
					IsDragging = true;
					currentLocation = new Vector2(e.Location);
					Parent.Parent.Cursor = Cursors.Hand;
				}
			}

			public override void DragMouse(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveAxes(e.Location.X - currentLocation.X, e.Location.Y - currentLocation.Y, true);
					currentLocation = new Vector2(e.Location);
					Parent.Parent.Cursor = Cursors.Hand;
				}
			}

			public override void EndDragging(MouseEventArgs e)
			{
				if (IsDragging)
				{
					Parent.MoveAxes(e.Location.X - currentLocation.X, e.Location.Y - currentLocation.Y, false);
					Parent.Parent.Cursor = Cursors.Arrow;
					IsDragging = false;
				}
			}
        }
    }
}
