/*
 * Makes a property act as a group heading with no value of its own: it adds no value field, and
 * its value text is always empty.
 */
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// A named group of properties with no value of its own.
    /// </summary>
    public class CategoryProperty : BelraLor.Property.Property
    {
        /// <summary>
        /// Chains to the named constructor so that a category with no name is still flagged
        /// IsCategory.
        /// </summary>
        public CategoryProperty(Entity owner)
            : this(owner, (string)null)
        {
        }

        public CategoryProperty(Entity owner, string name)
            : base(owner, name)
        {
            IsCategory = true;
        }

        /// <summary>
        /// Does not set IsCategory itself, so a clone gets the flag only from the base copy.
        /// </summary>
        protected CategoryProperty(Entity owner, CategoryProperty other)
            : base(owner, other)
        {
        }

        public override string ValueAsString => string.Empty;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new CategoryProperty(owner, this);
        }
    }
}
