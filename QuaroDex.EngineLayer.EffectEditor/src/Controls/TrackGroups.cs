/*
 * Draws and edits the header column of an effect's tracks: a vertical list with one row per track
 * group, followed by that group's tracks unless the group is collapsed. UpdateElements rebuilds
 * the row list from the effect document reached through the enclosing EffectView. UpdateLayout
 * then gives each row a rectangle shifted by the view's shared scroll offset, and hit testing and
 * drawing both read those rectangles. HitTest resolves mouse input into a row and a zone, and each
 * action goes through the document's command list. Dragging a row shows a reordering line and
 * issues a move on release; double-clicks and ID clicks open an overlaid text box whose text
 * becomes a rename or ID command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuaroDex.DataLayer;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Views;

using BelraLor.Helpers;

using UiLibrary.Commands;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    /// <summary>
    /// A user control whose rows are private TrackElement wrappers around model tracks and groups;
    /// it keeps no model state of its own beyond the row list, the drag state and the edit state.
    /// </summary>
    public class TrackGroups : UserControl
    {
        public TrackGroups()
        {
            Initialize();
        }

        //Track height in track control
        private const int TrackHeight = 18;

        //Track group top offset
        private const int TrackGroupTopOffset = 5;

        //Margin between vertical tracks
        private const int VerticalTrackMargin = 1;

        /// <summary>
        /// The row whose name or IDs are being edited; both text boxes share it, so it holds
        /// whichever edit was started last.
        /// </summary>
        private TrackElement EditableTrackElement { get; set; }

        /// <summary>
        /// Height of all rows as laid out, without scrolling: rows times TrackHeight, plus a margin
        /// between each pair, plus the offset before every group. Example: 2 groups and 3 visible
        /// tracks give 5*18 + 4*1 + 2*5 = 104.
        /// </summary>
        public Size ContentSize
        {
            get
            {
                return new Size(Width, tracks.Count * TrackHeight + (tracks.Count - 1) * VerticalTrackMargin + tracks.Count(t => t.IsTrackGroup) * TrackGroupTopOffset);
            }
        }

        /// <summary>
        /// Walks up the parent chain and returns the first EffectView ancestor, or null when there
        /// is none; nearly every method reads the document through this, so the control only works
        /// once placed inside an EffectView.
        /// </summary>
        public EffectView View
        {
            get
            {
                for (Control control = Parent; control != null; control = control.Parent)
                {
                    if (control is EffectView)
                    {
                        return (EffectView)control;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the flat row list in display order: each group row comes first, then its tracks
        /// only if the group is expanded. Rectangles are not set here, so UpdateLayout must follow.
        /// </summary>
        public void UpdateElements()
        {
            tracks.Clear();
            View.EffectDoc.VisualEffect.TrackGroups.ForEach(g =>
            {
                tracks.Add(new TrackElement { SourceTrackGroup = g });
                // A group with no IDs is given the effect's free ID directly on the model, not
                // through a command, so every listed group has at least one ID when drawn.
                if (!g.Ids.Any())
                {
                    g.Ids.Add(View.EffectDoc.VisualEffect.FreeTrackGroupId);
                }
                if (!g.IsCollapsed)
                {
                    g.Tracks.ForEach(t => tracks.Add(new TrackElement { SourceTrack = t }));
                }
            });
        }

        /// <summary>
        /// Assigns stacked row rectangles starting at the top minus the shared scroll offset.
        /// Example with offset 0: a first group row gets y 5, the next track y 24, and a following
        /// group 43 + 5 = 48.
        /// </summary>
        public void UpdateLayout()
        {
            int y = ClientRectangle.Top - View.TracksPanelScrollOffset;
            tracks.ForEach(t =>
            {
                if (t.IsTrackGroup)
                {
                    y += TrackGroupTopOffset;
                }
                t.FrameRectangle = new Rectangle(ClientRectangle.Left, y, ClientRectangle.Width, TrackHeight);
                y += TrackHeight + VerticalTrackMargin;
            });
        }

        /// <summary>
        /// Releases the tooltip and both edit boxes and clears their fields before the base
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
                if (trackElementNameTextBox != null)
                {
                    trackElementNameTextBox.Dispose();
                    trackElementNameTextBox = null;
                }
                if (trackGroupIdsTextBox != null)
                {
                    trackGroupIdsTextBox.Dispose();
                    trackGroupIdsTextBox = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds and lays out rows as soon as the control is attached, because the parent chain
        /// is what makes View and the document reachable.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent != null)
            {
                UpdateElements();
                UpdateLayout();
                Invalidate();
            }
            base.OnParentChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Skips layout while the client area is empty, such as when the window is minimized.
            if (!ClientSize.IsEmpty)
            {
                UpdateLayout();
                Invalidate();
            }
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The reordering line is painted after the rows so it lies on top of them.
            if (!e.ClipRectangle.IsEmpty)
            {
                Draw(e.Graphics);
                if (drawPreviewLine)
                {
                    PaintDraggingPreviewLine(e.Graphics);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Wheel scrolling: each notch moves one row pitch (18 + 1 = 19 pixels), a negative delta
        /// scrolling down. The offset is clamped to 0..content height - client height + 2, so
        /// content 104 in a client of 80 allows offsets 0 to 26.
        /// </summary>
        public void ScrollContent(Point location, int delta)
        {
            if (ClientRectangle.Contains(location))
            {
                // No scrolling happens when all rows already fit.
                if (ClientSize.Height < ContentSize.Height)
                {
                    View.TracksPanelScrollOffset = MathHelper.Clamp(View.TracksPanelScrollOffset + (delta < 0 ? 19 : -19), 0, ContentSize.Height - ClientSize.Height + 2);
                }
            }
        }

        /// <summary>
        /// Left-click dispatcher: pending edits are committed first, so a rename or ID change is
        /// recorded before the click can select or move another row.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FinishNameChanging();
                FinishIdEditing();
                HitTestTrackElement hit = HitTest(e.Location) as HitTestTrackElement;
                if (hit != null)
                {
                    switch (hit.HitArea)
                    {
                        // Only group rows return the Arrow zone, so SourceTrackGroup is non-null
                        // here.
                        case TrackHitArea.Arrow:
                            View.EffectDoc.Commands.Do(hit.HitElement.SourceTrackGroup.IsCollapsed ? (Command)new ExpandTrackGroupCommand(hit.HitElement.SourceTrackGroup) : new CollapseTrackGroupCommand(hit.HitElement.SourceTrackGroup));
                            break;

                        case TrackHitArea.Name:
                            SelectTrack(hit.HitElement);
                            // A double-click opens the name editor; a single click arms dragging,
                            // which starts showing a preview on the next mouse move.
                            if (e.Clicks == 2)
                            {
                                InitNameChanging(hit.HitElement);
                            }
                            else
                            {
                                draggableElement = hit.HitElement;
                            }
                            break;

                        // IdValue is returned only for group rows, which InitIdEditing needs since
                        // it reads SourceTrackGroup.
                        case TrackHitArea.IdValue:
                            SelectTrack(hit.HitElement);
                            InitIdEditing(hit.HitElement);
                            break;

                        case TrackHitArea.Mute:
                            // A group acts on all its tracks: if the group reports muted, the
                            // tracks that are muted get unmuted, otherwise the unmuted ones get
                            // muted. When that list is empty, such as for an empty group, no
                            // command is issued.
                            if (hit.HitElement.IsTrackGroup)
                            {
                                if (hit.HitElement.SourceTrackGroup.Muted)
                                {
                                    List<Track> tracks = hit.HitElement.SourceTrackGroup.Tracks.Where(t => t.Muted).ToList();
                                    if (tracks.Count > 0)
                                    {
                                        View.EffectDoc.Commands.Do(new UnmuteTrackGroupCommand(tracks));
                                    }
                                }
                                else
                                {
                                    List<Track> tracks = hit.HitElement.SourceTrackGroup.Tracks.Where(t => !t.Muted).ToList();
                                    if (tracks.Count > 0)
                                    {
                                        View.EffectDoc.Commands.Do(new MuteTrackGroupCommand(tracks));
                                    }
                                }
                            }
                            else
                            {
                                View.EffectDoc.Commands.Do(!hit.HitElement.SourceTrack.Muted ? (Command)new MuteTrackCommand(hit.HitElement.SourceTrack) : new UnmuteTrackCommand(hit.HitElement.SourceTrack));
                            }
                            break;

                        case TrackHitArea.MuteForPreview:
                            // For groups the click cycles the preview override: muted goes to
                            // forced unmuted, forced unmuted goes to normal, and anything else
                            // goes to muted. Groups without tracks are skipped.
                            if (hit.HitElement.IsTrackGroup)
                            {
                                if (hit.HitElement.SourceTrackGroup.Tracks.Any())
                                {
                                    if (hit.HitElement.SourceTrackGroup.MutedForPreview)
                                    {
                                        View.EffectDoc.Commands.Do(new ChangeTrackGroupMuteStateOverrideCommand(hit.HitElement.SourceTrackGroup.Tracks, MuteStateOverride.Unmuted));
                                    }
                                    else if (hit.HitElement.SourceTrackGroup.ForceNonMutedForPreview)
                                    {
                                        View.EffectDoc.Commands.Do(new ChangeTrackGroupMuteStateOverrideCommand(hit.HitElement.SourceTrackGroup.Tracks, MuteStateOverride.Normal));
                                    }
                                    else
                                    {
                                        View.EffectDoc.Commands.Do(new ChangeTrackGroupMuteStateOverrideCommand(hit.HitElement.SourceTrackGroup.Tracks, MuteStateOverride.Muted));
                                    }
                                }
                            }
                            else
                            {
                                // For a single track the command gets only the track, so the next
                                // state comes from the command itself.
                                View.EffectDoc.Commands.Do(new ChangeTrackMuteStateOverrideCommand(hit.HitElement.SourceTrack));
                            }
                            break;

                        case TrackHitArea.Lock:
                            // Same rule as mute: a locked group unlocks its locked tracks,
                            // otherwise its unlocked tracks are locked, and no command is issued
                            // when there is nothing to change.
                            if (hit.HitElement.IsTrackGroup)
                            {
                                if (hit.HitElement.SourceTrackGroup.Locked)
                                {
                                    List<Track> tracks = hit.HitElement.SourceTrackGroup.Tracks.Where(t => t.Locked).ToList();
                                    if (tracks.Count > 0)
                                    {
                                        View.EffectDoc.Commands.Do(new UnlockTrackGroupCommand(tracks));
                                    }
                                }
                                else
                                {
                                    List<Track> tracks = hit.HitElement.SourceTrackGroup.Tracks.Where(t => !t.Locked).ToList();
                                    if (tracks.Count > 0)
                                    {
                                        View.EffectDoc.Commands.Do(new LockTrackGroupCommand(tracks));
                                    }
                                }
                            }
                            else
                            {
                                View.EffectDoc.Commands.Do(!hit.HitElement.SourceTrack.Locked ? (Command)new LockTrackCommand(hit.HitElement.SourceTrack) : new UnlockTrackCommand(hit.HitElement.SourceTrack));
                            }
                            break;

                        case TrackHitArea.IdLabel:
                        case TrackHitArea.Other:
                            SelectTrack(hit.HitElement);
                            draggableElement = hit.HitElement;
                            break;
                    }
                    // Refresh repaints at once, so the new icon state shows before the mouse is
                    // released.
                    Refresh();
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Order is preview, then cursor, then tooltip; each one hit tests the current location
            // on its own.
            UpdatePreviewOfDraggingElement(e.Location);

            UpdateCursor(e.Location);

            UpdateToolTip(e.Location);

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends a drag. The preview flag is cleared first, so any repaint that follows no
            // longer draws the line.
            if (draggableElement != null && e.Button == MouseButtons.Left)
            {
                drawPreviewLine = false;
                if (ClientRectangle.Contains(e.Location))
                {
                    bool rearranged = draggableElement.IsTrackGroup
                        ? HandleMovedTrackGroup(draggableElement.SourceTrackGroup, e.Location)
                        : HandleMovedTrack(draggableElement.SourceTrack, e.Location);

                    // A move command updates the view by itself. Otherwise Invalidate is needed to
                    // erase the last preview line, and it is also needed when the drop lands
                    // outside the control.
                    if (!rearranged)
                    {
                        Invalidate();
                    }
                }
                else
                {
                    Invalidate();
                }
                // Clearing this ends IsDragging, so mouse moves stop drawing previews.
                draggableElement = null;
            }

            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While dragging, key presses are ignored and the base handler is not called either.
            if (!IsDragging)
            {   
                if (e.KeyCode == Keys.Delete && !IsDragging)
                {
                    // Delete removes the selected track through the document; the scroll bar and
                    // the whole view are refreshed because content height changes.
                    View.EffectDoc.DeleteSelectedTrack();
                    View.UpdateTracksPanelScrollBar();
                    View.Invalidate();
                }

                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Rows in display order; UpdateElements rebuilds it and nothing else adds to it, and
        /// HitTest, the drag logic and painting all rely on this order.
        /// </summary>
        private readonly List<TrackElement> tracks = new List<TrackElement>();

        /// <summary>
        /// Overlay editor for row names, placed over FrameNameRectangle while shown and hidden
        /// otherwise.
        /// </summary>
        private TextBox trackElementNameTextBox = new TextBox
        {
            BackColor = StyleManager.CurrentStyle.SelectedTrackHeaderBackColor,
            ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
            BorderStyle = BorderStyle.FixedSingle,
            AutoSize = false,
            Font = new Font("Segoe UI", 8, FontStyle.Bold),
            Height = 16,
            TextAlign = HorizontalAlignment.Left
        };

        /// <summary>
        /// Overlay editor for group IDs, written as a "/"-separated list and placed over the ID
        /// image.
        /// </summary>
        private TextBox trackGroupIdsTextBox = new TextBox
        {
            BackColor = StyleManager.CurrentStyle.TrackGroupHeaderIdTextBoxBackColor,
            ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
            BorderStyle = BorderStyle.FixedSingle,
            AutoSize = false,
            Font = new Font("Segoe UI", 8, FontStyle.Bold),
            Height = 16,
            TextAlign = HorizontalAlignment.Left
        };

        /// <summary>
        /// Applies style colours and double buffering and wires the two edit boxes; both become
        /// hidden children of this control so they can be shown over a row.
        /// </summary>
        private void Initialize()
        {
            BackColor = StyleManager.CurrentStyle.EffectBackColor;
            DoubleBuffered = true;

            // Registers the control with the tooltip; UpdateToolTip later changes the text for the
            // ID zones.
            toolTip.SetToolTip(this, string.Empty);

            // Add handlers for text box edition functionality
            trackElementNameTextBox.Hide();
            trackElementNameTextBox.Parent = this;
            trackElementNameTextBox.KeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return)
                {
                    FinishNameChanging();
                    args.SuppressKeyPress = true;
                }
                // Escape puts back the current model name, then moves focus to the control; the
                // resulting LostFocus commits, but the text now equals the name, so no rename
                // command is issued.
                if (args.KeyCode == Keys.Escape)
                {
                    trackElementNameTextBox.Text = EditableTrackElement.IsTrackGroup ? EditableTrackElement.SourceTrackGroup.Name : EditableTrackElement.SourceTrack.Name;
                    args.SuppressKeyPress = true;
                    Focus();
                }
            };
            // Clicking elsewhere commits the edit too, just like Return.
            trackElementNameTextBox.LostFocus += (sender, args) =>
            {
                FinishNameChanging();
            };

            trackGroupIdsTextBox.Hide();
            trackGroupIdsTextBox.Parent = this;
            trackGroupIdsTextBox.KeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return)
                {
                    FinishIdEditing();
                    args.SuppressKeyPress = true;
                }
                if (args.KeyCode == Keys.Escape)
                {
                    // Escape restores the current IDs joined with "/", so committing through focus
                    // loss issues no ID command.
                    trackGroupIdsTextBox.Text = EditableTrackElement.SourceTrackGroup.Ids.Any() ? EditableTrackElement.SourceTrackGroup.Ids.Aggregate((first, second) => first + "/" + second) : string.Empty;
                    args.SuppressKeyPress = true;
                    Focus();
                }
            };
            trackGroupIdsTextBox.LostFocus += (sender, args) =>
            {
                FinishIdEditing();
            };
            // Typed characters other than letters, digits and "/" are dropped; control characters
            // pass so that Backspace and the like still work.
            trackGroupIdsTextBox.KeyPress += (sender, args) =>
            {
                if (!char.IsControl(args.KeyChar) && !char.IsLetterOrDigit(args.KeyChar) && args.KeyChar != '/')
                {
                    args.Handled = true;
                }
            };
            // Catches text that got in without KeyPress, such as pasted text, by undoing the last
            // change; ClearUndo in InitIdEditing keeps this from reverting past the start of the
            // session.
            trackGroupIdsTextBox.TextChanged += (sender, args) =>
            {
                if (trackGroupIdsTextBox.Text.Any(c => !char.IsLetterOrDigit(c) && c != '/'))
                {
                    trackGroupIdsTextBox.Undo();
                }
            };
        }

        /// <summary>
        /// Opens the name editor over the row's name area with the current name selected, so typing
        /// replaces it.
        /// </summary>
        private void InitNameChanging(TrackElement trackElement)
        {
            EditableTrackElement = trackElement;
            trackElementNameTextBox.Text = EditableTrackElement.IsTrackGroup ? EditableTrackElement.SourceTrackGroup.Name : EditableTrackElement.SourceTrack.Name;
            trackElementNameTextBox.Bounds = EditableTrackElement.FrameNameRectangle;
            trackElementNameTextBox.ClearUndo();
            trackElementNameTextBox.Show();
            trackElementNameTextBox.Focus();
            trackElementNameTextBox.SelectAll();
            Invalidate();
        }

        /// <summary>
        /// Commits the name editor. The Visible check lets only one of the Return and LostFocus
        /// paths act on the text.
        /// </summary>
        private void FinishNameChanging()
        {
            if (EditableTrackElement != null && trackElementNameTextBox.Visible)
            {
                // Hiding first means a re-entrant call, such as one from LostFocus, sees the box
                // as not visible and returns.
                trackElementNameTextBox.Hide();

                if (EditableTrackElement.IsTrackGroup)
                {
                    // An empty or unchanged name is discarded; only a real change becomes an
                    // undoable rename command.
                    if (EditableTrackElement.SourceTrackGroup.Name != trackElementNameTextBox.Text && !string.IsNullOrEmpty(trackElementNameTextBox.Text))
                    {

                        View.EffectDoc.Commands.Do(new RenameTrackGroupCommand(EditableTrackElement.SourceTrackGroup, trackElementNameTextBox.Text));

                    }
                }
                else if (EditableTrackElement.SourceTrack.Name != trackElementNameTextBox.Text && !string.IsNullOrEmpty(trackElementNameTextBox.Text))
                {

                    View.EffectDoc.Commands.Do(new RenameTrackCommand(EditableTrackElement.SourceTrack, trackElementNameTextBox.Text));
                }

                // Takes focus back so keys such as Delete reach this control again.
                Focus();
            }
        }

        /// <summary>
        /// Opens the ID editor over the ID image, filled with the group's IDs joined by "/", such
        /// as "a/b".
        /// </summary>
        private void InitIdEditing(TrackElement trackElement)
        {
            EditableTrackElement = trackElement;
            trackGroupIdsTextBox.Text = EditableTrackElement.SourceTrackGroup.Ids.Any() ? EditableTrackElement.SourceTrackGroup.Ids.Aggregate((first, second) => first + "/" + second) : string.Empty;
            trackGroupIdsTextBox.Bounds = EditableTrackElement.TrackGroupIdFrameRectangle;
            trackGroupIdsTextBox.ClearUndo();
            trackGroupIdsTextBox.Show();
            trackGroupIdsTextBox.Focus();
            trackGroupIdsTextBox.SelectAll();
            Invalidate();
        }

        /// <summary>
        /// Commits the ID editor: the text is split on "/", empty parts are dropped and duplicates
        /// removed, so "a//b/a" becomes [a, b].
        /// </summary>
        private void FinishIdEditing()
        {
            if (EditableTrackElement != null && trackGroupIdsTextBox.Visible)
            {
                trackGroupIdsTextBox.Hide();
                try
                {
                    List<string> ids = trackGroupIdsTextBox.Text.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
                    // An empty result keeps the old IDs. The comparison is order-sensitive, so
                    // "b/a" against [a, b] still issues a command.
                    if (ids.Any() && !EditableTrackElement.SourceTrackGroup.Ids.SequenceEqual(ids))
                    {

                        View.EffectDoc.Commands.Do(new SetTrackGroupIdsCommand(EditableTrackElement.SourceTrackGroup, ids));

                    }
                }
                catch (Exception)
                {
                }
                Focus();
            }
        }

        /// <summary>
        /// Start and end points of the reordering line, set by UpdatePreviewOfDraggingElement and
        /// read by PaintDraggingPreviewLine.
        /// </summary>
        private readonly Point[] draggingPreviewLine = new Point[2];

        /// <summary>
        /// 4 pixels when a group is being dragged, 2 when a track is.
        /// </summary>
        private int previewLineThickness;

        private bool drawPreviewLine;

        private bool IsDragging { get { return draggableElement != null; } }

        /// <summary>
        /// The row pressed on a Name, IdLabel or Other zone; non-null means a drag is in progress.
        /// </summary>
        private TrackElement draggableElement;

        private ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Returns true only when a move command was issued, meaning the target differs from the
        /// current index and lies within 0..LastTrackGroupIndex.
        /// </summary>
        private bool HandleMovedTrackGroup(TrackGroup trackGroup, Point localPoint)
        {
            int newTrackGroupIndex = CalculateNewTrackGroupIndex(trackGroup, localPoint);
            if (newTrackGroupIndex != trackGroup.Index && newTrackGroupIndex >= 0 && newTrackGroupIndex <= trackGroup.Effect.LastTrackGroupIndex)
            {
                View.EffectDoc.Commands.Do(new MoveTrackGroupCommand(trackGroup, newTrackGroupIndex));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves a track when its group or index would change; returns false when the drop lands on
        /// its own slot, so the caller must erase the preview.
        /// </summary>
        private bool HandleMovedTrack(Track track, Point localPoint)
        {
            int newTrackGroupIndex;
            int newTrackIndex;
            CalculateNewTrackIndex(track, localPoint, out newTrackIndex, out newTrackGroupIndex);

            if (newTrackGroupIndex != track.Parent.Index || newTrackIndex != track.Index)
            {
                // Group rows are listed even when collapsed, so this lookup finds the target group
                // for any index the calculation returns.
                TrackElement parentTrackGroupElement = tracks.First(t => t.IsTrackGroup && t.SourceTrackGroup.Index == newTrackGroupIndex);
                View.EffectDoc.Commands.Do(new MoveTrackCommand(track, parentTrackGroupElement.SourceTrackGroup, newTrackIndex));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any zone of a row maps to the group that row belongs to, whether it is a header or a
        /// track. A point that hits no row maps to the last group.
        /// </summary>
        private int CalculateNewTrackGroupIndex(TrackGroup trackGroup, Point localPoint)
        {
            HitTestTrackElement hitInfo = HitTest(localPoint) as HitTestTrackElement;
            int newTrackGroupIndex = trackGroup.Index; // Default value
            if (hitInfo != null)
            {
                switch (hitInfo.HitArea)
                {
                    case TrackHitArea.Arrow:
                    case TrackHitArea.Name:
                    case TrackHitArea.IdLabel:
                    case TrackHitArea.IdValue:
                    case TrackHitArea.Mute:
                    case TrackHitArea.MuteForPreview:
                    case TrackHitArea.Lock:
                    case TrackHitArea.TrackGroupBorder:
                    case TrackHitArea.TrackBorder:
                    case TrackHitArea.Other:
                        newTrackGroupIndex = hitInfo.HitElement.IsTrackGroup ? hitInfo.HitElement.SourceTrackGroup.Index : hitInfo.HitElement.SourceTrack.Parent.Index;
                        break;
                }
            }
            else
            {
                newTrackGroupIndex = trackGroup.Effect.LastTrackGroupIndex;
            }
            return newTrackGroupIndex;
        }

        /// <summary>
        /// Works out where a dropped track goes as a (track index, group index) pair, starting from
        /// the track's current place.
        /// </summary>
        private void CalculateNewTrackIndex(Track track, Point localPoint, out int newTrackIndex, out int newTrackGroupIndex)
        {
            HitTestTrackElement hitInfo = HitTest(localPoint) as HitTestTrackElement;
            newTrackIndex = track.Index;       // Default values
            newTrackGroupIndex = track.Parent.Index;
            if (hitInfo != null)
            {
                switch (hitInfo.HitArea)
                {
                    case TrackHitArea.Arrow:
                    case TrackHitArea.Name:
                    case TrackHitArea.IdLabel:
                    case TrackHitArea.IdValue:
                    case TrackHitArea.Mute:
                    case TrackHitArea.MuteForPreview:
                    case TrackHitArea.Lock:
                    case TrackHitArea.TrackBorder:
                    case TrackHitArea.Other:
                        // Dropping on a group header inserts at the top of that group; dropping on
                        // a track takes that track's place within its group.
                        if (hitInfo.HitElement.IsTrackGroup)
                        {
                            newTrackIndex = 0;
                            newTrackGroupIndex = hitInfo.HitElement.SourceTrackGroup.Index;
                        }
                        else
                        {
                            newTrackIndex = hitInfo.HitElement.SourceTrack.Index;
                            newTrackGroupIndex = hitInfo.HitElement.SourceTrack.Parent.Index;
                        }
                        break;

                    // The band above a group header means the end of the previous group; above
                    // group 0 it means the top of group 0.
                    case TrackHitArea.TrackGroupBorder:
                        if (hitInfo.HitElement.SourceTrackGroup.Index == 0)
                        {
                            newTrackIndex = 0;
                            newTrackGroupIndex = 0;
                        }
                        else
                        {
                            newTrackGroupIndex = hitInfo.HitElement.SourceTrackGroup.Index - 1;
                            int tempTrackGroupIndex = newTrackGroupIndex;
                            TrackElement trackGroupElement = tracks.First(t => t.IsTrackGroup && t.SourceTrackGroup.Index == tempTrackGroupIndex);
                            // Within the same group the last slot is LastTrackIndex, because the
                            // track leaves its old place; in another group it is LastTrackIndex +
                            // 1. Example: a target with 3 tracks gives 2 from inside, 3 from
                            // elsewhere.
                            newTrackIndex = newTrackGroupIndex == track.Parent.Index ? track.Parent.LastTrackIndex : trackGroupElement.SourceTrackGroup.LastTrackIndex + 1;
                        }
                        break;
                }
            }
            else
            {
                // A point below all rows appends to the last group by the same rule.
                newTrackGroupIndex = track.Parent.Effect.LastTrackGroupIndex;
                int tempTrackGroupIndex = newTrackGroupIndex;
                TrackElement trackGroupElement = tracks.First(t => t.IsTrackGroup && t.SourceTrackGroup.Index == tempTrackGroupIndex);
                newTrackIndex = newTrackGroupIndex == track.Parent.Index ? track.Parent.LastTrackIndex : trackGroupElement.SourceTrackGroup.LastTrackIndex + 1;
            }
        }

        /// <summary>
        /// Rows draw themselves with their current rectangles, so UpdateLayout must have run first.
        /// </summary>
        private void Draw(Graphics graphics)
        {
            if (!ClientRectangle.IsEmpty)
            {
                tracks.ForEach(t => t.Draw(graphics));
            }
        }

        private void PaintDraggingPreviewLine(Graphics g)
        {
            using (Pen p = new Pen(StyleManager.CurrentStyle.ReorderingLineColor, previewLineThickness))
            {
                g.DrawLine(p, draggingPreviewLine[0], draggingPreviewLine[1]);
            }
        }

        /// <summary>
        /// Zones a point can fall in within one row. NoWhere is used only by TrackElement.HitTest
        /// to reject rows, so it never reaches a HitTestTrackElement.
        /// </summary>
        private enum TrackHitArea
        {
            Arrow, Name, IdLabel, IdValue, Mute, MuteForPreview, Lock, TrackGroupBorder, TrackBorder, Other, NoWhere
        }

        /// <summary>
        /// Returns the first row, in display order, that claims the point. A miss yields
        /// HitTestNoWhere, which callers see as null after casting with "as".
        /// </summary>
        private HitTestInfo HitTest(Point p)
        {
            TrackElement trackElement = tracks.FirstOrDefault(t => t.HitTest(p) != TrackHitArea.NoWhere);
            if (trackElement != null)
            {
                return new HitTestTrackElement(trackElement, trackElement.HitTest(p));
            }

            return new HitTestNoWhere();
        }

        /// <summary>
        /// Base of the hit result types; the concrete type tells a row hit from a miss.
        /// </summary>
        private abstract class HitTestInfo
        {
            protected HitTestInfo() { }
        }

        private class HitTestTrackElement : HitTestInfo
        {
            public readonly TrackHitArea HitArea;
            public readonly TrackElement HitElement;

            public HitTestTrackElement(TrackElement hitElement, TrackHitArea hitArea)
            {
                if (hitElement == null)
                {
                    throw new ArgumentNullException("hitElement");
                }
                HitElement = hitElement;
                HitArea = hitArea;
            }
        }

        private class HitTestNoWhere : HitTestInfo
        {
            public HitTestNoWhere() { }
        }

        /// <summary>
        /// Selects a row only when it is not already the selected one, comparing both source fields
        /// since exactly one is set on each row.
        /// </summary>
        private void SelectTrack(TrackElement trackElement)
        {
            TrackElement selectedTrackElement = tracks.FirstOrDefault(item => item.Selected);
            if (selectedTrackElement == null || selectedTrackElement.SourceTrack != trackElement.SourceTrack || selectedTrackElement.SourceTrackGroup != trackElement.SourceTrackGroup)
            {
                // Other selections are cleared directly on the document; only the new selection
                // itself goes through an undoable command.
                View.EffectDoc.DeselectTracks();
                View.EffectDoc.DeselectPhases();
                View.EffectDoc.DeselectComponents();
                View.EffectDoc.Commands.Do(!trackElement.IsTrackGroup ? (Command)new SelectTrackCommand(trackElement.SourceTrack) : new SelectTrackGroupCommand(trackElement.SourceTrackGroup));
            }
        }

        /// <summary>
        /// Shows a group's IDs as a tooltip while over the ID label or value, and hides it
        /// everywhere else or when the group has no IDs.
        /// </summary>
        private void UpdateToolTip(Point p)
        {
            HitTestTrackElement hitInfo = HitTest(p) as HitTestTrackElement;
            if (hitInfo == null || (hitInfo.HitArea != TrackHitArea.IdLabel && hitInfo.HitArea != TrackHitArea.IdValue) || hitInfo.HitElement.SourceTrackGroup.Ids.Count == 0)
            {
                toolTip.Hide(this);
                return;
            }

            string ids = hitInfo.HitElement.SourceTrackGroup.Ids.Aggregate((first, second) => first + "/" + second);
            // The text is reset only when it changes, so moving within the zone does not restart
            // the tooltip.
            if (toolTip.GetToolTip(this) != ids)
            {
                toolTip.SetToolTip(this, ids);
            }
        }

        /// <summary>
        /// A hand cursor marks zones that act on a single click; Name and Other show the arrow even
        /// though they select or start a drag.
        /// </summary>
        private void UpdateCursor(Point location)
        {
            HitTestTrackElement hitInfo = HitTest(location) as HitTestTrackElement;
            if (hitInfo != null)
            {
                switch (hitInfo.HitArea)
                {
                    case TrackHitArea.Arrow:
                    case TrackHitArea.IdValue:
                    case TrackHitArea.Mute:
                    case TrackHitArea.MuteForPreview:
                    case TrackHitArea.Lock:
                        Cursor = Cursors.Hand;
                        break;

                    default:
                        Cursor = Cursors.Arrow;
                        break;
                }
            }
            else
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Repositions the reordering line for the current pointer; outside the control the flag
        /// stays false and Refresh erases the line.
        /// </summary>
        private void UpdatePreviewOfDraggingElement(Point location)
        {
            if (draggableElement != null)
            {
                drawPreviewLine = false;
                if (ClientRectangle.Contains(location))
                {
                    drawPreviewLine = true;
                    if (draggableElement.IsTrackGroup)
                    {
                        previewLineThickness = 4;

                        int newIndex = CalculateNewTrackGroupIndex(draggableElement.SourceTrackGroup, location);
                        // When moving down, the line goes above the group after the target, since
                        // the dragged group will sit below it. Example: dragging group 0 onto
                        // group 1 gives index 2 and a line above group 2.
                        if (newIndex > draggableElement.SourceTrackGroup.Index)
                        {
                            ++newIndex;
                        }

                        TrackElement targetItem = tracks.FirstOrDefault(t => t.IsTrackGroup && t.SourceTrackGroup.Index == newIndex);
                        if (targetItem != null)
                        {
                            // Top - 3 is the middle of the 6 pixel band above a header, so the
                            // line covers that separator.
                            draggingPreviewLine[0] = new Point(targetItem.FrameRectangle.Left, targetItem.FrameRectangle.Top - previewLineThickness / 2 - 1);
                            draggingPreviewLine[1] = new Point(targetItem.FrameRectangle.Right, targetItem.FrameRectangle.Top - previewLineThickness / 2 - 1);
                        }
                        else
                        {
                            // No group has that index when dropping on or past the last group, so
                            // the line goes below the last row instead.
                            TrackElement lastTrack = tracks.LastOrDefault();
                            if (lastTrack != null)
                            {
                                draggingPreviewLine[0] = new Point(lastTrack.FrameRectangle.Left, lastTrack.FrameRectangle.Bottom + previewLineThickness / 2 + 1);
                                draggingPreviewLine[1] = new Point(lastTrack.FrameRectangle.Right, lastTrack.FrameRectangle.Bottom + previewLineThickness / 2 + 1);
                            }
                        }
                    }
                    else
                    {
                        previewLineThickness = 2;
                        int newTrackIndex;
                        int newTrackGroupIndex;
                        CalculateNewTrackIndex(draggableElement.SourceTrack, location, out newTrackIndex, out newTrackGroupIndex);
                        // The same downward shift applies to tracks, but only within the track's
                        // own group, matching the LastTrackIndex rule in CalculateNewTrackIndex.
                        if (newTrackIndex > draggableElement.SourceTrack.Index && newTrackGroupIndex == draggableElement.SourceTrack.Parent.Index)
                        {
                            ++newTrackIndex;
                        }

                        TrackElement target = tracks.FirstOrDefault(t => !t.IsTrackGroup && t.SourceTrack.Index == newTrackIndex && t.SourceTrack.Parent.Index == newTrackGroupIndex);
                        if (target != null)
                        {
                            draggingPreviewLine[0] = new Point(target.FrameRectangle.Left, target.FrameRectangle.Top - previewLineThickness / 2);
                            draggingPreviewLine[1] = new Point(target.FrameRectangle.Right, target.FrameRectangle.Top - previewLineThickness / 2);
                        }
                        else
                        {
                            // With no target track row, the line goes under the group's last
                            // visible track, or under the header itself when the group is
                            // collapsed or empty.
                            TrackElement t = tracks.LastOrDefault(t2 => !t2.IsTrackGroup && t2.SourceTrack.Parent.Index == newTrackGroupIndex) ?? tracks.Last(t2 => t2.IsTrackGroup && t2.SourceTrackGroup.Index == newTrackGroupIndex);
                            draggingPreviewLine[0] = new Point(t.FrameRectangle.Left, t.FrameRectangle.Bottom + previewLineThickness / 2);
                            draggingPreviewLine[1] = new Point(t.FrameRectangle.Right, t.FrameRectangle.Bottom + previewLineThickness / 2);
                        }
                    }
                }
                // Refresh instead of Invalidate makes the line follow the pointer without waiting
                // for the message queue.
                Refresh();
            }
        }

        /// <summary>
        /// One displayed row: exactly one of SourceTrack or SourceTrackGroup is set, and
        /// IsTrackGroup tells which. It computes its zones, icons and drawing from FrameRectangle.
        /// </summary>
        private class TrackElement
        {
            public Track SourceTrack;
            public TrackGroup SourceTrackGroup;

            public Rectangle FrameRectangle { get; set; }

            /// <summary>
            /// The row frame grown upward over the gap above it: 6 pixels for groups (offset plus
            /// margin) and 1 for tracks (margin). HitTest reports points in that gap as border
            /// hits.
            /// </summary>
            private Rectangle FrameRectangleWithBorders
            {
                get
                {
                    return new Rectangle(new Point(FrameRectangle.Left, FrameRectangle.Top - (IsTrackGroup ? 6 : 1)), new Size(FrameRectangle.Width, FrameRectangle.Height + (IsTrackGroup ? 6 : 1)));
                }
            }

            public Rectangle FrameNameRectangle
            {
                get
                {
                    // Name area, skipping the arrow for groups and leaving room on the right for
                    // the icons, plus the ID area for groups. Example, width 200 at left 0: a
                    // group name spans 20..102 and a track name spans 5..147.
                    return new Rectangle(FrameRectangle.Left + (IsTrackGroup ? 20 : 5), FrameRectangle.Top + 1, FrameRectangle.Width - 5 - (IsTrackGroup ? 113 : 53), FrameRectangle.Height - 2);
                }
            }

            public Rectangle TrackGroupIdFrameRectangle
            {
                get
                {
                    if (!IsTrackGroup)
                    {
                        throw new InvalidOperationException("Only track groups contains ids");
                    }

                    // Sized to the ID background image and placed 80 pixels left of the right
                    // edge, matching the IdValue hit zone that starts there.
                    return new Rectangle(new Point(FrameRectangle.Right - 80, FrameRectangle.Top + 2), new Size(Properties.Resources.BaseTrackGroupId.Width, Properties.Resources.BaseTrackGroupId.Height));
                }
            }

            public bool IsTrackGroup
            {
                get
                {
                    return SourceTrackGroup != null;
                }
            }

            public bool Selected
            {
                get
                {
                    return IsTrackGroup ? SourceTrackGroup.Selected : SourceTrack.Selected;
                }
            }

            private Image LockImage
            {
                get
                {
                    if (!IsTrackGroup)
                    {
                        return SourceTrack.Locked ? UiLibrary.Properties.Resources.Locked : UiLibrary.Properties.Resources.Unlocked;
                    }
                    // Uses All, so an empty group shows as locked.
                    return SourceTrackGroup.Tracks.All(t => t.Locked) ? UiLibrary.Properties.Resources.Locked : UiLibrary.Properties.Resources.Unlocked;
                }
            }

            private Image MuteImage
            {
                get
                {
                    if (!IsTrackGroup)
                    {
                        return SourceTrack.Muted ? UiLibrary.Properties.Resources.Muted : UiLibrary.Properties.Resources.Unmuted;
                    }
                    // Uses All, so an empty group shows as muted, while the click handler in
                    // OnMouseDown reads the group's own Muted flag.
                    return SourceTrackGroup.Tracks.All(t => t.Muted) ? UiLibrary.Properties.Resources.Muted : UiLibrary.Properties.Resources.Unmuted;
                }
            }

            /// <summary>
            /// Three states: an explicit Muted or Unmuted override on a track picks its image, and
            /// anything else shows the normal preview image; groups use their aggregate flags in
            /// the same order.
            /// </summary>
            private Image MuteForPreviewImage
            {
                get
                {
                    if (!IsTrackGroup)
                    {
                        if (SourceTrack.MuteStateOverride == MuteStateOverride.Muted)
                        {
                            return Properties.Resources.MutedForPreview;
                        }
                        else if (SourceTrack.MuteStateOverride == MuteStateOverride.Unmuted)
                        {
                            return Properties.Resources.ForceNonMutedForPreview;
                        }
                        return Properties.Resources.UnmutedForPreview;
                    }
                    if (SourceTrackGroup.MutedForPreview)
                    {
                        return Properties.Resources.MutedForPreview;
                    }
                    if (SourceTrackGroup.ForceNonMutedForPreview)
                    {
                        return Properties.Resources.ForceNonMutedForPreview;
                    }
                    return Properties.Resources.UnmutedForPreview;
                }
            }

            private Image TrackGroupArrow
            {
                get
                {
                    if (!IsTrackGroup)
                    {
                        throw new InvalidOperationException("TrackGroupArrow is specified only for categories.");
                    }
                    // The down-pointing image is rotated a quarter turn when the group is
                    // collapsed.
                    Image arrow = Selected ? UiLibrary.Properties.Resources.DownArrowVeryLightGrayMostlyWhite : UiLibrary.Properties.Resources.DownArrow;
                    if (SourceTrackGroup.IsCollapsed)
                    {
                        arrow.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                    return arrow;
                }
            }

            /// <summary>
            /// Each row paints its body and then the separator in the gap above it.
            /// </summary>
            public void Draw(Graphics graphics)
            {
                if (IsTrackGroup)
                {
                    DrawTrackGroup(graphics);
                    DrawTrackGroupSeparator(graphics);
                }
                else
                {
                    DrawTrack(graphics);
                    DrawTrackSeparator(graphics);
                }
            }

            /// <summary>
            /// Zones are tested left to right with group-only zones first, because the Name range
            /// also covers the ID zones. For a track those zones fall into Name. Gaps such as Right
            /// - 37 or Right - 1 yield Other. Example, width 200 at left 0: mute covers x 145..162
            /// and lock 182..198.
            /// </summary>
            public TrackHitArea HitTest(Point p)
            {
                if (FrameRectangle.Contains(p))
                {
                    // Hit test for arrow
                    if (IsTrackGroup && FrameRectangle.Left + 5 <= p.X && p.X <= FrameRectangle.Left + 5 + TrackGroupArrow.Width)
                    {
                        return TrackHitArea.Arrow;
                    }
                    // Hit test for TrackGroup id label
                    if (IsTrackGroup && FrameRectangle.Right - 99 <= p.X && p.X <= FrameRectangle.Right - 80)
                    {
                        return TrackHitArea.IdLabel;
                    }
                    // Hit test for TrackGroup id
                    if (IsTrackGroup && FrameRectangle.Right - 80 <= p.X && p.X <= FrameRectangle.Right - 57)
                    {
                        return TrackHitArea.IdValue;
                    }
                    // Hit test for name
                    if (FrameRectangle.Left + 5 <= p.X && p.X < FrameRectangle.Right - 55)
                    {
                        return TrackHitArea.Name;
                    }
                    // Hit test for mute
                    if (FrameRectangle.Right - 55 <= p.X && p.X <= FrameRectangle.Right - 38)
                    {
                        return TrackHitArea.Mute;
                    }
                    // Hit test for mute for preview
                    if (FrameRectangle.Right - 36 <= p.X && p.X <= FrameRectangle.Right - 20)
                    {
                        return TrackHitArea.MuteForPreview;
                    }
                    // Hit test for lock    
                    if (FrameRectangle.Right - TrackHeight <= p.X && p.X <= FrameRectangle.Right - 2)
                    {
                        return TrackHitArea.Lock;
                    }

                    return TrackHitArea.Other;
                }
                // Outside the frame, the gap above the row still counts as its border.
                if (FrameRectangleWithBorders.Contains(p))
                {
                    return IsTrackGroup ? TrackHitArea.TrackGroupBorder : TrackHitArea.TrackBorder;
                }
                return TrackHitArea.NoWhere;
            }

            private void DrawTrack(Graphics graphics)
            {
                using (SolidBrush brush = new SolidBrush(Selected ? StyleManager.CurrentStyle.SelectedTrackHeaderBackColor : StyleManager.CurrentStyle.EffectBackColor))
                {
                    graphics.FillRectangle(brush, FrameRectangle);
                }

                //Draw tracks name
                if (FrameRectangle.Width > 60)
                {
                    using (StringFormat formatNear = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap,
                        Trimming = StringTrimming.EllipsisWord
                    })
                    {
                        using (Font font = new Font("Segoe UI", 8, Selected ? FontStyle.Bold : FontStyle.Regular))
                        {
                            using (SolidBrush brush = new SolidBrush(Selected ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor))
                            {
                                string name = SourceTrack.Name;
                                graphics.DrawString(name, font, brush, FrameNameRectangle, formatNear);
                            }
                        }
                    }
                    graphics.DrawImage(MuteImage, new Point(FrameRectangle.Right - 54, FrameRectangle.Top + 1));
                    graphics.DrawImage(MuteForPreviewImage, new Point(FrameRectangle.Right - 36, FrameRectangle.Top + 1));
                    graphics.DrawImage(LockImage, new Point(FrameRectangle.Right - TrackHeight, FrameRectangle.Top + 1));
                }
            }

            /// <summary>
            /// A 1 pixel line in the margin just above the track row.
            /// </summary>
            private void DrawTrackSeparator(Graphics graphics)
            {
                using (Pen pen = new Pen(StyleManager.CurrentStyle.TrackHeaderSeparatorColor))
                {
                    graphics.DrawLine(pen, FrameRectangle.Left, FrameRectangle.Top - 1, FrameRectangle.Right, FrameRectangle.Top - 1);
                }
            }

            private void DrawTrackGroup(Graphics graphics)
            {
                using (SolidBrush brush = new SolidBrush(Selected ? StyleManager.CurrentStyle.SelectedTrackHeaderBackColor : StyleManager.CurrentStyle.EffectBackColor))
                {
                    graphics.FillRectangle(brush, FrameRectangle);
                }

                // The arrow is always drawn, even on narrow rows where the rest is skipped.
                graphics.DrawImage(TrackGroupArrow, new Point(FrameRectangle.Left + 5, FrameRectangle.Top + 3));

                //Draw track groups name
                if (FrameRectangle.Width > 60)
                {
                    graphics.DrawImage(Properties.Resources.BaseTrackGroupId, TrackGroupIdFrameRectangle);

                    using (StringFormat formatNear = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap,
                        Trimming = StringTrimming.EllipsisWord
                    })
                    using (StringFormat formatNearWT = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap,
                    })
                    {
                        using (Font font = new Font("Segoe UI", 8, Selected ? FontStyle.Bold : FontStyle.Regular))
                        {
                            using (SolidBrush brush = new SolidBrush(Selected ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor))
                            {
                                string name = SourceTrackGroup.Name;

                                graphics.DrawString(name, font, brush, FrameNameRectangle, formatNear);

                                // The "ID:" text occupies Right - 99 to Right - 80, the same span
                                // as the IdLabel hit zone.
                                graphics.DrawString("ID:", font, brush, new Rectangle(FrameRectangle.Right - 99, FrameRectangle.Top + 1, 19, FrameRectangle.Height - 1));

                                if (SourceTrackGroup.Ids.Any())
                                {
                                    using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                                    {
                                        // IDs are drawn joined with "/", without ellipsis trimming
                                        // and in the normal text colour even when selected.
                                        graphics.DrawString(SourceTrackGroup.Ids.Aggregate((first, second) => first + "/" + second), font, textBrush, TrackGroupIdFrameRectangle, formatNearWT);
                                    }
                                }
                            }
                        }
                    }

                    graphics.DrawImage(MuteImage, new Point(FrameRectangle.Right - 54, FrameRectangle.Top + 1));
                    graphics.DrawImage(MuteForPreviewImage, new Point(FrameRectangle.Right - 36, FrameRectangle.Top + 1));
                    graphics.DrawImage(LockImage, new Point(FrameRectangle.Right - TrackHeight, FrameRectangle.Top + 1));
                }
            }

            /// <summary>
            /// Three stacked lines of 6, 4 and 2 pixels centred on Top - 3 fill the band from Top -
            /// 6 to Top with a colour that shades from edge to centre.
            /// </summary>
            private void DrawTrackGroupSeparator(Graphics graphics)
            {
                using (Pen pen = new Pen(StyleManager.CurrentStyle.TrackGroupHeaderSeparatorFarColor, 6))
                {
                    graphics.DrawLine(pen, FrameRectangle.Left, FrameRectangle.Top - 3, FrameRectangle.Right, FrameRectangle.Top - 3);
                }
                using (Pen pen = new Pen(StyleManager.CurrentStyle.TrackGroupHeaderSeparatorMiddleColor, 4))
                {
                    graphics.DrawLine(pen, FrameRectangle.Left, FrameRectangle.Top - 3, FrameRectangle.Right, FrameRectangle.Top - 3);
                }
                using (Pen pen = new Pen(StyleManager.CurrentStyle.TrackGroupHeaderSeparatorNearColor, 2))
                {
                    graphics.DrawLine(pen, FrameRectangle.Left, FrameRectangle.Top - 3, FrameRectangle.Right, FrameRectangle.Top - 3);
                }
            }
        }
    }
}
