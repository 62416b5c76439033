using System.Collections.Generic;

namespace DortaLor
{    
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Simple generic-based list.
    /// </summary>
    [TypeConverter(typeof(MStringListConverter))]
    [DefaultMember("Item")]
    public class MStringList : List<string>
    {
        /// <summary>
        /// Every item gets a trailing ';', so ["a","b"] gives "a;b;" and an empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string value = "";
            foreach (string str in this)
            {
                value += str + ";";
            }

            return value;
        }

        //
        // Summary:
        //     Determines whether the specified System.Object is equal to this list.
        //
        // Parameters:
        //   obj:
        //     The System.Object to compare.
        //
        // Returns:
        //     true if the objects are considered equal; otherwise, false.
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Objects of other types count as equal only if StringListConverter reports it can
            // convert from their type and the conversion produces an MStringList.
            MStringList compare = obj as MStringList;
            if (compare == null)
            {
                StringListConverter converter = new StringListConverter();
                if (converter.CanConvertFrom(obj.GetType()))
                {
                    compare = converter.ConvertFrom(obj) as MStringList;
                }

                if (compare == null)
                {
                    return false;
                }
            }

            if(compare.Count != this.Count)
            {
                return false;
            }

            bool result = true;

            // The comparison is element by element, in order. So ["a","b"] and ["b","a"] are
            // unequal.
            for (int i = 0; i < compare.Count; i++)
            {
                result &= compare[i].Equals(this[i]);
            }

            return result;
        }

        //
        // Summary:
        //     Serves as a hash function for a particular type.
        //
        // Returns:
        //     A hash code for the current Object.
        public override int GetHashCode()
        {
            // The hash starts at 17 and each element's hash is added to the running hash times 31.
            // This makes it order-sensitive like Equals, and an empty list hashes to 17. Overflow
            // wraps in the default unchecked context.
            int hash = 0x11;
            for (int i = 0; i < base.Count; i++)
            {
                hash = (this[i].GetHashCode() + (hash * 0x1f));
            }
            return hash;
        }

        /// <summary>
        /// Checks to see if all the strings are empty.
        /// </summary>
        public bool IsEmpty()
        {
            // This returns true when every entry is null or whitespace, and also when there are no
            // entries at all. For example, ["", " "] counts as empty.
            int tagCount = base.Count;
            int i;

            for (i = 0; i < tagCount; i++)
            {
                if (!string.IsNullOrWhiteSpace(this[i]))
                {
                    break;
                }
            }

            return i == tagCount;
        }
    }
}
