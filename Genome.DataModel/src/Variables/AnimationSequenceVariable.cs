/*
 * Holds a variable whose default value is a ShortName, persisted as the short name's Guid and
 * resolved back through ShortNameListManager on load. The nested Factory ties the ShortName type
 * to this class, and both Variable's constructor and VariableContainer find it by reflection to
 * create instances.
 */
namespace Genome.DataModel.Variables
{
    using Genome.DataModel.ShortNames;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class AnimationSequenceVariable : Variable
    {
        public AnimationSequenceVariable()
        {
            this.DefaultValue = new Property.ShortNameProperty(this, "DefaultValue");
        }

        public AnimationSequenceVariable(AnimationSequenceVariable sequenceVariable) : base(sequenceVariable)
        {
            this.DefaultValue = new Property.ShortNameProperty(this, "DefaultValue") { Value = sequenceVariable.DefaultValue.Value };
        }

        public override Variable Clone() => 
            new AnimationSequenceVariable(this);

        public override void Clear()
        {
            base.Clear();
            // This also runs inside base.Load, because Variable.Load calls Clear first, so a
            // missing default attribute leaves ShortName.None.
            this.DefaultValue.Value = ShortName.None;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // A malformed id makes Guid.Parse throw FormatException.
                Guid id = Guid.Parse(item.Attribute(Variable.DefaultValueTag).Value);
                this.DefaultValue.Value = ShortNameListManager.Instance.GetShortName(id);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            // Only the Id is written; Load turns it back into a ShortName through the manager.
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value.Id));
            return element;
        }

        public Property.ShortNameProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(ShortName);

            public override Variable CreateVariable() => 
                new AnimationSequenceVariable();
        }
    }
}
