/*
 * Edits a bone-name property. A click opens the shared skeleton bone selector drop-down, and a
 * small cross clears the current bone. Because the drop-down is one shared instance, the item
 * subscribes to its SelectingCompleted and Closing events only while it is open and removes them
 * when it closes or when the item is disposed, so other rows do not react to this row's selection.
 * Changes go through ModifyBonePropertyCommand on the current document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Controls.SkeletonBoneSelector;
using Genome.DataModel.Property;
using DortaLor;
using AlnoTix;
using Properties = UiLibrary.Properties;
using Rectangle = System.Drawing.Rectangle;
using Resources = Genome.AnimEditor.Properties.Resources;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(BoneProperty))]
    internal sealed class BonePropertyListItem : PropertyListItem
    {

        #region Variables
        /// <summary>
        /// Singleton shared by all bone rows.
        /// </summary>
        private SkeletonBoneSelectorDropDown boneDropDown { get { return SkeletonBoneSelectorDropDown.Instance; } }
        /// <summary>
        /// The clear cross is shown and clickable only while a bone is set.
        /// </summary>
        private bool hasClearBoneButton
        {
            get { return !String.IsNullOrEmpty((property as BoneProperty).Value); }
        }
        #endregion

        #region Constructors
        public BonePropertyListItem(PropertyValuesListControl parent, BoneProperty property)
            : base(parent, property)
        {
        }

        #endregion

        /// <summary>
        /// 16x16 square just left of the down arrow drawn at the right end of the row.
        /// </summary>
        private Rectangle GetClearTextCrossBound()
        {
            return new Rectangle(Bounds.Width - UiLibrary.Properties.Resources.DownArrow.Width - 16, Bounds.Top, 16, 16);
        }
        #region Input Processing
        public override void OnClick(Point location)
        {
            // A click on the cross clears the bone and returns without opening the drop-down.
            if (hasClearBoneButton)
            {
                if (GetClearTextCrossBound().Contains(location))
                {
                    SelectBone(string.Empty);
                    return;
                }
            }
            // Handlers are attached before Show so a selection made in the drop-down reaches this
            // item; the current value is pushed into the selector after it is shown.
            boneDropDown.BlueprintInstance = parent.Owner.CurrentDocument.AnimationBlueprintInstance;
            boneDropDown.BoneSelector.SelectingCompleted += SelectorOnSelectingCompleted;
            boneDropDown.Closing += BoneDropDownOnClosing;
            boneDropDown.Show(parent, location);
            boneDropDown.BoneSelector.SelectedBoneName = (property as BoneProperty).Value;
        }

        /// <summary>
        /// On close the handlers are always detached, and an empty selected name is committed as
        /// clearing the bone.
        /// </summary>
        private void BoneDropDownOnClosing(object sender, ToolStripDropDownClosingEventArgs toolStripDropDownClosingEventArgs)
        {
            var selectedBoneName = boneDropDown.BoneSelector.SelectedBoneName;
            var treeViewDoubleClick = selectedBoneName == string.Empty && selectedBoneName != property.Name;
            if (treeViewDoubleClick)
            {
                SelectBone(string.Empty);
            }
            CleanControl();
        }

        /// <summary>
        /// Commits whatever bone the selector reports when selection finishes.
        /// </summary>
        private void SelectorOnSelectingCompleted(object sender, EventArgs eventArgs)
        {
            SelectBone(boneDropDown.BoneSelector.SelectedBoneName);
        }

        /// <summary>
        /// No command is issued when the name equals the current value, so reselecting the same
        /// bone adds nothing to the undo history. Command failures are posted to the message
        /// service and swallowed.
        /// </summary>
        private void SelectBone(string boneName)
        {
            var boneProperty = (BoneProperty)property;
            if (boneName != boneProperty.Value)
            {
                try
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyBonePropertyCommand(boneProperty, boneName));
                }
                catch (Exception ex)
                {
                    AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(
                        string.Format("Can\'t modify Bone property.\nDetailed message:\n{0}\nStack trace:\n{1}",
                            ex.Message, ex.StackTrace));
                }
            }
        }

        #endregion

        #region Drawing
        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            // The down arrow is drawn at the right end of every bone row, after the base row is
            // painted.
            graphics.DrawImage(UiLibrary.Properties.Resources.DownArrow, new Point(Bounds.Width - UiLibrary.Properties.Resources.DownArrow.Width, Bounds.Top));

            if (hasClearBoneButton)
            {
                // draw cross
                using (var clearButtonPen = new Pen(UiLibrary.Styles.StyleManager.CurrentStyle.TextForeColor, 1.0f))
                {
                    var clearBoneCrossBound = GetClearTextCrossBound();
                    // The cross is two diagonals from offset 5 to 11 inside the 16-pixel square.
                    graphics.DrawLine(clearButtonPen, clearBoneCrossBound.X + 5, clearBoneCrossBound.Top + 5,
                        clearBoneCrossBound.X + 11, clearBoneCrossBound.Top + 11);
                    graphics.DrawLine(clearButtonPen, clearBoneCrossBound.X + 11, clearBoneCrossBound.Top + 5,
                        clearBoneCrossBound.X + 5, clearBoneCrossBound.Top + 11);
                }
            }
        }

        private void CleanControl()
        {
            boneDropDown.BoneSelector.SelectingCompleted -= SelectorOnSelectingCompleted;
            boneDropDown.Closing -= BoneDropDownOnClosing;
        }

        /// <summary>
        /// Detaching here covers items disposed while still subscribed, e.g. when
        /// PropertyValuesListControl.UpdateItems rebuilds its rows.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            CleanControl();
        }
        #endregion

    }
}
