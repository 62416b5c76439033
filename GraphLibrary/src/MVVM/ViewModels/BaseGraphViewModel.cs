/*
 * Holds an editable display name for one graph of a graph document and moves it between the view
 * and the model. The constructor requires both the document and a graph, and it copies the graph's
 * name. SyncToModel follows the document's current graph and reloads the name. CommitChanges
 * pushes a changed name back as a RenameGraphCommand on the document's command stack, and it
 * reports failures through the tool's message service instead of throwing. Neither renaming path
 * accepts a graph whose Owner is null.
 */
using System;
using JetBrains.Annotations;
using GraphLibrary.Commands;
using GraphLibrary.Documents;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;
using BelraLor.Commands;
using BelraLor.Graph;
using BelraLor.Helpers;
using AlnoTix;
using UiLibrary.Commands;
using UiLibrary.Controls;
using UiLibrary.Documents;

namespace GraphLibrary.MVVM.ViewModels
{
    public class BaseGraphViewModel : AbstractViewModel
    {
        public Documents.GraphDocument Document { get; }
        /// <summary>
        /// The graph whose name is shown; derived view models read this field directly, and the
        /// property setter rejects null.
        /// </summary>
        protected Graph currentGraph;
        private string name = string.Empty;

        public BaseGraphViewModel([NotNull] Documents.GraphDocument graphDocument, [NotNull] Graph currentGraph)
        {
            if (graphDocument == null) throw new ArgumentNullException(nameof(graphDocument));
            if (currentGraph == null) throw new ArgumentNullException(nameof(currentGraph));

            Document = graphDocument;
            this.currentGraph = currentGraph;

            InitializeFromModel();
        }

        public Graph CurrentGraph
        {
            get { return currentGraph; }
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                currentGraph = value;
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // A graph with no Owner cannot be renamed here, so edits to it are dropped; this
                // matches CommitChanges, which never issues a rename for such a graph.
                if (value == name || currentGraph.Owner == null) return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public virtual void SyncToModel()
        {
            // Follows the document when it has switched graphs; the CurrentGraph setter throws if
            // the document's current graph is null.
            if (Document.CurrentGraph != CurrentGraph)
            {
                CurrentGraph = Document.CurrentGraph;
            }

            // Writes the field directly, then raises the change notification for the bound view.
            name = currentGraph.Name;
            // This notification is raised even when the name is unchanged. Bypassing the setter
            // also skips its Owner guard, so a graph without an Owner still shows its model name.
            OnPropertyChanged(nameof(Name));
        }

        public virtual void CommitChanges()
        {
            // Nothing is committed when the edited name equals the model's. After a failed rename,
            // the edited name stays in the view model until the next SyncToModel overwrites it.
            if (name != currentGraph.Name && currentGraph.Owner != null)
            {
                try
                {
                    Document.Commands.Do(
                        new RenameGraphCommand(
                            currentGraph, name));
                }
                catch (Exception ex)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"Can not rename graph\nDetailed error message: {ex.Message}\nStack trace: {ex.StackTrace}");
                }
            }
        }

        /// <summary>
        /// Called from the constructor and sets the field without raising a notification.
        /// GraphViewModel's private method of the same name does not replace this one; both run,
        /// and this one runs first.
        /// </summary>
        private void InitializeFromModel()
        {
            name = currentGraph.Name;
        }
    }
}
