/*
 * Holds three floats saved as one comma-separated value attribute and parsed back by splitting on
 * commas. Both directions use GlobalizationHelper.NumberFormatInfo. Equality and hashing depend on
 * the three components alone, not on IsExposed.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
    public class Vector3PropertyData : PropertyData
    {
        #region Values

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        /// <summary>
        /// Returns a new array on every get, so writing into it does not change X, Y or Z.
        /// </summary>
        public float[] Value
        {
            get
            {
                return new[] { X, Y, Z };
            }
        }

        #endregion Values

        public Vector3PropertyData(Property owner) : base(owner)
        {
            
        }

        #region Saving and Loading

        public override PropertyData Clone(Property owner)
        {
            var data = new Vector3PropertyData(owner)
            {
                X = X,
                Y = Y,
                Z = Z,
                IsExposed = IsExposed,
            };

            return data;
        }

        /// <summary>
        /// Writes X, Y and Z in that order, so 1, 2, 3 becomes value="1,2,3". is_exposed is not
        /// written here.
        /// </summary>
        public override object Save()
        {
            return new XAttribute("value",
                X.ToString(GlobalizationHelper.NumberFormatInfo) 
                + "," + 
                Y.ToString(GlobalizationHelper.NumberFormatInfo) 
                + "," + 
                Z.ToString(GlobalizationHelper.NumberFormatInfo));
        }

        public override PropertyData Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            var valueAttribute = item.Attribute("value");
            if (valueAttribute != null)
            {
                // At least three parts are needed. "1,2,3,4" sets Z to 3 and ignores the rest,
                // while "1,2" throws IndexOutOfRangeException at values[2].
                var values = valueAttribute.Value.ToString().Split(',');
                X = Single.Parse(values[0], GlobalizationHelper.NumberFormatInfo);
                Y = Single.Parse(values[1], GlobalizationHelper.NumberFormatInfo);
                Z = Single.Parse(values[2], GlobalizationHelper.NumberFormatInfo);
            }

            // is_exposed is optional; IsExposed keeps its value when the attribute is absent.
            if (item.Attribute("is_exposed") != null)
                IsExposed = Boolean.Parse(item.Attribute("is_exposed").Value);

            return this;
        }

        #endregion Saving and Loading

        #region Object overriden

        public override bool Equals(object obj)
        {
            var isEqualed = false;

            var vector_property = obj as Vector3PropertyData;
            if (vector_property != null)
            {
                // Uses exact float comparison, so values that differ only by rounding are not
                // equal.
                isEqualed = X == vector_property.X && Y == vector_property.Y && Z == vector_property.Z;
            }

            return isEqualed;
        }

        /// <summary>
        /// Equal vectors give equal sums and so equal hashes. Different vectors can collide: (1, 2,
        /// 3) and (0, 3, 3) both give 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (X + Y - Z).GetHashCode();
        }

        #endregion Object overriden
    }
}
