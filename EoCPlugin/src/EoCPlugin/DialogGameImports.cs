/*
 * Supplies a dialog editor with game-specific data: dialog categories, flag categories, file
 * formats, character tags, speaker groups and speaker locations. Per-speaker tags live in a
 * dictionary whose keys are the caller's index plus one. Starting persuasion metrics gathering
 * creates a CSV header and, if no cached map exists, fills a map from file name to speaker
 * location. Cancelling gathering drops both. The native pointers start null, and the
 * dialog-variable and script-flag queries dereference m_Manager, so it must be set before those
 * are called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using AlreRio;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    public partial class DialogGameImports : IDialogGameImports, IDisposable
    {
        protected unsafe LSDialogs.DialogManager* m_Manager;
        protected unsafe esv.DualDialogNodeConstructor* m_DualDialogConstructor;
        protected unsafe EditorVariableManager* m_VariableManager;
        protected unsafe esv.PopNodeConstructor* m_PopConstructor;
        protected unsafe esv.PersuasionNodeConstructor* m_PersuasionConstructor;
        protected unsafe eoc.PersuasionResultNodeConstructor* m_PersuasionResultConstructor;
        protected unsafe EoCEditorDialogGameInterface* m_Interface;
        protected unsafe LSDialogs.FlagDescription* m_GlobalFlagDescription;
        protected unsafe LSDialogs.FlagDescription* m_CharacterFlagDescription;
        protected unsafe LSDialogs.FlagDescription* m_PartyFlagDescription;
        protected unsafe LSDialogs.FlagDescription* m_UserFlagDescription;
        protected unsafe DualDialogListener* m_DualDialogListener;
        /// <summary>
        /// Keyed by caller speaker index plus one; caller index 0 is stored under key 1.
        /// </summary>
        protected Dictionary<int, List<string>> m_SpeakerTags;

        /// <summary>
        /// Created only when a metrics run asks for persuasion data, and starts with the CSV column
        /// header line.
        /// </summary>
        protected StringBuilder m_MetricsInfo;
        /// <summary>
        /// Maps a speaker file name without extension to its full location. It is filled once and
        /// reused by later metrics runs until cancellation sets it to null.
        /// </summary>
        protected Dictionary<String, String> m_SpeakerLocations;

        public unsafe DialogGameImports()
        {
            m_Manager = null; m_DualDialogConstructor = null; m_PopConstructor = null; m_PersuasionConstructor = null; m_PersuasionResultConstructor = null; m_Interface = null; m_GlobalFlagDescription = null; m_CharacterFlagDescription = null; m_MetricsInfo = null; m_SpeakerLocations = null;
            m_SpeakerTags = new Dictionary<int, List<string>>();
            MSpeakerGroupManager.Instance.SetDialogGameImports(this);           
            RegisterNodeConstructionInfos();
        }

        private void ReleaseManagedResources()
        {
        }

        public virtual void GetDialogCategories(List<string> out_Categories)
        {
            // Entries are appended to whatever the list already holds, in this order.
            out_Categories.Add("Generic NPC Dialog");
            out_Categories.Add("Automated NPC Dialog");
            out_Categories.Add("Repeated automated NPC Dialog");
            out_Categories.Add("PVP Dialog");
            out_Categories.Add("Reflection Dialog");
            out_Categories.Add("Voice bark");
            out_Categories.Add("Ghost Dialog");
            out_Categories.Add("Ghost Automated Dialog");
            out_Categories.Add("Repeated Ghost Automated Dialog");
            out_Categories.Add("Gameplay Automated Dialog");
            out_Categories.Add("Companion Dialog");
        }

        public virtual void GetDialogFlagCategories(List<AlreRio.MFlagDescription> out_Categories)
        {
            {
                // Global gets only a name and colour, while Character, User and Party below are
                // built with identical arguments and each forwards property changes to
                // OnDialogPropertyChanged.
                var GlobalFlag = new AlreRio.MFlagDescription("Global");
                GlobalFlag.Color = System.Drawing.Color.Red;
                out_Categories.Add(GlobalFlag);
            }

            var CharacterFlag = new AlreRio.MFlagDescription("Character", true, typeof(MValueTypeWrapper<int>), new AlreRio.MSpeakerTypeConverter(), true);
            CharacterFlag.Color = System.Drawing.Color.Blue;
            CharacterFlag.OnDialogPropertyChanged += new AlreRio.DialogPropertyChangedFlagHandler(this.OnDialogPropertyChanged);
            out_Categories.Add(CharacterFlag);

            var UserFlag = new AlreRio.MFlagDescription("User", true, typeof(MValueTypeWrapper<int>), new AlreRio.MSpeakerTypeConverter(), true);
            UserFlag.Color = System.Drawing.Color.Yellow;
            UserFlag.OnDialogPropertyChanged += new AlreRio.DialogPropertyChangedFlagHandler(this.OnDialogPropertyChanged);
            out_Categories.Add(UserFlag);
            var PartyFlag = new AlreRio.MFlagDescription("Party", true, typeof(MValueTypeWrapper<int>), new AlreRio.MSpeakerTypeConverter(), true);
            PartyFlag.Color = System.Drawing.Color.Green;
            PartyFlag.OnDialogPropertyChanged += new AlreRio.DialogPropertyChangedFlagHandler(this.OnDialogPropertyChanged);
            out_Categories.Add(PartyFlag);
        }

        public virtual string GetDefaultDialogDirectory()
        {
            return GetDefaultDialogDirectory("");
        }

        public virtual MGameOptionsEditComponent GetGameOptionsEditComponent()
        {
            return new MEOCGameOptionsEditComponent();
        }

        public virtual IGameDataObject CreateGameOptionsObject()
        {
            return new MEoCGameData();
        }

        public virtual void DestroyGameOptionsObject(IGameDataObject ob)
        {
            // Objects that do not implement IDisposable are left untouched.
            if (ob is IDisposable)
            {
                (ob as IDisposable).Dispose();
            }
        }
        
        public virtual void ClearSpeakerTags()
        {
            m_SpeakerTags.Clear();
        }

        public List<string> GetSpeakerTags(int speakerIndex)
        {
            // There is no negative guard here: an index of -1 maps to key 0, which SetSpeakerTag
            // never writes, so it yields an empty list.
            speakerIndex = speakerIndex + 1;
            // The speaker list index does not correspond to the m_Manager's speaker index!
            if (m_SpeakerTags.ContainsKey(speakerIndex))
            {
                // Returns the stored list itself, so changes the caller makes to it change the
                // stored tags.
                return m_SpeakerTags[speakerIndex];
            }
            // This list is not stored, so adding to it has no lasting effect.
            return new List<string>();
        }

        public virtual void SetSpeakerTag(int speakerIndex, string tag)
        {
            if (speakerIndex >= 0)
            {
                speakerIndex = speakerIndex + 1;
                // The speaker list index does not correspond to the m_Manager's speaker index!
                List<string> targetList;
                if (m_SpeakerTags.ContainsKey(speakerIndex))
                {
                    targetList = m_SpeakerTags[speakerIndex];
                }
                else
                {
                    targetList = new List<string>();
                }

                // Duplicates are kept: setting "x" twice stores it twice, and ClearSpeakerTag then
                // removes only one of them.
                targetList.Add(tag);
                // Needed so that a newly created list is stored; for an existing list it just
                // writes back the same reference.
                m_SpeakerTags[speakerIndex] = targetList;
            }
        }

        public virtual void ClearSpeakerTag(int speakerIndex, string tag)
        {
            if (speakerIndex >= 0)
            {
                speakerIndex = speakerIndex + 1;
                // The speaker list index does not correspond to the m_Manager's speaker index!
                if (m_SpeakerTags.ContainsKey(speakerIndex))
                {
                    // An emptied list stays in the dictionary under its key.
                    m_SpeakerTags[speakerIndex].Remove(tag);
                }
            }
        }

        public virtual void GetAvailableTags(List<string> out_tags)
        {
            foreach (var tag in TagDepot.Instance.Tags)
            { 
                // Only tags in the Char category are offered.
                if (tag.Categories.Contains(ETagCategories.Char))
                {
                    out_tags.Add(tag.Name);
                }
            }
        }

        public virtual void GetSupportedDialogFileFormats(List<string> out_fileFormats)
        {
            // The filter string uses the "description|pattern" form of Windows file dialogs and
            // lists only .lsx, although the extension list below also accepts .lsb.
            out_fileFormats.Add("Lsx Files (*.lsx)|*.lsx");
        }

        public virtual void GetSupportedDialogFileExtensions(List<string> out_fileFormats)
        {
            out_fileFormats.Add(".lsx");
            out_fileFormats.Add(".lsb");
        }
        
        public virtual unsafe void GetSpeakerLocations(ValueType token, List<string> out_Speakers)
        {
            // Reads from the editor mod manager's module. The metrics path instead uses the
            // current module of FrameworkPlugin.ModManager.
            GetSpeakerLocationsForModule(ls.Globals.GetModule(ls.Globals.EditorModManager), token, out_Speakers);
        }

        public virtual unsafe bool LoadSpeakerGroups(List<MSpeakerGroup> out_groups)
        {
            var groups = MSpeakerGroupManager.Instance.GetAvailableSpeakerGroups();
            // On null the output list is left unchanged and false is returned.
            if (groups != null)
            {
                out_groups.AddRange(groups);
                return true;
            }

            return false;
        }

        public virtual unsafe void OnMetricsGatheringStarted(MMetricsOptions options)
        {
            // When persuasion metrics are not requested, neither metrics field is touched.
            if (options.Persuasion)
            {
                m_MetricsInfo = new StringBuilder();
                m_MetricsInfo.AppendLine("Dialog, Persuasion node uuid, Tags to check, Stat, Difficulty, Speaker uuid, Speaker Level, Level");

                // A map that already has entries is reused as it is, even if it was only partly
                // filled.
                if (m_SpeakerLocations == null || m_SpeakerLocations.Count() == 0)
                {
                    var speakers = new List<string>(120000);
                    ls.Module* module = ls.Globals.GetCurrentModule(FrameworkPlugin.ModManager);
                    // Collection gets a fresh token that is never cancelled, so options.Token can
                    // stop only the map-building loop below.
                    GetSpeakerLocationsForModule(module, new System.Threading.CancellationToken(), speakers);
                    m_SpeakerLocations = new Dictionary<string, string>(120000);
                    foreach (var speaker in speakers)
                    {
                        // A cancel here leaves a partial map in place. The next run reuses it
                        // unless OnMetricsGatheringCanceled has set it to null.
                        if (options.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        try
                        {
                            // Add throws on a duplicate key. For "a/x.lsx" and "b/x.lsx" both map
                            // to "x", so the first is kept and the second is dropped by the empty
                            // catch.
                            m_SpeakerLocations.Add(BelraLor.Path.GetFileNameWithoutExtension(speaker), speaker);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }


            }
        }

        public virtual void OnMetricsGatheringCanceled(MMetricsOptions options)
        {
            // Setting both to null makes the next persuasion run rebuild the header and the
            // location map.
            m_SpeakerLocations = null;
            m_MetricsInfo = null;
        }

        public virtual unsafe void GetDialogVariables(ls.StringList* out_DialogVars)
        {
            // m_Manager must be non-null here because it is dereferenced without a check.
            m_Manager->GetDialogVars(out_DialogVars);
        }

        public virtual string GetDialogVariablePath()
        {
            return @"Story/Dialogs/DialogVariables";
        }

        public virtual unsafe void GetScriptFlags(ls.StringList* out_Flags)
        {
            m_Manager->GetScriptFlags(out_Flags);
        }

        public virtual string GetScriptFlagPath()
        {
            return @"Story/Dialogs/ScriptFlags";
        }

        public virtual bool IsReadOnly()
        {
            return false;
        }

        protected string GetSpeakerGameObject(string speaker)
        {
            return "";
        }

        /// <summary>
        /// With disposing false nothing is released, and this class declares no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime to skip finalization for this object, since disposal has already
            // run.
            GC.SuppressFinalize(this);
        }
    }
}
