/*
 * Property-grid selector that edits a GUID by picking among game object templates of type T held
 * by the template manager, with the header "Template". A name lookup succeeds only when the ID is
 * found and the template's runtime type derives from T; otherwise the name is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EditorFramework.XceedTypeEditors;
using DortaLor;
using AlnoTix;

namespace GalroTec.XceedTypeEditors
{
    public class RootTemplateIdEditor<T> : CommonGuidSelectorEditor where T : MGameObjectTemplate
    {
        protected override void PostInitialize()
        {
            Control.Header = "Template";
        }

        public override bool TryGetSingleItemName(Guid itemId, out string itemName)
        {
            Entity entity;

            if (FrameworkPlugin.TemplateManager.Objects.TryGetValue(itemId, out entity) &&
                typeof(T).IsAssignableFrom(entity.GetType()))
            {
                itemName = entity.Name;
                return true;
            }

            itemName = null;
            return false;
        }

        public override IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems()
        {
            // ToDictionary needs the matching templates to have unique GUIDs and throws on a
            // repeat.
            return FrameworkPlugin.TemplateManager.Objects.Values
                .OfType<T>()
                .ToDictionary(gameobject => gameobject.GUID, gameobject => gameobject.Name)
                .Select(gameobject => new Tuple<Guid, string>(gameobject.Key, gameobject.Value));
        }
    }
}
