/*
 * A borderless popup window with no taskbar entry that the caller positions by hand. It hosts a
 * library control bound to one animation blueprint document and fills its list at construction.
 * Mouse wheel events that reach the window are handed to that control.
 */
namespace Genome.AnimEditor.Menus
{
	using Controls;
	using Documents;
	using System.Drawing;
	using System.Windows.Forms;
	using UiLibrary.Styles;

	internal class LibraryContextMenu : BaseContextMenu
	{
		/// <summary>
		/// Public so that derived menus can set a filter, refill the list and subscribe to its
		/// click event.
		/// </summary>
		public readonly LibraryControl Library = new LibraryControl(LibraryControl.InteractionMode.Clicking);

		public LibraryContextMenu(AnimationBlueprintDocument document)
		{
			SuspendLayout();

			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			DoubleBuffered = true;
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;

			AutoScaleMode = AutoScaleMode.None;
			Font = new Font(@"Segoe UI", 8f);
			Name = "LibraryContextForm";

			Library.Dock = DockStyle.Fill;
			Library.ActiveDocument = document;
			Library.PopulateLibraryList();

			Controls.Add(Library);

			ResumeLayout();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Write-only: the one value sets both the current bounds and the maximized bounds.
		/// </summary>
		public Rectangle MaxBounds
		{
			set
			{
				Bounds = value;
				MaximizedBounds = value;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			// Wheel input that lands on the window is passed to the library so it scrolls.
			Library.HandleMouseWheel(this, e);
		}
	}
}
