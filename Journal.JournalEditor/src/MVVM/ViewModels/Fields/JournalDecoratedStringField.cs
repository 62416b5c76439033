/*
 * Read-only view of a decorated string field. DecoratedString comes straight from the model, and
 * Refresh re-resolves it from a key.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalDecoratedStringCellTemplate", "JournalDecoratedStringCellTemplate")]
	public sealed class JournalDecoratedStringField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalDecoratedStringField Model { get; }

		public JournalDecoratedStringField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalDecoratedStringField model) : base(owner, model)
		{
			Model = model;
		}

		public string DecoratedString => Model.DecoratedString;

		/// <summary>
		/// Compares the text before and after Model.Refresh and notifies only on a difference, so
		/// refreshing to identical text neither updates bindings nor marks the page as changed.
		/// </summary>
		public void Refresh(string key)
		{
			string lastDecoratedString = DecoratedString;

			Model.Refresh(key);
			if (lastDecoratedString != DecoratedString) OnPropertyChanged(nameof(DecoratedString));
		}
	}
}
