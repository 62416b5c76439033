/*
 * Lays out and drives the controls of one open effect document. The constructor builds nested
 * splitters and wires timeline events to relayout and repaint. It also subscribes to the document,
 * so any modified-status change reruns UpdateControls, which rebuilds every control from the
 * document. The child controls reach back into this view through its public properties for the
 * timeline, the document and the shared scroll offsets, and those setters push relayout and
 * repaint to both controls of a scrolled pair. Selection and module calls go to the document first
 * and then scroll the lists to keep the result in view.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.EngineLayer.EffectEditor.Controls;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Views
{
    /// <summary>
    /// Document view of one effect: the timeline with its phases, track groups and component
    /// tracks on top; the module bookmarks, module stack, attribute list and the component
    /// palette below. Every change of the document's command stack refreshes the controls.
    /// </summary>
    public class EffectView : ScrollableDocumentView
    {
        /// <summary>
        /// Together, the timeline and phases heights size the header above the track groups, so
        /// both columns start their rows at the same height.
        /// </summary>
        private const int TimelineHeight = 24;
        private const int PhasesHeight = 28;
        private const int DefaultTrackGroupsWidth = 180;
        private const int PaletteHeight = 60;
        /// <summary>
        /// Smallest time limit the timeline gets, even for a shorter effect.
        /// </summary>
        private const float DefaultTimeLimit = 5.0f;

        private readonly Timeline timeline = new Timeline();
        private readonly PhasesBar phases = new PhasesBar();
        private readonly TrackGroups trackGroups = new TrackGroups();
        private readonly ComponentTracks componentTracks = new ComponentTracks();
        private readonly ModuleBookmarksList moduleBookmarks = new ModuleBookmarksList();
        private readonly ModuleStack moduleStack = new ModuleStack();
        private readonly AttributeList attributeList = new AttributeList();
        private readonly FlowList componentPalette = new FlowList();
        private int tracksPanelScrollOffset;
        private int expandableListScrollOffset;

        public EffectView(Document document)
            : base(document)
        {
            BackColor = StyleManager.CurrentStyle.EffectBackColor;
            DoubleBuffered = true;
            Size = new Size(900, 600);

            // The controls find this view by walking up their parents as soon as they are
            // parented, so every container is placed in the view before the controls go in.
            var mainSplitter = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Controls.Add(mainSplitter);
            // Panel1 holds the track groups; fixing it keeps their width when the view resizes, so
            // only the tracks side grows.
            var tracksSplitter = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            mainSplitter.Panel1.Controls.Add(tracksSplitter);
            var modulesSplitter = new SplitContainer { Dock = DockStyle.Fill };
            mainSplitter.Panel2.Controls.Add(modulesSplitter);

            // An empty header of 24 + 28 = 52 pixels pushes the track groups down so they line up
            // with the first track beside the timeline and phases bar.
            var trackGroupsHeader = new Panel { Dock = DockStyle.Top, Height = TimelineHeight + PhasesHeight };
            tracksSplitter.Panel1.Controls.Add(trackGroupsHeader);
            trackGroups.Dock = DockStyle.Fill;
            tracksSplitter.Panel1.Controls.Add(trackGroups);
            // Moved to the front of the z-order so it docks after the header and fills only the
            // space below it.
            trackGroups.BringToFront();

            timeline.Dock = DockStyle.Top;
            timeline.Height = TimelineHeight;
            timeline.TimeLimit = DefaultTimeLimit;
            timeline.Duration = DefaultTimeLimit;
            phases.Dock = DockStyle.Top;
            phases.Height = PhasesHeight;
            componentTracks.Dock = DockStyle.Fill;
            // Docking runs from the last added control back to the first, so the timeline takes
            // the top edge, the phases bar sits under it and the tracks fill the rest.
            tracksSplitter.Panel2.Controls.Add(componentTracks);
            tracksSplitter.Panel2.Controls.Add(phases);
            tracksSplitter.Panel2.Controls.Add(timeline);
            // Set after the panels are filled; FixedPanel then keeps this width when the view
            // resizes.
            tracksSplitter.SplitterDistance = DefaultTrackGroupsWidth;

            moduleBookmarks.Dock = DockStyle.Left;
            moduleBookmarks.Width = 160;
            moduleStack.Dock = DockStyle.Fill;
            modulesSplitter.Panel1.Controls.Add(moduleStack);
            modulesSplitter.Panel1.Controls.Add(moduleBookmarks);
            attributeList.Dock = DockStyle.Fill;
            componentPalette.Dock = DockStyle.Bottom;
            componentPalette.Height = PaletteHeight;
            // Equal minimum and maximum pin the palette at 60 pixels.
            componentPalette.MinAvailableHeight = PaletteHeight;
            componentPalette.MaxAvailableHeight = PaletteHeight;
            modulesSplitter.Panel2.Controls.Add(attributeList);
            modulesSplitter.Panel2.Controls.Add(componentPalette);
            // The palette lists one entry per registered component factory, by name.
            componentPalette.PopulateItems(ComponentInstance.Definition.ComponentFactories.Values.Select(f => new FlowListItem(f.Name)));

            // A change of the visible start or duration moves both the phase boxes and the tracks,
            // while a change of the current time only repaints the tracks.
            timeline.StartTimeChanged += (sender, args) => UpdateTimelineControls();
            timeline.DurationChanged += (sender, args) => UpdateTimelineControls();
            timeline.CurrentTimeChanged += (sender, args) => componentTracks.Invalidate();

            // Each modified-status change of the document rebuilds the whole view; Dispose removes
            // this handler again.
            WorkingDocument.ModifiedStatusChanged += OnDocumentModifiedStatusChanged;
            // The first fill from the document runs only after all controls are placed.
            UpdateControls();
        }

        public EffectDocument EffectDoc
        {
            // The cast throws InvalidCastException if the working document is not an
            // EffectDocument.
            get { return (EffectDocument)WorkingDocument; }
        }

        public Timeline Timeline
        {
            get { return timeline; }
        }

        public PhasesBar Phases
        {
            get { return phases; }
        }

        public int TrackGroupsWidth
        {
            get { return trackGroups.Width; }
        }

        /// <summary>
        /// Vertical scroll of the track groups and component tracks, which scroll together.
        /// </summary>
        public int TracksPanelScrollOffset
        {
            get { return tracksPanelScrollOffset; }
            set
            {
                // Negative values clamp to 0; the upper bound is applied separately by
                // UpdateTracksPanelScrollBar.
                tracksPanelScrollOffset = Math.Max(0, value);
                // Both lists lay out from the one shared offset, which keeps their rows aligned.
                trackGroups.UpdateLayout();
                componentTracks.UpdateLayout();
                trackGroups.Invalidate();
                componentTracks.Invalidate();
            }
        }

        /// <summary>
        /// Shared scroll of the module stack and the attribute list beside it.
        /// </summary>
        public override int ExpandableListScrollOffset
        {
            get { return expandableListScrollOffset; }
            set
            {
                // An unchanged value skips the rebuild and both repaints.
                if (value == expandableListScrollOffset)
                    return;
                expandableListScrollOffset = value;
                moduleStack.UpdateControl();
                attributeList.UpdateLayout();
                moduleStack.Invalidate();
                attributeList.Invalidate();
            }
        }

        /// <summary>
        /// True when the module stack holds more than it can show.
        /// </summary>
        public bool CanScrollModulesPanel
        {
            // Equal content and client heights count as not scrollable.
            get { return moduleStack.ContentHeight > moduleStack.ClientSize.Height; }
        }

        /// <summary>
        /// Keeps the scroll offset inside the content after the tracks were rebuilt.
        /// </summary>
        public void UpdateTracksPanelScrollBar()
        {
            // For example, a content height of 500 and a client height of 300 give a limit of 202,
            // so an offset of 250 drops to 202; content shorter than the client gives 0.
            int maxOffset = Math.Max(0, trackGroups.ContentSize.Height - trackGroups.ClientSize.Height + 2);
            if (tracksPanelScrollOffset > maxOffset)
            {
                // Assigned through the property so that both lists lay out again with the new
                // offset.
                TracksPanelScrollOffset = maxOffset;
            }
        }

        public void SelectComponent(Component component, bool multipleSelection)
        {
            // The document returns the module to show for the component, or null, in which case
            // the module lists stay as they are.
            var module = EffectDoc.SelectComponent(component, multipleSelection);
            if (module != null)
            {
                // The module is selected on its own, whatever selection mode was used for the
                // component.
                SelectModule(module, false);
                moduleStack.ScrollToShowModule(module);
            }
        }

        public void SelectModule(Module module, bool multipleSelection)
        {
            EffectDoc.SelectModule(module, multipleSelection);
            moduleBookmarks.ScrollToShowModule(module);
        }

        public void AddModule(Component component, ModuleFactory moduleFactory)
        {
            EffectDoc.AddModule(component, moduleFactory);
            ScrollModulesToBottom();
        }

        public void ScrollModulesToBottom()
        {
            // Picks the module with the highest Index across all selected components; when there
            // is none, only the bookmarks scroll.
            var last = EffectDoc.VisualEffect.Components.Where(c => c.Selected)
                .SelectMany(c => c.Modules.Modules).OrderBy(m => m.Index).LastOrDefault();
            if (last != null)
            {
                moduleStack.ScrollToShowModule(last);
            }
            moduleBookmarks.ScrollToBottom();
        }

        public void ClearAttributeListSelection()
        {
            attributeList.ClearSelection();
        }

        /// <summary>
        /// Hands a wheel turn to the control under the pointer: the timeline zooms, the lists
        /// scroll.
        /// </summary>
        public void MouseWheelHandler(Point screenPoint, int delta)
        {
            // The timeline is tested first and takes the wheel to zoom at the pointer; otherwise
            // each of the four lists gets the point in its own client coordinates.
            Point timelinePoint = timeline.PointToClient(screenPoint);
            if (timeline.ClientRectangle.Contains(timelinePoint))
            {
                timeline.ScaleContent(timelinePoint, delta);
                return;
            }
            trackGroups.ScrollContent(trackGroups.PointToClient(screenPoint), delta);
            componentTracks.ScrollContent(componentTracks.PointToClient(screenPoint), delta);
            moduleBookmarks.ScrollContent(moduleBookmarks.PointToClient(screenPoint), delta);
            attributeList.ScrollContent(attributeList.PointToClient(screenPoint), delta);
        }

        /// <summary>
        /// Rebuilds every control from the document.
        /// </summary>
        public void UpdateControls()
        {
            float duration = EffectDoc.VisualEffect.Duration;
            // For example, an effect with a duration of 3.0 keeps the limit at 5, while one of 8.0
            // raises it to 8.
            timeline.TimeLimit = Math.Max(DefaultTimeLimit, duration);

            // Track groups are rebuilt and laid out before the scroll clamp below, which reads
            // their content size.
            trackGroups.UpdateElements();
            trackGroups.UpdateLayout();
            componentTracks.UpdateLayout();
            phases.UpdateControl();
            UpdateTracksPanelScrollBar();
            moduleStack.UpdateControl();
            moduleBookmarks.UpdateControl();
            attributeList.UpdateItems();
            // The palette stays enabled for a document without a valid file name, and otherwise
            // only when the document is writable.
            componentPalette.IsEnabled = !EffectDoc.HasValidFileName || !EffectDoc.IsReadOnly;

            trackGroups.Invalidate();
            componentTracks.Invalidate();
            moduleStack.Invalidate();
            moduleBookmarks.Invalidate();
            attributeList.Invalidate();
        }

        private void UpdateTimelineControls()
        {
            // Only the tracks and the phase boxes are laid out again here.
            componentTracks.UpdateLayout();
            phases.UpdateLayout();
            componentTracks.Invalidate();
            phases.Invalidate();
        }

        private void OnDocumentModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
        {
            UpdateControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without this, later status changes of the document would still call
                // UpdateControls on this disposed view.
                WorkingDocument.ModifiedStatusChanged -= OnDocumentModifiedStatusChanged;
                // The tracks unsubscribe from this view's timeline when disposed, so they go
                // while they are still inside the view.
                componentTracks.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
