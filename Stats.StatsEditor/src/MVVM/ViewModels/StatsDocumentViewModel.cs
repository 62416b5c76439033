/*
 * Presents a stats document as a closable dock panel whose StatsViewModel works on the same
 * document. The constructor hooks the document's modified-status and disposing events, and Dispose
 * unhooks them. Dispose also runs when the document itself starts disposing, so the panel lets go
 * of a document that is going away.
 */
using System;
using BelraLor.Commands;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats;

namespace Stats.StatsEditor.MVVM.ViewModels
{
    public sealed class StatsDocumentViewModel : DockPanelViewModel, IDisposable
    {
        public StatsDocument Document { get; }

        /// <summary>
        /// Appends an asterisk while there are unsaved changes, so "Stats" becomes "Stats*".
        /// </summary>
        public override string Name => this.Document.IsModified ? $"{this.Document.Name}*" : this.Document.Name;

        public StatsViewModel StatsViewModel { get; }

        public StatsDocumentViewModel(StatsDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            this.Document = document;
            this.Document.ModifiedStatusChanged += OnModifiedStatusChanged;
            this.Document.Disposing += OnDocumentDisposing;
            this.StatsViewModel = new StatsViewModel(this.Document);
            this.CloseCommand = new DelegateCommand(this.OnClose);
        }

        private void OnModifiedStatusChanged(object sender, EventArgs eventArgs)
        {
            // Re-raises Name so the title gains or drops its asterisk.
            this.OnPropertyChanged(nameof(Name));
        }

        private void OnDocumentDisposing(object sender, EventArgs e)
        {
            Dispose();
        }

        public void Dispose()
        {
            if (this.Document != null)
            {
                this.Document.ModifiedStatusChanged -= OnModifiedStatusChanged;
                this.Document.Disposing -= OnDocumentDisposing;
            }
        }

        private void OnClose(object obj)
        {
            // Unmodified documents close at once; otherwise the manager's save prompt must return
            // true, or the document stays open.
            if (!this.Document.IsModified || StatsEditorDocumentManager.Instance.SuggestToSave(this.Document, true))
            {
                StatsEditorDocumentManager.Instance.CloseDocument(this.Document);
            }
        }
    }
}
