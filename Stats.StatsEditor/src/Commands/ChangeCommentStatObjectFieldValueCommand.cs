/*
 * Changes the text of a CommentStatObjectField undoably by swapping a stored value with the
 * field's current one. The command title reads a name from model.Owner.Owner, so the field must
 * already sit in an owner chain when the command is built.
 */
namespace Stats.StatsEditor.Commands
{
    using StatsDataModel.Stats.Fields;
    using UiLibrary;
    using UiLibrary.Commands;

    public class ChangeCommentStatObjectFieldValueCommand : Command
    {
        private readonly CommentStatObjectField model;
        private string value;

        public ChangeCommentStatObjectFieldValueCommand(CommentStatObjectField model, string value)
            : base(string.Format("Change {0} comment",
                                 model.Owner.Owner.Name),
                   true)
        {
            this.model = model;
            this.value = value;
        }

        public override void Do()
        {
            base.Do();
            ChangeValue();
        }

        public override void Undo()
        {
            ChangeValue();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeValue();
        }

        private void ChangeValue()
        {
            // No separate old-value field is needed: each call leaves the replaced comment in
            // value, ready for the next Undo or Redo.
            string lastValue = model.Value;
            model.Value = value;
            value = lastValue;
        }
    }
}
