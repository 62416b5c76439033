/*
 * Measures and draws a flag-set property inside a SmartPropertyGrid row. The property value is a
 * set whose values are flag lists keyed by an IFlagInfo category. The grid row's height is derived
 * from how many lines all non-empty categories need. Category columns are sized from text extents
 * of a bold, underlined "Name:" title plus one row per flag. A flag's parameter box is sized
 * against its type converter's standard values and drawn as a gray framed box unless the row's
 * MFlagCollectionFeel is active.
 */
using System;
using System.Drawing;

using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using VisualHint.SmartPropertyGrid;

///////////////////////////////////////
///////////////////////////////////////
/////////////////////////////////////// MFlagCollectionLook
///////////////////////////////////////
///////////////////////////////////////

namespace AlreRio
{
	/// <summary>
	/// Look that displays a flag set grouped by category.
	/// </summary>
	public partial class MFlagCollectionLook : PropertyLook
	{
		/// <summary>
		/// Win32 DrawText format bits, combined in DrawExtraParamField and passed to
		/// Win32Calls.DrawText.
		/// </summary>
		private const int DT_CENTER = 0x00000001;
		private const int DT_RIGHT = 0x00000002;
		private const int DT_VCENTER = 0x00000004;
		private const int DT_SINGLELINE = 0x00000020;
		private const int DT_NOPREFIX = 0x00000800;
		private const int DT_END_ELLIPSIS = 0x00008000;
		private const int DT_RTLREADING = 0x00020000;

		public MFlagCollectionLook() : base()
		{
			mNoFeelForReadOnly = true;
		}

		/// <summary>
		/// Sets the row height in lines. For example, categories with 3 and 1 flags give
		/// (3+2)+(1+2)=8 lines, and an active feel adds 2 for 10 lines. An empty set gives 0, which
		/// is raised to 1.
		/// </summary>
		public override void ControlHeightMultiplier()
		{
			int heightMult;
			// The cast throws if the property value is not an MFlagSet.
			MFlagSet collection = (MFlagSet) Value.GetValue();

			heightMult = GetMaxNumLines(collection);
			heightMult = (heightMult == 0) ? 1 : heightMult;
			
			// seperator and extra line above flag display
			if (Value.Feel != null && ((MFlagCollectionFeel)Value.Feel).IsActive(Value.OwnerEnumerator))
			{
				heightMult += 2;
			}

			// The multiplier is written and the grid invalidated only when the value changes, so
			// repeated calls do not force repaints.
			if (Value.OwnerEnumerator.Property.HeightMultiplier != heightMult)
			{
				Value.OwnerEnumerator.Property.HeightMultiplier = heightMult;
				Value.Grid.Invalidate(true);
			}
		}

		/// <summary>
		/// Returns the widest of the category title and each flag row. A flag row is the name
		/// width, plus a checkbox allowance of BasicPropertyHeight + (3*GlobalTextMargin - 4), plus
		/// the parameter box width and 2*GlobalTextMargin when the category has an extra parameter.
		/// With a margin of 4 the allowance is BasicPropertyHeight + 8. An empty flag list returns
		/// the title width alone.
		/// </summary>
		public int GetFlagColumnWidth(Graphics graphics, IFlagInfo info, List<IFlag> flags)
		{
			int width = 0;
			string title = info.Name;
			Font boldFont;
			boldFont = new Font(Value.Font,
				FontStyle.Bold | FontStyle.Underline);

			// check the category width first
			{
				Size extent = Win32Calls.GetTextExtent(graphics, title + ":", boldFont);
				width = extent.Width;
			}

			MDialogConversionContext context;
			// Parameter strings are converted against the IDialog kept in the grid's Tag; the cast
			// fails if Tag holds anything else.
			context = new MDialogConversionContext((IDialog)Value.Grid.Tag);

			// for every flag the width must be smaller than that
			using (List<IFlag>.Enumerator e = flags.GetEnumerator())
			{
				while (e.MoveNext())
				{
					IFlag flag;
					flag = e.Current;
					Size nameExtent;

					nameExtent = Win32Calls.GetTextExtent(graphics, flag.Name, Value.Font);
					int margin = Value.Grid.GlobalTextMargin * 3 - 4;
					int checkBoxSize = Value.Grid.BasicPropertyHeight + margin;
					int paramWidth = 0;
					if (info.HasExtraParam)
					{
						int paramMargin = 2 * Value.Grid.GlobalTextMargin;
						paramWidth = GetParamSize(
							graphics, info, flag.GetParamDisplayString(context), context
							) + paramMargin;
					}

					int v = nameExtent.Width + paramWidth + checkBoxSize;
					width = (v > width) ? v : width;
				}
			}

			return width;
		}

		/// <summary>
		/// Width of the parameter part alone: 0 when the category has no extra parameter or no
		/// flags, otherwise the largest GetParamSize plus 2*GlobalTextMargin.
		/// </summary>
		public int GetFlagColumnParamWidth(Graphics graphics, IFlagInfo info, List<IFlag> flags)
		{
			if (!info.HasExtraParam)
				return 0;

			int width;
			MDialogConversionContext context;
			context = new MDialogConversionContext((IDialog)Value.Grid.Tag);
			
			width = 0;
			
			// for every flag the width must be smaller than that
			using (List<IFlag>.Enumerator e = flags.GetEnumerator())
			{
				while (e.MoveNext())
				{
					IFlag flag;
					flag = e.Current;
					{
						int paramMargin = 2 * Value.Grid.GlobalTextMargin;
						int paramWidth;
						paramWidth = GetParamSize(
							graphics, info, flag.GetParamDisplayString(context), context
							) + paramMargin;

						width = (paramWidth > width) ? paramWidth : width;
					}
				}
			}

			return width;
		}

