/*
 * Supplies the output socket view model for a FixedStringOutputSocket, tied to it by the
 * DataModelType attribute. It has no editable default value and leaves all behaviour to
 * OutputSocketViewModel.
 */
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(FixedStringOutputSocket))]
    public sealed class FixedStringOutputSocketViewModel : OutputSocketViewModel
    {
        public FixedStringOutputSocketViewModel(FixedStringOutputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }

}
