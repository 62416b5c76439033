/*
 * View-model for a boolean input socket's default value. SyncToModel loads the model's value into
 * DefaultValue. CommitChanges sends a change command to the owning graph item, then runs the base
 * commit.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using Genome.AnimEditor.Commands;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    [DataModelType(typeof(BooleanInputSocket))]
	public sealed class BooleanInputSocketViewModel : InputSocketViewModel
    {
        /// <summary>
        /// The edited default; it starts as false until SyncToModel copies the model's value.
        /// </summary>
        bool defaultValue;

        public BooleanInputSocketViewModel(
            BooleanInputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        { }

        private BooleanInputSocket SocketModel
        {
            get { return (BooleanInputSocket)base.SocketModel; }
        }

        public bool DefaultValue
        {
            get { return this.defaultValue; }
            set
            {
                if (this.defaultValue != value)
                {
                    this.defaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        public override void SyncToModel()
        {
            base.SyncToModel();
            this.DefaultValue = this.SocketModel.DefaultValue;
        }

        public override void CommitChanges()
        {
            // The command goes to the owner whether or not the value differs from the model's,
            // because the method does no comparison first.
            Owner.CommitSocketChanges(
                this,
                new ChangeBooleanInputSocketDefaultValueCommand(this.SocketModel, this.DefaultValue));
            base.CommitChanges();
        }
	}
}
