using System;
using System.Linq;
using DortaLor;
using Stats.StatsDataModel.Localization;
using Stats.StatsDataModel.Stats;

namespace Stats.StatsDataModel.Project
{
    /// <summary>
    /// A mod folder under the editor's Mods directory; its stats live in its Stats folder.
    /// </summary>
    public sealed class Project : AbstractItem
    {
        public ProjectContainer Owner { get; }

        public ProjectItemCategoryContainer Container { get; }

        public StatsContainer StatsContainer { get; }

        public TranslatedStringTableContainer TranslatedStringTableContainer { get; }

        /// <summary>
        /// The project is named after its mod folder.
        /// </summary>
        public override string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// GUID of the available mod whose folder is this project's folder, or Guid.Empty.
        /// </summary>
        public Guid ModuleGuid =>
            FrameworkPlugin.MModManager?.GetAvailableMods().FirstOrDefault(mod => mod.Folder == Name)?.GUID ?? Guid.Empty;

        public Project(ProjectContainer owner, string path)
            : base(owner?.Owner.Owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));

            Owner = owner;
            Path = path;
            StatsContainer = new StatsContainer(this);
            TranslatedStringTableContainer = new TranslatedStringTableContainer(this);
            Container = new ProjectItemCategoryContainer(this);
        }

        /// <summary>
        /// Registers a table opened from this project.
        /// </summary>
        public void AddStats(Stats.Stats stats)
        {
            if (stats == null) throw new ArgumentNullException(nameof(stats));

            if (!StatsContainer.Items.Contains(stats))
            {
                StatsContainer.Items.Add(stats);
            }
            stats.Owner = StatsContainer;
        }

        /// <summary>
        /// Returns false when the table was not registered.
        /// </summary>
        public bool RemoveStats(Stats.Stats stats)
        {
            return StatsContainer.Items.Remove(stats);
        }

        public void Reload()
        {
            Container.Reload();
        }
    }
}
