/*
 * Holds one process-wide clipboard selection. Copy stores a selection and rebases its item
 * positions on the grid-snapped corner of its creatable items; Clear drops the selection, which
 * makes Empty true.
 */
using System.Linq;
using GraphLibrary.Documents;
using BelraLor;
using BelraLor.Graph;

namespace GraphLibrary.Clipboard
{
	public class ClipboardManager
	{
		static ClipboardManager()
		{
			Instance = new ClipboardManager();
		}

		private GraphSelection graphSelection;

		public static ClipboardManager Instance { get; }

		public void Copy(GraphSelection selection, GraphDocument document)
		{
			if (!selection.Items.ToList().Any())
			{
				return;
			}

			graphSelection = selection;
			Vector2 minLeftTop = new Vector2(float.MaxValue, float.MaxValue);
			foreach (GraphItem item in graphSelection.Items.Where(item => item.CanBeCreated))
			{
				if (item.X < minLeftTop.X)
				{
					minLeftTop.X = item.X;
				}

				if (item.Y < minLeftTop.Y)
				{
					minLeftTop.Y = item.Y;
				}
			}

			if (minLeftTop.X == float.MaxValue)
			{
				minLeftTop = new Vector2(0f, 0f);
			}

			// Example: creatable items at (45,30) and (70,12) give a minimum of (45,12), which
			// snaps to (40,20), so the items move to (5,10) and (30,-8).
			minLeftTop = document.GetAlignedToGridPosition(minLeftTop);

			foreach (GraphItem item in graphSelection.Items)
			{
				item.X = item.X - minLeftTop.X;
				item.Y = item.Y - minLeftTop.Y;
			}
		}

		public GraphSelection GraphSelection => graphSelection;

		public bool Empty => graphSelection == null;

		public void Clear()
		{
			graphSelection = null;
		}
	}
}
