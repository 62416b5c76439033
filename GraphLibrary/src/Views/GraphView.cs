/*
 * Windows Forms document view that embeds the WPF compound graph editor in a host built from its
 * document and filling the view; ReleaseConnection (returns false) and HandleMouseWheel (does
 * nothing) are overridable defaults.
 */
using UiLibrary.Documents;
using UiLibrary.Views;
using System.Windows.Forms;
using GraphLibrary.Documents;
using BelraLor.Graph;

namespace GraphLibrary.Views
{
    public class GraphView : DocumentView
    {
        protected CompoundGraphWinformsHost CompoundGraphViewHost;

        public virtual bool ReleaseConnection(Connection connection) { return false; }

        protected GraphView(Document document) : base (document)
        {
            InitializeView();
        }

        private void InitializeView()
        {
            // A working document that is not a GraphDocument becomes null here, so the host
            // constructor throws ArgumentNullException.
            CompoundGraphViewHost = new CompoundGraphWinformsHost(WorkingDocument as GraphDocument)
            {
                Dock = DockStyle.Fill
            };
            Controls.Add(CompoundGraphViewHost);
        }

        public virtual void HandleMouseWheel(object sender, MouseEventArgs e)
        {
        }
    }
}
