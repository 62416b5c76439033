/*
 * Sets a phase's play count with undo. A single field is swapped with the phase's current count on
 * every Do, Undo and Redo, so the calls must alternate to stay consistent.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class SetPhasePlayCountCommand : Command
    {
        readonly Phase phase;
        int playCount;

        public SetPhasePlayCountCommand(Phase phase, int newPlayCount) : base("Set phase play count")
        {
            // Only the phase is checked. Any integer, including zero or a negative value, is
            // accepted as the play count.
            if (phase == null)
                throw new ArgumentNullException("phase", "Phase can't be equal to null");
            this.phase = phase;

            playCount = newPlayCount;
        }

        public override void Do()
        {
            SwapPlayCount();
            base.Do();
        }

        public override void Undo()
        {
            SwapPlayCount();
            base.Undo();
        }

        public override void Redo()
        {
            SwapPlayCount();
            base.Redo();
        }

        /// <summary>
        /// Example: phase count 3 and field 5 become phase 5 and field 3.
        /// </summary>
        void SwapPlayCount()
        {
            var value = phase.PlayCount;
            phase.PlayCount = playCount;
            playCount = value;
        }
    }
}
