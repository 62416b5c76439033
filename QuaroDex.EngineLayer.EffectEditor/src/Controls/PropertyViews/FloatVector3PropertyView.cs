/*
 * Shows a three-component float vector as X, Y and Z fields in an attribute list row, each behind
 * a small coloured axis label, and lets the user edit one component at a time in place. A click
 * inside a field creates a text box over it, with the axis index stored in its Tag. The container
 * adds the box, and it takes focus. Return, Tab, Escape or losing focus all lead to RemoveTextBox.
 * That method parses the text and, if the edited component changed, issues a command carrying the
 * new value and the axis index. Bounds keeps the field rectangles and any open box aligned with
 * the row.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor.Helpers;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
	/// <summary>
	/// Property view for float vectors.
	/// </summary>
	public class FloatVector3PropertyView : AttributeListItem
	{
		#region Fields

		/// <summary>
		/// Vertical inset of icons and fields from the row's top edge.
		/// </summary>
		private const int VerticalOffset = 2;
		private const int LeftOffset = 4;
		/// <summary>
		/// Width of each axis label. Each field starts right after its label.
		/// </summary>
		private const int IconWidth = 12;
		private const int TextWidth = 56;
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
				// The three field rectangles are recomputed only when the row really moves or
				// resizes.
				if (!this.bounds.Equals(value))
				{
					this.bounds = value;
					this.XValueBounds = this.GetControlBounds(0);
					this.YValueBounds = this.GetControlBounds(1);
					this.ZValueBounds = this.GetControlBounds(2);

					if (this.Control != null)
					{
						// An open text box follows the field it edits. Tag 0, 1 or 2 selects the
						// X, Y or Z rectangle.
						int index = (int) this.Control.Tag;
						this.Control.Bounds = index == 0 ? this.XValueBounds : (index == 1 ? this.YValueBounds : this.ZValueBounds);
					}
				}
			}
		}

		/// <summary>
		/// X value bounds.
		/// </summary>
		private System.Drawing.Rectangle XValueBounds { get; set; }

		/// <summary>
		/// Y value bounds.
		/// </summary>
		private System.Drawing.Rectangle YValueBounds { get; set; }

		/// <summary>
		/// Z value bounds.
		/// </summary>
		private System.Drawing.Rectangle ZValueBounds { get; set; }

		#endregion
		#region Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="attributeList">Attribute list.</param>
		/// <param name="moduleAttribute">Module attribute.</param>
		public FloatVector3PropertyView(AttributeList attributeList, QuaroDex.DataLayer.Module.ModuleAttribute moduleAttribute)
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
				// Labels are drawn before values, each group with its own font, brushes and
				// format.
				this.DrawIcons(graphics);
				this.DrawValues(graphics);
			}
		}

		/// <summary>
		/// OnClick.
		/// </summary>
		/// <param name="location">Location.</param>
		public override void OnClick(Point location)
		{
			// The clicked field gives index 0, 1 or 2. A click elsewhere gives -1, opening nothing
			// but still reaching the base handler.
			int index = this.XValueBounds.Contains(location) ? 0 : (this.YValueBounds.Contains(location) ? 1 : (this.ZValueBounds.Contains(location) ? 2 : -1));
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
		/// Draws the axis icons.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		private void DrawIcons(Graphics graphics)
		{
			// Icons.
			using (Font font = new Font("Segoe UI", 8.0f))
			using (Brush textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
			using (StringFormat sf = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center})
			{
				// X.
				using (Brush brush = new SolidBrush(Color.FromArgb(95, 44, 44)))
				{
					// Labels sit at LeftOffset plus k times (IconWidth + TextWidth): with Bounds.X
					// = 0 that is x 4, 72 and 140. Each label is 12 pixels wide.
					Rectangle iconBounds = new Rectangle(new Point(this.Bounds.X + LeftOffset, this.Bounds.Y + VerticalOffset), new Size(IconWidth, 14));
					graphics.FillRectangle(brush, iconBounds);
					// The letters use the normal attribute text colour whatever the mute state.
					// Only the values below switch colour.
					graphics.DrawString("X", font, textBrush, iconBounds, sf);
				}
				
				// Y.
				using (Brush brush = new SolidBrush(Color.FromArgb(59, 95, 44)))
				{
					Rectangle iconBounds = new Rectangle(new Point(this.Bounds.X + LeftOffset + IconWidth + TextWidth, this.Bounds.Y + VerticalOffset), new Size(IconWidth, 14));
					graphics.FillRectangle(brush, iconBounds);
					graphics.DrawString("Y", font, textBrush, iconBounds, sf);
				}

				// Z.
				using (Brush brush = new SolidBrush(Color.FromArgb(44, 53, 95)))
				{
					Rectangle iconBounds = new Rectangle(new Point(this.Bounds.X + LeftOffset + (IconWidth+TextWidth) * 2, this.Bounds.Y + VerticalOffset), new Size(IconWidth, 14));
					graphics.FillRectangle(brush, iconBounds);
					graphics.DrawString("Z", font, textBrush, iconBounds, sf);
				}
			}
		}

		/// <summary>
		/// Draws the axis values.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		private void DrawValues(Graphics graphics)
		{
			// Values.
			using (Font font = new Font("Segoe UI", 8.0f))
			using (Brush brush = new SolidBrush(this.CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
			using (StringFormat sf = new StringFormat {Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter})
			{
				// Only the default platform's data at the default level of detail is shown and
				// edited here.
				Vector3PropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
				
				// X.
				graphics.DrawString(((double) data.X).ToString(Math.Abs(data.X) >= 1000.0 ? "0.0" : "0.00", GlobalizationHelper.NumberFormatInfo), font, brush, this.XValueBounds, sf);

				// Y.
				graphics.DrawString(((double) data.Y).ToString(Math.Abs(data.Y) >= 1000.0 ? "0.0" : "0.00", GlobalizationHelper.NumberFormatInfo), font, brush, this.YValueBounds, sf);

				// Z.
				graphics.DrawString(((double) data.Z).ToString(Math.Abs(data.Z) >= 1000.0 ? "0.0" : "0.00", GlobalizationHelper.NumberFormatInfo), font, brush, this.ZValueBounds, sf);
			}
		}

		/// <summary>
		/// Creates a new child text box.
		/// </summary>
		private void CreateTextBox(int index)
		{
			Vector3PropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
			// The editor starts from the round-trip text of the clicked axis, which parses back to
			// the stored value.
			string value = index == 0 ? data.X.ToString("R", GlobalizationHelper.NumberFormatInfo) : (index == 1 ? data.Y.ToString("R", GlobalizationHelper.NumberFormatInfo) : data.Z.ToString("R", GlobalizationHelper.NumberFormatInfo));

			this.control = new System.Windows.Forms.TextBox
				{
					BackColor = StyleManager.CurrentStyle.AttributeBackColor,
					ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
					BorderStyle = BorderStyle.FixedSingle,
					AutoSize = false,
					Bounds = index == 0 ? this.XValueBounds : (index == 1 ? this.YValueBounds : this.ZValueBounds),
					TextAlign = HorizontalAlignment.Left,
					Font = new Font("Segoe UI", 8.0f),
					Tag = index,
					Text = value
				};

			// Return and Tab commit. Escape first puts back the starting text, so the parse yields
			// the stored value and no command is issued.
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
			// and exponent letters.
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
			// The field x is bounds.X + 16 + index × 68: with bounds.X = 0, X starts at 16, Y at
			// 84 and Z at 152. Each is 56 × 14, just right of its label.
			return new System.Drawing.Rectangle(new System.Drawing.Point(this.bounds.X + LeftOffset + (IconWidth + index * IconWidth) + index * TextWidth, this.bounds.Y + VerticalOffset), new System.Drawing.Size(TextWidth, 14));
		}

		/// <summary>
		/// Removes the text box.
		/// </summary>
		private void RemoveTextBox()
		{
			// Unhooked first so that focus leaving the box while it is removed cannot run this
			// method a second time.
			this.control.LostFocus -= this.lostFocusEventHandler;

			// Modify data.
			Vector3PropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
			float value;
			// Unlike the range view, no clamping is applied. Any parsable float, such as "1e3", is
			// taken as it is.
			if (Single.TryParse(this.Control.Text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, GlobalizationHelper.NumberFormatInfo, out value))
			{
				// Each pair reads as "this axis is edited and its stored value differs", since &&
				// binds tighter than ||. Only the edited component is compared.
				if ((int) this.control.Tag == 0 && data.X != value || (int) this.control.Tag == 1 && data.Y != value || (int) this.control.Tag == 2 && data.Z != value)
				{
					// The command gets the single new value plus the axis index, not the whole
					// vector.
					this.container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeVector3ValueCommand(this.CurrentModuleAttribute, value, (int) this.control.Tag));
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
