/*
 * Draws an editable ramp graph and handles mouse input for it. The client area is split into a
 * toolbar strip at the top, a value-axis column on the left, a time-axis strip at the bottom, and
 * the chart in the remaining space. Each paint draws the background, the chart element, the axes
 * and the separator lines into an off-screen bitmap, then copies that bitmap to the screen in one
 * step. A mouse press is hit-tested: pressing on an axis creates a drag context, which passes
 * pixel deltas to the chart element until the button is released. Each resize recomputes the
 * element frames, then runs UpdateItems (value range, element items, selection pruning), then
 * UpdateLayout, then repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using BelraLor;
using BelraLor.Controls;
using BelraLor.Helpers;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Constraints;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Platforms;

using UiLibrary;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
   public class PlotControl : Control
   {
      /// <summary>
      /// Keyframe times are normalized to this 0..1 range. LogicalToScaledView maps real times from
      /// StartTime..EndTime into it, and CreateKeyFrame rejects times outside it.
      /// </summary>
      public const float MinTime = 0.0f;
      public const float MaxTime = 1.0f;

      public const int TimePrecision = 2;
      const int valuePrecision = 2;

      /// <summary>
      /// Height in pixels of the time-axis strip at the bottom of the control.
      /// </summary>
      public const int VertOffset = 24;
      /// <summary>
      /// Width in pixels of the value-axis column on the left. The vertical separator line is drawn
      /// at this x.
      /// </summary>
      public const int HorzOffset = 41;
      /// <summary>
      /// Height in pixels of the toolbar strip at the top. The value axis and the chart start below
      /// it.
      /// </summary>
      public const int ToolbarOffset = 25;
      const int vertMargin = 1;
      const int horzMargin = 1;

      readonly ToolbarElement toolbarElement;
      readonly ChartElement chartElement;

      FloatRangePropertyData timeData;
      Effect effect;
      ModuleAttribute moduleAttribute;

      /// <summary>
      /// Holds the axis drag in progress, if any. It is set on mouse down, cleared on mouse up, and
      /// consulted by ProcessCmdKey.
      /// </summary>
      DragContext dragContext;

      /// <summary>
      /// Keyframes selected by the user, possibly from several channels.
      /// EnsureSelectedKeyframeExists prunes entries that no longer belong to any channel.
      /// </summary>
      readonly List<KeyFrame> selectedKeyFrames = new List<KeyFrame>();

      #region Context
      /// <summary>
      /// Base class for an axis drag. Subclasses record the last mouse location and report only the
      /// movement since that location.
      /// </summary>
      private abstract class DragContext
      {
         #region Fields/Properties

         public bool IsDragging;
         public readonly PlotControl Parent;

         #endregion

         #region Methods

         public abstract void StartDragging(MouseEventArgs e);
         public abstract void DragMouse(MouseEventArgs e);
         public abstract void EndDragging(MouseEventArgs e);

         #endregion

         #region Construction

         public DragContext(PlotControl parent)
         {
            if (parent == null) { throw new ArgumentNullException("parent"); }

            Parent = parent;
         }

         #endregion
      }
      private sealed class TimeAxisDragContext : DragContext
      {
         #region Fields/Properties

         private PointF curDragLocation = PointF.Empty;

         #endregion

         #region Methods

         public override void StartDragging(MouseEventArgs e)
         {
            if (!IsDragging)
            {
               IsDragging = true;
               curDragLocation = e.Location;
            }
         }
         /// <summary>
         /// Passes the horizontal movement since the last event with the flag set to true, then
         /// advances the stored location so the next call gets only the new delta. For example,
         /// moves to x=100, 104 and 110 after a start at x=100 give deltas of 0, 4 and 6.
         /// </summary>
         public override void DragMouse(MouseEventArgs e)
         {
            if (IsDragging)
            {
               Parent.chartElement.MoveTimeAxis(e.Location.X - curDragLocation.X, true);
               curDragLocation = e.Location;
            }
         }
         /// <summary>
         /// Sends the remaining delta with the flag set to false, which marks the final move of the
         /// drag. Without a prior StartDragging, this does nothing.
         /// </summary>
         public override void EndDragging(MouseEventArgs e)
         {
            if (IsDragging)
            {
               Parent.chartElement.MoveTimeAxis(e.Location.X - curDragLocation.X, false);
               IsDragging = false;
            }
         }

         #endregion

         #region Construction

         public TimeAxisDragContext(PlotControl parent) : base(parent) { }

         #endregion
      }

      private sealed class ValueAxisDragContext : DragContext
      {
         #region Fields/Properties

         private PointF curDragLocation = PointF.Empty;

         #endregion

         #region Methods

         public override void StartDragging(MouseEventArgs e)
         {
            if (!IsDragging)
            {
               IsDragging = true;
               curDragLocation = e.Location;
            }
         }
         /// <summary>
         /// Same scheme as the time axis, but uses vertical movement. Moving the mouse down gives a
         /// positive delta.
         /// </summary>
         public override void DragMouse(MouseEventArgs e)
         {
            if (IsDragging)
            {
               Parent.chartElement.MoveValueAxis(e.Location.Y - curDragLocation.Y, true);
               curDragLocation = e.Location;
            }
         }
         public override void EndDragging(MouseEventArgs e)
         {
            if (IsDragging)
            {
               Parent.chartElement.MoveValueAxis(e.Location.Y - curDragLocation.Y, false);
               IsDragging = false;
            }
         }

         #endregion

         #region Construction

         public ValueAxisDragContext(PlotControl parent) : base(parent) { }

         #endregion
      }
      #endregion

      /// <summary>
      /// Which region of the control a point falls in. HitTest checks the regions in a fixed order.
      /// </summary>
      enum HitTestInfo
      {
         HitTestToolBar,
         HitTestValueAxis,
         HitTestTimeAxis,
         HitTestChart,
         HitTestOther,
      }

      #region Construction

      public PlotControl(ModuleAttribute moduleAttribute)
      {
         if (moduleAttribute == null) { throw new ArgumentNullException("moduleAttribute"); }

         this.moduleAttribute = moduleAttribute;

         // OnPaint covers the whole client area itself, so painting only in WM_PAINT avoids a
         // separate erase pass.
         SetStyle(ControlStyles.AllPaintingInWmPaint, true);

         ShowLabels = true;

         // avoid flickering, since OnPaint calculates available space etc.
         // specify that each pixel shouldn't be cleared before drawing

         toolbarElement = new ToolbarElement(this);
         // The elements take this control in their constructors, and the size handler below gives
         // them their frames.
         chartElement = new ChartElement(this);

         SizeChanged += GrayGridControl_SizeChanged;

         MoveHorizontally = true;
         MoveVertically = true;

         MouseDown += PlotControl_MouseDown;
         MouseMove += PlotControl_MouseMove;
         MouseUp += PlotControl_MouseUp;

         // The default value range comes from the property's maximum and minimum float constraints
         // for the default platform. UpdateItems falls back to this range when auto-scaling is off
         // or has no data.
         MaxValue = DefaultMaxValue = moduleAttribute.Property.PropertyDefinition.GetConstraint<MaximumFloatConstraint>(PlatformManager.DefaultPlatform.Id).Value;
         MinValue = DefaultMinValue = moduleAttribute.Property.PropertyDefinition.GetConstraint<MinimumFloatConstraint>(PlatformManager.DefaultPlatform.Id).Value;
      }

      #endregion

      #region Properties

      /// <summary>
      /// Cast to ramp data on every access, so each read fetches the property's current data object
      /// rather than a cached one.
      /// </summary>
      public RampPropertyData PropertyData => (RampPropertyData)moduleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);

      public List<RampChannel> Channels => PropertyData.Channels;

      /// <summary>
      /// The first channel marked as selected, or null if no channel is selected.
      /// </summary>
      public RampChannel SelectedChannel => Channels.FirstOrDefault(c => c.Selected);

      public List<KeyFrame> SelectedKeyFrames => selectedKeyFrames;

      /// <summary>
      /// Null unless exactly one keyframe is selected. With zero or several selected, callers get
      /// null.
      /// </summary>
      public KeyFrame SelectedKeyFrame => SelectedKeyFrames.Count == 1 ? SelectedKeyFrames.First() : null;

      /// <summary>
      /// Checks the value against the current MinValue..MaxValue. With auto-scaling on, that range
      /// is the span of the selected channel's keyframes, so a value valid under the default range
      /// can be rejected here.
      /// </summary>
      public virtual KeyFrame CreateKeyFrame(float time, float val, bool canChangeTime)
      {
         if (time < MinTime || time > MaxTime) { throw new ArgumentOutOfRangeException("time"); }
         if (val < MinValue || val > MaxValue) { throw new ArgumentOutOfRangeException("val"); }

         var frame = new FloatKeyFrame
         {
            Time = time,
            Value = val,
            CanChangeTime = canChangeTime
         };

         return frame;
      }

      public float DefaultMinValue { get; }

      public float MinValue { get; set; }

      public float DefaultMaxValue { get; }

      public float MaxValue { get; set; }

      /// <summary>
      /// Loads the component's location range data lazily on first read and caches it in timeData.
      /// EndTime shares the same cache, so both reads refer to one data object.
      /// </summary>
      public float StartTime
      {
         get
         {
            if (timeData == null)
            {
               timeData = (FloatRangePropertyData)moduleAttribute.Owner.ModuleContainer.Component.Properties.Properties[ComponentFactory.LocationId].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
            }

            return timeData.Lower;
         }
      }

      public float EndTime
      {
         get
         {
            if (timeData == null)
            {
               timeData = (FloatRangePropertyData)moduleAttribute.Owner.ModuleContainer.Component.Properties.Properties[ComponentFactory.LocationId].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
            }

            return timeData.Upper;
         }
      }

      /// <summary>
      /// The time-axis strip in floating-point coordinates. For a 300x200 client area it is (41,
      /// 176, 259, 24), the same rectangle as TimeAxisArea.
      /// </summary>
      public RectangleF TimelineArea => new RectangleF(ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset, ClientRectangle.Width - HorzOffset, VertOffset);

      /// <summary>
      /// Loaded lazily from the parent, which must be an AttributeList whose view has a document.
      /// The effect is then cached for the life of the control.
      /// </summary>
      public Effect VisualEffect
      {
         get
         {
            if (effect == null)
            {
               var view = ((AttributeList)Parent).EffectView;
               effect = view.EffectDoc.VisualEffect;
            }

            return effect;
         }
      }

      public virtual int ValuePrecision => valuePrecision;

      public bool IsAutoScaledVertically { get; set; }

      #endregion

      #region Methods

      /// <summary>
      /// Normalizes a real time before handing it to the chart. For example, with StartTime 2 and
      /// EndTime 6, time 3 gives 0 + 1 * (3 - 2) / (6 - 2) = 0.25.
      /// </summary>
      public Vector2 LogicalToScaledView(int scaleFactor, float time, float value)
      {
         float normTime = MinTime + (float)(MaxTime - MinTime) * (time - StartTime) / (EndTime - StartTime);
         return chartElement.LogicalToScaledView(scaleFactor, normTime, value);
      }

      public bool SnapToGrid { get; set; }

      /// <summary>
      /// True when snapping is switched on, or when Shift is held down at the moment this is read.
      /// </summary>
      public bool HasToSnapToGrid => SnapToGrid || ((ModifierKeys & Keys.Shift) == Keys.Shift);

      public bool ShowLabels { get; set; }

      public bool MoveHorizontally { get; set; }

      public bool MoveVertically { get; set; }

      public bool IsTangentBroken { get; set; }

      /// <summary>
      /// Nothing is drawn when either dimension is zero, since a bitmap cannot be created with a
      /// zero size. The chart is drawn first so the axes and separators paint over any part of it
      /// that overlaps them.
      /// </summary>
      protected override void OnPaint(PaintEventArgs pe)
      {
         if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
         {
            // init buffer, required for less flickering
            using (var buffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
            {
               // grapics operator for drawing components on the buffer
               using (var g = Graphics.FromImage(buffer))
               {
                  // background for the whole control
                  var fillBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor);
                  g.FillRectangle(fillBrush, new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height));
                  fillBrush.Dispose();

                  // draw all components
                  chartElement.Draw(g);
                  DrawAxes(g);
                  DrawSeparators(g);
               }

               // graph components are now drawn on the buffer
               // it's time to draw that buffer onto this control
               pe.Graphics.DrawImage(buffer, ClientRectangle.Location);
            }
         }
      }
      /// <summary>
      /// Left empty because OnPaint fills the entire client rectangle itself. Erasing first would
      /// only add flicker.
      /// </summary>
      protected override void OnPaintBackground(PaintEventArgs pe) { }
      private void DrawAxes(Graphics graphics) { DrawTimeline(graphics); DrawValueAxis(graphics); }

      private void DrawTimeline(Graphics graphics)
      {
         if (!TimelineArea.IsEmpty)
         {
            // The clip is set to the timeline strip so that phase fills and labels cannot spill
            // into the chart. It is restored afterwards so later drawing is not clipped.
            var restoreRegion = graphics.Clip;
            using (var newRegion = new Region(TimelineArea))
            {
               graphics.Clip = newRegion;

               DrawTimelineBackground(graphics);
               DrawPhasesOnTimeline(graphics);
               DrawTimeAxis(graphics);
               DrawPhaseBordersOnTimeline(graphics);
            }

            graphics.Clip = restoreRegion;
         }
      }
      private void DrawTimelineBackground(Graphics graphics)
      {
         using (var backBrush = new SolidBrush(StyleManager.CurrentStyle.GraphAttributeAxisColor))
         {
            graphics.FillRectangle(backBrush, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset, ClientRectangle.Width - HorzOffset, VertOffset);
         }
      }

      /// <summary>
      /// Phases run back to back from time 0, each starting where the previous one ended. For
      /// example, durations 1 and 2 give spans 0..1 and 1..3. Only the x coordinates are used; the
      /// fill uses the strip's own top and height, with alpha 50 of 255.
      /// </summary>
      private void DrawPhasesOnTimeline(Graphics graphics)
      {
         if (VisualEffect.Phases.Count > 0)
         {
            float curTime = 0.0f;
            foreach (var phase in VisualEffect.Phases)
            {
               float lastTime = curTime;
               curTime += phase.Duration;

               var topLeft = LogicalToScaledView(PropertyData.ScaleFactor, lastTime, MinValue);
               var bottomRight = LogicalToScaledView(PropertyData.ScaleFactor, curTime, MinValue);

               using (var backcolor = new SolidBrush(Color.FromArgb(50, phase.PhaseDefinition.Color)))
               {
                  graphics.FillRectangle(backcolor, topLeft.X, TimelineArea.Top, bottomRight.X - topLeft.X, TimelineArea.Height);
               }
            }
         }
      }
      /// <summary>
      /// Labels show the marker's time in the current culture. A marker is labeled only when its x
      /// lies within the chart frame, edges included. The small tick mark needs x strictly inside
      /// the frame, so markers exactly on an edge get a label but no tick.
      /// </summary>
      private void DrawTimeAxis(Graphics graphics)
      {
         var timeMarkers = chartElement.GetVisibleTimeMarkers();

         // draw time labels
         if (timeMarkers.Count > 0)
         {
            using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
            {
               using (var timeFont = new Font("Segoe UI", 8.0f, FontStyle.Italic))
               {
                  using (var format = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center })
                  {
                     using (var timeLinePen = new Pen(StyleManager.CurrentStyle.GraphAttributeLargeGridColor, 1.0f))
                     {
                        for (int i = 0; i < timeMarkers.Count; i++)
                        {
                           string timeText = timeMarkers[i].Time.ToString("G", CultureInfo.CurrentCulture);
                           SizeF textSize = graphics.MeasureString(timeText, timeFont);

                           if (timeMarkers[i].X >= chartElement.FrameRectangle.Left && timeMarkers[i].X <= chartElement.FrameRectangle.Right)
                           {
                              if (timeMarkers[i].X > chartElement.FrameRectangle.Left && timeMarkers[i].X < chartElement.FrameRectangle.Right)
                              {
                                 graphics.DrawLine(timeLinePen, timeMarkers[i].X - 1, ClientRectangle.Bottom - VertOffset, timeMarkers[i].X - 1, ClientRectangle.Bottom - VertOffset + 3);
                              }

                              // Centers the label on its marker but keeps it within the frame. For
                              // example, with marker x=45, text width 20 and a frame spanning
                              // 42..300, the left edge is clamp(35, 42, 280) = 42.
                              float left = MathHelper.Clamp(timeMarkers[i].X - (0.5f * textSize.Width), chartElement.FrameRectangle.Left, chartElement.FrameRectangle.Right - textSize.Width);
                              var topLeft = new PointF(left, ClientRectangle.Bottom - VertOffset + 3 + 2);
                              graphics.DrawString(timeText, timeFont, textBrush, new RectangleF(topLeft, textSize), format);
                           }
                        }
                     }
                  }
               }
            }
         }
      }
      private void DrawPhaseBordersOnTimeline(Graphics graphics)
      {
         if (VisualEffect.Phases.Count > 0)
         {
            using (var phaseBorderPen = new Pen(StyleManager.CurrentStyle.PhaseSeparatorColor))
            {
               phaseBorderPen.DashStyle = DashStyle.Dot;
               phaseBorderPen.DashPattern = new float[] { 1, 2 };

               float curTime = 0.0f;
               foreach (var phase in VisualEffect.Phases)
               {
                  curTime += phase.Duration;

                  if (curTime >= StartTime && curTime <= EndTime)
                  {
                     var border = LogicalToScaledView(PropertyData.ScaleFactor, curTime, MinValue);
                     graphics.DrawLine(phaseBorderPen, border.X, TimelineArea.Top, border.X, TimelineArea.Bottom);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Fills the axis column between the toolbar and the time strip. It then fills the
      /// bottom-left corner below the column with the plain background color, so that corner
      /// matches neither axis.
      /// </summary>
      private void DrawValueAxis(Graphics graphics)
      {
         using (var backBrush = new SolidBrush(StyleManager.CurrentStyle.GraphAttributeAxisColor))
         {
            graphics.FillRectangle(backBrush, ClientRectangle.Left, ClientRectangle.Top + ToolbarOffset,
                                   HorzOffset, ClientRectangle.Height - ToolbarOffset - VertOffset);
         }

         using (var backBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
         {
            graphics.FillRectangle(backBrush, ClientRectangle.Left, ClientRectangle.Bottom - VertOffset,
                                   HorzOffset, VertOffset);
         }

         var valueMarkers = chartElement.GetVisibleValueMarkers();

         if (valueMarkers.Count > 0)
         {
            using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
            {
               using (var valueFont = new Font("Segoe UI", 8.0f, FontStyle.Italic))
               {
                  using (var format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
                  {
                     using (var pen = new Pen(StyleManager.CurrentStyle.GraphAttributeGridColor, 1.0f))
                     {
                        for (int i = 0; i < valueMarkers.Count; i++)
                        {
                           string valueText = valueMarkers[i].Value;
                           SizeF textSize = graphics.MeasureString(valueText, valueFont);

                           // draw only visible values
                           if (valueMarkers[i].Y >= chartElement.FrameRectangle.Top && valueMarkers[i].Y <= chartElement.FrameRectangle.Bottom)
                           {
                              graphics.DrawLine(pen, ClientRectangle.Left + HorzOffset - 3, valueMarkers[i].Y, ClientRectangle.Left + HorzOffset, valueMarkers[i].Y);

                              // ensure the text will be drawn within the chart's area and not outside
                              float top = MathHelper.Clamp(valueMarkers[i].Y - (0.5f * textSize.Height), chartElement.FrameRectangle.Top, chartElement.FrameRectangle.Bottom - textSize.Height);

                              // The text is right-aligned so that it ends 5 pixels left of the
                              // axis line: 3 pixels for the tick mark plus a 2-pixel gap.
                              var topLeft = new PointF(ClientRectangle.Left + HorzOffset - textSize.Width - 3.0f - 2.0f, top);
                              graphics.DrawString(valueText, valueFont, textBrush, new RectangleF(topLeft, textSize), format);
                           }
                        }
                     }
                  }
               }
            }
         }
      }
      /// <summary>
      /// Draws a vertical line at x=HorzOffset from the toolbar's bottom down to the row above the
      /// time strip. Then draws a horizontal line along that row across to the right edge.
      /// </summary>
      private void DrawSeparators(Graphics graphics)
      {
         using (var axisPen = new Pen(StyleManager.CurrentStyle.GraphAxisSeparatorColor, 1.0f))
         {
            graphics.DrawLine(axisPen, ClientRectangle.Left + HorzOffset, ClientRectangle.Top + ToolbarOffset, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset - 1);
            graphics.DrawLine(axisPen, ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset - 1, ClientRectangle.Right, ClientRectangle.Bottom - VertOffset - 1);
         }
      }
      /// <summary>
      /// For a 300x200 client area, the toolbar frame is (0, 0, 300, 25) and the chart frame is
      /// (42, 25, 258, 149). The chart is one pixel right of the vertical separator at x=41, and
      /// its height is 200 - 25 - 24 - 2.
      /// </summary>
      private void GrayGridControl_SizeChanged(object sender, EventArgs e)
      {
         if (!Size.IsEmpty)
         {
            toolbarElement.FrameRectangle = new Rectangle(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ToolbarOffset);
            chartElement.FrameRectangle = new Rectangle(ClientRectangle.Left + HorzOffset + 1, ClientRectangle.Top + ToolbarOffset,
                                                        ClientRectangle.Width - HorzOffset - 1, ClientRectangle.Height - ToolbarOffset - VertOffset - 2);

            // Items are refreshed before layout, so the layout works from the current value range
            // and keyframes.
            UpdateItems();
            UpdateLayout();

            Invalidate();
         }
      }
      private Rectangle ValueAxisArea => new Rectangle(ClientRectangle.Left, ClientRectangle.Top + ToolbarOffset, HorzOffset, ClientRectangle.Height - ToolbarOffset - VertOffset);

      private Rectangle TimeAxisArea => new Rectangle(ClientRectangle.Left + HorzOffset, ClientRectangle.Bottom - VertOffset, ClientRectangle.Width - HorzOffset, VertOffset);

      /// <summary>
      /// The order of checks matters wherever regions meet. In a 300x200 control, x=41 is outside
      /// both the value axis (0..40) and the chart (from 42). Rows 174 and 175 lie between the
      /// chart's bottom and the time strip. Points on these separator lines return HitTestOther.
      /// </summary>
      private HitTestInfo HitTest(Point loc)
      {
         if (toolbarElement.FrameRectangle.Contains(loc))
         {
            return HitTestInfo.HitTestToolBar;
         }
         else if (chartElement.FrameRectangle.Contains(loc))
         {
            return HitTestInfo.HitTestChart;
         }
         else if (ValueAxisArea.Contains(loc))
         {
            return HitTestInfo.HitTestValueAxis;
         }
         else if (TimeAxisArea.Contains(loc))
         {
            return HitTestInfo.HitTestTimeAxis;
         }

         return HitTestInfo.HitTestOther;
      }
      /// <summary>
      /// Only the two axes start a drag. Presses on the chart, the toolbar or elsewhere give null,
      /// which leaves the mouse handlers idle.
      /// </summary>
      private DragContext CreateDragContext(Point loc)
      {
         var hit = HitTest(loc);

         if (hit == HitTestInfo.HitTestTimeAxis)
         {
            return new TimeAxisDragContext(this);
         }
         else if (hit == HitTestInfo.HitTestValueAxis)
         {
            return new ValueAxisDragContext(this);
         }

         return null;
      }
      /// <summary>
      /// Shows a hand over the draggable axes and an arrow over the toolbar and other areas. Over
      /// the chart the cursor is left as it is.
      /// </summary>
      private void UpdateCursor(Point loc)
      {
         switch (HitTest(loc))
         {
            case HitTestInfo.HitTestTimeAxis: Cursor = Cursors.Hand; break;
            case HitTestInfo.HitTestValueAxis: Cursor = Cursors.Hand; break;
            case HitTestInfo.HitTestOther: Cursor = Cursors.Arrow; break;

            case HitTestInfo.HitTestToolBar: Cursor = Cursors.Arrow; break;
            case HitTestInfo.HitTestChart: break;

            default: break;
         }
      }

      /// <summary>
      /// Takes focus for any press outside the chart; presses on the chart leave focus unchanged.
      /// Any earlier context is replaced without calling EndDragging on it.
      /// </summary>
      private void PlotControl_MouseDown(object sender, MouseEventArgs e)
      {
         if (HitTest(e.Location) != HitTestInfo.HitTestChart)
         {
            Focus();
         }

         if (dragContext != null)
         {
            dragContext = null;
         }

         dragContext = CreateDragContext(e.Location);
         if (dragContext != null)
         {
            dragContext.StartDragging(e);
         }
      }
      /// <summary>
      /// While a drag context exists, the cursor is not updated; every move goes to the drag
      /// instead.
      /// </summary>
      private void PlotControl_MouseMove(object sender, MouseEventArgs e)
      {
         if (dragContext == null)
         {
            UpdateCursor(e.Location);
         }
         else
         {
            dragContext.DragMouse(e);
         }
      }
      /// <summary>
      /// The drag is finished with the release position, then dropped, so later moves update the
      /// cursor again.
      /// </summary>
      private void PlotControl_MouseUp(object sender, MouseEventArgs e)
      {
         if (dragContext != null)
         {
            dragContext.EndDragging(e);
            dragContext = null;
         }
      }

      public void CenterGraph() => chartElement.CenterGraph();
      /// <summary>
      /// The chart zooms by one step around the given point: 1 zooms in and -1 zooms out.
      /// </summary>
      public bool ZoomIn(Point center) => chartElement.Zoom(center, 1);
      public bool ZoomOut(Point center) => chartElement.Zoom(center, -1);

      public void UpdateItems()
      {
         // Auto-scaling needs a selected channel with at least one keyframe. Otherwise
         // the default value range is used.
         if (IsAutoScaledVertically && SelectedChannel?.KeyFrames.Any() == true)
         {
            float max = SelectedChannel.KeyFrames.Max(frame => frame.Value);
            float min = SelectedChannel.KeyFrames.Min(frame => frame.Value);

            // A flat channel would give an empty range, so it is widened by 1 on each side. For
            // example, all values at 0.5 give a range of -0.5..1.5.
            if (max - min == 0.0f)
            {
               min -= 1.0f;
               max += 1.0f;
            }

            MaxValue = max;
            MinValue = min;
         }
         else
         {
            MaxValue = DefaultMaxValue;
            MinValue = DefaultMinValue;
         }

         toolbarElement.UpdateItems();
         chartElement.UpdateItems();

         // Runs after the elements are updated, so deleted keyframes are dropped from the
         // selection.
         EnsureSelectedKeyframeExists();
      }
      public void UpdateLayout()
      {
         toolbarElement.UpdateLayout();
         chartElement.UpdateLayout();
      }
      /// <summary>
      /// Keeps each selected keyframe that is found in any channel and removes the rest. The list
      /// is pruned in place, so the same list instance is still returned by SelectedKeyFrames.
      /// </summary>
      public void EnsureSelectedKeyframeExists()
      {
         var validatedKeyFrames = new List<KeyFrame>();

         foreach (var keyFrame in SelectedKeyFrames)
         {
            foreach (var channel in Channels)
            {
               if (channel.KeyFrames.Contains(keyFrame))
               {
                  validatedKeyFrames.Add(keyFrame);
               }
            }
         }

         SelectedKeyFrames.RemoveAll(keyFrame => !validatedKeyFrames.Contains(keyFrame));
      }

      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         // ignore undo/redo while dragging
         if (keyData == (Keys.Y | Keys.Control) || keyData == (Keys.Z | Keys.Control))
         {
            // Returning true marks Ctrl+Z and Ctrl+Y as handled, so undo and redo never run while
            // an axis drag or a chart drag is in progress.
            if (dragContext?.IsDragging == true || chartElement?.IsDragging == true)
            {
               return true;
            }
         }

         return base.ProcessCmdKey(ref msg, keyData);
      }
      #endregion
   }
}
