/*
 * Fills a list with one Category for each child category element of a categories element, in
 * document order, after checking the tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    public sealed class CategoryContainer
    {
        public const string Tag = "categories";
        public List<Category> Categories = new List<Category>();

        public void Clear()
        {
            Categories.Clear();
        }

        public CategoryContainer Load(XElement item)
        {
            Clear();

            if (item == null) throw new ArgumentNullException("item");

            if (item.Name.ToString() != Tag)
                throw new InvalidDataException("It is not a category container");

            // A child that fails to load throws midway, leaving the categories read before it in
            // the list.
            item.Elements(Category.Tag).ToList().ForEach(e => Categories.Add(new Category().Load(e)));

            return this;
        }
    }
}
