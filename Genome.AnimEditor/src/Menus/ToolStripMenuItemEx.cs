/*
 * Menu item type whose constructors all pass straight to ToolStripMenuItem. It differs from the
 * base only in that an item reports it can be selected exactly when it is enabled.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

namespace Genome.AnimEditor.Menus
{
	public class ToolStripMenuItemEx : ToolStripMenuItem
	{
		public ToolStripMenuItemEx(string text) : base(text)
		{
		}

		public ToolStripMenuItemEx(Image image) : base(image)
		{
		}

		public ToolStripMenuItemEx(string text, Image image) : base(text, image)
		{
		}

		public ToolStripMenuItemEx(string text, Image image, EventHandler onClick) : base(text, image, onClick)
		{
		}

		public ToolStripMenuItemEx(string text, Image image, params ToolStripItem[] dropDownItems) : base(text, image, dropDownItems)
		{
		}

		public ToolStripMenuItemEx(string text, Image image, EventHandler onClick, string name) : base(text, image, onClick, name)
		{
		}

		public ToolStripMenuItemEx(string text, Image image, EventHandler onClick, Keys shortcutKeys) : base(text, image, onClick, shortcutKeys)
		{
		}

		/// <summary>
		/// A disabled item reports false, so it cannot become the selected item of its menu.
		/// </summary>
		public override bool CanSelect
		{
			get
			{
				return this.Enabled;
			}
		}
	}
}
