/*
 * Builds the extendable "Branch Filters" category of a layer and copies it through Clone.
 */
using BelraLor.Property;

namespace Genome.DataModel.Property.LayeredBlendPerBoneNode
{
    /// <summary>
    /// The "Branch Filters" of a layer; the user adds SingleBranchFilterCategoryProperty items to
    /// it.
    /// </summary>
    public sealed class BranchFiltersCategoryProperty : CategoryProperty
    {
        private const string DefaultName = "Branch Filters";

        public BranchFiltersCategoryProperty(Entity owner)
            : base(owner, DefaultName)
        {
            // IsExtendable is set only when a new category is built; the copy constructor sets
            // nothing of its own.
            IsExtendable = true;
        }

        private BranchFiltersCategoryProperty(Entity owner, BranchFiltersCategoryProperty other)
            : base(owner, other)
        {
        }

        /// <summary>
        /// Clone goes through the private copy constructor, so the copy keeps this class's type
        /// under the new owner.
        /// </summary>
        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BranchFiltersCategoryProperty(owner, this);
        }
    }
}
