/*
 * Gives the graph tool strips the current UI style's colors by overriding the WinForms
 * professional color table and renderer. Each color is read from StyleManager.CurrentStyle
 * whenever WinForms asks for it during painting, so nothing is cached and no setup order is
 * needed. The renderer is built on a color table and also forces arrow and item text colors, which
 * the color table does not control.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
	/// <summary>
	/// Maps every overridden slot to one of three style colors: GraphAttributeAxisColor,
	/// AttributeBackColor or AttributeTextColor. Slots that are not overridden keep the base class
	/// colors.
	/// </summary>
	internal class GraphToolsColorTable : ProfessionalColorTable
	{
		/// <summary>
		/// Begin, End and Middle return the same color here and in every other gradient triple
		/// below, so each of those areas paints as a flat fill.
		/// </summary>
		public override Color ToolStripGradientBegin
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor; }
		}
		public override Color ToolStripGradientEnd
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor; }
		}
		public override Color ToolStripGradientMiddle
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor; }
		}
		public override Color ToolStripBorder
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor; }
		}
		/// <summary>
		/// Matches the strip gradient, so drop-downs look the same as the strip itself.
		/// </summary>
		public override Color ToolStripDropDownBackground
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor; }
		}
		/// <summary>
		/// Light and dark use text and back colors, so the grip dots show the contrast between
		/// those two style colors.
		/// </summary>
		public override Color GripLight
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor; }
		}
		public override Color GripDark
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor; }
		}
		public override Color SeparatorDark
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor; }
		}
		public override Color SeparatorLight
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor; }
		}
		/// <summary>
		/// Pressed and selected buttons are outlined in the text color against the axis-colored
		/// fill.
		/// </summary>
		public override Color ButtonPressedBorder
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor; }
		}
		public override Color ButtonSelectedBorder
		{
			get { return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor; }
		}
		/// <summary>
		/// Pressed menu items use the back color, which sets them apart from the axis-colored
		/// drop-down background.
		/// </summary>
		public override Color MenuItemPressedGradientBegin
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}
		public override Color MenuItemPressedGradientEnd
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}
		public override Color MenuItemPressedGradientMiddle
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}
		public override Color MenuBorder
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		/// <summary>
		/// Checked buttons use the back color, unlike the axis-colored selected and pressed fills
		/// below.
		/// </summary>
		public override Color ButtonCheckedGradientBegin
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}

		public override Color ButtonCheckedGradientEnd
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}

		public override Color ButtonCheckedGradientMiddle
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			}
		}

		/// <summary>
		/// The image margin uses the drop-down color, so it does not show as a separate band.
		/// </summary>
		public override Color ImageMarginGradientBegin
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ImageMarginGradientEnd
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ImageMarginGradientMiddle
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		/// <summary>
		/// Selected and pressed fills equal the strip color, so only the text-colored borders mark
		/// hover and press.
		/// </summary>
		public override Color ButtonSelectedGradientBegin
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ButtonSelectedGradientEnd
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ButtonSelectedGradientMiddle
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ButtonPressedGradientBegin
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ButtonPressedGradientEnd
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}

		public override Color ButtonPressedGradientMiddle
		{
			get
			{
				return UiLibrary.Styles.StyleManager.CurrentStyle.GraphAttributeAxisColor;
			}
		}
	}

	internal class GraphToolsRenderer : ToolStripProfessionalRenderer
	{
		/// <summary>
		/// RoundedEdges set to false gives the strip square corners.
		/// </summary>
		public GraphToolsRenderer(ProfessionalColorTable colorTable) : base(colorTable) { RoundedEdges = false; }
		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
		{
			// Set before calling the base, so the base draws the arrow in this color whatever
			// color the event arrived with.
			e.ArrowColor = UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor;
			base.OnRenderArrow(e);
		}
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			// Replaces the text color for every item before base drawing, in the same way as the
			// arrow color.
			e.TextColor = UiLibrary.Styles.StyleManager.CurrentStyle.AttributeTextColor;
			base.OnRenderItemText(e);
		}
	}
}
