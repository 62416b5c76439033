/*
 * Shows a boolean module attribute that is stored as an integer property, and toggles it on click.
 * Draw and OnClick both read the value for the default platform and default level of detail, so
 * the text shown and the value changed are always the same one. Clicking does not write the value
 * directly: it sends a modify command through the working document's command stack.
 */
using System.Drawing;
using System.Windows.Forms;

using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using UiLibrary.Commands;
using UiLibrary.Styles;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    /// <summary>
    /// Simple on/off toggle for a boolean.
    /// </summary>
    public class TogglePropertyView : AttributeListItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TogglePropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute)
        {

        }

        /// <summary>
        /// Draw the list item onto the specified graphics context.
        /// </summary>
        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            // Nothing is drawn when the item has no bounds.
            if (!this.Bounds.IsEmpty)
            {
                // The text is drawn in the disabled color when the owning module is muted.
                using (Font labelFont = new Font("Segoe UI", 8.0f))
                using (StringFormat textFormat = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
                using (SolidBrush labelTextBrush = new SolidBrush(this.CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
                {
                    Rectangle textBounds = this.Bounds;

                    IntegerPropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;

                    // Any nonzero value reads as True, so a stored 5 shows "True".
                    graphics.DrawString((data.Value == 0 ? "False" : "True"), labelFont, labelTextBrush, new RectangleF(textBounds.Left, textBounds.Top, textBounds.Width, textBounds.Height), textFormat);
                }
            }
        }

        /// <summary>
        /// Handle clicking on this view.
        /// </summary>
        public override void OnClick(Point location)
        {
            IntegerPropertyData data = this.CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;

            // Zero becomes 1 and any nonzero value becomes 0, so a stored 5 is set to 0.
            this.container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeIntegerValueCommand(this.CurrentModuleAttribute, data.Value == 0 ? 1 : 0));

            // The base click handling runs after the command has been issued.
            base.OnClick(location);
        }
    }
}
