/*
 * Keeps a category's items in step with the .stats files in its folder. Reload adds an item for
 * each new file, keyed by file name without extension, and removes keys with no matching file.
 * When anything changes, it raises model changed at the top of the ownership chain. The
 * constructor runs Reload, so the Owner chain must already be linked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using IO = BelraLor.IO;

namespace Stats.StatsDataModel.Project
{
    public sealed class ProjectItemContainer
    {
        #region Properties
        public ProjectItemCategory Owner { get; }

        public List<ProjectItem> Items => ProjectItems.Values.ToList();

        public Dictionary<string, ProjectItem> ProjectItems { get; } = new Dictionary<string, ProjectItem>();

        #endregion

        #region Constructors

        public ProjectItemContainer(ProjectItemCategory owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;

            Reload();
        }
        #endregion

        #region Methods

        public void Reload()
        {
            var modelChanged = false;

            if (IO.Directory.Exists(Owner.Path))
            {
                // The extension check ignores case, so "Armor.STATS" counts but "notes.txt" does
                // not.
                var files = IO.Directory.EnumerateFiles(Owner.Path).Where(x => x.EndsWith(".stats", StringComparison.CurrentCultureIgnoreCase));
                foreach (var filePath in files)
                {
                    var name = Path.GetFileNameWithoutExtension(filePath);
                    // Existing items keep their instance; only new names create a ProjectItem.
                    if (!ProjectItems.ContainsKey(name))
                    {
                        ProjectItems.Add(name, new ProjectItem(this, filePath));
                        modelChanged = true;
                    }
                }

                // Enumerates the folder a second time to find keys whose file is gone.
                var removed = ProjectItems.Keys.Except(files.Select(Path.GetFileNameWithoutExtension)).ToList();
                removed.ForEach(item =>
                {
                    ProjectItems.Remove(item);
                });

                if (modelChanged || removed.Any())
                {
                    // Walks six Owner links up the chain to raise a single model-changed
                    // notification.
                    Owner.Owner.Owner.Owner.Owner.Owner.RaiseModelChanged();
                }
            }
            else
            {
                // A missing folder empties the item list without raising model changed.
                ProjectItems.Clear();
            }
        }
        #endregion
    }
}
