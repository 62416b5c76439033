/*
 * Reads, writes and instantiates dialog templates stored as JSON. A template file holds a
 * "template" object, with a name and a flat "params" list of variable/category/flag entries, and a
 * "dialog" object. Load groups the flat list by variable, Save flattens the caller's grouping back
 * into it, and GetTemplateParameters reports one entry per variable. Instantiate works on a deep
 * copy of the stored dialog JSON, renames the matching flags, parses the result into a new
 * MDialog, and stamps each node with the template name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlreRio
{
    /// <summary>
    /// A dialog template file: a dialog plus its parameters. Each parameter is a variable name
    /// with the flags (category and name) it stands for; instantiating replaces those flags by
    /// the flags named by the values given for the variables.
    /// </summary>
    public partial class MDialogTemplate
    {
        private string m_Name = "";
        private JObject m_Dialog;
        /// <summary>
        /// Maps each variable name to the flags it stands for, in file order; only Load fills it.
        /// </summary>
        private readonly Dictionary<string, List<MTemplateParamInfo>> m_Params = new Dictionary<string, List<MTemplateParamInfo>>();

        public string Name
        {
            get { return m_Name; }
        }

        public static unsafe MDialogTemplate Load(string fileName)
        {
            JObject root;
            try
            {
                // An unreadable file or malformed JSON gives null rather than an exception; other
                // exception types are not caught.
                root = JObject.Parse(File.ReadAllText(fileName));
            }
            catch (IOException)
            {
                return null;
            }
            catch (JsonException)
            {
                return null;
            }
            // Both top-level sections must be JSON objects, or the file is not treated as a
            // template.
            if (!(root["template"] is JObject) || !(root["dialog"] is JObject))
                return null;
            MDialogTemplate template = new MDialogTemplate((TelnoDor.Template*)null);
            template.m_Name = (string)root["template"]["name"] ?? "";
            template.m_Dialog = (JObject)root["dialog"];
            // A missing params array counts as empty. Entries that share a variable end up in one
            // list: two entries for "Hero" with flags A and B give m_Params["Hero"] = [A, B].
            foreach (JObject param in (JArray)root["template"]["params"] ?? new JArray())
            {
                string variable = (string)param["variable"];
                List<MTemplateParamInfo> flags;
                if (!template.m_Params.TryGetValue(variable, out flags))
                {
                    flags = new List<MTemplateParamInfo>();
                    template.m_Params[variable] = flags;
                }
                flags.Add(new MTemplateParamInfo((string)param["category"], (string)param["flag"]));
            }
            return template;
        }

        public static bool Save(MDialog dialog, string filePath, string templateName, bool exportText, Dictionary<string, List<MTemplateParamInfo>> paramReplacements)
        {
            // Only the dialog part of the dialog's JSON save is kept.
            JObject dialogJson = (JObject)dialog.ToJson()["save"]["dialog"];
            if (!exportText)
            {
                // Without text export, every node loses its taggedTexts, so the template keeps
                // structure and flags but no lines.
                foreach (JObject node in (JArray)dialogJson["nodes"])
                    node.Remove("taggedTexts");
            }
            JArray parameters = new JArray();
            // Each flag of a variable becomes its own param entry that repeats the variable name,
            // which is the shape Load groups back.
            foreach (KeyValuePair<string, List<MTemplateParamInfo>> param in paramReplacements)
                foreach (MTemplateParamInfo info in param.Value)
                    parameters.Add(new JObject { ["variable"] = param.Key, ["category"] = info.m_FlagCategory, ["flag"] = info.m_FlagName });
            JObject root = new JObject
            {
                ["template"] = new JObject { ["name"] = templateName, ["params"] = parameters },
                ["dialog"] = dialogJson,
            };
            try
            {
                File.WriteAllText(filePath, root.ToString(Formatting.Indented));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// One entry per variable: its name, with the flag category when all its flags share one
        /// (the value is then a flag of that category), else none (free text).
        /// </summary>
        public virtual void GetTemplateParameters(List<MTemplateParamInfo> out_params)
        {
            foreach (KeyValuePair<string, List<MTemplateParamInfo>> param in m_Params)
            {
                // The category starts as the first flag's and becomes "" once any flag differs.
                // Flags in Q, Q, R give ""; flags in Q, Q give Q; a variable without flags gives
                // "".
                string category = param.Value.Count > 0 ? param.Value[0].m_FlagCategory : "";
                foreach (MTemplateParamInfo info in param.Value)
                    if (info.m_FlagCategory != category)
                        category = "";
                // The variable name goes into the flag-name slot, and Instantiate looks the
                // variable up by that slot.
                out_params.Add(new MTemplateParamInfo(category, param.Key));
            }
        }

        /// <summary>A new dialog from the template (new UUIDs), with the parameters' flags renamed to the values.</summary>
        public virtual IDialog Instantiate(Dictionary<MTemplateParamInfo, string> paramValues)
        {
            // The stored JSON is cloned, so instantiating never changes the template and every
            // call starts from the same flags.
            JObject dialogJson = (JObject)m_Dialog.DeepClone();
            foreach (KeyValuePair<MTemplateParamInfo, string> value in paramValues)
            {
                List<MTemplateParamInfo> flags;
                // Empty values, and keys whose flag name is not a known variable, are skipped;
                // those flags stay as they are in the template.
                if (string.IsNullOrEmpty(value.Value) || !m_Params.TryGetValue(value.Key.m_FlagName, out flags))
                    continue;
                // Both the set and the checked flag lists of every node are scanned. A flag that
                // matches any category/name pair of the variable gets the value as both its name
                // and its id.
                foreach (JObject node in (JArray)dialogJson["nodes"])
                    foreach (string set in new[] { "flagsSet", "flagsChecked" })
                        foreach (JObject flag in (JArray)node[set] ?? new JArray())
                            foreach (MTemplateParamInfo info in flags)
                                if ((string)flag["category"] == info.m_FlagCategory && (string)flag["name"] == info.m_FlagName)
                                {
                                    flag["name"] = value.Value;
                                    flag["id"] = value.Value;
                                }
            }
            MDialog dialog = new MDialog(true);
            // FromJson returns an error text or null; on an error the partly built dialog is
            // disposed and null is returned.
            string error = dialog.FromJson(dialogJson, true);
            if (error != null)
            {
                dialog.Dispose();
                return null;
            }
            List<MDialogNode> nodes = new List<MDialogNode>();
            dialog.GetNodes(nodes);
            // Every node records the name of the template it came from.
            foreach (MDialogNode node in nodes)
                node.SourceTemplate = m_Name;
            return dialog;
        }
    }
}
