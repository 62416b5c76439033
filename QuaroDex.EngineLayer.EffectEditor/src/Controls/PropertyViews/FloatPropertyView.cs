/*
 * Shows a module attribute's float value as formatted text and, on click, swaps in a TextBox
 * editor whose result is written back through the working document's command list. Draw and the
 * editor both read the value stored for the default platform and default level of details. OnClick
 * builds the box, hands it to the parent list, then focuses it and selects its text. Enter, Tab,
 * Escape or losing focus all end in RemoveTextBox, which parses the text, clamps it to the slider
 * range when slider view data exists, issues a modify command only when the value changed, and
 * removes the box. The control field is set only while an edit is open.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.ViewData;
using UiLibrary.Styles;

#pragma warning disable 1591
namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    /// <summary>
    /// The float value item in the module view.
    /// </summary>
    public class FloatPropertyView : AttributeListItem
    {
        #region Fields

        /// <summary>
        /// The same handler instance is subscribed in CreateTextBox and unsubscribed first in
        /// RemoveTextBox, so focus loss during removal does not start a second commit.
        /// </summary>
        private readonly EventHandler lostFocusEventHandler;

        /// <summary>
        /// Null outside an edit, so Control returns null and the base Bounds setter resizes
        /// nothing.
        /// </summary>
        private TextBox control;

        #endregion

        #region Properties

        public override Control Control
        {
            get
            {
                return this.control;
            }
        }

        #endregion

        #region Constructors and destructor

        public FloatPropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute)
        {
            this.lostFocusEventHandler = this.LostFocus;
        }

        #endregion

        #region Methods and operators

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            if (!this.Bounds.IsEmpty)
            {
                using (Font font = new Font("Segoe UI", 8.0F))
                {
                    using (
                        SolidBrush brush =
                            new SolidBrush(
                                this.CurrentModuleAttribute.Owner.IsMuted
                                    ? StyleManager.CurrentStyle.DisabledAttributeTextColor
                                    : StyleManager.CurrentStyle.AttributeTextColor))
                    {
                        using (
                            StringFormat stringFormat = new StringFormat
                            {
                                Alignment = StringAlignment.Near,
                                LineAlignment = StringAlignment.Center,
                                Trimming = StringTrimming.EllipsisCharacter
                            })
                        {
                            
                            FloatPropertyData data =
                                this.CurrentModuleAttribute.Property.GetData(DataLayer.Platforms.PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as
                                FloatPropertyData;
                            // Magnitudes of 1000 or more get one decimal and smaller ones get two;
                            // for example, 1234.567 shows as "1234.6" and 3.14159 as "3.14".
                            graphics.DrawString(
                                ((double) data.Value).ToString(
                                    Math.Abs(data.Value) >= 1000.0f ? "0.0" : "0.00",
                                    BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo),
                                font,
                                brush,
                                this.Bounds,
                                stringFormat);
                        }
                    }
                }
            }
        }

        public override void OnClick(Point location)
        {
            this.CreateTextBox();

            // Selecting all the text lets the first keystroke replace the whole value.
            this.container.AddChild(this);
            this.control.Focus();
            this.control.SelectAll();

            base.OnClick(location);
        }

        private void CreateTextBox()
        {
            FloatPropertyData data =
                this.CurrentModuleAttribute.Property.GetData(DataLayer.Platforms.PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as
                FloatPropertyData;


            // The round-trip format parses back to the stored value, so opening and closing the box
            // without edits leaves the value unchanged, e.g. 0.0012345 stays "0.0012345".
            string textValue = data.Value.ToString("R", BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo);

            this.control = new TextBox
                               {
                                   BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                                   ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                                   BorderStyle = BorderStyle.FixedSingle,
                                   AutoSize = false,
                                   Bounds = this.Bounds,
                                   TextAlign = HorizontalAlignment.Left,
                                   Font = new Font("Segoe UI", 8.0F),
                                   Text = textValue
                               };

            this.control.PreviewKeyDown += (sender, args) =>
                {
                    // Escape puts back the text captured at creation before committing, so the
                    // parse yields the stored value and the equality check below issues no
                    // command.
                    if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                    {
                        this.RemoveTextBox();
                    }
                    else if (args.KeyCode == Keys.Escape)
                    {
                        this.control.Text = textValue;
                        this.RemoveTextBox();
                    }
                };

            this.control.KeyPress +=
                (sender, args) =>
                    {
                        // Drops typed characters that cannot belong to a float literal; control
                        // characters still pass, so Backspace and clipboard shortcuts keep
                        // working.
                        if (!char.IsControl(args.KeyChar) && !char.IsDigit(args.KeyChar) && args.KeyChar != '-' &&
                            args.KeyChar != '+' && args.KeyChar != '.' && args.KeyChar != 'e' && args.KeyChar != 'E')
                        {
                            args.Handled = true;
                        }
                    };

            this.control.TextChanged +=
                (sender, args) =>
                    {
                        // Covers text that arrives without a key press, such as a paste; any
                        // disallowed character reverts the box to its previous text.
                        if (this.control.Text.Any(c => !char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E'))
                        {
                            this.control.Undo();
                        }
                    };

            this.control.LostFocus += this.lostFocusEventHandler;
        }

        private void RemoveTextBox()
        {
            // Detached before anything else so that removing the box from its parent cannot
            // re-enter this method through LostFocus.
            this.control.LostFocus -= this.lostFocusEventHandler;

            FloatPropertyData data =
                this.CurrentModuleAttribute.Property.GetData(DataLayer.Platforms.PlatformManager.DefaultPlatform.Id, DataLayer.LodCategory.DefaultLevelOfDetailsId) as
                FloatPropertyData;

            float value;
            // Reads the text through the Control property, which returns the same box; if parsing
            // fails, as with "1e" or "--", no command is issued and the edit is simply discarded.
            if (float.TryParse(Control.Text,
                               NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent |
                               NumberStyles.AllowLeadingWhite |
                               NumberStyles.AllowTrailingWhite, BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo, out value))
            {

                FloatSliderViewData viewData = CurrentModuleAttribute.Property.GetViewData<FloatSliderViewData>(DataLayer.Platforms.PlatformManager.DefaultPlatform.Id);
                if (viewData != null)
                {
                    // Only slider-typed view data bounds the value; for example, with minimum 0
                    // and maximum 10, an entry of 25 is stored as 10.
                    value = BelraLor.Helpers.MathHelper.Clamp(value, viewData.Minimum, viewData.Maximum);
                }

                // An unchanged value adds nothing to the document's command list.
                if (data.Value != value)
                {
                    this.container.View.WorkingDocument.Commands.Do(new QuaroDex.EngineLayer.EffectEditor.Commands.ModifyModuleAttributeFloatValueCommand(this.CurrentModuleAttribute,
                        value));
                }
            }

            // Runs whether or not parsing succeeded, so every path out of an edit closes the box.
            this.container.RemoveControl(this);
          
 this.control = null;
        }

        private void LostFocus(object sender, EventArgs args)
        {
            this.RemoveTextBox();
        }

        #endregion
    }
}
