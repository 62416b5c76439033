/*
 * Exposes a boolean data-model field for editing. Value reads and writes the model directly. A
 * real change raises notification through the base class, which marks the owning page as changed.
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
	[Cell("JournalStringCellTemplate", "JournalBooleanCellEditorTemplate")]
	[FilterType(typeof(JournalDGBooleanFilter))]
	public sealed class JournalBooleanField : AbstractFieldViewModel
	{
		/// <summary>
		/// Hides the base Model with the concrete boolean type, so Value can reach its Value
		/// property without casting.
		/// </summary>
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalBooleanField Model { get; }

		public JournalBooleanField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalBooleanField model) : base(owner, model)
		{
			Model = model;
		}

		public bool Value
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
