/*
 * Opens the standard modal collection editor for a property's value. When the grid is inspecting
 * several objects, it also writes the edited result to the property of the same name on each of
 * them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace AlnoTix
{
	// For properties you want to select multiple in the PropertyGrid.
	public class MultiselectCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (value == null)
			{
				return null;
			}
			CollectionEditor editor = new CollectionEditor(value.GetType());
			if (editor != null)
			{
				object val = editor.EditValue(context, provider, value);
				// An array Instance is the case where the grid shows several objects. Each item
				// whose type has a property by this name gets the edited value, and items without
				// one are skipped.
				if (context.Instance.GetType().IsArray)
				{
					object[] array = context.Instance as object[];
					for (int i = 0; i < array.Length; ++i)
					{
						object item = array[i];
						System.Reflection.PropertyInfo pInfo = item.GetType().GetProperty(context.PropertyDescriptor.Name);
						if (pInfo != null)
						{
							pInfo.SetValue(item, val, null);
						}
					}
				}
				return val;
			}
			return value;
		}
	}
}
