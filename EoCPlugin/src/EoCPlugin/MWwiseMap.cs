/*
 * Describes two jobs for the WwiseXML threaded-input framework. The first groups the voiced lines
 * of a DialogWwiseFileGeneratorDesc by speaker ID. Each thread-local object files the lines at the
 * indices it is given into its own dictionary, and OnThreadFinished merges each thread's
 * dictionary into the shared m_Output. The second gives one work item per speaker and collects
 * each thread's audio, sync, event and bank documents into four shared lists, which are sorted on
 * completion. Its m_Input has the same shape as the first job's m_Output.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using xml = System.Xml;
using wxml = WwiseXML;
using System.Runtime.CompilerServices;

namespace EoCPlugin
{
    namespace WwiseGeneration
    {
        internal partial class WwiseParseInputThreadLocalData : wxml.WwiseThreadLocalInputData
        {
            /// <summary>
            /// Keyed by speaker ID. Execute writes to it without locking, so it relies on each
            /// thread-local object being used by one thread.
            /// </summary>
            public readonly Dictionary<string, List<DialogWwiseLine>> m_Output;

            public WwiseParseInputThreadSharedData m_Data;

            /// <summary>
            /// Only listIndex is read, as an index into m_VoicedLines. For example, lines spoken by
            /// A, B, A at indices 0 to 2 handled by one thread give {A: [0, 2], B: [1]}.
            /// </summary>
            public override void Execute(int threadid, int listIndex)
            {
                List<DialogWwiseLine> OutputIter = null;

                DialogWwiseLine line = m_Data.m_Desc.m_VoicedLines[listIndex];
                OutputIter = null;
                // The first line seen for a speaker creates that speaker's list.
                if (!m_Output.TryGetValue(line.m_SpeakerID, out OutputIter))
                {
                    OutputIter = new List<DialogWwiseLine>();
                    m_Output[line.m_SpeakerID] = OutputIter;
                }
                OutputIter.Add(line);
            }
        }

        internal class WwiseParseInputThreadSharedData : wxml.WwiseThreadSharedInputData
        {
            public DialogWwiseFileGeneratorDesc m_Desc;
            /// <summary>
            /// Merged result across all threads, filled only by OnThreadFinished.
            /// </summary>
            public readonly Dictionary<string, List<DialogWwiseLine>> m_Output = new Dictionary<string, List<DialogWwiseLine>>();

            public override int Count
            {
                get
                {
                    // The work size is the number of voiced lines, which matches the listIndex
                    // range that Execute reads.
                    return this.m_Desc.m_VoicedLines.Count;
                }
            }

            public override wxml.WwiseThreadLocalInputData CreateThreadLocalData()
            {
                return new WwiseParseInputThreadLocalData(this);
            }

            /// <summary>
            /// A speaker not yet merged adopts the thread's own list object without copying it.
            /// Later threads with that speaker append to that same list through AddRange, so lines
            /// within a speaker end up in thread-finish order.
            /// </summary>
            public override void OnThreadFinished(wxml.WwiseThreadLocalInputData data)
            {
                List<DialogWwiseLine> OutputIter = null;

                var tLocData = (WwiseParseInputThreadLocalData)data;
                var i = tLocData.m_Output.GetEnumerator();

                while (i.MoveNext())
                {
                    var input = i.Current;
                    OutputIter = null;

                    if (!m_Output.TryGetValue(input.Key, out OutputIter))
                    {
                        m_Output[input.Key] = input.Value;
                    }
                    else
                    {
                        OutputIter.AddRange(input.Value);
                    }
                }
            }

            /// <summary>
            /// No final step is needed, because the grouping is complete once every thread has
            /// merged.
            /// </summary>
            public override void OnComplete()
            {
            }
        }

        /// <summary>
        /// Count is the speaker list size, so each work item corresponds to one speaker.
        /// </summary>
        public class WwiseThreadSharedGenerateWwiseData : wxml.WwiseThreadSharedInputData
        {
            public WwiseProjectStateConstants m_Constants;
            public DialogWwiseFileGeneratorDesc m_Desc;
            public Dictionary<string, List<DialogWwiseLine>> m_Input;
            public List<string> m_SpeakerList;
            public readonly List<wxml.WwiseDocument> m_AudioOutput = new List<wxml.WwiseDocument>();
            public readonly List<wxml.WwiseDocument> m_SyncOutput = new List<wxml.WwiseDocument>();
            public readonly List<wxml.WwiseDocument> m_EventOutput = new List<wxml.WwiseDocument>();
            public readonly List<wxml.WwiseDocument> m_BankOutput = new List<wxml.WwiseDocument>();

            public override int Count
            {
                get
                {
                    return this.m_SpeakerList.Count;
                }
            }

            public override wxml.WwiseThreadLocalInputData CreateThreadLocalData()
            {
                return new WwiseThreadLocalGenerateWwiseData(this);
            }

            /// <summary>
            /// Appends each thread's documents unsorted, and the order depends on which thread
            /// finishes first.
            /// </summary>
            public override void OnThreadFinished(wxml.WwiseThreadLocalInputData data)
            {
                var localTData = (WwiseThreadLocalGenerateWwiseData)data;
                this.m_AudioOutput.AddRange(localTData.m_AudioOutput);
                this.m_SyncOutput.AddRange(localTData.m_SyncOutput);
                this.m_EventOutput.AddRange(localTData.m_EventOutput);
                this.m_BankOutput.AddRange(localTData.m_BankOutput);
            }

            /// <summary>
            /// Sorting each list with WwiseDocumentComparison.Compare makes the final order come
            /// from the comparison instead of from thread completion order.
            /// </summary>
            public override void OnComplete()
            {
                this.m_AudioOutput.Sort(WwiseDocumentComparison.Compare);
                this.m_SyncOutput.Sort(WwiseDocumentComparison.Compare);
                this.m_EventOutput.Sort(WwiseDocumentComparison.Compare);
                this.m_BankOutput.Sort(WwiseDocumentComparison.Compare);
            }
        }

    }


}
