/*
 * Presents a stats document as a dockable panel. The shown name gets a trailing "*" while the
 * document is modified and is refreshed whenever the document reports a change of that status. The
 * close command closes the document at once when it is unmodified. Otherwise it first asks the
 * document manager to offer saving. Dispose unsubscribes from the document and runs on its own
 * when the document raises Disposing.
 */
using BelraLor.Commands;

using System;
using System.Windows.Input;

using Stats.StatsEditor.Documents;
using UiLibrary.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Documents
{
	public class BaseStatsDocumentViewModel : DockPanelViewModel, IDisposable
	{
		#region Public properties

		public BaseStatsDocument Document { get; }

		public override string Name => Document.IsModified ? $"{Document.Name}*" : Document.Name;

		/// <summary>
		/// A new command object is built on every read; it can execute only while the document is
		/// modified.
		/// </summary>
		public ICommand SaveAndExportCommand => new DelegateCommand(obj =>
		{
			Document.SaveAndExport();
		},
			obj => Document.IsModified);

		#endregion
		#region Constructor(s)
		public BaseStatsDocumentViewModel(BaseStatsDocument document)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			Document = document;

			// Both subscriptions are removed in Dispose, which the Disposing handler calls.
			Document.ModifiedStatusChanged += OnModifiedStatusChanged;
			Document.Disposing += OnDocumentDisposing;

			CloseCommand = new DelegateCommand(OnClose);
		}

		#endregion

		#region Event Handler(s)

		private void OnModifiedStatusChanged(object sender, EventArgs eventArgs)
		{
			OnPropertyChanged(nameof(Name));
		}

		private void OnDocumentDisposing(object sender, EventArgs e)
		{
			Dispose();
		}

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			if (Document != null)
			{
				Document.ModifiedStatusChanged -= OnModifiedStatusChanged;
				Document.Disposing -= OnDocumentDisposing;
			}
		}

		#endregion

		#region Command handlers
		private void OnClose(object obj)
		{
			// An unmodified document closes directly; a modified one is closed only when
			// SuggestToSave returns true.
			if (!Document.IsModified || StatsEditorDocumentManager.Instance.SuggestToSave(Document, true))
				StatsEditorDocumentManager.Instance.CloseDocument(Document);
		}
		#endregion

	}
}
