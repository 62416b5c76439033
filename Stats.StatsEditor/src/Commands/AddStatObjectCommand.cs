/*
 * Adds a StatObject to a Stats container as an undoable command. It keeps two separate orderings,
 * Index and VisibleIndex. On add, each is shifted up from the new stat's own value, and on remove
 * each is shifted back down. A stat whose name is empty, or already used as a key, is first given
 * a generated name through its "Name" field. The stat is then keyed and its Owner is set to the
 * container.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using StatsDataModel.Stats;
    using StatsDataModel.Stats.Fields;
    using StatsDataModel.Stats.Object;
    using UiLibrary.Commands;
    using BelraLor.Helpers;

    public class AddStatObjectCommand : Command
    {
        private readonly Stats stats;
        private readonly StatObject statObject;

        public AddStatObjectCommand(Stats stats, StatObject statObject)
            : base("Add stat", true)
        {
            if (stats == null)
            {
                throw new ArgumentNullException(nameof(stats));
            }
            if (statObject == null)
            {
                throw new ArgumentNullException(nameof(statObject));
            }

            this.stats = stats;
            this.statObject = statObject;
        }

        public override void Do()
        {
            base.Do();
            AddStat();
        }

        public override void Undo()
        {
            RemoveStat();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            AddStat();
        }

        private void AddStat()
        {
            // Index and VisibleIndex are shifted separately, each from the new stat's own value.
            // For example, with VisibleIndex 0 to 2 and the new stat at 2, the old 2 becomes 3.
            foreach (StatObject stat in stats.Container.Items.Values.Where(stat => stat.Index >= statObject.Index))
            {
                ++stat.Index;
            }

            foreach (StatObject stat in stats.Container.Items.Values.Where(stat => stat.VisibleIndex >= statObject.VisibleIndex))
            {
                ++stat.VisibleIndex;
            }

            // The new name comes from NextNameGeneratorHelper.CreateNextName, using only the
            // existing keys that start with "New_Stat_". The Add below keys the stat by
            // statObject.Name after this write.
            if (string.IsNullOrEmpty(statObject.Name)
             || stats.Container.Items.ContainsKey(statObject.Name))
            {
                // Should not overwrite existing stats
                (statObject.Container.Items["Name"] as NameStatObjectField).StatObjectName =
                        NextNameGeneratorHelper.CreateNextName(stats.Container.Items.Keys.Where(key => key.StartsWith(@"New_Stat_")).ToList(), "New_Stat_");
            }

            stats.Container.Items.Add(statObject.Name, statObject);
            // Owner is set after the Add, so if the Add throws, Owner keeps its earlier value.
            statObject.Owner = stats.Container;
        }

        private void RemoveStat()
        {
            // Both orderings are shifted back only when the stat was found and removed. Owner is
            // left as AddStat set it.
            if (stats.Container.Items.Remove(statObject.Name))
            {
                foreach (StatObject stat in stats.Container.Items.Values.Where(stat => stat.Index > statObject.Index))
                {
                    --stat.Index;
                }

                foreach (StatObject stat in stats.Container.Items.Values.Where(stat => stat.VisibleIndex > statObject.VisibleIndex))
                {
                    --stat.VisibleIndex;
                }
            }
        }
    }
}
