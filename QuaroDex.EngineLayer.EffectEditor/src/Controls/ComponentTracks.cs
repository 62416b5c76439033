/*
 * Draws the tracks and components of the edited visual effect on a timeline strip and lets the
 * user select, move, resize, delete and add components with the mouse, keyboard, context menu and
 * drag-and-drop. UpdateLayout rebuilds the element lists from the effect's track groups and turns
 * each component's start and end times into pixel rectangles through the view's timeline. A left
 * mouse press is classified by HitTest, and DragContextFactory picks a drag context that edits
 * FrameRectangle values live as a preview. On release the context compares the preview with the
 * rectangle computed from the model and, if they differ, pushes a MoveComponentCommand (or a batch
 * of them) to the document's command list. While a drag is active a 15 ms timer scrolls the
 * timeline when the pointer nears either end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Properties;
using QuaroDex.EngineLayer.EffectEditor.Views;
using BelraLor.Helpers;
using UiLibrary;
using UiLibrary.Commands;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    public sealed class ComponentTracks : UserControl
    {
        #region Hit Test
        /// <summary>
        /// Base of the results HitTest returns; callers tell the kinds apart with is and as casts,
        /// and each subclass carries the element that was under the point, if any.
        /// </summary>
        private abstract class HitTestResult
        {}

        private class HitTestResultTrackElement : HitTestResult
        {
            public TrackElement HitTrackElement;
        }

        private class HitTestResultEmptyField : HitTestResult
        {}

        private class HitTestResultComponent : HitTestResult
        {
            public ComponentElement HitComponentElement;
        }

        /// <summary>
        /// Returned when the point falls in the 5-pixel strip at a component's left edge;
        /// OnMouseDown and the factory turn it into a left-edge resize.
        /// </summary>
        private class HitTestResultComponentLeftMarker : HitTestResult
        {
            public ComponentElement HitComponentElement;
        }

        private class HitTestResultComponentRightMarker : HitTestResult
        {
            public ComponentElement HitComponentElement;
        }
        #endregion

        #region DragContext
        /// <summary>
        /// Shared base for one mouse gesture. The owner calls BeginDragging on the press, Dragging
        /// on each move and EndDragging on release, then Dispose. In between, the timer fires so
        /// the timeline can scroll while the pointer stays near its edges.
        /// </summary>
        private abstract class DragContext : IDisposable
        {
            private Timer timer = new Timer();

            protected ComponentTracks Parent { get; private set; }

            protected bool IsDragging { get; set; }

            protected DragContext(ComponentTracks parent)
            {
                if (parent == null)
                    throw new ArgumentNullException("parent");

                Parent = parent;
                // The auto-scroll check runs about every 15 ms, and only between BeginDragging
                // (timer start) and EndDragging or Dispose (timer stop).
                timer.Interval = 15;

                timer.Tick += TimerOnTick;
            }

            /// <summary>
            /// Gets the snap candidate nearest to the rectangle's left edge and the one nearest to
            /// its right edge; each subclass decides which edge moves and whether the width is
            /// kept.
            /// </summary>
            protected abstract Rectangle SnapToSpecifiedValues(Rectangle newRectangle, int leftValue, int rightValue);

            /// <summary>
            /// Called by the timer right after it scrolls the timeline, so a subclass can re-anchor
            /// any pixel position it stored before Dragging is replayed with the current pointer.
            /// </summary>
            protected abstract void Reset();

            /// <summary>
            /// Snap candidates are the left and right edges of every other component on all tracks,
            /// the pixel end of each phase, and the pixels of time zero and the time limit. For
            /// example, with candidates 0, 100 and 250, a rectangle spanning 95–240 gets nearest
            /// left 100 and nearest right 250.
            /// </summary>
            protected Rectangle SnapToOtherComponents(ComponentElement targetComponent, Rectangle newRectangle)
            {
                var snappingValues = Parent.components.Where(c => c != targetComponent).Select(c1 => c1.FrameRectangle.Left).ToList();

                snappingValues.AddRange(Parent.components.Where(c => c != targetComponent).Select(c1 => c1.FrameRectangle.Right));

                snappingValues.AddRange(Parent.View.EffectDoc.VisualEffect.Phases.Select(p => Parent.View.Timeline.TimeToPixels(p.End)));

                snappingValues.Insert(0, Parent.View.Timeline.TimeToPixels(0.0f));
                snappingValues.Add(Parent.View.Timeline.TimeToPixels(Parent.View.Timeline.TimeLimit));

                // Sorting ascending makes the First calls below pick the smaller value on a tie: a
                // left edge at 150 between candidates 100 and 200 snaps toward 100.
                snappingValues.Sort();

                // Min cannot see an empty list here, because the zero and time-limit entries are
                // always added.
                var minLeftDist = snappingValues.Min(x => Math.Abs(newRectangle.Left - x));
                var minRightDist = snappingValues.Min(x => Math.Abs(newRectangle.Right - x));

                var nearestLeft = snappingValues.First(x => Math.Abs(newRectangle.Left - x) <= minLeftDist);
                var nearestRight = snappingValues.First(x => Math.Abs(newRectangle.Right - x) <= minRightDist);

                return SnapToSpecifiedValues(newRectangle, nearestLeft, nearestRight);
            }

            public virtual void BeginDragging(Point mouseClientPosition)
            {
                timer.Start();
            }

            public virtual void EndDragging(Point mouseClientPosition)
            {
                timer.Stop();
            }

            public abstract void Dragging(Point mouseClientPosition);

            public void Dispose()
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }

            /// <summary>
            /// Converts the global mouse position into timeline time. If the pointer is within 2.5%
            /// of the visible duration from the start, the view start moves to 3% of the duration
            /// before the pointer; the end side is handled the same way. After a scroll, Reset
            /// re-anchors pixel state, Dragging is replayed in this control's coordinates, and
            /// Refresh repaints at once. For example, with StartTime 0 and Duration 10 the zone is
            /// below 0.25, so a pointer at 0.1 sets StartTime to -0.2.
            /// </summary>
            private void TimerOnTick(object sender, EventArgs eventArgs)
            {
                var timelinePos =
                    Parent.View.Timeline.PixelToTime(
                        Parent.View.Timeline.PointToClient(Control.MousePosition).X);

                if (timelinePos < Parent.View.Timeline.StartTime + Parent.View.Timeline.Duration*0.025f)
                {
                    Parent.View.Timeline.StartTime = timelinePos - Parent.View.Timeline.Duration*0.030f;
                    Reset();
                    Dragging(Parent.PointToClient(Control.MousePosition));
                    Parent.Refresh();
                }
                else if (timelinePos > Parent.View.Timeline.EndTime - Parent.View.Timeline.Duration*0.025f)
                {
                    Parent.View.Timeline.EndTime = timelinePos + Parent.View.Timeline.Duration*0.030f;
                    Reset();
                    Dragging(Parent.PointToClient(Control.MousePosition));
                    Parent.Refresh();
                }
            }
        }

        /// <summary>
        /// Moves one component along its track or onto another editable track, fitting it into the
        /// free gap under the pointer and, with Shift held, snapping it to nearby edges.
        /// </summary>
        private sealed class ComponentMoveContext : DragContext
        {
            ComponentElement draggingComponent;
            /// <summary>
            /// Pointer X minus the component's left edge at the press, so the component keeps its
            /// grab point under the cursor while it moves.
            /// </summary>
            private int horzOffset;
            /// <summary>
            /// Set by GetDesiredRectangle when fitting into a gap made the rectangle narrower, and
            /// by FixComponentTime when it trims the end; FixComponentTime skips its shifting when
            /// this is already set.
            /// </summary>
            private bool durationWasChanged;

            public ComponentMoveContext(ComponentTracks parent, ComponentElement draggingComponent) : base(parent)
            {
                if (draggingComponent == null)
                    throw new ArgumentNullException("draggingComponent");

                this.draggingComponent = draggingComponent;
            }

            public override void BeginDragging(Point mouseClientPosition)
            {
                base.BeginDragging(mouseClientPosition);
                // The base call starts the timer first; a repeated BeginDragging while a drag is
                // active leaves the stored offset unchanged.
                if (IsDragging)
                    return;

                IsDragging = true;
                horzOffset = mouseClientPosition.X - draggingComponent.FrameRectangle.Left;
            }

            /// <summary>
            /// Only the edge closer to its candidate snaps, and only within
            /// MinComponentElementWidth (20 px). The whole rectangle moves and its width is kept.
            /// For example, a rectangle at 95–145 with candidates 100 and 150 has distance 5 on
            /// both sides; the tie goes left, giving 100–150.
            /// </summary>
            protected override Rectangle SnapToSpecifiedValues(Rectangle newRectangle, int leftValue, int rightValue)
            {
                var leftDist = Math.Abs(newRectangle.Left - leftValue);
                var rightDist = Math.Abs(newRectangle.Right - rightValue);

                if (leftDist <= rightDist)
                {
                    if (leftDist <= MinComponentElementWidth)
                        newRectangle.X = leftValue;
                }
                else
                {
                    if (rightDist <= MinComponentElementWidth)
                        newRectangle.X = rightValue - newRectangle.Width;
                }

                return newRectangle;
            }

            /// <summary>
            /// If the pointer is over no unlocked, non-group track, the rectangle just follows the
            /// pointer horizontally on the component's current row. Otherwise it is placed on that
            /// track's row, optionally snapped, and then clipped into the gap between the
            /// neighbours around the pointer.
            /// </summary>
            private Rectangle GetDesiredRectangle(Point location)
            {
                durationWasChanged = false;

                var track = Parent.tracks.Where(n => !n.IsTrackGroup && !n.SourceTrack.Locked).
                    FirstOrDefault(t => t.FrameRectangle.Contains(location));

                // The width and height come from the model times rather than the live preview, so
                // a rectangle narrowed in an earlier step does not stay narrow once more room is
                // available.
                var bounds = Parent.CalcComponentRectangle(draggingComponent);
                
                if (track != null)
                {
                    var desiredRectX = location.X - horzOffset;

                    var newRectangle = new Rectangle(desiredRectX, track.FrameRectangle.Top, bounds.Width,
                        bounds.Height);

                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        newRectangle = SnapToOtherComponents(draggingComponent, newRectangle);
                    }

                    // Neighbours are the other components on the target track, plus two 1-pixel
                    // sentinels: one ending exactly at time zero and one starting at the time
                    // limit. These let the first and last gaps be handled like any other gap.
                    var neighbours = Parent.components.
                        Where(c => c.SourceComponent.Track == track.SourceTrack && c != draggingComponent).
                        Select(c1 => c1.FrameRectangle)
                        .ToList();

                    neighbours.Insert(0,
                        new Rectangle(Parent.View.Timeline.TimeToPixels(0.0f) - 1, track.FrameRectangle.Top, 1,
                            track.FrameRectangle.Height));
                    neighbours.Add(new Rectangle(Parent.View.Timeline.TimeToPixels(Parent.View.Timeline.TimeLimit),
                        track.FrameRectangle.Top, 1, track.FrameRectangle.Height));

                    neighbours.Sort((r1, r2) =>
                    {
                        if (r1.Left < r2.Left)
                        {
                            return -1;
                        }

                        if (r1.Left > r2.Left)
                        {
                            return 1;
                        }

                        return 0;
                    });

                    // Finds the first neighbour whose left edge is at or right of the pointer; the
                    // gap between it and the previous neighbour is the one under the pointer. For
                    // example, with neighbours at 100–200 and 300–400 and the pointer at 250, rNew
                    // is 300–400, rOld is 100–200 and the gap is 200–300. A pointer past every
                    // left edge uses the last gap.
                    var neighbourIndex = neighbours.FindIndex(r => location.X <= r.Left);

                    if (neighbourIndex == -1) neighbourIndex = neighbours.Count - 1;

                    // Pointer at or left of the zero sentinel: the first gap, from time zero, is
                    // used.
                    if (neighbourIndex == 0) neighbourIndex = 1;

                    var rNew = neighbours[neighbourIndex];
                    var rOld = neighbours[neighbourIndex - 1];

                    // A gap narrower than MinWidth leaves the rectangle unclipped, so
                    // AcceptNewRectangle rejects it if it overlaps and the preview stays where it
                    // was.
                    if (rNew.Left - rOld.Right >= Parent.MinWidth)
                    {
                        // enough space for drop the component
                        // fixing within bounds
                        if (rOld.Right > newRectangle.Left)
                        {
                            // left
                            newRectangle.X = rOld.Right;

                            // Example: width 150 dropped at X 180 into the gap 200–300 is pushed
                            // to X 200; its right edge 350 passes 300, so the width becomes 100
                            // and the duration counts as changed.
                            if (rNew.Left < newRectangle.Right)
                            {
                                // left - right
                                newRectangle.Width = rNew.Left - newRectangle.Left;

                                durationWasChanged = true;
                            }
                        }

                        // Example: width 50 at X 270 in the gap 200–300 ends at 320, so it is
                        // pulled back to X 250. If pulling it back crosses rOld, it is pinned to
                        // the gap and shortened instead.
                        if (rNew.Left < newRectangle.Right)
                        {
                            // right
                            newRectangle.X = rNew.Left - newRectangle.Width;

                            if (rOld.Right > newRectangle.Left)
                            {
                                // right - left

                                newRectangle.X = rOld.Right;
                                newRectangle.Width = rNew.Left - newRectangle.Left;

                                durationWasChanged = true;
                            }
                        }
                    }

                    return newRectangle;
                }

                // Without a target track the current row is kept, so an accepted rectangle moves
                // only horizontally.
                return new Rectangle(location.X - horzOffset, draggingComponent.FrameRectangle.Top, bounds.Width,
                    bounds.Height);
            }

            /// <summary>
            /// Accepts a rectangle that lies horizontally between the pixels of time zero and the
            /// time limit and within the control's height, and that touches no other component's
            /// frame on any row.
            /// </summary>
            private bool AcceptNewRectangle(Rectangle newRectangle)
            {
                var visibleRect = new Rectangle(Parent.View.Timeline.TimeToPixels(0.0f), Parent.ClientRectangle.Top,
                    Parent.View.Timeline.TimeSpanInPixels(Parent.View.Timeline.TimeLimit), Parent.ClientRectangle.Height);

                return visibleRect.Contains(newRectangle) && Parent.components.Where(c => c != draggingComponent).
                    FirstOrDefault(c1 => c1.FrameRectangle.IntersectsWith(newRectangle)) == null;
            }

            /// <summary>
            /// Compares against the rectangle rebuilt from the model times, so a drag released
            /// where it started issues no command.
            /// </summary>
            private bool IsRectangleChanged(Rectangle newRectangle)
            {
                var currentRect = Parent.CalcComponentRectangle(draggingComponent);

                return !currentRect.Equals(newRectangle);
            }

            /// <summary>
            /// A rejected position leaves the preview at the last accepted rectangle, which is what
            /// EndDragging then commits.
            /// </summary>
            public override void Dragging(Point mouseClientPosition)
            {
                if (!IsDragging)
                    return;

                var newRectangle = GetDesiredRectangle(mouseClientPosition);

                if (AcceptNewRectangle(newRectangle))
                {
                    draggingComponent.FrameRectangle = newRectangle;
                    Parent.Invalidate();
                }
            }

            /// <summary>
            /// Recomputes the rectangle from the release point and keeps it only if acceptable. If
            /// the result differs from the model, the track is read from a point 2 px in from the
            /// left and 1 px down, which lies inside the frame because frames sit on their row's
            /// top. The frame edges are then turned into times, adjusted, and sent as a single
            /// MoveComponentCommand.
            /// </summary>
            public override void EndDragging(Point mouseClientPosition)
            {
                if (IsDragging)
                {
                    var newRectangle = GetDesiredRectangle(mouseClientPosition);

                    if (AcceptNewRectangle(newRectangle))
                    {
                        draggingComponent.FrameRectangle = newRectangle;
                    }

                    if (IsRectangleChanged(draggingComponent.FrameRectangle))
                    {
                        var track = Parent.tracks.Where(n => !n.IsTrackGroup).
                            FirstOrDefault(t =>
                                t.FrameRectangle.Contains(new Point(
                                    draggingComponent.FrameRectangle.Location.X + 2,
                                    draggingComponent.FrameRectangle.Location.Y + 1)));

                        var targetTrack = track == null ? draggingComponent.SourceComponent.Track : track.SourceTrack;

                        var startTime = Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Left);
                        var endTime = Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Right);

                        FixComponentTime(targetTrack, ref startTime, ref endTime);

                        var command = new MoveComponentCommand(draggingComponent.SourceComponent,
                            targetTrack, startTime, endTime);

                        Parent.View.EffectDoc.Commands.Do(command);
                    }

                    // Clearing the state before the base call stops the timer means a late
                    // Dragging call returns at the IsDragging check.
                    IsDragging = false;
                    draggingComponent = null;
                    durationWasChanged = false;

                    Parent.Invalidate();
                }

                base.EndDragging(mouseClientPosition);
            }

            /// <summary>
            /// Skipped when the gap clipping already fixed the duration. Otherwise the end is
            /// rebuilt as start plus the model duration, so pixel rounding cannot change the
            /// length. Three passes follow against the model times of the other components on the
            /// target track: shift left so the end meets a following start, shift right so the
            /// start meets a preceding end, then trim the end if a start still falls inside.
            /// </summary>
            private void FixComponentTime(Track track, ref float startTime, ref float endTime)
            {
                if (durationWasChanged)
                    return;

                var startTimeCandidate = startTime;
                var endTimeCandidate = startTimeCandidate + draggingComponent.SourceComponent.Duration;

                var componentData = Parent.components.Where(c => c.SourceComponent.Track == track && c != draggingComponent).ToList();

                // Example: duration 2, start 4.95 and a neighbour starting at 6.9 give end 6.95,
                // which overlaps by 0.05, so the component becomes 4.9–6.9.
                var neighbour =
                    componentData.FirstOrDefault(
                        c => endTimeCandidate > c.SourceComponent.Start && startTimeCandidate < c.SourceComponent.Start);

                if (neighbour != null)
                {
                    var shiftVal = endTimeCandidate - neighbour.SourceComponent.Start;

                    startTimeCandidate -= shiftVal;
                    endTimeCandidate -= shiftVal;
                }

                neighbour =
                    componentData.FirstOrDefault(
                        c => endTimeCandidate > c.SourceComponent.End && startTimeCandidate < c.SourceComponent.End);

                if (neighbour != null)
                {
                    var shiftVal = neighbour.SourceComponent.End - startTimeCandidate;

                    startTimeCandidate += shiftVal;
                    endTimeCandidate += shiftVal;
                }

                // After the rightward shift the end may overlap a start again. Here only the end
                // moves, so the component is shortened rather than pushed back onto the neighbour
                // it just cleared.
                neighbour =
                    componentData.FirstOrDefault(
                        c => endTimeCandidate > c.SourceComponent.Start && startTimeCandidate < c.SourceComponent.Start);

                if (neighbour != null)
                {
                    var shiftVal = endTimeCandidate - neighbour.SourceComponent.Start;

                    endTimeCandidate -= shiftVal;

                    durationWasChanged = true;
                }

                startTime = startTimeCandidate;
                endTime = endTimeCandidate;
            }

            protected override void Reset()
            {
            }
        }

        /// <summary>
        /// Moves every selected component together with no snapping. Horizontal and vertical moves
        /// are accepted or refused for the whole group separately, so a blocked axis freezes while
        /// the other still follows the pointer.
        /// </summary>
        private sealed class MultipleComponentsMoveContext : DragContext
        {
            private List<ComponentElement> m_DragItems = null;
            /// <summary>
            /// Offset from the pointer at the press to each item's top-left corner. BeginDragging
            /// fills it, and Dragging reads it only after IsDragging is set.
            /// </summary>
            private Dictionary<ComponentElement, Point> m_Offsets = new Dictionary<ComponentElement, Point>();

            public MultipleComponentsMoveContext(ComponentTracks parent, List<ComponentElement> components) : base(parent)
            {
                if (components == null)
                    throw new ArgumentNullException("components");

                m_DragItems = components;
            }

            /// <summary>
            /// Returns the smallest rectangle covering all the given rectangles; here it is called
            /// with the top and bottom track rows.
            /// </summary>
            private Rectangle GetBounds(List<Rectangle> rectangles)
            {
                Point minPoint = new Point(int.MaxValue, int.MaxValue);
                Point maxPoint = new Point(-int.MaxValue, -int.MaxValue);

                foreach (var rect in rectangles)
                {
                    Point min = new Point(rect.X, rect.Y);
                    Point max = new Point(rect.X + rect.Width, rect.Y + rect.Height);

                    if (min.X < minPoint.X)
                        minPoint.X = min.X;

                    if (min.Y < minPoint.Y)
                        minPoint.Y = min.Y;

                    if (max.X > maxPoint.X)
                        maxPoint.X = max.X;

                    if (max.Y > maxPoint.Y)
                        maxPoint.Y = max.Y;
                }

                Size sz = new Size(maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);

                return new Rectangle(minPoint, sz);
            }

            private bool AcceptNewRectangle(Rectangle newRectangle)
            {
                return GetTrackStripClientRectangle().Contains(newRectangle);
            }

            private Rectangle GetTrackStripClientRectangle()
            {
                return new Rectangle(Parent.View.Timeline.TimeToPixels(0.0f), Parent.ClientRectangle.Top,
                    Parent.View.Timeline.TimeSpanInPixels(Parent.View.Timeline.TimeLimit), Parent.ClientRectangle.Height);
            }

            /// <summary>
            /// Picks the unlocked, non-group rows with the smallest and largest Y; both stay null
            /// when no such row exists.
            /// </summary>
            private void FindTopAndBottomTracks(out TrackElement topTrack, out TrackElement bottomTrack)
            {
                topTrack = null;
                bottomTrack = null;

                foreach (var t in Parent.tracks)
                {
                    if(t.IsTrackGroup || t.SourceTrack.Locked)
                        continue;

                    if (topTrack == null)
                    {
                        topTrack = t;
                    }
                    else
                    {
                        if (t.FrameRectangle.Y < topTrack.FrameRectangle.Y)
                            topTrack = t;
                    }

                    if (bottomTrack == null)
                    {
                        bottomTrack = t;
                    }
                    else
                    {
                        if (t.FrameRectangle.Y > bottomTrack.FrameRectangle.Y)
                            bottomTrack = t;
                    }
                }
            }

            /// <summary>
            /// The vertical band from the top of the highest editable row to the bottom of the
            /// lowest. Group rows and locked rows inside the band are dealt with by the
            /// intersection checks in Dragging.
            /// </summary>
            private Rectangle GetStripBounds(TrackElement topTrack, TrackElement bottomTrack)
            {
                var bounds = new List<Rectangle>();

                bounds.Add(topTrack.FrameRectangle);
                bounds.Add(bottomTrack.FrameRectangle);

                return GetBounds(bounds);
            }

            /// <summary>
            /// Gets the first unlocked, non-group row containing the point; Dragging uses it to
            /// align an item's Y to that row's top.
            /// </summary>
            private TrackElement FindUnderlyingTrack(Point position)
            {
                foreach (var t in Parent.tracks)
                {
                    if (t.IsTrackGroup || t.SourceTrack.Locked)
                        continue;

                    if (t.FrameRectangle.Contains(position))
                    {
                        return t;
                    }
                }

                return null;
            }

            private bool IsDragComponent(ComponentElement component)
            {
                foreach (var element in m_DragItems)
                {
                    if (element == component)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Works in two passes. The first pass tests every item's candidate rectangle: leaving
            /// the strip horizontally or vertically refuses that axis. A horizontal-only candidate
            /// (new X, old Y) that hits a non-dragged component refuses X. The full candidate
            /// hitting a non-dragged component or a group header row refuses Y. The second pass
            /// applies the allowed axes to every item.
            /// </summary>
            public override void Dragging(Point mouseClientPosition)
            {
                if (!IsDragging)
                    return;

                TrackElement topTrack = null;
                TrackElement bottomTrack = null;

                FindTopAndBottomTracks(out topTrack, out bottomTrack);

                Rectangle stripBounds = GetStripBounds(topTrack, bottomTrack);

                // Calculate and set rectangles.
                bool bAcceptX = true;
                bool bAcceptY = true;

                // Example: two items, one of which would cross left of time zero; X is refused for
                // both, yet both can still change rows if Y passes.
                foreach (var item in m_DragItems)
                {
                    Rectangle r = new Rectangle();

                    r.X = mouseClientPosition.X + m_Offsets[item].X;
                    r.Y = mouseClientPosition.Y + m_Offsets[item].Y;
                    r.Width = item.FrameRectangle.Width;
                    r.Height = item.FrameRectangle.Height;

                    if (bAcceptX)
                    {
                        if (r.X < stripBounds.X)
                        {
                            bAcceptX = false;
                        }
                        else if (r.X + r.Width > stripBounds.X + stripBounds.Width)
                        {
                            bAcceptX = false;
                        }
                    }

                    if (bAcceptY)
                    {
                        if (r.Y < stripBounds.Y)
                        {
                            bAcceptY = false;
                        }
                        else if ((r.Y + r.Height) > (stripBounds.Y + stripBounds.Height))
                        {
                            bAcceptY = false;
                        }
                    }
                    
                    Rectangle horzR = new Rectangle();

                    horzR.X = r.X;
                    horzR.Y = item.FrameRectangle.Y;
                    horzR.Width = r.Width;
                    horzR.Height = r.Height;
                    
                    foreach (var comp in Parent.components)
                    {
                        if (IsDragComponent(comp))
                            continue;

                        if (bAcceptX && horzR.IntersectsWith(comp.FrameRectangle))
                        {
                            bAcceptX = false;
                        }
                        
                        if (r.IntersectsWith(comp.FrameRectangle))
                        {
                            bAcceptY = false;
                        }
                    }

                    foreach (var track in Parent.tracks)
                    {
                        if (track.IsTrackGroup)
                        {
                            if (r.IntersectsWith(track.FrameRectangle))
                            {
                                bAcceptY = false;
                            }
                        }
                    }
                }

                foreach (var item in m_DragItems)
                {
                    Rectangle r = new Rectangle();

                    r.X = mouseClientPosition.X + m_Offsets[item].X;
                    r.Y = mouseClientPosition.Y + m_Offsets[item].Y;
                    r.Width = item.FrameRectangle.Width;
                    r.Height = item.FrameRectangle.Height;

                    if (!bAcceptX)
                    {
                        r.X = item.FrameRectangle.X;
                    }

                    // When Y is allowed, the item's new top-left decides the row, and Y is aligned
                    // to that row's top so items never rest between rows.
                    if(!bAcceptY)
                    {
                        r.Y = item.FrameRectangle.Y;
                    }
                    else
                    {
                        var itemUnder = FindUnderlyingTrack(new Point(r.X, r.Y));

                        if (itemUnder != null)
                        {
                            r.Y = itemUnder.FrameRectangle.Y;
                        }
                    }

                    // The check is made per item: a rectangle outside the range from time zero to
                    // the time limit keeps that item's previous frame.
                    if (AcceptNewRectangle(r))
                    {
                        item.FrameRectangle = r;
                    }
                }
                
                Parent.Invalidate();
            }

            /// <summary>
            /// Commits the frames left by the last Dragging call, without recomputing from the
            /// release point. One MoveComponentCommand per item is collected into a composite
            /// Command, so the whole group move is one entry. Each item's track is read at 2 px in
            /// from its left edge and halfway down, falling back to its current track.
            /// </summary>
            public override void EndDragging(Point mouseClientPosition)
            {
                if (IsDragging)
                {
                    Command command = new Command("Move multiple entities");

                    foreach (var draggingComponent in m_DragItems)
                    {
                        var track = Parent.tracks.Where(n => !n.IsTrackGroup).
                            FirstOrDefault(t =>
                                t.FrameRectangle.Contains(new Point(
                                    draggingComponent.FrameRectangle.X + 2,
                                    draggingComponent.FrameRectangle.Y + (draggingComponent.FrameRectangle.Height / 2))));

                        var targetTrack = track == null ? draggingComponent.SourceComponent.Track : track.SourceTrack;

                        var startTime = Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Left);
                        var endTime = Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Right);
                        
                        var commandSingle = new MoveComponentCommand(draggingComponent.SourceComponent,
                            targetTrack, startTime, endTime);

                        command.Commands.Add(commandSingle);
                    }

                    Parent.View.EffectDoc.Commands.Do(command);

                    IsDragging = false;
                    // This clears the list handed over by DragContextFactory, which was built just
                    // for this drag.
                    m_DragItems.Clear();

                    Parent.Invalidate();
                }

                base.EndDragging(mouseClientPosition);
            }

            /// <summary>
            /// Offsets are item corner minus pointer. For example, an item at X 120 pressed at X
            /// 150 stores -30, so a pointer at 200 places the item at 170.
            /// </summary>
            public override void BeginDragging(Point mouseClientPosition)
            {
                base.BeginDragging(mouseClientPosition);
                if (IsDragging)
                    return;

                IsDragging = true;

                foreach (var item in m_DragItems)
                {
                    Point offset = new Point();

                    offset.X = item.FrameRectangle.X - mouseClientPosition.X;
                    offset.Y = item.FrameRectangle.Y - mouseClientPosition.Y;

                    m_Offsets[item] = offset;
                }
            }

            protected override void Reset()
            {
            }

            /// <summary>
            /// Group moves do not snap; SnapToOtherComponents is never called from this class.
            /// </summary>
            protected override Rectangle SnapToSpecifiedValues(Rectangle newRectangle, int leftValue, int rightValue)
            {
                return newRectangle;
            }
        }

        /// <summary>
        /// Resizes a component from its left edge while the right edge stays fixed, on the
        /// component's own track.
        /// </summary>
        private sealed class MoveLeftMarkerContext : DragContext
        {
            readonly ComponentElement draggingComponent;
            /// <summary>
            /// The X that deltas are measured from. It starts at the press point and, after each
            /// accepted step, becomes the frame's new left edge.
            /// </summary>
            private Point dragLoc;

            public MoveLeftMarkerContext(ComponentTracks parent, ComponentElement draggingComponent) : base(parent)
            {
                if (draggingComponent == null)
                    throw new ArgumentNullException("draggingComponent");

                this.draggingComponent = draggingComponent;
            }

            /// <summary>
            /// Only the left edge snaps, within 20 px, and the width changes so the right edge
            /// stays put. For example, 103–200 with candidate 100 becomes 100–200.
            /// </summary>
            protected override Rectangle SnapToSpecifiedValues(Rectangle newRectangle, int leftValue, int rightValue)
            {
                var leftDist = Math.Abs(newRectangle.Left - leftValue);

                if (leftDist <= MinComponentElementWidth)
                {
                    newRectangle.Width = newRectangle.Right - leftValue;
                    newRectangle.X = leftValue;
                }

                return newRectangle;
            }

            public override void BeginDragging(Point mouseClientPosition)
            {
                base.BeginDragging(mouseClientPosition);
                if (IsDragging)
                    return;

                IsDragging = true;
                dragLoc = mouseClientPosition;
            }

            public override void Dragging(Point mouseClientPosition)
            {
                if (!IsDragging)
                    return;

                // Example: frame 100–200, anchor 102, pointer at 90 gives delta -12, so the frame
                // becomes 88–200 with width 112.
                var newRectangle = draggingComponent.FrameRectangle;
                var delta = mouseClientPosition.X - dragLoc.X;

                newRectangle.Width -= delta;
                newRectangle.X += delta;

                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    newRectangle = SnapToOtherComponents(draggingComponent, newRectangle);
                }

                var visibleRect = new Rectangle(Parent.View.Timeline.TimeToPixels(0.0f), Parent.ClientRectangle.Top,
                    Parent.View.Timeline.TimeSpanInPixels(Parent.View.Timeline.TimeLimit), Parent.ClientRectangle.Height);
                // Accepted only inside the range from time zero to the time limit, at least
                // MinWidth wide, and clear of other components on the same track.
                if (visibleRect.Contains(newRectangle) &&
                    newRectangle.Width >= Parent.MinWidth &&
                     Parent.components.Where(c => c != draggingComponent && c.SourceComponent.Track == draggingComponent.SourceComponent.Track).
                             FirstOrDefault(c1 => c1.FrameRectangle.IntersectsWith(newRectangle)) == null)
                {
                    draggingComponent.FrameRectangle = newRectangle;

                    // The anchor becomes the edge, not the pointer, so the pointer's few pixels of
                    // offset inside the marker are not added again on the next move.
                    dragLoc.X = draggingComponent.FrameRectangle.Left;
                    Parent.Invalidate();
                }
            }

            /// <summary>
            /// Applies the final delta with the same width and same-track overlap checks, but tests
            /// containment against the whole client rectangle. The frame is then compared with the
            /// model rectangle, and only a difference issues a MoveComponentCommand with the same
            /// track and the new start and end times.
            /// </summary>
            public override void EndDragging(Point mouseClientPosition)
            {
                if (IsDragging)
                {
                    var newRectangle = draggingComponent.FrameRectangle;
                    var delta = mouseClientPosition.X - dragLoc.X;

                    newRectangle.Width -= delta;
                    newRectangle.X += delta;

                    if (newRectangle.Width >= Parent.MinWidth &&
                        Parent.components.Where(c => c != draggingComponent && c.SourceComponent.Track == draggingComponent.SourceComponent.Track).
                             FirstOrDefault(c1 => c1.FrameRectangle.IntersectsWith(newRectangle)) == null)
                    {
                        if (Parent.ClientRectangle.Contains(newRectangle))
                        {
                            draggingComponent.FrameRectangle = newRectangle;
                        }
                    }

                    if (!Parent.CalcComponentRectangle(draggingComponent).Equals(draggingComponent.FrameRectangle))
                    {
                        var command = new MoveComponentCommand(draggingComponent.SourceComponent,
                            draggingComponent.SourceComponent.Track, Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Left),
                            Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Right));

                        Parent.View.EffectDoc.Commands.Do(command);
                    }

                    IsDragging = false;

                    Parent.Invalidate();
                }

                base.EndDragging(mouseClientPosition);
            }

            /// <summary>
            /// After an auto-scroll the stored anchor refers to the old scale; re-anchoring to the
            /// current left edge makes the replayed Dragging measure from it. Dragging reads only
            /// the X.
            /// </summary>
            protected override void Reset()
            {
                dragLoc = new Point(draggingComponent.FrameRectangle.Left, (draggingComponent.FrameRectangle.Top + draggingComponent.FrameRectangle.Bottom) / 2);
            }
        }

        /// <summary>
        /// Resizes a component from its right edge; X stays fixed and only the width changes.
        /// </summary>
        private sealed class MoveRightMarkerContext : DragContext
        {
            readonly ComponentElement draggingComponent;
            private Point dragLoc;

            public MoveRightMarkerContext(ComponentTracks parent, ComponentElement draggingComponent) : base(parent)
            {
                if (draggingComponent == null)
                    throw new ArgumentNullException("draggingComponent");

                this.draggingComponent = draggingComponent;
            }

            /// <summary>
            /// Only the right edge snaps, within 20 px. For example, 100–197 with candidate 200
            /// gets width 100.
            /// </summary>
            protected override Rectangle SnapToSpecifiedValues(Rectangle newRectangle, int leftValue, int rightValue)
            {
                var rightDist = Math.Abs(newRectangle.Right - rightValue);

                if (rightDist <= MinComponentElementWidth)
                {
                    newRectangle.Width = rightValue - newRectangle.X;
                }

                return newRectangle;
            }

            public override void BeginDragging(Point mouseClientPosition)
            {
                base.BeginDragging(mouseClientPosition);
                if (IsDragging)
                    return;

                IsDragging = true;
                dragLoc = mouseClientPosition;
            }

            public override void Dragging(Point mouseClientPosition)
            {
                if (!IsDragging)
                    return;

                var newRectangle = draggingComponent.FrameRectangle;
                var delta = mouseClientPosition.X - dragLoc.X;

                newRectangle.Width += delta;

                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    newRectangle = SnapToOtherComponents(draggingComponent, newRectangle);
                }

                var visibleRect = new Rectangle(Parent.View.Timeline.TimeToPixels(0.0f), Parent.ClientRectangle.Top,
                    Parent.View.Timeline.TimeSpanInPixels(Parent.View.Timeline.TimeLimit), Parent.ClientRectangle.Height);
                if (visibleRect.Contains(newRectangle) &&
                    newRectangle.Width >= Parent.MinWidth &&
                     Parent.components.Where(c => c != draggingComponent && c.SourceComponent.Track == draggingComponent.SourceComponent.Track).
                             FirstOrDefault(c1 => c1.FrameRectangle.IntersectsWith(newRectangle)) == null)
                {
                    draggingComponent.FrameRectangle = newRectangle;

                    // As with the left marker, the anchor becomes the new right edge so the next
                    // delta is measured from the edge itself.
                    dragLoc.X = draggingComponent.FrameRectangle.Right;
                    Parent.Invalidate();
                }
            }

            /// <summary>
            /// Same commit rules as the left marker: width and same-track overlap checks,
            /// containment in the client rectangle, then a command only when the frame differs from
            /// the model.
            /// </summary>
            public override void EndDragging(Point mouseClientPosition)
            {
                if (IsDragging)
                {
                    var newRectangle = draggingComponent.FrameRectangle;
                    var delta = mouseClientPosition.X - dragLoc.X;
                    newRectangle.Width += delta;

                    if (newRectangle.Width >= Parent.MinWidth &&
                        Parent.components.Where(c => c != draggingComponent && c.SourceComponent.Track == draggingComponent.SourceComponent.Track).
                             FirstOrDefault(c1 => c1.FrameRectangle.IntersectsWith(newRectangle)) == null)
                    {
                        if (Parent.ClientRectangle.Contains(newRectangle))
                        {
                            draggingComponent.FrameRectangle = newRectangle;
                        }
                    }

                    if (!Parent.CalcComponentRectangle(draggingComponent).Equals(draggingComponent.FrameRectangle))
                    {
                        var command = new MoveComponentCommand(draggingComponent.SourceComponent,
                            draggingComponent.SourceComponent.Track, Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Left),
                            Parent.View.Timeline.PixelToTime(draggingComponent.FrameRectangle.Right));

                        Parent.View.EffectDoc.Commands.Do(command);
                    }

                    IsDragging = false;

                    Parent.Invalidate();
                }

                base.EndDragging(mouseClientPosition);
            }

            protected override void Reset()
            {
                dragLoc = new Point(draggingComponent.FrameRectangle.Right, (draggingComponent.FrameRectangle.Top + draggingComponent.FrameRectangle.Bottom) / 2);
            }
        }

        /// <summary>
        /// Picks the gesture for a press. With more than one component selected, a group move is
        /// returned whatever was hit. Otherwise the hit kind picks a single move, left resize or
        /// right resize. A hit on a track row or empty space returns null, so no drag starts.
        /// </summary>
        private static class DragContextFactory
        {
            public static DragContext CreateDragContext(ComponentTracks parent, HitTestResult hitTestResult)
            {
                if (parent == null)
                    throw new ArgumentNullException("parent");

                if (hitTestResult == null)
                    throw new ArgumentNullException("hitTestResult");

                List<ComponentElement> selectedComponents = new List<ComponentElement>();

                foreach (var comp in parent.components)
                {
                    if (comp.SourceComponent.Selected)
                        selectedComponents.Add(comp);
                }

                // Example: two components selected and a press on one's left marker still starts a
                // group move, not a resize.
                if (selectedComponents.Count > 1)
                {
                    return new MultipleComponentsMoveContext(parent, selectedComponents);
                }

                var componentHit = hitTestResult as HitTestResultComponent;

                if (componentHit != null)
                {
                    return new ComponentMoveContext(parent, componentHit.HitComponentElement);
                }

                var leftMarkerHit = hitTestResult as HitTestResultComponentLeftMarker;

                if (leftMarkerHit != null)
                {
                    return new MoveLeftMarkerContext(parent, leftMarkerHit.HitComponentElement);
                }

                var rightMarkerHit = hitTestResult as HitTestResultComponentRightMarker;

                if (rightMarkerHit != null)
                {
                    return new MoveRightMarkerContext(parent, rightMarkerHit.HitComponentElement);
                }

                return null;
            }
        }
        #endregion

        #region Constants
        /// <summary>
        /// Pixel layout: rows are 18 px tall with a 1 px gap after each, group rows get 5 px extra
        /// above, and rows start 3 px from the left.
        /// </summary>
        const int TrackHeight = 18;
        const int TrackGroupTopOffset = 5;
        const int HorzTrackOffset = 3;
        const int VertTrackMargin = 1;
        /// <summary>
        /// Minimum component width in pixels, also the snap reach of every drag context and the
        /// width above which a label is drawn.
        /// </summary>
        private const int MinComponentElementWidth = 20;
        /// <summary>
        /// A component must be wider than this before the infinity sign is drawn on it.
        /// </summary>
        private const int MinComponentInfiniteParticlesElementWidth = 32;
        #endregion

        #region Fields
        /// <summary>
        /// One row of the strip: a group header when only SourceTrackGroup is set, or a track when
        /// SourceTrack is set. UpdateTracks never sets both.
        /// </summary>
        private class TrackElement
        {
            public Rectangle FrameRectangle { get; set; }
            public Track SourceTrack { get; set; }
            public TrackGroup SourceTrackGroup { get; set; }

            public bool IsTrackGroup
            {
                get { return SourceTrackGroup != null && SourceTrack == null; }
            }
        }

        /// <summary>
        /// FrameRectangle is where the component is drawn. During a drag it holds the preview and
        /// can differ from the model until a command runs and the layout is rebuilt.
        /// </summary>
        private class ComponentElement
        {
            public Rectangle FrameRectangle { get; set; }
            public Component SourceComponent { get; set; }
        }

        /// <summary>
        /// A component inside a collapsed group; it is drawn as a translucent band inside the
        /// group's header row.
        /// </summary>
        private class MinimizedComponentElement
        {
            public Rectangle FrameRectangle { get; set; }
            public Component SourceComponent { get; set; }
        }

        readonly List<TrackElement> tracks = new List<TrackElement>();

        readonly List<ComponentElement> components = new List<ComponentElement>();

        readonly List<MinimizedComponentElement> minimizedComponents = new List<MinimizedComponentElement>();

        /// <summary>
        /// Holds the 16x16 colour swatches made for the context menu so they can be disposed with
        /// the control.
        /// </summary>
        readonly List<Bitmap> loadedImages = new List<Bitmap>(ComponentInstance.Definition.ComponentFactories.Count);

        Image infinitySign;
        /// <summary>
        /// Lets OnMouseMove ignore repeated events at the same point.
        /// </summary>
        Point lastMouseLocation = Point.Empty;
        /// <summary>
        /// Screen coordinates captured when the context menu opens; the menu item handler turns
        /// them back into client coordinates.
        /// </summary>
        Point rightClickPoint;
        /// <summary>
        /// Set only from a left press that hit a draggable part until the matching left release;
        /// IsDraggingComponent reports it.
        /// </summary>
        DragContext dragContext;
        /// <summary>
        /// Pixels spanned by 0.1 time units, refreshed on each timeline duration change.
        /// </summary>
        int minComponentDurationInPixels = MinComponentElementWidth;
        #endregion

        #region Object
        public ComponentTracks()
        {
            AllowDrop = true;
            BackColor = StyleManager.CurrentStyle.TracksBackColor;
            DoubleBuffered = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The larger of 20 px and the pixel width of 0.1 time units. For example, if 0.1 spans 35
        /// px the minimum is 35; zoomed out to 8 px it stays 20.
        /// </summary>
        private int MinWidth
        {
            get
            {
                return Math.Max(MinComponentElementWidth, minComponentDurationInPixels);
            }
        }

        private Image InfinitySign
        {
            // Loaded on first use and disposed in Dispose.
            get { return infinitySign ?? (infinitySign = Resources.InfinitySign); }
        }

        /// <summary>
        /// Walks up the parent chain to the nearest EffectView and returns null when there is none.
        /// Most members use the result directly, so they need the control to sit inside an
        /// EffectView.
        /// </summary>
        private EffectView View
        {
            get
            {
                for (Control p = Parent; p != null; p = p.Parent)
                {
                    if (p is EffectView)
                        return (EffectView)p;
                }

                return null;
            }
        }

        /// <summary>
        /// Height is rows times 18, plus one pixel between each pair of rows, plus 5 per group row.
        /// For example, one group with three expanded tracks gives 4*18 + 3 + 5 = 80.
        /// </summary>
        public Size ContentSize
        {
            get 
            {
                int width = this.Width;
                int height = tracks.Count * TrackHeight +
                             (tracks.Count - 1) +
                             tracks.Count(t => t.IsTrackGroup) * TrackGroupTopOffset;

                return new Size(width, height);
            }
        }

        public bool IsDraggingComponent
        {
            get
            {
                return dragContext != null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setting a parent builds the context menu and subscribes to timeline duration changes
        /// through View.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent != null)
            {
                InitializeComponent();
            }
            base.OnParentChanged(e);
        }

        /// <summary>
        /// Layout is skipped while the client size is empty.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (!ClientSize.IsEmpty)
            {
                UpdateLayout();
                Invalidate();
            }

            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs args)
        {
            if (!args.ClipRectangle.IsEmpty)
                Draw(args.Graphics);

            base.OnPaint(args);
        }

        /// <summary>
        /// Delete removes all selected components through one command from CreateDeleteCommand,
        /// which may return null; keys are ignored during a drag.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsDraggingComponent)
                return;

            if (e.KeyCode == Keys.Delete)
            {
                var command = DeleteComponentCommand.CreateDeleteCommand(components.Where(c => c.SourceComponent.Selected).
                    Select(c1 => c1.SourceComponent).ToArray());

                if (command != null)
                    View.EffectDoc.Commands.Do(command);
            }
            
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Before any drag starts, a hit on an unselected component selects it, passing whether
        /// Ctrl is held. A hit on an already selected component keeps the selection intact, so
        /// pressing one of several selected components starts a group move.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (dragContext == null && e.Button == MouseButtons.Left)
            {
                HitTestResult hitResult = HitTest(e.Location);

                ComponentElement deselectionCheck = null;

                if (hitResult is HitTestResultComponentLeftMarker)
                    deselectionCheck = (hitResult as HitTestResultComponentLeftMarker).HitComponentElement;
                else if (hitResult is HitTestResultComponentRightMarker)
                    deselectionCheck = (hitResult as HitTestResultComponentRightMarker).HitComponentElement;
                else if (hitResult is HitTestResultComponent)
                    deselectionCheck = (hitResult as HitTestResultComponent).HitComponentElement;

                if (deselectionCheck != null && !deselectionCheck.SourceComponent.Selected)
                    View.SelectComponent(deselectionCheck.SourceComponent, (ModifierKeys & Keys.Control) == Keys.Control);

                dragContext = DragContextFactory.CreateDragContext(this, hitResult);
                if (dragContext != null)
                    dragContext.BeginDragging(e.Location);
            }
        }

        /// <summary>
        /// While a drag is active the move feeds it; otherwise only the cursor shape is updated.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (lastMouseLocation != e.Location)
            {
                lastMouseLocation = e.Location;

                if (dragContext != null)
                {
                    dragContext.Dragging(e.Location);
                }
                else
                {
                    UpdateCursor(e.Location);
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Only the left button ends a drag; Dispose stops the auto-scroll timer and clearing the
        /// field lets the next press start a new gesture.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (dragContext != null && e.Button == MouseButtons.Left)
            {
                dragContext.EndDragging(e.Location);

                dragContext.Dispose();
                dragContext = null;
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Scrolls only when the point is inside the control and the content is taller than it.
        /// Each wheel step moves 19 px, one row plus its gap; a negative delta scrolls down. For
        /// example, content 200 and client 150 clamp the offset to 0–52.
        /// </summary>
        public void ScrollContent(Point location, int delta)
        {
            if (ClientRectangle.Contains(location) && ClientSize.Height < ContentSize.Height)
            {
                View.TracksPanelScrollOffset = MathHelper.Clamp(
                    View.TracksPanelScrollOffset + (delta < 0 ? 19 : -19),
                    0, ContentSize.Height - ClientSize.Height + 2);
            }
        }

        /// <summary>
        /// Accepts only text payloads starting with "Component:", and offers Copy only where
        /// CanAddNewComponent allows a new component.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.None;

            Point client = PointToClient(new Point(drgevent.X, drgevent.Y));
            if (drgevent.Data.GetDataPresent(DataFormats.Text) && ((string) drgevent.Data.GetData(DataFormats.Text)).StartsWith("Component:"))
            {
                Focus();
                
                if (CanAddNewComponent(client))
                {
                    drgevent.Effect = DragDropEffects.Copy;
                }
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Substring(10) removes the 10-character "Component:" prefix, and the factory is matched
        /// by lower-cased name. A drop is only offered where OnDragOver set Copy, which required
        /// CanAddNewComponent to find an editable track at the point; the new component starts at
        /// the drop point's time.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            string componentName = (string)drgevent.Data.GetData(DataFormats.Text);
            string name = componentName.Substring(10).ToLower();

            ComponentFactory factory = ComponentInstance.Definition.ComponentFactories.Values.
                    FirstOrDefault(cf => cf.Name.ToLower() == name);

            Point location = PointToClient(new Point(drgevent.X, drgevent.Y));
            HitTestResult hitResult = HitTest(location);

            HitTestResultTrackElement trackHit = hitResult as HitTestResultTrackElement;

            View.EffectDoc.AddComponent(factory, trackHit.HitTrackElement.SourceTrack, View.Timeline.PixelToTime(location.X));

            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Releases the swatch bitmaps, the infinity image, the menu and any active drag context,
        /// and unsubscribes from the timeline while the view can still be found.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                loadedImages.ForEach(i => i.Dispose());
                loadedImages.Clear();

                var view = View;
                if (view != null)
                    view.Timeline.DurationChanged -= OnDurationChanged;

                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Dispose();
                    ContextMenuStrip = null;
                }

                if (infinitySign != null)
                {
                    infinitySign.Dispose();
                    infinitySign = null;
                }

                if (dragContext != null)
                {
                    dragContext.Dispose();
                    dragContext = null;
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            InitializeContextMenu();

            View.Timeline.DurationChanged += OnDurationChanged;
        }

        /// <summary>
        /// Recomputes the 0.1-time-unit pixel width, rebuilds the layout for the new scale and
        /// repaints at once.
        /// </summary>
        private void OnDurationChanged(object sender, EventArgs args)
        {
            minComponentDurationInPixels = View.Timeline.TimeSpanInPixels(0.1f);
            UpdateLayout();
            Refresh();
        }

        /// <summary>
        /// Adds one menu item per component factory, each with an 11x11 swatch in its colour.
        /// Opening is cancelled where no component can be added; otherwise the cursor position is
        /// stored for the item's click handler, which adds the component at that point's time on
        /// the track under it.
        /// </summary>
        private void InitializeContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();

            contextMenu.Renderer = UiLibrary.DarkThemeRenderer.Instance;

            ComponentInstance.Definition.ComponentFactories.Values.ToList().ForEach(component => {
                var bitmap = new Bitmap(16, 16);

                loadedImages.Add(bitmap);

                using (var graphics = Graphics.FromImage(bitmap))
                {
                    using (var brush = new SolidBrush(component.Color))
                        graphics.FillRectangle(brush, 2, 2, 11, 11);
                }
                    
                contextMenu.Items.Add(new ToolStripMenuItem(component.Name, bitmap, (s, e) =>
                {
                    var location = PointToClient(rightClickPoint);
                    var trackHit = HitTest(location) as HitTestResultTrackElement;

                    View.EffectDoc.AddComponent(component, trackHit.HitTrackElement.SourceTrack, View.Timeline.PixelToTime(location.X));                        
                }));
            });

            ContextMenuStrip = contextMenu;
            ContextMenuStrip.Opening += (sender, args) =>
            {
                var clientMousePos = PointToClient(Cursor.Position);

                if (CanAddNewComponent(clientMousePos))
                {
                    rightClickPoint = Cursor.Position;
                }
                else
                {
                    args.Cancel = true;
                }
            };
        }

        /// <summary>
        /// True on an unlocked, non-group track row when the gap around the point's time is at
        /// least 0.1. The gap runs from the nearest component ending before the time (or 0) to the
        /// nearest component starting after it; with nothing after, any time is allowed. A point
        /// inside a component hits the component, not the track, so it returns false. For example,
        /// a left end of 2.0 and a right start of 2.05 leave 0.05, so the answer is false.
        /// </summary>
        private bool CanAddNewComponent(Point point)
        {
            HitTestResult hitResult = HitTest(point);

            var trackHit = hitResult as HitTestResultTrackElement;

            if (trackHit != null && !trackHit.HitTrackElement.IsTrackGroup && !trackHit.HitTrackElement.SourceTrack.Locked)
            {
                var time = View.Timeline.PixelToTime(point.X);

                // right component
                var right =
                    components.Where(
                        c => c.SourceComponent.Start > time && c.SourceComponent.Track == trackHit.HitTrackElement.SourceTrack)
                        .OrderBy(c => c.SourceComponent.Start).FirstOrDefault();

                if (right != null)
                {
                    var rc = right.SourceComponent.Start;

                    var left =
                        components.Where(
                            c => c.SourceComponent.End < time && c.SourceComponent.Track == trackHit.HitTrackElement.SourceTrack)
                            .OrderByDescending(c => c.SourceComponent.End).FirstOrDefault();

                    // left component
                    var lc = left != null ? left.SourceComponent.End : 0.0f;

                    return (rc - lc) >= 0.1f;
                }
                
                return true;
            }

            return false;
        }

        private void UpdateElements()
        {
            UpdateTracks();
            UpdateComponents();
            UpdateMinimizedComponents();
        }

        /// <summary>
        /// Rebuilds the row list: each group header, followed by its tracks unless it is collapsed.
        /// Existing TrackElement objects that match the same track and group are reused, so
        /// references held elsewhere stay in the list.
        /// </summary>
        private void UpdateTracks()
        {
            var newTracks = new List<TrackElement>(tracks.Count);
            
            View.EffectDoc.VisualEffect.TrackGroups.ForEach(g =>
            {
                newTracks.Add(new TrackElement { SourceTrackGroup = g });

                if (!g.IsCollapsed)
                {
                    g.Tracks.ForEach(t =>
                    {
                        newTracks.Add(new TrackElement { SourceTrack = t });
                    });
                }
            });

            tracks.ForEach(t =>
            {
                var index = newTracks.FindIndex(newTrack => newTrack.SourceTrack == t.SourceTrack && newTrack.SourceTrackGroup == t.SourceTrackGroup);

                if (index >= 0)
                    newTracks[index] = t;
            });

            tracks.Clear();
            tracks.AddRange(newTracks);
        }

        /// <summary>
        /// Only components of expanded groups get full elements. Existing elements are reused by
        /// component identity, so a drag context's component is still the one drawn after a
        /// rebuild.
        /// </summary>
        private void UpdateComponents()
        {
            var newComponents = new List<ComponentElement>(components.Count);
            
            newComponents.AddRange(View.EffectDoc.VisualEffect.TrackGroups.Where(tg => !tg.IsCollapsed).
                SelectMany(g => g.Tracks).SelectMany(t => t.Components).Select(c => new ComponentElement { SourceComponent = c }));

            components.ForEach(c =>
            {
                var index = newComponents.FindIndex(newComponent => newComponent.SourceComponent == c.SourceComponent);

                if (index >= 0)
                    newComponents[index] = c;
            });

            components.Clear();
            components.AddRange(newComponents);
        }

        /// <summary>
        /// Collects the components of collapsed groups, reusing existing elements the same way.
        /// </summary>
        private void UpdateMinimizedComponents()
        {
            var newMinimizedComponents = new List<MinimizedComponentElement>(minimizedComponents.Count);

            newMinimizedComponents.AddRange(View.EffectDoc.VisualEffect.TrackGroups.Where(tg => tg.IsCollapsed).
                SelectMany(g => g.Tracks).SelectMany(t => t.Components).Select(c => new MinimizedComponentElement { SourceComponent = c }));

            minimizedComponents.ForEach(m =>
            {
                var index = newMinimizedComponents.FindIndex(newComponent => newComponent.SourceComponent == m.SourceComponent);

                if (index >= 0)
                    newMinimizedComponents[index] = m;
            });

            minimizedComponents.Clear();
            minimizedComponents.AddRange(newMinimizedComponents);
        }

        /// <summary>
        /// Starts at the top minus the scroll offset. Each group row gets 5 px above it, and every
        /// row advances y by 19. For example, with no scroll a group row sits at y 5 and its first
        /// two tracks at 24 and 43. Component rectangles are computed after the rows, because they
        /// take their Y from them.
        /// </summary>
        public void UpdateLayout()
        {
            UpdateElements();

            var x = ClientRectangle.Left + HorzTrackOffset;
            var y = ClientRectangle.Top - View.TracksPanelScrollOffset;
            var w = ClientRectangle.Width - x;

            tracks.ForEach(t =>
            {
                if (t.IsTrackGroup)
                    y += TrackGroupTopOffset;

                t.FrameRectangle = new Rectangle(x, y, w, TrackHeight);

                y += TrackHeight + VertTrackMargin;
            });

            components.ForEach(c =>
            {
                c.FrameRectangle = CalcComponentRectangle(c);
            });

            minimizedComponents.ForEach(c =>
            {
                c.FrameRectangle = CalcMinimizedComponentRectangle(c);
            });
        }
        
        /// <summary>
        /// Horizontal extent comes from the start and end times, vertical extent from the
        /// component's track row. Every component in this list belongs to an expanded group, so its
        /// track has a row.
        /// </summary>
        private Rectangle CalcComponentRectangle(ComponentElement component)
        {
            var start = View.Timeline.TimeToPixels(component.SourceComponent.Start);
            var end = View.Timeline.TimeToPixels(component.SourceComponent.End);

            var track = tracks.First(e => e.SourceTrack == component.SourceComponent.Track);
            
            return new Rectangle(start, track.FrameRectangle.Top, end - start, track.FrameRectangle.Height);
        }

        /// <summary>
        /// Splits the group header row into one band per track and picks the band by track index.
        /// Both band edges are rounded separately, so the bands tile without gaps. For example,
        /// height 18 and four tracks give edges 0, 4, 9, 14 and 18 (Math.Round rounds 4.5 to 4 and
        /// 13.5 to 14).
        /// </summary>
        private Rectangle CalcMinimizedComponentRectangle(MinimizedComponentElement component)
        {
            var start = View.Timeline.TimeToPixels(component.SourceComponent.Start);
            var end = View.Timeline.TimeToPixels(component.SourceComponent.End);

            var groupElement = tracks.First(t => t.SourceTrackGroup != null && t.SourceTrackGroup.Tracks.SelectMany(track => track.Components).Contains(component.SourceComponent));
            var index = groupElement.SourceTrackGroup.Tracks.FindIndex(track => track.Components.Contains(component.SourceComponent));
            var count = groupElement.SourceTrackGroup.Tracks.Count;

            return new Rectangle(start, groupElement.FrameRectangle.Top + (int)Math.Round((float)index*groupElement.FrameRectangle.Height / count), end - start, (int)Math.Round((float)(index + 1) * groupElement.FrameRectangle.Height / count) - (int)Math.Round((float)index * groupElement.FrameRectangle.Height / count));
        }

        /// <summary>
        /// Widens each row to the left by the view's track-groups width, so a point over a track's
        /// label area also counts. A group header row yields null because it has no SourceTrack.
        /// </summary>
        public Track GetTrackUnderPosition(Point clientPoint)
        {
            Func<TrackElement, bool> predicate =
                t =>
                    (new Rectangle(t.FrameRectangle.X - View.TrackGroupsWidth, t.FrameRectangle.Y,
                        t.FrameRectangle.Width + View.TrackGroupsWidth, t.FrameRectangle.Height)).Contains(clientPoint);


            var track = tracks.FirstOrDefault(predicate);
            if (track == null)
                return null;

            return track.SourceTrack;
        }

        /// <summary>
        /// Paints borders first, then clips to the inner area. Tracks are drawn, then components
        /// over them, then collapsed bands, and finally the time indicator and phase lines on top.
        /// The previous clip is restored afterwards.
        /// </summary>
        private void Draw(Graphics graphics)
        {
            if (ClientRectangle.IsEmpty)
                return;

            DrawBorders(graphics);

            var innerRect = new Rectangle(ClientRectangle.Left + 2, ClientRectangle.Top, ClientRectangle.Width - 4, ClientRectangle.Height - 2);
            using (var region = new Region(innerRect))
            {
                var oldClip = graphics.Clip;
                graphics.Clip = region;
                
                DrawTracks(graphics);
                DrawComponents(graphics);
                DrawMinimizedComponents(graphics);
                DrawTimelineIndicator(graphics);
                DrawPhaseSeparator(graphics);

                graphics.Clip = oldClip;
            }
        }

        private void DrawBorders(Graphics graphics)
        {
            using (Pen pen = new Pen(StyleManager.CurrentStyle.EffectBorderFarColor))
            {
                graphics.DrawLine(pen, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Left, ClientRectangle.Bottom - 1);
                graphics.DrawLine(pen, ClientRectangle.Left, ClientRectangle.Bottom - 1, ClientRectangle.Right - 1, ClientRectangle.Bottom - 1);
                graphics.DrawLine(pen, ClientRectangle.Right - 1, ClientRectangle.Top, ClientRectangle.Right - 1, ClientRectangle.Bottom - 1);
            }
        }

        private void DrawTracks(Graphics graphics)
        {
            using (SolidBrush brush = new SolidBrush(StyleManager.CurrentStyle.TrackGroupBackColor))
            using (Pen pen = new Pen(StyleManager.CurrentStyle.TrackSeparatorColor))            
                tracks.ForEach(t =>
                {
                    if (t.IsTrackGroup)
                    {
                        graphics.FillRectangle(brush, t.FrameRectangle);
                    }

                    graphics.DrawLine(pen, t.FrameRectangle.Left, t.FrameRectangle.Top - 1, t.FrameRectangle.Right, t.FrameRectangle.Top - 1);
                    graphics.DrawLine(pen, t.FrameRectangle.Left, t.FrameRectangle.Bottom, t.FrameRectangle.Right, t.FrameRectangle.Bottom);
                });
        }

        private void DrawComponents(Graphics graphics)
        {
            using (StringFormat format = new StringFormat
                                         {
                                             Alignment = StringAlignment.Center,
                                             LineAlignment = StringAlignment.Center,
                                             FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap,
                                             Trimming = StringTrimming.EllipsisWord
                                         })
            using (Font font = new Font("Segoe UI", 8.0f))                
                components.ForEach(c => DrawComponent(graphics, c, font, format));
        }

        /// <summary>
        /// Selected components get a lightened fill and a 2-px inset border. The infinity sign is
        /// shown on wide, infinite-lifespan particle systems. Labels are drawn only above 20 px
        /// width, in a different colour on locked tracks and with " (Muted)" appended on muted
        /// tracks.
        /// </summary>
        private void DrawComponent(Graphics graphics, ComponentElement component, Font font, StringFormat format)
        {
            using (SolidBrush brush = new SolidBrush(component.SourceComponent.Selected ? 
                ControlPaint.Light(component.SourceComponent.ComponentFactory.Color, 0.7f) : 
                component.SourceComponent.ComponentFactory.Color))
                graphics.FillRectangle(brush, component.FrameRectangle);

            if (component.FrameRectangle.Width > MinComponentInfiniteParticlesElementWidth && 
                component.SourceComponent.ComponentFactory.IsParticleSystem && 
                component.SourceComponent.IsInfiniteLifespan)
            {
                graphics.DrawImage(InfinitySign, 
                    new Point(component.FrameRectangle.Left + 8, component.FrameRectangle.Top + 4));
            }

            if (component.FrameRectangle.Width > MinComponentElementWidth)
            {
                using (SolidBrush brush = new SolidBrush(component.SourceComponent.Track.Locked ? 
                    StyleManager.CurrentStyle.TextForeColor : 
                    StyleManager.CurrentStyle.ComponentTextColor))
                {
                    var text = component.SourceComponent.Track.Muted ? component.SourceComponent.DisplayName + " (Muted)" :
                        component.SourceComponent.DisplayName;

                    graphics.DrawString(text, font, brush, new Rectangle(component.FrameRectangle.Left + 1, component.FrameRectangle.Top + 1, component.FrameRectangle.Width - 1, component.FrameRectangle.Height - 1), format);
                }
            }

            if (component.SourceComponent.Selected)
            {
                using (Pen pen = new Pen(StyleManager.CurrentStyle.BaseBorderColor, 2.0f))
                {
                    graphics.DrawRectangle(pen, 
                        component.FrameRectangle.X + 1, 
                        component.FrameRectangle.Y + 1, 
                        component.FrameRectangle.Width - 2, 
                        component.FrameRectangle.Height - 2);
                }
            }
        }

        private void DrawMinimizedComponents(Graphics graphics)
        {
            minimizedComponents.ForEach
                (
                    c =>
                        {
                            // Alpha 75 out of 255 makes collapsed components a faint band over the
                            // group row.
                            using (SolidBrush brush = new SolidBrush(Color.FromArgb(75, c.SourceComponent.ComponentFactory.Color)))
                            {
                                graphics.FillRectangle(brush, c.FrameRectangle.Left, c.FrameRectangle.Top, c.FrameRectangle.Width - 1, c.FrameRectangle.Height);
                            }
                        }
                );
        }
        
        private void DrawTimelineIndicator(Graphics graphics)
        {
            var timelineCurX = View.Timeline.TimeToPixels(View.Timeline.CurrentTime);
            using (Pen pen = new Pen(StyleManager.CurrentStyle.TimeIndicatorColor))
            {
                graphics.DrawLine(pen, timelineCurX, DisplayRectangle.Top, timelineCurX, DisplayRectangle.Bottom);
            }
        }

        /// <summary>
        /// Draws a dotted line (1 on, 2 off) one pixel inside the right edge of each phase bounds
        /// from the view's phase list.
        /// </summary>
        private void DrawPhaseSeparator(Graphics graphics)
        {
            View.Phases.Phases.ForEach(p =>
            {
                using (Pen pen = new Pen(StyleManager.CurrentStyle.PhaseSeparatorColor))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    pen.DashPattern = new float[] { 1.0f, 2.0f };
                    graphics.DrawLine(pen, p.Bounds.Right - 1, DisplayRectangle.Top, p.Bounds.Right - 1, DisplayRectangle.Bottom);
                }
            });
        }

        /// <summary>
        /// Shows a split cursor over edge markers, a hand over component bodies and an arrow
        /// elsewhere.
        /// </summary>
        private void UpdateCursor(Point location)
        {
            HitTestResult hitResult = HitTest(location);

            if (hitResult is HitTestResultComponentLeftMarker || hitResult is HitTestResultComponentRightMarker)
                Cursor= Cursors.VSplit;
            else if (hitResult is HitTestResultComponent)
                Cursor = Cursors.Hand;
            else
                Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Components on unlocked tracks are tested first, then the left 5-px marker, then the
        /// right one, then the body. For example, a component covering X 100–149 gives a
        /// left-marker hit at 100–104, a right-marker hit at 145–149 and a body hit between. A
        /// point on a locked track's component falls through to a track hit, and any row, including
        /// group headers, counts as a track hit.
        /// </summary>
        private HitTestResult HitTest(Point location)
        {
            var topComponent = components.FirstOrDefault(c => !c.SourceComponent.Track.Locked && c.FrameRectangle.Contains(location));

            if (topComponent != null)
            {
                var leftMarker = new Rectangle(topComponent.FrameRectangle.Left, topComponent.FrameRectangle.Top, 5,
                    topComponent.FrameRectangle.Height);
                if (leftMarker.Contains(location))
                    return new HitTestResultComponentLeftMarker
                           {
                               HitComponentElement = topComponent,
                           };

                var rightMarker = new Rectangle(topComponent.FrameRectangle.Right - 5, topComponent.FrameRectangle.Top, 5,
                    topComponent.FrameRectangle.Height);
                if (rightMarker.Contains(location))
                    return new HitTestResultComponentRightMarker
                    {
                        HitComponentElement = topComponent,
                    };

                return new HitTestResultComponent
                       {
                           HitComponentElement = topComponent
                       };
            }

            var topTrack = tracks.FirstOrDefault(t => t.FrameRectangle.Contains(location));

            if (topTrack != null)
            {
                return new HitTestResultTrackElement
                       {
                           HitTrackElement = topTrack
                       };
            }

            return new HitTestResultEmptyField();
        }
        #endregion
    }
}
