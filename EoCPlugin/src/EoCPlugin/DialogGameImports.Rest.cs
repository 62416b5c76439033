using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AlnoTix;
using AlreRio;
using DortaLor;
using MSpeakerList = AlreRio.MSpeakerList;

namespace EoCPlugin
{
    public partial class DialogGameImports
    {
        /// <summary>The flag collections of the running dialogs, made on first use.</summary>
        private readonly Dictionary<IDialog, MFlagCollection> m_DialogVariables = new Dictionary<IDialog, MFlagCollection>();

        /// <summary>
        /// The game's own node kinds (dual dialog, pop, persuasion, persuasion result) join the
        /// dialog editor's node factory with the game imports (once).
        /// </summary>
        private static void RegisterNodeConstructionInfos()
        {
            MDialogNodeFactory factory = MDialogNodeFactory.GetInstance();
            foreach (IDialogNodeConstructionInfo info in new IDialogNodeConstructionInfo[] { MDualDialogNode.ConstructionInfo(), MPopNode.ConstructionInfo(), MPersuasionNode.ConstructionInfo(), MPersuasionResultNode.ConstructionInfo() })
            {
                if (!factory.GetRegisteredNodeInfos().Contains(info))
                    factory.RegisterDialogNodeConstructionInfo(info);
            }
        }

        /// <summary>
        /// The dialog folder of a mod (the active mod for ""): Story/Dialogs in the mod's data
        /// folder; "" while there is no such mod.
        /// </summary>
        public virtual string GetDefaultDialogDirectory(string mod)
        {
            if (string.IsNullOrEmpty(mod))
            {
                MModule active = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
                if (active == null)
                    return "";
                mod = active.Folder;
            }
            return System.IO.Path.Combine(ToolFramework.Instance.GameDataPath ?? "", LevelObject.s_ModIntermediatePath, mod, "Story", "Dialogs");
        }

        /// <summary>
        /// The Character, User and Party flags carry a speaker slot: when the dialog's speaker list
        /// changes, each flag's slot moves with its speaker.
        /// </summary>
        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedFlagArgs e)
        {
            if (e.PropertyName != "SpeakerList" || e.Flags == null)
                return;
            List<MSpeakerList> oldSpeakers = e.OldValue as List<MSpeakerList>;
            List<MSpeakerList> newSpeakers = e.NewValue as List<MSpeakerList>;
            if (oldSpeakers == null || newSpeakers == null)
                return;
            foreach (IFlag flag in e.Flags)
            {
                if (flag.ParamValue is MValueTypeWrapper<int>)
                    flag.ParamValue = new MValueTypeWrapper<int>(MSpeakerList.RemapSpeakerIndex(((MValueTypeWrapper<int>)flag.ParamValue).m_Val, newSpeakers, oldSpeakers, e.Param as Dictionary<MSpeakerList, MSpeakerList>));
            }
        }

        /// <summary>New nodes wait no extra time by default.</summary>
        public virtual float GetDefaultNodeWaitTime()
        {
            return 0f;
        }

        public virtual bool SaveSpeakerGroups(List<MSpeakerGroup> groups)
        {
            return MSpeakerGroupManager.Instance.SaveSpeakerGroups(groups);
        }

        /// <summary>The game's variables for a dialog: one collection per dialog with the game's flag categories.</summary>
        public virtual MFlagCollection GetVariableCollection(IDialog dialog)
        {
            if (dialog == null)
                return null;
            MFlagCollection variables;
            if (!m_DialogVariables.TryGetValue(dialog, out variables))
            {
                variables = new MFlagCollection();
                List<MFlagDescription> categories = new List<MFlagDescription>();
                GetDialogFlagCategories(categories);
                foreach (MFlagDescription category in categories)
                    variables.AddFlagCategory(category);
                m_DialogVariables[dialog] = variables;
            }
            return variables;
        }

        /// <summary>The speaker tags set for the running dialogs, one MTag per speaker and tag.</summary>
        public virtual void GetTagsCollection(IDialog dialog, List<MTag> out_tags)
        {
            foreach (KeyValuePair<int, List<string>> speaker in m_SpeakerTags)
            {
                foreach (string tag in speaker.Value)
                {
                    MTag mtag = new MTag();
                    mtag.Speaker = speaker.Key - 1;
                    mtag.Tag = tag;
                    out_tags.Add(mtag);
                }
            }
        }

        public virtual void ResetDialogVariables()
        {
            m_DialogVariables.Clear();
            ClearSpeakerTags();
        }

        /// <summary>A saved dialog is read again by the game when it runs next; nothing is held here.</summary>
        public virtual void SavedDialogTo(string path, bool success)
        {
        }

        public virtual void Shutdown(DialogPlugin plugin)
        {
            m_DialogVariables.Clear();
            Dispose();
        }

        /// <summary>
        /// The speaker files of a module: the files in its data folders' Characters folders (named
        /// after the speaker's UUID), until the token (a CancellationToken) is cancelled.
        /// </summary>
        protected unsafe void GetSpeakerLocationsForModule(ls.Module* module, ValueType token, List<string> out_Speakers)
        {
            if (module == null || module->mFolder.mData == null)
                return;
            string folder = new string(module->mFolder.mData);
            CancellationToken cancel = token is CancellationToken ? (CancellationToken)token : CancellationToken.None;
            string root = ToolFramework.Instance.GameDataPath ?? "";
            foreach (string dataFolder in new[] { System.IO.Path.Combine(root, "Mods", folder), System.IO.Path.Combine(root, "Public", folder) })
            {
                if (!Directory.Exists(dataFolder))
                    continue;
                foreach (string characters in Directory.GetDirectories(dataFolder, "Characters", SearchOption.AllDirectories))
                {
                    foreach (string file in Directory.GetFiles(characters, "*", SearchOption.AllDirectories))
                    {
                        if (cancel.IsCancellationRequested)
                            return;
                        out_Speakers.Add(file);
                    }
                }
            }
        }
    }
}
