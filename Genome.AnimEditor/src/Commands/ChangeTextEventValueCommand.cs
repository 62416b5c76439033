/*
 * Changes the TextEventValue string of a TextEventNode as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.EventGraph.Nodes;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeTextEventValueCommand : Command
	{
		readonly TextEventNode nodeModel;
		/// <summary>
		/// Text to write on the next swap, and afterwards the text it replaced.
		/// </summary>
		string newValue;

		#region Constructors

		public ChangeTextEventValueCommand(TextEventNode nodeModel, string textEventValue)
			: base(string.Format("Change {0} value", nodeModel.Name))
		{
			if (nodeModel == null)
			{
				throw new ArgumentNullException("nodeModel");
			}
			this.nodeModel = nodeModel;
			newValue = textEventValue;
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
		/// Example: value "idle", command built with "jump". Do writes "jump" and keeps "idle";
		/// Undo writes "idle" and keeps "jump".
		/// </summary>
		void SwapValues()
		{
			string oldValue = nodeModel.TextEventValue;
			nodeModel.TextEventValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
