/*
 * Reads and writes a dialog as JSON under save.dialog: header values, speaker slots, ignored flag
 * combinations and one object per node. Native node data and tagged texts are stored as Base64
 * blobs, flags as category, id, name, value and param objects, and editor data as a string map.
 * FromJson fills an empty dialog in a fixed order: speakers first, then each node built from its
 * registered constructor, then the ignores attached to the dialog or their parent node. Saving
 * writes ToJson to disk and, unless temporary, records the path, clears the changed mark and
 * notifies the plugin. Clone round-trips through the same JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlreRio
{
    /// <summary>
    /// The dialog file (.lsj): a JSON document with the dialog's header (UUID, category, speaker
    /// slots, ignored flag combinations) and its nodes, each with its kind, native values, flags,
    /// texts, child links and editor data (position, logical name).
    /// </summary>
    public partial class MDialog
    {
        private unsafe bool SaveToFileInternal(string filePath, bool regenerateUUIDs, string path, bool temp)
        {
            // New UUIDs are made before writing, so the file already holds them.
            if (regenerateUUIDs)
                RegenerateUUIDs();

            bool success;
            try
            {
                // The target folder is created first, so saving into a new folder works.
                string folder = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.WriteAllText(filePath, ToJson().ToString(Formatting.Indented));
                success = true;
            }
            catch (IOException)
            {
                success = false;
            }
            catch (UnauthorizedAccessException)
            {
                success = false;
            }

            // A temporary save only returns its result; FilePath, m_Changed and the notification
            // stay untouched. A failed normal save keeps the old path and changed mark but is
            // still reported.
            if (!temp)
            {
                if (success)
                {
                    SetFilePath(filePath);
                    m_Changed = false;
                }
                // The plugin interface is only notified while DialogPlugin has game imports.
                IDialogPluginInterface pluginInterface = DialogPlugin.GetGameImports() != null ? DialogPluginInterface : null;
                if (pluginInterface != null)
                    pluginInterface.SavedDialogTo(path, success);
            }
            return success;
        }

        private void RegenerateUUIDs()
        {
            Dictionary<string, string> mapping = new Dictionary<string, string>();
            // Fills mapping with the old and new node UUIDs for the call below.
            RegenerateUUIDs(ref mapping);
            // Jumps follow their targets.
            PostSerializing(mapping);
        }

        /// <summary>
        /// New UUIDs for the dialog and every node; links and ignores follow. The mapping gets
        /// each old node UUID with its new one.
        /// </summary>
        public virtual void RegenerateUUIDs(ref Dictionary<string, string> mapping)
        {
            // The dialog's own UUID changes too but is not put into the mapping, which only holds
            // node UUIDs.
            SetUUID(Guid.NewGuid().ToString());
            if (mapping == null)
                mapping = new Dictionary<string, string>();
            // Iterates over a copy, so the loop does not depend on m_DialogNodes staying unchanged
            // while UUIDs are regenerated.
            foreach (IBaseNodeProperties properties in new List<IBaseNodeProperties>(m_DialogNodes.Values))
            {
                string oldUUID = properties.UUID;
                properties.RegenerateUUID();
                // A mapping passed in keeps its earlier entries; an old UUID already present is
                // overwritten.
                mapping[oldUUID] = properties.UUID;
            }
            // Runs once, with the full mapping, after every node has its new UUID.
            RemapUUIDs(mapping);
        }

        /// <summary>Makes this (empty) dialog a copy of another one, with the same UUIDs and file.</summary>
        public virtual void Clone(IDialog source)
        {
            MDialog other = (MDialog)source;
            // Round-trips through JSON without asCopy, so UUIDs, nodes and flags come out as they
            // are in the source.
            FromJson((JObject)other.ToJson()["save"]["dialog"], false);
            SetFilePath(other.FilePath);
            m_ReadOnly = other.m_ReadOnly;
        }

        internal unsafe JObject ToJson()
        {
            JObject root = new JObject();
            root["UUID"] = UUID;
            // Without a native dialog the header falls back to an empty category and false.
            root["category"] = m_NativeDialog != null ? Category : "";
            root["automated"] = m_NativeDialog != null && Automated;
            root["nextNodeID"] = m_NextNodeID;

            JArray speakers = new JArray();
            foreach (MSpeakerList list in m_SpeakerList)
            {
                JArray ids = new JArray();
                // A slot with a null speaker list is saved with an empty array.
                if (list.m_Speakers != null)
                    foreach (MSpeaker speaker in list.m_Speakers)
                        ids.Add(new JObject { ["id"] = speaker.m_ID, ["name"] = speaker.m_DisplayName });
                speakers.Add(new JObject { ["slot"] = list.m_SpeakerSlotIndex, ["speakers"] = ids });
            }
            root["speakers"] = speakers;

            JArray ignores = new JArray();
            List<MDialogNode> allNodes = new List<MDialogNode>();
            GetNodes(allNodes);
            // Dialog-level and node-level ignores go into one array. The parent UUID, or "" for
            // the dialog's own ignores, lets FromJson put each one back.
            List<MInvalidFlagCombination> allIgnores = new List<MInvalidFlagCombination>(m_IgnoreInvalidFlagCombinations);
            foreach (MDialogNode node in allNodes)
                if (node.Properties.IgnoreInvalidFlagCombinations != null)
                    allIgnores.AddRange(node.Properties.IgnoreInvalidFlagCombinations);
            foreach (MInvalidFlagCombination combination in allIgnores)
                ignores.Add(new JObject { ["parent"] = combination.ParentNodeUUID ?? "", ["flags"] = FlagsToJson(combination.Flags) });
            root["ignoredFlagCombinations"] = ignores;

            JArray nodes = new JArray();
            foreach (MDialogNode node in allNodes)
                nodes.Add(NodeToJson(node));
            root["nodes"] = nodes;
            // Everything is wrapped as { save: { dialog: ... } }, the shape that LoadFromFile and
            // Clone read.
            return new JObject { ["save"] = new JObject { ["dialog"] = root } };
        }

        private static unsafe JObject NodeToJson(MDialogNode node)
        {
            INodeProperties properties = node.Properties;
            JObject json = new JObject();
            json["constructor"] = properties.ConstructionInfo;
            json["UUID"] = properties.UUID;
            json["ID"] = properties.ID;

            // The native node is saved as an opaque Base64 blob from LSDialogs.DialogNode.Save.
            LSDialogs.DialogNode* native = ((IBaseNodeProperties)properties).NativeNode;
            if (native != null)
                json["native"] = Convert.ToBase64String(LSDialogs.DialogNode.Save(native));

            // Flags and context exist only on default properties, and tagged texts only on tagged
            // ones; other node kinds skip them.
            MDefaultDialogNodeProperties defaults = properties as MDefaultDialogNodeProperties;
            if (defaults != null)
            {
                json["flagsSet"] = FlagsToJson(defaults.FlagsSetCollection.GetFlags());
                json["flagsChecked"] = FlagsToJson(defaults.FlagsCheckedCollection.GetFlags());
                json["context"] = defaults.NodeContext ?? "";
            }
            MBaseTaggedNodeProperties tagged = properties as MBaseTaggedNodeProperties;
            if (tagged != null)
                json["taggedTexts"] = Convert.ToBase64String(TaggedTextSerializer.Write(tagged.TaggedTexts));

            SortedDictionary<string, string> editorData = new SortedDictionary<string, string>();
            // The node writes its own editor data, such as position and logical name, into the
            // sorted map, which is saved as one JSON object.
            node.SerializeToMap(editorData);
            JObject editor = new JObject();
            foreach (KeyValuePair<string, string> entry in editorData)
                editor[entry.Key] = entry.Value;
            json["editorData"] = editor;
            return json;
        }

        private static JArray FlagsToJson(MFlagSet set)
        {
            JArray flags = new JArray();
            if (set == null)
                return flags;
            // Writes one object per flag, labelled with its category's name; a null param is
            // written as null.
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
                foreach (IFlag flag in category.Value)
                    flags.Add(new JObject
                    {
                        ["category"] = category.Key.Name,
                        ["id"] = flag.Id,
                        ["name"] = flag.Name,
                        ["value"] = flag.CheckValue,
                        ["param"] = flag.ParamValue != null ? JToken.FromObject(flag.ParamValue) : null,
                    });
            return flags;
        }

        private void FlagsFromJson(JArray flags, MFlagCollection collection)
        {
            if (flags == null)
                return;
            foreach (JObject flag in flags)
            {
                // The category is looked up in the collection first, then in the flag manager;
                // flags of an unknown category are skipped.
                MFlagDescription category = collection.GetFlagDescription((string)flag["category"]) ?? m_FlagManager.GetFlagCategory((string)flag["category"]);
                if (category == null)
                    continue;
                collection.AddFlagCategory(category);
                MFlagData data = new MFlagData((string)flag["id"], (string)flag["name"], (bool)flag["value"]);
                JToken param = flag["param"];
                // Only an integer param is kept, wrapped in MValueTypeWrapper<int>; any other
                // param becomes null.
                if (category.HasExtraParam)
                {
                    ICloneable value = param != null && param.Type == JTokenType.Integer ? (ICloneable)new MValueTypeWrapper<int>((int)param) : null;
                    collection.AddFlag(category, data, value, new MDialogConversionContext(this));
                }
                else
                {
                    collection.AddFlag(category, data, new MDialogConversionContext(this));
                }
                // The flag is also registered with the flag manager's category, with its value
                // forced to true.
                m_FlagManager.AddFlagToCategory(category, new MFlagData(data.Id, data.Name, true));
            }
        }

        private MFlagSet FlagSetFromJson(JArray flags)
        {
            MFlagCollection collection = new MFlagCollection();
            FlagsFromJson(flags, collection);
            // Fills a throwaway collection and returns its set.
            return collection.GetFlags();
        }

        /// <summary>Reads a dialog file into this (empty) dialog; returns null or the problem.</summary>
        internal string LoadFromFile(string path)
        {
            JObject root;
            try
            {
                // Editor paths use '\' (they are normalised that way); the file system may not.
                root = JObject.Parse(File.ReadAllText(path.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
            }
            catch (IOException e)
            {
                // Read and parse errors come back as the message instead of being thrown.
                return e.Message;
            }
            catch (JsonException e)
            {
                return e.Message;
            }
            // A file without save.dialog is rejected before anything in this dialog is changed.
            JObject dialog = root["save"] != null ? (JObject)root["save"]["dialog"] : null;
            if (dialog == null)
                return "not a dialog file";
            string error = FromJson(dialog, false);
            if (error == null)
                SetFilePath(path);
            return error;
        }

        /// <summary>Fills this dialog from its JSON; with asCopy the nodes get new UUIDs.</summary>
        internal unsafe string FromJson(JObject dialog, bool asCopy)
        {
            // Without a native dialog the header values are not applied. With asCopy the dialog
            // gets a fresh UUID instead of the stored one.
            if (m_NativeDialog != null)
            {
                SetUUID(asCopy ? Guid.NewGuid().ToString() : (string)dialog["UUID"]);
                LSDialogs.Dialog.SetCategory(m_NativeDialog, (string)dialog["category"]);
                LSDialogs.Dialog.SetAutomated(m_NativeDialog, (bool?)dialog["automated"] ?? false);
            }

            List<MSpeakerList> speakers = new List<MSpeakerList>();
            // Each slot becomes an MSpeakerList holding its index and each speaker's id and
            // display name.
            foreach (JObject slot in (JArray)dialog["speakers"] ?? new JArray())
            {
                MSpeakerList list = new MSpeakerList();
                list.m_SpeakerSlotIndex = (int)slot["slot"];
                list.m_Speakers = new List<MSpeaker>();
                foreach (JObject speaker in (JArray)slot["speakers"])
                {
                    MSpeaker entry;
                    entry.m_ID = (string)speaker["id"];
                    entry.m_DisplayName = (string)speaker["name"];
                    list.m_Speakers.Add(entry);
                }
                speakers.Add(list);
            }
            SetNativeSpeakers(speakers);

            // Starts from the stored nextNodeID, or 0 if it is absent, and is raised by the node
            // IDs below.
            uint maxID = (uint?)dialog["nextNodeID"] ?? 0;
            List<MDialogNode> created = new List<MDialogNode>();
            foreach (JObject json in (JArray)dialog["nodes"] ?? new JArray())
            {
                string constructor = (string)json["constructor"];
                IDialogNodeConstructionInfo info = MDialogNodeFactory.GetInstance().GetRegisteredNodeInfo(constructor);
                // Stops at the first unknown constructor; nodes added before it stay in the
                // dialog.
                if (info == null)
                    return "unknown node kind \"" + constructor + "\"";
                MDialogNode node = info.CreateInstance(this, true);
                INodeProperties properties = node.Properties;
                if (json["native"] != null)
                {
                    // The stored blob is loaded and copied onto the native node the new properties
                    // already own; a node without one ignores the blob.
                    LSDialogs.DialogNode* native = LSDialogs.DialogNode.Load(Convert.FromBase64String((string)json["native"]));
                    LSDialogs.DialogNode* target = ((IBaseNodeProperties)properties).NativeNode;
                    if (target != null)
                        LSDialogs.DialogNode.CopyTo(native, target);
                }
                properties.ID = (string)json["ID"];
                MDefaultDialogNodeProperties defaults = properties as MDefaultDialogNodeProperties;
                if (defaults != null)
                {
                    FlagsFromJson((JArray)json["flagsSet"], defaults.FlagsSetCollection);
                    FlagsFromJson((JArray)json["flagsChecked"], defaults.FlagsCheckedCollection);
                    // A missing context reads as an empty string, the same value ToJson writes.
                    defaults.NodeContext = (string)json["context"] ?? "";
                }
                MBaseTaggedNodeProperties tagged = properties as MBaseTaggedNodeProperties;
                if (tagged != null && json["taggedTexts"] != null)
                {
                    tagged.TaggedTexts = TaggedTextSerializer.Read(Convert.FromBase64String((string)json["taggedTexts"]));
                    foreach (MTaggedText text in tagged.TaggedTexts)
                        foreach (string tag in text.ReferencedTags)
                            MarkTagAsUsed(tag);
                }
                JObject editor = json["editorData"] as JObject;
                if (editor != null)
                {
                    SortedDictionary<string, string> map = new SortedDictionary<string, string>();
                    foreach (KeyValuePair<string, JToken> entry in editor)
                        map[entry.Key] = (string)entry.Value;
                    node.SerializeFromMap(map);
                }
                uint number;
                // IDs of the form N followed by a number raise the counter. A stored nextNodeID of
                // 10 and a node "N12" give 12, while "X3" or a bare "N" leave it unchanged.
                if (properties.ID != null && properties.ID.StartsWith("N") && uint.TryParse(properties.ID.Substring(1), out number))
                    maxID = Math.Max(maxID, number);
                created.Add(node);
                AddNode(node);
            }
            m_NextNodeID = maxID;

            // Nodes were added above before the ignores are read, so GetNodeByUUID can find their
            // parents.
            foreach (JObject ignore in (JArray)dialog["ignoredFlagCombinations"] ?? new JArray())
            {
                MInvalidFlagCombination combination = new MInvalidFlagCombination(this);
                combination.ParentNodeUUID = (string)ignore["parent"];
                combination.Flags = FlagSetFromJson((JArray)ignore["flags"]);
                combination.Ignore = true;
                // An empty parent marks a dialog-level ignore; an ignore whose parent node is
                // missing is dropped.
                if (string.IsNullOrEmpty(combination.ParentNodeUUID))
                    m_IgnoreInvalidFlagCombinations.Add(combination);
                else
                {
                    MDialogNode parent = GetNodeByUUID(combination.ParentNodeUUID);
                    if (parent != null)
                        parent.Properties.IgnoreInvalidFlagCombinations.Add(combination);
                }
            }

            // New UUIDs are made only after the ignores are attached, so parents are found by the
            // UUIDs stored in the file.
            if (asCopy)
                RegenerateUUIDs();

            bool hasPositions = false;
            foreach (JObject json in (JArray)dialog["nodes"] ?? new JArray())
                hasPositions |= json["editorData"] != null && json["editorData"]["position"] != null;
            // Layout is requested only when no node has a position in its editorData.
            m_NeedsLayout = !hasPositions;
            return null;
        }
    }
}
