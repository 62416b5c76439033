/*
 * Supplies a GUID selector with the level's local templates of type T. It lists them as GUID and
 * name pairs, and resolves a single GUID back to a name; both read the framework's template
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EditorFramework.XceedTypeEditors;
using DortaLor;
using AlnoTix;

namespace EoCPluginCSharp.XceedTypeEditors
{
    /// <summary>
    /// Picks a level's local templates assignable to T by GUID and shows their names.
    /// </summary>
    public class LocalTemplateIdEditor<T> : CommonGuidSelectorEditor where T : MGameObjectTemplate
    {
        protected override void PostInitialize()
        {
            Control.Header = "Local template";
        }

        public override bool TryGetSingleItemName(Guid itemId, out string itemName)
        {
            Entity entity;
            T template;
            // Fails when the GUID is unknown, when the entity is not a T, or when the template is
            // not local; itemName is then null.
            if (FrameworkPlugin.TemplateManager.Objects.TryGetValue(itemId, out entity) && (template = entity as T) != null && template.IsLocaltemplate())
            {
                itemName = template.Name;
                return true;
            }

            itemName = null;
            return false;
        }

        public override IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems()
        {
            // Evaluated lazily, so the manager is read again each time the result is enumerated.
            return FrameworkPlugin.TemplateManager.Objects.Values
                .OfType<T>()
                .Where(template => template.IsLocaltemplate())
                .Select(template => new Tuple<Guid, string>(template.GUID, template.Name));
        }
    }
}
