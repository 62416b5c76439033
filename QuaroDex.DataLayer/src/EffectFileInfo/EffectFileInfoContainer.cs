/*
 * Round-trips a set of effect file entries through a "children" XML element, keyed by effect name.
 * Save wraps each entry's own serialized element, and Load rebuilds the dictionary from every
 * child element of any name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.EffectFileInfo
{
    public sealed class EffectFileInfoContainer
    {
        private const string ChildrenTag = "children";

        public Dictionary<string, EffectFileInfo> Items { get; } = new Dictionary<string, EffectFileInfo>();

        public XElement Save()
        {
            return new XElement(ChildrenTag, from info in Items.Values select info.Save());
        }

        public EffectFileInfoContainer Load(XElement element)
        {
            // Items is emptied before the null check, so even a null argument leaves the container
            // empty.
            Items.Clear();
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (element.Name != ChildrenTag)
            {
                throw new Exception("invalid xml element for EffectFileInfoContainer");
            }

            element.Elements().ToList().
                ForEach(e =>
                {
                    var info = new EffectFileInfo().Load(e);
                    // A repeated effect name makes Dictionary.Add throw, leaving only the entries
                    // read before it.
                    Items.Add(info.EffectName, info);
                });
            return this;
        }
    }
}
