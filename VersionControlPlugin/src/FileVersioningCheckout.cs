/*
 * Checks out a set of files and reports the result. ExecuteAsync asks the plugin to open the files
 * for edit and times that call. It then queries status for each file that was neither checked out
 * nor given info by that call. ExecuteSync reads the fields that ExecuteAsync fills, so it must
 * run after it: it marks checked-out files, pushes all collected infos to the plugin's status
 * refresh, and raises FileVersioningFinished.
 */
namespace VCPlugin
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;

	using BelraLor;
    using AlnoTix;

    internal class FileVersioningCheckout : IAsyncOperation
    {
        /// <summary>
        /// Raised at the end of ExecuteSync with the path-to-info map gathered in ExecuteAsync; not
        /// raised when an exception was passed in.
        /// </summary>
        public event AlnoTix.StatusRefreshedDelegate FileVersioningFinished;

        private ICollection<Path> m_Files = new HashSet<Path>();
        private List<Path> m_CheckedOutFiles = new List<Path>();
        /// <summary>
        /// Set by InternalEditFiles through an out argument, then extended with the infos from
        /// GetFilesStats, keyed by each info's ClientPath.
        /// </summary>
        private Dictionary<Path, FileInfo> m_RefreshedInfo = new Dictionary<Path, FileInfo>();

        /// <summary>
        /// Elapsed milliseconds of the edit call and of the later status query.
        /// </summary>
        private long m_EditFileTime;
        private long m_GetStatusTime;

        public FileVersioningCheckout(ICollection<Path> files)
        {
            m_Files = files;
        }

        #region IAsyncOperation Overrides

        public virtual void ExecuteAsync(IVersionControl versionControl)
        {
            var pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            VersionControlPlugin vcPlugin = pluginService.GetPlugin<VersionControlPlugin>();

			var watch = Stopwatch.StartNew();
			// The out arguments replace both field values, so any earlier list or map is discarded
			// here.
			vcPlugin.InternalEditFiles(versionControl, m_Files, true, out m_CheckedOutFiles, out m_RefreshedInfo);
			m_EditFileTime = watch.ElapsedMilliseconds;

			// Example: for files A, B and C, where A was checked out and B came back with info,
			// only C is queried again.
			var filesNotRefreshed = new List<Path>();
			foreach (var file in m_Files)
			{
				if (!m_CheckedOutFiles.Contains(file))
				{
					if (m_RefreshedInfo == null || !m_RefreshedInfo.ContainsKey(file))
						filesNotRefreshed.Add(file);
				}
			}

			watch.Restart();
			var refreshedInfos = versionControl.GetFilesStats(filesNotRefreshed);
			m_GetStatusTime = watch.ElapsedMilliseconds;
			
			// Dictionary.Add throws on a key already present, so a returned info whose ClientPath
			// is already in the map stops the loop with an exception.
			foreach (var info in refreshedInfos)
                m_RefreshedInfo.Add(info.ClientPath, info);
        }

        public virtual void ExecuteSync(VersionControlException exception)
        {
            // A non-null exception is reported, so files are not marked and the event does not
            // fire with partial results.
            if (exception != null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("An exception has been thrown while checking out: " + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace);
                return;
            }

            var vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();

            foreach (var file in m_CheckedOutFiles)
                vcPlugin.MarkAsOpenForEdit(file);

            // Status is refreshed for every collected info, checked-out files included, after
            // those files have been marked open for edit.
            vcPlugin.InternalRefreshStatus(m_RefreshedInfo.Values);

            var e = new AlnoTix.StatusRefreshedEventArgs(m_RefreshedInfo);

            if (FileVersioningFinished != null)
                FileVersioningFinished(e);
        }
        #endregion
    }
}
