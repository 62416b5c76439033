namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.States
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    /// <summary>
    /// State view model for EntryState models, paired through DataModelType. It inherits the
    /// optional transition socket from BaseStateViewModel and adds nothing.
    /// </summary>
    [DataModelType(typeof(DataModel.StateMachine.States.EntryState))]
    public sealed class EntryStateViewModel : BaseStateViewModel
    {
        public EntryStateViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
