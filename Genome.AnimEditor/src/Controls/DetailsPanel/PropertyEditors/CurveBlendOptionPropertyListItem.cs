/*
 * Edits a CurveBlendOptionProperty through the shared drop-down list. The base class calls
 * OnValueCommited with the chosen item's value, which is cast to CurveBlendOption and, when it
 * differs from the current value, applied via a ModifyCurveBlendOptionPropertyCommand on the
 * current document's Commands. An exception from that call is turned into a posted error message.
 */
using System;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.DataModel;
using Genome.DataModel.Property;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(CurveBlendOptionProperty))]
    sealed class CurveBlendOptionPropertyListItem : ComboBoxPropertyListItem
	{
		#region Helpers

		/// <summary>
		/// Recovers the concrete property type from the base field; safe only because the
		/// constructor demands that type.
		/// </summary>
		CurveBlendOptionProperty CurveBlendOptionProperty { get { return (CurveBlendOptionProperty)property; } }

		#endregion

		public CurveBlendOptionPropertyListItem(PropertyValuesListControl parent, CurveBlendOptionProperty property)
			: base(parent, property)
		{
		}

        #region ComboBoxPropertyListItem

        protected override void OnValueCommited(object value)
        {
            CurveBlendOption newBlendType = (CurveBlendOption) value;
            // Unchanged selections are ignored, so closing the list on the current option adds no
            // command.
            if (newBlendType != CurveBlendOptionProperty.Value)
            {
                try
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyCurveBlendOptionPropertyCommand(CurveBlendOptionProperty, newBlendType));
                }
                catch (Exception e)
                {
                    // Posts nothing when the message service is null, so the failure then goes
                    // unreported.
                    AlnoTix.ToolFramework.Instance.MessageService
                           ?.PostErrorMessage(string.Format("Can't modify blend type property.\nDetailed message:\n{0}\nStack trace:\n{1}",
                                               e.Message, e.StackTrace));
                }
            }
        }

        #endregion
	}
}
