/*
 * Combo-box editor row for a BlendTypeProperty. When the user commits a selection, the chosen
 * BlendType is compared with the property's current value and, if it differs, is applied as a
 * ModifyBlendTypePropertyCommand through the current document's Commands.
 */
using System;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using System.Windows.Controls;
using Genome.DataModel;
using AlnoTix;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
	[PropertyType(typeof(BlendTypeProperty))]
	sealed class BlendTypePropertyListItem : ComboBoxPropertyListItem
	{
		private BlendTypeProperty blendTypeProperty
		{
			get
			{
				return (BlendTypeProperty)property;
			}
		}

		public BlendTypePropertyListItem(PropertyValuesListControl parent, BlendTypeProperty property)
			: base(parent, property)
		{
		}

		protected override void OnValueCommited(object value)
		{
			BlendType val = (BlendType)value;
			// Re-committing the current value issues no command.
			if (val != blendTypeProperty.Value)
			{
				try
				{
					parent.Owner.CurrentDocument.Commands.Do(new ModifyBlendTypePropertyCommand(blendTypeProperty, val));
				}
				catch (Exception ex)
				{
					// A failing command is reported through the message service, if one is set,
					// and is not rethrown.
					ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("Can't modify blend type property.\nDetailed message:\n{0}\nStack trace:\n{1}", ex.Message, ex.StackTrace));
				}

			}
		}
	}
}
