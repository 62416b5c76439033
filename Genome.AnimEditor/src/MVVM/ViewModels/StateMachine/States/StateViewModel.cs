namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.States
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    /// <summary>
    /// State view model for State models, paired through DataModelType. It inherits the optional
    /// transition socket from BaseStateViewModel and adds nothing.
    /// </summary>
    [DataModelType(typeof(DataModel.StateMachine.States.State))]
    public sealed class StateViewModel : BaseStateViewModel
    {
        public StateViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
