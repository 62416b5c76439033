/*
 * Changes the string default value of a FixedStringInputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeFixedStringInputSocketDefaultValueCommand : Command
	{
		readonly FixedStringInputSocket socketModel;
		/// <summary>
		/// String to write on the next swap, and afterwards the string it replaced.
		/// </summary>
		string newValue;

		#region Constructors

		public ChangeFixedStringInputSocketDefaultValueCommand(FixedStringInputSocket socketModel, string defaultValue)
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
		/// Example: default "a", command built with "b". Do writes "b" and keeps "a"; Undo writes
		/// "a" back and keeps "b" for Redo.
		/// </summary>
		void SwapValues()
		{
			string oldValue = socketModel.DefaultValue;
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
