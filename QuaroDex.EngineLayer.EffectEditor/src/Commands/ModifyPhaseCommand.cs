using System;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Modifies value of the phase.
    /// </summary>
    internal class ModifyPhaseCommand : Command
    {
        /// <summary>
        ///     Gets or sets phase within period value.
        /// </summary>
        private float phase;

        /// <summary>
        ///     Gets target FixedFunctionPropertyData.
        /// </summary>
        private readonly FixedFunctionPropertyData data;

        /// <summary>
        ///     Constructor of ModifyPhaseCommand.
        /// </summary>
        /// <param name="data">Target FixedFunctionPropertyData.</param>
        /// <param name="phase">Phase within period value.</param>
        public ModifyPhaseCommand(FixedFunctionPropertyData data, float phase) : base("Modify phase", true)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.data = data;
            // Holds the phase to apply next; each swap leaves the replaced phase here for the
            // opposite step.
            this.phase = phase;
        }

        /// <summary>
        ///     Perform command on.
        /// </summary>
        public override void Do()
        {
            // base.Do runs before the swap, and Undo swaps before base.Undo, so child commands run
            // on the far side of the swap.
            base.Do();
            this.SwapPhase();
        }

        /// <summary>
        ///     Revert command.
        /// </summary>
        public override void Undo()
        {
            this.SwapPhase();
            base.Undo();
        }

        /// <summary>
        ///     Perform command again.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            this.SwapPhase();
        }

        /// <summary>
        ///     Swaps phases.
        /// </summary>
        private void SwapPhase()
        {
            float oldPhase = this.data.Phase;
            this.data.Phase = this.phase;
            this.phase = oldPhase;
            // Changing Phase alone does not update the cached function values, so they are rebuilt
            // after every swap.
            data.RegenerateFunctionValues();
        }
    }
}
