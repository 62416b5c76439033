/*
 * Changes the ShortName default value of an AnimationSequenceInputSocket as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.ShortNames;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangeAnimationSequenceInputSocketDefaultValue : Command
	{
		readonly AnimationSequenceInputSocket socketModel;
		/// <summary>
		/// Value waiting to be applied; it alternates between the new and the old default on each
		/// swap.
		/// </summary>
		ShortName newValue;

		#region Constructors

		public ChangeAnimationSequenceInputSocketDefaultValue(AnimationSequenceInputSocket socketModel, ShortName defaultValue)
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
		/// Do, Undo and Redo all call this. It writes the held value to the socket and keeps the
		/// replaced default, so successive calls alternate between the two values.
		/// </summary>
		void SwapValues()
		{
			var oldValue = socketModel.DefaultValue;
			socketModel.DefaultValue = newValue;

			newValue = oldValue;
		}

		#endregion
	}
}
