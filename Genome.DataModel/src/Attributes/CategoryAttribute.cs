/*
 * Attaches a category name to a class, storing a null, empty or whitespace-only argument as a null
 * CategoryName.
 */
using System;

namespace Genome.DataModel.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category)
        {
            CategoryName = string.IsNullOrWhiteSpace(category) ? null : category;
        }

        public string CategoryName { get; }
    }
}
