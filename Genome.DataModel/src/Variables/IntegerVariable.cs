/*
 * Holds an int variable whose default value is saved as decimal text and parsed back on load, and
 * reset to 0 by Clear. The nested Factory maps int to this class for reflection-based creation.
 */
namespace Genome.DataModel.Variables
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class IntegerVariable : Variable
    {
        public IntegerVariable()
        {
            this.DefaultValue = new Property.IntegerProperty(this, "DefaultValue");
        }

        public IntegerVariable(IntegerVariable integerVariable) : base(integerVariable)
        {
            this.DefaultValue = new Property.IntegerProperty(this, "DefaultValue");
            this.DefaultValue.Value = integerVariable.DefaultValue.Value;
        }

        public override Variable Clone() => 
            new IntegerVariable(this);

        public override void Clear()
        {
            base.Clear();
            this.DefaultValue.Value = 0;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // int.Parse uses the current culture, as ToString does in Save. Text outside the
                // int range, such as "2147483648", throws OverflowException. A missing attribute
                // keeps the 0 that Clear set.
                this.DefaultValue.Value = int.Parse(item.Attribute(Variable.DefaultValueTag).Value);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value.ToString()));
            return element;
        }

        public Property.IntegerProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(int);

            public override Variable CreateVariable() => 
                new IntegerVariable();
        }
    }
}
