/*
 * Supplies the output socket view model for a StringOutputSocket, tied to it by the DataModelType
 * attribute. It has no editable default value and leaves all behaviour to OutputSocketViewModel.
 */
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(StringOutputSocket))]
    public sealed class StringOutputSocketViewModel : OutputSocketViewModel
    {
        public StringOutputSocketViewModel(StringOutputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }

}
