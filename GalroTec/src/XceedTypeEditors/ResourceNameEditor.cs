using System.Collections.Generic;
using System.Linq;
using EditorFramework.XceedTypeEditors;
using DortaLor;
using AlnoTix;

namespace GalroTec.XceedTypeEditors
{
    public class ResourceNameEditor<T> : CommonStringSelectorEditor where T : IResource
    {
        protected override void PostInitialize()
        {
            Control.Header = "Resource";
        }


        public override IEnumerable<string> EnumerateAvailableItems()
        {
            // Lists the names of the resources of type T, and duplicate names stay in
            // the list.
            return ResourceManager.Instance.GetResources().Values
                .Where(resource => resource is T)
                .Select(resource => resource.Name);
        }
    }
}
