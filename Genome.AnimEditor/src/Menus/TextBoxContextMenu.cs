/*
 * Context menu bound to one TextBox, offering undo, cut, copy, paste, delete and select all. The
 * entries are built once in ManualInit and act directly on the box. Their enabled states are
 * recomputed from the box's undo state and selection each time the menu opens. The menu closes
 * when the box is disposed.
 */
using System;
using System.Windows.Forms;

namespace Genome.AnimEditor.Menus
{
	public class TextBoxContextMenu : ContextMenuStrip
	{
		private readonly TextBox target;
		private ToolStripMenuItemEx undoMenuItem;
		private ToolStripMenuItemEx cutMenuItem;
		private ToolStripMenuItemEx copyMenuItem;
		private ToolStripMenuItemEx pasteMenuItem;
		private ToolStripMenuItemEx deleteMenuItem;
		private ToolStripMenuItemEx selectAllMenuItem;

		public TextBoxContextMenu(TextBox textBox)
		{
			if (textBox == null)
			{
				throw new ArgumentNullException(nameof(textBox));
			}

			target = textBox;
			// Closes the menu if the box it acts on goes away.
			textBox.Disposed += (a, c) => this.Close();

			ManualInit();
		}

		#region Methods

		protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			base.OnOpening(e);

			// The box takes the focus and keeps the user's selection, which the enable checks below
			// read.
			target.Focus();

			undoMenuItem.Enabled = target.CanUndo;
			// Cut, copy and delete need a non-empty selection. Paste is never disabled here.
			cutMenuItem.Enabled = target.SelectedText != string.Empty;
			copyMenuItem.Enabled = target.SelectedText != string.Empty;
			deleteMenuItem.Enabled = target.SelectedText != string.Empty;
			// Select All is disabled when the box is empty or its whole text is already selected.
			selectAllMenuItem.Enabled = target.Text != string.Empty && target.SelectedText != target.Text;
		}

		#endregion

		#region Privates

		private void ManualInit()
		{
			Renderer = ContextMenuRenderer.Instance;

			Items.Add(undoMenuItem = new ToolStripMenuItemEx("Undo", null, (sender, args) => target.Undo()));
			Items.Add(new ToolStripSeparator());
			Items.Add(cutMenuItem = new ToolStripMenuItemEx("Cut", null, (sender, args) => target.Cut()));
			Items.Add(copyMenuItem = new ToolStripMenuItemEx("Copy", null, (sender, args) => target.Copy()));
			Items.Add(pasteMenuItem = new ToolStripMenuItemEx("Paste", null, (sender, args) => target.Paste()));
			Items.Add(deleteMenuItem = new ToolStripMenuItemEx("Delete", null, (sender, args) =>
			{
				// Text is rebuilt without the selected range, and the caret goes back to where the
				// selection began. Example: "abcdef" with start 2 and length 3 becomes "ab" + "f"
				// = "abf", with the caret at 2.
				var startIndex = target.SelectionStart;
				target.Text =
					target.Text.Substring(0, target.SelectionStart) +
					target.Text.Substring(target.SelectionStart + target.SelectionLength);
				target.SelectionStart = startIndex;
			}));
			Items.Add(new ToolStripSeparator());
			Items.Add(selectAllMenuItem = new ToolStripMenuItemEx("Select All", null, (sender, args) => target.SelectAll()));

			// Releasing mouse capture on a right press stops the box from receiving the mouse
			// events meant for the menu.
			target.MouseDown += (sender, args) =>
			{
				if (args.Button == MouseButtons.Right)
				{
					target.Capture = false;
				}
			};
		}

		#endregion
	}
}
