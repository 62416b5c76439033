/*
 * Holds small value types: a three-float rotation with text conversion, the plain float triple it
 * builds on, and a struct that wraps a string. Rotator3 writes its three components as
 * comma-separated text and Parse reads that form back. Parse gives Zero for empty or ill-formed
 * input, and throws if a component will not parse as a float.
 */
using System;

namespace BelraLor
{
    public class Rotator3 : Triplet
    {
        public Rotator3()
        {
            Y = Z = X = 0.0f;
        }

        public Rotator3(float value)
        {
            Y = Z = X = value;
        }

        public Rotator3(float x, float y, float z)
            : base()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Rotator3 Clone()
        {
            return new Rotator3(X, Y, Z);
        }

        public string ToString(System.Globalization.NumberFormatInfo numberFormatInfo)
        {
            // If numberFormatInfo uses a comma as the decimal separator, this text splits into
            // more than three parts, and Parse then returns Zero.
            return X.ToString(numberFormatInfo) + "," + Y.ToString(numberFormatInfo) + "," + Z.ToString(numberFormatInfo);
        }

        public static Rotator3 Parse(string text, System.Globalization.NumberFormatInfo numberFormatInfo)
        {
            if (!String.IsNullOrEmpty(text))
            {
                var words = text.Split(new char[] { ',' });
                // Exactly three parts are required: "1,2" or "1,2,3,4" give Zero, while a part
                // that is not a number makes float.Parse throw.
                if (words.Length == 3)
                {
                    return new Rotator3(float.Parse(words[0], numberFormatInfo),
                                            float.Parse(words[1], numberFormatInfo),
                                            float.Parse(words[2], numberFormatInfo));
                }
            }

            return Zero;
        }

        public static Rotator3 Zero
        {
            // A new instance on each read, so changing the returned object does not affect later
            // reads.
            get { return new Rotator3(0.0f); }
        }
    }

    public class Triplet
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct FixedString
    {
        public static readonly FixedString Empty = default(FixedString);
        public string Value { get; set; }
        public FixedString(string value)
            : this()
        {
            this.Value = value;
        } 
        public override string ToString()
        {
            return this.Value;
        }
        public override int GetHashCode()
        {
            // Gives zero when Value is null, which includes Empty.
            return this.Value == null ? 0 : this.Value.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // Compares equal to a plain string holding the same text, but the string does not
            // compare equal back; Empty equals no string.
            if (obj is string)
                return this.Value != null && this.Value.Equals(obj);

            // Any other argument, including another FixedString, goes to ValueType.Equals, which
            // compares the Value field when both are FixedString.
            return base.Equals(obj);
        }
    }
}
