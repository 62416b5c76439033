/*
 * Checks out the files of a set of editable objects, reusing ObjectVersioningRefresh to gather
 * those files and to update object rights afterwards. ExecuteAsync replaces the base status
 * retrieval with an edit call followed by a status query, timing each. ExecuteSync runs the base
 * refresh first, then posts both timings as info messages when no exception was passed and the
 * build is not external.
 */
namespace VCPlugin
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;

	using BelraLor;
    using AlnoTix;

    internal class ObjectVersioningCheckout : ObjectVersioningRefresh
    {
        private Dictionary<Path, FileInfo> m_RefreshedInfo;

        private long m_EditFileTime;
        private long m_GetStatusTime;
        private List<Path> m_CheckedOutFiles = new List<Path>();

        public ObjectVersioningCheckout(ICollection<AlnoTix.EditableObject> objs)
            : base(objs)
        {
        }

        #region IAsyncOperation Overrides

        public override void ExecuteAsync(IVersionControl versionControl)
        {
            var pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            var vcPlugin = pluginService.GetPlugin<VersionControlPlugin>();

            Dictionary<Path, FileInfo> refreshedInfo = null;

			var watch = Stopwatch.StartNew();
			// m_Files comes from the base constructor and also holds each affected object's extra
			// file names.
			vcPlugin.InternalEditFiles(versionControl, m_Files, true, out m_CheckedOutFiles, out m_RefreshedInfo);
			m_EditFileTime = watch.ElapsedMilliseconds;

			var filesNotRefreshed = new List<Path>();
			foreach (var file in m_Files)
			{
				if (!m_CheckedOutFiles.Contains(file))
				{
					if (refreshedInfo == null || !refreshedInfo.ContainsKey(file))
						filesNotRefreshed.Add(file);
				}
			}

			watch.Restart();
			var refreshedInfos = versionControl.GetFilesStats(filesNotRefreshed);
			m_GetStatusTime = watch.ElapsedMilliseconds;

            // Any exception while adding infos, such as a duplicate path, is discarded, and the
            // map keeps the entries added before it.
            try { foreach (var info in refreshedInfos) m_RefreshedInfo.Add(info.ClientPath, info); } catch (Exception) { }
        }

        public override void ExecuteSync(VersionControlException exception)
        {
            // The base refresh runs first whether or not an exception was passed, and in that case
            // it posts its own error message.
            base.ExecuteSync(exception);

            var log = ToolFramework.Instance.MessageService;

            if (exception != null)
            {
                log.PostErrorMessage("An exception has been thrown while checking out: " + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace);
                return;
            }

            if (!FileAccess.Instance.IsBuildExternal)
            {
				// Example: 3 of 5 files opened in 120 ms logs "Open files (3/5): 120 ms".
				log.PostInfoMessage("Version Control: Open files (" + m_CheckedOutFiles.Count + "/" + m_Files.Count + "): " + m_EditFileTime + " ms");
				log.PostInfoMessage("Version Control: Retrieving file infos: " + m_GetStatusTime + " ms");
            }
        }
        #endregion
    }
}
