/*
 * Changes the float default value of a FloatInputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeFloatInputSocketDefaultValueCommand : Command
	{
		readonly FloatInputSocket socketModel;
		/// <summary>
		/// Holds the float to apply next; each swap leaves the replaced default here.
		/// </summary>
		float newValue;

		#region Constructors

		public ChangeFloatInputSocketDefaultValueCommand(FloatInputSocket socketModel, float defaultValue)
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
		/// Example: default 0.5, command built with 2.0. Do sets 2.0 and keeps 0.5; Undo sets 0.5
		/// and keeps 2.0 for Redo.
		/// </summary>
		void SwapValues()
		{
			float oldValue = socketModel.DefaultValue;
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
