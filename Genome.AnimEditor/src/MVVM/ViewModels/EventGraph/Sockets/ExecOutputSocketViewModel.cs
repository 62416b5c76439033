/*
 * Output socket view model for ExecOutputSocket models, paired through DataModelType. The
 * constructor takes only an ExecOutputSocket and otherwise relies on OutputSocketViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Sockets
{
    using DataModel.EventGraph.Sockets;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    [DataModelType(typeof(ExecOutputSocket))]
    public sealed class ExecOutputSocketViewModel : OutputSocketViewModel
    {
        public ExecOutputSocketViewModel(ExecOutputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }
}
