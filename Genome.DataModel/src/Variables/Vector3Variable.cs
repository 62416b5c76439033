/*
 * Holds a variable whose default value is a Vector3, stored as text in GlobalizationHelper's
 * number format and parsed back with the same format. The copy constructor takes the default
 * through Vector3.Clone, Clear sets Vector3.Zero, and the nested Factory maps Vector3 to this
 * class for reflection-based creation.
 */
namespace Genome.DataModel.Variables
{
    using BelraLor;
    using BelraLor.Helpers;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public sealed class Vector3Variable : Variable
    {
        public Vector3Variable()
        {
            this.DefaultValue = new Property.Vector3Property(this, "DefaultValue");
        }

        public Vector3Variable(Vector3Variable vector3Variable) : base(vector3Variable)
        {
            this.DefaultValue = new Property.Vector3Property(this, "DefaultValue") { Value = vector3Variable.DefaultValue.Value.Clone() };
        }

        public override Variable Clone() => 
            new Vector3Variable(this);

        public override void Clear()
        {
            base.Clear();
            // This also runs during Variable.Load, so an absent default attribute leaves
            // Vector3.Zero.
            this.DefaultValue.Value = Vector3.Zero;
        }

        public override Variable Load(XElement item)
        {
            base.Load(item);
            if (item.Attribute(Variable.DefaultValueTag) != null)
            {
                // This must read the format Save writes; both use
                // GlobalizationHelper.NumberFormatInfo.
                this.DefaultValue.Value = Vector3.Parse(item.Attribute(Variable.DefaultValueTag).Value, GlobalizationHelper.NumberFormatInfo);
            }
            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            element.Add(new XAttribute(Variable.DefaultValueTag, this.DefaultValue.Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return element;
        }

        public Property.Vector3Property DefaultValue { get; }

        public sealed class Factory : Variable.Factory
        {
            public override Type Type =>
                typeof(Vector3);

            public override Variable CreateVariable() => 
                new Vector3Variable();
        }
    }
}
