/*
 * Changes the ShortNameReference default value of a ShortNameReferenceInputSocket as an undoable
 * command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.ShortNames;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeShortNameReferenceInputSocketDefaultValue : Command
	{
		readonly ShortNameReferenceInputSocket socketModel;
		/// <summary>
		/// Value written by the next swap; it alternates between the requested and the replaced
		/// default.
		/// </summary>
		ShortNameReference newValue;

		#region Constructors

		public ChangeShortNameReferenceInputSocketDefaultValue(ShortNameReferenceInputSocket socketModel, ShortNameReference defaultValue)
			: base(string.Format("Change {0} default value", socketModel.Name))
		{
			if (socketModel == null)
			{
				throw new ArgumentNullException("socketModel");
			}
			this.socketModel = socketModel;
			// Keeps the result of Clone rather than the reference passed in.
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
			// Like the constructor, this saves a Clone of the replaced default. Do applies the
			// request, Undo applies the saved value, and Redo applies the request again.
			ShortNameReference oldValue = socketModel.DefaultValue.Clone();
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
