/*
 * Supplies the output socket view model for an IntegerOutputSocket, tied to it by the
 * DataModelType attribute. It has no editable default value and leaves all behaviour to
 * OutputSocketViewModel.
 */
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(IntegerOutputSocket))]
    public sealed class IntegerOutputSocketViewModel : OutputSocketViewModel
    {
        public IntegerOutputSocketViewModel(IntegerOutputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }

}
