using System.Collections.Generic;

namespace Stats.StatsDataModel.Stats
{
    /// <summary>
    /// The stats tables of a project that are open in the editor.
    /// </summary>
    public sealed class StatsContainer
    {
        public Project.Project Owner { get; }

        public List<Stats> Items { get; } = new List<Stats>();

        public StatsContainer(Project.Project owner)
        {
            Owner = owner;
        }
    }
}
