/*
 * Sets a phase's duration with undo by swapping values. The field holds the new duration until Do
 * runs, and the replaced duration afterwards. Each Do, Undo and Redo call therefore flips the
 * phase between the two values.
 */
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class SetPhaseDurationCommand : Command
    {
        readonly Phase phase;
        float duration;

        public SetPhaseDurationCommand(Phase phase, float duration) : base("Set phase duration")
        {
            this.phase = phase;
            this.duration = duration;
        }

        public override void Do()
        {
            SwapDurations();

            base.Do();
        }

        public override void Undo()
        {
            SwapDurations();
            base.Undo();
        }

        public override void Redo()
        {
            SwapDurations();

            base.Redo();
        }

        /// <summary>
        /// Example: phase 2.0 and field 5.0 become phase 5.0 and field 2.0. The next call restores
        /// 2.0.
        /// </summary>
        void SwapDurations()
        {
            var duration = phase.Duration;
            phase.Duration = this.duration;
            this.duration = duration;
        }
    }
}
