/*
 * Edits an integer pair (lower and upper) of a module attribute, read for the default platform and
 * the default level of detail. The item's bounds are split into two side-by-side cells, each drawn
 * as plain text. A click in a cell opens a TextBox over that cell, tagged 0 for lower or 1 for
 * upper. Enter, Tab or losing focus commits the edit, and Escape puts back the original text
 * before committing. The commit parses the text, clamps it to any slider limits, normalizes the
 * pair and issues a command only when the pair changed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.ViewData;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor.Helpers;
using AlnoTix;
using UiLibrary.Commands;
using UiLibrary.Styles;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    public class IntegerRangePropertyView : AttributeListItem
    {
        #region Private Members

        /// <summary>
        /// Horizontal gap between the item's left edge and the lower cell.
        /// </summary>
        const int LeftOffset = 4;

        /// <summary>
        /// Width of each value cell; the upper cell starts this far to the right of the lower one.
        /// </summary>
        const int TextWidth = 68;

        /// <summary>
        /// Created once so that the handler CreateTextBox adds is the same delegate RemoveTextBox
        /// takes off.
        /// </summary>
        readonly EventHandler lostFocusEventHandler;
        /// <summary>
        /// The open edit box, or null when no cell is being edited; exposed through Control, so
        /// only one cell can be edited at a time.
        /// </summary>
        TextBox control;

        #endregion

        #region Public Interface

        public override Control Control
        {
            get
            {
                return control;
            }
        }

        public override Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                // Cell rectangles are recomputed only when the bounds really change. An open box
                // is moved to the cell its Tag names, so it stays over the value it edits.
                if (!bounds.Equals(value))
                {
                    bounds = value;

                    LowerValueBounds = GetControlBounds(0);
                    UpperValueBounds = GetControlBounds(1);

                    if (Control != null)
                    {
                        int index = (int)Control.Tag;
                        Control.Bounds = index == 0 ? LowerValueBounds : UpperValueBounds;
                    }
                }
            }
        }

        public IntegerRangePropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute)
        {
            lostFocusEventHandler = new EventHandler(LostFocus);
        }

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            if (Bounds.IsEmpty)
            {
               return;
            }

            using (var displayFont = new Font("Segoe UI", 8))
            {
                // Muted owners draw both numbers in the disabled text color.
                using (var brush = new SolidBrush(CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
                {
                    using (var format = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter
                    })
                    {
                        // The property is expected to hold IntegerRangePropertyData for these ids;
                        // the as-cast yields null for any other data type.
                        var value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;

                        graphics.DrawString(value.Lower.ToString(), displayFont, brush, LowerValueBounds, format);
                        graphics.DrawString(value.Upper.ToString(), displayFont, brush, UpperValueBounds, format);
                    }
                }
            }
        }

        public override void OnClick(Point location)
        {
            // Picks the cell under the click: 0 for lower, 1 for upper, -1 outside both. On -1 no
            // box opens and only the base click handling runs.
            int index = LowerValueBounds.Contains(location)
                           ? 0
                           : UpperValueBounds.Contains(location)
                                ? 1
                                : -1;

            if (index >=0)
            {
                // The box is built before the item is handed to the container, so Control is
                // already set when the container receives it. Select-all then lets typing replace
                // the old number.
                CreateTextBox(index);

                container.AddChild(this);
                control.Focus();
                control.SelectAll();
            }
            
            base.OnClick(location);
        }

        #endregion

        #region Private Implementation

        void CreateTextBox(int index)
        {
            var value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;

            string textValue;

            if (index == 0)
            {
                textValue = value.Lower.ToString();
            }
            else
            {
                textValue = value.Upper.ToString();
            }

            control = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = index == 0 ? LowerValueBounds : UpperValueBounds,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8),
                Tag = index,
                Text = textValue
            };

            // Enter and Tab commit. Escape first restores the text shown when the box opened, so
            // the commit normally finds the pair unchanged and issues no command.
            control.PreviewKeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                {
                    RemoveTextBox();
                }
                else if (args.KeyCode == Keys.Escape)
                {
                    control.Text = textValue;
                    RemoveTextBox();
                }
            };

            control.KeyPress += (sender, args) =>
            {
                // Blocks typed characters other than digits and minus. Control keys such as
                // Backspace must still pass for editing to work.
                if (!char.IsControl(args.KeyChar) && !char.IsDigit(args.KeyChar) && args.KeyChar != '-')
                {
                    args.Handled = true;
                }
            };

            control.TextChanged += (sender, args) =>
            {
                // Pasted text bypasses KeyPress, so any change that leaves a character other than
                // a digit or minus is undone.
                if (control.Text.Any(c => !char.IsDigit(c) && c != '-'))
                {
                    control.Undo();
                }
            };

            control.LostFocus += lostFocusEventHandler;
        }

        /// <summary>
        /// Both cells are 68 wide and 18 high at the item's top. For bounds.X of 100, the lower
        /// cell spans x 104 to 172 and the upper cell 172 to 240.
        /// </summary>
        Rectangle GetControlBounds(int index)
        {
            return new Rectangle(new Point(bounds.X + LeftOffset + index * TextWidth,
                                           bounds.Y),
                                 new Size(TextWidth, 18));
        }

        /// <summary>
        /// Commits the open box and closes it. LostFocus is unhooked first, so the focus loss
        /// caused by removing the box cannot run this method a second time.
        /// </summary>
        void RemoveTextBox()
        {
            //Remove LostFocus event
            control.LostFocus -= lostFocusEventHandler;

            var value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;

            int newValue;
            // Text that does not parse, such as an empty box or a lone minus, commits nothing, but
            // the box is still removed.
            if (int.TryParse(Control.Text, out newValue))
            {
                var uiParameters = CurrentModuleAttribute.Property.GetViewData<IntegerRangeSliderViewData>(PlatformManager.DefaultPlatform.Id);
                if (uiParameters != null)
                {
                    // When slider view data exists, the entry is clamped to its range: for Minimum
                    // 0 and Maximum 100, typing 150 gives 100.
                    newValue = MathHelper.Clamp(newValue, uiParameters.Minimum, uiParameters.Maximum);
                }

                // Only the end named by the box's Tag is replaced. The helper is then told whether
                // that was the lower end, so it can reconcile the pair.
                int[] values = {value.Lower, value.Upper};
                int index = (int) control.Tag;

                values[index] = newValue;
                PropertyDataHelper.NormalizeMinMax(ref values[0], ref values[1], index == 0);

                // A command is issued only when either end differs from the stored data, so a
                // commit that changes nothing issues no command.
                if (values[0] != value.Lower || values[1] != value.Upper)
                {
                    var view = (DocumentView) container.View;
                    view.WorkingDocument.Commands.Do(new ModifyModuleAttributeIntegerRangeValueCommand(CurrentModuleAttribute, values));
                }
            }

            // The field is cleared after removal, which makes Control null again; the Bounds
            // setter and later clicks depend on this.
            container.RemoveControl(this);
            control = null;
        }

        void LostFocus(object sender, EventArgs args)
        {
            RemoveTextBox();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Cell rectangles, derived from bounds by GetControlBounds in the Bounds setter.
        /// </summary>
        Rectangle LowerValueBounds { get; set; }

        Rectangle UpperValueBounds { get; set; }
        #endregion
    }
}
