using System;
using System.Collections.Generic;

namespace EoCPlugin
{
    /// <summary>
    /// The speaker groups (by name) chosen for a template, written as names separated by ';'.
    /// </summary>
    public class MSpeakerGroupCollection : List<string>
    {
        public MSpeakerGroupCollection()
        {
        }

        /// <summary>Empty entries between separators are dropped.</summary>
        public MSpeakerGroupCollection(string groups)
            : base(groups.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
        }

        public override string ToString()
        {
            return string.Join(";", this);
        }
    }
}
