using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;

// Stand-in for the engine's texture atlas functions: an atlas is its list of entries (name and
// image file), read from and written to a plain XML file of entries.
namespace ls
{
    public static unsafe partial class Globals
    {
        private static readonly List<Dictionary<string, string>> s_Atlases = new List<Dictionary<string, string>>();

        public static TextureAtlas* TextureAtlas_Create()
        {
            TextureAtlas* atlas = (TextureAtlas*)Marshal.AllocHGlobal(sizeof(TextureAtlas));
            *(int*)atlas = s_Atlases.Count;
            s_Atlases.Add(new Dictionary<string, string>());
            return atlas;
        }

        private static Dictionary<string, string> Entries(TextureAtlas* atlas)
        {
            return s_Atlases[*(int*)atlas];
        }

        /// <summary>
        /// Reads the entries of the file; null when it can't be read.
        /// </summary>
        public static TextureAtlas* TextureAtlas_Load(string file)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(file);
            }
            catch (Exception)
            {
                return null;
            }
            TextureAtlas* atlas = TextureAtlas_Create();
            foreach (XElement entry in document.Root.Elements("entry"))
            {
                Entries(atlas)[(string)entry.Attribute("name")] = (string)entry.Attribute("file");
            }
            return atlas;
        }

        public static bool TextureAtlas_Save(TextureAtlas* atlas, string file)
        {
            XElement root = new XElement("atlas");
            foreach (KeyValuePair<string, string> entry in Entries(atlas))
            {
                root.Add(new XElement("entry", new XAttribute("name", entry.Key), new XAttribute("file", entry.Value)));
            }
            try
            {
                new XDocument(root).Save(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void TextureAtlas_AddEntry(TextureAtlas* atlas, string name, string file)
        {
            Entries(atlas)[name] = file;
        }

        public static void TextureAtlas_RemoveEntry(TextureAtlas* atlas, string name)
        {
            Entries(atlas).Remove(name);
        }

        /// <summary>
        /// The entries of the atlas: name and image file.
        /// </summary>
        public static Dictionary<string, string> TextureAtlas_GetEntries(TextureAtlas* atlas)
        {
            return new Dictionary<string, string>(Entries(atlas));
        }

        /// <summary>
        /// The entry (icon) names of every atlas the engine holds.
        /// </summary>
        public static List<string> TextureAtlas_GetAllEntryNames()
        {
            List<string> names = new List<string>();
            foreach (Dictionary<string, string> atlas in s_Atlases)
                names.AddRange(atlas.Keys);
            return names;
        }
    }
}
