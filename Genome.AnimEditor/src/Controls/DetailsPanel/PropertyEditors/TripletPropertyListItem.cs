/*
 * An editor row for a property made of three floats, shown as three labelled value fields.
 * OnBoundsChanged measures the labels and lays out the three value rectangles, and Draw paints the
 * labels and the current values into them. A click inside a field opens a TextBox over it,
 * preloaded with that component. Enter parses the text, rebuilds the full triple with the edited
 * component replaced, and passes it to OnCommitValue only if something changed; Escape or loss of
 * focus closes the box without committing. Values come from the attached blueprint triplet
 * variable when one is set, otherwise from the property.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Menus;
using Genome.DataModel.Property;
using BelraLor;
using BelraLor.Helpers;
using DortaLor;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    internal abstract class TripletPropertyListItem : PropertyListItem
    {
        #region Constants

        /// <summary>
        /// The maximum number of characters in the edit TextBox.
        /// </summary>
        private const int textMaxLength = 20;
        private const int verticalOffset = 1;
        /// <summary>
        /// The horizontal gap between the row's left edge and the first label.
        /// </summary>
        private const int leftOffset = 4;
        /// <summary>
        /// The width of each value field; the Z field's offset of 112 equals two of these.
        /// </summary>
        private const int textWidth = 56;

        #endregion

        #region Fields

        private TextBox textBox;
        /// <summary>
        /// Extra pixels added to each measured label width.
        /// </summary>
        private int iconMargin = 2;
        /// <summary>
        /// The component being edited: 0 for X, 1 for Y, 2 for Z. It is set to -1 when the TextBox
        /// closes.
        /// </summary>
        private int valueEditIndex;

        /// <summary>
        /// The hit-test and text areas for the three values, recomputed in OnBoundsChanged. They
        /// stay empty until Bounds is first set, so clicks do nothing before then.
        /// </summary>
        private Rectangle layoutRectangleX;
        private Rectangle layoutRectangleY;
        private Rectangle layoutRectangleZ;

        /// <summary>
        /// The labels drawn before each value: "X", "Y" and "Z" unless the subclass passes others.
        /// </summary>
        private readonly string text1;
        private readonly string text2;
        private readonly string text3;

        /// <summary>
        /// The measured label widths plus iconMargin, refreshed whenever Bounds changes.
        /// </summary>
        private int iconWidth1;
        private int iconWidth2;
        private int iconWidth3;

        #endregion

        #region Virtual methods

        /// <summary>
        /// Receives the complete triple with one component replaced; it is called only when at
        /// least one component differs from the current value.
        /// </summary>
        protected abstract void OnCommitValue(float x, float y, float z);

        #endregion
        
        #region ctor
        
        protected TripletPropertyListItem(PropertyValuesListControl parent, TripletProperty property, string text1 = "X", string text2 = "Y", string text3 = "Z")
            : base(parent, property)
        {
            this.text1 = text1;
            this.text2 = text2;
            this.text3 = text3;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The first rectangle that contains the point wins; a point outside all three leaves the
        /// state untouched.
        /// </summary>
        public override void OnClick(Point location)
        {
            int valueEditIndex;
            if (layoutRectangleX.Contains(location))
            {
                valueEditIndex = 0;
            }
            else if (layoutRectangleY.Contains(location))
            {
                valueEditIndex = 1;
            }
            else if (layoutRectangleZ.Contains(location))
            {
                valueEditIndex = 2;
            }
            else
            {
                // click outside value
                return;
            }

            this.valueEditIndex = valueEditIndex;
            
            // CreateControl reads valueEditIndex to place the TextBox, so the index has to be
            // stored first.
            CreateControl();

            parent.ShowControl(textBox);

            var triplet = (TripletProperty)property;
            var variable = AnimationBlueprintResourceVariable as AnimationBlueprintTripletVariable;
            // Loads the edited component from the variable when one is attached, otherwise from
            // the property.
            var value = (this.valueEditIndex == 0 ? (variable == null ? triplet.TripletValue.X : variable.X) : 
                         (this.valueEditIndex == 1 ? (variable == null ? triplet.TripletValue.Y : variable.Y) : 
                         (this.valueEditIndex == 2 ? (variable == null ? triplet.TripletValue.Z : variable.Z) : 0f)));

            // The text is set before the TextChanged handler is attached, so this initial value is
            // not checked by IsValidText.
            textBox.Text = value.ToString(GlobalizationHelper.NumberFormatInfo);
            textBox.Focus();
            textBox.SelectAll();
            textBox.LostFocus += LostFocus;
            textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
            textBox.KeyPress += TextBoxOnKeyPress;
            textBox.TextChanged += TextBoxOnTextChanged;
        }

        #endregion

        #region Internal methods
        
        /// <summary>
        /// Reverts the last edit when the text now holds a character outside the allowed float
        /// characters, which also covers text that did not arrive through KeyPress, such as a
        /// paste.
        /// </summary>
        private void TextBoxOnTextChanged(object sender, EventArgs eventArgs)
        {
            if (!IsValidText(textBox.Text))
            {
                textBox.Undo();
            }
        }

        /// <summary>
        /// Marking the event as handled stops the character from being inserted.
        /// </summary>
        private void TextBoxOnKeyPress(object sender, KeyPressEventArgs keyPressEventArgs)
        {
            if (!IsValidKey(keyPressEventArgs.KeyChar))
            {
                keyPressEventArgs.Handled = true;
            }
        }

        private void TextBoxOnPreviewKeyDown(object sender, PreviewKeyDownEventArgs previewKeyDownEventArgs)
        {
            // CommitValue runs before RemoveControl because it needs the TextBox text and
            // valueEditIndex, and RemoveControl clears both.
            if (previewKeyDownEventArgs.KeyCode == Keys.Return)
            {
                CommitValue();
                RemoveControl();
            }
            else if (previewKeyDownEventArgs.KeyCode == Keys.Escape)
            {
                // Escape discards whatever was typed.
                RemoveControl();
            }
        }

        /// <summary>
        /// Allows the characters of a float in exponent form, for example "-1.5e+3".
        /// </summary>
        private bool IsValidKey(char keyChar)
        {
            return char.IsControl(keyChar) || char.IsDigit(keyChar) || 
                keyChar == '-' || keyChar == '+' || keyChar == '.' || keyChar == 'e' || keyChar == 'E';
        }

        /// <summary>
        /// Checks only which characters appear and not their order, so text like "1..2" passes here
        /// and is then rejected by the parse in CommitValue.
        /// </summary>
        private bool IsValidText(String text)
        {
            return !text.Any(c => !char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E');
        }

        private void CommitValue()
        {
            float value;
            // Text that fails to parse leaves the value unchanged and triggers no commit.
            if (float.TryParse(textBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out value))
            {
                var triplet = (TripletProperty)property;
                var variable = AnimationBlueprintResourceVariable as AnimationBlueprintTripletVariable;
                // The current components, read from the variable when one is attached.
                var x = variable == null ? triplet.TripletValue.X : variable.X;
                var y = variable == null ? triplet.TripletValue.Y : variable.Y;
                var z = variable == null ? triplet.TripletValue.Z : variable.Z;
                
                var tripletValueX = x;
                var tripletValueY = y;
                var tripletValueZ = z;

                // For example, editing Y of (1, 2, 3) with "5" gives (1, 5, 3), while entering "2"
                // gives no change.
                if (valueEditIndex == 0) // X
                {
                    tripletValueX = value;
                }
                else if (valueEditIndex == 1) // Y
                {
                    tripletValueY = value;
                }
                else if (valueEditIndex == 2) // Z
                {
                    tripletValueZ = value;
                }

                // Each component is compared with Equals, so the commit is skipped when the
                // entered value equals the stored one.
                if (!tripletValueX.Equals(x) || !tripletValueY.Equals(y)
                    || !tripletValueZ.Equals(z))
                {
                    OnCommitValue(tripletValueX, tripletValueY, tripletValueZ);
                }
            }
        }

        /// <summary>
        /// Losing focus closes the box without committing, the same as Escape.
        /// </summary>
        private void LostFocus(object sender, EventArgs args)
        {
            RemoveControl();
        }

        /// <summary>
        /// Does nothing when no TextBox is open.
        /// </summary>
        private void RemoveControl()
        {
            if (textBox != null)
            {
                // The handler is detached before the box is removed from the parent, so a focus
                // change during removal cannot call back into this method.
                textBox.LostFocus -= LostFocus;
                parent.RemoveControl(textBox);
                textBox = null;
                valueEditIndex = -1;
            }
        }

        private void CreateControl()
        {
            // The TextBox covers exactly the rectangle of the clicked value; an index outside 0 to
            // 2 gives an empty rectangle.
            var rectangle = (valueEditIndex == 0) ? layoutRectangleX : 
                (valueEditIndex == 1) ? layoutRectangleY :
                (valueEditIndex == 2) ? layoutRectangleZ : Rectangle.Empty;
            textBox = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = rectangle,
                MaxLength = textMaxLength,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8.0F),
            };

            textBox.ContextMenuStrip = new TextBoxContextMenu(textBox);
        }
        
        /// <summary>
        /// Paints each label on its own fixed background color, in a box as wide as the label's
        /// measured width and parent.ItemHeight minus 2 tall.
        /// </summary>
        private void DrawIcons(Graphics graphics)
        {
            using (var fontLabel = new Font("Segoe UI", 8.0f))
            {
                using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
                {
                    using (var stringFormat = new StringFormat
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center,
                    })
                    {
                        using (var backBrush1 = new SolidBrush(Color.FromArgb(95, 44, 44)))
                        {
                            // The X label sits at leftOffset, directly to the left of
                            // layoutRectangleX.
                            var rect = new Rectangle(new Point(Bounds.X + leftOffset, Bounds.Y + verticalOffset), new Size(iconWidth1, parent.ItemHeight - 2));
                            graphics.FillRectangle(backBrush1, rect);
                            graphics.DrawString(text1, fontLabel, textBrush, rect, stringFormat);
                        }

                        using (var backBrush2 = new SolidBrush(Color.FromArgb(59, 95, 44)))
                        {
                            // The Y label starts where the X field ends, at leftOffset +
                            // iconWidth1 + textWidth.
                            var rect = new Rectangle(new Point(Bounds.X + leftOffset + iconWidth1 + textWidth, Bounds.Y + verticalOffset), new Size(iconWidth2, parent.ItemHeight - 2));
                            graphics.FillRectangle(backBrush2, rect);
                            graphics.DrawString(text2, fontLabel, textBrush, rect, stringFormat);
                        }

                        using (var backBrush3 = new SolidBrush(Color.FromArgb(44, 53, 95)))
                        {
                            // For example, with Bounds.X at 0 and every iconWidth at 10, the Z
                            // label spans 136 to 146 and the Z field starts at 146.
                            var rect = new Rectangle(new Point(Bounds.X + leftOffset + 112 + iconWidth1 + iconWidth2, Bounds.Y + verticalOffset), new Size(iconWidth3, parent.ItemHeight - 2));
                            graphics.FillRectangle(backBrush3, rect);
                            graphics.DrawString(text3, fontLabel, textBrush, rect, stringFormat);
                        }
                    }
                }
            }
        }

        #endregion

        #region Overrides

        public override void Draw(Graphics graphics)
        {
            if (Bounds.IsEmpty)
            {
                return;
            }

            using (var pen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor, ItemMargin))
            {
                using (var backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                {
                    graphics.FillRectangle(backgroundBrush, Bounds);
                }

                // The labels are painted after the background fill so they are not covered by it.
                DrawIcons(graphics);

                // The same bottom separator as in the base class, drawn here because this Draw
                // does not call the base one.
                graphics.DrawLine(pen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
                using (var font = new Font("Segoe UI", 8.0F))
                using (var textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                using (var stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Near,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.LineLimit,
                })
                {
                    // The values come from the attached variable when one is set, otherwise from
                    // the property, which is the same source used for editing.
                    var triplet = (TripletProperty)property;
                    var variable = AnimationBlueprintResourceVariable as AnimationBlueprintTripletVariable;
                    var x = variable == null ? triplet.TripletValue.X : variable.X;
                    var y = variable == null ? triplet.TripletValue.Y : variable.Y;
                    var z = variable == null ? triplet.TripletValue.Z : variable.Z;
                    
                    graphics.DrawString(x.ToString(GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleX, stringFormat);
                    graphics.DrawString(y.ToString(GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleY, stringFormat);
                    graphics.DrawString(z.ToString(GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleZ, stringFormat);
                }
            }
        }
        
        /// <summary>
        /// Recomputes the label widths and value rectangles from the new Bounds; both Draw and
        /// OnClick depend on them.
        /// </summary>
        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();

            // A screen-based Graphics is created only to measure the label text.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                using (var font = new Font("Segoe UI", 8.0f))
                {
                    // The measured width is truncated and iconMargin is added; for example, a
                    // label 9.7 wide gives 9 + 2 = 11.
                    iconWidth1 = (int) graphics.MeasureString(text1, font).Width + iconMargin;
                    iconWidth2 = (int) graphics.MeasureString(text2, font).Width + iconMargin;
                    iconWidth3 = (int) graphics.MeasureString(text3, font).Width + iconMargin;
                }
            }

            // Each field is textWidth wide, starts right after its label and is one pixel shorter
            // than the row.
            layoutRectangleX = new Rectangle(Bounds.X + leftOffset + iconWidth1, Bounds.Y + verticalOffset, textWidth, Bounds.Height - 1);
            // With Bounds.X at 0 and every iconWidth at 10, the X field starts at 14 and the Y
            // field at 4 + 56 + 10 + 10 = 80.
            layoutRectangleY = new Rectangle(Bounds.X + leftOffset + textWidth + iconWidth1 + iconWidth2, Bounds.Y + verticalOffset, textWidth, Bounds.Height - 1);
            // The 112 covers the two value fields before Z; with label widths of 10 this gives 4 +
            // 112 + 30 = 146.
            layoutRectangleZ = new Rectangle(Bounds.X + leftOffset + 112 + iconWidth1 + iconWidth2 + iconWidth3, Bounds.Y + verticalOffset, textWidth, Bounds.Height - 1);
        }

        #endregion
    }
}
