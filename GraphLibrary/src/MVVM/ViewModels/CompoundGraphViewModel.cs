/*
 * Combines the graph editor view model and the navigation bar view model for one document, both
 * created for the document's current graph. When the document's modified status changes, it
 * resynchronizes the editor first and then the navigation bar. Any exception is posted to the
 * message service, so the code that raised the event never sees it.
 */
using System;
using GraphLibrary.Documents;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;
using AlnoTix;

namespace GraphLibrary.MVVM.ViewModels
{
    public class CompoundGraphViewModel : AbstractViewModel
    {
        private readonly GraphDocument document;

        public GraphViewModel GraphViewModel { get; }
        public NavigationBarViewModel NavigationBarViewModel { get; }

        public CompoundGraphViewModel(GraphDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));

            this.document = document;

            GraphViewModel = new GraphViewModel(document, document.CurrentGraph);
            NavigationBarViewModel = new NavigationBarViewModel(document, document.CurrentGraph);

            // Every modified-status change of the document triggers a full resync of both child
            // view models.
            this.document.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;
        }

        private void DocumentOnModifiedStatusChanged(object o, UiLibrary.Documents.ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            try
            {
                GraphViewModel.SyncToModel();
                NavigationBarViewModel.SyncToModel();
            }
            catch (Exception ex)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    $"[GraphLibrary] Can not update view/view-model after changing data\nDetailed error message:{ex.Message}\nStack trace: {ex.StackTrace}");
            }
        }
    }
}
