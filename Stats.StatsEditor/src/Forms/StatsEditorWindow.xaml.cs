/*
 * Main stats editor window, built around a docking manager whose layout, window size and window
 * state are stored through SettingsManager. When the docking manager loads, the saved layout,
 * state and size are restored; later size and state changes are written back as they happen, and
 * the state before the current one is kept so it can be restored. Closing first asks the document
 * manager to close all documents and cancels if they cannot be closed. Then the window either
 * hides itself and its visible floating panes, which ShowAllWindows brings back, or saves the
 * layout and really closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelraLor;
using AlnoTix;
using Stats.StatsEditor.Documents;
using Xceed.Wpf.AvalonDock.Controls;

namespace Stats.StatsEditor.Forms
{
    /// <summary>
    ///     Interaction logic for StatsEditorWindow.xaml
    /// </summary>
    public partial class StatsEditorWindow
    {
        public bool            HideOnClose { get; set; } = true; // now we have to decide whether to hide or close the window

        WindowState m_CurrentWindowState;
        WindowState m_PrevWindowState;
        /// <summary>
        /// Floating panes hidden by HideAllWindows, remembered so ShowAllWindows can show the same
        /// ones again; the set records each pane once.
        /// </summary>
        readonly HashSet<LayoutFloatingWindowControl> m_HiddenFloatingWindows = new HashSet<LayoutFloatingWindowControl>();

        #region Constructors and Destructors

        public StatsEditorWindow()
        {
            InitializeComponent();

            SettingsManager.Instance.DockingManager = DockingManager;

            DockingManager.Loaded += (sender, args) =>
                                         {
                                             try
                                             {
                                                 SettingsManager.Instance.LoadLayout();
                                                 // A saved Minimized state is not restored, and -1
                                                 // for height or width is treated as no stored size,
                                                 // so the current size stays.
                                                 if (WindowState.Minimized != SettingsManager.Instance.MainWindowState)
                                                     WindowState = SettingsManager.Instance.MainWindowState;
                                                 if (-1.0d != SettingsManager.Instance.MainWindowHeight)
                                                     Height      = SettingsManager.Instance.MainWindowHeight;
                                                 if (-1.0d != SettingsManager.Instance.MainWindowWidth)
                                                     Width       = SettingsManager.Instance.MainWindowWidth;
                                             }
                                             catch(System.Exception e)
                                             {
                                                 ToolFramework.Instance.MessageService.PostErrorMessage(
                                                       $"[Stats Editor]: Failed to load layout. Reason: {e.Message}\nCall Stack:{e.StackTrace}");
                                             }
                                         };

            //to fix the bug: the new window cannot do Ctrl+V if the current window has been switched from the main window to the new window
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);

            StateChanged += OnStateChanged;
            SizeChanged += OnSizeChanged;

            // Both fields start equal, so RestorePrevWindowState changes nothing until the state
            // first changes.
            m_CurrentWindowState = m_PrevWindowState = WindowState;


            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) => { Close();}, (sender, args) => { args.CanExecute = true; }));
        }
        #endregion
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SettingsManager.Instance.MainWindowHeight = this.Height;
            SettingsManager.Instance.MainWindowWidth = this.Width;
        }

        private void OnStateChanged(object o, System.EventArgs eventArgs)
        {
            // Skipping repeated notices for the same state keeps the previous state meaningful;
            // for example, Normal then Maximized leaves previous Normal and current Maximized.
            if (m_CurrentWindowState != WindowState)
            {
                m_PrevWindowState = m_CurrentWindowState;
                m_CurrentWindowState = WindowState;
                SettingsManager.Instance.MainWindowState = m_CurrentWindowState;
            }
        }

        public void RestorePrevWindowState() => WindowState = m_PrevWindowState;

         protected override void OnClosing(CancelEventArgs args)
		{
			// If CanBeClosed then returns false, the close is cancelled before either hiding or
			// saving the layout happens.
			StatsEditorDocumentManager.Instance.CloseAll (IsVisible);

			bool canBeClosed = StatsEditorDocumentManager.Instance.CanBeClosed ();

			if (!canBeClosed) {
				args.Cancel = true;
				return;
			}

			if (HideOnClose) {
				// Cancelling turns the close into a hide, so the window and its panes survive and
				// can be shown again.
				args.Cancel = true;
				HideAllWindows ();
			} else {
				try {
					SettingsManager.Instance.SaveLayout ();
				} catch (System.Exception exception) {
					ToolFramework.Instance.MessageService.PostErrorMessage (
						string.Format ("[Stats Editor]: Failed to save layout. Reason: {0}\nCall Stack:{1}",
							exception.Message, exception.StackTrace));
				}
			}
			base.OnClosing (args);
		}

	    public void HideAllWindows()
	    {
		    foreach (var wnd in this.DockingManager.FloatingWindows.Where(wnd => wnd.IsVisible))
		    {
			    wnd.Hide();
			    m_HiddenFloatingWindows.Add(wnd);
		    }
		    Hide();
	    }

        public void ShowAllWindows()
		{
			// Only windows still owned by the docking manager are shown, and the set is cleared
			// afterwards.
			foreach (var wnd in m_HiddenFloatingWindows)
			{
				if (this.DockingManager.FloatingWindows.Contains(wnd))
				{
					wnd.Show();
				}
			}
			m_HiddenFloatingWindows.Clear();

			Show();
		}
    }
}
