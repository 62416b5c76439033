/*
 * Paints one module as a bookmark inside the Bounds set by its owner. The background shows whether
 * the module is required and whether it is selected, a 2 px frame in the editor back colour is
 * drawn along its edge, and the module name is drawn as one line of text.
 */
using System;
using System.Drawing;

using QuaroDex.DataLayer.Module;

using UiLibrary.Styles;
using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
	internal sealed class ModuleBookmark
	{
		private const int TextMargin = 4;

		public readonly Module Module;

		public ModuleBookmark(Module module)
		{
			if (module == null) throw new ArgumentNullException("module");
			Module = module;
		}

		public Rectangle Bounds { get; set; }

		public void Paint(Graphics graphics)
		{
			Color backgroundColor = StyleManager.CurrentStyle.ModuleStackBackColor;
			// Neither state keeps the stack back colour. Required alone or selected alone uses
			// that state's colour, and both states blend the two colours half and half.
			if (Module.ModuleFactory.Required && !Module.IsSelected)
			{
				backgroundColor = StyleManager.CurrentStyle.RequiredModuleBookmarkColor;
			}
			else if (Module.IsSelected && !Module.ModuleFactory.Required)
			{
				backgroundColor = StyleManager.CurrentStyle.SelectedModuleBackColor;
			}
			else if (Module.IsSelected && Module.ModuleFactory.Required)
			{
				backgroundColor = DrawingHelper.BlendColors(StyleManager.CurrentStyle.RequiredModuleBookmarkColor, StyleManager.CurrentStyle.SelectedModuleBackColor, 0.5f);
			}

			using (Brush backgroundBrush = new SolidBrush(backgroundColor))
			{
				graphics.FillRectangle(backgroundBrush, Bounds);
			}

			using (Pen thickPen = new Pen(StyleManager.CurrentStyle.EffectEditorBackColor, 2))
			{
				// A 2 px pen centred one pixel in covers the outer two pixels of the bounds.
				graphics.DrawRectangle(thickPen, Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, Bounds.Height - 2);
			}

			// A muted module uses the disabled colour, even when it is selected.
			using (Brush textForeBrush = new SolidBrush(Module.IsMuted ?
				StyleManager.CurrentStyle.DisabledTextForeColor :
				Module.IsSelected ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor))
			using (StringFormat stringFormat = new StringFormat())
			{
				stringFormat.Alignment = StringAlignment.Near;
				stringFormat.LineAlignment = StringAlignment.Center;
				// Text stays on one line, is centred vertically, and is trimmed with an ellipsis
				// at a word boundary when it does not fit.
				stringFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
				stringFormat.Trimming = StringTrimming.EllipsisWord;

				using (Font font = new Font("Segoe UI", 8f, Module.IsSelected ? FontStyle.Bold : FontStyle.Regular))
				{
					// The text is inset by TextMargin on both the left and the right.
					Rectangle textBounds = new Rectangle(Bounds.X + TextMargin, Bounds.Y, Bounds.Width - TextMargin * 2, Bounds.Height);

					graphics.DrawString(Module.Name, font, textForeBrush, textBounds, stringFormat);
				}
			}
		}
	}
}
