/*
 * Builds the breadcrumb bar for a graph document. It holds one BaseGraphViewModel per graph from
 * the root down to the current graph, uses the document's name as RootName, and offers back and
 * forward commands that drive the document's navigation history. SyncToModel refreshes the root
 * name and rebuilds the list only when the current graph has changed since the last build. History
 * changes raise HasPrev and HasNext again so bound buttons update.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using GraphLibrary.Documents;
using BelraLor;
using BelraLor.Commands;
using BelraLor.Graph;

namespace GraphLibrary.MVVM.ViewModels
{
    public class NavigationBarViewModel : AbstractViewModel
    {
        /// <summary>
        /// The graph the breadcrumb list was last built for. It starts null, so the first
        /// SyncToModel builds the list unless the document has no current graph.
        /// </summary>
        private Graph currentGraph;

        private string rootName;
        public DelegateCommand NavigationBarItemClick { get; }
        public DelegateCommand NavigationBarPrevClick { get; }
        public DelegateCommand NavigationBarNextClick { get; }

        public bool HasPrev => Document.NavigationHistory.HasPrev;
        public bool HasNext => Document.NavigationHistory.HasNext;

        public ObservableCollection<BaseGraphViewModel> GraphCollection { get; } = new ObservableCollection<BaseGraphViewModel>();

        public NavigationBarViewModel(GraphDocument graphDocument, Graph currentGraph)
        {
            if (graphDocument == null) throw new ArgumentNullException(nameof(graphDocument));
            if (currentGraph == null) throw new ArgumentNullException(nameof(currentGraph));

            NavigationBarItemClick = new DelegateCommand(ExecutedItemClick);
            NavigationBarPrevClick = new DelegateCommand(ExecutedPrevClick);
            NavigationBarNextClick = new DelegateCommand(ExecutedNextClick);

            Document = graphDocument;
            Document.NavigationHistory.HistoryChanged += GraphNavigationHistoryOnHistoryChanged;

            SyncToModel();
        }
        
        /// <summary>
        /// HasPrev and HasNext only forward to the history, so bindings learn of changes solely
        /// through these notifications.
        /// </summary>
        private void GraphNavigationHistoryOnHistoryChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(HasPrev));
            OnPropertyChanged(nameof(HasNext));
        }
        
        private GraphDocument Document { get; }

        private void ExecutedItemClick(object parameter)
        {
            // The click parameter is expected to be the clicked element, whose DataContext is one
            // of the GraphCollection entries; the document then switches to that entry's graph.
            BaseGraphViewModel graphViewModel = (parameter as FrameworkElement)?.DataContext as BaseGraphViewModel;
            Document.ChangeCurrentGraph(graphViewModel.CurrentGraph);
        }

        private void ExecutedPrevClick(object parameter)
        {
            Document.NavigationHistory.GoToPrev();
        }

        private void ExecutedNextClick(object parameter)
        {
            Document.NavigationHistory.GoToNext();
        }

        private void UpdateGraphCollection()
        {
            if (currentGraph == Document.CurrentGraph) return;

            GraphCollection.Clear();
            // Walks upward two Owner steps per level and inserts at index 0, so the root ends up
            // first. With current graph C inside B inside root A, the list becomes A, B, C.
            for (Graph itGraph = Document.CurrentGraph; itGraph != null; itGraph = itGraph.Owner.Owner)
            {
                GraphCollection.Insert(0, new BaseGraphViewModel(Document, itGraph));
                // Stops at a graph with no Owner before Owner.Owner is evaluated.
                if (itGraph.Owner == null) break;
            }
            currentGraph = Document.CurrentGraph;
        }

        public string RootName
        {
            get { return rootName; }
            private set
            {
                if (rootName == value) return;
                rootName = value;
                OnPropertyChanged(nameof(RootName));
            }
        }

        public void SyncToModel()
        {
            RootName = Document.Name;
            UpdateGraphCollection();
        }
    }
}
