/*
 * Base control for a graph item. It keeps the view model's Width and Height matched to the
 * control's rendered size. It wires an optional in-place caption editor so that finishing an edit
 * commits the view model, while cancelling resyncs it with its model. Its Bounds come from the
 * templated parent, which must be a GraphItemPresenter.
 */
using System.Windows;
using System.Windows.Controls;
using UiLibrary.MVVM.Controls;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace GraphLibrary.MVVM.Views.GraphItems
{
    public class GraphItemView : Control
    {
        /// <summary>
        /// Binds two-way by default, so a binding such as IsSelected="{Binding ...}" writes
        /// selection changes back to its source without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(GraphItemView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Part.
        /// The caption that should be displayed in the item. Typically this displays it's internal value.
        /// Clicking it should make it editable. It should be of type <see cref="InPlaceTextEditor" />.
        /// </summary>
        private InPlaceTextEditor Caption { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance supports automatic layout.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance supports automatic layout; otherwise, <c>false</c>.
        /// </value>
        public virtual bool SupportsAutoLayout => false;

        /// <summary>
        /// Throws when the templated parent is not a GraphItemPresenter, and also when it is null.
        /// </summary>
        public Rect Bounds => ((GraphItemPresenter)TemplatedParent).Bounds;

        static GraphItemView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphItemView), new FrameworkPropertyMetadata(typeof(GraphItemView)));
        }

        public GraphItemView()
        {
            // Subscribed once per instance; the handler below copies each new rendered size into
            // the view model.
            SizeChanged += OnSizeChanged;
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template can be applied more than once. Unhooking the previous editor first
            // keeps one template from leaving its handlers attached to the old editor, and keeps a
            // reused editor from getting duplicate handlers.
            if (Caption != null)
            {
                Caption.EditingCancelled -= CaptionOnEditingCancelled;
                Caption.EditingCompleted -= CaptionOnEditingCompleted;
            }

            // A template without PART_EditableCaption is allowed; Caption is then null and no edit
            // events are handled.
            Caption = (InPlaceTextEditor)GetTemplateChild("PART_EditableCaption");

            if (Caption != null)
            {
                Caption.EditingCompleted += CaptionOnEditingCompleted;
                Caption.EditingCancelled += CaptionOnEditingCancelled;
            }
        }

        private void CaptionOnEditingCompleted(object sender, System.EventArgs eventArgs)
        {
            GraphItemViewModel viewModel = DataContext as GraphItemViewModel;
            viewModel?.CommitChanges();
        }

        private void CaptionOnEditingCancelled(object sender, System.EventArgs eventArgs)
        {
            GraphItemViewModel viewModel = DataContext as GraphItemViewModel;
            // A cancelled edit calls SyncToModel, where a completed edit calls CommitChanges.
            viewModel?.SyncToModel();
        }
        
        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            GraphItemViewModel viewModel = DataContext as GraphItemViewModel;
            if (viewModel != null)
            {
                // The view model stores float sizes, so the double actual sizes are narrowed here.
                viewModel.Width = (float)ActualWidth;
                viewModel.Height = (float)ActualHeight;
            }
        }
    }
}
