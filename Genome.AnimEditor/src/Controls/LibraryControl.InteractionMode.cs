/*
 * Selects how library items are used: clicked or dragged.
 */
using System.Windows.Forms;

namespace Genome.AnimEditor.Controls
{
	partial class LibraryControl
	{
		#region Nested Types
		public enum InteractionMode
		{
			Clicking = 1,
			Dragging
		}
		#endregion
	}
}
