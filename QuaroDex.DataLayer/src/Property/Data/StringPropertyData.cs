/*
 * Holds a string property value, saved as a value attribute and loaded back from one, with
 * equality based on that value.
 */
using System;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property.Data
{
    public class StringPropertyData : PropertyData
    {
        #region Values

        public string Value { get; set; }

        #endregion Values

        public StringPropertyData(Property owner) : base(owner)
        {
            // Starts empty rather than null, so Save produces an attribute and GetHashCode has a
            // string to hash.
            Value = string.Empty;
        }

        #region Saving and Loading

		public override PropertyData Clone(Property owner)
		{
			var data = new StringPropertyData(owner)
			{
				Value = this.Value,
				IsExposed = IsExposed,
			};

			return data;
		}

        public override object Save()
        {
            // Returns null when Value is null, so no value attribute is produced in that case.
            return Value != null ? new XAttribute("value", Value) : null;
        }

        public override PropertyData Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // A missing value attribute keeps the current Value, so a freshly built object stays
            // empty.
            var valueAttribute = item.Attribute("value");
            if (valueAttribute != null)
            {
                Value = valueAttribute.Value.ToString();
            }

            // is_exposed is optional; when it is absent, IsExposed is left as it was.
            if (item.Attribute("is_exposed") != null)
                IsExposed = Boolean.Parse(item.Attribute("is_exposed").Value);

            return this;
        }

        #endregion Saving and Loading

        #region Object overriden

        /// <summary>
        /// Compares Value only, with ordinal string equality; IsExposed is not considered.
        /// </summary>
        public override bool Equals(object obj)
        {
            var isEqualed = false;

            var float_property = obj as StringPropertyData;
            if (float_property != null)
            {
                isEqualed = Value == float_property.Value;
            }

            return isEqualed;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        #endregion Object overriden
    }
}
