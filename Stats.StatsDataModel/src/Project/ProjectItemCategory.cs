/*
 * Represents one category folder of a project and the items inside it. The category's name is the
 * last segment of its path, e.g. Items for Stats\Items. CreatableStatObjectDefinitions matches
 * that name exactly and case-sensitively against each definition's Category, sorted by name and
 * re-evaluated on every enumeration. Reload is passed on to the item container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsDataModel.Project
{
    /// <summary>
    /// A category folder (Stats\&lt;Category&gt;) of a project, holding its .stats files.
    /// </summary>
    public sealed class ProjectItemCategory : AbstractItem
    {
        public ProjectItemCategoryContainer Owner { get; }

        public ProjectItemContainer Container { get; }

        public override string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// The definitions whose tables belong in this category.
        /// </summary>
        public IEnumerable<StatObjectDefinition> CreatableStatObjectDefinitions =>
            StatObjectDefinitionManager.Instance.Container.Items.Values.Where(definition => definition.Category == Name).OrderBy(definition => definition.Name);

        /// <summary>
        /// The base is handed the object four Owner steps above owner. A null owner passes null to
        /// it and is only rejected by the check below, which runs after the base constructor.
        /// </summary>
        public ProjectItemCategory(ProjectItemCategoryContainer owner, string path)
            : base(owner?.Owner.Owner.Owner.Owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));

            Owner = owner;
            Path = path;
            Container = new ProjectItemContainer(this);
        }

        public void Reload()
        {
            Container.Reload();
        }
    }
}
