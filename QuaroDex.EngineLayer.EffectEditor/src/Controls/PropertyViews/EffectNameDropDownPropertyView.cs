/*
 * Edits a string attribute naming an effect by offering the default value plus the names of effect
 * files found on disk. While idle the item paints the name and a down arrow itself; a click builds
 * a UiLibrary ComboBox filled with those names and opens it in the container. Closing the list
 * returns focus to the container, and the combo box's loss of focus commits the chosen name
 * through an undoable command and disposes of the editor. Stored values may contain '|'-separated
 * segments, and only the last segment is shown and compared.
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
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.IO;
using DortaLor;
using ModuleAttribute = QuaroDex.DataLayer.Module.ModuleAttribute;
using UiLibrary.Controls;
using UiLibrary.Properties;
using UiLibrary.Styles;
using ComboBox = UiLibrary.Controls.ComboBox;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    internal sealed class EffectNameDropDownPropertyView : AttributeListItem
    {
        #region Properties

        public override Control Control { get { return control; } }
        
        private bool IsMuted { get { return CurrentModuleAttribute.Owner.IsMuted; } }

        private StringProperty Property { get { return (StringProperty) CurrentModuleAttribute.Property; } }

        /// <summary>
        /// Values are read from the default platform at the default level of detail only.
        /// </summary>
        private StringPropertyData Data { get { return (StringPropertyData) Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId); } }
                
        /// <summary>
        /// Shows only the last '|' segment of the stored string: "a|b|fire" gives "fire", while
        /// "fire", null and "" come back unchanged.
        /// </summary>
        private string Value
        {
            get
            {
                var value = Data.Value;

                if (string.IsNullOrEmpty(value))
                    return value;
                
                var split = value.Split(new[] { '|' });

                if (split.Length <= 1)
                    return value;

                return split[split.Length - 1];
            }
        }

        private Image ArrowImage
        {
            get { return IsMuted ? Resources.DownArrowVeryDarkGrayMostlyBlack : Resources.DownArrow; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EffectNameDropDownPropertyView"/> class.
        /// </summary>
        /// <param name="moduleAttribute">Module attribute.</param>
        public EffectNameDropDownPropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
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
                // the arrow can follow the visible end of the name.
                var valueSize = graphics.MeasureString(Value, font, Bounds.Size, stringFormat);

                graphics.DrawString(Value, font, brush, RectangleF.FromLTRB(Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom), stringFormat);
                // The arrow sits 10 pixels right of the measured text end and 3 pixels below the
                // top of the item.
                graphics.DrawImage(ArrowImage, new Point(Bounds.Left + (int) valueSize.Width + ArrowOffsetX, Bounds.Top + ArrowOffsetY));
            }
        }

        /// <summary>
        /// Issued when the user clicks a location on the item.
        /// </summary>
        /// <param name="location">The location of the click.</param>
        public override void OnClick(Point location)
        {
            // Each click builds a fresh combo box and reloads the file list, so files added since
            // the last click are offered.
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

            // Losing focus ends editing, while closing the drop-down only moves focus away.
            control.LostFocus += ComboBoxLostFocusFocus;
            control.DropDownClosed += ComboBoxDropDownClosed;

            PopulateComboBoxItems();

            // The control must be registered with the container before it can take focus and open
            // its list.
            container.AddChild(this);

            control.Focus();
            // IndexOf matches the displayed last segment; a name not in the list gives -1 and
            // leaves nothing selected.
            control.SelectedIndex = control.Items.IndexOf(Value);
            control.DroppedDown = true;
        }

        private void CloseComboBox()
        {
            // Handlers are detached first so a further LostFocus raised during removal cannot run
            // CloseComboBox again after the field is null.
            control.LostFocus -= ComboBoxLostFocusFocus;
            control.DropDownClosed -= ComboBoxDropDownClosed;

            // With nothing selected, the property's default value for the default platform is
            // written instead of an item.
            var value = control.SelectedIndex < 0
                ? (CurrentModuleAttribute.Property.GetDefaultValue(PlatformManager.DefaultPlatform.Id) as StringPropertyData).Value
                : control.Items[control.SelectedIndex].ToString();

            // The chosen name is compared with the displayed segment, not the whole stored string,
            // and a command is issued only when they differ.
            if (Value != value)
                container.View.WorkingDocument.Commands.Do(new ModifyModuleAttributeStringValueCommand(CurrentModuleAttribute, value));

            container.RemoveControl(this);
            control = null;
        }

        /// <summary>
        /// Runs when focus moves away, including the move made by ComboBoxDropDownClosed.
        /// </summary>
        private void ComboBoxLostFocusFocus(object sender, EventArgs args)
        {
            CloseComboBox();
        }

        private void ComboBoxDropDownClosed(object sender, EventArgs args)
        {
            container.Focus();
        }

        /// <summary>
        /// Refills the list from scratch: the default value first, then the effect names from each
        /// source directory in load order.
        /// </summary>
        private void PopulateComboBoxItems()
        {
            var directories = FrameworkPlugin.EffectEditorEffectsSourcePathsLoadOrdered;
            control.Items.Clear();
            // The default value is always item 0, so choosing it restores the default.
            control.Items.Add((CurrentModuleAttribute.Property.GetDefaultValue(PlatformManager.DefaultPlatform.Id) as StringPropertyData).Value);

            foreach(var directory in directories)
            {
                // Files are searched recursively for the lsefx extension, filtered again by a
                // case-insensitive suffix test, then reduced to names without extension, made
                // distinct and sorted; distinctness and order hold only within one directory, so a
                // name found under two directories is listed twice.
                control.Items.AddRange((from x in Directory.EnumerateFiles((Path) directory, string.Format("*.{0}", "lsefx"), System.IO.SearchOption.AllDirectories) where x.EndsWith(string.Format(".{0}", "lsefx"), StringComparison.CurrentCultureIgnoreCase) select x).Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(shaderFileName => shaderFileName).ToArray());
            }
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
