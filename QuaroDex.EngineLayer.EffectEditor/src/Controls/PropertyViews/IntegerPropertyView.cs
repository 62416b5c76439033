/*
 * Shows an integer property as text across the whole attribute list row and lets the user edit it
 * in place. Any click creates a text box covering the row, adds it through the container and
 * selects its text. Return, Tab, Escape or losing focus all lead to RemoveTextBox. That method
 * parses the text, clamps it to the slider view's limits if present, and issues a command only
 * when the value changed, then discards the box.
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
	/// Property view for integers.
	/// </summary>
	public class IntegerPropertyView : AttributeListItem
	{
		#region Fields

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

		#endregion
		#region Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="attributeList">Attribute list.</param>
		/// <param name="moduleAttribute">Module attribute.</param>
		public IntegerPropertyView(AttributeList attributeList, QuaroDex.DataLayer.Module.ModuleAttribute moduleAttribute)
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
					IntegerPropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
					// The value is drawn over the full row bounds, since there are no sub-fields.
					graphics.DrawString(data.Value.ToString(), font, brush, this.Bounds, sf);
				}
			}
		}

		/// <summary>
		/// OnClick.
		/// </summary>
		/// <param name="location">Location.</param>
		public override void OnClick(Point location)
		{
			// Unlike the float views, every click opens the editor, as there is only one field.
			this.CreateTextBox();
			// The box is added through the container before Focus and SelectAll, so it is on
			// screen when it takes focus.
			this.container.AddChild(this);
			this.control.Focus();
			this.control.SelectAll();
			base.OnClick(location);
		}

		/// <summary>
		/// Creates a new child text box.
		/// </summary>
		private void CreateTextBox()
		{
			IntegerPropertyData value = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;

			this.control = new System.Windows.Forms.TextBox
				{
					BackColor = StyleManager.CurrentStyle.AttributeBackColor,
					ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
					BorderStyle = BorderStyle.FixedSingle,
					AutoSize = false,
					Bounds = this.Bounds,
					TextAlign = HorizontalAlignment.Left,
					Font = new Font("Segoe UI", 8.0f),
					Text = value.Value.ToString()
				};

			this.control.PreviewKeyDown += (sender, args) =>
				{
					if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
					{
						this.RemoveTextBox();
					}
					else if (args.KeyCode == Keys.Escape)
					{
						// Escape restores the text from the data object fetched when the box was
						// created. The parse then matches the stored value and no command follows.
						this.control.Text = value.Value.ToString();
						this.RemoveTextBox();
					}
				};

			this.control.KeyPress += (sender, args) =>
				{
					// Only control keys, digits and '-' get through. Signs and decimal points
					// other than '-' are rejected.
					if (!Char.IsControl(args.KeyChar) && !Char.IsDigit(args.KeyChar) && args.KeyChar != '-')
					{
						args.Handled = true;
					}
				};
			this.control.TextChanged += (sender, args) =>
				{
					// Pasted text bypasses KeyPress. Any character other than a digit or '-'
					// undoes the last edit.
					if (this.control.Text.Any(c => !Char.IsDigit(c) && c != '-'))
					{
						this.control.Undo();
					}
				};
			this.control.LostFocus += this.lostFocusEventHandler;
		}

		/// <summary>
		/// Removes the text box.
		/// </summary>
		private void RemoveTextBox()
		{
			// Unhooked first so that focus leaving the box while it is removed cannot run this
			// method a second time.
			this.control.LostFocus -= this.lostFocusEventHandler;

			// Modify value.
			IntegerPropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;

			int value;
			// Text such as "-", "5-" or a number beyond Int32 range fails to parse and changes
			// nothing. The box is still removed.
			if (Int32.TryParse(this.Control.Text, out value))
			{
				// Clamp value.
				IntegerSliderViewData viewData = this.CurrentModuleAttribute.Property.GetViewData<IntegerSliderViewData>(PlatformManager.DefaultPlatform.Id);
				if (viewData != null)
				{
					// With slider limits 1 to 8, a typed 20 becomes 8 and a typed -3 becomes 1.
					value = MathHelper.Clamp(value, viewData.Minimum, viewData.Maximum);
				}

				// A value equal to the stored one, including after clamping, issues no command.
				if (data.Value != value)
				{
					this.container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeIntegerValueCommand(this.CurrentModuleAttribute, value));
				}
			}

			this.container.RemoveControl(this);
			// Cleared so Control reads null once the box has been removed.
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
