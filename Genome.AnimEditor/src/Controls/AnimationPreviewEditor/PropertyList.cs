/*
 * Shows an editable column of variable values, one row per variable that the nearest enclosing
 * preview editor returns for its current search text. CreatePropertyListItem picks a row type for
 * each variable's runtime type, and UpdateLayout stacks the rows at a fixed 19-pixel stride
 * shifted by the editor's scroll offset. A left click opens an in-place TextBox over the clicked
 * row, and the list adds it as a child control. Text rows write back when editing ends. Triplet
 * rows edit one of three numeric components at a time and write all three together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DortaLor;
using ResourceSelectorPlugin;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    internal sealed class PropertyList : UserControl
    {
        public const int ItemHeight = 18;
        private const int TopOffset = 3;
        private const int LeftMargin = 5;
        private const int RightMargin = 3;

        private List<PropertyListItem> Items { get; } = new List<PropertyListItem>();

        public PropertyList()
        {
            DoubleBuffered = true;
            InitializeComponent();
        }

        /// <summary>
        /// Each row takes ItemHeight plus a one-pixel gap; the last gap is dropped and the top
        /// offset is added. With 3 rows this is 3 × 19 − 1 + 3 = 59.
        /// </summary>
        public int ContentHeight => (Items.Count * (ItemHeight + 1) - 1) + TopOffset;

        public ResourceSelectorDropDown<AnimationResource> DropDown { get; set; }

        /// <summary>
        /// Walks up the parent chain to the nearest AnimationPreviewEditorControl. It returns null
        /// until the list is placed under one, and then UpdateItems and UpdateLayout do nothing.
        /// </summary>
        private AnimationPreviewEditorControl PreviewEditor
        {
            get
            {
                for (var control = Parent; control != null; control = control.Parent)
                {
                    var editor = control as AnimationPreviewEditorControl;
                    if (editor != null)
                        return editor;
                }
                return null;
            }
        }

        public void UpdateItems()
        {
            Items.Clear();
            if (PreviewEditor != null)
                Items.AddRange(PreviewEditor.GetFilteredItems(PreviewEditor.SearchText).Select(CreatePropertyListItem).ToList());
        }

        public void UpdateLayout()
        {
            if (PreviewEditor != null)
            {
                // Rows are inset 5 pixels on the left and 3 on the right. With width 200 and
                // scroll offset 10, the first row is (5, −7, 192, 18): it is partly scrolled above
                // the top edge and still laid out. Assigning Bounds also moves any open editor box
                // through the subclasses' Bounds setters.
                int top = ClientRectangle.Top - PreviewEditor.ScrollOffset + TopOffset;
                Items.ForEach(item =>
                {
                    item.Bounds = new Rectangle(ClientRectangle.Left + LeftMargin, top, ClientRectangle.Width - LeftMargin - RightMargin, ItemHeight);
                    top += ItemHeight + 1;
                });
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!e.ClipRectangle.IsEmpty)
            {
                Items.ForEach(item => item.Draw(e.Graphics));
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!ClientSize.IsEmpty)
            {
                UpdateLayout();
                PreviewEditor?.UpdateScrollbar();
                Invalidate();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // In the constructor Parent is still null, so no rows are built. Rows are built, laid
            // out and repainted once the list is placed under a parent.
            if (Parent != null)
                InitializeComponent();
            base.OnParentChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                // Rows are 18 pixels high with a one-pixel gap, so they never overlap and at most
                // one row contains the point. Clicks in a gap or below the last row hit nothing.
                // Other buttons are ignored.
                var item = Items.FirstOrDefault(i => i.Bounds.Contains(e.Location));
                item?.OnClick(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Setting DropDown to null after disposing it stops a second Dispose call from
            // disposing it again.
            if (disposing && DropDown != null)
            {
                DropDown.Dispose();
                DropDown = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the row's open editor over the list. Rows with no open editor are ignored.
        /// </summary>
        public void AddChild(PropertyListItem item)
        {
            if (item.Control != null)
                Controls.Add(item.Control);
        }

        /// <summary>
        /// Disposes the row's editor and takes it out of Controls. The row itself clears its
        /// reference afterwards.
        /// </summary>
        public void RemoveControl(PropertyListItem item)
        {
            if (item.Control != null)
            {
                item.Control.Dispose();
                Controls.Remove(item.Control);
            }
        }

        private void InitializeComponent()
        {
            UpdateItems();
            UpdateLayout();
            Invalidate();
        }

        private PropertyListItem CreatePropertyListItem(AnimationBlueprintVariable variable)
        {
            if (variable == null)
                throw new ArgumentNullException(nameof(variable));

            // The checks run in this order and the first match wins. A variable that matches none
            // of them stops the list from being built.
            var booleanVariable = variable as AnimationBlueprintBooleanVariable;
            if (booleanVariable != null)
                return new BooleanPropertyListItem(this, booleanVariable);

            var integerVariable = variable as AnimationBlueprintIntegerVariable;
            if (integerVariable != null)
                return new IntegerPropertyListItem(this, integerVariable);

            var floatVariable = variable as AnimationBlueprintFloatVariable;
            if (floatVariable != null)
                return new FloatPropertyListItem(this, floatVariable);

            var stringVariable = variable as AnimationBlueprintStringVariable;
            if (stringVariable != null)
                return new StringPropertyListItem(this, stringVariable);

            var fixedStringVariable = variable as AnimationBlueprintFixedStringVariable;
            if (fixedStringVariable != null)
                return new FixedStringPropertyListItem(this, fixedStringVariable);

            var animationSequenceVariable = variable as AnimationBlueprintAnimationSequenceVariable;
            if (animationSequenceVariable != null)
                return new AnimationSequencePropertyListItem(this, animationSequenceVariable);

            var shortNameReferenceVariable = variable as AnimationBlueprintShortNameReferenceVariable;
            if (shortNameReferenceVariable != null)
                return new ShortNameReferencePropertyListItem(this, shortNameReferenceVariable);

            var vector3Variable = variable as AnimationBlueprintVector3Variable;
            if (vector3Variable != null)
                return new Vector3PropertyListItem(this, vector3Variable);

            var rotator3Variable = variable as AnimationBlueprintRotator3Variable;
            if (rotator3Variable != null)
                return new Rotator3PropertyListItem(this, rotator3Variable);

            throw new ApplicationException("Instance Variable has unknown type");
        }
    }

    internal abstract class PropertyListItem
    {
        public const int ItemMargin = 1;

        public abstract Control Control { get; }

        public PropertyList Owner { get; }

        public AnimationBlueprintVariable Variable { get; }

        /// <summary>
        /// Stays Rectangle.Empty until the list lays the row out, and Draw skips empty rows. Text
        /// and triplet rows override the setter to keep their open TextBox aligned.
        /// </summary>
        public virtual Rectangle Bounds { get; set; } = Rectangle.Empty;

        protected PropertyListItem(PropertyList owner, AnimationBlueprintVariable variable)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            if (variable == null)
                throw new ArgumentNullException(nameof(variable));

            Owner = owner;
            Variable = variable;
        }

        public abstract void OnClick(MouseEventArgs args);

        public virtual void Draw(Graphics graphics)
        {
            if (!Bounds.IsEmpty)
            {
                using (Pen separatorPen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor))
                {
                    using (SolidBrush backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                        graphics.FillRectangle(backgroundBrush, Bounds);

                    // The separator sits on Bounds.Bottom, one pixel below the row, in the gap the
                    // layout leaves between rows.
                    graphics.DrawLine(separatorPen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
                }

                using (Font font = new Font("Segoe UI", 8f))
                {
                    var format = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter,
                        FormatFlags = StringFormatFlags.LineLimit
                    };
                    using (format)
                    using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                        graphics.DrawString(Variable.Text, font, textBrush, new RectangleF(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height), format);
                }
            }
        }
    }

    internal sealed class Rotator3PropertyListItem : TripletPropertyListItem
    {
        public Rotator3PropertyListItem(PropertyList owner, AnimationBlueprintRotator3Variable variable)
            : base(owner, variable, "Pitch", "Yaw", "Roll")
        { }

        /// <summary>
        /// Pitch, yaw and roll arrive as the first, second and third components and go to Rotator3
        /// in that order.
        /// </summary>
        protected override void OnCommitValue(float x, float y, float z)
        {
            ((AnimationBlueprintRotator3Variable)Variable).Value = new BelraLor.Rotator3(x, y, z);
        }
    }

    internal sealed class FixedStringPropertyListItem : TextPropertyListItem
    {
        public FixedStringPropertyListItem(PropertyList owner, AnimationBlueprintFixedStringVariable variable)
            : base(owner, variable)
        { }

        /// <summary>
        /// Every character is accepted, so neither the key filter nor the paste check in the base
        /// class ever rejects input.
        /// </summary>
        protected override bool IsValidCharacter(char c)
        {
            return true;
        }

        protected override void UpdateVariable()
        {
            ((AnimationBlueprintFixedStringVariable)Variable).Value = control.Text;
        }
    }

    internal sealed class ShortNameReferencePropertyListItem : TextPropertyListItem
    {
        public ShortNameReferencePropertyListItem(PropertyList owner, AnimationBlueprintShortNameReferenceVariable variable)
            : base(owner, variable)
        { }

        protected override bool IsValidCharacter(char c)
        {
            return true;
        }

        protected override void UpdateVariable()
        {
            ((AnimationBlueprintShortNameReferenceVariable)Variable).Value = control.Text;
        }
    }

    internal sealed class StringPropertyListItem : TextPropertyListItem
    {
        public StringPropertyListItem(PropertyList owner, AnimationBlueprintStringVariable variable)
            : base(owner, variable)
        { }

        protected override bool IsValidCharacter(char c)
        {
            return true;
        }

        protected override void UpdateVariable()
        {
            ((AnimationBlueprintStringVariable)Variable).Value = control.Text;
        }
    }

    /// <summary>
    /// Edits a variable as free text in a TextBox over the whole row. Return, Tab or losing focus
    /// closes the box and writes the text back if it differs. Escape restores the old text first,
    /// so the comparison finds no change and nothing is written.
    /// </summary>
    internal abstract class TextPropertyListItem : PropertyListItem
    {
        private const int MaxLengthOfTextBox = 256;
        protected TextBox control;

        /// <summary>
        /// The handler is held in a field so RemoveTextBox can detach the same delegate that
        /// OnClick attached.
        /// </summary>
        private readonly EventHandler lostFocusEventHandler;
        /// <summary>
        /// Decides which characters are accepted, both for typed keys and for the whole text after
        /// any change.
        /// </summary>
        protected abstract bool IsValidCharacter(char c);
        /// <summary>
        /// Writes control.Text into the typed variable. It is called only when the text differs
        /// from Variable.Text.
        /// </summary>
        protected abstract void UpdateVariable();

        public override Control Control => control;

        public override Rectangle Bounds
        {
            get { return base.Bounds; }
            set
            {
                base.Bounds = value;
                if (Control != null)
                    Control.Bounds = value;
            }
        }

        protected TextPropertyListItem(PropertyList owner, AnimationBlueprintVariable variable)
            : base(owner, variable)
        {
            lostFocusEventHandler = LostFocus;
        }

        public override void OnClick(MouseEventArgs e)
        {
            control = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = Bounds,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8f),
                Text = Variable.Text,
                MaxLength = MaxLengthOfTextBox
            };
            control.ContextMenuStrip = new Menus.TextBoxContextMenu(control);
            control.PreviewKeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                {
                    RemoveTextBox();
                }
                else if (args.KeyCode == Keys.Escape)
                {
                    control.Text = Variable.Text;
                    RemoveTextBox();
                }
            };

            // Rejects typed characters one at a time.
            control.KeyPress += (sender, args) =>
            {
                if (!IsValidCharacter(args.KeyChar))
                    args.Handled = true;
            };

            // Catches text that arrives without a key press, such as a paste, and undoes the last
            // edit if any character is rejected.
            control.TextChanged += (sender, args) =>
            {
                if (control.Text.Any(c => !IsValidCharacter(c)))
                    control.Undo();
            };

            Owner.AddChild(this);
            // LostFocus is attached only after the box is in Controls and about to get focus, so
            // closing can only start once editing has begun.
            control.LostFocus += lostFocusEventHandler;
            control.Focus();
            control.SelectAll();
        }

        private void RemoveTextBox()
        {
            // Detaching LostFocus first keeps the focus change caused by removing the box from
            // running this method again on a box that is already gone.
            control.LostFocus -= lostFocusEventHandler;
            if (Variable.Text != control.Text)
                this.UpdateVariable();
            Owner.RemoveControl(this);
            control = null;
        }

        private void LostFocus(object sender, EventArgs args)
        {
            RemoveTextBox();
        }
    }

    /// <summary>
    /// Edits three float components, drawing a label, an "icon", before each value. A click on one
    /// value opens a TextBox over that value only. Return parses the text, replaces that component
    /// and calls OnCommitValue with all three values if any changed. Escape or losing focus closes
    /// the box without writing anything.
    /// </summary>
    internal abstract class TripletPropertyListItem : PropertyListItem
    {
        private const int textMaxLength = 20;

        private const int verticalOffset = 1;
        private const int leftOffset = 4;
        private const int iconMargin = 2;
        private const int textWidth = 56;

        private TextBox textBox;
        /// <summary>
        /// 0, 1 or 2 selects the X, Y or Z field being edited, and −1 means no box is open. Before
        /// the first click it is 0.
        /// </summary>
        private int valueEditIndex;

        private Rectangle layoutRectangleX;
        private Rectangle layoutRectangleY;
        private Rectangle layoutRectangleZ;

        private readonly string text1;
        private readonly string text2;
        private readonly string text3;

        /// <summary>
        /// Measured label widths plus a 2-pixel margin, computed once in the constructor from the
        /// owner's Graphics and then fixed.
        /// </summary>
        private readonly int iconWidth1;
        private readonly int iconWidth2;
        private readonly int iconWidth3;

        protected abstract void OnCommitValue(float x, float y, float z);

        public override Control Control => textBox;

        public override Rectangle Bounds
        {
            get { return base.Bounds; }
            set
            {
                base.Bounds = value;
                // Each value field is 56 pixels wide and follows its label. With Bounds.X 5 and
                // each label 10 wide, the X field starts at 19, the Y field at 85 and the Z field
                // at 151. The fields are one pixel shorter than the row and start one pixel lower.
                layoutRectangleX = new Rectangle(Bounds.X + leftOffset + iconWidth1, Bounds.Y + verticalOffset, textWidth, Bounds.Height - verticalOffset);
                layoutRectangleY = new Rectangle(Bounds.X + leftOffset + textWidth + iconWidth1 + iconWidth2, Bounds.Y + verticalOffset, textWidth, Bounds.Height - verticalOffset);
                layoutRectangleZ = new Rectangle(Bounds.X + leftOffset + textWidth*2 + iconWidth1 + iconWidth2 + iconWidth3, Bounds.Y + verticalOffset, textWidth, Bounds.Height - verticalOffset);
                // Moves an open TextBox along with its field when the row is laid out again, for
                // example after scrolling or resizing.
                UpdateTextBoxBounds();
            }
        }

        protected TripletPropertyListItem(PropertyList owner, AnimationBlueprintTripletVariable variable, string text1 = "X", string text2 = "Y", string text3 = "Z")
            : base(owner, variable)
        {
            this.text1 = text1;
            this.text2 = text2;
            this.text3 = text3;

            using (var graphics = owner.CreateGraphics())
            {
                using (Font font = new Font("Segoe UI", 8f))
                {
                    iconWidth1 = (int) graphics.MeasureString(text1, font).Width + iconMargin;
                    iconWidth2 = (int) graphics.MeasureString(text2, font).Width + iconMargin;
                    iconWidth3 = (int) graphics.MeasureString(text3, font).Width + iconMargin;
                }
            }
        }

        public override void OnClick(MouseEventArgs args)
        {
            Point clientCoordinates = args.Location;
            // Maps the click to the field under it. Clicks on a label or in a margin give −1 and
            // open nothing.
            int index = layoutRectangleX.Contains(clientCoordinates) ? 0 : (layoutRectangleY.Contains(clientCoordinates) ? 1 : (layoutRectangleZ.Contains(clientCoordinates) ? 2 : -1));
            if (index == -1)
                return;

            valueEditIndex = index;
            CreateControl();
            Owner.AddChild(this);

            var variable = (AnimationBlueprintTripletVariable) Variable;
            var value = (valueEditIndex == 0 ? variable.X : (valueEditIndex == 1 ? variable.Y : (valueEditIndex == 2 ? variable.Z : 0f)));
            // The text is set before TextChanged is attached, so the number written here is not
            // put through the character check. The text uses the same number format that
            // CommitValue parses with.
            textBox.Text = value.ToString(BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo);
            textBox.Focus();
            textBox.SelectAll();
            textBox.LostFocus += LostFocus;
            textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
            textBox.KeyPress += TextBoxOnKeyPress;
            textBox.TextChanged += TextBoxOnTextChanged;
        }

        void TextBoxOnTextChanged(object sender, EventArgs eventArgs)
        {
            if (!IsValidText(textBox.Text))
                textBox.Undo();
        }

        void TextBoxOnKeyPress(object sender, KeyPressEventArgs keyPressEventArgs)
        {
            if (!IsValidKey(keyPressEventArgs.KeyChar))
                keyPressEventArgs.Handled = true;
        }

        void TextBoxOnPreviewKeyDown(object sender, PreviewKeyDownEventArgs previewKeyDownEventArgs)
        {
            if (previewKeyDownEventArgs.KeyCode == Keys.Return)
            {
                CommitValue();
                RemoveControl();
            }
            else if (previewKeyDownEventArgs.KeyCode == Keys.Escape)
            {
                RemoveControl();
            }
        }

        private bool IsValidKey(char keyChar)
        {
            // Accepts control keys such as Backspace along with the characters of a signed decimal
            // or exponent number. It does not check where those characters appear.
            return (Char.IsControl(keyChar) || Char.IsDigit(keyChar) || keyChar == '-' || keyChar == '+' || keyChar == '.' || keyChar == 'e' || keyChar == 'E');
        }

        private bool IsValidText(string text)
        {
            // Accepts the same characters as the key filter but not control characters. Pasted
            // text containing anything else is undone in TextBoxOnTextChanged.
            return !text.Any(c => !Char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E');
        }

        private void CommitValue()
        {
            float newValue;
            // Text that fails to parse, such as "1e" or "--2", leaves the variable unchanged. The
            // box is still removed afterwards.
            if (float.TryParse(textBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo, out newValue))
            {
                var variable = (AnimationBlueprintTripletVariable) Variable;
                float x = variable.X;
                float y = variable.Y;
                float z = variable.Z;
                // Starts from the current components and replaces only the edited one. With values
                // (1, 2, 3) and index 1, the text "4.5" gives (1, 4.5, 3).
                if (valueEditIndex == 0)
                    x = newValue;
                else
                    if (valueEditIndex == 1)
                        y = newValue;
                    else
                        if (valueEditIndex == 2)
                            z = newValue;

                // OnCommitValue runs only when a component actually changes. Entering "2" for Y in
                // (1, 2, 3) writes nothing.
                if (!variable.X.Equals(x) || !variable.Y.Equals(y) || !variable.Z.Equals(z))
                    OnCommitValue(x, y, z);
            }
        }

        private void LostFocus(object sender, EventArgs args)
        {
            RemoveControl();
        }

        private void RemoveControl()
        {
            // Returns early if no box is open, so repeated calls are harmless.
            if (textBox == null)
                return;
            // LostFocus is detached before removal so the focus change caused by removing the box
            // does not come back into this method.
            textBox.LostFocus -= LostFocus;
            Owner.RemoveControl(this);
            textBox = null;
            // Resetting the index to −1 makes UpdateTextBoxBounds choose an empty rectangle until
            // the next click.
            valueEditIndex = -1;
        }

        private void CreateControl()
        {
            var bounds = (valueEditIndex == 0 ? layoutRectangleX : (valueEditIndex == 1 ? layoutRectangleY : (valueEditIndex == 2 ? layoutRectangleZ : Rectangle.Empty)));
            textBox = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = bounds,
                MaxLength = textMaxLength,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8f)
            };
            textBox.ContextMenuStrip = new Menus.TextBoxContextMenu(textBox);
        }

        private void DrawIcons(Graphics graphics)
        {
            using (Font font = new Font("Segoe UI", 8f))
            {
                using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor))
                {
                    var format = new StringFormat
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    };
                    using (format)
                    {
                        using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(95, 44, 44)))
                        {
                            // The label backgrounds are a fixed 16 pixels high and start one pixel
                            // down, inside the 18-pixel row. Each label sits just before its value
                            // field, so the Y label starts 56 pixels after the end of the X label.
                            var iconBackRectangle = new Rectangle(new Point(Bounds.X + leftOffset, Bounds.Y + verticalOffset), new Size(iconWidth1, 16));
                            graphics.FillRectangle(backBrush, iconBackRectangle);
                            graphics.DrawString(text1, font, textBrush, iconBackRectangle, format);
                        }

                        using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(59, 95, 44)))
                        {
                            var iconBackRectangle = new Rectangle(new Point(Bounds.X + leftOffset + iconWidth1 + textWidth, Bounds.Y + verticalOffset), new Size(iconWidth2, 16));
                            graphics.FillRectangle(backBrush, iconBackRectangle);
                            graphics.DrawString(text2, font, textBrush, iconBackRectangle, format);
                        }

                        using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(44, 53, 95)))
                        {
                            var iconBackRectangle = new Rectangle(new Point(Bounds.X + leftOffset + textWidth*2 + iconWidth1 + iconWidth2, Bounds.Y + verticalOffset), new Size(iconWidth3, 16));
                            graphics.FillRectangle(backBrush, iconBackRectangle);
                            graphics.DrawString(text3, font, textBrush, iconBackRectangle, format);
                        }
                    }
                }
            }
        }

        public override void Draw(Graphics graphics)
        {
            if (!Bounds.IsEmpty)
            {
                using (Pen separatorPen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor))
                {
                    using (SolidBrush backBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                        graphics.FillRectangle(backBrush, Bounds);

                    DrawIcons(graphics);

                    graphics.DrawLine(separatorPen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
                    using (Font font = new Font("Segoe UI", 8f))
                    {
                        using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                        {
                            // Values are top-aligned in their one-pixel-lowered fields. Text that
                            // does not fit ends with an ellipsis.
                            var format = new StringFormat
                            {
                                Alignment = StringAlignment.Near,
                                LineAlignment = StringAlignment.Near,
                                Trimming = StringTrimming.EllipsisCharacter,
                                FormatFlags = StringFormatFlags.LineLimit
                            };
                            using (format)
                            {
                                var variable = (AnimationBlueprintTripletVariable) Variable;
                                graphics.DrawString(variable.X.ToString(BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleX, format);
                                graphics.DrawString(variable.Y.ToString(BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleY, format);
                                graphics.DrawString(variable.Z.ToString(BelraLor.Helpers.GlobalizationHelper.NumberFormatInfo), font, textBrush, layoutRectangleZ, format);
                            }
                        }
                    }
                }
            }
        }

        void UpdateTextBoxBounds()
        {
            var bounds = (valueEditIndex == 0 ? layoutRectangleX : (valueEditIndex == 1 ? layoutRectangleY : (valueEditIndex == 2 ? layoutRectangleZ : Rectangle.Empty)));
            if (textBox != null)
                textBox.Bounds = bounds;
        }
    }
}
