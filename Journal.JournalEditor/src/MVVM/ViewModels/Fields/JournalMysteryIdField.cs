/*
 * Exposes a string data-model field as MysteryID. The setter writes to the model and notifies only
 * on a real change, and that notification also marks the owning page as changed.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Converters;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalMysteryIDCellTemplate", "JournalMysteryIDCellEditorTemplate")]
	[FilterType(typeof(JournalDGStringFilter))]
	public sealed class JournalMysteryIdField : AbstractFieldViewModel
	{
		/// <summary>
		/// Typed view of the base model, so MysteryID can read and write its Value directly.
		/// </summary>
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalStringField Model { get; }

		public JournalMysteryIdField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalStringField model) : base(owner, model)
		{
			Model = model;
		}

		public string MysteryID
		{
			get => Model.Value;
			set
			{
				if (Model.Value != value)
				{
					Model.Value = value;
					OnPropertyChanged();
				}
			}
		}
	}
}
