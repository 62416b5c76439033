/*
 * Supplies a property-grid editor for picking a game-object template id, offering only templates
 * whose type fits the object or objects being edited. ResolveEditor rebuilds the shared list of
 * accepted types, either from a single instance or from every object selected in the grid. It then
 * drops types not derived from MGameObjectTemplate and disables the editor when no type is left.
 * EnumerateAvailableItems and TryGetSingleItemName filter FrameworkPlugin.TemplateManager.Objects
 * through IsAssignable against that list, so until ResolveEditor has filled it, they find no
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System.Windows;
using EditorFramework.XceedTypeEditors;
using AlnoTix;

namespace DortaLor
{
    public class CurrentRootTemplateIdEditor : CommonGuidSelectorEditor
    {
        /// <summary>
        /// Accepted template types for the current edit target, rebuilt on each ResolveEditor call;
        /// an empty list means nothing can be chosen.
        /// </summary>
        private List<Type> m_EditingObjectTypes = new List<Type>();
    
        public CurrentRootTemplateIdEditor()
        {
        }

        public override FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            m_EditingObjectTypes.Clear();
            if (propertyItem.Instance != null)
            {
                var asTemplateTypeProvider = propertyItem.Instance as ITemplateTypeProvider;
                if (asTemplateTypeProvider != null)
                    m_EditingObjectTypes.AddRange(asTemplateTypeProvider.GetAvailableTemplateTypes());
                else
                    m_EditingObjectTypes.Add(propertyItem.Instance.GetType());
            }
            else
            {
                // With no single instance, the accepted types are derived from all objects
                // selected in the grid.
                var asProperyEditor = propertyItem.ParentElement as PropertyGrid;

                if (asProperyEditor != null)
                {
                    for (int i = 0; i < asProperyEditor.SelectedObjects.Count; ++i)
                    {
                        var item = asProperyEditor.SelectedObjects[i];

                        var asTemplateTypeProvider = item as ITemplateTypeProvider;
                        if (asTemplateTypeProvider != null)
                        {
                            // The first provider seeds the list and each later provider narrows it
                            // by intersection, e.g. [A,B] then [B,C] leaves [B].
                            if (i == 0)
                                m_EditingObjectTypes.AddRange(asTemplateTypeProvider.GetAvailableTemplateTypes());
                            else
                                m_EditingObjectTypes = m_EditingObjectTypes.Intersect(asTemplateTypeProvider.GetAvailableTemplateTypes()).ToList();

                            if (m_EditingObjectTypes.Count == 0)
                                break;

                            continue;
                        }

                        if (i == 0)
                        {
                            m_EditingObjectTypes.Add(item.GetType());
                            continue;
                        }

                        // A plain object narrows the list to its own type only if that type is
                        // already accepted, e.g. [A,B] with an object of type B becomes [B], while
                        // type C empties the list.
                        if (!m_EditingObjectTypes.Contains(item.GetType()))
                        {
                            m_EditingObjectTypes.Clear();
                            break;
                        }

                        m_EditingObjectTypes.Clear();
                        m_EditingObjectTypes.Add(item.GetType());
                    }
                }
            }

            // 移除所有非游戏对象模板类型
            for (int i = m_EditingObjectTypes.Count - 1; i >= 0; --i)
            {
                if (!typeof(MGameObjectTemplate).IsAssignableFrom(m_EditingObjectTypes[i]))
                    m_EditingObjectTypes.RemoveAt(i);
            }

            var result = base.ResolveEditor(propertyItem);
            // The editor stays visible but disabled when no acceptable type remains.
            result.IsEnabled = m_EditingObjectTypes.Count > 0;
            return result;
        }

        protected override void PostInitialize()
        {
            Control.Header = "Template";
        }

        public override bool TryGetSingleItemName(Guid itemId, out string itemName)
        {
            Entity EntityData = null;
            // A name is returned only when the id exists and its template type is accepted, so ids
            // of other template kinds resolve as not found.
            if (FrameworkPlugin.TemplateManager.Objects.TryGetValue(itemId, out EntityData) && IsAssignable(EntityData.GetType()))
            {
                itemName = EntityData.Name;
                return true;
            }
            else
            {
                itemName = null;
                return false;
            }
        }

        public override IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems()
        {
            List<Tuple<Guid, string>> result = new List<Tuple<Guid, string>>();

            // Nothing is offered before ResolveEditor has found an accepted type.
            if (m_EditingObjectTypes.Count == 0)
                return result;

            foreach (var item in FrameworkPlugin.TemplateManager.Objects.Values)
            {
                if(IsAssignable(item.GetType()) == false)
                    continue;

                Guid guid = item.GUID;
                result.Add(new Tuple<Guid, string>(guid, item.Name));
            }

            return result;
        }

        /// <summary>
        /// True when the type equals or derives from any accepted type; an empty list always gives
        /// false.
        /// </summary>
        private bool IsAssignable(Type type)
        {
            foreach (var SelectedItem in m_EditingObjectTypes)
            {
                if (SelectedItem.IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
