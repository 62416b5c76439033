/*
 * Field view model for a translated string cell, shown with the translated-string cell templates;
 * it exposes the data model's ReferenceString for editing.
 */
using System.ComponentModel;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Journal;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
    [Cell("JournalTranslatedStringCellTemplate", "JournalTranslatedStringCellEditorTemplate")]
    public sealed class JournalTranslatedStringField : AbstractFieldViewModel
    {
        /// <summary>
        /// Typed view of the same model passed to the base constructor.
        /// </summary>
        [Browsable(false)]
        public new JournalDataModel.JournalTranslatedStringField Model { get; }

        public JournalTranslatedStringField(AbstractJournalItemViewModel owner, JournalDataModel.JournalTranslatedStringField model)
            :base(owner, model)
        {
            Model = model;
        }

        public string ReferenceString
        {
            get
            {
                return Model.ReferenceString;
            }

            set
            {
                if (Model.ReferenceString == value)
                {
                    return;
                }

                Model.ReferenceString = value;
                OnPropertyChanged();
            }
        }
    }
}
