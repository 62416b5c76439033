/*
 * Groups voiced dialog lines by speaker, then turns each speaker's lines into four lists of Wwise
 * documents: audio, sync, event and bank. A fixed table of project references and work unit names
 * and IDs supports that generation. Both passes follow the wxml shared/thread-local pattern: the
 * shared object reports a work count and creates per-thread objects, and each thread object's
 * Execute handles one list index. The parse pass gives every thread a private speaker-to-lines
 * dictionary and merges it into the shared dictionary in OnThreadFinished. The generate pass looks
 * up a speaker's lines in m_Input and collects each thread's documents into shared lists, sorting
 * them by file path in OnComplete.
 */
using EoCPlugin;
using wxml;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace EoCPlugin
{
    /// <summary>
    /// Every instance gets the same values from the constructor; all fields are public and can be
    /// overwritten afterwards.
    /// </summary>
    public class WwiseProjectStateConstants
    {
        /// <summary>
        /// The attenuation and output arrays run in parallel with four entries each: entries 0 to 3
        /// carry the same P1 to P4 names in both, so one index selects a matching pair.
        /// </summary>
        public WwiseAudioReference[] m_AttenuationReference;
        public WwiseAudioReference[] m_OutputReference;
        /// <summary>
        /// Slot 0 holds the conversion setting and slots 1 to 4 hold UserAuxSend0 to UserAuxSend3,
        /// in that order.
        /// </summary>
        public WwiseAudioReference[] m_BaseReferences;


        public WwiseRTPCReference m_NarratorRTPC;
        public WwiseRTPCReference m_ADRTPC;
        public WwiseRTPCReference m_UIRTPC;

        public string m_SubFolder;
        public string m_AudioWorkUnitName;
        public string m_AudioWorkUnitID;
        public string m_AudioWorkUnitRootWU;
        public string m_AudioWorkUnitNestID;
        public string m_AudioMasterMixer;
        public string m_AudioMasterMixerID;
        public string[] m_AudioDoNotRemoveWU;
        public string m_SwitchWorkUnitName;
        public string m_SwitchWorkUnitID;
        public string m_SwitchHelperWorkUnitName;
        public string m_SwitchHelperWorkUnitID;
        public string[] m_SwitchDoNotRemoveWU;
        public string m_EventRootDocumentName;
        public string m_EventRootDocumentID;
        public string[] m_EventDoNotRemoveWU;
        public string m_BankWorkUnitName;
        public string m_BankWorkUnitID;
        public string[] m_BankDoNotRemoveWU;
        public wxml.ESoundPriority m_DefaultPriority;

        public WwiseProjectStateConstants()
        {
            m_AttenuationReference = new WwiseAudioReference[4];
            m_OutputReference = new WwiseAudioReference[4];
            m_BaseReferences = new WwiseAudioReference[5];

            m_AttenuationReference[0] = new WwiseAudioReference("Attenuation", "P1_StoryDialog", "{AAB62E45-E16D-470D-968B-085A5085DFEE}", "{1AA9471E-EF6C-4478-A880-81B16FC34804}");
            m_AttenuationReference[1] = new WwiseAudioReference("Attenuation", "P2_Voicebark_AD", "{3FA4ADF8-40F4-47E9-93D2-D4762793A111}", "{1AA9471E-EF6C-4478-A880-81B16FC34804}");
            m_AttenuationReference[2] = new WwiseAudioReference("Attenuation", "P3_StoryDialog_AD", "{5800898D-60FF-48EB-A4BB-529EC4CEA412}", "{1AA9471E-EF6C-4478-A880-81B16FC34804}");
            m_AttenuationReference[3] = new WwiseAudioReference("Attenuation", "P4_RepeatingDialog_AD", "{7E1AE96B-50CD-4D72-B61A-482585955393}", "{1AA9471E-EF6C-4478-A880-81B16FC34804}");

            m_OutputReference[0] = new WwiseAudioReference("OutputBus", "P1_StoryDialog", "{1A8645E1-2478-4B2C-A2F9-11F3EACC5A16}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_OutputReference[1] = new WwiseAudioReference("OutputBus", "P2_Voicebark_AD", "{F60CB7CC-F70D-4939-89BF-E63438D93F92}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_OutputReference[2] = new WwiseAudioReference("OutputBus", "P3_StoryDialog_AD", "{31839002-BCD1-44BD-AE74-B9BE8315B761}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_OutputReference[3] = new WwiseAudioReference("OutputBus", "P4_RepeatingDialog_AD", "{44346308-3AF7-4593-8335-A1D706540C71}", "{A7DA2469-3235-4947-A560-267A501A0809}");

            m_BaseReferences[0] = new WwiseAudioReference("Conversion", "Dialog Conversion Settings", "{83CAB900-472B-4DE9-A982-B46B1B8BD08D}", "{A4E1CEBF-C4CD-4AC0-B858-93F7CB59A8AB}");
            m_BaseReferences[1] = new WwiseAudioReference("UserAuxSend0", "Aux1_Outdoors", "{4CE6565E-6787-4882-8F1A-E6AF94ED8E9E}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_BaseReferences[2] = new WwiseAudioReference("UserAuxSend1", "Aux2_Halls", "{E4EF79FD-ADCE-497F-80F4-889A6BD8C675}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_BaseReferences[3] = new WwiseAudioReference("UserAuxSend2", "Aux3_Dense_Forest", "{D92E1E46-8238-426D-8020-BAC6D4290C59}", "{A7DA2469-3235-4947-A560-267A501A0809}");
            m_BaseReferences[4] = new WwiseAudioReference("UserAuxSend3", "Aux4_Dungeons", "{7DF1C758-3524-44ED-8757-EB4BA5EED973}", "{A7DA2469-3235-4947-A560-267A501A0809}");

            m_NarratorRTPC = new WwiseRTPCReference("RTPC_Volume_VO_Narrator", "{416AA24B-376E-4E6F-BE28-531F4468802A}", "{B3D78481-3DDE-4A65-AC17-A9DA3494EE9C}");
            m_ADRTPC = new WwiseRTPCReference("RTPC_Volume_VO_Overhead", "{4BFC15F2-0059-4DBF-9399-157335B1B03F}", "{B3D78481-3DDE-4A65-AC17-A9DA3494EE9C}");
            m_UIRTPC = new WwiseRTPCReference("RTPC_Volume_VO_Dialog", "{872B6363-63EF-4442-A6BF-31C67702702E}", "{B3D78481-3DDE-4A65-AC17-A9DA3494EE9C}");


            m_SubFolder = "DIALOGUES\\";
            m_AudioWorkUnitName = "DIALOGUES_MAIN";
            m_AudioWorkUnitID = "{39FDF40E-893C-4664-B90C-C6F11CE47FA3}";
            m_AudioWorkUnitRootWU = "{3FF58868-2A01-408D-AB42-207B0A845543}";
            m_AudioWorkUnitNestID = "{92350E0E-4218-4FDA-9330-B1DC093B9EF6}";


            m_AudioMasterMixer = "Dialogues_Main_Master";
            m_AudioMasterMixerID = "{51D83913-3B5F-43D2-87C5-7E892D79C2FA}";
            m_AudioDoNotRemoveWU = new string[4];
            m_AudioDoNotRemoveWU[0] = "DIALOGUES";
            m_AudioDoNotRemoveWU[1] = "DIALOGUES_HELPERS";
            m_AudioDoNotRemoveWU[2] = "DIALOGUES_MAIN";
            m_AudioDoNotRemoveWU[3] = "DIALOGUES_PREVIEW";

            m_SwitchWorkUnitName = "DIALOGUES";
            m_SwitchWorkUnitID = "{F0087C9B-2AC4-45D1-8334-C4352C915091}";
            m_SwitchHelperWorkUnitName = "DIALOGUE_HELPERS";
            m_SwitchHelperWorkUnitID = "{27863A10-718D-4BC8-B8E7-3F3A1C47F258}";
            m_SwitchDoNotRemoveWU = new string[2];
            // These entries copy the name fields assigned just above, so those assignments must
            // come first or the array would hold null.
            m_SwitchDoNotRemoveWU[0] = m_SwitchWorkUnitName;
            m_SwitchDoNotRemoveWU[1] = m_SwitchHelperWorkUnitName;

            m_EventRootDocumentName = "DIALOGUES_MAIN";
            m_EventRootDocumentID = "{D7FD1EB3-45BC-4A88-A57F-E882F0E5DD55}";
            m_EventDoNotRemoveWU = new string[3];
            m_EventDoNotRemoveWU[0] = "DIALOGUES_HELPERS";
            m_EventDoNotRemoveWU[1] = "DIALOGUES_PREVIEW";
            m_EventDoNotRemoveWU[2] = "DIALOGUES_MAIN";

            m_BankWorkUnitName = "Dialogues";
            m_BankWorkUnitID = "{26F6E7FB-CA60-485F-BDB5-764E8F62C375}";
            m_BankDoNotRemoveWU = new string[1];
            // Reads m_BankWorkUnitName, so it depends on the assignment before it in the same way.
            m_BankDoNotRemoveWU[0] = m_BankWorkUnitName;

            m_DefaultPriority = wxml.ESoundPriority.DialogImportant;
        }
    }
}

namespace EoCPlugin.WwiseGeneration
{
    public partial class WwiseThreadLocalGenerateWwiseData : wxml.WwiseThreadLocalInputData
    {
        /// <summary>
        /// Shared job state; Execute reads the speaker list and the input dictionary through it.
        /// </summary>
        public WwiseThreadSharedGenerateWwiseData m_Data;
        /// <summary>
        /// Per-thread results, which the shared object appends to its own lists in
        /// OnThreadFinished.
        /// </summary>
        public readonly List<wxml.WwiseDocument> m_AudioOutput;
        public readonly List<wxml.WwiseDocument> m_SyncOutput;
        public readonly List<wxml.WwiseDocument> m_EventOutput;
        public readonly List<wxml.WwiseDocument> m_BankOutput;

        public override void Execute(int threadid, int listIndex)
        {
            // Each list index selects one speaker. The Dictionary indexer throws
            // KeyNotFoundException for a missing key, so every entry of m_SpeakerList must be a
            // key of m_Input.
            string speakerid = m_Data.m_SpeakerList[listIndex];
            List<DialogWwiseLine> lines = m_Data.m_Input[speakerid];

            // A null list skips the speaker entirely, and no documents of any kind are produced
            // for it.
            if (lines != null)
            {
                int len = lines.Count;

                if (len > 1)
                {
                    // The sort works in place on the list stored in m_Input, so the shared
                    // dictionary keeps the sorted, deduplicated list afterwards.
                    lines.Sort((DialogWwiseLine x, DialogWwiseLine y) =>
                    {
                        return x.m_TextID.CompareTo(y.m_TextID);
                    });

                    // After sorting, equal text IDs sit side by side. Walking backwards means
                    // RemoveAt only shifts entries already checked. For example, IDs B, A, B sort
                    // to A, B, B; at i=2 the ID matches i=1, so it is removed, leaving A, B.
                    // List.Sort is unstable, so which of two equal-ID lines survives is not fixed.
                    for (int i = len - 1; i >= 1; i--)
                    {
                        if (lines[i].m_TextID == lines[i - 1].m_TextID)
                        {
                            lines.RemoveAt(i);
                        }
                    }
                }

                // The four generators run only after deduplication, so they all see the same
                // sorted, unique lines. Audio receives the index as an int and the other three as
                // a uint.
                GenerateAudioOutput(listIndex);
                GenerateSyncOutput((uint)listIndex);
                GenerateEventOutput((uint)listIndex);
                GenerateBankOutput((uint)listIndex);
            }
        }
    }


    public partial class WwiseThreadSharedGenerateWwiseData : wxml.WwiseThreadSharedInputData
    {
        public EoCPlugin.WwiseProjectStateConstants m_Constants;
        public EoCPlugin.DialogWwiseFileGeneratorDesc m_Desc;
        public Dictionary<string, List<DialogWwiseLine>> m_Input;

        /// <summary>
        /// The order of this list decides which speaker each list index handles.
        /// </summary>
        public List<string> m_SpeakerList;

        public readonly List<wxml.WwiseDocument> m_AudioOutput;
        public readonly List<wxml.WwiseDocument> m_SyncOutput;
        public readonly List<wxml.WwiseDocument> m_EventOutput;
        public readonly List<wxml.WwiseDocument> m_BankOutput;

        /// <summary>
        /// Reports one work item per speaker in m_SpeakerList.
        /// </summary>
        public override int Count { get { return m_SpeakerList.Count; } }

        public override wxml.WwiseThreadLocalInputData CreateThreadLocalData()
        {
            // Each thread gets its own output lists, tied back to this shared object.
            return new WwiseThreadLocalGenerateWwiseData(this);
        }

        /// <summary>
        /// Appends one thread's documents to the shared lists. Until OnComplete sorts them, their
        /// order follows the order of these calls.
        /// </summary>
        public override void OnThreadFinished(wxml.WwiseThreadLocalInputData data)
        {
            var localData = (WwiseThreadLocalGenerateWwiseData)data;
            m_AudioOutput.AddRange(localData.m_AudioOutput);
            m_SyncOutput.AddRange(localData.m_SyncOutput);
            m_EventOutput.AddRange(localData.m_EventOutput);
            m_BankOutput.AddRange(localData.m_BankOutput);
        }

        /// <summary>
        /// Sorting each list by m_FilePath makes the final order independent of the merge order.
        /// Documents that share a path can still land in either order, because List.Sort is
        /// unstable.
        /// </summary>
        public override void OnComplete()
        {
            m_AudioOutput.Sort((wxml.WwiseDocument x, wxml.WwiseDocument y) =>
            {
                return x.m_FilePath.CompareTo(y.m_FilePath);
            });

            m_SyncOutput.Sort((wxml.WwiseDocument x, wxml.WwiseDocument y) =>
            {
                return x.m_FilePath.CompareTo(y.m_FilePath);
            });

            m_EventOutput.Sort((wxml.WwiseDocument x, wxml.WwiseDocument y) =>
            {
                return x.m_FilePath.CompareTo(y.m_FilePath);
            });

            m_BankOutput.Sort((wxml.WwiseDocument x, wxml.WwiseDocument y) =>
            {
                return x.m_FilePath.CompareTo(y.m_FilePath);
            });
        }
    }

    internal partial class WwiseParseInputThreadLocalData : wxml.WwiseThreadLocalInputData
    {
        /// <summary>
        /// Maps a speaker ID to the voiced lines this thread has handled.
        /// </summary>
        public readonly Dictionary<string, List<DialogWwiseLine>> m_Output;
        public WwiseParseInputThreadSharedData m_Data;

        /// <summary>
        /// Adds the voiced line at listIndex to its speaker's list, creating that list the first
        /// time the speaker appears. Within one speaker, lines keep the order in which this thread
        /// handled them.
        /// </summary>
        public override void Execute(int threadid, int listIndex)
        {
            List<DialogWwiseLine> existingLines = null;
            var line = m_Data.m_Desc.m_VoicedLines[listIndex];

            if (!m_Output.TryGetValue(line.m_SpeakerID, out existingLines))
            {
                existingLines = new List<DialogWwiseLine>();
                m_Output[line.m_SpeakerID] = existingLines;
            }

            existingLines.Add(line);
        }
    }

    internal partial class WwiseParseInputThreadSharedData : wxml.WwiseThreadSharedInputData
    {
        public DialogWwiseFileGeneratorDesc m_Desc;
        /// <summary>
        /// The merged speaker-to-lines result; in this code it is written only in OnThreadFinished.
        /// </summary>
        public readonly Dictionary<string, List<DialogWwiseLine>> m_Output;
        /// <summary>
        /// One work item per voiced line in m_Desc.
        /// </summary>
        public override int Count { get { return m_Desc.m_VoicedLines.Count; } }
        


        public override wxml.WwiseThreadLocalInputData CreateThreadLocalData()
        {
            return new WwiseParseInputThreadLocalData(this);
        }

        /// <summary>
        /// When a speaker is first seen here, the shared dictionary takes the thread's list object
        /// itself, and later threads append to that same list. The order of each speaker's lines
        /// therefore depends on the order in which threads are merged.
        /// </summary>
        public override void OnThreadFinished(wxml.WwiseThreadLocalInputData data)
        {
            List<DialogWwiseLine> existingLines = null;

            foreach (var kv in ((WwiseParseInputThreadLocalData)data).m_Output)
            {
                if (!m_Output.TryGetValue(kv.Key, out existingLines))
                {
                    m_Output[kv.Key] = kv.Value;
                }
                else
                {
                    existingLines.AddRange(kv.Value);
                }
            }
        }

        /// <summary>
        /// There is nothing left to do here, because grouping is complete once every thread has
        /// been merged.
        /// </summary>
        public override void OnComplete()
        {
        }
    }
}
