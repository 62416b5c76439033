using System;
using System.Threading;
using System.Windows.Forms;

namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// A small progress window for long scans. CreateThreaded runs it on a thread of its own, so
    /// it keeps drawing while the caller's thread is busy.
    /// </summary>
    public class ProgressBarWindow : Form
    {
        private readonly ProgressBar m_ProgressBar;

        public ProgressBarWindow()
        {
            Text = "Please wait...";
            Width = 400;
            Height = 80;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            m_ProgressBar = new ProgressBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100 };
            Controls.Add(m_ProgressBar);
        }

        /// <summary>
        /// The fraction done, 0 to 1 (values outside are clamped).
        /// </summary>
        public void SetProgress(float fraction)
        {
            m_ProgressBar.Value = (int)(Math.Max(0.0f, Math.Min(1.0f, fraction)) * 100.0f);
        }

        /// <summary>
        /// Opens the window on its own thread and returns the handle the caller reports progress
        /// through.
        /// </summary>
        public static ProgressBarWindowWrapper CreateThreaded()
        {
            return new ProgressBarWindowWrapper();
        }
    }

    /// <summary>
    /// The caller's side of a threaded progress window: every call is passed to the window's
    /// thread. Where no window can be shown the calls do nothing.
    /// </summary>
    public class ProgressBarWindowWrapper
    {
        private ProgressBarWindow m_Window;
        private readonly ManualResetEvent m_Created = new ManualResetEvent(false);

        public ProgressBarWindowWrapper()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    m_Window = new ProgressBarWindow();
                    m_Window.HandleCreated += (sender, e) => m_Created.Set();
                    Application.Run(m_Window);
                }
                catch (Exception)
                {
                    m_Window = null;
                }
                m_Created.Set();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            m_Created.WaitOne();
        }

        public void SetProgressValuePercentage(float fraction)
        {
            Post(window => window.SetProgress(fraction));
        }

        public void Close()
        {
            Post(window => window.Close());
        }

        private void Post(Action<ProgressBarWindow> action)
        {
            ProgressBarWindow window = m_Window;
            if (window == null || window.IsDisposed || !window.IsHandleCreated)
                return;
            try
            {
                window.BeginInvoke(action, window);
            }
            catch (InvalidOperationException)
            {
                // The window closed in between.
            }
        }
    }
}
