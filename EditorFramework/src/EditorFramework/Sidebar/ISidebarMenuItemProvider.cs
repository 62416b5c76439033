/*
 * Supplies sidebar menu items as untyped objects, given a type descriptor context and a read-only
 * flag.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace EditorFramework.Sidebar
{
    public interface ISidebarMenuItemProvider
    {
        IEnumerable<object> ProvideMenuItems(ITypeDescriptorContext context, bool isReadOnly);
    }
}
