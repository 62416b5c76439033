/*
 * Renders and edits the key frame curves of a PlotControl and turns its mouse and keyboard input
 * into undoable document commands. Positions pass through three spaces: logical (time 0 to 1,
 * value between MinValue and MaxValue), device (pixels inside FrameRectangle) and view (device
 * scaled by the current zoom ratio about the frame's top-left corner and shifted by the pan
 * offset). On mouse down the element hit-tests its labels, tangent handles, plot points and curve
 * segments, adjusts the selection, and asks DragContextFactory for a DragContext. That context
 * receives every move and the release, and is dropped after mouse up. Contexts move the shared
 * visual items directly while dragging, and only on release convert view positions back to logical
 * values and issue commands through the effect document; the drag contexts call UpdateItems before
 * UpdateLayout so items for new key frames exist and stale ones are gone before positions are
 * recomputed from the key frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor;
using BelraLor.Helpers;
using UiLibrary.Commands;
using UiLibrary.Styles;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>
    /// Keeps one plot point and one label for each plot key frame, and one handle for each control
    /// point key frame, across every channel of the parent. The nested drag contexts are given this
    /// element as their parent and read and move these private lists directly.
    /// </summary>
    internal class ChartElement
    {
        /// <summary>
        /// Empty base for hit results: callers tell the cases apart by runtime type, and HitTest
        /// returns null instead when the cursor is outside the frame or no channel is selected.
        /// </summary>
        private class HitTestResult { }

        /// <summary>
        /// Result for a press on a plot point. OnMouseDown reads draggedPoint to update the
        /// selection, while the drag that follows works on the whole selection rather than on this
        /// point alone.
        /// </summary>
        private sealed class PlotPointHitTestResult : HitTestResult
        {
            public PlotPoint draggedPoint;

            public PlotPointHitTestResult(PlotPoint draggedPoint)
            {
                if (draggedPoint == null)
                {
                    throw new ArgumentNullException("draggedPoint");
                }
                this.draggedPoint = draggedPoint;
            }
        }

        /// <summary>
        /// Result for a press on a key frame label; IsInTextLabel lets the hover code choose
        /// between the text cursor and the arrow.
        /// </summary>
        private sealed class PlotLabelHitTestResult : HitTestResult
        {
            public PlotLabel EditedLabel;
            public bool IsInTextLabel;

            public PlotLabelHitTestResult(PlotLabel label, bool isInTextLabel)
            {
                if (label == null)
                {
                    throw new ArgumentNullException("label");
                }
                EditedLabel = label;
                IsInTextLabel = isInTextLabel;
            }
        }

        /// <summary>
        /// Result for a press near the curve between two neighbours in the sorted point order of
        /// the selected channel; StartPoint is the one further left.
        /// </summary>
        private sealed class SegmentHitTestResult : HitTestResult
        {
            public PlotPoint StartPoint;
            public PlotPoint EndPoint;

            public SegmentHitTestResult(PlotPoint startPoint, PlotPoint endPoint)
            {
                if (startPoint == null)
                {
                    throw new ArgumentNullException("startPoint");
                }
                if (endPoint == null)
                {
                    throw new ArgumentNullException("endPoint");
                }
                StartPoint = startPoint;
                EndPoint = endPoint;
            }
        }

        /// <summary>
        /// Result for a press on a tangent handle of a free-tangent spline channel.
        /// </summary>
        private sealed class ControlPointHitTestResult : HitTestResult
        {
            public readonly BezierControlPoint ControlPoint;

            public ControlPointHitTestResult(BezierControlPoint controlPoint)
            {
                if (controlPoint == null)
                {
                    throw new ArgumentNullException("controlPoint");
                }
                ControlPoint = controlPoint;
            }
        }

        /// <summary>
        /// Result for a press on empty chart space. Location keeps the press in view coordinates,
        /// and a left double-click turns it into a new key frame.
        /// </summary>
        private sealed class AreaPointHitTestResult : HitTestResult
        {
            public Vector2 Location;

            public AreaPointHitTestResult(Vector2 location)
            {
                Location = location;
            }
        }

        /// <summary>
        /// One mouse gesture from press to release. ChartElement forwards its MouseDown, MouseMove
        /// and MouseUp events to the current context and discards it after MouseUp; the subclasses
        /// that guard on IsDragging ignore a second MouseDown within the same gesture.
        /// </summary>
        private abstract class DragContext
        {
            /// <summary>
            /// The element whose item lists and coordinate helpers the context works on; nested
            /// classes may use its private members.
            /// </summary>
            protected ChartElement Parent;
            protected bool isDragging;

            public abstract void MouseDown(MouseEventArgs eventArgs);

            public abstract void MouseMove(MouseEventArgs eventArgs);

            public abstract void MouseUp(MouseEventArgs eventArgs);

            protected DragContext(ChartElement parent)
            {
                if (parent == null)
                {
                    throw new ArgumentNullException("parent");
                }
                Parent = parent;
            }

            public bool IsDragging
            {
                get { return isDragging; }
                set { isDragging = value; }
            }
        }

        /// <summary>
        /// Drags every selected key frame together. Items move freely in view space while the
        /// button is held; on release the positions are snapped, converted back to logical time and
        /// value, and the changed key frames are written in one undoable command.
        /// </summary>
        private sealed class PlotPointDragContext : DragContext
        {
            /// <summary>
            /// Bundles the on-screen items that have to move together for one key frame: its plot
            /// point, its label and, on free-tangent splines, the handles on either side.
            /// </summary>
            private class VisualPoint
            {
                public PlotPoint DraggedPoint;
                public PlotLabel DraggedLabel;
                public BezierControlPoint LeftControlPoint;
                public BezierControlPoint RightControlPoint;

                public VisualPoint(PlotPoint draggedPoint, PlotLabel draggedLabel)
                {
                    if (draggedPoint == null)
                    {
                        throw new ArgumentNullException("draggedPoint");
                    }

                    if (draggedLabel == null)
                    {
                        throw new ArgumentNullException("draggedLabel");
                    }

                    DraggedPoint = draggedPoint;
                    DraggedLabel = draggedLabel;
                }

                /// <summary>
                /// In a free-tangent spline the channel's KeyFrames list interleaves plot key
                /// frames with handle key frames, so the entries directly before and after a plot
                /// key frame are its left and right handles. The first plot key frame has no left
                /// handle and the last has no right one, which is why each side is checked against
                /// the list bounds. Example: in [P0, C1, C2, P3] the point P3 at index 3 gets C2 as
                /// its left handle and no right handle.
                /// </summary>
                public void InitControlPoints(ChartElement parent, RampChannel channel)
                {
                    if (channel.Type == RampChannelType.FreeTangentSpline)
                    {
                        int index = channel.KeyFrames.FindIndex(keyFrame => keyFrame == DraggedPoint.KeyFrame);
                        if (index > 0)
                        {
                            LeftControlPoint = parent.m_ControlPoints.First(ControlPaint => ControlPaint.KeyFrame == channel.KeyFrames[index - 1]);
                        }
                        if (index < channel.KeyFrames.Count - 1)
                        {
                            RightControlPoint = parent.m_ControlPoints.First(ControlPaint => ControlPaint.KeyFrame == channel.KeyFrames[index + 1]);
                        }
                    }
                }
            }

            /// <summary>
            /// Built once in the constructor, so the set of dragged points is fixed for the
            /// lifetime of the drag.
            /// </summary>
            private readonly List<VisualPoint> m_SelectedPoints = new List<VisualPoint>();
            /// <summary>
            /// Cursor position at the previous event, so each event applies only the delta since
            /// then.
            /// </summary>
            private Vector2 m_PrevLocation;

            /// <summary>
            /// Looks up each key frame's plot point and label with First, which throws when a key
            /// frame has no such visual item; an empty list throws ArgumentNullException as well.
            /// Only the first channel that holds any of the key frames decides whether handles
            /// travel with the points.
            /// </summary>
            public PlotPointDragContext(ChartElement parent, List<KeyFrame> keyFrames) : base(parent)
            {
                if (keyFrames == null || keyFrames.Count == 0) { throw new ArgumentNullException("keyFrames"); }
                m_SelectedPoints.InsertRange(0, keyFrames.Select(keyFrame => new VisualPoint(Parent.m_PlotPoints.First(plotPoint => plotPoint.KeyFrame == keyFrame), Parent.m_PlotLabels.First(plotLabel => plotLabel.KeyFrame == keyFrame))));
                RampChannel channel = Parent.Parent.Channels.First(rampChannel => keyFrames.Any(keyFrame => rampChannel.KeyFrames.Contains(keyFrame)));
                if (channel.Type == RampChannelType.FreeTangentSpline)
                {
                    m_SelectedPoints.ForEach(point => point.InitControlPoints(parent, channel));
                }
                // Rebuilds and re-lays out the visual items from the key frames so the drag starts
                // from positions that match the data.
                Parent.Parent.UpdateItems();
                Parent.Parent.UpdateLayout();
                Parent.Parent.Invalidate();
            }

            /// <summary>
            /// Records the press position and flags the labels as moving; the guard keeps a
            /// repeated press during the same drag from resetting the reference point.
            /// </summary>
            public override void MouseDown(MouseEventArgs eventArgs)
            {
                if (!IsDragging)
                {
                    IsDragging = true;
                    m_PrevLocation = new Vector2(eventArgs.Location);
                    m_SelectedPoints.ForEach(point => { point.DraggedLabel.IsMoving = true; });
                }
            }

            public override void MouseMove(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    Vector2 location = new Vector2(eventArgs.Location);
                    // NewOffset zeroes the axes the control does not allow to change, so on a
                    // vertical-only control points move straight up and down.
                    Vector2 offset = Parent.NewOffset(location - m_PrevLocation);

                    foreach (VisualPoint selectedPoint in m_SelectedPoints)
                    {
                        Vector2 locationOffset = new Vector2(offset);
                        // Key frames whose time is locked keep their X, so only their value
                        // follows the cursor.
                        if (!selectedPoint.DraggedPoint.KeyFrame.CanChangeTime)
                        {
                            locationOffset.X = 0;
                        }
                        // The point is clamped into the view frame, and the offset actually
                        // applied is recomputed from the clamped result so the handles move by
                        // exactly the same amount and the tangent shape is kept. Example: a point
                        // at X 295 with the frame's limit at 299 and a cursor delta of +10 lands
                        // on 299, so its handles move by 4, not 10.
                        Vector2 viewLocation = Parent.LimitViewPoint(selectedPoint.DraggedPoint.ViewLocation + locationOffset);
                        Vector2 prevLocation = selectedPoint.DraggedPoint.ViewLocation;
                        selectedPoint.DraggedPoint.ViewLocation = viewLocation;
                        selectedPoint.DraggedLabel.ViewLocation = viewLocation;
                        locationOffset = viewLocation - prevLocation;

                        if (selectedPoint.LeftControlPoint != null)
                        {
                            selectedPoint.LeftControlPoint.ViewLocation += locationOffset;
                        }
                        if (selectedPoint.RightControlPoint != null)
                        {
                            selectedPoint.RightControlPoint.ViewLocation += locationOffset;
                        }
                    }

                    // The reference position is clamped as well, so when the cursor comes back
                    // into the frame the points follow it from the edge. Example: with the limit
                    // at 299, leaving to X 350 stores 299; returning to 280 moves the points by
                    // -19 to 280, where an unclamped reference would have moved them by -70 to
                    // 229.
                    m_PrevLocation = Parent.LimitViewPoint(location);

                    Parent.Parent.Invalidate();
                }
            }

            /// <summary>
            /// Applies the final delta the same way as MouseMove, adds grid snapping, then compares
            /// each point's logical time and value with its key frame so points that did not really
            /// move produce no command.
            /// </summary>
            public override void MouseUp(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    List<Command> commands = new List<Command>();

                    Vector2 location = new Vector2(eventArgs.Location);
                    // The release position may differ from the last move event, so the remaining
                    // delta is applied before anything is committed.
                    Vector2 offset = Parent.NewOffset(location - m_PrevLocation);

                    foreach (VisualPoint selectedPoint in m_SelectedPoints)
                    {
                        Vector2 locationOffset = new Vector2(offset);
                        if (!selectedPoint.DraggedPoint.KeyFrame.CanChangeTime)
                        {
                            locationOffset.X = 0;
                        }
                        // Snap is applied to the clamped position and only on release, so points
                        // follow the cursor smoothly while dragging and land on the grid at the
                        // end.
                        Vector2 viewLocation = Parent.Snap(Parent.LimitViewPoint(selectedPoint.DraggedPoint.ViewLocation + locationOffset));
                        Vector2 prevLocation = selectedPoint.DraggedPoint.ViewLocation;
                        selectedPoint.DraggedPoint.ViewLocation = viewLocation;
                        selectedPoint.DraggedLabel.ViewLocation = viewLocation;
                        locationOffset = viewLocation - prevLocation;

                        if (selectedPoint.LeftControlPoint != null)
                        {
                            selectedPoint.LeftControlPoint.ViewLocation += locationOffset;
                        }
                        if (selectedPoint.RightControlPoint != null)
                        {
                            selectedPoint.RightControlPoint.ViewLocation += locationOffset;
                        }

                        selectedPoint.DraggedLabel.IsMoving = false;

                        float time, value;
                        Parent.ViewToLogical(selectedPoint.DraggedPoint.ViewLocation, out time, out value);
                        // The 1e-5 tolerance keeps float round trips between view and logical
                        // space from producing commands for key frames that were not moved.
                        if (!MathHelper.FloatEqual(time, selectedPoint.DraggedPoint.KeyFrame.Time, 1e-5f) || !MathHelper.FloatEqual(value, selectedPoint.DraggedPoint.KeyFrame.Value, 1e-5f))
                        {
                            commands.Add(new ChangeKeyFrameTimeAndValue(Parent.Parent.SelectedChannel, selectedPoint.DraggedPoint.KeyFrame, time, value));
                        }
                    }

                    IsDragging = false;

                    // All changes go into one command so a single undo reverts the whole group.
                    // When nothing changed, the items are rebuilt from the unchanged key frames,
                    // which drops any visual offset left over from the drag.
                    if (commands.Count > 0)
                    {
                        ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(new Command("Modify key frames", true, commands.ToArray()));
                    }
                    else
                    {
                        Parent.Parent.UpdateItems();
                        Parent.Parent.UpdateLayout();
                        Parent.Parent.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Not a drag: a left press on a label opens its in-place editor at the press position.
        /// IsDragging is never set, and the move and release handlers do nothing.
        /// </summary>
        private sealed class PlotLabelDragContext : DragContext
        {
            private readonly PlotLabel m_EditedLabel;

            public PlotLabelDragContext(ChartElement parent, PlotLabel editedLabel)
                : base(parent)
            {
                if (editedLabel == null)
                {
                    throw new ArgumentNullException("editedLabel");
                }
                m_EditedLabel = editedLabel;
            }

            public override void MouseDown(MouseEventArgs eventArgs)
            {
                // Any editor already open on the label is closed before a new one opens at the
                // press position, with OnInPlaceEditorClosed passed as its close callback.
                m_EditedLabel.CloseEditor();
                m_EditedLabel.OpenEditor(eventArgs.Location, OnInPlaceEditorClosed);
            }

            public override void MouseMove(MouseEventArgs eventArgs) { }

            public override void MouseUp(MouseEventArgs eventArgs) { }

            /// <summary>
            /// Runs when the editor closes: it unsubscribes itself, clears the element's current
            /// context and rebuilds and repaints the items so positions reflect any change made
            /// through the editor.
            /// </summary>
            private void OnInPlaceEditorClosed(object sender, EventArgs eventArgs)
            {
                if (m_EditedLabel != null)
                {
                    m_EditedLabel.InPlaceEditorClosed -= OnInPlaceEditorClosed;
                    Parent.m_DragContext = null;
                    Parent.Parent.UpdateItems();
                    Parent.Parent.UpdateLayout();
                    Parent.Parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// Moves the two end points of one curve segment by the same offset, keeping them between
        /// their outer neighbours, and commits both key frames in one command on release. Handles
        /// attached to either end point are carried along at fixed offsets.
        /// </summary>
        private sealed class SegmentDragContext : DragContext
        {
            private PlotPoint m_StartPoint;
            private PlotPoint m_EndPoint;

            /// <summary>
            /// Range the segment may occupy: the view frame narrowed horizontally to run from the
            /// point before the start point to the point after the end point in sorted order, at
            /// full frame height. Example: sorted X 100, 200, 300, 400 with the segment 200 to 300
            /// gives 100 to 400, and the drag keeps both points within 101 to 399. It is recomputed
            /// on every event because it reads current positions.
            /// </summary>
            private RectangleF Area
            {
                get
                {
                    RectangleF newRect = new RectangleF(Parent.ViewFrameRectangle.Location, Parent.ViewFrameRectangle.Size);

                    List<PlotPoint> plotPoints = Parent.SortPlotPoints(Parent.m_PlotPoints.Where(plotPoint => Parent.SelectedRampChannel.KeyFrames.Any(keyFrame => keyFrame == plotPoint.KeyFrame)).ToList());

                    int startIndex = plotPoints.FindIndex(p => p == m_StartPoint);
                    int endIndex = plotPoints.FindIndex(p => p == m_EndPoint);

                    // When the start point is the first in sorted order, or the end point the
                    // last, there is no outer neighbour on that side and the range edge is that
                    // point's own current X.
                    if (startIndex > 0)
                    {
                        startIndex--;
                    }

                    if (endIndex < plotPoints.Count - 1)
                    {
                        endIndex++;
                    }

                    newRect.X = plotPoints[startIndex].ViewLocation.X;
                    newRect.Width = plotPoints[endIndex].ViewLocation.X - plotPoints[startIndex].ViewLocation.X;
                    return newRect;
                }
            }

            /// <summary>
            /// Three lists kept parallel by index: the handle, the plot point it hangs from, and
            /// its offset from that point captured on MouseDown. Each end point has at most two
            /// handles, hence the capacity of four.
            /// </summary>
            private readonly List<BezierControlPoint> m_DraggedControlPoints = new List<BezierControlPoint>(4);
            private readonly List<PlotPoint> m_ControlPointsLinkedTargets = new List<PlotPoint>(4);
            private readonly List<Vector2> m_ControlPointsTargetOffsets = new List<Vector2>(4);

            private Vector2 m_PrevLocation = new Vector2();
            /// <summary>
            /// Positions of both end points at the press; every move recomputes the new positions
            /// from these.
            /// </summary>
            private Vector2 m_StartInitialLocation = new Vector2();
            private Vector2 m_EndInitialLocation = new Vector2();
            /// <summary>
            /// Total masked cursor movement since the press; because positions are always initial
            /// location plus this total, clamping against the range never loses movement.
            /// </summary>
            private Vector2 m_Distance = new Vector2();

            /// <summary>
            /// On free-tangent splines, collects the handles directly before and after both end
            /// points in the interleaved KeyFrames list, pairing each with the end point it belongs
            /// to.
            /// </summary>
            public SegmentDragContext(ChartElement parent, PlotPoint startPoint, PlotPoint endPoint) : base(parent)
            {
                if (startPoint == null)
                {
                    throw new ArgumentNullException("startPoint");
                }

                if (endPoint == null)
                {
                    throw new ArgumentNullException("endPoint");
                }

                m_StartPoint = startPoint;
                m_EndPoint = endPoint;

                RampChannel channel = Parent.Parent.Channels.First(rampChannel => rampChannel.KeyFrames.Any(keyFrame => keyFrame == startPoint.KeyFrame));
                if (channel.Type == RampChannelType.FreeTangentSpline)
                {
                    int startIndex = channel.KeyFrames.FindIndex(keyFrame => keyFrame == startPoint.KeyFrame);

                    if (startIndex > 0)
                    {
                        m_DraggedControlPoints.Add((Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == channel.KeyFrames[startIndex - 1])));
                        m_ControlPointsLinkedTargets.Add(startPoint);
                    }

                    if (startIndex < channel.KeyFrames.Count - 1)
                    {
                        m_DraggedControlPoints.Add(Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == channel.KeyFrames[startIndex + 1]));
                        m_ControlPointsLinkedTargets.Add(startPoint);
                    }

                    int endIndex = channel.KeyFrames.FindIndex(keyFrame => keyFrame == endPoint.KeyFrame);
                    if (endIndex > 0)
                    {
                        m_DraggedControlPoints.Add(Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == channel.KeyFrames[endIndex - 1]));
                        m_ControlPointsLinkedTargets.Add(endPoint);
                    }

                    if (endIndex < channel.KeyFrames.Count - 1)
                    {
                        m_DraggedControlPoints.Add(Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == channel.KeyFrames[endIndex + 1]));
                        m_ControlPointsLinkedTargets.Add(endPoint);
                    }
                }
            }

            /// <summary>
            /// Snapshots both end points and each handle's offset from its linked point at the
            /// press, and resets the accumulated distance; the loop stops at the shorter list so
            /// the three lists stay aligned by index.
            /// </summary>
            public override void MouseDown(MouseEventArgs eventArgs)
            {
                if (!IsDragging)
                {
                    IsDragging = true;
                    m_StartInitialLocation = new Vector2(m_StartPoint.ViewLocation);
                    m_EndInitialLocation = new Vector2(m_EndPoint.ViewLocation);
                    m_ControlPointsTargetOffsets.Clear();
                    for (int i = 0; i < m_DraggedControlPoints.Count && i < m_ControlPointsLinkedTargets.Count; i++)
                    {
                        m_ControlPointsTargetOffsets.Add(new Vector2(m_DraggedControlPoints[i].ViewLocation) - new Vector2(m_ControlPointsLinkedTargets[i].ViewLocation));
                    }
                    m_Distance = new Vector2();
                    m_PrevLocation = new Vector2(eventArgs.Location);
                }
            }

            public override void MouseMove(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    Vector2 location = new Vector2(eventArgs.Location);
                    Vector2 offset = Parent.NewOffset(location - m_PrevLocation);

                    // Accumulating a total instead of applying each delta lets a point held at the
                    // range edge follow the cursor again as soon as the cursor comes back.
                    // Example: start X 200 in range 100 to 400; a total of +250 gives 450, clamped
                    // to 399, and a later total of +50 gives 250.
                    m_Distance += offset;

                    RectangleF area = Area;

                    Vector2 startLocation = new Vector2(m_StartPoint.ViewLocation);
                    Vector2 endLocation = new Vector2(m_EndPoint.ViewLocation);

                    // Both points use the same total, so the segment moves rigidly until one end
                    // meets the range edge; X stays one pixel inside the neighbours so the sort
                    // order is kept, and Y stays within the frame height.
                    startLocation.X = MathHelper.Clamp(m_StartInitialLocation.X + m_Distance.X, area.Left + 1, area.Right - 1);
                    endLocation.X = MathHelper.Clamp(m_EndInitialLocation.X + m_Distance.X, area.Left + 1, area.Right - 1);
                    startLocation.Y = MathHelper.Clamp(m_StartInitialLocation.Y + m_Distance.Y, area.Top, area.Bottom);
                    endLocation.Y = MathHelper.Clamp(m_EndInitialLocation.Y + m_Distance.Y, area.Top, area.Bottom);

                    // Each handle keeps the offset captured on MouseDown from the plot point it
                    // hangs from, so the tangent's direction and length are not changed by a
                    // segment drag.
                    for (int i = 0; i < m_DraggedControlPoints.Count && i < m_ControlPointsLinkedTargets.Count && i < m_ControlPointsTargetOffsets.Count; i++)
                    {
                        m_DraggedControlPoints[i].ViewLocation = m_ControlPointsLinkedTargets[i].ViewLocation + m_ControlPointsTargetOffsets[i];
                    }

                    m_StartPoint.ViewLocation = startLocation;
                    m_EndPoint.ViewLocation = endLocation;

                    // Labels sit on their key frames, so they take the new end point positions
                    // directly.
                    Parent.m_PlotLabels.First(plotLabel => plotLabel.KeyFrame == m_StartPoint.KeyFrame).ViewLocation = m_StartPoint.ViewLocation;
                    Parent.m_PlotLabels.First(plotLabel => plotLabel.KeyFrame == m_EndPoint.KeyFrame).ViewLocation = m_EndPoint.ViewLocation;

                    m_PrevLocation = location;
                    Parent.Parent.Invalidate();
                }
            }

            /// <summary>
            /// Repeats the final move without snapping, then converts both end points to logical
            /// time and value. If any of the four values differs from the key frames by more than
            /// 1e-5, both key frames are changed in one Move segment command, so a single undo
            /// restores the whole segment.
            /// </summary>
            public override void MouseUp(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    Vector2 location = new Vector2(eventArgs.Location);
                    Vector2 offset = Parent.NewOffset(location - m_PrevLocation);

                    m_Distance += offset;

                    RectangleF area = Area;

                    Vector2 startLocation = new Vector2(m_StartPoint.ViewLocation);
                    Vector2 endLocation = new Vector2(m_EndPoint.ViewLocation);

                    startLocation.X = MathHelper.Clamp(m_StartInitialLocation.X + m_Distance.X, area.Left + 1, area.Right - 1);
                    endLocation.X = MathHelper.Clamp(m_EndInitialLocation.X + m_Distance.X, area.Left + 1, area.Right - 1);
                    startLocation.Y = MathHelper.Clamp(m_StartInitialLocation.Y + m_Distance.Y, area.Top, area.Bottom);
                    endLocation.Y = MathHelper.Clamp(m_EndInitialLocation.Y + m_Distance.Y, area.Top, area.Bottom);
                    
                    for (int i = 0; i < m_DraggedControlPoints.Count && i < m_ControlPointsLinkedTargets.Count && i < m_ControlPointsTargetOffsets.Count; i++)
                    {
                        m_DraggedControlPoints[i].ViewLocation = m_ControlPointsLinkedTargets[i].ViewLocation + m_ControlPointsTargetOffsets[i];
                    }

                    m_StartPoint.ViewLocation = startLocation;
                    m_EndPoint.ViewLocation = endLocation;

                    IsDragging = false;

                    float time, value, endTime, endValue;
                    Parent.ViewToLogical(m_StartPoint.ViewLocation, out time, out value);
                    Parent.ViewToLogical(m_EndPoint.ViewLocation, out endTime, out endValue);

                    if (!MathHelper.FloatEqual(m_StartPoint.KeyFrame.Time, time, 1e-5f) || 
                        !MathHelper.FloatEqual(m_StartPoint.KeyFrame.Value, value, 1e-5f)||
                        !MathHelper.FloatEqual(m_EndPoint.KeyFrame.Time, endTime, 1e-5f)||
                        !MathHelper.FloatEqual(m_EndPoint.KeyFrame.Value, endValue, 1e-5f))
                    {
                        ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(new Command("Move segment", true, new ChangeKeyFrameTimeAndValue(Parent.SelectedRampChannel, m_StartPoint.KeyFrame, time, value),
                                                                                                                    new ChangeKeyFrameTimeAndValue(Parent.SelectedRampChannel, m_EndPoint.KeyFrame, endTime, endValue)));
                    }
                }
            }
        }

        /// <summary>
        /// Drags one tangent handle of a free-tangent spline around the plot point it belongs to.
        /// Unless tangents are broken, the opposite handle of the same point is mirrored through
        /// the point so the curve stays smooth there.
        /// </summary>
        private sealed class ControlPointDragContext : DragContext
        {
            private readonly BezierControlPoint m_DraggedControlPoint;
            private readonly BezierControlPoint m_LinkedControlPoint;
            private readonly PlotPoint m_LinkedPlotPoint;
            private Vector2 m_ControlPointInitialLocation;
            private Vector2 m_InitialOffset;
            private readonly bool m_IsRightControlPoint;

            /// <summary>
            /// A handle whose previous entry is a plot key frame is that point's right handle and
            /// its opposite sits two entries back; otherwise the next entry must be the plot key
            /// frame and the opposite sits two entries ahead. Example: in [P0, C1, C2, P3, C4, C5,
            /// P6], C4 follows P3 so it is P3's right handle with C2 mirrored, and C2 precedes P3
            /// so it is P3's left handle with C4 mirrored; C1 is P0's right handle with no opposite
            /// because P0 is first.
            /// </summary>
            public ControlPointDragContext(ChartElement parent, BezierControlPoint draggedControlPoint) : base(parent)
            {
                if (draggedControlPoint == null)
                {
                    throw new ArgumentNullException("draggedControlPoint");
                }

                m_DraggedControlPoint = draggedControlPoint;

                var selectedRampChannel = Parent.SelectedRampChannel;
                int index = selectedRampChannel.KeyFrames.FindIndex(keyFrame => keyFrame == m_DraggedControlPoint.KeyFrame);

                // Index 0, the last index and -1 for a key frame missing from the channel all
                // throw, since a handle needs an entry on each side of it.
                if (index <= 0 || index >= selectedRampChannel.KeyFrames.Count - 1)
                {
                    throw new IndexOutOfRangeException("index");
                }

                if (!selectedRampChannel.KeyFrames[(index - 1)].IsControlPoint)
                {
                    m_LinkedPlotPoint = Parent.m_PlotPoints.First(plotPoint => plotPoint.KeyFrame == selectedRampChannel.KeyFrames[index - 1]);
                    if (index - 1 > 0 && !Parent.Parent.IsTangentBroken)
                    {
                        m_LinkedControlPoint = Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == selectedRampChannel.KeyFrames[index - 2]);
                    }
                    m_IsRightControlPoint = true;
                }
                else if (!selectedRampChannel.KeyFrames[(index + 1)].IsControlPoint)
                {
                    m_LinkedPlotPoint = Parent.m_PlotPoints.First(plotPoint => plotPoint.KeyFrame == selectedRampChannel.KeyFrames[index + 1]);
                    if (index + 1 < selectedRampChannel.KeyFrames.Count - 1 && !Parent.Parent.IsTangentBroken)
                    {
                        m_LinkedControlPoint = Parent.m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == selectedRampChannel.KeyFrames[index + 2]);
                    }
                    m_IsRightControlPoint = false;
                }
                else
                {
                    throw new ApplicationException("The control points doesn't have a linked plot point");
                }

                // The owning point's key frame is added to the selection and repainted, so that
                // point shows as selected while its handle is dragged.
                if (m_LinkedPlotPoint != null && m_LinkedPlotPoint.KeyFrame != null)
                {
                    parent.Parent.SelectedKeyFrames.Add(m_LinkedPlotPoint.KeyFrame);
                    parent.Parent.Invalidate();
                }
            }

            /// <summary>
            /// Stores where inside the handle the cursor grabbed it; MoveControlPoint subtracts
            /// this offset so the handle does not jump to centre itself on the cursor.
            /// </summary>
            public override void MouseDown(MouseEventArgs eventArgs)
            {
                if (!IsDragging)
                {
                    IsDragging = true;
                    m_ControlPointInitialLocation = new Vector2(m_DraggedControlPoint.ViewLocation);
                    m_InitialOffset = new Vector2(eventArgs.Location) - m_ControlPointInitialLocation;
                }
            }

            public override void MouseMove(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    MoveControlPoint(new Vector2(eventArgs.Location));
                    Parent.Parent.Invalidate();
                }
            }

            /// <summary>
            /// Commits only when the dragged handle's logical position changed by more than 1e-5;
            /// the mirrored handle joins the same command only if it moved too, so one undo
            /// restores both.
            /// </summary>
            public override void MouseUp(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    MoveControlPoint(new Vector2(eventArgs.Location));

                    IsDragging = false;

                    float time, value;
                    Parent.ViewToLogical(m_DraggedControlPoint.ViewLocation, out time, out value);

                    if (!MathHelper.FloatEqual(time, m_DraggedControlPoint.KeyFrame.Time, 1e-5f) ||
                        !MathHelper.FloatEqual(value, m_DraggedControlPoint.KeyFrame.Value, 1e-5f))
                    {
                        // Built as an empty container so the optional second change can be
                        // appended before the command is run.
                        Command command = new Command("Move control points", true);
                        command.Commands.Add(new ChangeKeyFrameTimeAndValue(Parent.Parent.SelectedChannel, m_DraggedControlPoint.KeyFrame, time, value));

                        if (m_LinkedControlPoint != null)
                        {
                            float linkedTime, linkedValue;
                            Parent.ViewToLogical(m_LinkedControlPoint.ViewLocation, out linkedTime, out linkedValue);

                            if (!MathHelper.FloatEqual(linkedTime, m_LinkedControlPoint.KeyFrame.Time, 1e-5f) ||
                                !MathHelper.FloatEqual(linkedValue, m_LinkedControlPoint.KeyFrame.Value, 1e-5f))
                            {
                                command.Commands.Add(new ChangeKeyFrameTimeAndValue(Parent.Parent.SelectedChannel, m_LinkedControlPoint.KeyFrame, linkedTime, linkedValue));
                            }
                        }
                        ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(command);
                    }
                }
            }

            /// <summary>
            /// Places the handle along the cursor direction from its plot point at the cursor's
            /// distance. A right handle may not point left of its point and a left handle not right
            /// of it; then it is laid vertically above or below the point at the same distance, by
            /// the sign of the vertical component (screen Y grows downward, so (0, -1) is up).
            /// Example: right handle, point at (100, 100), adjusted cursor at (80, 70): the tangent
            /// (-20, -30) points left, so the handle goes to about (100, 63.94), 36.06 above the
            /// point.
            /// </summary>
            private void MoveControlPoint(Vector2 newLoc)
            {
                var plotpoint = new Vector2(m_LinkedPlotPoint.ViewLocation);
                var newTangent = newLoc - m_InitialOffset - plotpoint;
                // The length is read before normalising so the handle keeps the cursor's distance
                // from the point.
                var length = newTangent.Length;
                newTangent.Normalize();

                Vector2 direction = m_IsRightControlPoint ? new Vector2(1, 0) : new Vector2(-1, 0);
                // A zero dot product, a purely vertical tangent, counts as allowed; the opposite
                // handle always gets the same length on the mirrored side.
                if (direction.Dot(newTangent) >= 0)
                {
                    m_DraggedControlPoint.ViewLocation = plotpoint + newTangent * length;
                    if (m_LinkedControlPoint != null)
                    {
                        m_LinkedControlPoint.ViewLocation = plotpoint - newTangent * length;
                    }
                }
                else
                {
                    // A tangent with no vertical component makes the sign zero, which puts the
                    // handle on the plot point itself.
                    Vector2 verticalDir = new Vector2(0, -1);
                    m_DraggedControlPoint.ViewLocation = plotpoint + verticalDir * Math.Sign(verticalDir.Dot(newTangent)) * length;
                    if (m_LinkedControlPoint != null)
                    {
                        m_LinkedControlPoint.ViewLocation = plotpoint - verticalDir * Math.Sign(verticalDir.Dot(newTangent)) * length;
                    }
                }

            }
        }

        /// <summary>
        /// Pans the chart with the middle mouse button. Each move shifts the axes by the cursor
        /// delta as a temporary drag offset, and the release commits the final pan as one command.
        /// </summary>
        private sealed class ChartAreaDragContext : DragContext
        {
            /// <summary>
            /// Cursor position at the last event; each move is measured from it.
            /// </summary>
            private Vector2 currentLocation = new Vector2();

            public ChartAreaDragContext(ChartElement parent)
                : base(parent)
            {

            }

            /// <summary>
            /// Presses of other buttons are ignored, so this context only starts dragging on the
            /// middle button.
            /// </summary>
            public override void MouseDown(MouseEventArgs eventArgs)
            {
                if (eventArgs.Button == MouseButtons.Middle)
                {
                    if (!IsDragging)
                    {
                        IsDragging = true;
                        currentLocation = new Vector2(eventArgs.Location);
                        Parent.Parent.Cursor = Cursors.Hand;
                    }
                }
            }

            public override void MouseMove(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    // With isDragging true, MoveAxes only updates the element's drag offsets and
                    // repaints; the reference position then advances so the next call receives
                    // only the new delta.
                    Parent.MoveAxes(eventArgs.Location.X - currentLocation.X, eventArgs.Location.Y - currentLocation.Y, true);
                    currentLocation = new Vector2(eventArgs.Location);
                    Parent.Parent.Cursor = Cursors.Hand;
                }
            }

            public override void MouseUp(MouseEventArgs eventArgs)
            {
                if (IsDragging)
                {
                    // Passing false folds the drag offsets into the property data through an
                    // undoable command and resets them to zero.
                    Parent.MoveAxes(eventArgs.Location.X - currentLocation.X, eventArgs.Location.Y - currentLocation.Y, false);
                    Parent.Parent.Cursor = Cursors.Arrow;
                    IsDragging = false;
                }
            }
        }

        /// <summary>
        /// Chooses a context from the hit type and the button: left presses on points, labels,
        /// segments and handles, middle presses on empty space. Any other combination yields null,
        /// in which case OnMouseDown only repaints a changed selection.
        /// </summary>
        private static class DragContextFactory
        {
            public static DragContext CreateDragContext(ChartElement parent, HitTestResult hitTestResult, MouseEventArgs args)
            {
                if (parent == null)
                {
                    throw new ArgumentNullException("parent");
                }

                if (hitTestResult == null)
                {
                    throw new ArgumentNullException("hitTestResult");
                }

                if (args == null)
                {
                    throw new ArgumentNullException("args");
                }

                if (hitTestResult is PlotPointHitTestResult)
                {
                    if (args.Button == MouseButtons.Left)
                    {
                        // Point drags move the whole selection, which OnMouseDown has already
                        // updated to include the pressed point.
                        return new PlotPointDragContext(parent, parent.Parent.SelectedKeyFrames);
                    }
                }

                PlotLabelHitTestResult plotLabelHit = hitTestResult as PlotLabelHitTestResult;
                if (plotLabelHit != null)
                {
                    if (args.Button == MouseButtons.Left)
                    {
                        return new PlotLabelDragContext(parent, plotLabelHit.EditedLabel);
                    }
                }

                SegmentHitTestResult segmentHit = hitTestResult as SegmentHitTestResult;
                if (segmentHit != null)
                {
                    if (args.Button == MouseButtons.Left)
                    {
                        return new SegmentDragContext(parent, segmentHit.StartPoint, segmentHit.EndPoint);
                    }
                }

                ControlPointHitTestResult controlPointHit = hitTestResult as ControlPointHitTestResult;
                if (controlPointHit != null)
                {
                    if (args.Button == MouseButtons.Left)
                    {
                        return new ControlPointDragContext(parent, controlPointHit.ControlPoint);
                    }
                }

                // Middle presses on items do not start a pan; only empty space does.
                if (hitTestResult is AreaPointHitTestResult && args.Button == MouseButtons.Middle)
                {
                    return new ChartAreaDragContext(parent);
                }

                return null;
            }
        }

        /// <summary>
        /// Visual item for a handle key frame. Location is kept in device coordinates, independent
        /// of zoom and pan, and ViewLocation converts to and from view coordinates on each access,
        /// so Parent has to be set before ViewLocation is assigned.
        /// </summary>
        private class BezierControlPoint
        {
            public ChartElement Parent;
            public KeyFrame KeyFrame;
            public Vector2 Location;

            public Vector2 ViewLocation
            {
                get { return Parent.DeviceToView(Location); }
                // The setter passes the converted value through LimitViewPoint before storing it.
                set { Location = Parent.LimitViewPoint(new Vector2(Parent.ViewToDevice(value))); }
            }

            /// <summary>
            /// A 6 by 6 box centred on the handle, shifted to lie inside the view frame; hit
            /// testing and drawing both use it.
            /// </summary>
            public RectangleF ViewBounds
            {
                get { return Parent.LimitViewRectangle(new RectangleF(ViewLocation.X - 3, ViewLocation.Y - 3, 6, 6)); }
            }
        }

        /// <summary>
        /// The control this element draws into and whose input events it handles; its own Parent is
        /// cast to AttributeList to reach the document's command stack.
        /// </summary>
        public readonly PlotControl Parent;

        /// <summary>
        /// Device-space rectangle of the plot area; the logical range maps onto it, and an empty
        /// rectangle skips drawing.
        /// </summary>
        public Rectangle FrameRectangle { get; set; }

        /// <summary>
        /// The frame mapped into view space, that is the extent of the whole logical range at the
        /// current zoom and pan; it may extend past the visible frame. Example: frame left 10,
        /// width 200, zoom ratio 2 and X pan offset -50 give left -40 and width 400.
        /// </summary>
        public RectangleF ViewFrameRectangle
        {
            get
            {
                var loc = DeviceToView(new Vector2(FrameRectangle.Location));
                var bounds = DeviceToView(new Vector2(FrameRectangle.Location) + new Vector2(FrameRectangle.Size));
                return new RectangleF(loc, bounds - loc);
            }
        }

        /// <summary>
        /// Gesture in progress, or null between gestures.
        /// </summary>
        private ChartElement.DragContext m_DragContext;
        private readonly List<PlotPoint> m_PlotPoints = new List<PlotPoint>();
        private readonly List<PlotLabel> m_PlotLabels = new List<PlotLabel>();
        private readonly List<BezierControlPoint> m_ControlPoints = new List<BezierControlPoint>();
        /// <summary>
        /// Pan accumulated during a middle-button drag, in the same units as PropertyData.OffsetX
        /// and OffsetY; every mapping adds it to them until the drag ends and it is reset to zero.
        /// </summary>
        private float m_DragOffsetX, m_DragOffsetY;

        /// <summary>
        /// Grid density, recomputed by SelectGridLines; the initial values only apply until the
        /// first layout or pan.
        /// </summary>
        private int m_NumberOfVerticalGridLines = 2;
        private int m_NumberOfHorizontalGridLines = 2;
        private int m_NumberOfMinorGridLinesPerMajorGridLine = 1;

        /// <summary>
        /// All interaction enters through these handlers on the parent control.
        /// </summary>
        public ChartElement(PlotControl parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            Parent = parent;

            Parent.MouseDown += OnMouseDown;
            Parent.MouseMove += OnMouseMove;
            Parent.MouseUp += OnMouseUp;
            Parent.KeyDown += OnKeyDown;
            Parent.MouseDoubleClick += OnMouseDoubleClick;
        }

        /// <summary>
        /// Maps time 0 to 1 across the frame width and MinValue to MaxValue from the bottom edge
        /// up, clamped into the frame, and throws when MaxValue equals MinValue. Example: frame
        /// left 10, width 200, bottom 120, height 100 and values 0 to 10: time 0.25 and value 4
        /// give (60, 80).
        /// </summary>
        public void LogicalToDevice(float time, float value, out Vector2 position)
        {
            float logicalWidth = 1.0f;
            float logicalHeight = Parent.MaxValue - Parent.MinValue;

            if (logicalWidth.Equals(0))
            {
                throw new DivideByZeroException("logicalWidth");
            }

            if (logicalHeight.Equals(0))
            {
                throw new DivideByZeroException("logicalHeight");
            }

            Vector2 screenPosition = new Vector2();
            screenPosition.X = MathHelper.Clamp(FrameRectangle.Left + FrameRectangle.Width * time / logicalWidth, FrameRectangle.Left, FrameRectangle.Right);
            screenPosition.Y = MathHelper.Clamp(FrameRectangle.Bottom - FrameRectangle.Height * (value - Parent.MinValue) / logicalHeight, FrameRectangle.Top, FrameRectangle.Bottom);

            position = screenPosition;
        }

        /// <summary>
        /// Inverse of LogicalToDevice, clamping time to 0..1 and value to MinValue..MaxValue so
        /// positions outside the frame map to the nearest edge; a zero-sized frame throws.
        /// </summary>
        public void DeviceToLogical(Vector2 position, out float time, out float value)
        {
            if (FrameRectangle.Width == 0)
            {
                throw new DivideByZeroException("FrameRectangle.Width");
            }

            if (FrameRectangle.Height == 0)
            {
                throw new DivideByZeroException("FrameRectangle.Height");
            }

            float logicalWidth = 1.0f;
            float logicalHeight = Parent.MaxValue - Parent.MinValue;

            time = MathHelper.Clamp(logicalWidth * (position.X - FrameRectangle.Left) / FrameRectangle.Width, 0.0f, 1.0f);
            value = MathHelper.Clamp(Parent.MinValue + logicalHeight * (FrameRectangle.Bottom - position.Y) / FrameRectangle.Height, Parent.MinValue, Parent.MaxValue);
        }

        /// <summary>
        /// Scales the distance from the frame's top-left corner by the current zoom ratio and adds
        /// the pan offset. Example: left 10, ratio 2 and X pan -50: device X 110 becomes 10 - 50 +
        /// 100 * 2 = 160.
        /// </summary>
        public Vector2 DeviceToView(Vector2 position)
        {
            return new Vector2(FrameRectangle.Left + WindowXOffset + (position.X - FrameRectangle.Left) * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor],
                               FrameRectangle.Top + WindowYOffset + (position.Y - FrameRectangle.Top) * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]);

        }

        /// <summary>
        /// Exact inverse of DeviceToView: view X 160 maps back to 10 + (160 + 50 - 10) / 2 = 110.
        /// </summary>
        public Vector2 ViewToDevice(Vector2 position)
        {
            return new Vector2(FrameRectangle.Left + (position.X - WindowXOffset - FrameRectangle.Left) / RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor],
                               FrameRectangle.Top + (position.Y - WindowYOffset - FrameRectangle.Top) / RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]);
        }

        /// <summary>
        /// Goes through device space, so the position is first clamped to the unzoomed frame and
        /// then zoomed and panned.
        /// </summary>
        public void LogicalToView(float time, float value, out Vector2 position)
        {
            Vector2 devPosition;
            LogicalToDevice(time, value, out devPosition);
            position = DeviceToView(devPosition);
        }

        /// <summary>
        /// Every drag uses this to turn a final view position into the time and value written to a
        /// key frame; the clamping in DeviceToLogical keeps the results inside the logical range.
        /// </summary>
        public void ViewToLogical(Vector2 position, out float time, out float value)
        {
            Vector2 devPosition = ViewToDevice(position);
            DeviceToLogical(devPosition, out time, out value);
        }

        /// <summary>
        /// Maps logical coordinates to view space for an explicit zoom step, without the clamping
        /// of LogicalToView. Its pan terms equal WindowXOffset and WindowYOffset at that step, so
        /// at the current step it agrees with LogicalToView for positions inside the range; Zoom
        /// uses it to see where a point lands at the new step.
        /// </summary>
        public Vector2 LogicalToScaledView(int scaleFactor, float time, float value)
        {
            Vector2 position = new Vector2();
            position.X = FrameRectangle.Left + (Parent.PropertyData.OffsetX + m_DragOffsetX + time) * RampPropertyData.ScaleRatios[scaleFactor] * FrameRectangle.Width;
            position.Y = FrameRectangle.Top + (value - Parent.PropertyData.OffsetY - m_DragOffsetY - Parent.MaxValue) * RampPropertyData.ScaleRatios[scaleFactor] * FrameRectangle.Height / (Parent.MinValue - Parent.MaxValue);

            return position;
        }

        /// <summary>
        /// Exact inverse of LogicalToScaledView for the same step: X comes back as time and Y as
        /// value.
        /// </summary>
        private Vector2 ScaledViewToLogical(int scaleFactor, float x, float y)
        {
            float widthDifference = x - FrameRectangle.Left;
            float heightDifference = y - FrameRectangle.Top;

            return new Vector2
            {
                X = widthDifference / (RampPropertyData.ScaleRatios[scaleFactor] * FrameRectangle.Width) - Parent.PropertyData.OffsetX - m_DragOffsetX,
                Y = Parent.MaxValue + Parent.PropertyData.OffsetY + m_DragOffsetY + (Parent.MinValue - Parent.MaxValue) * heightDifference / (RampPropertyData.ScaleRatios[scaleFactor] * FrameRectangle.Height)
            };
        }

        /// <summary>
        /// Moves a rectangle, without resizing it, so it lies inside the view frame with its right
        /// edge one pixel short of the frame's. The left and top limits are applied last, so they
        /// win when the rectangle is larger than the frame.
        /// </summary>
        public RectangleF LimitViewRectangle(RectangleF source)
        {
            RectangleF resultRect = source;
            RectangleF frameRect = ViewFrameRectangle;
            resultRect.X = Math.Max(Math.Min(source.Left, frameRect.Right - source.Width - 1), frameRect.Left);
            resultRect.Y = Math.Max(Math.Min(source.Top, frameRect.Bottom - source.Height), frameRect.Top);
            return resultRect;
        }

        /// <summary>
        /// Clamps X to Left..Right-1 and Y to Top..Bottom of the view frame, the same limits
        /// LimitViewRectangle uses.
        /// </summary>
        public Vector2 LimitViewPoint(Vector2 point)
        {
            Vector2 resultPoint = new Vector2(point);
            RectangleF frameRect = ViewFrameRectangle;
            resultPoint.X = Math.Max(Math.Min(point.X, frameRect.Right - 1), frameRect.Left);
            resultPoint.Y = Math.Max(Math.Min(point.Y, frameRect.Bottom), frameRect.Top);
            return resultPoint;
        }

        /// <summary>
        /// When snapping is on, rounds a view position to the nearest grid intersection, using the
        /// spacing DrawGrid draws and measuring from the panned origin. Example: width 200, ratio
        /// 1, 11 vertical lines, left 10 and no pan: spacing is 20, and X 57 gives round(47 / 20) =
        /// 2, so 50.
        /// </summary>
        private Vector2 Snap(Vector2 position)
        {
            if (Parent == null)
            {
                throw new NullReferenceException("Parent");
            }

            Vector2 snappedPosition = new Vector2(position);

            if (Parent.HasToSnapToGrid)
            {
                // Spacing never falls below one pixel.
                float xInterval = Math.Max(FrameRectangle.Width * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] / (m_NumberOfVerticalGridLines - 1), 1);
                float yInterval = Math.Max(FrameRectangle.Height * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] / (m_NumberOfHorizontalGridLines - 1), 1);

                int numTimeLines = (int)Math.Round((position.X - FrameRectangle.Left - WindowXOffset) / xInterval);
                int numValueLines = (int)Math.Round((position.Y - FrameRectangle.Top - WindowYOffset) / yInterval);

                snappedPosition.X = FrameRectangle.Left + numTimeLines * xInterval + WindowXOffset;
                snappedPosition.Y = FrameRectangle.Top + numValueLines * yInterval + WindowYOffset;
            }

            return snappedPosition;
        }

        /// <summary>
        /// Masks a cursor delta by the axes the control allows moving along; a disallowed component
        /// becomes zero.
        /// </summary>
        private Vector2 NewOffset(Vector2 offset)
        {
            Vector2 snappedOffset = new Vector2();
            if (Parent.MoveHorizontally)
            {
                snappedOffset.X = offset.X;
            }
            if (Parent.MoveVertically)
            {
                snappedOffset.Y = offset.Y;
            }
            return snappedOffset;
        }
        
        /// <summary>
        /// The first channel flagged Selected, or null when none is; the input handlers check it
        /// for null before use.
        /// </summary>
        private RampChannel SelectedRampChannel
        {
            get
            {
                return Parent.Channels.FirstOrDefault(channel => channel.Selected);
            }
        }

        /// <summary>
        /// Delete removes the selected key frames that are neither handles nor time-locked, all in
        /// one undoable command; the selection is cleared even when none of them qualified.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.Delete && Parent.SelectedKeyFrames.Count > 0 && SelectedRampChannel != null)
            {
                List<KeyFrame> safeKeyFrames = Parent.SelectedKeyFrames.Where(keyFrame => !keyFrame.IsControlPoint && keyFrame.CanChangeTime).ToList();

                if (safeKeyFrames.Count > 0)
                {
                    ((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(
                        new Command("Delete selected points", true, safeKeyFrames.Select(keyFrame => (Command)new DeleteKeyFrameCommand(SelectedRampChannel, keyFrame)).ToArray()));
                }

                Parent.SelectedKeyFrames.Clear();
            }
        }

        /// <summary>
        /// Checks items in a fixed priority: labels when shown, then handles on free-tangent
        /// splines, then plot points, then the curve between neighbouring points, and finally empty
        /// space. Only items of the selected channel count, and within each kind the last match in
        /// its list is taken; for labels and points that is the one drawn on top.
        /// </summary>
        private HitTestResult HitTest(Point location)
        {
            if (FrameRectangle.Contains(location) && SelectedRampChannel != null)
            {
                if (Parent.ShowLabels)
                {
                    PlotLabel plotLabelHit = m_PlotLabels.Where(plotLabel => SelectedRampChannel.KeyFrames.FirstOrDefault(keyFrame => keyFrame == plotLabel.KeyFrame) != null).LastOrDefault(plotLabel => plotLabel.Contains(location));
                    if (plotLabelHit != null)
                    {
                        return new PlotLabelHitTestResult(plotLabelHit, plotLabelHit.IsInTextLabel(location));
                    }
                }

                if (SelectedRampChannel.Type == RampChannelType.FreeTangentSpline)
                {
                    BezierControlPoint cpHit = m_ControlPoints.Where(controlPoint => SelectedRampChannel.KeyFrames.Any(keyFrame => keyFrame == controlPoint.KeyFrame)).LastOrDefault(controlPoint => controlPoint.ViewBounds.Contains(location));
                    if (cpHit != null)
                    {
                        return new ControlPointHitTestResult(cpHit);
                    }
                }

                // Sorted left to right, so neighbours in this list are the two ends of each drawn
                // segment.
                List<PlotPoint> channelPoints = SortPlotPoints(m_PlotPoints.Where(point => SelectedRampChannel.KeyFrames.Exists(keyFrame => keyFrame == point.KeyFrame)).ToList());

                // Tested on the sorted list, so among overlapping points the rightmost wins.
                PlotPoint pointHit = channelPoints.LastOrDefault(p => p.Contains(new Vector2(location)));

                if (pointHit == null)
                {
                    Vector2 mouseLocation = new Vector2(location);

                    // Segments are tested only when no point was hit, and the first one within 10
                    // pixels of the cursor wins; a distance of -1 from the helper counts as no
                    // hit.
                    for (int i = 1; i < channelPoints.Count; i++)
                    {
                        Vector2 previousPoint = new Vector2(channelPoints[i - 1].ViewLocation);
                        Vector2 nextPoint = new Vector2(channelPoints[i].ViewLocation);

                        float distanceToCurve;
                        if (SelectedRampChannel.Type == RampChannelType.Linear ||
                            SelectedRampChannel.Type == RampChannelType.FreeTangentSpline)
                        {
                            distanceToCurve = MathHelper.DistanceToCurve(previousPoint, nextPoint, mouseLocation);
                        }
                        else
                        {
                            distanceToCurve = MathHelper.DistanceToLine(previousPoint, nextPoint, mouseLocation);
                        }
                        const int lineThickness = 10;
                        if (distanceToCurve != -1 && distanceToCurve < lineThickness)
                        {
                            return new SegmentHitTestResult(channelPoints[i - 1], channelPoints[i]);
                        }
                    }
                }

                if (pointHit == null)
                {
                    return new AreaPointHitTestResult(new Vector2(location));
                }

                return new PlotPointHitTestResult(pointHit);
            }
            return null;
        }

        /// <summary>
        /// True only while a context exists and reports an active drag; false between gestures.
        /// </summary>
        public bool IsDragging
        {
            get { return m_DragContext?.IsDragging == true; }
        }

        /// <summary>
        /// A press is first offered to an existing context, and only when none is dragging does a
        /// fresh hit test choose a new one. Pressing an unselected point replaces the selection, or
        /// adds to it with Ctrl held; pressing a selected point keeps the selection so the whole
        /// group can be dragged; pressing anything else clears it.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs eventArgs)
        {
            if (m_DragContext != null)
            {
                m_DragContext.MouseDown(eventArgs);
            }

            if (m_DragContext == null || !m_DragContext.IsDragging)
            {
                if (FrameRectangle.Contains(eventArgs.Location) && SelectedRampChannel != null)
                {
                    // Focusing the control lets the Delete key reach OnKeyDown.
                    Parent.Focus();
                    bool pointChanged = false;

                    HitTestResult hitResult = HitTest(eventArgs.Location);
                    PlotPointHitTestResult plotPointHit = hitResult as PlotPointHitTestResult;
                    if (plotPointHit != null)
                    {
                        if (!Parent.SelectedKeyFrames.Contains(plotPointHit.draggedPoint.KeyFrame))
                        {
                            pointChanged = true;
                            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
                            {
                                Parent.SelectedKeyFrames.Clear();
                            }
                            Parent.SelectedKeyFrames.Add(plotPointHit.draggedPoint.KeyFrame);
                        }
                    }
                    else
                    {
                        pointChanged = true;
                        Parent.SelectedKeyFrames.Clear();
                    }

                    // The new context receives this same press at once so it can record where the
                    // drag started.
                    m_DragContext = DragContextFactory.CreateDragContext(this, hitResult, eventArgs);

                    if (m_DragContext != null)
                    {
                        m_DragContext.MouseDown(eventArgs);
                    }
                    else
                    {
                        // Without a context nothing else repaints, so a changed selection is drawn
                        // here.
                        if (pointChanged)
                        {
                            Parent.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// During a gesture every move goes to the context; otherwise the cursor shape previews
        /// what a press would do. A point shows the axes it may move along, a label's text area
        /// shows the text cursor, and a position outside the frame leaves the cursor as it is.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_DragContext != null)
            {
                m_DragContext.MouseMove(e);
            }
            else
            {
                HitTestResult hitResult = HitTest(e.Location);

                if (hitResult is PlotPointHitTestResult)
                {
                    if (Parent.MoveHorizontally && Parent.MoveVertically)
                    {
                        Parent.Cursor = Cursors.SizeAll;
                    }
                    else if (Parent.MoveHorizontally && !Parent.MoveVertically)
                    {
                        Parent.Cursor = Cursors.SizeWE;
                    }
                    else if (!Parent.MoveHorizontally && Parent.MoveVertically)
                    {
                        Parent.Cursor = Cursors.SizeNS;
                    }
                    else
                    {
                        Parent.Cursor = Cursors.No;
                    }
                }
                if (hitResult is SegmentHitTestResult)
                {
                    Parent.Cursor = Cursors.Hand;
                }
                PlotLabelHitTestResult plotLabelHit = hitResult as PlotLabelHitTestResult;
                if (plotLabelHit != null)
                {
                    if (plotLabelHit.IsInTextLabel)
                    {
                        Parent.Cursor = Cursors.IBeam;
                    }
                    else
                    {
                        Parent.Cursor = Cursors.Arrow;
                    }
                }
                if (hitResult is ControlPointHitTestResult)
                {
                    Parent.Cursor = Cursors.SizeAll;
                }
                if (hitResult is AreaPointHitTestResult)
                {
                    Parent.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// The context is always dropped after the release, so each gesture starts from a new hit
        /// test.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs eventArgs)
        {
            if (m_DragContext != null)
            {
                m_DragContext.MouseUp(eventArgs);
                m_DragContext = null;
            }
        }

        /// <summary>
        /// A left double-click on empty chart space inside the frame adds a key frame at that time
        /// and value to the selected channel and makes it the only selection; double-clicks on
        /// existing items do nothing here.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseEventArgs eventArgs)
        {
            if (m_DragContext == null && eventArgs.Button == MouseButtons.Left)
            {
                if (FrameRectangle.Contains(eventArgs.Location) && SelectedRampChannel != null)
                {
                    Parent.Focus();

                    AreaPointHitTestResult hitResult = HitTest(eventArgs.Location) as AreaPointHitTestResult;
                    if (hitResult != null)
                    {
                        float time, value;
                        ViewToLogical(hitResult.Location, out time, out value);

                        KeyFrame keyFrame = Parent.CreateKeyFrame(time, value, true);
                        Parent.SelectedKeyFrames.Clear();
                        Parent.SelectedKeyFrames.Add(keyFrame);
                        ((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new AddKeyFrameCommand(SelectedRampChannel, keyFrame));
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles the three visual lists with the key frames of all channels: items whose key
        /// frame is in no channel are removed, and each key frame without an item gets one, a
        /// handle for a control point key frame and otherwise a plot point and a label. Existing
        /// items are kept as they are, so their positions only change through UpdateLayout.
        /// </summary>
        public void UpdateItems()
        {
            m_PlotPoints.RemoveAll(plotPoint => Parent.Channels.All(rampChannel => rampChannel.KeyFrames.All(keyFrame => keyFrame != plotPoint.KeyFrame)));
            m_PlotLabels.RemoveAll(plotLabel => Parent.Channels.All(rampChannel => rampChannel.KeyFrames.All(keyFrame => keyFrame != plotLabel.KeyFrame)));
            m_ControlPoints.RemoveAll(controlPoint => Parent.Channels.All(rampChannel => rampChannel.KeyFrames.All(keyFrame => keyFrame != controlPoint.KeyFrame)));

            Parent.Channels.ForEach(rampChannel => rampChannel.KeyFrames.ForEach(keyFrame =>
            {
                if (keyFrame.IsControlPoint)
                {
                    if (m_ControlPoints.All(controlPoint => controlPoint.KeyFrame != keyFrame))
                    {
                        Vector2 viewLocation;
                        LogicalToView(keyFrame.Time, keyFrame.Value, out viewLocation);

                        // Parent is assigned before ViewLocation in the initializer because the
                        // ViewLocation setter converts through Parent.
                        m_ControlPoints.Add(new BezierControlPoint
                        {
                            KeyFrame = keyFrame,
                            Parent = this,
                            ViewLocation = viewLocation
                        });
                    }
                }
                else
                {
                    if (m_PlotPoints.All(plotPoint => plotPoint.KeyFrame != keyFrame))
                    {
                        m_PlotPoints.Add(new PlotPoint(this, keyFrame));
                    }
                    if (m_PlotLabels.All(plotLabel => plotLabel.KeyFrame != keyFrame))
                    {
                        m_PlotLabels.Add(PlotLabelFactory.CreatePlotLabel(this, keyFrame));
                    }
                }
            }));
        }

        /// <summary>
        /// Recomputes the grid density, then moves every item to the view position of its key
        /// frame's current time and value, discarding any position left over from a drag.
        /// </summary>
        public void UpdateLayout()
        {
            SelectGridLines();

            Vector2 viewLocation = new Vector2();

            // Plot points recompute their own position through SyncLocation; labels and handles
            // are placed here.
            m_PlotPoints.ForEach(plotPoint => plotPoint.SyncLocation());
            m_PlotLabels.ForEach(plotLabel =>
            {
                LogicalToView(plotLabel.KeyFrame.Time, plotLabel.KeyFrame.Value, out viewLocation);
                plotLabel.ViewLocation = viewLocation;
            });
            m_ControlPoints.ForEach(controlPoint =>
            {
                LogicalToView(controlPoint.KeyFrame.Time, controlPoint.KeyFrame.Value, out viewLocation);
                controlPoint.ViewLocation = viewLocation;
            });
        }

        /// <summary>
        /// Sorts the list in place by view X and returns it. Points that round to the same pixel
        /// after clamping to the frame are tie-broken: within 5 pixels of the left edge time-locked
        /// key frames come first, within 5 of the right edge they come last, and otherwise the
        /// order of the key frames in the first point's channel decides. Example: two points at
        /// time 0, one of them time-locked, put the locked one first.
        /// </summary>
        private List<PlotPoint> SortPlotPoints(List<PlotPoint> channelPoints)
        {
            channelPoints.Sort(delegate(PlotPoint point1, PlotPoint point2)
            {
                int point1PosX = (int)Math.Round(MathHelper.Clamp(point1.ViewLocation.X, ViewFrameRectangle.Left, ViewFrameRectangle.Right - 1));
                int point2PosX = (int)Math.Round(MathHelper.Clamp(point2.ViewLocation.X, ViewFrameRectangle.Left, ViewFrameRectangle.Right - 1));

                if (point1PosX == point2PosX)
                {
                    if (point1PosX <= ViewFrameRectangle.Left + 5)
                    {
                        if (!point1.KeyFrame.CanChangeTime && point2.KeyFrame.CanChangeTime)
                        {
                            return -1;
                        }
                        if (point1.KeyFrame.CanChangeTime && !point2.KeyFrame.CanChangeTime)
                        {
                            return 1;
                        }
                    }

                    if (point2PosX >= ViewFrameRectangle.Right - 1 - 5)
                    {
                        if (!point1.KeyFrame.CanChangeTime && point2.KeyFrame.CanChangeTime)
                        {
                            return 1;
                        }
                        if (point1.KeyFrame.CanChangeTime && !point2.KeyFrame.CanChangeTime)
                        {
                            return -1;
                        }
                    }

                    RampChannel channel = Parent.Channels.First(rampChannel => rampChannel.KeyFrames.Any(keyFrame => keyFrame == point1.KeyFrame));

                    int indexPoint1 = channel.KeyFrames.FindIndex(keyFrame => keyFrame == point1.KeyFrame);
                    int indexPoint2 = channel.KeyFrames.FindIndex(keyFrame => keyFrame == point2.KeyFrame);
                    return indexPoint1 - indexPoint2;
                }
                return point1.ViewLocation.X.CompareTo(point2.ViewLocation.X);
            });

            return channelPoints;
        }

        /// <summary>
        /// Paints back to front: background, grid, phase borders, then the curves and their items;
        /// nothing is drawn for an empty frame.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            if (!FrameRectangle.IsEmpty)
            {
                DrawBackground(graphics);
                DrawGrid(graphics);
                DrawPhaseBorders(graphics);
                DrawElement(graphics);
            }
        }

        /// <summary>
        /// Horizontal lines are spaced by the scaled frame height divided by the number of
        /// intervals, starting at the first index the pan has not pushed above the frame. Example:
        /// spacing 25 and Y pan -60 start at index 3, drawn 15 pixels below the top. Vertical lines
        /// work the same way, and every m_NumberOfMinorGridLinesPerMajorGridLine-th one uses the
        /// major pen.
        /// </summary>
        protected void DrawGrid(Graphics graphics)
        {
            // With one line or fewer there is no interval to divide by.
            if (m_NumberOfHorizontalGridLines <= 1)
            {
                return;
            }
            using (Pen gridPen = new Pen(StyleManager.CurrentStyle.GraphAttributeGridColor, 1))
            {
                using (Pen largeGridPen = new Pen(StyleManager.CurrentStyle.GraphAttributeLargeGridColor, 1))
                {
                    float yInterval = Math.Max(FrameRectangle.Height * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] / (m_NumberOfHorizontalGridLines - 1), 1);
                    // Enough lines to cover the frame height from the first visible one.
                    int maxLines = (int)(FrameRectangle.Height / yInterval);
                    int indexMinLines = (int)Math.Ceiling(Math.Abs(WindowYOffset / yInterval));
                    for (int i = indexMinLines; i <= indexMinLines + maxLines; i++)
                    {
                        graphics.DrawLine(gridPen, FrameRectangle.Left, WindowYOffset + FrameRectangle.Top + i * yInterval, FrameRectangle.Right, WindowYOffset + FrameRectangle.Top + i * yInterval);
                    }

                    if (m_NumberOfMinorGridLinesPerMajorGridLine > 0 && m_NumberOfVerticalGridLines > 1)
                    {
						float xInterval = Math.Max(RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] * FrameRectangle.Width / (m_NumberOfVerticalGridLines - 1), 1);
                        int visibleLines = (int)Math.Floor(FrameRectangle.Width / xInterval);
                        int indexMinVisibleLines = (int)Math.Ceiling(Math.Abs(WindowXOffset / xInterval));
                        for (int i = indexMinVisibleLines; i <= indexMinVisibleLines + visibleLines; i++)
                        {
                            graphics.DrawLine((i % m_NumberOfMinorGridLinesPerMajorGridLine == 0 ? largeGridPen : gridPen), FrameRectangle.Left + WindowXOffset + i * xInterval - 1, FrameRectangle.Top, FrameRectangle.Left + WindowXOffset + i * xInterval - 1, FrameRectangle.Bottom);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Phase durations are summed so each line sits at the time a phase ends; only ends between
        /// the control's StartTime and EndTime are drawn, as dotted vertical lines across the
        /// chart.
        /// </summary>
        private void DrawPhaseBorders(Graphics graphics)
        {
            if (Parent.VisualEffect.Phases.Count <= 0)
            {
                return;
            }
            using (Pen pen = new Pen(StyleManager.CurrentStyle.PhaseSeparatorColor)
            {
                DashStyle = DashStyle.Dot,
                DashPattern = new [] { 1.0f, 2.0f }
            })
            {
                float time = 0;
                foreach (Phase phase in Parent.VisualEffect.Phases)
                {
                    time += phase.Duration;
                    if (time >= Parent.StartTime && time <= Parent.EndTime)
                    {
                        // The offsets are added here to cancel the pan that LogicalToScaledView
                        // applies. The line then spans the full value range of the frame.
                        Vector2 start = Parent.LogicalToScaledView(Parent.PropertyData.ScaleFactor, time, Parent.MinValue + Parent.PropertyData.OffsetY + m_DragOffsetY);
                        Vector2 end = Parent.LogicalToScaledView(Parent.PropertyData.ScaleFactor, time, Parent.MaxValue + Parent.PropertyData.OffsetY + m_DragOffsetY);

                        graphics.DrawLine(pen, start, end);
                    }
                }
            }
        }

        /// <summary>
        /// Tangent lines go first so handles and points are drawn over them, and labels last so
        /// they stay on top.
        /// </summary>
        private void DrawElement(Graphics graphics)
        {
            DrawControlPointsLines(graphics);
            DrawPlotPoints(graphics);
            DrawControlPoints(graphics);
            DrawPlotLabels(graphics);
        }

        /// <summary>
        /// Fills the frame, and on a color plot also paints a gradient of the key frame colors
        /// across the view frame: one stop per key frame for linear channels, otherwise one stop
        /// per vertex of the flattened curve with its height as opacity.
        /// </summary>
        protected void DrawBackground(Graphics graphics)
        {
            if (!FrameRectangle.IsEmpty)
            {
                using (Brush brush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                {
                    graphics.FillRectangle(brush, FrameRectangle);
                }
            }

            if (Parent is ColorPlotControl)
            {
                Rectangle colorScale = new Rectangle(new Vector2(ViewFrameRectangle.Location), new Vector2(ViewFrameRectangle.Size));
                Rectangle colorScaleBounds = new Rectangle(colorScale.Location, new Vector2(colorScale.Size) + new Vector2(1, 1));
                if (Parent.SelectedChannel.Type != RampChannelType.Linear)
                {
                    List<PlotPoint> channelPoints = SortPlotPoints(m_PlotPoints.Where(plotPoint => plotPoint.KeyFrame is ColorKeyFrame).ToList());

                    List<PointF> bezierPoint = ToBezierPoints(Parent.SelectedChannel).ToList();
                    using (GraphicsPath graphicsPath = new GraphicsPath())
                    {
                        // Flattening turns the Bezier path into line segments, whose vertices then
                        // serve as gradient stops.
                        graphicsPath.AddBeziers(bezierPoint.ToArray());
                        graphicsPath.Flatten();
                        bezierPoint = graphicsPath.PathPoints.ToList();
                    }

                    // At least two vertices are needed so the gradient has separate start and end
                    // stops.
                    if (bezierPoint.Count >= 2)
                    {
                        bezierPoint.Sort(delegate(PointF point1, PointF point2) { return point1.X.CompareTo(point2.X); });

                        // The color list gets exactly one entry per vertex: the first key frame's
                        // color, one blended color per interior vertex, and the last key frame's
                        // color, matching the positions array below.
                        List<Color> colorArray = new List<Color> { ((ColorKeyFrame)channelPoints[0].KeyFrame).ValueColor };

                        for (int i = 1, j = 0; i < bezierPoint.Count - 1; i++)
                        {
                            // Opacity follows the curve height: a vertex at the top of the color
                            // scale is opaque and one at the bottom transparent. Example: top 0,
                            // height 100 and Y 25 give 255 - 63.75, stored as 191.
                            byte alpha = (byte)(255.0f - ((bezierPoint[i].Y -  colorScale.Top) * 255 / (colorScale.Height)));
                            // j walks through the sorted key frame points as the sorted vertices
                            // pass them, and t is the vertex's fraction of the way from point j to
                            // point j + 1.
                            if (bezierPoint[i].X >= channelPoints[j + 1].ViewLocation.X)
                            {
                                j++;
                            }
                            float t = (bezierPoint[i].X - channelPoints[j].ViewLocation.X) / (channelPoints[j + 1].ViewLocation.X - channelPoints[j].ViewLocation.X);
                            colorArray.Add(Color.FromArgb(
                                alpha,
                                DrawingHelper.BlendColors(((ColorKeyFrame)channelPoints[j].KeyFrame).ValueColor, ((ColorKeyFrame)channelPoints[j + 1].KeyFrame).ValueColor, t)));
                        }
                        colorArray.Add(((ColorKeyFrame)channelPoints[channelPoints.Count - 1].KeyFrame).ValueColor);

                        using (LinearGradientBrush brush = new LinearGradientBrush(colorScaleBounds, Color.Black, Color.Black, 0.0f, false))
                        {
                            ColorBlend cb = new ColorBlend();
                            cb.Positions = new float[bezierPoint.Count];
                            // The end stops are fixed at 0 and 1 so the blend spans the whole
                            // brush; interior stops follow the vertices' X across the scale.
                            cb.Positions[0] = 0;
                            for (int i = 1; i < bezierPoint.Count - 1; i++)
                            {
                                cb.Positions[i] = MathHelper.Clamp((bezierPoint[i].X - colorScale.Left) / colorScale.Width, 0.0f, 1.0f);
                            }
                            cb.Positions[bezierPoint.Count - 1] = 1;

                            cb.Colors = colorArray.ToArray();

                            brush.InterpolationColors = cb;
                            graphics.FillRectangle(brush, colorScale);
                        }
                    }
                }
                else
                {
                    // Linear channels need no flattening: each key frame's color becomes a stop at
                    // its own X.
                    List<PlotPoint> channelPoints = SortPlotPoints(m_PlotPoints.Where(plotPoint => plotPoint.KeyFrame is ColorKeyFrame).ToList());
                    if (channelPoints.Count >= 2)
                    {
                        Color[] colorArray = channelPoints.Select(p => ((ColorKeyFrame)p.KeyFrame).ValueColor).ToArray();

                        using (LinearGradientBrush brush = new LinearGradientBrush(colorScaleBounds, Color.Black, Color.Black, 0.0f, false))
                        {
                            ColorBlend cb = new ColorBlend();
                            cb.Positions = new float[channelPoints.Count];
                            cb.Positions[0] = 0;
                            for (int i = 1; i < channelPoints.Count - 1; i++)
                            {
                                cb.Positions[i] = MathHelper.Clamp((channelPoints[i].ViewLocation.X - colorScale.Left) / colorScale.Width, 0.0f, 1.0f);
                            }
                            cb.Positions[channelPoints.Count - 1] = 1;
                            cb.Colors = colorArray;

                            brush.InterpolationColors = cb;
                            graphics.FillRectangle(brush, colorScale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws every channel's curve, unselected ones first at 30 percent opacity so the selected
        /// channel ends on top, each as a 5-pixel translucent dark stroke under a 2-pixel colored
        /// one. Point markers are drawn only for the selected channel, highlighted when their key
        /// frame is selected. The saved state is restored afterwards so the antialiasing does not
        /// carry over into later drawing.
        /// </summary>
        private void DrawPlotPoints(Graphics graphics)
        {
            GraphicsState graphicsState = graphics.Save();

            if (!FrameRectangle.IsEmpty)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (m_PlotPoints.Count > 0 && Parent.Channels.Count > 0)
                {
                    // A copy is sorted so the parent's channel order is left unchanged.
                    List<RampChannel> channels = new List<RampChannel>(Parent.Channels);

                    // false sorts before true, so the selected channel is drawn last.
                    channels.Sort((channel1, channel2) => channel1.Selected.CompareTo(channel2.Selected));


                    for (int i = 0; i < channels.Count; i++)
                    {
                        RampChannel channel = channels[i];
                        List<PlotPoint> channelPoints = SortPlotPoints(m_PlotPoints.Where(p => channel.KeyFrames.Any(k => k == p.KeyFrame)).ToList());

                        Color penColor = Color.FromArgb(channel.Selected ? 255 : (int)(255 * 0.30), channel.Color);

                        Pen blackLine = new Pen(Color.FromArgb((int)(255 * 0.3), 27, 27, 27), 5);
                        blackLine.LineJoin = LineJoin.Round;
                        Pen line = new Pen(penColor, 2);
                        line.LineJoin = LineJoin.Round;

                        if (channel.Type == RampChannelType.Linear)
                        {
                            // Linear channels draw straight segments between the sorted points,
                            // which needs at least two points.
                            PointF[] points = channelPoints.Select(p => (PointF)p.ViewLocation).ToArray();
                            if (points.Length >= 2)
                            {
                                graphics.DrawLines(blackLine, points);
                                graphics.DrawLines(line, points);
                            }
                        }
                        else
                        {
                            PointF[] points = ToBezierPoints(channel);
                            if (points.Length != 0)
                            {
                                graphics.DrawBeziers(blackLine, points);
                                graphics.DrawBeziers(line, points);
                            }
                        }

                        line.Dispose();
                        blackLine.Dispose();

                        if (channel.Selected)
                        {
                            channelPoints.ForEach(point => point.Draw(graphics, Parent.SelectedKeyFrames.Any(keyFrame => keyFrame == point.KeyFrame), channel.Color));
                        }
                    }
                }
            }

            graphics.Restore(graphicsState);
        }

        /// <summary>
        /// For each plot key frame of the selected free-tangent spline, draws a line to each
        /// neighbouring handle in the interleaved list: a 3-pixel dark stroke under a 1-pixel
        /// half-transparent line in the channel color.
        /// </summary>
        private void DrawControlPointsLines(Graphics graphics)
        {
            var channel = SelectedRampChannel;
            if (!FrameRectangle.IsEmpty && channel.Type == RampChannelType.FreeTangentSpline)
            {
                for (int i = 0; i < channel.KeyFrames.Count; i++)
                {
                    KeyFrame keyFrame = channel.KeyFrames[i];
                    if (!keyFrame.IsControlPoint)
                    {
                        PlotPoint plotPoint = m_PlotPoints.First(p => p.KeyFrame == keyFrame);
                        BezierControlPoint leftCP = null, rightCP = null;

                        if (i > 0)
                        {
                            leftCP = m_ControlPoints.First(controlPoint => controlPoint.KeyFrame == channel.KeyFrames[i - 1]);
                        }

                        if (i < channel.KeyFrames.Count - 1)
                        {
                            rightCP = m_ControlPoints.First(cp => cp.KeyFrame == channel.KeyFrames[i + 1]);
                        }

                        using (Pen blackLinePen = new Pen(Color.FromArgb(128, 14, 17, 21), 3))
                        {
                            if (leftCP != null)
                            {
                                graphics.DrawLine(blackLinePen, leftCP.ViewLocation, plotPoint.ViewLocation);
                            }
                            if (rightCP != null)
                            {
                                graphics.DrawLine(blackLinePen, rightCP.ViewLocation, plotPoint.ViewLocation);
                            }
                        }
                        using (Pen controlPointPen = new Pen(Color.FromArgb(128, channel.Color), 1))
                        {
                            if (leftCP != null)
                            {
                                graphics.DrawLine(controlPointPen, leftCP.ViewLocation, plotPoint.ViewLocation);
                            }
                            if (rightCP != null)
                            {
                                graphics.DrawLine(controlPointPen, rightCP.ViewLocation, plotPoint.ViewLocation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each handle as a small bevelled square from its ViewBounds: dark outline,
        /// channel-colored fill inset by one pixel, a light edge on top and left and a dark edge on
        /// right and bottom. Coordinates are rounded to whole pixels so the one-pixel edges line
        /// up.
        /// </summary>
        private void DrawControlPoints(Graphics graphics)
        {
            var channel = SelectedRampChannel;
            if (!FrameRectangle.IsEmpty && channel.Type == RampChannelType.FreeTangentSpline)
            {
                for (int i = 0; i < channel.KeyFrames.Count; i++)
                {
                    KeyFrame keyFrame = channel.KeyFrames[i];
                    if (!keyFrame.IsControlPoint)
                    {
                        PlotPoint plotpoint = m_PlotPoints.First(p => p.KeyFrame == keyFrame);
                        BezierControlPoint leftCP = null, rightCP = null;

                        if (i > 0)
                        {
                            leftCP = m_ControlPoints.First(cp => cp.KeyFrame == channel.KeyFrames[i - 1]);
                        }

                        if (i < channel.KeyFrames.Count - 1)
                        {
                            rightCP = m_ControlPoints.First(cp => cp.KeyFrame == channel.KeyFrames[i + 1]);
                        }

                        using (Pen blackBorderPen = new Pen(Color.FromArgb(128, 14, 17, 21), 1))
                        {
                            if (leftCP != null)
                            {
                                RectangleF leftBounds = leftCP.ViewBounds;
                                graphics.DrawRectangle(blackBorderPen, (int)Math.Round(leftBounds.Left), (int)Math.Round(leftBounds.Top), (int)Math.Round(leftBounds.Width), (int)Math.Round(leftBounds.Height));
                            }
                            if (rightCP != null)
                            {
                                RectangleF rightBounds = rightCP.ViewBounds;
                                graphics.DrawRectangle(blackBorderPen, (int)Math.Round(rightBounds.Left), (int)Math.Round(rightBounds.Top), (int)Math.Round(rightBounds.Width), (int)Math.Round(rightBounds.Height));
                            }
                        }
                        using (Brush blackBorderPen = new SolidBrush(channel.Color))
                        {
                            if (leftCP != null)
                            {
                                graphics.FillRectangle(blackBorderPen, (int)Math.Round(leftCP.ViewBounds.Left + 1), (int)Math.Round(leftCP.ViewBounds.Top + 1), (int)Math.Round(leftCP.ViewBounds.Width - 1), (int)Math.Round(leftCP.ViewBounds.Height - 1));
                            }
                            if (rightCP != null)
                            {
                                graphics.FillRectangle(blackBorderPen, (int)Math.Round(rightCP.ViewBounds.Left + 1), (int)Math.Round(rightCP.ViewBounds.Top + 1), (int)Math.Round(rightCP.ViewBounds.Width - 1), (int)Math.Round(rightCP.ViewBounds.Height - 1));
                            }
                        }
                        using (Pen lightColorPen = new Pen(Color.FromArgb(96, Color.White), 1))
                        {
                            if (leftCP != null)
                            {
                                graphics.DrawLine(lightColorPen, (int)Math.Round(leftCP.ViewBounds.Left + 1), (int)Math.Round(leftCP.ViewBounds.Top + 1), (int)Math.Round(leftCP.ViewBounds.Right - 2), (int)Math.Round(leftCP.ViewBounds.Top + 1));
                                graphics.DrawLine(lightColorPen, (int)Math.Round(leftCP.ViewBounds.Left + 1), (int)Math.Round(leftCP.ViewBounds.Top + 2), (int)Math.Round(leftCP.ViewBounds.Left + 1), (int)Math.Round(leftCP.ViewBounds.Bottom - 2));
                            }
                            if (rightCP != null)
                            {
                                graphics.DrawLine(lightColorPen, (int)Math.Round(rightCP.ViewBounds.Left + 1), (int)Math.Round(rightCP.ViewBounds.Top + 1), (int)Math.Round(rightCP.ViewBounds.Right - 2), (int)Math.Round(rightCP.ViewBounds.Top + 1));
                                graphics.DrawLine(lightColorPen, (int)Math.Round(rightCP.ViewBounds.Left + 1), (int)Math.Round(rightCP.ViewBounds.Top + 2), (int)Math.Round(rightCP.ViewBounds.Left + 1), (int)Math.Round(rightCP.ViewBounds.Bottom - 2));
                            }
                        }
                        using (Pen darkColorPen = new Pen(Color.FromArgb(96, Color.Black), 1))
                        {
                            if (leftCP != null)
                            {
                                graphics.DrawLine(darkColorPen, (int)Math.Round(leftCP.ViewBounds.Right - 1), (int)Math.Round(leftCP.ViewBounds.Top + 1), (int)Math.Round(leftCP.ViewBounds.Right - 1), (int)Math.Round(leftCP.ViewBounds.Bottom - 1));
                                graphics.DrawLine(darkColorPen, (int)Math.Round(leftCP.ViewBounds.Right - 2), (int)Math.Round(leftCP.ViewBounds.Bottom - 1), (int)Math.Round(leftCP.ViewBounds.Left + 1), (int)Math.Round(leftCP.ViewBounds.Bottom - 1));
                            }
                            if (rightCP != null)
                            {
                                graphics.DrawLine(darkColorPen, (int)Math.Round(rightCP.ViewBounds.Right - 1), (int)Math.Round(rightCP.ViewBounds.Top + 1), (int)Math.Round(rightCP.ViewBounds.Right - 1), (int)Math.Round(rightCP.ViewBounds.Bottom - 1));
                                graphics.DrawLine(darkColorPen, (int)Math.Round(rightCP.ViewBounds.Right - 2), (int)Math.Round(rightCP.ViewBounds.Bottom - 1), (int)Math.Round(rightCP.ViewBounds.Left + 1), (int)Math.Round(rightCP.ViewBounds.Bottom - 1));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the shared label list by X before drawing the selected channel's labels, so a
        /// label further right is drawn over its left neighbour; HitTest takes the last matching
        /// label in this same list, so a press picks the label on top.
        /// </summary>
        private void DrawPlotLabels(Graphics graphics)
        {
            if (!ViewFrameRectangle.IsEmpty && Parent.ShowLabels && m_PlotLabels.Count > 0 && Parent.Channels.Count > 0 && SelectedRampChannel != null)
            {
                m_PlotLabels.Sort(delegate(PlotLabel point1, PlotLabel point2) { return point1.ViewLocation.X.CompareTo(point2.ViewLocation.X); });

                m_PlotLabels.Where(plotLabel => SelectedRampChannel.KeyFrames.Any(keyFrame => keyFrame == plotLabel.KeyFrame)).ToList().ForEach(p => p.Draw(graphics));
            }
        }

        /// <summary>
        /// Builds the array Graphics.DrawBeziers takes: a start point followed by three points per
        /// segment. Linear channels go through the static overload. Otherwise the interleaved
        /// KeyFrames list is read as plot point, its right handle, the next point's left handle and
        /// so on, so the array has one slot per key frame and plot point i lands at index 3 * i.
        /// Returns null when the channel has no key frames or no plot points.
        /// </summary>
        private PointF[] ToBezierPoints(RampChannel channel)
        {
            List<PlotPoint> channelPoints = SortPlotPoints(m_PlotPoints.Where(plotPoint => channel.KeyFrames.Any(keyFrame => keyFrame == plotPoint.KeyFrame)).ToList());
            if (channel.Type == RampChannelType.Linear)
            {
                return ToBezierPoints(channelPoints.Select(p => (PointF)p.ViewLocation).ToArray());
            }

            if (channel.KeyFrames.Count > 0 && channelPoints.Count > 0)
            {
                PointF[] controlPoints = new PointF[channel.KeyFrames.Count];
                // Only the first n - 1 points start a segment; the last point is written after the
                // loop.
                for (int i = 0; i < channelPoints.Count - 1; i++)
                {
                    if (!channelPoints[i].KeyFrame.IsControlPoint)
                    {
                        controlPoints[3 * i] = channelPoints[i].ViewLocation;
                        controlPoints[3 * i + 1] = m_ControlPoints.First(
                            controlPoint => controlPoint.KeyFrame == channel.KeyFrames[channel.KeyFrames.FindIndex(keyFrame => keyFrame == channelPoints[i].KeyFrame) + 1]).ViewLocation;
                        controlPoints[3 * i + 2] = m_ControlPoints.First(
                            controlPoint => controlPoint.KeyFrame == channel.KeyFrames[channel.KeyFrames.FindIndex(keyFrame => keyFrame == channelPoints[i + 1].KeyFrame) - 1]).ViewLocation;
                    }
                }

                // The last plot point ends the final segment in the array's last slot.
                controlPoints[channel.KeyFrames.Count - 1] = channelPoints[channelPoints.Count - 1].ViewLocation;
                return controlPoints;
            }
            return null;
        }

        /// <summary>
        /// Turns a polyline into Bezier segments whose inner points sit at one and two thirds of
        /// each segment's width at the heights of its ends, giving flat tangents at every point.
        /// Example: (0, 0) and (30, 10) become (0, 0), (10, 0), (20, 10), (30, 10). Fewer than two
        /// points are returned unchanged.
        /// </summary>
        private static PointF[] ToBezierPoints(PointF[] points)
        {
            if (points.Length > 1)
            {
                int numberOfControlPoints = 3 * (points.Length - 1) + 1;
                PointF[] controlPoints = new PointF[numberOfControlPoints];
                for (int i = 0; i < points.Length - 1; i++)
                {
                    float offset = (points[i + 1].X - points[i].X) / 3;
                    controlPoints[3 * i] = points[i];
                    controlPoints[3 * i + 1].X = points[i].X + offset;
                    controlPoints[3 * i + 1].Y = points[i].Y;
                    controlPoints[3 * i + 2].X = points[i + 1].X - offset;
                    controlPoints[3 * i + 2].Y = points[i + 1].Y;
                }
                controlPoints[numberOfControlPoints - 1] = points[points.Length - 1];
                return controlPoints;
            }
            return points;
        }

        /// <summary>
        /// Pan offset in view pixels: the logical X offset, including any drag in progress, times
        /// the scaled frame width. Example: offset -0.25, width 200 and ratio 2 give -100.
        /// </summary>
        private float WindowXOffset
        {
            get { return (Parent.PropertyData.OffsetX + m_DragOffsetX) * FrameRectangle.Width * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]; }
        }

        /// <summary>
        /// The Y offset is in value units, so it is divided by the value range before being scaled
        /// by the frame height.
        /// </summary>
        private float WindowYOffset
        {
            get { return (Parent.PropertyData.OffsetY + m_DragOffsetY) * FrameRectangle.Height * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] / (Parent.MaxValue - Parent.MinValue); }
        }

        /// <summary>
        /// Steps the zoom by one in the direction of diff's sign and keeps the logical point under
        /// center in place: center is mapped to logical at the old step and back to view at the new
        /// step, and the pixel difference becomes extra offset. The offset is clamped between (1 -
        /// r) / r and 0 for the new ratio r, so at ratio 2 it may reach -0.5, showing the second
        /// half. Any drag offset is folded into one undoable command; false means the step leaves
        /// the ratio table or diff is zero.
        /// </summary>
        public bool Zoom(Point center, int diff)
        {
            int scaleFactor = Parent.PropertyData.ScaleFactor + Math.Sign(diff);
            if ((scaleFactor >= 0) && (scaleFactor < RampPropertyData.ScaleRatios.Length) && (scaleFactor != Parent.PropertyData.ScaleFactor))
            {
                Vector2 logicalPoint = ScaledViewToLogical(Parent.PropertyData.ScaleFactor, center.X, center.Y);
                Vector2 localCenter = LogicalToScaledView(scaleFactor, logicalPoint.X, logicalPoint.Y);

                float logicalOffsetX = (center.X - localCenter.X) / (FrameRectangle.Width * RampPropertyData.ScaleRatios[scaleFactor]);
                float logicalOffsetY = (center.Y - localCenter.Y) / (FrameRectangle.Height * RampPropertyData.ScaleRatios[scaleFactor]);

                float offsetX = MathHelper.Clamp(Parent.PropertyData.OffsetX + m_DragOffsetX + logicalOffsetX,
                    (1 - RampPropertyData.ScaleRatios[scaleFactor]) / RampPropertyData.ScaleRatios[scaleFactor], 0);
                float offsetY = MathHelper.Clamp(Parent.PropertyData.OffsetY + m_DragOffsetY + logicalOffsetY * (Parent.MaxValue - Parent.MinValue),
                    (Parent.MaxValue - Parent.MinValue) * (1 - RampPropertyData.ScaleRatios[scaleFactor]) / RampPropertyData.ScaleRatios[scaleFactor], 0);

                ((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new ZoomGraphCommand(diff > 0 ? "Zoom in" : "Zoom out", Parent.PropertyData, offsetX, offsetY, scaleFactor));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks a round number of grid lines from the scaled frame size. A thirteenth of that
        /// size, floored, gives a reference spacing; its leading digit is rounded down to a power
        /// of two, and that power of two times the spacing's power of ten is the number of
        /// intervals. Example: a scaled width of 400 gives 30, one decimal digit and leading digit
        /// 3, rounded to 2, so 2 * 10 + 1 = 21 lines, 20 pixels apart. The power of two also sets
        /// the major line period, or 5 when the spacing has three or more digits.
        /// </summary>
        private void SelectGridLines()
        {
            float logicalWidth = FrameRectangle.Width * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor];
            float logicalHeight = FrameRectangle.Height * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor];

            float xIntervalMin = (float)Math.Floor(logicalWidth / 13);
            float yIntervalMin = (float)Math.Floor(logicalHeight / 13);
            
            int numberOfNumbers = (int)Math.Log10(xIntervalMin);
            int xDivisor = 1 << (int)Math.Log(Math.Floor(xIntervalMin / (float)Math.Pow(10, numberOfNumbers)), 2);

            int yNumberOfNumbers = (int)Math.Log10(yIntervalMin);
            int yDivisor = 1 << (int)Math.Log(Math.Floor(yIntervalMin / (float)Math.Pow(10, yNumberOfNumbers)), 2);

            m_NumberOfVerticalGridLines   = xDivisor * (int)Math.Pow(10, numberOfNumbers) + 1;
            m_NumberOfHorizontalGridLines = yDivisor * (int)Math.Pow(10, yNumberOfNumbers) + 1;

            m_NumberOfMinorGridLinesPerMajorGridLine = xDivisor;
            if (numberOfNumbers > 1)
            {
                m_NumberOfMinorGridLinesPerMajorGridLine = 5;
            }
        }

        /// <summary>
        /// Axis label position for a major vertical grid line: logical time and view X.
        /// </summary>
        public struct TimeMarker
        {
            public float Time;
            public float X;            
        }

        /// <summary>
        /// Axis label for a horizontal grid line: the formatted value and view Y.
        /// </summary>
        public struct ValueMarker
        {
            public string Value;
            public float Y;
        }
        
        /// <summary>
        /// Returns one marker per major vertical grid line the pan leaves in view. The major count
        /// comes from the minor layout: 21 vertical lines with a period of 2 give 11, spaced a
        /// tenth of the scaled width apart and labelled 0, 0.1, 0.2 and so on. An empty list is
        /// returned when there is at most one major line.
        /// </summary>
        public List<TimeMarker> GetVisibleTimeMarkers()
        {
            List<TimeMarker> markers = new List<TimeMarker>();

            int numberOfLines = ((m_NumberOfVerticalGridLines - 1) / m_NumberOfMinorGridLinesPerMajorGridLine) + 1;

            if (numberOfLines <= 1)
            {
                return markers;
            }

            float interval = Math.Max(RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] * FrameRectangle.Width / (numberOfLines - 1), 1);
            float timeStep = 1.0f / (numberOfLines - 1);

            int maxLines = (int)Math.Floor(FrameRectangle.Width / interval);
            // The first visible index follows from the pan the same way as in DrawGrid.
            int indexMinLines = (int)Math.Ceiling(Math.Abs(WindowXOffset / interval));
            for (int i = indexMinLines; i <= indexMinLines + maxLines; i++)
            {
                markers.Add(new TimeMarker
                {
                    Time = i * timeStep,
                    X = FrameRectangle.Left + WindowXOffset + i * interval,
                });
            }

            return markers;
        }

        /// <summary>
        /// Returns one marker per horizontal grid line in view. Values are formatted without
        /// decimals when the step is at least 1, otherwise with the culture's default number of
        /// decimals.
        /// </summary>
        public List<ValueMarker> GetVisibleValueMarkers()
        {
            List<ValueMarker> markers = new List<ValueMarker>();

            int numberOfLines = m_NumberOfHorizontalGridLines;

            if (numberOfLines <= 1)
            {
                return markers;
            }

            float interval = Math.Max(RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor] * FrameRectangle.Height / (numberOfLines - 1), 1);
            float valueStep = (Parent.MaxValue - Parent.MinValue) / (numberOfLines - 1);

            int maxLines = (int)Math.Floor(FrameRectangle.Height / interval);
            int indexMinLines = (int)Math.Ceiling(Math.Abs(WindowYOffset / interval));
            for (int i = indexMinLines; i <= indexMinLines + maxLines; i++)
            {
                // Values count down from MaxValue because view Y grows downward from the top line.
                float value = Parent.MaxValue - i * valueStep;
                markers.Add(new ValueMarker
                {
                    Value = value.ToString(valueStep >= 1 ? "N0" : "N", CultureInfo.CurrentCulture),
                    Y = WindowYOffset + FrameRectangle.Top + i * interval,
                });
            }

            return markers;
        }

        /// <summary>
        /// Single-axis pans that follow the same drag and commit rules as MoveAxes.
        /// </summary>
        public void MoveTimeAxis(float offset, bool isDragging) 
        {
            MoveAxes(offset, 0, isDragging);
        }

        public void MoveValueAxis(float offset, bool isDragging)
        {
            MoveAxes(0, offset, isDragging);
        }

        /// <summary>
        /// Converts a pixel delta to a logical offset, adds it to the committed and in-progress
        /// offsets and clamps the total as Zoom does. While dragging, the total is kept only as its
        /// difference from the property data, the grid is recomputed and the control repainted, so
        /// no command is issued per move; on release that difference is dropped and the total
        /// committed in one command with the zoom step unchanged. At a ratio of 1 the clamp range
        /// collapses to 0, so an unzoomed chart does not pan.
        /// </summary>
        public void MoveAxes(float offsetX, float offsetY, bool isDragging) 
        {
            float logicalOffsetX = (float)(offsetX / (FrameRectangle.Width * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]));
            float logicalOffsetY = (float)(offsetY / (FrameRectangle.Height * RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]));

            float offsetPropertyX = MathHelper.Clamp((Parent.PropertyData.OffsetX + m_DragOffsetX + logicalOffsetX),
                                                     (1 - RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]) / RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor],
                                                     0);
            // The Y offset is turned into value units by multiplying by the value range.
            float offsetPropertyY = MathHelper.Clamp((Parent.PropertyData.OffsetY + m_DragOffsetY + logicalOffsetY * (Parent.MaxValue - Parent.MinValue)),
                                                     (Parent.MaxValue - Parent.MinValue) * (1 - RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor]) / RampPropertyData.ScaleRatios[Parent.PropertyData.ScaleFactor],
                                                     0);

            if (isDragging)
            {
                m_DragOffsetX = offsetPropertyX - Parent.PropertyData.OffsetX;
                m_DragOffsetY = offsetPropertyY - Parent.PropertyData.OffsetY;

                SelectGridLines();
                Parent.Invalidate();
            }
            else
            {
                m_DragOffsetX = 0;
                m_DragOffsetY = 0;

                ((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new ZoomGraphCommand("Move graph", Parent.PropertyData, offsetPropertyX, offsetPropertyY, Parent.PropertyData.ScaleFactor));
            }
        }

        /// <summary>
        /// Resets pan and zoom to offset zero at the first zoom step through an undoable command.
        /// </summary>
        public void CenterGraph()
        {
            ((AttributeList)Parent.Parent).EffectView.EffectDoc.Commands.Do(new ZoomGraphCommand("Center graph", Parent.PropertyData, 0, 0, 0));
        }
    }
}
