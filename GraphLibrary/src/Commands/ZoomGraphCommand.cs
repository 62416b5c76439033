/*
 * Changes the zoom on top of a graph move, swapping the document's zoom level with the stored
 * level on each call.
 */
using GraphLibrary.Documents;

namespace GraphLibrary.Commands
{
	public class ZoomGraphCommand : MoveGraphCommand
	{
		private int newZoomLevel;

		public ZoomGraphCommand(GraphDocument doc, int newZoomLevel, double x, double y) : base("Change Zoom", doc, x, y)
		{
            this.newZoomLevel = newZoomLevel;
		}

		public override void Do()
		{
			base.Do();
			ChangeZoomLevel();
		}

		public override void Undo()
		{
			ChangeZoomLevel();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			ChangeZoomLevel();
		}

		/// <summary>
		/// The document clamps levels to 0–12, so a requested 15 applies as 12, and Undo restores
		/// the earlier level.
		/// </summary>
		private void ChangeZoomLevel()
		{
            var tempZoomLevel = graphDocument.ZoomLevel;

            graphDocument.ZoomLevel = newZoomLevel;

			newZoomLevel = tempZoomLevel;
		}
	}
}
