/*
 * Holds a variable whose default value is a FixedString, written as attribute text and rebuilt
 * with the FixedString constructor on load. Clear resets it to FixedString.Empty, and the nested
 * Factory maps the FixedString type to this class for reflection-based creation.
 */
namespace Genome.DataModel.Variables
{
    using BelraLor;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class FixedStringVariable : Variable
    {
        public FixedStringVariable()
        {
            this.DefaultValue = new Property.FixedStringProperty(this, "DefaultValue");
        }

        public FixedStringVariable(FixedStringVariable stringVariable) : base(stringVariable)
        {
            this.DefaultValue = new Property.FixedStringProperty(this, "DefaultValue") { Value = stringVariable.DefaultValue.Value };
        }

        public override Variable Clone() => 
            new FixedStringVariable(this);

        public override void Clear()
        {
            base.Clear();
            // Variable.Load calls Clear before reading, so a missing default attribute leaves
            // FixedString.Empty.
            this.DefaultValue.Value = FixedString.Empty;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                this.DefaultValue.Value = new FixedString(item.Attribute(Variable.DefaultValueTag).Value);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            // XAttribute converts the FixedString object to text, and Load passes that text back
            // to the FixedString constructor.
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value));
            return element;
        }

        public Property.FixedStringProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(FixedString);

            public override Variable CreateVariable() => 
                new FixedStringVariable();
        }
    }
}
