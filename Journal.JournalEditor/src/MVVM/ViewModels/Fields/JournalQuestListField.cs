/*
 * Presents a string-list data-model field as an observable collection of quests. The collection is
 * filled once from the model's strings during construction. After that, any change to the
 * collection marks the owning page as changed.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Converters;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalQuestListCellTemplate", "JournalQuestListCellEditorTemplate")]
	[FilterType(typeof(JournalDGStringListFilter))]
	public sealed class JournalQuestListField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalStringListField Model { get; }

		public ObservableCollection<string> Quests { get; }

		public JournalQuestListField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalStringListField model) : base(owner, model)
		{
			Model = model;

			Quests = new ObservableCollection<string>();
			// Filled before subscribing, so loading the initial strings does not mark the page as
			// changed.
			model.Strings.ForEach(Quests.Add);
			Quests.CollectionChanged += OnQuestCollectionChanged;
		}

		/// <summary>
		/// Only sets the page flag, and skips it when no editor page is open.
		/// </summary>
		private void OnQuestCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (AbstractPage != null) AbstractPage.HasChanges = true;
		}
	}
}
