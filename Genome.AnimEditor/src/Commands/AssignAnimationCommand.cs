/*
 * Sets the animation resource Guid of an AnimationSequence as an undoable command.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.AnimationSequences;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	class AssignAnimationCommand : Command
	{
		#region Fields
		private readonly AnimationSequence sequence;
		/// <summary>
		/// Holds the Guid to apply next; after each swap it holds the value just replaced.
		/// </summary>
		private Guid resourceId;
		#endregion
		#region Constructors
		public AssignAnimationCommand(AnimationSequence sequence, Guid resourceId)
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
		/// One swap serves Do, Undo and Redo. With ResourceId A and field B, Do leaves B on the
		/// sequence and A in the field, and Undo swaps them back.
		/// </summary>
		private void SwapValues()
		{
			var previousValue = sequence.ResourceId;
			sequence.ResourceId = resourceId;
			resourceId = previousValue;
		}
		#endregion
		#endregion
	}
}
