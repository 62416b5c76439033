/*
 * Property-grid selector that edits a GUID by picking among resources of type T and shows each
 * resource's name. Both lookups read the resource dictionary from ResourceManager on every call,
 * so they reflect resources added or removed since the last call.
 */
using System;
using EditorFramework.XceedTypeEditors;
using System.Collections.Generic;
using System.Linq;

using DortaLor;
using AlnoTix;

namespace GalroTec.XceedTypeEditors
{
    public class ResourceIdEditor<T> : CommonGuidSelectorEditor where T : IResource
    {
        protected override void PostInitialize()
        {
            Control.Header = "Resource";
        }


        public override bool TryGetSingleItemName(Guid itemId, out string itemName)
        {
            Resource resource;
            // The lookup fails, with a null name, both when the ID is unknown and when the
            // resource is not a T.
            if (ResourceManager.Instance.GetResources().TryGetValue(itemId, out resource) &&
                typeof(T).IsAssignableFrom(resource.GetType()))
            {
                itemName = resource.Name;
                return true;
            }

            itemName = null;
            return false;
        }

        public override IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems()
        {
            return ResourceManager.Instance.GetResources().Values
                .OfType<T>()
                .ToDictionary(resource => resource.GUID, resource => resource.Name)
                .Select(item => new Tuple<Guid, string>(item.Key, item.Value));
        }
    }
}
