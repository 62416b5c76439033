using System;

namespace Stats.StatsDataModel.Project
{
    /// <summary>
    /// One .stats file of a category; named after the file without extension.
    /// </summary>
    public sealed class ProjectItem : AbstractItem
    {
        public ProjectItemContainer Owner { get; }

        public override string Name => System.IO.Path.GetFileNameWithoutExtension(Path);

        public ProjectItem(ProjectItemContainer owner, string path)
            : base(owner?.Owner.Owner.Owner.Owner.Owner.Owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));

            Owner = owner;
            Path = path;
        }
    }
}
