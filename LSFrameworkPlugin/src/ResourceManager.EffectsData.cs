/*
 * Writes an XML file that lists every effect resource the manager holds. EffectsDataFile picks the
 * target path from the active module. GenerateEffectsData filters and sorts the manager's
 * resources, builds a save/region/node tree with AddAttribute filling each effect's children, and
 * saves the tree to that path.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AlnoTix;

namespace DortaLor
{
    public partial class ResourceManager
    {
        /// <summary>
        /// The effects data file of the active module (EffectsData.lsx, beside its Content folder).
        /// </summary>
        public static string EffectsDataFile
        {
            get
            {
                // With no mod manager, or no active mod, the folder falls back to "Main", so the
                // path never uses a null folder.
                MModule active = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
                string module = active != null ? active.Folder : "Main";
                // A null GameDataPath becomes an empty segment, which Path.Combine skips, so the
                // result is a relative path such as Public\Main\EffectsData.lsx. With data path
                // Data and mod folder MyMod it gives Data\Public\MyMod\EffectsData.lsx.
                return System.IO.Path.Combine(ToolFramework.Instance.GameDataPath ?? string.Empty, "Public", module, "EffectsData.lsx");
            }
        }

        /// <summary>
        /// Writes the effects data file: one node per effect resource with its id, name and
        /// source file, ordered by name.
        /// </summary>
        public void GenerateEffectsData()
        {
            List<EffectResource> effects = new List<EffectResource>();
            foreach (Resource resource in GetResources().Values)
            {
                // The as-cast skips resources that are not effects instead of throwing.
                EffectResource effect = resource as EffectResource;
                if (effect != null)
                    effects.Add(effect);
            }
            // The comparison is ordinal and case-insensitive, so "fxA" sorts before "FXb".
            // List.Sort is not stable, so effects with equal names can come out in either order.
            effects.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));

            XmlDocument document = new XmlDocument();
            XmlElement save = document.CreateElement("save");
            document.AppendChild(save);
            XmlElement region = document.CreateElement("region");
            region.SetAttribute("id", "EffectsData");
            save.AppendChild(region);
            XmlElement root = document.CreateElement("node");
            root.SetAttribute("id", "root");
            region.AppendChild(root);
            XmlElement children = document.CreateElement("children");
            root.AppendChild(children);
            foreach (EffectResource effect in effects)
            {
                XmlElement node = document.CreateElement("node");
                node.SetAttribute("id", "Effect");
                AddAttribute(document, node, "UUID", effect.GUID.ToString());
                AddAttribute(document, node, "Name", effect.Name);
                // A null source file is written as an empty value, so every Effect node always has
                // all three attributes.
                AddAttribute(document, node, "SourceFile", effect.SourceFile ?? string.Empty);
                children.AppendChild(node);
            }

            string file = EffectsDataFile;
            // Save throws when the folder is missing, as it is for a new module, so the folder is
            // created first. An existing folder is left as it is, and Save replaces any existing
            // file.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            document.Save(file);
        }

        /// <summary>
        /// Each attribute is its own child element carrying id and value attributes, appended in
        /// call order.
        /// </summary>
        private static void AddAttribute(XmlDocument document, XmlElement node, string id, string value)
        {
            XmlElement attribute = document.CreateElement("attribute");
            attribute.SetAttribute("id", id);
            attribute.SetAttribute("value", value);
            node.AppendChild(attribute);
        }
    }
}
