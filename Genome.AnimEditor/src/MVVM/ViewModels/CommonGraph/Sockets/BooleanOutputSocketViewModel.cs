/*
 * View-model for a boolean output socket; it adds no behaviour and only maps BooleanOutputSocket
 * to its view through the attribute.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using GraphLibrary.MVVM.ViewModels;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels.Sockets;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

	[DataModelType(typeof(BooleanOutputSocket))]
	public sealed class BooleanOutputSocketViewModel : OutputSocketViewModel
	{
		public BooleanOutputSocketViewModel(BooleanOutputSocket socketModel, GraphItemViewModel owner)
			: base(socketModel, owner)
		{
		}
	}
}
