/*
 * Keeps a view model for each named WPF toolbar and mirrors its Items into WPF controls.
 * AddToolBarsToDictionary must run first. It registers each bar of the tray by name, binds the
 * bar's IsEnabled to its model and listens to the model's item changes, then hosts each WinForms
 * strip of m_ToolStrips in the tray. After that, AddItem and RemoveItem only change model
 * collections, and OnItemsChanged builds or drops the matching controls through CreateControl.
 * Enabling and disabling act on the models and the WinForms strips together, either on all of them
 * or only on the bar named "Game".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using EditorFramework.MVVM.ViewModels;

namespace AlnoTix
{
    /// <summary>
    /// The toolbars of the WPF editor window: each named bar of the window's tray gets a view model,
    /// and the items added to it are shown as WPF controls.
    /// </summary>
    public partial class ToolBarService
    {
        /// <summary>
        /// Keyed by the WPF bar's Name; GetBar, RemoveItem and SetEnabled all work from this map.
        /// </summary>
        private readonly Dictionary<string, ToolBarViewModel> m_ToolBars = new Dictionary<string, ToolBarViewModel>();

        /// <summary>
        /// Takes over the named toolbars of the tray; the older WinForms bars are hosted in it too.
        /// </summary>
        public void AddToolBarsToDictionary(ToolBarTray toolBarTray)
        {
            // Registration happens before the strips are hosted, so a bar created below for a
            // strip gets no view model.
            foreach (ToolBar toolBar in toolBarTray.ToolBars)
            {
                AddToolBar(toolBar);
            }
            // An older WinForms bar goes at the end of the tray's bar of the same name, or into a
            // bar of its own.
            foreach (KeyValuePair<string, System.Windows.Forms.ToolStrip> strip in m_ToolStrips)
            {
                // A strip matches a bar by Name against its key. With no match, a new bar of that
                // name is appended to the tray.
                ToolBar toolBar = toolBarTray.ToolBars.FirstOrDefault(bar => bar.Name == strip.Key);
                if (toolBar == null)
                {
                    toolBar = new ToolBar { Name = strip.Key };
                    toolBarTray.ToolBars.Add(toolBar);
                }
                // The host goes after any controls already on the bar.
                toolBar.Items.Add(new WindowsFormsHost { Child = strip.Value });
            }
        }

        /// <summary>
        /// The bar of that name, or null.
        /// </summary>
        public ToolBarViewModel GetBar(string name)
        {
            ToolBarViewModel bar;
            // TryGetValue throws ArgumentNullException for a null name; any other unknown name
            // gives null.
            return m_ToolBars.TryGetValue(name, out bar) ? bar : null;
        }

        /// <summary>
        /// Adds the item to the named bar; items for an unknown bar are dropped.
        /// </summary>
        public void AddItem(ToolItemViewModel item, string toolBarName)
        {
            // An unknown name is silent: the item is neither added nor reported.
            ToolBarViewModel bar = GetBar(toolBarName);
            if (bar != null)
            {
                bar.Items.Add(item);
            }
        }

        /// <summary>
        /// Takes the item off whichever bar holds it.
        /// </summary>
        public void RemoveItem(ToolItemViewModel item)
        {
            // Removing from a bar that lacks the item does nothing, so the item leaves every bar
            // that holds it. Each actual removal triggers OnItemsChanged for that bar.
            foreach (ToolBarViewModel bar in m_ToolBars.Values)
            {
                bar.Items.Remove(item);
            }
        }

        public virtual void EnableUI()
        {
            SetEnabled(true, null);
        }

        public virtual void DisableUI()
        {
            SetEnabled(false, null);
        }

        /// <summary>
        /// Enables only the game bar, e.g. after a script break.
        /// </summary>
        public void EnableGameUI()
        {
            SetEnabled(true, "Game");
        }

        public void DisableGameUI()
        {
            SetEnabled(false, "Game");
        }

        /// <summary>
        /// A null onlyBar means every model and strip. Otherwise only the model whose Name, and the
        /// strip whose key, equals onlyBar is touched. For example, EnableGameUI sets only "Game"
        /// to true and leaves the others as they were.
        /// </summary>
        private void SetEnabled(bool enabled, string onlyBar)
        {
            foreach (ToolBarViewModel bar in m_ToolBars.Values)
            {
                if (onlyBar == null || bar.Name == onlyBar)
                {
                    bar.IsEnabled = enabled;
                }
            }
            foreach (KeyValuePair<string, System.Windows.Forms.ToolStrip> strip in m_ToolStrips)
            {
                if (onlyBar == null || strip.Key == onlyBar)
                {
                    strip.Value.Enabled = enabled;
                }
            }
        }

        private void AddToolBar(ToolBar toolBar)
        {
            // New models start enabled. A second bar with the same Name replaces the first in the
            // map, while the first bar stays bound to the old model.
            ToolBarViewModel bar = new ToolBarViewModel(toolBar.Name) { IsEnabled = true };
            m_ToolBars[bar.Name] = bar;
            BindingOperations.SetBinding(toolBar, UIElement.IsEnabledProperty, new Binding("IsEnabled") { Source = bar });
            // The handler captures this WPF bar, so model changes always reach the control they
            // were registered with.
            bar.Items.CollectionChanged += (sender, e) => OnItemsChanged(toolBar, e);
        }

        private static void OnItemsChanged(ToolBar toolBar, NotifyCollectionChangedEventArgs e)
        {
            // Reset clears every control of the bar, not only those made from items.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                toolBar.Items.Clear();
                return;
            }
            if (e.OldItems != null)
            {
                foreach (ToolItemViewModel item in e.OldItems)
                {
                    // Iterates over a copy because matches are removed from the collection being
                    // searched. A control matches its item through the DataContext set in
                    // CreateControl.
                    foreach (object control in new List<object>(toolBar.Items.Cast<object>()))
                    {
                        if ((control as FrameworkElement)?.DataContext == item)
                        {
                            toolBar.Items.Remove(control);
                        }
                    }
                }
            }
            if (e.NewItems != null)
            {
                // NewStartingIndex is the position in the model's Items and is used as the control
                // index. For example, adding two items at 1 to a bar with three controls inserts
                // them at 1 and 2. A negative index (-1 when the change has no position) or one
                // beyond Count sends the control to the end.
                int index = e.NewStartingIndex;
                foreach (ToolItemViewModel item in e.NewItems)
                {
                    FrameworkElement control = CreateControl(item);
                    if (index >= 0 && index <= toolBar.Items.Count)
                    {
                        toolBar.Items.Insert(index++, control);
                    }
                    else
                    {
                        toolBar.Items.Add(control);
                    }
                }
            }
        }

        /// <summary>
        /// The WPF control that shows a toolbar item, bound to its view model.
        /// </summary>
        private static FrameworkElement CreateControl(ToolItemViewModel item)
        {
            FrameworkElement control;
            // Types are tested from specific to general. Toggle and drop-down models are also
            // ToolButtonViewModels (ButtonContent accepts them), so testing ToolButtonViewModel
            // first would turn them into plain buttons.
            if (item is ToolSeparatorViewModel)
            {
                control = new Separator();
            }
            else if (item is DropDownToolButtonViewModel)
            {
                DropDownToolButtonViewModel dropDown = (DropDownToolButtonViewModel)item;
                // A drop-down becomes a Menu with one root entry. The root shows the button's
                // face, and its children come from the model's Items, each styled by
                // MenuItemStyle.
                MenuItem root = new MenuItem { Header = ButtonContent(dropDown), ToolTip = dropDown.ToolTipText, ItemsSource = dropDown.Items };
                root.ItemContainerStyle = MenuItemStyle();
                control = new Menu { Items = { root } };
            }
            else if (item is ToolToggleViewModel)
            {
                ToolToggleViewModel toggle = (ToolToggleViewModel)item;
                // The model itself is the command parameter, so one command can serve several
                // buttons.
                ToggleButton button = new ToggleButton { Content = ButtonContent(toggle), ToolTip = toggle.ToolTipText, Command = toggle.Command, CommandParameter = toggle };
                // TwoWay lets a click write the new state back to Checked, and a change of Checked
                // updates the button.
                button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked") { Source = toggle, Mode = BindingMode.TwoWay });
                AddRightClick(button, toggle);
                control = button;
            }
            else if (item is ToolButtonViewModel)
            {
                ToolButtonViewModel viewModel = (ToolButtonViewModel)item;
                Button button = new Button { Content = ButtonContent(viewModel), ToolTip = viewModel.ToolTipText, Command = viewModel.Command, CommandParameter = viewModel };
                AddRightClick(button, viewModel);
                control = button;
            }
            else
            {
                // Any other kind of item is shown as its name in a label.
                control = new Label { Content = item.Name };
            }
            // OnItemsChanged finds controls to remove by this DataContext.
            control.DataContext = item;
            // WPF also disables the control while its bar is disabled, whatever the item's Enabled
            // says.
            control.SetBinding(UIElement.IsEnabledProperty, new Binding("Enabled") { Source = item });
            return control;
        }

        private static object ButtonContent(ToolButtonViewModel viewModel)
        {
            // Text or image is chosen once, when the control is built. After that, only changes to
            // the image itself show through the binding.
            if (viewModel.ImageSource == null)
            {
                return viewModel.Name;
            }
            System.Windows.Controls.Image image = new System.Windows.Controls.Image { Width = 16, Height = 16 };
            image.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding("ImageSource") { Source = viewModel });
            return image;
        }

        private static void AddRightClick(ButtonBase button, ToolButtonViewModel viewModel)
        {
            // RightClickCommand is read at click time, so it may be set after the button exists;
            // when it is null the click does nothing.
            button.MouseRightButtonUp += (sender, e) => viewModel.RightClickCommand?.Execute(viewModel);
        }

        private static Style MenuItemStyle()
        {
            // The bindings have no Source, so each generated MenuItem binds to its own child item
            // as DataContext.
            Style style = new Style(typeof(MenuItem));
            style.Setters.Add(new Setter(HeaderedItemsControl.HeaderProperty, new Binding("Text")));
            style.Setters.Add(new Setter(MenuItem.CommandProperty, new Binding("Command")));
            style.Setters.Add(new Setter(MenuItem.IsCheckableProperty, new Binding("IsCheckable")));
            style.Setters.Add(new Setter(MenuItem.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay }));
            style.Setters.Add(new Setter(UIElement.IsEnabledProperty, new Binding("IsEnabled")));
            style.Setters.Add(new Setter(ItemsControl.ItemsSourceProperty, new Binding("Items")));
            style.Setters.Add(new Setter(FrameworkElement.ToolTipProperty, new Binding("ToolTipText")));
            return style;
        }
    }
}
