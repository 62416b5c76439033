/*
 * Presents a string-list data-model field as an observable collection of treasure table names. The
 * collection is filled once from the model's strings during construction. Any later change marks
 * the owning page as changed. The collection property carries a type converter for display.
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
	[Cell("JournalTreasureTableListCellTemplate", "JournalTreasureTableListCellEditorTemplate")]
	[FilterType(typeof(JournalDGStringListFilter))]
	public sealed class JournalTreasureTableListField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalStringListField Model { get; }

		[TypeConverter(typeof(JournalTreasureTableConverter))]
		public ObservableCollection<string> TreasureTables { get; }

		public JournalTreasureTableListField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalStringListField model) : base(owner, model)
		{
			Model = model;

			TreasureTables = new ObservableCollection<string>();
			// Filled before subscribing, so loading the initial strings does not mark the page as
			// changed.
			model.Strings.ForEach(TreasureTables.Add);
			TreasureTables.CollectionChanged += OnRecipesCollectionChanged;
		}

		/// <summary>
		/// Only sets the page flag, and skips it when no editor page is open.
		/// </summary>
		private void OnRecipesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (AbstractPage != null) AbstractPage.HasChanges = true;
		}
	}
}
