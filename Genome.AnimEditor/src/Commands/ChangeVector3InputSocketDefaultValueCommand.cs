/*
 * Changes a Vector3 input socket's default value undoably by swapping it with a vector held in the
 * command; the constructor stores the Clone() result of the argument rather than the argument
 * itself.
 */
using System;
using Genome.DataModel.CommonGraph.Sockets;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class ChangeVector3InputSocketDefaultValueCommand : Command
    {
        private readonly Vector3InputSocket socketModel;
        private Vector3 newValue;

        public ChangeVector3InputSocketDefaultValueCommand(Vector3InputSocket socketModel, Vector3 defaultValue)
            : base(String.Format("Change {0} default value", socketModel.Name))
        {
            if (socketModel == null)
            {
                throw new ArgumentNullException("socketModel");
            }

            this.socketModel = socketModel;
            this.newValue = defaultValue.Clone();
        }

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        /// <summary>
        /// The socket's current value is cloned before being replaced, and the held field keeps
        /// that clone for the next swap, which puts it back on Undo.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.socketModel.DefaultValue.Clone();
            this.socketModel.DefaultValue = this.newValue;
            this.newValue = tmp;
        }
    }
}
