/*
 * The single document manager of the stats editor, created in the static constructor and reached
 * through Instance. SaveDocument chooses between Save and SaveDocumentAs. ShowDocument raises
 * ShowDocumentRequested so a subscriber can display a StatsDocument. CanBeClosed reports whether
 * no documents remain.
 */
namespace Stats.StatsEditor.Documents
{
    using System;
    using StatsDataModel.Stats;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary;
    using UiLibrary.Documents;

    internal sealed class StatsEditorDocumentManager : DocumentManager
    {
        public static StatsEditorDocumentManager Instance { get; }

        static StatsEditorDocumentManager()
        {
            Instance = new StatsEditorDocumentManager();
        }

        private StatsEditorDocumentManager()
        {
        }

        public override bool SaveDocument(global::UiLibrary.Documents.Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // A file-backed document with no valid file name goes straight to SaveDocumentAs.
            if (document.SaveToFile && !document.HasValidFileName)
            {
                return this.SaveDocumentAs(document);
            }

            // Documents that are not saved to file are saved directly. File-backed ones are saved
            // only when P4Helper.Instance.OpenFile returns true for the file name; otherwise the
            // method falls back to SaveDocumentAs.
            if (!document.SaveToFile || P4Helper.Instance.OpenFile((BelraLor.Path)document.FileName))
            {
                return document.Save();
            }

            return this.SaveDocumentAs(document);
        }

        public class ShowDocumentEventArgs : EventArgs
        {
            public StatsDocument Document { get; }

            public ShowDocumentEventArgs(StatsDocument document)
            {
                this.Document = document;
            }
        }

        public event EventHandler<ShowDocumentEventArgs> ShowDocumentRequested;

        public void ShowDocument(StatsDocument document)
        {
            // A null document raises nothing, and the event is raised only when a handler is
            // attached.
            if (document != null)
            {
                this.ShowDocumentRequested?.Invoke(this, new ShowDocumentEventArgs(document));
            }
        }

        public bool CanBeClosed()
        {
            // True only when the inherited Documents collection is empty.
            return this.Documents.Count == 0;
        }
    }
}
