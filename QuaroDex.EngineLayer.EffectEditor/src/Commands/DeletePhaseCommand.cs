using System;
using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using BelraLor;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to delete selected phase.
    /// </summary>
    internal class DeletePhaseCommand : Command
    {
        /// <summary>
        ///     Phase  to delete.
        /// </summary>
        private readonly Phase phase;

        /// <summary>
        ///     Effect that holds phase.
        /// </summary>
        private readonly Effect effect;

        /// <summary>
        ///     Phase index, is set when command is performed.
        /// </summary>
        private int index;

        /// <summary>
        ///     Constructor of Delete phase command.
        /// </summary>
        /// <param name="phase">Phase to delete.</param>
        /// <param name="effect">Effect - from which Phase will be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if effect is null.</exception>
        public DeletePhaseCommand(Phase phase, EffectDocument effect)
            : base("Delete phase")
        {
            // Only the document is checked; the phase itself is stored as given.
            if (effect == null)
            {
                throw new System.ArgumentNullException("effect", "Effect can't be equal to null");
            }

            this.phase = phase;
            // The command keeps the document's visual effect, so later changes to the document's
            // VisualEffect do not retarget it.
            this.effect = effect.VisualEffect;
        }

        /// <summary>
        ///     Performs delete command.
        /// </summary>
        public override void Do()
        {
            this.RemovePhase();
            base.Do();
        }

        /// <summary>
        ///     Undo this command.
        /// </summary>
        public override void Undo()
        {
            // The phase goes back to the index it had before the last removal, keeping the order
            // of phases.
            this.effect.Phases.Insert(this.index, this.phase);
            base.Undo();
        }

        /// <summary>
        ///     Redo this command.
        /// </summary>
        public override void Redo()
        {
            this.RemovePhase();
            base.Redo();
        }

        #region Remove Phase

        /// <summary>
        ///     Removes phase.
        /// </summary>
        private void RemovePhase()
        {
            // Capture the position before removing; after Remove the phase is no longer in the
            // list.
            this.index = this.effect.Phases.IndexOf(this.phase);
            this.effect.Phases.Remove(this.phase);
        }

        #endregion
    }
}
