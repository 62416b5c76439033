/*
 * Base of documents that show one graph at a time out of a graph container. It handles zoom, grid
 * snapping, item placement, clipboard and deletion, and it pushes edits to the command stack as
 * undoable, often composite, commands. X and Y read and write the current graph's own values, and
 * zoom is kept as a level from 0 to 12 that indexes a fixed ratio table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GraphLibrary.Clipboard;
using GraphLibrary.Commands;
using GraphLibrary.NavigationHistory;
using BelraLor;
using BelraLor.Graph;
using BelraLor.Helpers;
using AlnoTix;
using UiLibrary.Commands;
using UiLibrary.Documents;
using Command = UiLibrary.Commands.Command;

namespace GraphLibrary.Documents
{
	public abstract class GraphDocument : Document
	{
		public const int MaxZoomLevel = 12;
		public const int MinZoomLevel = 0;
		public const double MinZoomRatio = 0.1;
		public const double MaxZoomRatio = 1.0;
		public const int GridCellWidth = 20;
		public const int GridCellHeight = 20;

		public const double DefaultDocumentWidth = 10000;
		public const double DefaultDocumentHeight = 10000;

		/// <summary>
		/// Ratio per zoom level: index 0 is 1.0 (no scaling) and index 12 is 0.1, matching
		/// MinZoomLevel to MaxZoomLevel and the ratio limits.
		/// </summary>
		private static readonly double[] zoomRatios = new double[]
		{
			1.0, 0.95, 0.9, 0.85, 0.8, 0.75, 0.7, 0.6, 0.5, 0.4, 0.3, 0.2, 0.1
		};

		private int zoomLevel;

		protected GraphDocument(DocumentManager manager) : base(manager)
		{
            Width = DefaultDocumentWidth;
            Height = DefaultDocumentHeight;
			NavigationHistory = new GraphNavigationHistory(this);
		}

		public abstract GraphContainer RootGraphContainer { get; }

		public abstract Graph CurrentGraph { get; set; }

		protected ClipboardManager Clipboard => ClipboardManager.Instance;

		public GraphNavigationHistory NavigationHistory { get; }

		public double X
		{
			get => CurrentGraph.X;
			set => CurrentGraph.X = value;
		}

		public double Y
		{
			get => CurrentGraph.Y;
			set => CurrentGraph.Y = value;
		}

        public double Width { get; set; }

        public double Height { get; set; }

		public int ZoomLevel
		{
			get => zoomLevel;
			// The equality test runs on the unclamped value: at level 12, setting 20 still passes
			// the test and is clamped back to 12.
			set
			{
				if (zoomLevel != value)
				{
					zoomLevel = MathHelper.Clamp(value, MinZoomLevel, MaxZoomLevel);
				}
			}
		}

		public double Zoom
		{
			get => GetZoomForZoomLevel(ZoomLevel);
			// Maps the ratio to the nearest table level; the int.MaxValue guard leaves the level
			// unchanged when no fit was found.
			set
			{
				int zoomLevel = FindZoomLevelForZoom(value);
				if (zoomLevel != int.MaxValue)
				{
					ZoomLevel = zoomLevel;
				}
			}
		}

        /// <summary>
        /// Shifts a view position by half the document size, so with the default 10000 size the
        /// view point (5100, 4900) maps to (100, -100).
        /// </summary>
        public Vector2 ConvertPositionInViewToDocument(Vector2 positionInView)
        {
            var x = (float)(positionInView.X - 0.5 * this.Width);
            var y = (float)(positionInView.Y - 0.5 * this.Height);

            return new Vector2(x, y);
        }

		/// <summary>
		/// Copying needs a writable current graph with at least one selected item that can be
		/// created; cutting also needs that item to be deletable.
		/// </summary>
		public bool CanCopy => !CurrentGraph.IsReadOnly && CurrentGraph.Items.Any(item => item.Selected && item.CanBeCreated);

		public bool CanCut => !CurrentGraph.IsReadOnly && CurrentGraph.Items.Any(item => item.Selected && item.CanBeCreated && item.CanBeDeleted);

		public bool CanPaste => !CurrentGraph.IsReadOnly && !ClipboardManager.Instance.Empty;

		public void Copy()
		{
			if (!CurrentGraph.IsReadOnly)
			{
				GraphSelection selection = CurrentGraph.Selection.Clone();
				Clipboard.Copy(selection, this);
			}
		}

		public void Cut()
		{
			if (!CurrentGraph.IsReadOnly)
			{
				Copy();
				IEnumerable<GraphItem> itemsToDelete = CurrentGraph.Items.Where(item => item.Selected && item.CanBeDeleted);
				DeleteItems(itemsToDelete, "Cut");
			}
		}

		public void ChangeCurrentGraph(Graph graph)
		{
			if (graph == CurrentGraph)
			{
				return;
			}

			try
			{
				// A deselect command exists only when something is selected. It is then merged
				// with the graph change into one composite that carries the change's name and
				// significance, so a single undo reverts both.
				Command deselectCommand = GetDeselectGraphItemsCommand(CurrentGraph.Items.Where(graphItem => graphItem.Selected));
				var changeGraphCommand = new ChangeGraphCommand(graph, this);
				Commands.Do(deselectCommand == null
					? (Command)changeGraphCommand
					: new Command(changeGraphCommand.Name, changeGraphCommand.Significant, deselectCommand, changeGraphCommand));
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage($"[GraphLibrary] Can not change current graph\n" +
				                                                       $"Detailed error message: {ex.Message}\nStack trace: {ex.StackTrace}");
			}
		}

		public void DeselectAll()
		{
			try
			{
				Command deselectCommand = GetDeselectAllCommand();

				if (deselectCommand != null)
				{
					Commands.Do(deselectCommand);
				}
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage($"[GraphLibrary] Can not deselect graph items\n" +
				                                                          $"Detailed error message: {ex.Message}\nStack trace: {ex.StackTrace}");
			}
		}

		public Command GetDeselectGraphItemsCommand(IEnumerable<GraphItem> graphItems)
		{
			// Zero items give null, one item gives its single command, and more items are wrapped
			// in a non-significant composite.
			Command[] commands = graphItems.Select(graphItem => new DeselectGraphItemCommand(graphItem)).Cast<Command>().ToArray();

			switch (commands.Length)
			{
				case 0:
					return null;
				case 1:
					return commands[0];
				default:
					return new UiLibrary.Commands.Command("Deselect all graph items", false, commands);
			}
		}

		public virtual Command GetDeselectAllCommand()
		{
			// Unlike GetDeselectGraphItemsCommand, this wraps even a single selected item in a
			// composite; with no selection it returns null.
			List<GraphItem> selectedItems = CurrentGraph.Items.Where(graphItem => graphItem.Selected).ToList();

			if (selectedItems.Count > 0)
			{
                return new UiLibrary.Commands.Command("Deselect graph items", false, selectedItems.Select(graphItem => new DeselectGraphItemCommand(graphItem)).Cast<Command>().ToArray());
			}

			return null;
		}

		protected virtual IEnumerable<GraphItem> GetItemsForDeleting(IEnumerable<GraphItem> sourceItems)
		{
			return sourceItems;
		}

		protected virtual IEnumerable<Connection> GetConnectionsForDeleting(IEnumerable<GraphItem> itemsToDelete)
		{
			// Collects connections from every graph under the root whose Begin or End has an Owner
			// among the items being deleted; ends that are null are skipped.
			return RootGraphContainer.Descendants
				.SelectMany(graph => graph.Connections.Connections)
				.Where(connection => (connection.Begin != null && itemsToDelete.Contains(connection.Begin.Owner))
				                  || (connection.End   != null && itemsToDelete.Contains(connection.End.Owner)));
		}

		public void DeleteItems(IEnumerable<GraphItem> graphItems, string commandNamePrefix = "Delete")
		{
			try
			{
				if (CurrentGraph.IsReadOnly)
				{
					return;
				}

				// Items failing CanBeDeleted are dropped after the subclass hook runs, so
				// connections are gathered only for items that are really removed.
				List<GraphItem> itemsToDelete = GetItemsForDeleting(graphItems).Where(item => item.CanBeDeleted).ToList();

				List<Connection> connectionsToDelete = GetConnectionsForDeleting(itemsToDelete).ToList();

				if (!itemsToDelete.Any() && !connectionsToDelete.Any())
				{
					return;
				}

				// The name counts items if any are deleted, otherwise connections: the prefix
				// "Cut" with one item gives "Cut Node".
				string commandName;
				if (itemsToDelete.Any())
				{
					commandName = itemsToDelete.Count == 1 ? $"{commandNamePrefix} Node" : $"{commandNamePrefix} Nodes";
				}
				else
				{
					commandName = connectionsToDelete.Count == 1 ? $"{commandNamePrefix} Connection" : $"{commandNamePrefix} Connections";
				}

				// Connection deletions come before item deletions, each run against the graph that
				// holds it, and the whole set is one significant undo step.
				Command[] deleteItemsCommands = connectionsToDelete.Select(item => new DeleteConnectionCommand(item.Graph, item)).Cast<Command>()
					.Concat(itemsToDelete.Select(item => new DeleteGraphItemCommand(item.Owner, item)))
					.ToArray();
				Commands.Do(new Command(commandName, true, deleteItemsCommands));
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage($"Can't delete graph nodes.\n" +
				                                                        $"Detailed message:\n{ex.Message}\n" +
				                                                        $"Stack trace:\n{ex.StackTrace}");
			}
		}

		public int FindZoomLevelForZoom(double zoom)
		{
			// Example: 0.62 lies within 0.1–1.0 and its nearest ratio is 0.6 (difference 0.02,
			// against 0.08 for 0.7), so the result is level 7. On an equal difference the lower
			// level is kept.
			double clampedZoom = MathHelper.Clamp(zoom, MinZoomRatio, MaxZoomRatio);

			int bestFit = int.MaxValue;
			double minDiff = double.MaxValue;

			for (int i = MinZoomLevel; i <= MaxZoomLevel; i++)
			{
				double diff = Math.Abs(clampedZoom - GetZoomForZoomLevel(i));

				if (diff < minDiff)
				{
					minDiff = diff;
					bestFit = i;
				}
			}

			return bestFit;
		}

		public double GetZoomForZoomLevel(int theZoomLevel)
		{
			// Indexes the ratio table directly, so a level outside 0–12 throws
			// IndexOutOfRangeException.
			return zoomRatios[theZoomLevel];
		}

        public Vector2 GetAlignedToGridPosition(Vector2 point)
        {
            // The remainder keeps the coordinate's sign, so the offset first points toward zero,
            // and an offset over half a cell is pushed one cell outward. Example: (37, -13) gives
            // offsets -17 and 13, which become 3 and -7, so the result is (40, -20); an offset of
            // exactly 10 stays as it is.
            var directionVector = new Vector2(-point.X % 20, -point.Y % 20);

            // Snap to nearest grid cell
            if (Math.Abs(directionVector.X) > (GridCellWidth / 2))
            {
                directionVector.X += Math.Sign(point.X) * GridCellWidth;
            }

            if (Math.Abs(directionVector.Y) > (GridCellHeight / 2))
            {
                directionVector.Y += Math.Sign(point.Y) * GridCellHeight;
            }

            return point + directionVector;
        }

        public Vector2 GetBestFitGraphItemPosition(Vector2 point, GraphItem graphItem, Graph graph)
        {
            // Tries nine cell-sized offsets around the snapped point, X outer and Y inner, each in
            // the order 0, +1, -1. The snapped point itself comes first and is also the fallback
            // when all nine are blocked.
            var origPositionInVec = GetAlignedToGridPosition(point);
            List<int> matrix = new List<int>()
            {
                0, 1, -1
            };

            foreach (int moveVecX in matrix)
            {
                foreach (int moveVecY in matrix)
                {
                    var newXPos = GridCellWidth * moveVecX + origPositionInVec.X;
                    var newYPos = GridCellHeight * moveVecY + origPositionInVec.Y;

                    // A candidate counts as blocked only when another item's rectangle intersects
                    // it and that item also shares its exact X or Y; intersecting items that are
                    // offset on both axes do not block it.
                    bool overlap = graph.Items.Any(item => item != graphItem
                                && new Rect(
                                    item.X,
                                    item.Y,
                                    item.Width,
                                    item.Height
                                ).IntersectsWith(
                                    new Rect(
                                        newXPos,
                                        newYPos,
                                        graphItem.Width,
                                        graphItem.Height
                                ))
                                && (
                                    (
                                        item.X.Equals(newXPos) || item.Y.Equals(newYPos)
                                    )
                                )
                            );
                    if (!overlap)
                    {
                        return new Vector2(newXPos, newYPos);
                    }
                }
            }

            return origPositionInVec;
        }
    }
}
