/*
 * Shows the effect's phases as a strip of boxes lined up with the owning view's timeline, and
 * turns clicks and menu picks into document commands. UpdateControl rebuilds the PhaseItem list
 * from the document's phases. UpdateLayout maps each phase's start and end to pixels, and painting
 * and hit tests then run over those cached bounds. Every entry point first finds the EffectView
 * among its ancestors and does nothing while the bar is not inside one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Views;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    /// <summary>
    /// Bar above the tracks with one PhaseItem per phase of the effect, placed on the view's
    /// timeline. A click selects a phase, the play count button cycles once/loop, the context menu
    /// adds and deletes phases.
    /// </summary>
    public sealed class PhasesBar : Control
    {
        public PhasesBar()
        {
            DoubleBuffered = true;
            BackColor = StyleManager.CurrentStyle.TracksBackColor;
            ContextMenuStrip = new ContextMenuStrip();
            // The menu is rebuilt each time it opens, so the delete entry always matches the phase
            // selected at that moment.
            ContextMenuStrip.Opening += (sender, args) => FillContextMenu();
        }

        public List<PhaseItem> Phases { get; } = new List<PhaseItem>();

        private EffectView View
        {
            get
            {
                // Walks up the whole parent chain, so the bar can sit at any depth inside the
                // view; the result stays null until the bar is parented.
                for (Control p = Parent; p != null; p = p.Parent)
                {
                    if (p is EffectView view)
                        return view;
                }
                return null;
            }
        }

        public void UpdateControl()
        {
            var view = View;
            if (view == null)
                return;

            // Old items are dropped and new ones are made from the document, so a layout pass must
            // follow before the new items can be painted or hit.
            Phases.Clear();
            Phases.AddRange(view.EffectDoc.VisualEffect.Phases.Select(p => new PhaseItem(p, Font)));
            UpdateLayout();
            Invalidate();
        }

        public void UpdateLayout()
        {
            var view = View;
            if (view == null)
                return;

            var timeline = view.Timeline;
            Phases.ForEach(p =>
            {
                int left = timeline.TimeToPixels(p.PhaseData.Start);
                int right = timeline.TimeToPixels(p.PhaseData.End);
                // The box is at least one pixel wide, so a phase whose start and end both map to
                // pixel 40 still has a box to click.
                p.Bounds = new Rectangle(left, 0, Math.Max(1, right - left), Height - 1);
            });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Phases.ForEach(p => p.Paint(e.Graphics));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            UpdateLayout();
            Invalidate();
            base.OnSizeChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var view = View;
            if (view == null)
                return;

            var document = view.EffectDoc;
            // Only the first phase whose box contains the point is handled; the return below ends
            // the loop.
            foreach (var item in Phases)
            {
                var area = item.HitTest(e.Location);
                if (area == PhaseItem.PhaseArea.None)
                    continue;

                // Any play count other than -1, such as 3, also switches to -1.
                if (area == PhaseItem.PhaseArea.TypeButton || area == PhaseItem.PhaseArea.TypeIcon)
                {
                    // Once and endless loop are the two counts the button switches between.
                    document.Commands.Do(new SetPhasePlayCountCommand(item.PhaseData, item.PhaseData.PlayCount == -1 ? 1 : -1));
                }
                else if (!item.PhaseData.IsSelected)
                {
                    // The other selections are cleared by direct calls, and only the phase
                    // selection goes through the command stack; clicking a phase that is already
                    // selected changes nothing.
                    document.DeselectComponents();
                    document.DeselectTracks();
                    document.DeselectPhases();
                    document.Commands.Do(new SelectPhaseCommand(item.PhaseData));
                }
                return;
            }

            // A click on empty bar space clears the phase selection.
            document.DeselectPhases();
        }

        private void FillContextMenu()
        {
            // Items are cleared before the view check, so outside a view the menu opens empty.
            ContextMenuStrip.Items.Clear();
            var view = View;
            if (view == null)
                return;

            var document = view.EffectDoc;
            var effect = document.VisualEffect;
            foreach (Phase.PhaseType type in Enum.GetValues(typeof(Phase.PhaseType)))
            {
                var phaseType = type;
                // A new phase always goes to the end, at an index equal to the current phase
                // count.
                ContextMenuStrip.Items.Add("Add " + Phase.ConvertPhaseTypeToString(phaseType), null,
                    (s, a) => document.Commands.Do(new CreatePhaseCommand(phaseType, effect.Phases.Count, document)));
            }

            // Only the first selected phase is offered for deletion.
            var selected = effect.Phases.FirstOrDefault(p => p.IsSelected);
            if (selected != null)
            {
                ContextMenuStrip.Items.Add("Delete Phase", null, (s, a) => document.Commands.Do(new DeletePhaseCommand(selected, document)));
            }
        }
    }
}
