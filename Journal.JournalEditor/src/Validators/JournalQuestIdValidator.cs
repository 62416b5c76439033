/*
 * Property grid validator that rejects a quest key value already present among the keys of the
 * items in the field's owner's owner model.
 */
using System.Linq;

using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;

namespace Journal.JournalEditor.Validators
{
  public sealed class JournalQuestIdValidator : PropertyValidatorBase
  {
    public override bool Check(object value, bool modify)
    {
      // Properties not edited through an indirect value, or not a quest key field, pass without a
      // check.
      if (!(Enumerator.Property.Value is PropertyValueIndirect v))
      {
        return true;
      }

      if (!(v.TargetInstance is JournalQuestKeyField f))
      {
        return true;
      }

      if (f.Owner.Owner.Model.Items.Keys.Contains(value))
      {
        // Message is set through the base class type, so it is static and shared by validators.
        PropertyValidatorBase.Message = "Value is not unique!";
        return false;
      }

      return true;
    }
  }
}
