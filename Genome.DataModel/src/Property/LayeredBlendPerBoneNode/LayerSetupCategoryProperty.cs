using BelraLor.Property;

namespace Genome.DataModel.Property.LayeredBlendPerBoneNode
{
    /// <summary>
    /// The "Layer Setup" category of a layered blend node: one LayerCategoryProperty per blend
    /// pose.
    /// </summary>
    public sealed class LayerSetupCategoryProperty : CategoryProperty
    {
        private const string DefaultName = "Layer Setup";

        public LayerSetupCategoryProperty(Entity owner)
            : base(owner, DefaultName)
        {
        }

        private LayerSetupCategoryProperty(Entity owner, LayerSetupCategoryProperty other)
            : base(owner, other)
        {
        }

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new LayerSetupCategoryProperty(owner, this);
        }
    }
}
