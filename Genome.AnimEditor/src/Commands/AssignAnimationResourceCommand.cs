/*
 * Sets the Guid Value of an AnimationBlueprintAnimationSequenceVariable as an undoable command.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	class AssignAnimationResourceCommand : Command
	{
		#region Fields
		private readonly AnimationBlueprintAnimationSequenceVariable sequence;
		/// <summary>
		/// Guid to write next; each swap leaves the replaced Value here.
		/// </summary>
		private Guid resourceId;
		#endregion
		#region Constructors
		public AssignAnimationResourceCommand(AnimationBlueprintAnimationSequenceVariable sequence, Guid resourceId)
			: base("Assign animation")
		{
			if (sequence == null)
			{
				throw new ArgumentNullException("sequence");
			}
			this.sequence = sequence;
			this.resourceId = resourceId;
		}
		#endregion
		#region Methods
		#region Overrides

		public override void Do()
		{
			SwapValues();
			base.Do();
		}

		public override void Undo()
		{
			SwapValues();
			base.Undo();
		}

		public override void Redo()
		{
			SwapValues();
			base.Redo();
		}



		#endregion
		#region Private methods

		/// <summary>
		/// Swapping twice restores the start. With Value A and field B, Do gives Value B and field
		/// A, Undo gives Value A and field B, and Redo applies B again.
		/// </summary>
		private void SwapValues()
		{
			var previousValue = sequence.Value;
			sequence.Value = resourceId;
			resourceId = previousValue;
		}
		#endregion
		#endregion
	}
}
