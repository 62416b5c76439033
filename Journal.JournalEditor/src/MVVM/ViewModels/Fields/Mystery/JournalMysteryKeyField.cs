/*
 * Editable key of a mystery entry, shown with the key cell templates and filtered as a string. The
 * key doubles as the entry's key in the model Items of the mystery's owner, so renaming moves the
 * entry within that keyed collection rather than only changing the string.
 */
using System.ComponentModel;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields.Mystery
{
    [Cell("JournalKeyCellTemplate", "JournalKeyCellEditorTemplate")]
    [FilterType(typeof(JournalDGStringFilter))]
    public sealed class JournalMysteryKeyField : AbstractFieldViewModel
    {
        [Browsable(false)]
        public new JournalMystery Owner { get; }

        [Browsable(false)]
        public new JournalDataModel.JournalStringField Model { get; }

        public JournalMysteryKeyField(JournalMystery owner, JournalDataModel.JournalStringField model)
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
                // unchanged.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                if (Owner.Owner.Model.Items.ContainsKey(value))
                {
                    return;
                }

                // The field changes only if the old key was removed; for example, renaming a to b
                // removes a, stores b and re-adds the mystery's model under b.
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
