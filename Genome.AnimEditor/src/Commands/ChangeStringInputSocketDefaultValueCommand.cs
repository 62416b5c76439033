/*
 * Changes a string input socket's default value as an undoable command by exchanging the socket's
 * value with one held in the command, so Do, Undo and Redo all run the same swap.
 */
using System;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class ChangeStringInputSocketDefaultValueCommand : Command
    {
        private readonly StringInputSocket socketModel;
        private string newValue;

        public ChangeStringInputSocketDefaultValueCommand(
            StringInputSocket socketModel, string defaultValue)
            : base(String.Format("Change {0} default value", socketModel.Name))
        {
            if (socketModel == null)
            {
                throw new ArgumentNullException("socketModel");
            }

            this.socketModel = socketModel;
            this.newValue = defaultValue;
        }

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            // Swaps before the base undo, the reverse of the order Do uses.
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        /// <summary>
        /// Example: socket "a", field "b"; one swap gives socket "b", field "a", and the next swap
        /// restores both.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.socketModel.DefaultValue;
            this.socketModel.DefaultValue = this.newValue;
            this.newValue = tmp;
        }
    }
}
