/*
 * Edits a translation key and keeps a linked decorated-string field in step with it, so the
 * resolved text follows the key.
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
	[Cell("JournalStringCellTemplate", "JournalStringCellEditorTemplate")]
	[FilterType(typeof(JournalDGStringFilter))]
	public sealed class JournalTranslatedStringKeyField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalStringField Model { get; }

		[Browsable(false)]
		public JournalDecoratedStringField ContentField { get; }

		/// <summary>
		/// The content field is supplied by the caller and must not be null, because the Value
		/// setter calls it on every real change.
		/// </summary>
		public JournalTranslatedStringKeyField(AbstractJournalItemViewModel owner, EoCPlugin.JournalDataModel.JournalStringField model, JournalDecoratedStringField contentField) : base(owner, model)
		{
			Model = model;
			ContentField = contentField;
		}

		public string Value
		{
			get => Model.Value;
			set
			{
				if (Model.Value != value)
				{
					// The model is updated first, so ContentField resolves against the new key.
					// The key's own notification follows, and the content field notifies
					// separately, only if its text changed.
					Model.Value = value;
					ContentField.Refresh(Model.Value);
					OnPropertyChanged();
				}
			}
		}
	}
}
