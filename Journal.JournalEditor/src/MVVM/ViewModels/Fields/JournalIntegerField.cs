/*
 * Wraps an integer data-model field. Writes go straight to the model and, when the value actually
 * changes, raise notification that marks the owning page as changed.
 */
using EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Converters;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalStringCellTemplate", "JournalStringCellEditorTemplate")]
	[FilterType(typeof(JournalDGIntegerFilter))]
	public sealed class JournalIntegerField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalIntegerField Model { get; }

		/// <summary>
		/// Sorts by the int itself instead of the compiled text, so 9 comes before 10, whereas a
		/// text sort would put "10" first.
		/// </summary>
		[Browsable(false)]
		public override IComparable SortValue => Value;

		public JournalIntegerField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalIntegerField model) : base(owner, model)
		{
			Model = model;
		}

		public int Value
		{
			get => Model.Value;
			// The equality check stops rewriting the same number from raising notification or
			// marking the page as changed.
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
