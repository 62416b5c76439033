/*
 * View-model for an execution link in the event graph; it adds nothing to LinkViewModel and exists
 * to map the ExecLink model through the attribute.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Links
{
    using GraphLibrary.MVVM.ViewModels;
    using Genome.DataModel.EventGraph.Links;
    using GraphLibrary.MVVM.ViewModels.Links;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using BelraLor.Graph;


    [DataModelType(typeof(ExecLink))]
	public sealed class ExecLinkViewModel : LinkViewModel
	{
        public ExecLinkViewModel(GraphViewModel owner, ExecLink model)
            : base(owner, model)
		{
		}
	}
}
