/*
 * Maps string keys to Resource values, with equality based on contents and a semicolon-joined text
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EoCPluginCSharp
{
    public class AtmosphereList : Dictionary<string, Resource>
    {
        public override string ToString()
        {
            string str = "";
            // Each value gets a trailing semicolon in dictionary enumeration order; an empty list
            // gives "".
            foreach (var v in Values) { str += v.ToString() + ";"; }
            return str;
        }

        public override bool Equals(object obj)
        {
            AtmosphereList a = obj as AtmosphereList;
            if (a == null) { return false; }
            if (a.Count != Count) { return false; }
            // Pairs match only when both key and value are equal, so equal counts plus full
            // overlap means identical contents.
            if (this.Intersect(a).Count() != this.Count())
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // A constant hash keeps lists that compare equal consistent with Equals.
            return 0;
        }
    }
}
