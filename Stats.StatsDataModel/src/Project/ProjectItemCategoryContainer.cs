/*
 * Groups a project's stat items into one category per distinct Category value found across all
 * stat object definitions. Each category maps to the folder Project.Path\Stats\{category}. Reload
 * rebuilds the dictionary and then reloads each category, and the constructor runs it at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsDataModel.Project
{
    public sealed class ProjectItemCategoryContainer
    {
        #region Properties

        public Project Owner { get; }

        /// <summary>
        /// Returns a new list on each call, so changes to it do not affect Categories.
        /// </summary>
        public List<ProjectItemCategory> Items => Categories.Values.ToList();

        public Dictionary<string, ProjectItemCategory> Categories { get; } = new Dictionary<string, ProjectItemCategory>();

        #endregion

        #region Constructors

        public ProjectItemCategoryContainer(Project owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;

            Reload();
        }
        #endregion

        #region Methods

        public void Reload()
        {
            // Clearing first drops categories whose definitions no longer exist and means every
            // category is rebuilt as a new instance.
            Categories.Clear();

            var statsPath = Path.Combine(Owner.Path, "Stats");

            var categories = StatObjectDefinitionManager.Instance.Container.Items.Values.Select(definition => definition.Category).Distinct();
            foreach (var category in categories)
            {
                ProjectItemCategory projectItemCategory = null;
                // Example: category "Armor" under project path P gives P\Stats\Armor.
                var path = Path.Combine(statsPath, category);

                if (!Categories.TryGetValue(category, out projectItemCategory))
                {
                    projectItemCategory = new ProjectItemCategory(this, path);
                    Categories.Add(category, projectItemCategory);
                }

                projectItemCategory.Reload();
            }
        }
        #endregion
    }
}
