/*
 * Shows a float range property as two numbers, lower and upper, side by side in an attribute list
 * row, and lets the user edit either one in place. A click inside one number's rectangle creates a
 * text box over it, adds it through the container and selects its text. Return, Tab, Escape or
 * losing focus all end in RemoveTextBox. That method parses the text, clamps it to the slider
 * view's limits when there are any, and normalises the pair. It issues a command only if a bound
 * changed, then drops the box. The box's Tag holds the edited bound (0 lower, 1 upper).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.ViewData;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor.Helpers;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
	/// <summary>
	/// Property view for float range properties.
	/// </summary>
	public class FloatRangePropertyView : AttributeListItem
	{
		#region Fields

		/// <summary>
		/// Horizontal gap between the row's left edge and the lower value field.
		/// </summary>
		private const int LeftOffset = 4;
		/// <summary>
		/// Width of each value field. The upper field starts one width to the right of the lower
		/// one.
		/// </summary>
		private const int TextWidth = 68;
		/// <summary>
		/// Smallest gap kept between lower and upper, used only when the edited property is the
		/// location property.
		/// </summary>
		private const float MinComponentDuration = 0.1f;
		/// <summary>
		/// One delegate, made once, so the handler attached in CreateTextBox is the same one
		/// detached in RemoveTextBox.
		/// </summary>
		private readonly EventHandler lostFocusEventHandler;
		private System.Windows.Forms.TextBox control;

		#endregion

		#region Properties

		/// <summary>
		/// Control.
		/// </summary>
		public override System.Windows.Forms.Control Control
		{
			get { return this.control; }
		}

		/// <summary>
		/// Bounds.
		/// </summary>
		public override System.Drawing.Rectangle Bounds
		{
			get { return this.bounds; }
			set
			{
				// The field rectangles are recomputed only when the row really moves or resizes.
				if (!this.bounds.Equals(value))
				{
					this.bounds = value;
					this.LowerValueBounds = this.GetControlBounds(0);
					this.UpperValueBounds = this.GetControlBounds(1);

					if (this.Control != null)
					{
						// An open text box follows the field it edits, picked by the index stored
						// in its Tag.
						int index = (int) this.Control.Tag;
						this.Control.Bounds = index == 0 ? this.LowerValueBounds : this.UpperValueBounds;
					}
				}
			}
		}
		
		/// <summary>
		/// Lower value bounds.
		/// </summary>
		private System.Drawing.Rectangle LowerValueBounds { get; set; }

		/// <summary>
		/// Upper value bounds.
		/// </summary>
		private System.Drawing.Rectangle UpperValueBounds { get; set; }

		#endregion
		#region Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="attributeList">Attribute list.</param>
		/// <param name="moduleAttribute">Module attribute.</param>
		public FloatRangePropertyView(AttributeList attributeList, QuaroDex.DataLayer.Module.ModuleAttribute moduleAttribute)
			: base(attributeList, moduleAttribute)
		{
			this.lostFocusEventHandler = new EventHandler(LostFocus);
		}

		/// <summary>
		/// Draw.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		public override void Draw(System.Drawing.Graphics graphics)
		{
			base.Draw(graphics);

			if (!this.Bounds.IsEmpty)
			{
				using (Font font = new Font("Segoe UI", 8.0f))
				using (Brush brush = new SolidBrush(this.CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
				using (StringFormat sf = new StringFormat {Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter})
				{
					// Only the default platform's data at the default level of detail is shown and
					// edited here.
					FloatRangePropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;

					// Lower.
					graphics.DrawString(((double) data.Lower).ToString(Math.Abs(data.Lower) >= 1000.0 ? "0.0" : "0.00", GlobalizationHelper.NumberFormatInfo), font, brush, this.LowerValueBounds, sf);

					// Upper.
					graphics.DrawString(((double) data.Upper).ToString(Math.Abs(data.Upper) >= 1000.0 ? "0.0" : "0.00", GlobalizationHelper.NumberFormatInfo), font, brush, this.UpperValueBounds, sf);
				}
			}
		}

		/// <summary>
		/// OnClick.
		/// </summary>
		/// <param name="location">Location.</param>
		public override void OnClick(Point location)
		{
			// The clicked field gives index 0 or 1. A click in neither gives -1, which opens
			// nothing but still reaches the base handler.
			int index = this.LowerValueBounds.Contains(location) ? 0 : (this.UpperValueBounds.Contains(location) ? 1 : -1);
			if (index >= 0)
			{
				this.CreateTextBox(index);
				// The box is added through the container before Focus and SelectAll, so it is on
				// screen when it takes focus.
				this.container.AddChild(this);
				this.control.Focus();
				this.control.SelectAll();
			}

			base.OnClick(location);
		}

		/// <summary>
		/// Creates a new child text box.
		/// </summary>
		private void CreateTextBox(int index)
		{
			FloatRangePropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;
			// The editor starts from the round-trip text, so more precision is visible than in the
			// drawn "0.00" text and it parses back to the stored value.
			string value = index == 0 ? data.Lower.ToString("R", GlobalizationHelper.NumberFormatInfo) : data.Upper.ToString("R", GlobalizationHelper.NumberFormatInfo);

			this.control = new System.Windows.Forms.TextBox
				{
					BackColor = StyleManager.CurrentStyle.AttributeBackColor,
					ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
					BorderStyle = BorderStyle.FixedSingle,
					AutoSize = false,
					Bounds = index == 0 ? this.LowerValueBounds : this.UpperValueBounds,
					TextAlign = HorizontalAlignment.Left,
					Font = new Font("Segoe UI", 8.0f),
					Tag = index,
					Text = value
				};

			// Return and Tab commit. Escape first puts back the starting text, so the parse in
			// RemoveTextBox yields the stored value and no command is issued.
			this.control.PreviewKeyDown += (sender, args) =>
				{
					if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
					{
						this.RemoveTextBox();
					}
					else if (args.KeyCode == Keys.Escape)
					{
						this.control.Text = value;
						this.RemoveTextBox();
					}
				};

			// Blocks typed characters other than control keys, digits, signs, the decimal point
			// and exponent letters, so "1e2" can be typed.
			this.control.KeyPress += (sender, args) =>
				{
					if (!Char.IsControl(args.KeyChar) && !Char.IsDigit(args.KeyChar) && args.KeyChar != '-' && args.KeyChar != '+' && args.KeyChar != '.' && args.KeyChar != 'e' && args.KeyChar != 'E')
					{
						args.Handled = true;
					}
				};
			// Pasted text bypasses KeyPress. Any character outside the allowed set undoes the last
			// edit instead.
			this.control.TextChanged += (sender, args) =>
				{
					if (this.control.Text.Any(c => !Char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E'))
					{
						this.control.Undo();
					}
				};
			this.control.LostFocus += this.lostFocusEventHandler;
		}

		/// <summary>
		/// Gets control bounds.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>Control bounds.</returns>
		private System.Drawing.Rectangle GetControlBounds(int index)
		{
			// With bounds.X = 100, the lower field spans x 104–171 and the upper field x 172–239,
			// both 18 pixels high.
			return new System.Drawing.Rectangle(new System.Drawing.Point(this.bounds.X + LeftOffset + index * TextWidth, this.bounds.Y), new System.Drawing.Size(TextWidth, 18));
		}

		/// <summary>
		/// Removes the text box.
		/// </summary>
		private void RemoveTextBox()
		{
			// Unhooked first so that focus leaving the box while it is removed cannot run this
			// method a second time.
			this.control.LostFocus -= this.lostFocusEventHandler;

			// Modify min/max values.
			FloatRangePropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;
			float value;
			// Text that does not parse changes nothing, but the box is still removed below.
			if (Single.TryParse(this.Control.Text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, GlobalizationHelper.NumberFormatInfo, out value))
			{
				float? min = null;
				float? max = null;

				// Clamp value.
				FloatRangeSliderViewData viewData = this.CurrentModuleAttribute.Property.GetViewData<FloatRangeSliderViewData>(PlatformManager.DefaultPlatform.Id);
				if (viewData != null)
				{
					// With slider limits 0 to 10, a typed 15 becomes 10. The same limits are then
					// handed to the normalisation step.
					value = MathHelper.Clamp(value, viewData.Minimum, viewData.Maximum);
					min = viewData.Minimum;
					max = viewData.Maximum;
				}

				// Normalize values.
				float[] values = { data.Lower, data.Upper };
				// Only the edited bound is replaced. The other keeps its stored value.
				int index = (int) this.control.Tag;
				values[index] = value;

				// For the location property the limits are forced to 0–180 and the bounds must
				// stay at least MinComponentDuration apart, overriding any slider limits.
				if (this.CurrentModuleAttribute.Property.Id == DataLayer.ComponentFactory.LocationId)
				{
					min = 0;
					max = 180;
					// The flag tells the helper whether the lower bound was the one edited.
					PropertyDataHelper.NormalizeMinMax(ref values[0], ref values[1], index == 0, MinComponentDuration, min, max);
				}
				else
				{
					PropertyDataHelper.NormalizeMinMax(ref values[0], ref values[1], index == 0, 0, min, max);
				}

				// A command is issued only when normalisation leaves either bound different from
				// the stored data.
				if (values[0] != data.Lower || values[1] != data.Upper)
				{
					this.container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeFloatRangeValueCommand(this.CurrentModuleAttribute, values));
				}
			}

			this.container.RemoveControl(this);
			// Cleared so Control reads null and Bounds stops repositioning a box that is gone.
			this.control = null;
		}

		/// <summary>
		/// Called when text box looses focus.
		/// </summary>
		private void LostFocus(object sender, EventArgs args)
		{
			this.RemoveTextBox();
		}

		#endregion
	}
}
