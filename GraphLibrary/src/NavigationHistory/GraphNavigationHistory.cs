using System;
using System.Collections.Generic;
using System.Linq;
using GraphLibrary.Documents;
using BelraLor.Graph;
using UiLibrary.Documents;

namespace GraphLibrary.NavigationHistory
{
    /// <summary>
    /// Implements graph navigation history.
    /// </summary>
    public class GraphNavigationHistory
    {
        private readonly GraphDocument document;

        /// <summary>
        /// A list of remembered graphs.
        /// </summary>
        private readonly List<Graph> history = new List<Graph>();

        /// <summary>
        /// An index of current graph in the <see cref="history"/> collection.
        /// </summary>
        private int historyIndex = -1;

        /// <summary>
        /// An index of previous graph in the <see cref="history"/> collection.
        /// </summary>
        private int prevHistoryIndex = -1;

        /// <summary>
        /// A cache used to remember current graph to perform certain operations once the graph is switched.
        /// </summary>
        private Graph currentGraph;

        /// <summary>
        /// Gets a bool value determining whether there are back references in the history.
        /// </summary>
        /// <value>
        /// <c>true</c> if the current graph has parent (backward) graph; otherwise, <c>false</c>.
        /// <c>false</c> if the current graph has no parent (backwards) graph;
        /// </value>
        public bool HasPrev => historyIndex != -1;

        /// <summary>
        /// Determines whether there is forward graph reference in the history.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has forward graph reference; otherwise, <c>false</c>.
        /// </value>
        public bool HasNext => history.Count - 1 > historyIndex;

        /// <summary>
        /// Occurs when history changed.
        /// </summary>
        public event EventHandler HistoryChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphNavigationHistory"/> class.
        /// </summary>
        /// <param name="document">The parent GraphDocument the history belongs to.</param>
        public GraphNavigationHistory(GraphDocument document)
        {
            this.document = document;
            currentGraph = this.document.CurrentGraph;
            this.document.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;
        }

        private void DocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            RemoveInvalidGraphsFromHistory();

            // The invalid graph cleanup runs on every modification; the rest runs only when the
            // current graph has changed.
            if(currentGraph == document.CurrentGraph)
            {
                // the current graph didn't change
                return;
            }

            // Equal indices mean GoToPrev and GoToNext did not move the index since the last
            // change, so the switch came from elsewhere, such as a double click descent.
            if(prevHistoryIndex == historyIndex)
            {
                // use case: user changed the current graph manually, and not by means of commands (i.e. with mouse double click)
                // therefore we need to adapt the history to this change:
                // 1) remove all further items
                // 2) add current graph to the history where it is needed as a reference to the parent (otherwise "back" button is not activated)
                // 3) notify the history has changed
                RemoveAllNextItemsFromHistory();
                // AddItemToHistory stores the cached previous graph, which becomes the back
                // target.
                AddItemToHistory(currentGraph);
                HistoryChanged?.Invoke(this, EventArgs.Empty);
            }

            // Saved so the next change can tell whether navigation moved the index.
            prevHistoryIndex = historyIndex;
            currentGraph = document.CurrentGraph;
        }

        private void RemoveAllNextItemsFromHistory()
        {
            if(HasNext)
            {
                // Drops every entry after historyIndex; with 5 entries and index 1, entries 2 to 4
                // are removed.
                history.RemoveRange(historyIndex + 1, history.Count - (historyIndex + 1));
            }
        }

        private void RemoveItemsFromHistory(IEnumerable<int> itemIndices)
        {
            // We must remove the items from the last to the first
            // so that the indices are still valid
            foreach(var index in itemIndices.OrderByDescending(x => x).ToList())
            {
                RemoveItemFromHistory(index);
            }
        }

        private void RemoveItemFromHistory(int index)
        {
            // updating history indices if the item is at or before the current graph index

            if(index <= historyIndex)
            {
                historyIndex--;
                prevHistoryIndex--;
            }

            // removing item
            history.RemoveAt(index);
        }

        private void AddItemToHistory(Graph item)
        {
            if(item == null)
            {
                return;
            }

            // Appends the cached current graph and not the argument; the argument is only checked
            // for null.
            history.Add(currentGraph);
            ++historyIndex;
        }

        /// <summary>
        /// Navigates to the previous graph item in the history.
        /// The <see cref="HasPrev"/> property determines whether there is a previous graph in the history and is <c>true</c> if this method performed successfully.
        /// </summary>
        public void GoToPrev()
        {
            if(!HasPrev)
            {
                return;
            }

            var retGraph = history[historyIndex];
            // Swaps the back entry with the graph being left, so that graph becomes the forward
            // entry at historyIndex + 1.
            history[historyIndex--] = document.CurrentGraph;
            document.ChangeCurrentGraph(retGraph);

            HistoryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Navigates to the next graph item in the history.
        /// The <see cref="HasNext"/> property determines whether there is a next graph in the history and is <c>true</c> if this method performed successfully.
        /// </summary>
        public void GoToNext()
        {
            if(!HasNext)
            {
                return;
            }

            // Moves forward and stores the graph being left in that slot, which becomes the back
            // entry.
            var retGraph = history[++historyIndex];
            history[historyIndex] = document.CurrentGraph;
            document.ChangeCurrentGraph(retGraph);

            HistoryChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveInvalidGraphsFromHistory()
        {
            var oldCount = history.Count;

            var allGraphs = document.RootGraphContainer.Descendants.ToList();
            // Graphs no longer under the root container are removed from the history.
            var itemIndicesToDelete = Enumerable.Range(0, history.Count).Where(index => !allGraphs.Contains(history[index]));
            RemoveItemsFromHistory(itemIndicesToDelete);

            // remove duplications of history items

            if(oldCount != history.Count)
            {
                // Note: we assume that the number of duplications in the history is very small and that the history is rather small itself
                // so we can afford to have the algorithm below complexity to be implemented in a naive way

                int index = 0;
                oldCount = history.Count;
                // The loop runs once per original entry; index advances only when nothing is
                // removed, so runs of equal neighbours shrink to one.
                for(int i = 0; i < oldCount; ++i)
                {
                    if(IsItemDuplicated(index))
                    {
                        RemoveItemFromHistory(index);
                    }
                    else
                    {
                        ++index;
                    }
                }

                HistoryChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool IsItemDuplicated(int itemIndex)
        {
            // The current graph sits between historyIndex and historyIndex + 1, so each side is
            // compared towards it and the nearest entries are compared with the document's current
            // graph.
            if(itemIndex < historyIndex)
            {
                return history[itemIndex] == history[itemIndex + 1];
            }
            if(itemIndex > historyIndex + 1)
            {
                return history[itemIndex] == history[itemIndex - 1];
            }
            return history[itemIndex] == document.CurrentGraph;
        }
    }
}
