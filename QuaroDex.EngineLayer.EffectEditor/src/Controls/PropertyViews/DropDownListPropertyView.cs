/*
 * Edits an integer attribute as a choice from a fixed list of strings, with the integer used as
 * the index into that list. While idle the item paints the selected string and a down arrow
 * itself; a click creates a ComboBox, hands it to the container and opens its list. Closing the
 * list moves focus back to the container, and the combo box's resulting loss of focus commits the
 * choice through an undoable command and disposes of the editor. The control field is non-null
 * only while this editor is open.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using QuaroDex.DataLayer.Property.ViewData;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor.Helpers;
using UiLibrary.Properties;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    public class DropDownListPropertyView : AttributeListItem
    {
        #region Properties

        public override Control Control { get { return control; } }

        private bool IsMuted { get { return CurrentModuleAttribute.Owner.IsMuted; } }

        private IntegerProperty Property { get { return (IntegerProperty) CurrentModuleAttribute.Property; } }

        /// <summary>
        /// Reads and writes go to the data of the default platform at the default level of detail
        /// only.
        /// </summary>
        private IntegerPropertyData Data { get { return (IntegerPropertyData) Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId); } }

        /// <summary>
        /// The view data supplies the display strings, also taken from the default platform, and
        /// Data.Value indexes into this list.
        /// </summary>
        private DropDownListViewData ViewData { get { return Property.GetViewData<DropDownListViewData>(PlatformManager.DefaultPlatform.Id); } }

        private Image ArrowImage
        {
            // A muted owner module draws a darker arrow, matching the disabled text color chosen
            // in Draw.
            get { return IsMuted ? Resources.DownArrowVeryDarkGrayMostlyBlack : Resources.DownArrow; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownListPropertyView"/> class.
        /// </summary>
        /// <param name="moduleAttribute">Module attribute.</param>
        public DropDownListPropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute) { }

        #endregion

        #region Methods

        /// <param name="graphics">Graphics.</param>
        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            if (Bounds.IsEmpty)
                return;

            using (var font = new Font("Segoe UI", 8))
            using (var brush = new SolidBrush(IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : StyleManager.CurrentStyle.AttributeTextColor))
            using (var stringFormat = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                // The text is measured with the same font, bounds and format as it is drawn, so
                // the arrow can be placed right after the visible text.
                var valueSize = graphics.MeasureString(ViewData.Strings[Data.Value], font, Bounds.Size, stringFormat);

                graphics.DrawString(ViewData.Strings[Data.Value], font, brush, RectangleF.FromLTRB(Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom), stringFormat);
                // The arrow sits 10 pixels right of the text's measured end and 3 pixels below the
                // top; with Bounds.Left 100 and a width of 50.7, the cast gives 50 and the arrow
                // is drawn at x 160.
                graphics.DrawImage(ArrowImage, new Point(Bounds.Left + (int) valueSize.Width + ArrowOffsetX, Bounds.Top + ArrowOffsetY));
            }
        }

        /// <summary>
        /// Issued when the user clicks a location on the item.
        /// </summary>
        /// <param name="location">The location of the click.</param>
        public override void OnClick(Point location)
        {
            // Each click builds a new combo box; the field is cleared again only in CloseComboBox.
            OpenComboBox();
            base.OnClick(location);
        }

        private void OpenComboBox()
        {
            control = new ComboBox
            {
                BackColor = StyleManager.CurrentStyle.AttributeBackColor,
                ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor,
                AutoSize = false,
                Bounds = Bounds,
                Font = new Font("Segoe UI", 8),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Sorted = false,
                FlatStyle = FlatStyle.Flat
            };

            // Losing focus is what finishes editing, while closing the drop-down only moves focus
            // away.
            control.LostFocus += ComboBoxLostFocusFocus;
            control.DropDownClosed += ComboBoxDropDownClosed;

            control.Items.AddRange(ViewData.Strings.Cast<object>().ToArray());

            // The control must be registered with the container before it can take focus and show
            // its list.
            container.AddChild(this);

            control.Focus();
            // Selecting the current value before opening the list makes the stored choice the
            // highlighted one.
            control.SelectedIndex = Data.Value;
            control.DroppedDown = true;
        }

        private void CloseComboBox()
        {
            // Handlers are detached first so a further LostFocus raised while the control is being
            // removed cannot run CloseComboBox again after the field is null.
            control.LostFocus -= ComboBoxLostFocusFocus;
            control.DropDownClosed -= ComboBoxDropDownClosed;

            // A selection of -1 is clamped to 0, so the first string is stored rather than an
            // invalid index.
            var value = MathHelper.Clamp(control.SelectedIndex, 0, ViewData.Strings.Count - 1);

            // A command is issued only on a real change, so reselecting the same string adds no
            // undo step.
            if (Data.Value != value)
                container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeIntegerValueCommand(CurrentModuleAttribute, value));

            container.RemoveControl(this);
            control = null;
        }

        private void ComboBoxLostFocusFocus(object sender, EventArgs args)
        {
            CloseComboBox();
        }

        private void ComboBoxDropDownClosed(object sender, EventArgs args)
        {
            // Taking focus for the container makes the combo box lose focus, which runs
            // CloseComboBox.
            container.Focus();
        }

        #endregion

        #region Constants

        private const int ArrowOffsetX = 10;
        
        private const int ArrowOffsetY = 3;

        #endregion

        #region Fields

        private ComboBox control;

        #endregion
    }
}
