using System.Collections.Generic;
using System.ComponentModel;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Where an item offered to a character comes from: a root template, a stats entry or an item
    /// placed in the level.
    /// </summary>
    public enum EItemType
    {
        RootTemplateItem,
        StatsItem,
        LevelItem
    }

    /// <summary>
    /// One entry of a character's item list, as the items editor shows and edits it.
    /// </summary>
    public class Item
    {
        public Item()
        {
            Name = string.Empty;
            DisplayName = string.Empty;
            Amount = 1;
        }

        public Item(Item other)
        {
            Name = other.Name;
            DisplayName = other.DisplayName;
            ItemType = other.ItemType;
            Amount = other.Amount;
        }

        [ReadOnly(true)]
        public string Name { get; set; }
        [ReadOnly(true)]
        public string DisplayName { get; set; }
        [ReadOnly(true)]
        public EItemType ItemType { get; set; }
        public int Amount { get; set; }

        /// <summary>
        /// Puts the editable settings back to their defaults.
        /// </summary>
        public void Reset()
        {
            Amount = 1;
        }

        /// <summary>
        /// The same item: name, display name and source match; the settings may differ.
        /// </summary>
        public bool ItemsAreEqual(Item other)
        {
            return other != null && Name == other.Name && DisplayName == other.DisplayName && ItemType == other.ItemType;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ItemList : List<Item>
    {
    }

    /// <summary>
    /// One skill of a character's skill list.
    /// </summary>
    public class SkillItem
    {
        public string SkillName { get; set; }
    }

    public class SkillList : List<SkillItem>
    {
    }

    public delegate void SelectGroupExecuteHandler(List<CombatGroupItem> groupItems);

    public delegate void SelectedAssignedScriptChangedHandler(ScriptItem selectedScript, BelraLor.UI.PropertyGrid propertyGrid);
}
