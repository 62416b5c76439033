/*
 * Value-column row for a category property. It has no value to edit, so clicks are ignored, and
 * layout and drawing fall back to the base item.
 */
using System.Drawing;
using Genome.AnimEditor.Attributes;
using Genome.DataModel.Property;
using BelraLor.Property;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(CategoryProperty))]
    internal class CategoryPropertyListItem : PropertyListItem
    {
        public CategoryPropertyListItem(PropertyValuesListControl parent, Property property)
            : base(parent, property)
        {
        }

        #region Input
        public override void OnClick(Point location)
        {
        }
        #endregion //ProcessInput
    }
}
