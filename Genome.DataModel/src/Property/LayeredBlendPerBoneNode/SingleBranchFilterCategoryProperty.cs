using BelraLor.Property;

namespace Genome.DataModel.Property.LayeredBlendPerBoneNode
{
    /// <summary>
    /// One branch filter of a layer: the bone where the branch starts and the blend depth.
    /// </summary>
    public sealed class SingleBranchFilterCategoryProperty : CategoryProperty
    {
        public SingleBranchFilterCategoryProperty(Entity owner)
            : this(owner, (string)null)
        {
        }

        public SingleBranchFilterCategoryProperty(Entity owner, string name)
            : base(owner, name)
        {
            new BoneProperty(this, "Bone Name");
            new IntegerProperty(this, "Blend Depth");
        }

        private SingleBranchFilterCategoryProperty(Entity owner, SingleBranchFilterCategoryProperty other)
            : base(owner, other)
        {
        }

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new SingleBranchFilterCategoryProperty(owner, this);
        }
    }
}
