/*
 * WPF page that forms the editor window's content. It exposes the docking manager, the top toolbar
 * tray and a Windows Forms menu strip, all defined in its markup. SetStatusBar places a Windows
 * Forms control into the status bar host, docked to fill it.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock;

namespace EditorFramework.Windows
{
  /// <summary>
  /// Interaction logic for EditorWindow.xaml
  /// </summary>
  public partial class EditorWindowContent : Page
  {
    public EditorWindowContent()
    {
      InitializeComponent();
    }

    public DockingManager DockingManager
    {
      get { return m_DockingManager; }
    }

    public System.Windows.Controls.ToolBarTray TopToolBarTray { get { return m_TopToolBarTray; } }

    public System.Windows.Forms.MenuStrip MainMenu { get { return m_MenuStrip; } }

    public void SetStatusBar(System.Windows.Forms.Control statusBarControl)
    {
      statusBarControl.Dock = System.Windows.Forms.DockStyle.Fill;
      m_StatusBarHost.Child = statusBarControl;
    }
  }
}
