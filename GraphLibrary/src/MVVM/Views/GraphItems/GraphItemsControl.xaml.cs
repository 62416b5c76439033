/*
 * Shows graph item view models, each inside a GraphItemPresenter container. Callers get the items
 * typed as GraphItemViewModel, or they can walk the generated containers to reach the
 * GraphItemView inside each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor;

namespace GraphLibrary.MVVM.Views.GraphItems
{
    public partial class GraphItemsControl : ItemsControl
    {
        static GraphItemsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphItemsControl), new FrameworkPropertyMetadata(typeof(GraphItemsControl)));
        }
        
        public GraphItemsControl()
        {
            InitializeComponent();
            // Keeps this items control from taking keyboard focus itself.
            Focusable = false;
        }

        /// <summary>
        /// Hides the inherited Items behind a typed view. The cast runs lazily and throws
        /// InvalidCastException during enumeration if any item is not a GraphItemViewModel.
        /// </summary>
        public IEnumerable<GraphItemViewModel> Items => base.Items.Cast<GraphItemViewModel>();

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GraphItemPresenter();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GraphItemPresenter;
        }
        
        public IEnumerable<GraphItemPresenter> GetGraphItems()
        {
            var index = 0;
            GraphItemPresenter presenter;
            // Walks indices from 0 until ContainerFromIndex returns null, either past the last
            // item or at the first item that has no generated container.
            while ((presenter = (GraphItemPresenter)ItemContainerGenerator.ContainerFromIndex(index++)) != null)
            {
                yield return presenter;
            }
            
        }

        public IEnumerable<GraphItemView> GetGraphItemsViews()
        {
            // Maps each presenter through GetChildOfType lazily, so the views match the containers
            // present when the result is enumerated.
            return GetGraphItems().Select(item => item.GetChildOfType<GraphItemView>());
        }
    }
}
