/*
 * Edits an integer socket's default value as text. SyncToModel formats the model's int into
 * DefaultValue. CommitChanges parses the text back: a valid new value is sent as a change command
 * through the owning node, and anything else is replaced by the model's current value. Keeping the
 * value as a string lets the bound view hold text that is not yet a number until commit.
 */
using Genome.AnimEditor.Commands;
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(IntegerInputSocket))]
    public sealed class IntegerInputSocketViewModel : InputSocketViewModel
    {

        /// <summary>
        /// Holds the raw text from the editor. It can be any string until CommitNewDefaultValue
        /// checks it.
        /// </summary>
        private string defaultValue;



        public IntegerInputSocketViewModel(IntegerInputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }



        private IntegerInputSocket SocketModel
        {
            get { return (IntegerInputSocket)base.SocketModel; }
        }

        public string DefaultValue
        {
            get { return defaultValue; }
            set
            {
                if (defaultValue != value)
                {
                    defaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }



        public override void SyncToModel()
        {
            base.SyncToModel();

            DefaultValue = SocketModel.DefaultValue.ToString();
        }

        public override void CommitChanges()
        {
            CommitNewDefaultValue();

            base.CommitChanges();
        }

        private void CommitNewDefaultValue()
        {
            int newDefaultValue;
            // The text is accepted only if it parses as an int and lies inside the model's
            // MinDefaultValue to MaxDefaultValue range, both ends inclusive. For example, with
            // limits 0 and 10, "7" passes, while "12" fails the range test and "abc" fails
            // parsing.
            if (int.TryParse(DefaultValue, out newDefaultValue) && newDefaultValue >= SocketModel.MinDefaultValue && newDefaultValue <= SocketModel.MaxDefaultValue)
            {
                // Text that parses to the model's current value issues no command. For example,
                // "07" while the model holds 7 passes validation but changes nothing.
                if (!newDefaultValue.Equals(SocketModel.DefaultValue))
                    Owner.CommitSocketChanges(this, new ChangeIntegerInputSocketDefaultValueCommand(SocketModel, newDefaultValue));
            }
            else
            {
                // Rejected input is overwritten with the model's value through the setter. This
                // raises a DefaultValue notification, so the view shows the valid value again.
                DefaultValue = SocketModel.DefaultValue.ToString();
            }
        }

    }

}
