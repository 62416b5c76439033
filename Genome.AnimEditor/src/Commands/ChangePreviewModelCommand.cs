/*
 * Sets the associated model Guid of an AnimationBlueprint as an undoable command.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	public sealed class ChangePreviewModelCommand : Command
	{
		#region Fields
		private readonly AnimationBlueprint blueprint;
		/// <summary>
		/// Guid to write next; each swap leaves the replaced AssociatedModelId here.
		/// </summary>
		private Guid visualId;
		#endregion
		#region Constructors

		public ChangePreviewModelCommand(AnimationBlueprint blueprint, Guid visualId)
			: base("Change preview model")
		{
			if (blueprint == null)
			{
				throw new ArgumentNullException("blueprint");
			}
			this.blueprint = blueprint;
			this.visualId = visualId;
		}
		#endregion
		#region Methods
		#region Overrides

		public override void Do()
		{
			base.Do();
			SwapIds();
		}

		public override void Undo()
		{
			SwapIds();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			SwapIds();
		}



		#endregion
		#region Private methods

		/// <summary>
		/// With model A and field B, Do stores B and keeps A. Undo stores A and keeps B, which Redo
		/// applies again.
		/// </summary>
		private void SwapIds()
		{
			var temp = blueprint.AssociatedModelId;
			blueprint.AssociatedModelId = visualId;
			visualId = temp;
		}
		#endregion
		#endregion
	}
}
