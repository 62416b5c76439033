/*
 * Editable key of a quest category, shown with the key cell templates and filtered as a string.
 * The key is also the category's key in the model Items of the category's owner, so renaming moves
 * the category within that keyed collection rather than only changing the string.
 */
using System.ComponentModel;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields.QuestCategory
{
    [Cell("JournalKeyCellTemplate", "JournalKeyCellEditorTemplate")]
    [FilterType(typeof(JournalDGStringFilter))]
    public sealed class JournalQuestCategoryKeyField : AbstractFieldViewModel
    {
        [Browsable(false)]
        public new JournalQuestCategory Owner { get; }

        [Browsable(false)]
        public new JournalDataModel.JournalStringField Model { get; }

        public JournalQuestCategoryKeyField(JournalQuestCategory owner, JournalDataModel.JournalStringField model)
            : base(owner, model)
        {
            Owner = owner;
            Model = model;
        }

        public string Key
        {
            get => Model.Value;
            set
            {
                // Null, blank or already present keys, the current one included, leave everything
                // unchanged, so two categories never end up sharing a key here.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }
                
                if (Owner.Owner.Model.Items.ContainsKey(value))
                {
                    return;
                }

                // The field changes only if the old key was removed; for example, renaming a to b
                // removes a, stores b and re-adds the category's model under b.
                if (Owner.Owner.Model.Items.Remove(Model.Value))
                {
                    Model.Value = value;
                    Owner.Owner.Model.Items.Add(Model.Value, Owner.Model);
                    OnPropertyChanged();
                }
            }
        }
    }
}
