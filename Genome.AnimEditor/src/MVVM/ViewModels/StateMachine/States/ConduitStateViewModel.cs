namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.States
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    /// <summary>
    /// State view model for ConduitState models, paired through DataModelType. It inherits the
    /// optional transition socket handling from BaseStateViewModel and adds nothing.
    /// </summary>
    [DataModelType(typeof(DataModel.StateMachine.States.ConduitState))]
    public sealed class ConduitStateViewModel : BaseStateViewModel
    {
        public ConduitStateViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
