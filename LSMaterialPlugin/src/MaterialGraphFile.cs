using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using MaterialGenerator;
using NodeGraph;

namespace LSMaterialPlugin
{
    /// <summary>
    /// Saves and loads a material node graph: the nodes with their connectors and connections,
    /// written by their data contracts (the connections refer to the connectors, so object
    /// references are kept).
    /// </summary>
    public static class MaterialGraphFile
    {
        public const string FileFilter = "Material graph (*.lsmg)|*.lsmg|All files (*.*)|*.*";

        static DataContractSerializer CreateSerializer()
        {
            List<Type> knownTypes = typeof(MaterialFragmentNode).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(Node).IsAssignableFrom(t))
                .ToList();
            knownTypes.Add(typeof(ShaderVariable));

            var settings = new DataContractSerializerSettings
            {
                KnownTypes = knownTypes,
                PreserveObjectReferences = true,
                MaxItemsInObjectGraph = int.MaxValue,
            };
            return new DataContractSerializer(typeof(List<Node>), settings);
        }

        public static void Save(string path, IEnumerable<Node> nodes)
        {
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
                CreateSerializer().WriteObject(writer, nodes.ToList());
        }

        public static List<Node> Load(string path)
        {
            using (XmlReader reader = XmlReader.Create(path))
                return (List<Node>)CreateSerializer().ReadObject(reader);
        }
    }
}
