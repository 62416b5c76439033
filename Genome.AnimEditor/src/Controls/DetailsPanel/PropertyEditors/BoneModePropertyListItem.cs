/*
 * Edits a BoneModeProperty through the shared drop-down editor. When the base combo box reports a
 * committed choice, the value is cast to BoneMode and, only if it differs from the current value,
 * applied through a ModifyBoneModeProperty command on the current document's Commands.
 */
using System;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel;
using Genome.DataModel.Property;
using Genome.DataModel.Property.TransformModifyBone;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
	[PropertyType(typeof(BoneModeProperty))]
    sealed class BoneModePropertyListItem : ComboBoxPropertyListItem
	{
		/// <summary>
		/// Casts the base's property back to BoneModeProperty; the constructor accepts only that
		/// type, so the cast holds.
		/// </summary>
		BoneModeProperty transformBoneModeProperty { get { return (BoneModeProperty)property; } }

		public BoneModePropertyListItem(PropertyValuesListControl parent, BoneModeProperty property)
			: base(parent, property)
		{
		}

        #region ComboBoxPropertyListItem

        protected override void OnValueCommited(object value)
        {
            BoneMode newBlendType = (BoneMode)value;
            // Reselecting the current entry issues no command.
            if (newBlendType != transformBoneModeProperty.Value)
            {
                try
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyBoneModeProperty(transformBoneModeProperty, newBlendType));
                }
                catch (Exception e)
                {
                    // MessageService may be null, in which case the failure is dropped without any
                    // message.
                    AlnoTix.ToolFramework.Instance.MessageService
                           ?.PostErrorMessage(string.Format("Can't modify blend type property.\nDetailed message:\n{0}\nStack trace:\n{1}",
                                               e.Message, e.StackTrace));
                }
            }
        }

        #endregion
	}
}
