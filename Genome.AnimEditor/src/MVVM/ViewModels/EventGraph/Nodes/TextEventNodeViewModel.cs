/*
 * Mirrors a TextEventNode's TextEventValue in an editable property that raises change
 * notifications, and writes edits back through the document's command stack. InitializeFromModel
 * and SyncToModel both copy the model's value into the property, which discards any edit not yet
 * committed. CommitChanges issues a ChangeTextEventValueCommand only when the property differs
 * from the model, and then runs the base commit.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using Commands;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    using UiLibrary.Commands;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.TextEventNode))]
    public sealed class TextEventNodeViewModel : GraphItemViewModel
    {
        /// <summary>
        /// Holds the edited text until CommitChanges. It is empty until the model's value is copied
        /// in.
        /// </summary>
        private string textEventValue = string.Empty;

        public TextEventNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }

        protected override void InitializeFromModel()
        {
            base.InitializeFromModel();

            this.TextEventValue = this.TextEventNode.TextEventValue;
        }

        /// <summary>
        /// The cast throws if the underlying model is not a TextEventNode.
        /// </summary>
        public DataModel.EventGraph.Nodes.TextEventNode TextEventNode => (DataModel.EventGraph.Nodes.TextEventNode)base.GraphItemModel;

        public string TextEventValue
        {
            get
            {
                return this.textEventValue;
            }

            set
            {
                // Notifies only on a real change, so syncing an unchanged value raises no
                // PropertyChanged.
                if (this.textEventValue != value)
                {
                    this.textEventValue = value;
                    this.OnPropertyChanged(nameof(this.TextEventValue));
                }
            }
        }

        public override void SyncToModel()
        {
            base.SyncToModel();

            this.TextEventValue = this.TextEventNode.TextEventValue;
        }

        public override void CommitChanges()
        {
            // No command is issued when the text matches the model, but the base commit still runs
            // in both cases.
            if (!this.TextEventValue.Equals(this.TextEventNode.TextEventValue))
            {
                this.GraphViewModel.Document.Commands.Do(
                    new ChangeTextEventValueCommand(this.TextEventNode, this.TextEventValue));
            }

            base.CommitChanges();
        }
    }
}
