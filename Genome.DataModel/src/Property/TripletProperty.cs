using BelraLor;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// A property whose value has three float components, edited as three numbers.
    /// </summary>
    public abstract class TripletProperty : BelraLor.Property.Property
    {
        protected TripletProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        protected TripletProperty(Entity owner, TripletProperty other)
            : base(owner, other)
        {
        }

        public abstract Triplet TripletValue { get; }
    }
}
