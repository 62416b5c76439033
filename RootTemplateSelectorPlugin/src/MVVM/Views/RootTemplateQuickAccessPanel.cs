
namespace RootTemplateSelectorPlugin.MVVM.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlnoTix;
    using UiLibrary;
    using ViewModels;

    /// <summary>
    /// Provides a panel that lists the Favorites and Recents <see cref="Entity"/>s.
    /// </summary>
    public sealed class RootTemplateQuickAccessPanel : Control
    {
        // XAML Type dependency properties
        public static readonly DependencyProperty SelectCommandProperty = DependencyProperty.Register(nameof(SelectCommand), typeof(ICommand), typeof(RootTemplateQuickAccessPanel), new PropertyMetadata(null));
        /// <summary>
        /// Both commands are only stored for template bindings; this class never invokes them.
        /// </summary>
        public static readonly DependencyProperty ModifyFavouriteCommandProperty = DependencyProperty.Register(nameof(ModifyFavouriteCommand), typeof(ICommand), typeof(RootTemplateQuickAccessPanel), new PropertyMetadata(null));

        // XAML Type getters and setters for each dependency property
        public ICommand SelectCommand
        {
            get => (ICommand)GetValue(SelectCommandProperty);
            set => SetValue(SelectCommandProperty, value);
        }

        public ICommand ModifyFavouriteCommand
        {
            get => (ICommand)GetValue(ModifyFavouriteCommandProperty);
            set => SetValue(ModifyFavouriteCommandProperty, value);
        }

        // Dependency property for Selected entity events
        public static readonly DependencyProperty SelectedRootTemplateProperty = DependencyProperty.Register(nameof(SelectedRootTemplate), typeof(Entity), typeof(RootTemplateQuickAccessPanel), new PropertyMetadata(null, SelectedRootTemplatePropertyChangedCallback));
        /// <summary>
        /// Raised from the property-changed callback, so it fires only when the value really
        /// changes. Re-selecting the same entity raises nothing.
        /// </summary>
        public event EventHandler SelectedChanged;

        // This static callback will invoke SelectedChanged on the appropriate type instance. It'll reject if the object is not the correct type.
        private static void SelectedRootTemplatePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as RootTemplateQuickAccessPanel)?.SelectedChanged?.Invoke(sender, EventArgs.Empty);
        }

        // Dependency property getter and setter
        public Entity SelectedRootTemplate
        {
            // Changes from bindings or code also raise SelectedChanged, which the selector treats
            // as a completed selection.
            get => (Entity)GetValue(SelectedRootTemplateProperty);
            set => SetValue(SelectedRootTemplateProperty, value);
        }

        static RootTemplateQuickAccessPanel() => DefaultStyleKeyProperty.OverrideMetadata(typeof(RootTemplateQuickAccessPanel), new FrameworkPropertyMetadata(typeof(RootTemplateQuickAccessPanel)));

        // Default constructor: will create the viewmodel as soon as possible to alleviate binding issues.
        public RootTemplateQuickAccessPanel() => DataContext = new RootTemplateQuickAccessViewModel();
    }
}
