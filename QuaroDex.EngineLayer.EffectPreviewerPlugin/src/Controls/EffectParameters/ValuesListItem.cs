/*
 * Represents one row of a values list: either a stub with no value, or a row bound to a module
 * attribute or to a parameter. It paints the row background, a separator line and, when bound, the
 * value as text. BeginEditing overlays a TextBox holding the value and limits its input to numeric
 * characters; on Return, Tab, Escape or lost focus the text is parsed, a modify command is issued
 * through the container's view when the value differs, and the container is asked to remove the
 * box.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BelraLor.Helpers;
using UiLibrary;
using UiLibrary.Commands;
using UiLibrary.Styles;
using UiLibrary.Views;
using DortaLor;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters
{
    /// <summary>
    /// Single values list item
    /// </summary>
    internal sealed class ValuesListItem
    {
        #region Constants

        public const int ItemMargin = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Picks the group back colour in Draw; the value-bearing constructors always pass false.
        /// </summary>
        public readonly bool IsComponent;

        private readonly ValuesList container;
        /// <summary>
        /// One delegate instance, so the handler hooked in CreateTextBox can be unhooked in
        /// RemoveTextBox.
        /// </summary>
        private readonly EventHandler lostFocusEventHandler;
        /// <summary>
        /// At most one of attribute and parameter is set, depending on the constructor used; both
        /// null makes the item a stub without a value.
        /// </summary>
        private readonly ModuleAttribute attribute;
        private readonly ModuleAttributeParameter parameter;
        /// <summary>
        /// The editing TextBox; non-null only between BeginEditing and RemoveTextBox.
        /// </summary>
        private TextBox control;
        private Rectangle bounds = Rectangle.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds a stub row; the other constructors chain here and then set the attribute or
        /// parameter.
        /// </summary>
        public ValuesListItem(ValuesList valuesList, bool isComponent)
        {
            if (valuesList == null)
            {
                throw new ArgumentNullException("valuesList", "Values list can't be equal to null");
            }
            container = valuesList;
            lostFocusEventHandler = LostFocus;
            IsComponent = isComponent;
        }

        public ValuesListItem(ValuesList valuesList, ModuleAttribute attribute)
            : this(valuesList, false)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute", "Module attribute can't be equal to null");
            }
            this.attribute = attribute;
        }

        public ValuesListItem(ValuesList valuesList, ModuleAttributeParameter parameter)
            : this(valuesList, false)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", "Module attribute parameter can't be equal to null");
            }
            this.parameter = parameter;
        }

        #endregion

        #region Properties

        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                // Equal bounds are ignored; new bounds also move an open text box so it stays over
                // the row.
                if (!bounds.Equals(value))
                {
                    bounds = value;
                    if (Control != null)
                    {
                        Control.Bounds = bounds;
                    }
                }
            }
        }

        public Control Control
        {
            get
            {
                return control;
            }
        }

        public bool ContainsValue
        {
            get
            {
                return attribute != null || parameter != null;
            }
        }

        /// <summary>
        /// Reads from whichever of attribute or parameter is set and throws for a stub. Writing
        /// does not touch the model directly: it issues a modify command on the container view's
        /// working document, and does nothing when the container has no view.
        /// </summary>
        private float Value
        {
            get
            {
                if (!ContainsValue)
                {
                    throw new InvalidOperationException("Stub doesn't contain value");
                }
                return attribute == null ? parameter.Value : attribute.Value;
            }
            set
            {
                if (!ContainsValue)
                {
                    throw new InvalidOperationException("Stub doesn't contain value");
                }
                if (container.View != null)
                {
                    Command command;
                    if (attribute == null)
                    {
                        command = new ModifyModuleAttributeParameterValueCommand(parameter, value);
                    }
                    else
                    {
                        command = new ModifyModuleAttributeValueCommand(attribute, value);
                    }
                    container.View.WorkingDocument.Commands.Do(command);
                }
            }
        }

        #endregion

        #region Manipulators

        public void Draw(Graphics graphics)
        {
            // Empty bounds mean the row has not been placed yet, so nothing is drawn.
            if (!Bounds.IsEmpty)
            {
                using (var backBrush = new SolidBrush(IsComponent ?
                    StyleManager.CurrentStyle.TrackGroupBackColor :
                    StyleManager.CurrentStyle.AttributeBackColor))
                {
                    graphics.FillRectangle(backBrush, Bounds);
                }
                using (var separatorPen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor))
                {
                    // The separator runs along the bottom edge, ending one pixel short of the
                    // right edge.
                    graphics.DrawLine(separatorPen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
                }
                if (ContainsValue)
                {
                    using (var numberFont = new Font("Segoe UI", 8f))
                    {
                        using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
                        {
                            using (var format = new StringFormat
                            {
                                Alignment = StringAlignment.Near,
                                LineAlignment = StringAlignment.Center,
                                Trimming = StringTrimming.EllipsisCharacter
                            })
                            {
                                // Values of magnitude 1000 or more show one decimal and smaller
                                // ones two, using GlobalizationHelper's number format: 1234.567
                                // draws as 1234.6 and 3.14159 as 3.14.
                                var value = Value;
                                graphics.DrawString(((double)value).ToString(Math.Abs(value) >= 1000f ? "0.0" : "0.00",
                                    GlobalizationHelper.NumberFormatInfo),
                                    numberFont, textBrush, Bounds, format);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for a stub. The box is added to the container's controls, focused and fully
        /// selected so typing replaces the old text.
        /// </summary>
        public void BeginEditing()
        {
            if (ContainsValue)
            {
                CreateTextBox();
                container.Controls.Add(control);
                control.Focus();
                control.SelectAll();
            }
        }

        #endregion

        #region Help methods

        private void CreateTextBox()
        {
            // The text box starts with six decimals so the user edits a fuller figure than the two
            // shown in the row; Escape restores text that parses back to the exact value.
            var textValue = ((double)Value).ToString("F6", GlobalizationHelper.NumberFormatInfo);
            control = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = Bounds,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8f),
                Text = textValue
            };
            control.PreviewKeyDown += (sender, args) =>
            {
                // Return and Tab commit the edit. Escape first puts back text holding the exact
                // current value, so the parse finds no change and no command is issued.
                if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                {
                    RemoveTextBox();
                }
                else if (args.KeyCode == Keys.Escape)
                {
                    control.Text = Value.ToString("R", GlobalizationHelper.NumberFormatInfo);
                    RemoveTextBox();
                }
            };
            control.KeyPress += (sender, args) =>
            {
                // Blocks typed characters other than control keys, digits, signs, the decimal
                // point and the exponent letters.
                if (!char.IsControl(args.KeyChar) &&
                    !char.IsDigit(args.KeyChar) &&
                    args.KeyChar != '-' && args.KeyChar != '+' &&
                    args.KeyChar != '.' && args.KeyChar != 'e' && args.KeyChar != 'E')
                {
                    args.Handled = true;
                }
            };
            control.TextChanged += (sender, args) =>
            {
                // Pasted text does not pass through KeyPress, so any disallowed character in the
                // new text rolls the change back with Undo.
                if (control.Text.Any(c => !char.IsDigit(c) &&
                    c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E'))
                {
                    control.Undo();
                }
            };
            control.LostFocus += lostFocusEventHandler;
        }

        private void RemoveTextBox()
        {
            // Unhooked first so a LostFocus raised while the box is being removed cannot run this
            // method a second time.
            control.LostFocus -= lostFocusEventHandler;
            float newValue;
            // Text that fails to parse, or parses to the current value, leaves the model
            // untouched; otherwise Value's setter issues the command. Example: "1e3" parses to
            // 1000.
            if (float.TryParse(Control.Text, NumberStyles.AllowLeadingWhite |
                                             NumberStyles.AllowTrailingWhite |
                                             NumberStyles.AllowLeadingSign |
                                             NumberStyles.AllowDecimalPoint |
                                             NumberStyles.AllowThousands |
                                             NumberStyles.AllowExponent,
                GlobalizationHelper.NumberFormatInfo, out newValue) && Value != newValue)
            {
                Value = newValue;
            }
            // The container takes the box away; clearing the field afterwards returns the item to
            // its non-editing state.
            container.RemoveControl(this);
            control = null;
        }

        #endregion

        #region Event handlers

        private void LostFocus(object sender, EventArgs args)
        {
            // Leaving the box commits the edit just as Return does.
            RemoveTextBox();
        }

        #endregion
    }
}
