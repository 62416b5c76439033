/*
 * Checks out the files behind a set of entities and then updates those entities' file rights from
 * the result. The constructor runs on the caller's thread and gathers every file to open: each
 * entity's file, plus the extra files of every entity in the same controller that shares one of
 * those files. It also resets the rights of those entities to unknown. ExecuteAsync then opens the
 * files for edit and fetches status for those that were not opened, which fills m_CheckedOutFiles
 * and m_RefreshedInfo. ExecuteSync must run after it on the main thread, because it reads those
 * fields to set rights and status on the affected entities, raise refresh and checked-out events,
 * and fill Result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using AlnoTix;
using BelraLor;

namespace VCPlugin
{
	/// <summary>
	/// Checkout a list of entities from perforce
	/// </summary>
	internal class EntityVersioningCheckout : IAsyncOperation
	{
		/// <summary>
		/// The resulting updated entities.
		/// </summary>
		public List<Entity> Result { get; private set; } = new List<Entity>();

		/// <summary>
		/// Raised once the checkout has been completed in the main thread.
		/// </summary>
		public event StatusRefreshedDelegate FileVersioningFinished;

		/// <summary>
		/// Every path to open: the given entities' files plus the extra files of all affected
		/// entities.
		/// </summary>
		private HashSet<Path> m_Files = new HashSet<Path>();
		private HashSet<Entity> m_AffectedEntities = new HashSet<Entity>();
		private List<Path> m_CheckedOutFiles = new List<Path>();
		/// <summary>
		/// Per controller, the paths that mark its entities as affected; the set grows with extra
		/// files while the constructor scans that controller.
		/// </summary>
		private Dictionary<EntityController, HashSet<Path>> m_Controllers = new Dictionary<EntityController, HashSet<Path>>();
		/// <summary>
		/// Stays null until ExecuteAsync fills it through InternalEditFiles, so ExecuteSync depends
		/// on that call having run first.
		/// </summary>
		private Dictionary<Path, FileInfo> m_RefreshedInfo = null;
		private long m_EditFileTime;
		private long m_GetStatusTime;

		public EntityVersioningCheckout(ICollection<Entity> entities)
		{
			VersionControlPlugin vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();
			Stopwatch timer = Stopwatch.StartNew();

			foreach (Entity entity in entities)
			{
				HashSet<Path> controllerFiles = null;

				m_Files.Add(entity.FileName);

				// Entities that share a controller share one set, so each controller is scanned
				// only once below.
				if (!m_Controllers.TryGetValue(entity.Controller, out controllerFiles))
				{
					controllerFiles = new HashSet<Path>();
					m_Controllers[entity.Controller] = controllerFiles;
				}

				controllerFiles.Add(entity.FileName);
			}

			foreach (var pair in m_Controllers)
			{
				EntityController controller = pair.Key;
				HashSet<Path> fileNames = pair.Value;

				// For every entity in the involved controller with a filename or extra filename
				// in need of checkout:
				foreach (Entity entity in controller.Objects.Values)
				{
					// The match is by file name, so entities outside the given collection are also
					// caught when they live in the same file.
					if (fileNames.Contains(entity.FileName))
					{
						m_AffectedEntities.Add(entity);

						foreach (Path path in entity.ExtraFileNames)
						{
							m_Files.Add(path);
							// Adding the extra file to the controller's set lets a later entity in
							// this scan whose main file is that extra file count as affected too.
							fileNames.Add(path);
						}

						// Rights stay unknown until ExecuteSync sets them from the fetched status.
						entity.SetFileRights(EFileRights.UnKnown);
					}
				}
			}

			long enqueuingTime = timer.ElapsedMilliseconds;
			IMessageService messageService = ToolFramework.Instance.MessageService;
			if (vcPlugin.DisplayExtraInfo)
			{
				messageService.PostInfoMessage("Sending checkout request: " + enqueuingTime + " ms");
			}
		}

		/// <summary>
		/// Execute checkout in a background thread.
		/// </summary>
		/// <param name="versionControl">The version control instance.</param>
		public virtual void ExecuteAsync(IVersionControl versionControl)
		{
			VersionControlPlugin vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();
			Dictionary<Path, FileInfo> oldFilesInfo = null;
			Stopwatch timer = Stopwatch.StartNew();
			// m_CheckedOutFiles and m_RefreshedInfo are replaced by whatever InternalEditFiles
			// hands back.
			vcPlugin.InternalEditFiles(versionControl, m_Files, true, out m_CheckedOutFiles, out m_RefreshedInfo);
			m_EditFileTime = timer.ElapsedMilliseconds;
			List<Path> filesToUpdate = new List<Path>();

			// refresh files that were not opened for edit
			foreach (Path path in m_Files)
			{
				// With oldFilesInfo still null, every path that was not opened for edit gets
				// queried for its status.
				if (!m_CheckedOutFiles.Contains(path))
				{
					if (oldFilesInfo == null || !oldFilesInfo.ContainsKey(path))
					{
						filesToUpdate.Add(path);
					}
				}
			}

			timer.Restart();
			List<FileInfo> stats = versionControl.GetFilesStats(filesToUpdate);
			m_GetStatusTime = timer.ElapsedMilliseconds;

			// Dictionary.Add throws when a client path is already a key, and the catch then ends
			// the loop, so any stats after that entry are not added.
			try
			{
				foreach (FileInfo fileInfo in stats)
				{
					m_RefreshedInfo.Add(fileInfo.ClientPath, fileInfo);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Complete execution in the main thread.
		/// </summary>
		/// <param name="exception">The exception that was raised in the background thread (if any).</param>
		public virtual void ExecuteSync(VersionControlException exception)
		{
			IMessageService messageService = ToolFramework.Instance.MessageService;
			// On a background failure only the error is reported: entities keep unknown rights,
			// Result stays empty and FileVersioningFinished is not raised.
			if (exception != null)
			{
				// Tell the user something went wrong
				messageService.PostErrorMessage("An exception has been thrown while checking out: " + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace);
				return;
			}

			VersionControlPlugin vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();
			if (!FileAccess.Instance.IsBuildExternal)
			{
				if (vcPlugin.DisplayExtraInfo)
				{
					messageService.PostInfoMessage("Version Control: Open files (" + m_CheckedOutFiles.Count + "/" + m_Files.Count + "): " + m_EditFileTime + " ms");
					messageService.PostInfoMessage("Version Control: Retrieving file infos: " + m_GetStatusTime + " ms");
				}
				else
				{
					messageService.PostInfoMessage("Version Control: Open files (" + m_CheckedOutFiles.Count + "/" + m_Files.Count + "): " + (m_EditFileTime + m_GetStatusTime) + " ms");
				}
			}

			Stopwatch timer = Stopwatch.StartNew();

			foreach (Path path in m_CheckedOutFiles)
			{
				vcPlugin.MarkAsOpenForEdit(path);
			}

			// The cache is refreshed first so that the lookups below see the status fetched in the
			// background.
			vcPlugin.InternalRefreshStatus(m_RefreshedInfo.Values);

			foreach (Path file in m_Files)
			{
				EFileRights rights = EFileRights.UnKnown;
				FileInfo info = vcPlugin.GetFileInfoFromCache(file);
				// Any status other than Open counts as a failure, including a file
				// missing from the cache.
				if (info == null || info.Status != FileStatus.Open)
				{
					string reason = "unknown status: " + file;

					if (info != null)
					{
						if (info.Status == FileStatus.OutSync)
						{
							reason = "out of sync: " + file;
						}
						else if (!string.IsNullOrEmpty(info.CurrentUser))
						{
							reason = "Checked out by " + info.CurrentUser + ": " + file;
						}
					}
					messageService.PostErrorMessage("checkout failed: " + reason);

					rights = EFileRights.CheckedOutBySomeoneElse;
				}
				else
				{
					rights = EFileRights.CheckedOutByYou;
				}


				foreach (Entity entity in m_AffectedEntities)
				{
					// A failing file sticks to its entity. With main file A open and extra file B
					// out of sync, B sets CheckedOutBySomeoneElse and A cannot overwrite it,
					// whichever of the two comes first.
					if (entity.FileName == file && entity.FileRights != EFileRights.CheckedOutBySomeoneElse)
					{
						entity.SetFileRights(rights);
					}

					foreach (Path path in entity.ExtraFileNames)
					{
						if (path == file && entity.FileRights != EFileRights.CheckedOutBySomeoneElse)
						{
							entity.SetFileRights(rights);
						}
					}
				}
			}

			long updatingFileStatusTime = timer.ElapsedMilliseconds;
			if (vcPlugin.DisplayExtraInfo)
			{
				messageService.PostInfoMessage("Treating checkout [Update Entities File Status]: " + updatingFileStatusTime + " ms");
			}

			// The objects of other kinds saved in the opened files follow them.
			foreach (EntityController controller in EntityController.AllControllers)
				foreach (Path file in m_CheckedOutFiles)
					controller.UpdateP4Status(file.StringPath);

			// sees only entity with file correctly checkedout
			foreach (Entity entity in m_AffectedEntities)
			{
				// Only entities whose files all opened reach CheckedOutByYou, so only they are
				// marked Open.
				if (entity.FileRights == EFileRights.CheckedOutByYou)
				{
					entity.VersionControlStatus = FileStatus.Open;
				}
			}

			foreach (KeyValuePair<EntityController, HashSet<Path>> pair in m_Controllers)
			{
				pair.Key.ThrowObjectsRefreshed();
			}

			SelectionPanel panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<SelectionPanel>();
			if (panel != null)
			{
				panel.OnObjectsRefreshed();
			}

			updatingFileStatusTime = timer.ElapsedMilliseconds - updatingFileStatusTime;
			if (vcPlugin.DisplayExtraInfo)
			{
				messageService.PostInfoMessage("Treating checkout [Update Entity Controller VC Status]: " + updatingFileStatusTime + " ms");
			}

			// we refresh the sidebar in case files were marked for edit by other peoples
			ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>().RefreshSelection();

			updatingFileStatusTime = timer.ElapsedMilliseconds - updatingFileStatusTime;
			if (vcPlugin.DisplayExtraInfo)
			{
				messageService.PostInfoMessage("Treating checkout [Refresh SideBar]: " + timer.ElapsedMilliseconds + " ms");
			}

			VersionControlPlugin entityVersioningPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();
			Result.Clear();
			// Result is cleared before filling, so it holds only this run's entities, and each one
			// is also announced through an EntityCheckedOut event.
			foreach (Entity entity in m_AffectedEntities)
			{
				if (entity.FileRights == EFileRights.CheckedOutByYou)
				{
					entityVersioningPlugin.ThrowEntityCheckedOutEvent(new EntityCheckedOutEventArgs(entity.GUID));
					Result.Add(entity);
				}
			}

			updatingFileStatusTime = timer.ElapsedMilliseconds - updatingFileStatusTime;
			if (vcPlugin.DisplayExtraInfo)
			{
				messageService.PostInfoMessage("Treating checkout [Entity CheckedOut Event]: " + updatingFileStatusTime + " ms");
			}

			// The event carries the whole refreshed status map, including files that were not
			// opened for edit.
			StatusRefreshedEventArgs eventArgs = new StatusRefreshedEventArgs(m_RefreshedInfo);
			if (FileVersioningFinished != null)
			{
				FileVersioningFinished(eventArgs);
			}
		}
	}
}
