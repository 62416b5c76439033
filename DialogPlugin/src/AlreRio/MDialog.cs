/*
 * Wraps a native dialog, reached through an unmanaged pointer, together with a managed map of node
 * properties keyed by UUID, and keeps the two in step as nodes are added. Property setters write
 * through to the native dialog only while that pointer is set, then raise DialogPropertyChanged
 * with the old and new values. Speaker list changes are pushed to every node. Flag definitions go
 * through the flag manager, and invalid flag combinations are found by walking parent and child
 * nodes. SaveToFile checks the structure and write access before handing off to the internal save,
 * and Dispose releases the handle, the nodes and the native pointer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using BelraLor;
using DortaLor;
using AlnoTix;
using Path = BelraLor.Path;

namespace AlreRio
{
    public partial class MDialog : IDialog, IDisposable
    {
        /// <summary>
        /// Handle released in Release when allocated, so disposing the dialog frees it once.
        /// </summary>
        protected GCHandle m_GCHandle;
        private MDialogTagManager m_TagManager;
        private MDialogFlagManager m_FlagManager;
        /// <summary>
        /// Node properties keyed by UUID string. GetNodeByUUID, GetNodes and other members cast
        /// each value to INodeProperties to reach the owning MDialogNode.
        /// </summary>
        private Dictionary<string, IBaseNodeProperties> m_DialogNodes;
        private bool m_ReadOnly;
        /// <summary>
        /// Native dialog pointer. Several getters and setters check it for null, and Release sets
        /// it back to null.
        /// </summary>
        private unsafe LSDialogs.Dialog* m_NativeDialog;
        private bool m_NeedsLayout;
        private bool m_Changed;
        /// <summary>
        /// Counter behind GetNextNodeID. It only grows, so IDs from one dialog instance do not
        /// repeat.
        /// </summary>
        private uint m_NextNodeID;
        /// <summary>
        /// Ignored combinations with no parent node UUID, filled by
        /// SetIgnoreInvalidFlagCombinations. Combinations tied to a node are kept on that node's
        /// properties instead.
        /// </summary>
        private List<MInvalidFlagCombination> m_IgnoreInvalidFlagCombinations;

        public virtual unsafe String UUID
        {
            get
            {
                // With no native dialog attached, an empty string is returned instead of calling
                // into native code.
                if (m_NativeDialog != null)
                    return LSDialogs.Dialog.GetUUID(m_NativeDialog).GetswigCPtr().str();
                return "";
            }
        }

        public int GetNumNodes()
        {
            return m_DialogNodes.Values.Count;
        }

        public MDialogFlagManager GetFlagManager()
        {
            return m_FlagManager;
        }

        /// <summary>
        /// Short overload: asks for the structure warning and does a normal, non-temporary save.
        /// </summary>
        public virtual unsafe bool SaveToFile(string path, [MarshalAs(UnmanagedType.U1)] bool regenerateUUIDs)
        {
            return SaveToFile(path, regenerateUUIDs, true);
        }

        public virtual unsafe bool SaveToFile(string path, [MarshalAs(UnmanagedType.U1)] bool regenerateUUIDs, [MarshalAs(UnmanagedType.U1)] bool doStructureWarning, [MarshalAs(UnmanagedType.U1)] bool temp)
        {
            // The structure check runs only when warnings are requested. Only a Yes answer
            // continues, so No or Cancel make the save return false.
            if (doStructureWarning)
            {
                if (!IsStructureValid())
                {
                    if (MessageBox.Show(null, "This dialog's structure is not valid! Are you sure you want to save? Check the message panel for more details.",
                            "WARNING!", MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
                        return false;
                }
            }

            string filePath = path;
            // The extension is appended when missing: "dlg" becomes "dlg.lsj", while "dlg.lsj"
            // stays as it is.
            if (!path.EndsWith(".lsj")) filePath = path + ".lsj";
            // Only path gets backslashes. filePath keeps the original separators and is the path
            // opened and saved.
            path = path.Replace(@"/", @"\");
            IMessageService messageService = ToolFramework.Instance.MessageService;

            // A temporary save skips the ScopedFileAccess write check and saves directly.
            if (!temp)
            {
                using (ScopedFileAccess scopedTarget = new ScopedFileAccess((Path)filePath, true))
                {
                    // When the target cannot be saved, the failure is shown in a message box if
                    // warnings are on, otherwise posted to the message service. Either way the
                    // method returns false.
                    if (scopedTarget.CanSave)
                        return SaveToFileInternal(filePath, regenerateUUIDs, path, false);
                    else
                    {
                        if (doStructureWarning)
                        {
                            MessageBox.Show(null, "Can't save to \"" + filePath + "\". Check the output for details.", "Error saving file!",
                                MessageBoxButtons.OK);
                        }
                        else
                            messageService.PostErrorMessage("Dialog: " + path + " couldn't be saved!");
                    }
                }

                return false;
            }
            else
            {
                return SaveToFileInternal(filePath, regenerateUUIDs, path, temp);
            }
        }
        public virtual unsafe bool SaveToFile(string path, [MarshalAs(UnmanagedType.U1)] bool regenerateUUIDs, [MarshalAs(UnmanagedType.U1)] bool doStructureWarning)
        {
            return SaveToFile(path, regenerateUUIDs, doStructureWarning, false);
        }

        public virtual void MarkTagAsUsed(string tag)
        {
            m_TagManager.MarkTagAsUsed(tag);
        }

        public virtual void GetUsedTags(List<string> out_tags)
        {
            out_tags.AddRange(m_TagManager.GetUsedTags());
        }

        /// <summary>
        /// Returns null when no flag manager is set, or passes through whatever GetFlagCategory
        /// returns for the type.
        /// </summary>
        public virtual IFlagInfo GetFlagInfoObject(string type)
        {
            MDialogFlagManager dialogFlagManager = m_FlagManager;
            if (dialogFlagManager != null)
                return dialogFlagManager.GetFlagCategory(type);
            else
                return null;
        }

        /// <summary>
        /// Both steps receive the same old-to-new mapping: child references are remapped first,
        /// then the node map is updated.
        /// </summary>
        public virtual void RemapUUIDs(Dictionary<string, string> mapping)
        {
            RemapChildren(mapping);
            UpdateDialogNodeMap(mapping);
        }

        /// <summary>
        /// A temporary save keeps existing UUIDs, shows no structure prompt and bypasses the
        /// write-access check.
        /// </summary>
        public virtual unsafe bool SaveTempToFile(string path)
        {
            return SaveToFile(path, false, false, true);
        }

        /// <summary>
        /// Returns false when the category is unknown, otherwise the result of adding the flag to
        /// that category.
        /// </summary>
        public virtual unsafe bool DefineFlag(string category, IFlag flag)
        {
            MFlagDescription flag_category = m_FlagManager.GetFlagCategory(category);
            if (flag_category != null)
            {
                return m_FlagManager.AddFlagToCategory(flag_category, flag);
            }
            return false;
        }

        public virtual unsafe IFlag CreateAndDefineFlag(string category, string name)
        {
            // The given name is passed as both of the first two constructor arguments. The new
            // flag is returned only if DefineFlag accepted it, otherwise null.
            var f = new MFlagData(name, name, true);
            if (DefineFlag(category, f))
            {
                return f;
            }
            return null;
        }

        public virtual MDialogNode GetNodeByUUID(string uuid)
        {
            // Unknown UUIDs return null instead of throwing.
            if (m_DialogNodes.ContainsKey(uuid))
                return ((INodeProperties)m_DialogNodes[uuid]).ParentDialogNode;
            else
                return null;
        }

        public virtual unsafe void AddNode(MDialogNode node)
        {
            // The node always enters the managed map. Its native node is added to the native
            // dialog only when one exists.
            AddManagedNode(node);

            if (m_NativeDialog != null)
            {
                LSDialogs.DialogNode* nativeNode = ((IBaseNodeProperties)node.Properties).NativeNode;
                LSDialogs.Dialog.AddNode(m_NativeDialog, nativeNode);
            }
        }

        public virtual void GetNodes(List<MDialogNode> out_nodes)
        {
            foreach (var n in m_DialogNodes.Values)
            {
                out_nodes.Add(((INodeProperties)n).ParentDialogNode);
            }
        }

        /// <summary>
        /// Pre-increment: with the counter at 0, the first call returns "N1" and the next returns
        /// "N2".
        /// </summary>
        public virtual string GetNextNodeID()
        {
            return "N" + ++m_NextNodeID;
        }

        public virtual unsafe String Category
        {
            get { return LSDialogs.Dialog.GetCategory(m_NativeDialog).GetswigCPtr().str(); }
            set
            {
                // Without a native dialog the assignment is ignored and no event is raised.
                if (m_NativeDialog != null)
                {
                    // The old value is read before the native write so the event can carry both
                    // values.
                    var oldCategory = Category;
                    LSDialogs.Dialog.SetCategory(m_NativeDialog, value);
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Category", oldCategory, value));
                }
            }
        }

        public virtual unsafe bool Automated
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return LSDialogs.Dialog.IsAutomated(m_NativeDialog); }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (m_NativeDialog != null)
                {
                    var oldValue = Automated;
                    LSDialogs.Dialog.SetAutomated(m_NativeDialog, value);
                    raise_DialogPropertyChanged(this,
                        new DialogPropertyChangedEventArgs("Automated", oldValue, value));
                }
            }
        }

        public virtual unsafe String FilePath
        {
            get
            {
                if (m_NativeDialog != null)
                    return LSDialogs.Dialog.GetFilePath(m_NativeDialog).GetswigCPtr().str();
                return "";
            }
            // Setting goes through SetFilePath instead of writing the native dialog here.
            set { SetFilePath(value); }
        }

        public virtual IDialogPluginInterface DialogPluginInterface
        {
            get
            {
                // The plugin interface is looked up through the service manager on every access,
                // not cached.
                return ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<DialogPlugin>()
                    .GetDialogPluginInterface();
            }
        }

        /// <summary>
        /// Plain flag with no event. Nothing here sets it; callers manage it.
        /// </summary>
        public virtual bool Changed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Changed; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Changed = value; }
        }

        public virtual event DialogPropertyChangedEventHandler DialogPropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call does not cause a null invocation.
        /// </summary>
        protected virtual void raise_DialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            DialogPropertyChangedEventHandler handler = DialogPropertyChanged;
            if (handler != null)
                handler(sender, e);
        }

        public virtual void GetUsedFlags(Dictionary<string, HashSet<string>> out_Flags)
        {
            // Only MDefaultDialogNodeProperties nodes contribute. Flags they set and flags they
            // check are merged into the same output dictionary.
            foreach (var i in m_DialogNodes.Values)
            {
                MDefaultDialogNodeProperties node = i as MDefaultDialogNodeProperties;
                if (node != null)
                {
                    AddFlagsFromSet(node.FlagsSetCollection.GetFlags(), out_Flags);
                    AddFlagsFromSet(node.FlagsCheckedCollection.GetFlags(), out_Flags);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UsesSpeaker(MSpeakerList speaker)
        {
            // Stops at the first node that uses the speaker list. An empty dialog returns false.
            foreach (var n in m_DialogNodes.Values)
            {
                if (n.UsesSpeaker(speaker))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the SpeakerList setter, this passes the replacement map on to nodes and does not
        /// auto-assign speakers.
        /// </summary>
        public virtual unsafe void ReplaceSpeakerList(List<MSpeakerList> newList, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
            if (m_NativeDialog != null)
            {
                // The previous list is captured before the native update so nodes and the event
                // receive it as the old value.
                var oldSpeakers = SpeakerList;
                SetNativeSpeakers(newList);
                UpdateSpeakers(oldSpeakers, newList, replaceBy);

                raise_DialogPropertyChanged(this,
                    new DialogPropertyChangedEventArgs("SpeakerList", oldSpeakers, newList));
            }
        }

        public virtual List<MInvalidFlagCombination> GetInvalidFlagCombinations()
        {
            List<MInvalidFlagCombination> list = new List<MInvalidFlagCombination>();
            List<MDialogNode> rootNodes = new List<MDialogNode>();
            // Root nodes are checked against a null parent; the loop below then checks every node
            // against its own children.
            GetRootNodes(rootNodes); // get a list of root nodes, they don't have a parent so we need to call them sperately
            CheckFlagCombinations(null, rootNodes, list);
            foreach (var uuid in m_DialogNodes.Keys)
            {
                MDialogNode node = GetNodeByUUID(uuid);
                List<MDialogNode> childNodes = new List<MDialogNode>();
                node.GetChildNodes(childNodes);
                CheckFlagCombinations(node, childNodes, list);
            }
            return list;
        }

        public virtual void SetIgnoreInvalidFlagCombinations(List<MInvalidFlagCombination> flags)
        {
            // Every existing ignore list is reset first, and a missing node list is created, so
            // later Add calls never hit null and stale entries are dropped.
            m_IgnoreInvalidFlagCombinations.Clear();
            foreach (var n in m_DialogNodes.Values)
            {
                if (((INodeProperties)n).IgnoreInvalidFlagCombinations != null)
                {
                    ((INodeProperties)n).IgnoreInvalidFlagCombinations.Clear();
                }
                else
                {
                    ((INodeProperties)n).IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
                }
            }
            foreach (var combi in flags)
            {
                // Entries not marked Ignore are dropped. Entries with a parent UUID that matches
                // no node are discarded too.
                if (combi.Ignore)
                {
                    if (String.IsNullOrEmpty(combi.ParentNodeUUID))
                    {
                        m_IgnoreInvalidFlagCombinations.Add(combi);
                    }
                    else
                    {
                        MDialogNode parentNode = GetNodeByUUID(combi.ParentNodeUUID);
                        if (parentNode != null)
                        {
                            parentNode.Properties.IgnoreInvalidFlagCombinations.Add(combi);
                        }
                    }
                }
            }
        }

        public virtual unsafe List<MSpeakerList> SpeakerList
        {
            get { return m_SpeakerList; }
            // Besides updating native speakers and notifying nodes, the setter auto-assigns
            // speakers from the new list. Nothing happens without a native dialog.
            set
            {
                if (m_NativeDialog != null)
                {
                    var oldSpeakers = SpeakerList;
                    SetNativeSpeakers(value);
                    UpdateSpeakers(oldSpeakers, value, null);
                    AutoAssignSpeakers(value);

                    raise_DialogPropertyChanged(this,
                        new DialogPropertyChangedEventArgs("SpeakerList", oldSpeakers, value));
                }
            }
        }

        public virtual void PostSerializing(Dictionary<string, string> mappingOldToNew)
        {
            List<IBaseNodeProperties> nodes = new List<IBaseNodeProperties>();
            // The values are copied into a separate list so that changes a node's PostSerializing
            // makes to the node map cannot break this enumeration.
            nodes.AddRange(m_DialogNodes.Values);
            foreach (var n in nodes)
            {
                MDialogNode dialogNode = ((INodeProperties)n).ParentDialogNode;
                if (dialogNode != null)
                {
                    dialogNode.PostSerializing(mappingOldToNew);
                }
            }
        }

        /// <summary>
        /// Plain flag with no change event.
        /// </summary>
        public virtual bool ReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_ReadOnly; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { m_ReadOnly = value; }
        }

        public unsafe LSDialogs.Dialog* NativeDialog
        {
            get { return m_NativeDialog; }
        }

        public virtual bool NeedsLayout
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_NeedsLayout; }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // The event is raised only on a real change, so setting the current value again is
                // silent.
                if (value != m_NeedsLayout)
                {
                    m_NeedsLayout = value;
                    raise_DialogPropertyChanged(this,
                        new DialogPropertyChangedEventArgs("NeedsLayout", value, value));
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddColorTags()
        {
            // True only when the file path contains one of two fixed substrings. An empty or null
            // path gives false.
            if (!String.IsNullOrEmpty(FilePath))
            {
                if (FilePath.Contains("DivinityOrigins_1301db3d-1f54-4e98-9be5-5094030916e4") || FilePath.Contains("Shared_DOS2"))
                {
                    return true;
                }
            }
            return false;
        }

        private void AutoAssignSpeakers(List<MSpeakerList> set)
        {
            // An empty list assigns nothing. With one list, -1 is passed. With several, the last
            // list's index is passed: for three lists, index 2.
            if (set.Count == 0) return;

            int ignorelistIndex;

            if (set.Count > 1)
            {
                ignorelistIndex = set.Count - 1;
            }
            else
            {
                ignorelistIndex = -1;
            }

            foreach (IBaseNodeProperties prop in m_DialogNodes.Values)
            {
                AutoAssignSpeaker(prop, ignorelistIndex);
            }
        }

        private void UpdateSpeakers(List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
            foreach (IBaseNodeProperties prop in m_DialogNodes.Values)
            {
                // A replacement map selects the node overload that also receives old-to-new list
                // pairs.
                if (replaceBy != null) //Replacing speaker lists
                {
                    prop.OnDialogPropertyChanged("SpeakerList", oldSpeakers, newSpeakers, replaceBy);
                }
                else //Modify list
                {
                    prop.OnDialogPropertyChanged("SpeakerList", oldSpeakers, newSpeakers);
                }
            }
        }

        private void UpdateIgnoreInvalidFlagChecks(Dictionary<string, string> mapping)
        {
            List<MDialogNode> list = new List<MDialogNode>();
            GetNodes(list);
            foreach (var node in list)
            {
                foreach (var combi in node.Properties.IgnoreInvalidFlagCombinations)
                {
                    // The indexer requires every stored parent UUID to be present in the mapping,
                    // or a KeyNotFoundException is thrown.
                    combi.ParentNodeUUID = mapping[combi.ParentNodeUUID];
                }
            }
        }

        /// <summary>
        /// A candidate matches only if its Id, its Name and its parameter display string all equal
        /// the flag's. The display strings are built with a conversion context for this dialog.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ContainsFlag(List<IFlag> collection, IFlag flag)
        {
            MDialogConversionContext context = new MDialogConversionContext(this);
            foreach (var candidate in collection)
            {
                if (candidate.Id.Equals(flag.Id) && candidate.Name.Equals(flag.Name) &&
                    candidate.GetParamDisplayString(context).Equals(flag.GetParamDisplayString(context)))
                {
                    return true;
                }
            }
            return false;
        }

        private unsafe void Release()
        {
            // The IsAllocated check makes a second Release skip freeing the handle again.
            if (m_GCHandle.IsAllocated)
            {
                m_GCHandle.Free();
            }
            // Each node is destroyed through the construction info the factory has registered for
            // it. Nodes whose construction info is not registered are left as they are.
            foreach (IBaseNodeProperties baseNodeProperties in m_DialogNodes.Values)
            {
                IDialogNodeConstructionInfo registeredNodeInfo =
                    MDialogNodeFactory.GetInstance().GetRegisteredNodeInfo(baseNodeProperties.ConstructionInfo);
                if (registeredNodeInfo != null)
                {
                    registeredNodeInfo.DestroyInstance(((INodeProperties)baseNodeProperties).ParentDialogNode);
                }
            }
            if (m_DialogNodes is IDisposable)
            {
                (m_DialogNodes as IDisposable).Dispose();
            }
            // After this, the UUID and FilePath getters return empty strings and the Category,
            // Automated and SpeakerList setters do nothing.
            m_NativeDialog = null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only an explicit Dispose call releases resources. Calling with false does nothing.
            if (disposing)
            {
                Release();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because cleanup has already run through Release.
            GC.SuppressFinalize(this);
        }
    }
}
