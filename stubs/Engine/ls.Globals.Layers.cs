using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Stand-in for the engine's layer manager: the layers of the loaded level (each under its parent,
// with its name, colour and hidden, locked and expanded flags) and the layers each template of the
// level is in, outermost first. They are kept with the level's data, in Layers.lsx beside the
// level's template bank (rows as the object visitor writes them), and read when the level loads;
// a level without that file has no layers.
namespace ls
{
    public class Layer
    {
        public Guid Parent;
        public string Name = string.Empty;
        public int Color;
        public bool Hidden;
        public bool Locked;
        public bool Expanded = true;
    }

    public static unsafe partial class Globals
    {
        private static readonly Dictionary<Guid, Layer> s_Layers = new Dictionary<Guid, Layer>();
        private static readonly Dictionary<Guid, List<Guid>> s_TemplateLayers = new Dictionary<Guid, List<Guid>>();
        private static string s_LayersFile;

        /// <summary>
        /// The layers of the loaded level, by id.
        /// </summary>
        public static Dictionary<Guid, Layer> LayerManager_GetLayers()
        {
            return s_Layers;
        }

        /// <summary>
        /// The layers each template of the loaded level is in, by the template's id.
        /// </summary>
        public static Dictionary<Guid, List<Guid>> LayerManager_GetTemplateLayers()
        {
            return s_TemplateLayers;
        }

        /// <summary>
        /// Reads the layers of the level whose templates are in the bank (none without a bank).
        /// </summary>
        public static void LayerManager_Load(string levelTemplateBank)
        {
            s_Layers.Clear();
            s_TemplateLayers.Clear();
            s_LayersFile = levelTemplateBank != null ? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(levelTemplateBank.Replace('\\', System.IO.Path.DirectorySeparatorChar)), "Layers.lsx") : null;
            List<string[]> rows = s_LayersFile != null ? ObjectVisitor_Read(null, s_LayersFile) : null;
            foreach (string[] row in rows ?? new List<string[]>())
            {
                if (row[0] == "Layer")
                {
                    s_Layers[new Guid(row[1])] = new Layer
                    {
                        Parent = new Guid(row[2]), Name = row[3], Color = int.Parse(row[4], CultureInfo.InvariantCulture),
                        Hidden = bool.Parse(row[5]), Locked = bool.Parse(row[6]), Expanded = bool.Parse(row[7])
                    };
                }
                else if (row[0] == "Template")
                {
                    s_TemplateLayers[new Guid(row[1])] = row.Skip(2).Select(layer => new Guid(layer)).ToList();
                }
            }
        }

        /// <summary>
        /// Writes the loaded level's layers and the layers of its templates; while no level's
        /// layers are loaded there is nothing to write.
        /// </summary>
        public static bool LayerManager_Save(Guid[] layers, bool localData)
        {
            if (s_LayersFile == null)
                return true;
            List<string[]> rows = new List<string[]>();
            foreach (KeyValuePair<Guid, Layer> layer in s_Layers)
            {
                rows.Add(new[] { "Layer", layer.Key.ToString(), layer.Value.Parent.ToString(), layer.Value.Name, layer.Value.Color.ToString(CultureInfo.InvariantCulture),
                    layer.Value.Hidden.ToString(), layer.Value.Locked.ToString(), layer.Value.Expanded.ToString() });
            }
            foreach (KeyValuePair<Guid, List<Guid>> template in s_TemplateLayers)
                rows.Add(new[] { "Template", template.Key.ToString() }.Concat(template.Value.Select(layer => layer.ToString())).ToArray());
            return ObjectVisitor_Write(null, s_LayersFile, rows);
        }
    }
}
