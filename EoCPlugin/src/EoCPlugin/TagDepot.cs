/*
 * Builds a fresh tag list from the engine's tag records on every read of Tags, turning each
 * record's integer categories into ETagCategories. TagDepot is reached only through Instance, and
 * each read returns new objects, so changes to the returned list stay local.
 */
using System.Collections.Generic;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The game's tags with their categories (read from the engine's tag definitions each time
    /// Tags is asked for).
    /// </summary>
    public class TagDepot
    {
        public class TagInfo
        {
            public string Name { get; set; }
            public CategoryCollection Categories { get; } = new CategoryCollection();
        }

        public static TagDepot Instance { get; } = new TagDepot();

        private TagDepot()
        {
        }

        /// <summary>
        /// Nothing is cached, so each get walks every engine record again.
        /// </summary>
        public List<TagInfo> Tags
        {
            get
            {
                List<TagInfo> tags = new List<TagInfo>();
                foreach (eoc.TagRecord record in eoc.TagManager.Tags)
                {
                    TagInfo tag = new TagInfo();
                    tag.Name = record.Name;
                    // The cast accepts any int, including values with no named member.
                    foreach (int category in record.Categories)
                        tag.Categories.Add((ETagCategories)category);
                    tags.Add(tag);
                }
                return tags;
            }
        }
    }
}
