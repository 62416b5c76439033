/*
 * Holds a float variable whose default value is written and read as text with
 * GlobalizationHelper's number format, and reset to 0 by Clear. The copy constructor copies the
 * default, and the nested Factory maps float to this class so reflection can create it from a
 * stored type name.
 */
namespace Genome.DataModel.Variables
{
    using BelraLor.Helpers;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class FloatVariable : Variable
    {
        public FloatVariable()
        {
            this.DefaultValue = new Property.FloatProperty(this, "DefaultValue");
        }

        public FloatVariable(FloatVariable floatVariable) : base(floatVariable)
        {
            this.DefaultValue = new Property.FloatProperty(this, "DefaultValue") { Value = floatVariable.DefaultValue.Value };
        }

        public override Variable Clone() => 
            new FloatVariable(this);

        public override void Clear()
        {
            base.Clear();
            // This also runs from Variable.Load, so 0 remains when the default attribute is
            // absent.
            this.DefaultValue.Value = 0f;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // This uses the same NumberFormatInfo that Save writes with, so both sides agree
                // on the decimal separator; text that cannot be parsed throws FormatException.
                this.DefaultValue.Value = float.Parse(item.Attribute(Variable.DefaultValueTag).Value, GlobalizationHelper.NumberFormatInfo);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return element;
        }

        public Property.FloatProperty DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(float);

            public override Variable CreateVariable() => 
                new FloatVariable();
        }
    }
}
