/*
 * Base for resource ID editors that accept several resource types instead of one generic type. A
 * derived class supplies the types through EnumerateResourceTypes, and the constructor checks that
 * list and freezes it. Both lookups then accept a resource when its runtime type derives from any
 * listed type. An empty list makes every name lookup fail and leaves no available items.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using EditorFramework.XceedTypeEditors;
using DortaLor;
using AlnoTix;

namespace GalroTec.XceedTypeEditors
{
    /// <summary>
    /// Resource editor that allows selection from multiple resource types.
    /// </summary>
    public abstract class MultiResourceIdEditor : ResourceIdEditor<IResource>
    {
        /// <summary>
        /// List of allowed resource types.
        /// </summary>
        public ReadOnlyCollection<Type> ResourceTypes { get; private set; }

        public MultiResourceIdEditor()
        {
            // This call runs from the base constructor, before the derived class's constructor
            // body, so an override must not depend on state set in that body.
            IEnumerable<Type> types = EnumerateResourceTypes();
            IEnumerable<Type> invalidTypes = types.Where(type => !typeof(IResource).IsAssignableFrom(type));

            // Any listed type that is not assignable to IResource stops construction; for example,
            // a list holding typeof(string) throws with "System.String" in the message.
            if (invalidTypes.Any())
                throw new ArgumentException(
                    string.Format(
                        "Type(s) {0} not allowed, resource types must derive from IResource!",
                        string.Join(", ", invalidTypes.Select(type => type.ToString()))));

            ResourceTypes = types.ToList().AsReadOnly();
        }

        protected abstract IEnumerable<Type> EnumerateResourceTypes();

        public override bool TryGetSingleItemName(Guid itemId, out string itemName)
        {
            Resource resource;
            if (ResourceManager.Instance.GetResources().TryGetValue(itemId, out resource)
                && ResourceTypes.Any(type => type.IsAssignableFrom(resource.GetType())))
            {
                itemName = resource.Name;
                return true;
            }

            itemName = null;
            return false;
        }

        public override IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems()
        {
            // ToDictionary throws if two matching resources share a GUID.
            return ResourceManager.Instance.GetResources().Values
                .Where(resource => ResourceTypes.Any(type => type.IsAssignableFrom(resource.GetType())))
                .ToDictionary(resource => resource.GUID, resource => resource.Name)
                .Select(item => new Tuple<Guid, string>(item.Key, item.Value));
        }
    }
}
