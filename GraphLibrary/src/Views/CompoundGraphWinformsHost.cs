using System;
using GraphLibrary.Documents;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.Views;

namespace GraphLibrary.Views
{
    /// <summary>
    /// The designer attributes let the WinForms designer handle this ElementHost subclass.
    /// </summary>
    [System.ComponentModel.Designer("System.Windows.Forms.Design.ControlDesigner, System.Design")]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("System.ComponentModel.Design.Serialization.TypeCodeDomSerializer , System.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public class CompoundGraphWinformsHost : System.Windows.Forms.Integration.ElementHost
    {
        /// <summary>
        /// Gets the compound graph view - the main part the graph editor that user can see and work with.
        /// </summary>
        public CompoundGraphView CompoundGraphView => (CompoundGraphView)Child;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundGraphWinformsHost"/> class.
        /// </summary>
        /// <param name="document">The document that contains graph model.</param>
        public CompoundGraphWinformsHost(GraphDocument document)
        {
            // A null document is rejected here before a view model is built from it.
            if(document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            // Add CompoundGraphView into ElementHost
            Child = new CompoundGraphView()
            {
                DataContext = new CompoundGraphViewModel(document)
            };
        }
    }
}
