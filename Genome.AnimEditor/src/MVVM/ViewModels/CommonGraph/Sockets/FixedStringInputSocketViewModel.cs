/*
 * Edits the default value of a fixed-string input socket. SyncToModel copies the model's string
 * into DefaultValue, and the view edits that copy. CommitChanges sends a change command through
 * the owning node, but only when the edited text differs from the model's text.
 */
using Genome.AnimEditor.Commands;
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(FixedStringInputSocket))]
    public class FixedStringInputSocketViewModel : InputSocketViewModel
    {

        /// <summary>
        /// Holds the edited text. It reaches the model only through the command built in
        /// CommitNewDefaultValue.
        /// </summary>
        private string defaultValue;



        public FixedStringInputSocketViewModel(FixedStringInputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }



        private FixedStringInputSocket SocketModel
        {
            get { return (FixedStringInputSocket)base.SocketModel; }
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

            DefaultValue = SocketModel.DefaultValue;
        }

        public override void CommitChanges()
        {
            CommitNewDefaultValue();

            base.CommitChanges();
        }

        private void CommitNewDefaultValue()
        {
            // The comparison is by string value, so an edit that restores the model's original
            // text issues no command. The command goes to the owner before base.CommitChanges
            // runs.
            if (!DefaultValue.Equals(SocketModel.DefaultValue))
                Owner.CommitSocketChanges(this, new ChangeFixedStringInputSocketDefaultValueCommand(SocketModel, DefaultValue));
        }

    }

}
