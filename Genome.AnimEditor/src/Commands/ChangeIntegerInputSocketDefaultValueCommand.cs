/*
 * Changes the integer default value of an IntegerInputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeIntegerInputSocketDefaultValueCommand : Command
	{
		readonly IntegerInputSocket socketModel;
		/// <summary>
		/// Holds the integer to apply next; each swap leaves the replaced default here.
		/// </summary>
		int newValue;

		#region Constructors

		public ChangeIntegerInputSocketDefaultValueCommand(IntegerInputSocket socketModel, int defaultValue)
			: base(string.Format("Change {0} default value", socketModel.Name))
		{
			if (socketModel == null)
			{
				throw new ArgumentNullException("socketModel");
			}
			this.socketModel = socketModel;
			newValue = defaultValue;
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

		/// <summary>
		/// Example: default 3, command built with 7. Do sets 7 and keeps 3; Undo sets 3 and keeps 7
		/// for Redo.
		/// </summary>
		void SwapValues()
		{
			int oldValue = socketModel.DefaultValue;
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
