/*
 * Holds a variable whose default value is a ShortNameReference. XAttribute writes it as text, and
 * the ShortNameReference constructor rebuilds it from that text on load. Clear resets it to
 * ShortNameReference.None, and the nested Factory maps ShortNameReference to this class for
 * reflection-based creation.
 */
namespace Genome.DataModel.Variables
{
    using Genome.DataModel.ShortNames;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class ShortNameReferenceVariable : Variable
    {
        public ShortNameReferenceVariable()
        {
            this.DefaultValue = new Property.ShortNameReferenceProperty(this, "DefaultValue");
        }

        public ShortNameReferenceVariable(ShortNameReferenceVariable refVariable) : base(refVariable)
        {
            this.DefaultValue = new Property.ShortNameReferenceProperty(this, "DefaultValue") { Value = refVariable.DefaultValue.Value };
        }

        public override Variable Clone() => 
            new ShortNameReferenceVariable(this);

        public override void Clear()
        {
            base.Clear();
            this.DefaultValue.Value = ShortNameReference.None;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            // The attribute is looked up once and reused. When it is absent, the value stays at
            // the ShortNameReference.None that Clear set inside base.Load.
            XAttribute attribute = item.Attribute(Variable.DefaultValueTag);
            if (attribute != null)
            {
                this.DefaultValue.Value = new ShortNameReference(attribute.Value);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            // XAttribute turns the reference object into text, and Load hands that text back to
            // the ShortNameReference constructor.
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value));
            return element;
        }

        public Property.ShortNameReferenceProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(ShortNameReference);

            public override Variable CreateVariable() => 
                new ShortNameReferenceVariable();
        }
    }
}
