/*
 * Edits an unsigned enumeration value held by the data model. The property grid takes its choices
 * from a value supplier and displays the value through a type converter. Enumeration turns the
 * model's key/value pairs into items.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Converters;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using Journal.JournalEditor.Suppliers.Fields;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalEnumerationCellTemplate", "JournalEnumerationCellEditorTemplate")]
	public sealed class JournalEnumerationField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalEnumerationField Model { get; }

		public JournalEnumerationField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalEnumerationField model) : base(owner, model)
		{
			Model = model;
		}

		[Browsable(false)]
		public List<JournalEnumerationItem> Enumeration
		{
			get
			{
				// Every read allocates a new list, with one item per model key/value pair in the
				// model's own order, so repeated reads never return the same instance.
				var compiledEnumeration = Model.Enumeration.Select((enumerationKvp) => new JournalEnumerationItem(enumerationKvp.Key, enumerationKvp.Value)).ToList();
				return compiledEnumeration;
			}
		}

		[ItemsSource(typeof(JournalEnumerationFieldValueSupplier))]
		[TypeConverter(typeof(JournalEnumerationTypeConverter))]
		public uint Value
		{
			get => Model.Value;
			// Writes only when the value differs, so selecting the current entry again leaves the
			// page unchanged.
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
