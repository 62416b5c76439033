/*
 * Builds tabs from the public browsable properties of components. Each property goes to the tab
 * named by its TabAttribute, or else by its category, which falls back to Misc. A shared Overview
 * tab also gets a descriptor for every such property. AddComponent builds descriptors into a
 * name-keyed dictionary, appends the new tabs, sorts the tabs by name, moves Overview last and
 * selects the first tab. RemoveComponent strips a component's descriptors from every tab and drops
 * the tabs left empty, but always keeps Overview. Clear returns to just Overview.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using EditorFramework.Config.Attributes;
using EditorFramework.Reflection;

namespace EditorFramework.Config.ViewModel.PerCategory
{
    public class ConfigTabPerCategoryContainer : ConfigTabContainerBase
    {
        #region Variables

        /// <summary>
        /// Category used when a property has no CategoryAttribute or an empty one.
        /// </summary>
        public const string MiscCategoryName = "Misc";

        #endregion Variables

        #region Properties

        public ObservableCollection<ConfigTabPerCategory> Items { get; }

        /// <summary>
        /// The same instance lives for the container's lifetime: Clear re-adds it and
        /// RemoveComponent never removes it, so Items always contains it.
        /// </summary>
        private ConfigTabPerCategory OverviewCategory { get; }

        #endregion Properties

        #region Ctor

        public ConfigTabPerCategoryContainer()
        {
            Items = new ObservableCollection<ConfigTabPerCategory>();
            OverviewCategory = new ConfigTabPerCategory()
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
            // Clearing the Overview's descriptors and re-adding the same tab keeps
            // OverviewCategory and Items in step.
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

            // ToList takes a snapshot before removing, so cfgTab.Items is not modified while it is
            // being enumerated.
            foreach (ConfigTabPerCategory cfgTab in Items)
            {
                cfgTab.Items.OfType<ComponentPropertyDescriptor>()
                    .Where(propertyDescriptor => propertyDescriptor.Component == component).ToList()
                    .ForEach(propertyDescriptor => cfgTab.Items.Remove(propertyDescriptor));
            }

            // Tabs emptied by the removal are dropped, except Overview, which stays even with no
            // descriptors; ToList again avoids modifying Items during enumeration.
            Items
                .Where(cfgTab => cfgTab.Items.Count == 0)
                .Where(cfgTab => cfgTab != OverviewCategory).ToList()
                .ForEach(cfgTab => Items.Remove(cfgTab));

            // If the selected tab was just dropped, selection falls back to the first tab. That is
            // never null, because Overview remains.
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

            // The dictionary starts with the existing tabs keyed by TabName, so properties from a
            // later component join an existing tab of the same name instead of creating a
            // duplicate.
            var tabPerCategoryDict = Items.ToDictionary(cfgTab => cfgTab.TabName, cfgTab => cfgTab);

            foreach (var propertyInfo in type.GetProperties())
            {
                // A property with no BrowsableAttribute counts as browsable; only Browsable(false)
                // excludes it, and then it appears in no tab, including Overview.
                if ((Attribute.GetCustomAttributes(propertyInfo, typeof(BrowsableAttribute), true).FirstOrDefault() as
                         BrowsableAttribute)?.Browsable ?? true)
                {
                    string category =
                        (Attribute.GetCustomAttributes(propertyInfo, typeof(CategoryAttribute), true).FirstOrDefault() as
                            CategoryAttribute)?.Category;
                    if (string.IsNullOrEmpty(category))
                    {
                        category = MiscCategoryName;
                    }

                    // A TabAttribute name takes precedence over the category in choosing the tab;
                    // the category then serves only to set IsMultiCategory.
                    string tabName = (Attribute.GetCustomAttributes(propertyInfo, typeof(TabAttribute), true).FirstOrDefault() as
                        TabAttribute)?.TabName;
                    if (string.IsNullOrEmpty(tabName))
                    {
                        if (!tabPerCategoryDict.TryGetValue(category, out ConfigTabPerCategory configTab))
                        {
                            configTab = new ConfigTabPerCategory()
                            {
                                TabName = category
                            };
                            tabPerCategoryDict.Add(category, configTab);
                        }

                        // The descriptor on a category tab drops every CategoryAttribute, whereas
                        // the descriptors on TabAttribute tabs and on Overview keep all
                        // attributes.
                        var attributes =
                            new System.Collections.Generic.List<Attribute>(
                                Attribute.GetCustomAttributes(propertyInfo));
                        foreach (var categoryAttribute in attributes.OfType<CategoryAttribute>().ToList())
                        {
                            attributes.Remove(categoryAttribute);
                        }

                        configTab.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                            attributes.ToArray()));
                    }
                    else
                    {
                        if (!tabPerCategoryDict.TryGetValue(tabName, out ConfigTabPerCategory configTab))
                        {
                            configTab = new ConfigTabPerCategory()
                            {
                                TabName = tabName,
                                IsMultiCategory = tabName != category
                            };
                            tabPerCategoryDict.Add(tabName, configTab);
                        }

                        configTab.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                            Attribute.GetCustomAttributes(propertyInfo)));
                        // This also flags an existing tab, so once a tab is marked multi-category,
                        // later properties never reset it to false.
                        if (tabName != category)
                        {
                            configTab.IsMultiCategory = true;
                        }
                    }

                    // Every browsable property gets a second, separate descriptor on Overview,
                    // whichever tab it went to.
                    OverviewCategory.Items.Add(new ComponentPropertyDescriptor(component, propertyInfo,
                        Attribute.GetCustomAttributes(propertyInfo)));
                }
            }

            // Only tabs absent from Items are appended; existing tabs were already filled in place
            // through the dictionary.
            tabPerCategoryDict.Where(kvp => !Items.Any(cfgTab => cfgTab.TabName == kvp.Key)).Select(kvp => kvp.Value)
                .ToList()
                .ForEach(Items.Add);

            int idx = 0;

            Items.OrderBy(cfgTab => cfgTab.TabName).ToList()
                .ForEach(cfgTab => Items.Move(Items.IndexOf(cfgTab), idx++));
            Items.Move(Items.IndexOf(OverviewCategory), Items.Count - 1);

            // After each add, the first tab by name is selected, or Overview if no other tab
            // exists.
            SelectedItem = Items.FirstOrDefault();
        }

        #endregion Methods
    }
}
