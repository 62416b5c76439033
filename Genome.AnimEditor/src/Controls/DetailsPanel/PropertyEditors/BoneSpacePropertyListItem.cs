/*
 * Lets the user pick a BoneSpace value for a BoneSpaceProperty from the shared combo box. A
 * committed value that differs from the current one is wrapped in a ModifyBoneSpacePropertyCommand
 * and run through the current document's Commands. Any exception from that call is reported as an
 * error message and does not reach the UI event.
 */
using System;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.DataModel;
using Genome.DataModel.Property;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property.TransformModifyBone;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(BoneSpaceProperty))]
    sealed class BoneSpacePropertyListItem : ComboBoxPropertyListItem
    {
        /// <summary>
        /// Typed view of the base property, valid because the constructor only takes a
        /// BoneSpaceProperty.
        /// </summary>
        BoneSpaceProperty BoneSpaceProperty { get { return (BoneSpaceProperty)property; } }

        public BoneSpacePropertyListItem(PropertyValuesListControl parent, BoneSpaceProperty property)
            : base(parent, property)
        { }

        #region ComboBoxPropertyListItem

        protected override void OnValueCommited(object value)
        {
            BoneSpace newBlendType = (BoneSpace)value;
            // An equal value means the user closed the list on the current entry, so no command is
            // created.
            if (newBlendType != BoneSpaceProperty.Value)
            {
                try
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyBoneSpacePropertyCommand(BoneSpaceProperty, newBlendType));
                }
                catch (Exception e)
                {
                    // The null-conditional call means the error is silently lost when no message
                    // service is registered.
                    AlnoTix.ToolFramework.Instance.MessageService
                           ?.PostErrorMessage(string.Format("Can't modify blend type property.\nDetailed message:\n{0}\nStack trace:\n{1}",
                                               e.Message, e.StackTrace));
                }
            }
        }

        #endregion
    }
}
