/*
 * Sets the preview visual resource Guid of an AnimationBlueprintResource as an undoable command.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	public class ChangePreviewBlueprintResourceModelCommand : Command
	{
		#region Fields
		private readonly AnimationBlueprintResource resource;
		/// <summary>
		/// Guid to apply next; after each swap it holds the replaced PreviewVisualResourceId.
		/// </summary>
		private Guid visualId;
		#endregion
		#region Constructors

		public ChangePreviewBlueprintResourceModelCommand(AnimationBlueprintResource resource, Guid visualId)
			: base("Change preview model")
		{
			if (resource == null)
			{
				throw new ArgumentNullException("resource");
			}
			this.resource = resource;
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
		/// Do, Undo and Redo each swap once. With current A and field B, Do leaves B on the
		/// resource and A here, and Undo reverses it.
		/// </summary>
		private void SwapIds()
		{
			var temp = resource.PreviewVisualResourceId;
			resource.PreviewVisualResourceId = visualId;
			visualId = temp;
		}
		#endregion
		#endregion
	}
}
