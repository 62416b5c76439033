/*
 * Builds the sidebar UI in code. A button bar (lock toggle, check-out, close) and a hosted
 * WinForms ToolStrip are docked at the top, and a WPF property grid fills the rest. Three
 * dependency properties drive the UI through bindings whose source is the panel itself: the lock
 * toggle writes IsSelectionLocked back two-way, while NeedsCheckout and ShowWinFormsToolStrip only
 * switch visibility. The owner wires behaviour by assigning CheckoutCommand and CloseCommand,
 * which go straight to the buttons. It pushes content through SetSelectedObjects, which replaces
 * the grid's selection. The panel does not read IsSelectionLocked itself, so honouring the lock
 * falls to the caller of SetSelectedObjects.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace EditorFramework.Sidebar
{
    /// <summary>
    /// The sidebar: a property grid over the selected objects, with a lock that keeps the shown
    /// selection, a check-out button shown while the selection needs a check-out, a close button,
    /// and a WinForms tool strip for tools that plugins add.
    /// </summary>
    public class SidebarPanel : UserControl
    {
        /// <summary>
        /// Two-way by default, so an outside binding also receives the value when the user flips
        /// the lock toggle.
        /// </summary>
        public static readonly DependencyProperty IsSelectionLockedProperty = DependencyProperty.Register(
            "IsSelectionLocked", typeof(bool), typeof(SidebarPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty NeedsCheckoutProperty = DependencyProperty.Register(
            "NeedsCheckout", typeof(bool), typeof(SidebarPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowWinFormsToolStripProperty = DependencyProperty.Register(
            "ShowWinFormsToolStrip", typeof(bool), typeof(SidebarPanel), new PropertyMetadata(false));

        private readonly PropertyGrid m_PropertyGrid = new PropertyGrid();
        private readonly Button m_CheckoutButton = new Button { Content = "Check out" };
        private readonly Button m_CloseButton = new Button { Content = "Close" };

        public SidebarPanel()
        {
            // Created before the host below, which takes it as its child; callers add tool items
            // to this same instance through WinFormsToolStrip.
            WinFormsToolStrip = new System.Windows.Forms.ToolStrip();

            ToggleButton lockButton = new ToggleButton { Content = "Lock", ToolTip = "Keep showing the current selection" };
            lockButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelectionLocked") { Source = this, Mode = BindingMode.TwoWay });
            // BooleanToVisibilityConverter maps false to Collapsed, so the button takes no space
            // in the bar until a check-out is needed.
            m_CheckoutButton.SetBinding(VisibilityProperty, new Binding("NeedsCheckout") { Source = this, Converter = new BooleanToVisibilityConverter() });

            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(lockButton);
            bar.Children.Add(m_CheckoutButton);
            bar.Children.Add(m_CloseButton);
            DockPanel.SetDock(bar, Dock.Top);

            WindowsFormsHost toolStripHost = new WindowsFormsHost { Child = WinFormsToolStrip };
            // Same mapping: the tool strip host stays collapsed until ShowWinFormsToolStrip is set
            // to true.
            toolStripHost.SetBinding(VisibilityProperty, new Binding("ShowWinFormsToolStrip") { Source = this, Converter = new BooleanToVisibilityConverter() });
            DockPanel.SetDock(toolStripHost, Dock.Top);

            // Children dock in insertion order: the bar and then the tool strip go to the top, and
            // the property grid, added last with no dock, fills the remaining space because
            // LastChildFill defaults to true.
            DockPanel panel = new DockPanel();
            panel.Children.Add(bar);
            panel.Children.Add(toolStripHost);
            panel.Children.Add(m_PropertyGrid);
            Content = panel;
        }

        public bool IsSelectionLocked
        {
            get { return (bool)GetValue(IsSelectionLockedProperty); }
            set { SetValue(IsSelectionLockedProperty, value); }
        }

        public bool NeedsCheckout
        {
            get { return (bool)GetValue(NeedsCheckoutProperty); }
            set { SetValue(NeedsCheckoutProperty, value); }
        }

        public bool ShowWinFormsToolStrip
        {
            get { return (bool)GetValue(ShowWinFormsToolStripProperty); }
            set { SetValue(ShowWinFormsToolStripProperty, value); }
        }

        public System.Windows.Forms.ToolStrip WinFormsToolStrip { get; }

        /// <summary>
        /// Stored on the button itself, so the command's CanExecute also enables or disables the
        /// button, and null leaves it with no action.
        /// </summary>
        public ICommand CheckoutCommand
        {
            get { return m_CheckoutButton.Command; }
            set { m_CheckoutButton.Command = value; }
        }

        public ICommand CloseCommand
        {
            get { return m_CloseButton.Command; }
            set { m_CloseButton.Command = value; }
        }

        /// <summary>
        /// Shows the given objects in the property grid.
        /// </summary>
        public void SetSelectedObjects(IEnumerable selection)
        {
            // Clearing first makes the new objects replace the old ones rather than join them; an
            // empty sequence leaves the grid with no selection.
            m_PropertyGrid.SelectedObjects.Clear();
            foreach (object selected in selection)
            {
                m_PropertyGrid.SelectedObjects.Add(selected);
            }
        }

        public void ClearSelectedObjects()
        {
            m_PropertyGrid.SelectedObjects.Clear();
        }
    }
}
