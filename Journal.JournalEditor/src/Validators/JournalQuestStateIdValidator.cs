/*
 * Property grid validator that fails a quest state key when the value is already a key in the
 * items of the field's owner's owner model.
 */
using System.Linq;

using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;

namespace Journal.JournalEditor.Validators
{
  public sealed class JournalQuestStateIdValidator : PropertyValidatorBase
  {
    public override bool Check(object value, bool modify)
    {
      // Edits not made through an indirect value, or on another field type, are accepted
      // unchecked.
      if (!(Enumerator.Property.Value is PropertyValueIndirect v))
      {
        return true;
      }

      if (!(v.TargetInstance is JournalQuestStateKeyField f))
      {
        return true;
      }

      // The raw value is matched against Keys with LINQ Contains; a match sets the shared static
      // message and fails.
      if (f.Owner.Owner.Model.Items.Keys.Contains(value))
      {
        PropertyValidatorBase.Message = "Value is not unique!";
        return false;
      }

      return true;
    }
  }
}
