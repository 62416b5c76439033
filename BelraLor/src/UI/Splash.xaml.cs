/*
 * A splash window that shows the entry assembly's product version and lets any thread update a
 * status line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;

namespace BelraLor.UI
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window
    {
        public Splash()
        {
            InitializeComponent();

            // GetEntryAssembly can return null, and the version label then keeps its default
            // content.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                m_VersionText.Content = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            }
        }

        public void SetInfoText(String text)
        {
            if (!String.IsNullOrEmpty(text))
            {
                // Queued on the window's own UI thread without blocking the caller; null or empty
                // text is ignored, so the previous text stays.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    m_InfoText.Content = text;
                }));
            }
        }
    }
}
