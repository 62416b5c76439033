/*
 * Code-behind for the analyzer window. After InitializeComponent builds the XAML elements, the
 * constructor runs the view model's LoadedCommand once the window raises Loaded. It then adds two
 * window-level key bindings that call into the minimap control: Ctrl+A selects all triggers and
 * Escape deselects them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraLor.Commands;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Panel = System.Windows.Controls.Panel;
using TextBox = System.Windows.Controls.TextBox;
using ToolStripMenuItem = System.Windows.Controls.MenuItem;

namespace EoCUI.TEAnalyzer.Forms
{
    /// <summary>
    ///     Interaction logic for TEAnalyzerWindow.xaml
    /// </summary>
    public partial class TEAnalyzerWindow : Window
    {
        public TEAnalyzerWindow()
        {
            // Must run before anything touches m_Minimap, which this call assigns from the XAML.
            InitializeComponent();
            // The view model's data is read once the window is up.
            Loaded += (sender, e) => (DataContext as EoCUI.TEAnalyzer.MVVM.ViewModels.TEAnalyzerViewModel)?.LoadedCommand.Execute(null);
            
            {
                // The lambda reads m_Minimap only when the key is pressed, not when the binding is
                // created.
                this.InputBindings.Add(new KeyBinding(new DelegateCommand(execute: execute =>
                {
                    this.m_Minimap.SelectAllTriggers();
                }), new KeyGesture(Key.A, ModifierKeys.Control)));
            }
            {
                // Escape is bound with no modifier keys, so the plain key clears the selection.
                this.InputBindings.Add(new KeyBinding(new DelegateCommand(execute: execute =>
                {
                    this.m_Minimap.DeSelectAllTriggers();
                }), new KeyGesture(Key.Escape)));
            }
        }
    }

    
}
