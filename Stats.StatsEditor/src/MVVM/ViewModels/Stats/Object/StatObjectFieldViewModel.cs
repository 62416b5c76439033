using System;
using System.Globalization;
using BelraLor;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using UiLibrary.Commands;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Object
{
    /// <summary>
    /// One cell of the stats grid: the field's text as Value. Writing Value changes the field
    /// through the document's undoable commands (the field type's own command, or a parsed copy of
    /// the field for the types parsed from text); text that does not parse, and an empty
    /// or taken stat name, changes nothing.
    /// </summary>
    public sealed class StatObjectFieldViewModel : AbstractViewModel
    {
        public StatsDocument Document { get; }

        public StatObjectField Model { get; }

        public string Value
        {
            get { return Model.ValueAsString; }
            set
            {
                if (value == null || value == Model.ValueAsString)
                {
                    return;
                }

                var command = CreateCommand(value);
                if (command != null)
                {
                    Document.Commands.Do(new Command($"Change {Model.Name}", true, command));
                }
                OnPropertyChanged(nameof(Value));
            }
        }

        public StatObjectFieldViewModel(StatsDocument document, StatObjectField model)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        public void SyncToModel()
        {
            OnPropertyChanged(nameof(Value));
        }

        private Command CreateCommand(string value)
        {
            switch (Model)
            {
                case NameStatObjectField name:
                    // As when a stat is added, an empty or taken name is never keyed.
                    return string.IsNullOrEmpty(value) || name.Owner.Owner.Owner.Items.ContainsKey(value)
                        ? null : new ChangeNameStatObjectFieldValueCommand(name, value);
                case StringStatObjectField text:
                    return new ChangeStringStatObjectFieldValueCommand(text, value);
                case CommentStatObjectField comment:
                    return new ChangeCommentStatObjectFieldValueCommand(comment, value);
                case BaseClassStatObjectField baseClass:
                    return new ChangeBaseClassStatObjectFieldValueCommand(baseClass, value);
                case StatReferenceStatObjectField reference:
                    return new ChangeStatReferenceStatObjectFieldCommand(reference, value);
                case TranslatedStringStatObjectField translated:
                    return new ChangeTranslatedStringStatObjectFieldValueCommand(translated, value);
                case ColorStatObjectField color:
                    return new ChangeColorStatObjectFieldValueCommand(color, value);
                case IntegerStatObjectField integer:
                    if (value.Length == 0)
                        return new ChangeIntegerStatObjectFieldValueCommand(integer, null);
                    return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                        ? new ChangeIntegerStatObjectFieldValueCommand(integer, number) : null;
                case FloatStatObjectField real:
                    if (value.Length == 0)
                        return new ChangeFloatStatObjectFieldValueCommand(real, null);
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var fraction)
                        ? new ChangeFloatStatObjectFieldValueCommand(real, fraction) : null;
                default:
                    // Enumerations and root templates: parsed on a copy owned by the same row, which
                    // then takes the field's place.
                    var copy = Model.Clone();
                    copy.Owner = Model.Owner;
                    return copy.TryParse(value) ? new ChangeStatObjectFieldCommand(Model.Owner, copy, Convert.ToInt32(Model.Index)) : null;
            }
        }
    }
}
