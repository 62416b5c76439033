/*
 * Resolves an ItemList dialog editor while noting whether the property grid is editing several
 * objects at once.
 */
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;
using EditorFramework.XceedTypeEditors;
using EoCPluginCSharp;

namespace EoCPlugin
{
    public class ItemsEditor : CommonDialogEditor<ItemList>
    {
        private bool m_IsMultiEdit;

        public override FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            // The flag is reset first so one resolve cannot leak into the next; a null Instance
            // with more than one selected object marks multi-edit.
            m_IsMultiEdit = false;

            if (propertyItem.Instance == null)
            {
                var grid = propertyItem.ParentElement as PropertyGrid;
                if (grid != null && grid.SelectedObjects.Count > 1)
                    m_IsMultiEdit = true;
            }

            return base.ResolveEditor(propertyItem);
        }
    }
}
