using System;


namespace Genome.DataModel.ShortNames
{
    public class ShortNameReference
    {
        // Data

        public string Name { get; private set; }


        /// static instance for use when a 'null' like object is required
        public static readonly ShortNameReference None = new ShortNameReference("None");


        // Construction

        public ShortNameReference(string name)
        {
            Name = name;
        }


        public ShortNameReference(ShortNameReference other)
        {
            // Strings are immutable, so sharing the name gives an independent copy.
            Name = other.Name;
        }


        
        /// <summary>
        /// Returns a copy of this reference with the same name
        /// </summary>
        public ShortNameReference Clone()
        {
            return new ShortNameReference(this);
        }


        // Object Overrides

        public override bool Equals(object obj)
        {
            var other = obj as ShortNameReference;
            if(other != null)
            {
                // Names are compared ordinal and case-sensitive, so "abc" and "ABC" are different
                // references. A null Name throws here, and also in GetHashCode.
                return Name.Equals(other.Name);
            }
            // Anything that is not a ShortNameReference falls back to reference equality, which is
            // false for any such object.
            return base.Equals(obj);
        }


        public override int GetHashCode()
        {
            // Must hash only Name so that references that compare equal land in the same
            // dictionary bucket.
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

    }
}
