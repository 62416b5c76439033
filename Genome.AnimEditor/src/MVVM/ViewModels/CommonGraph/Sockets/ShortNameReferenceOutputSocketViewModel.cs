/*
 * View-model for a ShortNameReference output socket; it adds no behaviour beyond its base class.
 * The attribute links the ShortNameReferenceOutputSocket model type to this view.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using GraphLibrary.MVVM.ViewModels;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels.Sockets;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    /// <summary>
    /// This class is for graphs made for ShortNameReferences.
    /// </summary>
    [DataModelType(typeof(ShortNameReferenceOutputSocket))]
    public sealed class ShortNameReferenceOutputSocketViewModel : OutputSocketViewModel
    {
        public ShortNameReferenceOutputSocketViewModel(ShortNameReferenceOutputSocket socketModel, GraphItemViewModel owner)
			: base(socketModel, owner)
		{
		}
    }
}