		/// <summary>
		/// Title height plus, for each flag, the larger of its text height and BasicPropertyHeight,
		/// so short text still leaves room for a checkbox.
		/// </summary>
		public int GetFlagColumnHeight(Graphics graphics, IFlagInfo info, List<IFlag> flags)
		{
			int height = 0;
			string title = info.Name;
			Font boldFont;
			boldFont = new Font(Value.Font,
				FontStyle.Bold | FontStyle.Underline);

			{
				Size extent = Win32Calls.GetTextExtent(graphics, title + ":", boldFont);
				height = extent.Height;
			}

			using (List<IFlag>.Enumerator e = flags.GetEnumerator())
			{
				while (e.MoveNext())
				{
					IFlag flag;
					flag = e.Current;
					Size nameExtent;
					nameExtent = Win32Calls.GetTextExtent(graphics, flag.Name, Value.Font);
					int checkBoxSize = Value.Grid.BasicPropertyHeight;
					int flagHeight = nameExtent.Height > checkBoxSize ? nameExtent.Height : checkBoxSize;
					height += flagHeight;
				}
			}

			return height;
		}
		#region	tools

		/// <summary>
		/// Empty categories add nothing, so a set whose lists are all empty yields 0.
		/// </summary>
		int GetMaxNumLines(MFlagSet collection)
		{
			int maxNumLines = 0;
			using (Dictionary<IFlagInfo, List<IFlag>>.ValueCollection.Enumerator e
					= collection.Values.GetEnumerator())
			{
				while (e.MoveNext())
				{
					List<IFlag> flags;
					flags = e.Current;

					// lines = flags + title + spacer
					if (flags.Count != 0)
					{
						maxNumLines += flags.Count + 2;
					}
				}
			}
			return maxNumLines;
		}
		/// <summary>
		/// Draws nothing when the row's MFlagCollectionFeel is active for this enumerator; the box
		/// is painted only otherwise.
		/// </summary>
		void DrawExtraParamField(Graphics graphics, PropertyEnumerator propEnum,
			object flag, Rectangle textRect)
		{
			bool enabled;

			MFlagCollectionFeel feel = propEnum.Property.Value.Feel as MFlagCollectionFeel;

			if (feel == null || !feel.IsActive(propEnum))
			{
				Font font;
				Color foreColor;
				int flags;
				Brush brush;
				Pen pen;
				string disp;
				MDialogConversionContext context;
				
				context = new MDialogConversionContext(
					(IDialog)propEnum.Property.Value.Grid.Tag);
				disp = ((IFlag)flag).GetParamDisplayString(context);
				Rectangle back;
				back = textRect;
				// The box is inset 2 pixels at top and bottom inside the text rectangle.
				back.Height -= 4; back.Y += 2;

				////////
				////////
				//////// Draw the Value
				////////
				////////
				
				if (propEnum.Property.Enabled && Value.Grid.Enabled)
					enabled = true;
				else
					enabled = false;

				pen   = new Pen(Color.DarkGray);
				// A gray fill marks a disabled property or grid; light gray marks an enabled one.
				brush = new SolidBrush(enabled ? Color.LightGray : Color.Gray);

				// Fill rectangle
				graphics.FillRectangle(brush, back);

				// Print the value
				textRect.Offset(Value.Grid.GlobalTextMargin / 2, 0);
				font = Value.Font;
				// Text is centered on one line, '&' is not treated as a mnemonic, and overflow
				// ends in an ellipsis; right-to-left grids add right alignment and RTL reading.
				flags = DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOPREFIX | DT_END_ELLIPSIS |
					((Value.Grid.RightToLeft == RightToLeft.Yes) ? (DT_RIGHT | DT_RTLREADING) : 0);
				foreColor = Color.Black;
				Win32Calls.DrawText(graphics, disp, ref textRect, font, foreColor, flags);
				graphics.DrawRectangle(pen, back);
			}
		}
		/// <summary>
		/// Width of a parameter box. The current string's width is raised to the widest standard
		/// value and, when values are restricted to defaults, a scroll bar width is added. For
		/// example, 30 widened to 70 plus a scroll bar of 17 gives 87, capped to at most 100, then
		/// GlobalTextMargin is added. A zero width becomes 50 first.
		/// </summary>
		int GetParamSize(Graphics graphics, IFlagInfo info, string paramStringRep,
			ITypeDescriptorContext context)
		{
			int retval;
			retval = Win32Calls.GetTextExtent(graphics, paramStringRep, Value.Font).Width;

			if (info.TypeConverter != null &&
				info.TypeConverter.GetStandardValuesSupported(context)
				)
			{
				// find the biggest
				foreach (object value in info.TypeConverter.GetStandardValues(context))
				{
					string str;
					str = value.ToString();
					int w;
					w = Win32Calls.GetTextExtent(graphics, str, Value.Font).Width;
					if (w > retval)
						retval = w;
				}
				if (info.RestrictValuesToDefault)
				{
					retval += SystemInformation.VerticalScrollBarWidth;
				}
			}

			// A zero width becomes 50, so empty text still gets a usable box.
			retval = retval != 0 ? retval : 50;
			retval = Math.Min(100, retval);
			return Value.Grid.GlobalTextMargin + retval;
		}
		#endregion
	}
}
