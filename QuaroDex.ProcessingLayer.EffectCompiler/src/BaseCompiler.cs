/*
 * Turns a named object into XML: the root is a "node" element whose id is the name given at
 * construction, and subclasses add typed "attribute" children through the protected helpers. Each
 * scalar helper converts its value to text and passes it to one shared builder, which writes the
 * id, the value and the type enum as an integer. Vector helpers use a different shape, with the
 * components in a nested child element instead of a value attribute.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

using AlnoTix;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
    abstract class BaseCompiler
    {
        #region Tags

        protected const string Tag = "node";
        protected const string IdTag = "id";
        protected const string AttributeTag = "attribute";
        protected const string TypeTag = "type";
        protected const string ValueTag = "value";

        protected const string ChildrenTag = "children";

        #endregion

        #region Attributen

        protected const string TypeAttributeName = "Type";
        protected const string NameAttributeName = "Name";

        protected const string FullNameAttributeName = "FullName";

        protected const string ValueAttributeName = "Value";
        protected const string IdAttributeName = "ID";

        #endregion

        private string name;

        /// <summary>
        /// The parameterless constructor leaves the name empty instead of null, so Compile still
        /// has a string for the id attribute.
        /// </summary>
        protected BaseCompiler() : this(string.Empty)
        {      
        }

        protected BaseCompiler(string name)
        {
            this.name = name;
        }

        #region Methods

        /// <summary>
        /// Builds a new element on each call, so repeated calls give independent trees; for
        /// example, a name of "Fx" gives &lt;node id="Fx" /&gt;.
        /// </summary>
        public virtual XElement Compile()
        {
            return new XElement(Tag, 
                new XAttribute(IdTag, name));
        }

        #endregion

        #region Element creation
        /// <summary>
        /// Every scalar attribute goes through here, so they all share one id/value/type layout. A
        /// null Value throws before any element is built.
        /// </summary>
        private XElement CreateDataElement(string Name, string Value, VisitorDataType Type)
        {
            return new XElement(AttributeTag,
                        new XAttribute(IdTag, Name),
                        new XAttribute(ValueTag, Value.ToString()),
                        new XAttribute(TypeTag, (int)Type));
        }

        protected XElement CreateBooleanDataElement(string Name, bool Value)
        {
            // Booleans are stored as integers: true is written "1" and false "0".
            return CreateDataElement(Name, Convert.ToInt32(Value).ToString(), VisitorDataType.Bool);
        }

        protected XElement CreateGuidDataElement(string Name, string Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.Guid);
        }

        protected XElement CreateLsStringDataElement(string Name, string Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.LSString);
        }

        protected XElement CreateFixedStringDataElement(string Name, string Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.FixedString);
        }

        protected XElement CreateFloatDataElement(string Name, float Value)
        {
            // The invariant culture keeps the decimal separator a period, so 1.5f is written "1.5"
            // on any machine locale.
            return CreateDataElement(Name, Value.ToString(CultureInfo.InvariantCulture), VisitorDataType.Float);
        }

        protected XElement CreateUInt32DataElement(string Name, int Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.UInt32);
        }

        protected XElement CreateInt32DataElement(string Name, int Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.Int32);
        }

        protected XElement CreateUint8DataElement(string Name, byte Value)
        {
            return CreateDataElement(Name, Value.ToString(), VisitorDataType.UInt8);
        }

        /// <summary>
        /// Value must have at least three entries, or the indexing throws IndexOutOfRangeException;
        /// any extra entries are ignored.
        /// </summary>
        protected XElement CreateVector3DataElement(string Name, float[] Value)
        {
            XElement vector3 = new XElement(AttributeTag,
                    new XAttribute(IdTag, Name),
                    new XAttribute(TypeTag, (int)VisitorDataType.Vec3));

            vector3.Add(new XElement("float3", new XAttribute("x", Value[0]),
                                new XAttribute("y", Value[1]),
                                new XAttribute("z", Value[2])));

            return vector3;
        }

        /// <summary>
        /// Uses the same layout as the three-component case, with a float4 child holding x, y, z
        /// and w from the Vector4.
        /// </summary>
        protected XElement CreateVector4DataElement(string Name, Vector4 Value)
        {
            XElement vector4 = new XElement(AttributeTag,
                new XAttribute(IdTag, Name),
                new XAttribute(TypeTag, (int)VisitorDataType.Vec4));

            vector4.Add(new XElement("float4", new XAttribute("x", Value.X),
                                new XAttribute("y", Value.Y),
                                new XAttribute("z", Value.Z),
                                new XAttribute("w", Value.W)));

            return vector4;
        }

        #endregion
    }
}
