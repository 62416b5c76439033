using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to deselect phase.
    /// </summary>
    internal class DeselectPhaseCommand : InsignificantCommand
    {
        /// <summary>
        ///     Phase to deselect.
        /// </summary>
        private readonly Phase phase;

        /// <summary>
        ///     Constructor of deselect phase command.
        /// </summary>
        /// <param name="phase">Phase to deselect.</param>
        private DeselectPhaseCommand(Phase phase)
            : base("Deselect phase")
        {
            // The constructor is private; callers go through CreateCommand, which never passes
            // null.
            if (phase == null)
            {
                throw new ArgumentNullException("phase", "Phase can't be equal to null");
            }

            this.phase = phase;
        }

        /// <summary>
        ///     Creates command.
        /// </summary>
        /// <param name="phase">Phase to deselect.</param>
        /// <returns>DeselectPhaseCommand.</returns>
        public static Command CreateCommand(Phase phase)
        {
            // Returns null when there is no phase, so callers must check for null before running
            // or queueing the result.
            Command deselectCommand = null;

            if (phase != null)
            {
                deselectCommand = new DeselectPhaseCommand(phase);
            }

            return deselectCommand;
        }

        /// <summary>
        ///     Performs deselect phase command.
        /// </summary>
        public override void Do()
        {
            this.phase.IsSelected = false;
            base.Do();
        }

        /// <summary>
        ///     Revert deselect phase command.
        /// </summary>
        public override void Undo()
        {
            // Undo always restores selected, whatever the earlier state was.
            this.phase.IsSelected = true;
            base.Undo();
        }

        /// <summary>
        ///     Perform deselect phase again.
        /// </summary>
        public override void Redo()
        {
            this.phase.IsSelected = false;
            base.Redo();
        }
    }
}
