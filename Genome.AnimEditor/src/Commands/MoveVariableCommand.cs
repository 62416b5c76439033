/*
 * Moves a variable to another index in the blueprint's variable list as an undoable step. The
 * constructor validates the target index, and one private routine serves Do, Undo and Redo. It
 * moves the variable and keeps the index it came from as the next target.
 */
using System;
using System.Linq;
using Genome.DataModel;
using Genome.DataModel.Variables;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class MoveVariableCommand : Command
    {
        private readonly AnimationBlueprint blueprint;

        private readonly Variable variable;

        /// <summary>
        /// Holds the index of the next move, and after each move the index the variable just left.
        /// </summary>
        private int newIndex;

        public MoveVariableCommand(AnimationBlueprint blueprint, Variable variable, int newIndex)
            : base(string.Format("Move {0}", variable.Name))
        {
            if (ReferenceEquals(blueprint, null))
            {
                throw new ArgumentNullException("blueprint");
            }

            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            // The target must be between 0 and Count-1 and differ from the variable's current
            // index. With four variables and the variable at index 1, only 0, 2 and 3 are
            // accepted.
            if (newIndex < 0 || blueprint.Variables.Variables.IndexOf(variable) == newIndex ||
                newIndex >= blueprint.Variables.Variables.Count)
            {
                throw new ArgumentOutOfRangeException(
                    "newIndex",
                    "New index should be more than or equal to 0, less or equal to max existing newIndex and it can't be equal current newIndex of this variable");
            }

            this.blueprint = blueprint;
            this.variable = variable;
            this.newIndex = newIndex;
        }

        public override void Do()
        {
            MoveVariable();
            base.Do();
        }

        public override void Undo()
        {
            MoveVariable();
            base.Undo();
        }

        public override void Redo()
        {
            MoveVariable();
            base.Redo();
        }

        /// <summary>
        /// Example: with [A, B, C, D] and A moving to 2, Do moves A from 0 to 2, giving [B, C, A,
        /// D], and stores 0. Undo finds A at 2, moves it back to 0 and stores 2 for Redo.
        /// </summary>
        private void MoveVariable()
        {
            int previousNewIndex = this.blueprint.Variables.Variables.IndexOf(this.variable);
            this.blueprint.Variables.Variables.Move(previousNewIndex, this.newIndex);
            this.newIndex = previousNewIndex;
        }
    }
}
