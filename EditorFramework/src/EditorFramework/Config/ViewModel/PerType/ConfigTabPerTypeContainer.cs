/*
 * Builds one tab per component type, named by the type's DisplayNameAttribute or else its short
 * name, unless a property's TabAttribute names another tab. Each per-type tab records the
 * component that created it. The shared Overview tab gets a copy of every browsable property whose
 * category is replaced by the type's display name. AddComponent fills tabs through a name-keyed
 * dictionary, appends new ones, sorts by name with Overview last and selects the first.
 * RemoveComponent drops the tabs recorded for a component, strips its descriptors from Overview
 * and drops the tabs left empty. SelectComponent jumps to a component's tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using EditorFramework.Reflection;
using EditorFramework.Config.Attributes;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace EditorFramework.Config.ViewModel.PerType
{
    public class ConfigTabPerTypeContainer : ConfigTabContainerBase
    {
        #region Variables

        public const string MiscCategoryName = "Misc";

        #endregion Variables

        #region Properties

        /// <summary>
        /// Typed as ConfigTabBase because it holds the per-category Overview tab alongside the
        /// per-type tabs.
        /// </summary>
        public ObservableCollection<ConfigTabBase> Items { get; }
        /// <summary>
        /// Overview is a per-category tab, so its owner lookup reads the component carried by each
        /// descriptor rather than one fixed component.
        /// </summary>
        private PerCategory.ConfigTabPerCategory OverviewCategory { get; }

        #endregion Properties

        #region Ctor

        public ConfigTabPerTypeContainer()
        {
            Items = new ObservableCollection<ConfigTabBase>();
            OverviewCategory = new PerCategory.ConfigTabPerCategory
            {
                TabName = "Overview",
                IsMultiCategory = true
            };
            Items.Add(OverviewCategory);
            SelectedItem = OverviewCategory;
        }

        #endregion Ctor

        #region Methods

        public override void Clear()
        {
            Items.Clear();
            OverviewCategory.Items.Clear();
            Items.Add(OverviewCategory);
            SelectedItem = OverviewCategory;
        }

        public override void RemoveComponent(object component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            // Removes every per-type tab whose recorded Component is this one; ToList snapshots
            // the matches before Items is modified.
            Items.OfType<ConfigTabPerType>().Where(tab => tab.Component == component).ToList()
                .ForEach(tab => Items.Remove(tab));

            // Overview descriptors are matched by the component they carry, since Overview mixes
            // properties of all components.
            OverviewCategory.Items.OfType<ComponentPropertyDescriptor>()
                .Where(propertyDescriptor => propertyDescriptor.Component == component).ToList()
                .ForEach(propertyDescriptor => OverviewCategory.Items.Remove(propertyDescriptor));

            // Any tab left empty is dropped, but Overview stays even when empty.
            Items
                .Where(cfgTab => cfgTab.Items.Count == 0)
                .Where(cfgTab => cfgTab != OverviewCategory).ToList()
                .ForEach(cfgTab => Items.Remove(cfgTab));

            if (!Items.Contains(SelectedItem))
            {
                SelectedItem = Items.FirstOrDefault();
            }
        }

        public override void AddComponent(object component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            Type type = component.GetType();
            // The DisplayNameAttribute is looked up with inheritance; with none or an empty name,
            // a class named Foo gives the display name "Foo".
            string displayName = (type.GetCustomAttributes(typeof(DisplayNameAttribute), true)
                .FirstOrDefault() as DisplayNameAttribute)?.DisplayName;
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = type.Name;
            }

            // Keyed by TabName, so a second component of the same type, or any TabAttribute naming
            // an existing tab, adds to that tab.
            var tabPerCategoryDict = Items.ToDictionary(cfgTab => cfgTab.TabName, cfgTab => cfgTab);

            foreach (var propertyInfo in type.GetProperties())
            {
                // With no BrowsableAttribute a property counts as browsable; with Browsable(false)
                // it is left out everywhere, including Overview.
                if ((Attribute.GetCustomAttributes(propertyInfo, typeof(BrowsableAttribute), true).FirstOrDefault() as
                         BrowsableAttribute)?.Browsable ?? true)
                {
                    string tabName = (Attribute.GetCustomAttributes(propertyInfo, typeof(TabAttribute), true).FirstOrDefault() as
                        TabAttribute)?.TabName;
                    if (string.IsNullOrEmpty(tabName))
                    {
                        // A second component of the same type with no TabAttribute reuses the
                        // existing tab, whose Component stays the first one added; each descriptor
                        // carries its own component, so the second stays editable.
                        if (!tabPerCategoryDict.TryGetValue(displayName, out ConfigTabBase configTab))
                        {
                            configTab = new ConfigTabPerType
                            {
                                TabName = displayName,
                                Component = component
                            };
                            tabPerCategoryDict.Add(displayName, configTab);
                        }

                        configTab.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                            Attribute.GetCustomAttributes(propertyInfo)));
                    }
                    else
                    {
                        if (!tabPerCategoryDict.TryGetValue(tabName, out ConfigTabBase configTab))
                        {
                            // Component is set only when the tab is created; a tab found in the
                            // dictionary keeps the component that first created it.
                            configTab = new ConfigTabPerType
                            {
                                TabName = tabName,
                                Component = component,
                                IsMultiCategory = tabName != displayName
                            };
                            tabPerCategoryDict.Add(tabName, configTab);
                        }

                        configTab.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                            Attribute.GetCustomAttributes(propertyInfo)));
                        // This also flags existing tabs, and nothing here ever resets the flag to
                        // false.
                        if (tabName != displayName)
                        {
                            configTab.IsMultiCategory = true;
                        }
                    }

                    // Overview's copy swaps any CategoryAttribute for one named by the display
                    // name. For example, Category("Render") on type Foo appears under category
                    // "Foo" in Overview.
                    var attributes = new List<Attribute>(Attribute.GetCustomAttributes(propertyInfo));
                    foreach (var categoryAttribute in attributes.OfType<CategoryAttribute>().ToList())
                    {
                        attributes.Remove(categoryAttribute);
                    }

                    attributes.Add(new CategoryAttribute(displayName));

                    OverviewCategory.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                        attributes.ToArray()));
                }
            }

            // Only tabs not already in Items are appended; existing ones were filled in place.
            tabPerCategoryDict.Where(kvp => !Items.Any(cfgTab => cfgTab.TabName == kvp.Key)).Select(kvp => kvp.Value)
                .ToList()
                .ForEach(Items.Add);

            int idx = 0;

            // Each sorted tab is moved into positions 0, 1, 2 and so on, and then Overview is
            // forced to the end wherever its name sorted.
            Items.OrderBy(cfgTab => cfgTab.TabName).ToList()
                .ForEach(cfgTab => Items.Move(Items.IndexOf(cfgTab), idx++));
            Items.Move(Items.IndexOf(OverviewCategory), Items.Count - 1);

            // The selection resets after each add to the first tab by name, or to Overview when it
            // is the only tab.
            SelectedItem = Items.FirstOrDefault();
        }

        public void SelectComponent(object component)
        {
            // Only per-type tabs are searched, by recorded Component; a component that created no
            // tab matches nothing, and the selection is left unchanged.
            ConfigTabPerType tab = Items.OfType<ConfigTabPerType>().FirstOrDefault(cfgTab => cfgTab.Component == component);
            if (tab != null)
            {
                SelectedItem = tab;
            }
        }

        #endregion Methods
    }
}
