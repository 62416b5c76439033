/*
 * Opens the resource selector modally from a property grid, with a filter that hides every
 * resource except materials, and returns the first chosen resource's GUID as a string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Picks a material resource in the resource selector; the property takes its GUID. Cancelling
    /// keeps the old value.
    /// </summary>
    public class MaterialResourceTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            List<Resource> selection = ResourceSelectorDialog.SelectResources(FilterOutNonMaterials);
            // When several resources are selected, only the first one is used; an empty or null
            // selection falls through to the old value.
            if (selection != null && selection.Count > 0)
                return selection[0].GUID.ToString();
            return value;
        }

        private static void FilterOutNonMaterials(object sender, RSDFilterOutEventArgs e)
        {
            // Resources stay listed unless this flag is set.
            if (!(e.Resource is MaterialResource))
                e.ShouldFilterOut = true;
        }
    }
}
