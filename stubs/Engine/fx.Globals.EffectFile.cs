using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

// Stand-in for the engine's effect files: an effect resource's source is the compiled effect, the
// document that the effect compiler writes (save > region "Effect" > node "root" with its Duration
// and its EffectComponents), read and written through the stand-in's serializer
// (ls.Globals.ObjectVisitor_Read/Write, one row a line). Loading makes the effect's components, the
// modules that expose attributes (node "Module" with one "FullName" node per attribute) and these
// attributes: named by their property's AttributeName, with one value per "Parameter" node of the
// property, or the property's own Value (a fixed function's offset). Saving writes the values back
// into the file.
namespace fx
{
    public static unsafe partial class Globals
    {
        /// <summary>
        /// The memory of each effect's components, modules, attributes and their names.
        /// </summary>
        private static readonly Dictionary<IntPtr, List<IntPtr>> s_EffectMemory = new Dictionary<IntPtr, List<IntPtr>>();

        private static void LoadEffectFile(Effect* effect, ls.EffectResource* resource)
        {
            XElement root = EffectRoot(ReadEffectFile(resource));
            if (root == null)
                return;
            float duration = ParseFloat(Value(root, "Duration"));
            if (duration > 0.0f)
                effect->mDuration = duration;

            List<XElement> components = Components(root);
            effect->mComponents = (lsfx.Component*)Alloc(effect, sizeof(lsfx.Component) * components.Count);
            effect->mComponentCount = components.Count;
            for (int i = 0; i < components.Count; ++i)
            {
                lsfx.Component* component = effect->mComponents + i;
                component->Name = Name(effect, (string)Value(components[i], "Name"));
                List<XElement> modules = Modules(components[i]);
                component->Modules = (lsfx.Module*)Alloc(effect, sizeof(lsfx.Module) * modules.Count);
                component->ModuleCount = modules.Count;
                for (int j = 0; j < modules.Count; ++j)
                {
                    lsfx.Module* module = component->Modules + j;
                    module->Name = Name(effect, (string)Value(modules[j], "Name"));
                    List<KeyValuePair<string, XElement>> attributes = Attributes(components[i], modules[j]);
                    module->Attributes = (lsfx.ModuleAttribute*)Alloc(effect, sizeof(lsfx.ModuleAttribute) * attributes.Count);
                    module->AttributeCount = attributes.Count;
                    for (int k = 0; k < attributes.Count; ++k)
                        LoadAttribute(effect, module->Attributes + k, attributes[k].Key, attributes[k].Value);
                }
            }
        }

        private static void LoadAttribute(Effect* effect, lsfx.ModuleAttribute* attribute, string objectName, XElement property)
        {
            string name = property != null ? (string)Value(property, "AttributeName") : null;
            attribute->Name = Name(effect, string.IsNullOrEmpty(name) ? objectName : name);
            List<XElement> parameters = property != null ? Nodes(property, "Parameter").ToList() : new List<XElement>();
            attribute->ParameterCount = parameters.Count;
            attribute->ParameterNames = (ls.FixedString**)Alloc(effect, sizeof(ls.FixedString*) * parameters.Count);
            attribute->ParameterValues = (float*)Alloc(effect, sizeof(float) * parameters.Count);
            for (int p = 0; p < parameters.Count; ++p)
            {
                attribute->ParameterNames[p] = Name(effect, (string)Value(parameters[p], "Name"));
                attribute->ParameterValues[p] = ParseFloat(Value(parameters[p], "Value"));
            }
            // The parameters of an attribute share their default value.
            attribute->DefaultValue = parameters.Count > 0 ? attribute->ParameterValues[0] : ParseFloat(property != null ? ValueOf(property) : null);
            attribute->Value = attribute->DefaultValue;
        }

        /// <summary>
        /// Writes the values of the effect's attributes into the file, in the order they were read.
        /// </summary>
        private static void SaveEffectFile(Effect* effect, ls.EffectResource* resource)
        {
            XDocument document = ReadEffectFile(resource);
            XElement root = EffectRoot(document);
            if (root == null)
                return;
            List<XElement> components = Components(root);
            for (int i = 0; i < components.Count && i < effect->mComponentCount; ++i)
            {
                lsfx.Component* component = effect->mComponents + i;
                List<XElement> modules = Modules(components[i]);
                for (int j = 0; j < modules.Count && j < component->ModuleCount; ++j)
                {
                    lsfx.Module* module = component->Modules + j;
                    List<KeyValuePair<string, XElement>> attributes = Attributes(components[i], modules[j]);
                    for (int k = 0; k < attributes.Count && k < module->AttributeCount; ++k)
                    {
                        lsfx.ModuleAttribute* attribute = module->Attributes + k;
                        XElement property = attributes[k].Value;
                        if (property == null)
                            continue;
                        List<XElement> parameters = Nodes(property, "Parameter").ToList();
                        if (parameters.Count == 0)
                            SetFloat(ValueOf(property), attribute->Value);
                        for (int p = 0; p < parameters.Count && p < attribute->ParameterCount; ++p)
                            SetFloat(Value(parameters[p], "Value"), attribute->ParameterValues[p]);
                    }
                }
            }
            string text = (document.Declaration != null ? document.Declaration + "\n" : string.Empty) + document.Root;
            ls.Globals.ObjectVisitor_Write(null, EffectFile(resource), text.Split('\n').Select(line => new[] { line.TrimEnd('\r') }).ToList());
        }

