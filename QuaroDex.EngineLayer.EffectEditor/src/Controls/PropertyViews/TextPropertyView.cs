/*
 * Shows a module attribute's string value, read for the default platform and the default level of
 * detail, and edits it in place. A click lays a TextBox of at most 256 characters over the whole
 * item. Enter, Tab or losing focus commits the edit, and Escape first puts back the text read at
 * click time. The commit issues a command only when the text differs from the stored value. It
 * then removes the box and clears the field, so Control is null again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using UiLibrary.Commands;
using UiLibrary.Styles;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    public class TextPropertyView : AttributeListItem
    {
        #region Private Members

        /// <summary>
        /// Limits how many characters the edit box accepts.
        /// </summary>
        private const int MaxLengthOfTextBox = 256;

        private TextBox control;

        /// <summary>
        /// Kept so that RemoveTextBox unhooks the same handler OnClick added.
        /// </summary>
        readonly EventHandler lostFocusEventHandler;

        #endregion

        #region Public Interface

        public override Control Control
        {
            get
            {
                return control;
            }
        }

        public TextPropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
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

            using (var font = new Font("Segoe UI", 8))
            {
                using (var stringFormat = new StringFormat()
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.LineLimit
                })
                {
                    using (var textBrush = new SolidBrush(CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
                    {
                        var value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;

                        // Long values are cut with an ellipsis to fit within the item's bounds.
                        graphics.DrawString(value.Value, font, textBrush, new RectangleF(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height), stringFormat);
                    }
                }
            }
        }

        public override void OnClick(Point location)
        {
            // The key handler captures the data object read here, so Escape restores whatever text
            // that object holds at the moment Escape is pressed.
            var value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;

            // The box covers the same rectangle as the drawn text, so editing happens in place.
            control = new TextBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                BorderStyle = BorderStyle.FixedSingle,
                AutoSize = false,
                Bounds = Bounds,
                TextAlign = HorizontalAlignment.Left,
                Font = new Font("Segoe UI", 8),
                Text = value.Value,
                MaxLength = MaxLengthOfTextBox,
            };
            
            control.PreviewKeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                {
                    RemoveTextBox();
                }
                else if (args.KeyCode == Keys.Escape)
                {
                    control.Text = value.Value;
                    RemoveTextBox();
                }
            };

            // LostFocus is hooked only after the box is handed to the container, and focus is set
            // last. Select-all then lets typing replace the old text.
            container.AddChild(this);

            control.LostFocus += lostFocusEventHandler;

            control.Focus();
            control.SelectAll();
            
            base.OnClick(location);
        }

        #endregion

        #region Private Implementation

        private void RemoveTextBox()
        {
            // Unhooked first, so the focus loss caused by removing the box cannot call this method
            // again.
            control.LostFocus -= lostFocusEventHandler;

            StringPropertyData value = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            // Unchanged text, including text restored by Escape, commits no command.
            if (value.Value != control.Text)
            {
                var view = (DocumentView)container.View;
                view.WorkingDocument.Commands.Do(new ModifyModuleAttributeStringValueCommand(CurrentModuleAttribute, Control.Text));
            }

            container.RemoveControl(this);
            control = null;
        }

        void LostFocus(object sender, EventArgs args)
        {
            RemoveTextBox();
        }
        #endregion
    }
}
