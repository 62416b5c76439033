// Stand-in for the AvalonDock floating window: a WPF window holding one floated layout content.
using System.ComponentModel;
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>
    /// Shows a floated content. Closing the window by the user hides an anchorable and closes a
    /// document; docking the content back closes the window without that.
    /// </summary>
    public class LayoutFloatingWindowControl : Window
    {
        private bool m_Closing;

        internal LayoutFloatingWindowControl(LayoutContent model)
        {
            Model = model;
            Title = model.Title;
            Content = model.Content;
            Width = 300;
            Height = 400;
            ShowInTaskbar = false;
        }

        public LayoutContent Model { get; private set; }

        internal void CloseFromModel()
        {
            Content = null;
            if (m_Closing)
                return;
            m_Closing = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel || m_Closing)
                return;

            m_Closing = true;
            var anchorable = Model as LayoutAnchorable;
            if (anchorable != null)
                anchorable.Hide();
            else
                Model.Close();

            // A content that refused to close keeps its window.
            if (Model.IsFloating)
            {
                m_Closing = false;
                e.Cancel = true;
            }
        }
    }
}
