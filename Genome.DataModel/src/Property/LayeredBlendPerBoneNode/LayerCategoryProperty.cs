using System;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property.LayeredBlendPerBoneNode
{
    /// <summary>
    /// The setup of one layer of a layered blend node, tied to its blend pose socket by the
    /// socket Id; it holds the branch filters of the layer.
    /// </summary>
    public sealed class LayerCategoryProperty : CategoryProperty
    {
        public LayerCategoryProperty(Entity owner)
            : base(owner, (string)null)
        {
            new BranchFiltersCategoryProperty(this);
        }

        private LayerCategoryProperty(Entity owner, LayerCategoryProperty other)
            : base(owner, other)
        {
            LayerReferenceId = other.LayerReferenceId;
        }

        /// <summary>
        /// Id of the blend pose socket of this layer.
        /// </summary>
        public Guid LayerReferenceId { get; set; }

        /// <summary>
        /// Layers are named by their place among the layers of the setup, e.g. "Layer 0".
        /// </summary>
        protected override void UpdateName()
        {
            var index = Owner.PropertyContainer.Properties.OfType<LayerCategoryProperty>().ToList().IndexOf(this);
            if (index >= 0)
            {
                name = $"Layer {index}";
            }
        }

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new LayerCategoryProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            LayerReferenceId = Guid.Empty;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                LayerReferenceId = Guid.Parse(valueAttribute.Value);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            element.Add(new XAttribute(ValueTag, LayerReferenceId.ToString()));
            return element;
        }
    }
}
