/*
 * Changes the Rotator3 default value of a Rotator3InputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;
using BelraLor;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeRotator3InputSocketDefaultValueCommand : Command
	{
		readonly Rotator3InputSocket socketModel;
		Rotator3 newValue;

		#region Constructors

		public ChangeRotator3InputSocketDefaultValueCommand(Rotator3InputSocket socketModel, Rotator3 defaultValue)
			: base(string.Format("Change {0} default value", socketModel.Name))
		{
			if (socketModel == null)
			{
				throw new ArgumentNullException("socketModel");
			}
			this.socketModel = socketModel;
			// Stores the result of Clone, not the caller's instance.
			newValue = defaultValue.Clone();
		}

		#endregion

		#region Methods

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

		void SwapValues()
		{
			// The replaced default is kept as a Clone. Each swap alternates the socket between the
			// requested and the earlier rotation across Do, Undo and Redo.
			Rotator3 oldValue = socketModel.DefaultValue.Clone();
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
