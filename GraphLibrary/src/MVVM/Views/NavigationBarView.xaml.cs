using System.Windows.Controls;
using System.Windows.Input;
using BelraLor;

namespace GraphLibrary.MVVM.Views
{
    /// <summary>
    /// Interaction logic for NavigationBarView.xaml.
    /// </summary>
    public partial class NavigationBarView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationBarView"/> class.
        /// </summary>
        public NavigationBarView()
        {
            InitializeComponent();

            // add input bindings to compound graph
            // in order to process key strokes independent of whether the nav bar is focused or not
            // https://stackoverflow.com/questions/1324153/input-bindings-on-user-control-not-activated-when-the-control-does-not-have-foc
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // add input bindings
            var compoundGraphView = this.GetParentOfType<CompoundGraphView>();
            // Copies the key bindings to the ancestor CompoundGraphView so Alt+Left and Alt+Right
            // work without the nav bar having focus. Throws when there is no such ancestor, and
            // Loaded firing again adds the bindings again.
            foreach(InputBinding inputBinding in InputBindings)
            {
                compoundGraphView.InputBindings.Add(inputBinding);
            }
        }
    }
}