        private static string EffectFile(ls.EffectResource* resource)
        {
            return resource != null ? new string(ls.Globals.Record(&resource->Resource).Source) : null;
        }

        private static XDocument ReadEffectFile(ls.EffectResource* resource)
        {
            string file = EffectFile(resource);
            List<string[]> rows = string.IsNullOrEmpty(file) ? null : ls.Globals.ObjectVisitor_Read(null, file);
            if (rows == null || rows.Count == 0)
                return null;
            try
            {
                return XDocument.Parse(string.Join("\n", rows.Select(row => string.Join("\t", row))));
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static XElement EffectRoot(XDocument document)
        {
            if (document == null || document.Root == null)
                return null;
            return document.Root.Elements("region").Where(r => (string)r.Attribute("id") == "Effect").Elements("node").FirstOrDefault();
        }

        private static List<XElement> Components(XElement root)
        {
            return Nodes(root, "EffectComponents").SelectMany(n => Nodes(n, "EffectComponent")).ToList();
        }

        private static List<XElement> Modules(XElement component)
        {
            return Nodes(component, "Modules").SelectMany(n => Nodes(n, "Module")).ToList();
        }

        /// <summary>
        /// The exposed attributes of the module: the full name of each and the component's property
        /// node of that name (null when there is none).
        /// </summary>
        private static List<KeyValuePair<string, XElement>> Attributes(XElement component, XElement module)
        {
            List<XElement> properties = Nodes(component, "Properties").SelectMany(n => Nodes(n, "Property")).ToList();
            return Nodes(module, "FullName").Select(n => (string)Value(n, "Object")).Select(fullName =>
                new KeyValuePair<string, XElement>(fullName, properties.FirstOrDefault(p => (string)Value(p, "FullName") == fullName))).ToList();
        }

        private static IEnumerable<XElement> Nodes(XElement node, string id)
        {
            return node.Elements("children").Elements("node").Where(n => (string)n.Attribute("id") == id);
        }

        private static XAttribute Value(XElement node, string id)
        {
            XElement attribute = node.Elements("attribute").FirstOrDefault(a => (string)a.Attribute("id") == id);
            return attribute != null ? attribute.Attribute("value") : null;
        }

        /// <summary>
        /// Where a property without parameters keeps its value: its Value, or for a fixed function
        /// (a FunctionType with coefficients) the offset the function starts from or swings
        /// around: B of a linear A*t+B, C of a quadratic A*t*t+B*t+C, D of a periodic
        /// A*sin(B*t+C)+D.
        /// </summary>
        private static XAttribute ValueOf(XElement property)
        {
            XAttribute functionType = Value(property, "FunctionType");
            if (functionType == null)
                return Value(property, "Value");
            switch (functionType.Value)
            {
                case "0": return Value(property, "B");
                case "1": return Value(property, "C");
                case "2": return Value(property, "D");
                default: return null;
            }
        }

        private static float ParseFloat(XAttribute value)
        {
            float result;
            return value != null && float.TryParse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0f;
        }

        private static void SetFloat(XAttribute value, float number)
        {
            if (value != null)
                value.Value = number.ToString("R", CultureInfo.InvariantCulture);
        }

        private static ls.FixedString* Name(Effect* effect, string name)
        {
            ls.FixedString* result = (ls.FixedString*)Alloc(effect, sizeof(ls.FixedString));
            result->mData = (sbyte*)Marshal.StringToHGlobalAnsi(name ?? string.Empty);
            Remember(effect, (IntPtr)result->mData);
            return result;
        }

        private static void* Alloc(Effect* effect, int size)
        {
            IntPtr memory = Marshal.AllocHGlobal(Math.Max(size, 1));
            for (int i = 0; i < size; ++i)
                ((byte*)memory)[i] = 0;
            Remember(effect, memory);
            return (void*)memory;
        }

        private static void Remember(Effect* effect, IntPtr memory)
        {
            List<IntPtr> memories;
            if (!s_EffectMemory.TryGetValue((IntPtr)effect, out memories))
                s_EffectMemory[(IntPtr)effect] = memories = new List<IntPtr>();
            memories.Add(memory);
        }

        private static void FreeEffectMemory(Effect* effect)
        {
            List<IntPtr> memories;
            if (!s_EffectMemory.TryGetValue((IntPtr)effect, out memories))
                return;
            s_EffectMemory.Remove((IntPtr)effect);
            memories.ForEach(Marshal.FreeHGlobal);
        }
    }
}
