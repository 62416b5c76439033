/*
 * Carries the source, target and option switches for one processing run, together with a
 * cancellation source, and counts progress as the run goes. The worker reads the read-only
 * properties and calls UpdateProgress for each item, which bumps the counter and passes the
 * current name and count on to the optional callback given at construction.
 */
using System;
using System.Threading;


namespace AlreRio
{
    public class MMetricsOptions
    {
        private string m_SourceDir;
        private string m_SourceFile;
        private string m_Target;
        private CancellationTokenSource m_Token;

        private string m_Current;

        private bool m_Flags;
        private bool m_Tags;
        private bool m_Persuasion;
        private bool m_Metrics;

        /// <summary>
        /// Callback that receives the name just reported and the running count of non-null reports.
        /// </summary>
        public delegate void OnProgress(string current, int count);
        OnProgress m_ProgressUpdater;
        /// <summary>
        /// Starts at zero and only grows, since nothing in this class resets it.
        /// </summary>
        private int m_FilesDone;

        public MMetricsOptions(string srcDirectory, string srcFileName, string tgt, bool flags, bool tags, bool persuasion, bool metrics, CancellationTokenSource token, OnProgress updater)
        {
            m_SourceDir = srcDirectory;
            m_SourceFile = srcFileName;
            m_Target = tgt;
            m_Token = token;
            m_Flags = flags;
            m_Tags = tags;
            m_Persuasion = persuasion;
            m_Metrics = metrics;

            m_FilesDone = 0;

            m_ProgressUpdater = updater;
        }

        public string SourceDir { get { return m_SourceDir; } }
        public string SourceFile { get { return m_SourceFile; } }
        public string TargetDir { get { return m_Target; } }

        public bool Flags { get { return m_Flags; } }
        public bool Tags { get { return m_Tags; } }
        public bool Persuasion { get { return m_Persuasion; } }
        public bool Metrics { get { return m_Metrics; } }
        public CancellationTokenSource Token { get { return m_Token; } }

        /// <summary>
        /// A null name marks that nothing is current without adding to the count; for example,
        /// reporting "a", "b" and then null leaves the count at 2, and the callback gets (null, 2).
        /// </summary>
        public void UpdateProgress(string current)
        {
            if (current != null)
                m_FilesDone += 1;

            m_Current = current;
            if (m_ProgressUpdater != null)
                m_ProgressUpdater(current, m_FilesDone);
        }
        public string CurrentFile { get { return m_Current; } }
        public int CurrentProgress { get { return m_FilesDone; } }
    }

}
