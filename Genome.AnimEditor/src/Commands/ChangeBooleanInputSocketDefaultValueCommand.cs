/*
 * Changes the default value of a BooleanInputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeBooleanInputSocketDefaultValueCommand : Command
	{
		readonly BooleanInputSocket socketModel;
		/// <summary>
		/// Default to apply on the next swap. It holds the previous default after Do and the
		/// requested one after Undo.
		/// </summary>
		bool newValue;

		#region Constructors

		public ChangeBooleanInputSocketDefaultValueCommand(BooleanInputSocket socketModel, bool defaultValue)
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
		/// Example: default false, command built with true. Do sets true and keeps false; Undo sets
		/// false and keeps true.
		/// </summary>
		void SwapValues()
		{
			bool oldValue = socketModel.DefaultValue;
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
