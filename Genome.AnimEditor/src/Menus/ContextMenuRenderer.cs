using System.Windows.Forms;

namespace Genome.AnimEditor.Menus
{
    /// <summary>
    /// Renderer shared by the editor's context menus, painting them in the current style.
    /// </summary>
    internal sealed class ContextMenuRenderer : ToolStripProfessionalRenderer
    {
        public static ContextMenuRenderer Instance { get; } = new ContextMenuRenderer();

        private ContextMenuRenderer() : base(new ContextMenuColorTable())
        {
            RoundedEdges = false;
        }
    }
}
