/*
 * Lets a variable's value type be picked from a fixed list that pairs display labels with types,
 * and keeps the choice as a Type. Unlike the other enumeration properties here, it overrides none
 * of Clear, Load or Save, so the base class alone handles them and this class writes no value
 * attribute.
 */
using System;
using BelraLor;
using BelraLor.Property;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// The value type of a variable, chosen from the types that have a variable kind.
    /// </summary>
    public sealed class VariableTypeProperty : EnumerationProperty
    {
        /// <summary>
        /// The list is shown in this order. ShortName appears under the label "Animation Sequence",
        /// so the label and the type name differ there.
        /// </summary>
        private static readonly Item[] items =
        {
            new Item("String", typeof(string)),
            new Item("FixedString", typeof(FixedString)),
            new Item("Integer", typeof(int)),
            new Item("Float", typeof(float)),
            new Item("Boolean", typeof(bool)),
            new Item("Vector3", typeof(Vector3)),
            new Item("Rotator3", typeof(Rotator3)),
            new Item("Animation Sequence", typeof(ShortName)),
            new Item("Short Name Reference", typeof(ShortNameReference)),
        };

        public VariableTypeProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public VariableTypeProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private VariableTypeProperty(Entity owner, VariableTypeProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        /// <summary>
        /// Null until it is set, because a Type has no default item. SelectedValue matches an item
        /// only when Value is one of the listed types.
        /// </summary>
        public Type Value { get; set; }

        public override Item[] Items => items;

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new VariableTypeProperty(owner, this);
        }
    }
}
