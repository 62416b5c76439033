/*
 * Holds the settings and result callbacks for a dialog validation run: the source directory, which
 * checks to run, whether UUIDs are fixed, and a cancellation source. The worker calls
 * UpdateProgress per file, and it calls HandleInvalidStructure and HandleDoubleUUID for each
 * finding. Those two handlers collect findings into lists and pass them on in batches. A final
 * call with null flushes what is left and then invokes the callback with null to mark the end of
 * the run. A callback left null turns its handler into a no-op.
 */
using System.Collections.Generic;
using System.Windows;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;


using AlnoTix;
using BelraLor;
using DortaLor;

namespace AlreRio
{
    public class MValidateDialogsOptions
    {
        public delegate void OnInvalidStructureFound(List<string[]> result);
        public delegate void OnProgress(string current, int count);
        public delegate void OnDoubleUUIDFound(List<string[]> doubleUUID);

        public MValidateDialogsOptions(
            string sourceDir,
            [MarshalAs(UnmanagedType.U1)]
            bool checkStructure,
            [MarshalAs(UnmanagedType.U1)]
            bool checkUUID,
            [MarshalAs(UnmanagedType.U1)]
            bool fixUUID,
            CancellationTokenSource token,
            OnProgress updater,
            OnInvalidStructureFound invalidStructureFound,
            OnDoubleUUIDFound doubleUUIDFound)
        {
            m_SourceDir = sourceDir;
            m_CheckStructure = checkStructure;
            m_CheckUUID = checkUUID;
            m_FixUUID = fixUUID;
            m_Token = token;
            m_Updater = updater;
            m_InvalidStructureFound = invalidStructureFound;
            m_DoubleUUIDFound = doubleUUIDFound;
            m_InvalidStructureCache = new List<string[]>();
            m_DoubleUUIDCache = new List<string[]>();
        }



        /// <summary>
        /// Only a non-null name counts as a finished file. A null call still reports progress, with
        /// null as the current file and an unchanged count.
        /// </summary>
        public void UpdateProgress(string current)
        {
            if (current != null)
                ++m_FilesDone;
            m_Current = current;
            if (m_Updater != null)
                m_Updater(current, m_FilesDone);
        }

        /// <summary>
        /// Once the cache reaches m_BatchSize entries, it is handed to the callback and replaced
        /// with a new list rather than cleared. The callback may therefore keep the list it
        /// received. The short sleep after each batch pauses the worker for 10 ms.
        /// </summary>
        public void HandleInvalidStructure(string[] invalidDialogs)
        {
            if (m_InvalidStructureFound != null)
            {
                if (invalidDialogs == null)
                {
                    // flush and finish
                    if (m_InvalidStructureCache.Count != 0)
                        m_InvalidStructureFound(m_InvalidStructureCache);
                    m_InvalidStructureFound(null);
                }
                else
                {
                    m_InvalidStructureCache.Add(invalidDialogs);

                    if (m_InvalidStructureCache.Count >= m_BatchSize)
                    {
                        m_InvalidStructureFound(m_InvalidStructureCache);
                        m_InvalidStructureCache = new List<string[]>(m_BatchSize);
                        Thread.Sleep(10);
                    }
                }
            }
        }

        /// <summary>
        /// Same batching and null end-signal protocol as HandleInvalidStructure, kept in a separate
        /// cache for duplicate UUID findings.
        /// </summary>
        public void HandleDoubleUUID(string[] doubleUUID)
        {
            if (m_DoubleUUIDFound != null)
            {
                if (doubleUUID == null)
                {
                    // flush and finish
                    if (m_DoubleUUIDCache.Count != 0)
                        m_DoubleUUIDFound(m_DoubleUUIDCache);
                    m_DoubleUUIDFound(null);
                }
                else
                {
                    m_DoubleUUIDCache.Add(doubleUUID);

                    if (m_DoubleUUIDCache.Count >= m_BatchSize)
                    {
                        m_DoubleUUIDFound(m_DoubleUUIDCache);
                        m_DoubleUUIDCache = new List<string[]>(m_BatchSize);
                        Thread.Sleep(10);
                    }
                }
            }
        }

        public string SourceDirectory
        {
            get{return m_SourceDir;}
        }

        public bool CheckStructure
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{return m_CheckStructure;}
        }
        public bool CheckUUID
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_CheckUUID; }
        }

        public bool FixUUID
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_FixUUID; }
        }
        public CancellationTokenSource Token
        {
            get { return m_Token; }
        }
        
        string m_SourceDir;
        bool m_CheckStructure;
        bool m_CheckUUID;
        bool m_FixUUID;
        
        CancellationTokenSource m_Token;
        
        OnProgress m_Updater;
        OnInvalidStructureFound m_InvalidStructureFound;
        OnDoubleUUIDFound m_DoubleUUIDFound;

        /// <summary>
        /// Counts only UpdateProgress calls that carry a non-null file name.
        /// </summary>
        int m_FilesDone;
        string m_Current;
        
        /// <summary>
        /// Threshold at which both caches are flushed to their callbacks.
        /// </summary>
        int m_BatchSize;
        List<string[]> m_InvalidStructureCache;
        List<string[]> m_DoubleUUIDCache;
    
    }
}
