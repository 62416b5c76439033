/*
 * Edits an MSurfaceStatusDataList from the property grid through a modal
 * SurfaceStatusDataEditorForm. Before the form opens, every entry is cloned into a separate list.
 * The form then works on the original list. If the dialog ends with anything but OK, the cloned
 * list is returned instead, and when several objects are selected it is also written into the
 * same-named property of each one.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using AlnoTix;
using DortaLor;
using System.Collections.Generic;
using System.Reflection;

namespace EoCPlugin
{
    public class SurfaceStatusDataEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            MSurfaceStatusDataList backup = (MSurfaceStatusDataList)value;
            if (null != value)
            {
                string name = context.PropertyDescriptor.Name;
                SurfaceStatusDataEditorForm surfaceStatusDataEditor = new SurfaceStatusDataEditorForm();
                // The form receives the original list, so its edits change that list directly.
                // This per-element Clone copy is what restores the old contents on cancel.
                MSurfaceStatusDataList data = new MSurfaceStatusDataList();
                for (int i = 0; i < ((List<MSurfaceStatusData>)value).Count; i++)
                {
                    data.Add(((List<MSurfaceStatusData>)value)[i].Clone());
                }
                surfaceStatusDataEditor.StatusDataList = (MSurfaceStatusDataList)value;
                surfaceStatusDataEditor.Context = context;

                // Any result other than OK, such as Cancel or closing the window, restores the
                // copy.
                if (System.Windows.Forms.DialogResult.OK != surfaceStatusDataEditor.ShowDialog())
                {
                    // With multi-selection the instance is an object array. Reflection sets the
                    // property of the same name on each selected object, skips objects that lack
                    // it, and gives them all the one restored list instance.
                    if (context.Instance.GetType().IsArray)
                    {
                        object[] array = context.Instance as object[];
                        for (int i = 0; i < array.Length; i++)
                        {
                            object obj = array[i];
                            var prop = obj.GetType().GetProperty(name);
                            if (prop != null)
                            {
                                prop.SetValue(obj, data, null);
                            }
                        }
                    }
                    value = data;
                }
            }

            // On OK this returns the original list with the form's edits. A null value is returned
            // untouched without opening the form.
            return value;
        }
    }
}
