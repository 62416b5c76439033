/*
 * Selects a phase in an undoable InsignificantCommand: Do and Redo set the phase's IsSelected to
 * true, and Undo sets it to false, each then calling the base method.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Select phase with undo/redo support
    /// </summary>
    internal class SelectPhaseCommand : InsignificantCommand
    {
        /// <summary>
        /// Phase to select
        /// </summary>
        private readonly Phase phase;
        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="phase">
        /// Phase to select
        /// </param>
        public SelectPhaseCommand(Phase phase)
            : base("Select phase")
        {
            if (phase == null)
            {
                // Rejecting null here lets the other methods use the phase without checks.
                throw new ArgumentNullException("phase", "Phase can't be equal to null");
            }

            this.phase = phase;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.phase.IsSelected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.phase.IsSelected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // The previous IsSelected value is not stored, so undo always leaves the phase
            // deselected, even if it was selected before the command ran.
            this.phase.IsSelected = false;
            base.Undo();
        }

        #endregion
    }
}
