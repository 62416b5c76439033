/*
 * Supplies the output socket view model for a Vector3OutputSocket, tied to it by the DataModelType
 * attribute. It has no editable default value and leaves all behaviour to OutputSocketViewModel.
 */
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(Vector3OutputSocket))]
    public sealed class Vector3OutputSocketViewModel : OutputSocketViewModel
    {
        public Vector3OutputSocketViewModel(Vector3OutputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }

}
