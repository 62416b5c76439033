using System;
using System.Collections.Generic;
using UiLibrary.Documents;
using WeifenLuo.WinFormsUI.Docking;

namespace UiLibrary.Views
{
    /// <summary>
    /// Dock panel that hosts the views of one DocumentManager's documents, drops the views of a
    /// document when the manager closes it, and reports which view became active.
    /// </summary>
    public class DocumentViewManager : DockPanel
    {
        private DocumentView activeView;

        public DocumentViewManager(DocumentManager documentManager)
        {
            DocumentManager = documentManager ?? throw new ArgumentNullException(nameof(documentManager));
            Theme = new VS2015LightTheme();
            DocumentManager.DocumentWasRemoved += OnDocumentWasRemoved;
            ActiveDocumentChanged += OnActiveDocumentChanged;
        }

        public event EventHandler<ActiveViewEventArgs> ActiveViewChanged;

        public DocumentManager DocumentManager { get; }

        public List<DocumentView> Views { get; } = new List<DocumentView>();

        /// <summary>
        /// Saves the document of the active view; false when no document view is active or the
        /// save did not happen.
        /// </summary>
        public bool SaveDocument()
        {
            var view = ActiveDocument as DocumentView;
            return view != null && DocumentManager.SaveDocument(view.WorkingDocument);
        }

        private void OnActiveDocumentChanged(object sender, EventArgs e)
        {
            var nextView = ActiveDocument as DocumentView;
            if (nextView != activeView)
            {
                var prevView = activeView;
                activeView = nextView;
                ActiveViewChanged?.Invoke(this, new ActiveViewEventArgs(prevView, nextView));
            }
        }

        private void OnDocumentWasRemoved(object sender, DocumentManagerEventArgs e)
        {
            Views.RemoveAll(view => view.WorkingDocument == e.WorkingDocument);
        }
    }
}
