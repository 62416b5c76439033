/*
 * Holds a string variable whose default value is stored verbatim as an attribute and reset to the
 * empty string by Clear. The nested Factory maps string to this class so reflection can create it
 * from a stored type name.
 */
namespace Genome.DataModel.Variables
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class StringVariable : Variable
    {
        public StringVariable()
        {
            this.DefaultValue = new Property.StringProperty(this, "DefaultValue");
        }

        public StringVariable(StringVariable stringVariable) : base(stringVariable)
        {
            this.DefaultValue = new Property.StringProperty(this, "DefaultValue") { Value = stringVariable.DefaultValue.Value };
        }

        public override Variable Clone() => 
            new StringVariable(this);

        public override void Clear()
        {
            base.Clear();
            this.DefaultValue.Value = string.Empty;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // An empty attribute gives an empty string. An absent one keeps string.Empty from
                // Clear, because Variable.Load clears first.
                this.DefaultValue.Value = item.Attribute(Variable.DefaultValueTag).Value;
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            // XAttribute rejects a null value, so DefaultValue.Value must not be null when saving.
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value));
            return element;
        }

        public Property.StringProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(string);

            public override Variable CreateVariable() => 
                new StringVariable();
        }
    }
}
