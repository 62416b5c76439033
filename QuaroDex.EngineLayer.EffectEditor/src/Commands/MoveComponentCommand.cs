using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to move component.
    /// </summary>
    public class MoveComponentCommand : Command
    {
        #region Fields

        /// <summary>
        ///     Target component to move.
        /// </summary>
        private readonly Component component;

        /// <summary>
        ///     New parent track.
        /// </summary>
        private Track newTrack;

        /// <summary>
        ///     New start time.
        /// </summary>
        private float startTime;

        /// <summary>
        ///     New end time.
        /// </summary>
        private float endTime;

        #endregion

        #region Constructor

        /// <summary>
        ///     Constructor of Move component command.
        /// </summary>
        /// <param name="component">Component to move.</param>
        /// <param name="newTrack">Target track.</param>
        /// <param name="startTime">New start time.</param>
        /// <param name="endTime">New end time.</param>
        /// <exception cref="System.ArgumentNullException">Component can't be null.</exception>
        /// <exception cref="System.ArgumentNullException">Track can't be null.</exception>
        public MoveComponentCommand(Component component, Track newTrack, float startTime, float endTime)
            : base("Move Component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            if (newTrack == null)
            {
                throw new ArgumentNullException("newTrack");
            }

            this.component = component;
            // These fields start as the target and, after each Apply, hold the previous track and
            // times, so one method serves Do, Undo and Redo.
            this.newTrack = newTrack;
            this.startTime = startTime;
            this.endTime = endTime;
        }

        #endregion

        #region Command Members

        /// <summary>
        ///     Performs MoveComponent command.
        /// </summary>
        public override void Do()
        {
            // Do, Undo and Redo all call Apply, which swaps in place, so they must strictly
            // alternate.
            this.Apply();
            base.Do();
        }

        /// <summary>
        ///     Undo MoveComponent command.
        /// </summary>
        public override void Undo()
        {
            this.Apply();
            base.Undo();
        }

        /// <summary>
        ///     Performs Move Component command, if it was previously undone.
        /// </summary>
        public override void Redo()
        {
            this.Apply();
            base.Redo();
        }

        #endregion

        /// <summary>
        ///     Apply command.
        /// </summary>
        private void Apply()
        {
            // All three old values are read before any is written, so the swap does not mix old
            // and new state.
            var oldParentTrack = this.component.Track;
            var oldStartTime = this.component.Start;
            var oldEndTime = this.component.End;

            // Times are set before Track, so the component already has its new span when it is
            // assigned to the new track.
            this.component.Start = this.startTime;
            this.component.End = this.endTime;
            this.component.Track = this.newTrack;
            this.startTime = oldStartTime;
            this.endTime = oldEndTime;
            // Example: moved from A at 1..2 to B at 3..4; afterwards the fields hold A, 1 and 2,
            // which Undo applies.
            this.newTrack = oldParentTrack;
        }
    }
}
