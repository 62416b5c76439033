using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using AlnoTix;

namespace DortaLor
{
	/// <summary>
	/// Offers a modal editor for animation text-key properties on editable instances.
	/// </summary>
	public class AnimationTextKeyPropertyEditor : UITypeEditor
	{	
		/// <summary>
		/// Determines, if the component is editable.
		/// </summary>
		/// <param name="context">Context of the component.</param>
		/// <returns>the edit-style.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// Read-only properties and calls without an instance get no editor button.
			if( context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly )
			{
				return UITypeEditorEditStyle.Modal;
			}

			return UITypeEditorEditStyle.None;
		}

	}
}
