/*
 * Input socket view model for ExecInputSocket models, paired through DataModelType. The
 * constructor takes only an ExecInputSocket and otherwise relies on InputSocketViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Sockets
{
    using DataModel.EventGraph.Sockets;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    [DataModelType(typeof(ExecInputSocket))]
    public sealed class ExecInputSocketViewModel : InputSocketViewModel
    {
        public ExecInputSocketViewModel(ExecInputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }
}
