/*
 * Holds a variable whose default value is a Rotator3, stored as text in GlobalizationHelper's
 * number format and parsed back with the same format. The copy constructor takes the default
 * through Rotator3.Clone, Clear sets Rotator3.Zero, and the nested Factory maps Rotator3 to this
 * class so reflection can create it from a stored type name.
 */
namespace Genome.DataModel.Variables
{
    using BelraLor;
    using BelraLor.Helpers;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class Rotator3Variable : Variable
    {
        public Rotator3Variable()
        {
            this.DefaultValue = new Property.Rotator3Property(this, "DefaultValue");
        }

        public Rotator3Variable(Rotator3Variable rotatorVariable) : base(rotatorVariable)
        {
            this.DefaultValue = new Property.Rotator3Property(this, "DefaultValue") { Value = rotatorVariable.DefaultValue.Value.Clone() };
        }

        public override Variable Clone() => 
            new Rotator3Variable(this);

        public override void Clear()
        {
            base.Clear();
            this.DefaultValue.Value = Rotator3.Zero;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // Parse and ToString in Save share one NumberFormatInfo, so this expects exactly
                // the text Save writes. A missing attribute keeps the Rotator3.Zero from Clear.
                this.DefaultValue.Value = Rotator3.Parse(item.Attribute(Variable.DefaultValueTag).Value, GlobalizationHelper.NumberFormatInfo);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return element;
        }

        public Property.Rotator3Property DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(Rotator3);

            public override Variable CreateVariable() => 
                new Rotator3Variable();
        }
    }
}
