/*
 * View-model for a float output socket; it adds no behaviour and only maps FloatOutputSocket to
 * its view through the attribute.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using GraphLibrary.MVVM.ViewModels;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels.Sockets;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

	[DataModelType(typeof(FloatOutputSocket))]
	public sealed class FloatOutputSocketViewModel : OutputSocketViewModel
	{
		public FloatOutputSocketViewModel(FloatOutputSocket socketModel, GraphItemViewModel owner)
			: base(socketModel, owner)
		{
		}
	}
}
