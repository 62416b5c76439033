/*
 * Refreshes the version-control state of a set of editable objects and derives file rights for
 * them. The constructor collects each object's file and groups entity files by controller. It then
 * pulls in every controller object that shares one of those files, together with its extra files,
 * and marks those objects Unavailable. ExecuteAsync asks the plugin to retrieve infos for all
 * collected files. ExecuteSync reads each file's cached info, sets status and rights on the
 * objects and entities tied to that file, gathers the objects left NotAvailable into Result, and
 * notifies controllers, the plugin and the selection panel.
 */
namespace VCPlugin
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using BelraLor;
    using AlnoTix;

    internal class ObjectVersioningRefresh : IAsyncOperation
    {
        /// <summary>
        /// Live affected objects whose rights ended as NotAvailable; null until ExecuteSync
        /// completes without an exception.
        /// </summary>
        public List<AlnoTix.EditableObject> Result { get; private set; }

        /// <summary>
        /// Paths to refresh: each object's file plus the extra files of matching controller
        /// objects; protected so derived operations act on the same set.
        /// </summary>
        protected HashSet<Path> m_Files = new HashSet<Path>();
        /// <summary>
        /// Controller objects whose main file matches a requested entity file; non-entity objects
        /// passed in contribute only their file and are never added here.
        /// </summary>
        protected HashSet<AlnoTix.EditableObject> m_AffectedObjects = new HashSet<AlnoTix.EditableObject>();
        /// <summary>
        /// Maps each controller to the paths of its requested entities; each set grows with extra
        /// file names as matching objects are found.
        /// </summary>
        protected Dictionary<AlnoTix.EntityController, HashSet<Path>> m_Controllers = new Dictionary<AlnoTix.EntityController, HashSet<Path>>();

        public ObjectVersioningRefresh(ICollection<AlnoTix.EditableObject> objs)
        {
            var pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            var vcPlugin = pluginService.GetPlugin<VersionControlPlugin>();

            foreach (var obj in objs)
            {
				HashSet<Path> controllerFiles = null;
				m_Files.Add(obj.FileName);

				var entity = obj as AlnoTix.Entity;
				if (entity != null)
				{
					if (!m_Controllers.TryGetValue(entity.Controller, out controllerFiles))
					{
						controllerFiles = new HashSet<Path>();
						m_Controllers[entity.Controller] = controllerFiles;
					}

					controllerFiles.Add(obj.FileName);
				}
            }

            foreach (var kvp in m_Controllers)
            {
				AlnoTix.EntityController controller = kvp.Key;
				HashSet<Path> controllerFiles = kvp.Value;

                // An object matches on its main file; extra files added during this loop can let
                // later objects of the same controller match too.
                foreach (var obj in controller.Objects.Values)
                {
					if (controllerFiles.Contains(obj.FileName))
                    {
                        m_AffectedObjects.Add(obj);
                        foreach (var fileName in obj.ExtraFileNames)
                        {
                            m_Files.Add(fileName);
                            controllerFiles.Add(fileName);
                        }

                        // Rights stay Unavailable until ExecuteSync assigns new ones; when an
                        // exception is passed, ExecuteSync returns early and leaves them
                        // Unavailable.
                        obj.SetFileRights(EFileRights.Unavailable);
                    }
                }
            }
        }

        #region IAsyncOperation Overrides

        public virtual void ExecuteAsync(IVersionControl versionControl)
        {
            var pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            var vcPlugin = pluginService.GetPlugin<VersionControlPlugin>();

            // ExecuteSync does not use a return value from this call; it reads each file's info
            // through GetFileInfoFromCache.
            vcPlugin.RetrieveFilesInfo(m_Files, false);
        }

        public virtual void ExecuteSync(VersionControlException exception)
        {
            var log = ToolFramework.Instance.MessageService;

            if (exception != null)
            {
                log.PostErrorMessage("An exception has been thrown while refreshing: " + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace);
                return;
            }

            var vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<VersionControlPlugin>();

            // This lazy query is evaluated again each time it is enumerated, so destruction state
            // is rechecked for both maps, Result and the event.
            var validAffectedObjects = m_AffectedObjects.Where(obj => obj.IsEditableObjectDestroyed == false);
            // Example: two live objects with main file A give A -> {obj1, obj2}; only main files
            // are keyed here.
            var pathObjectsMap = validAffectedObjects.GroupBy(obj => obj.FileName).ToDictionary(group => group.Key, group => new HashSet<AlnoTix.EditableObject>(group));
			// Maps each extra file to the entities that list it, so entities also take rights from
			// files other than their main one.
			var pathEntitiesMap = validAffectedObjects.OfType<AlnoTix.Entity>().SelectMany(entity => entity.ExtraFileNames, (entity, path) => new { path, entity }).GroupBy(kvp => kvp.path, kvp => kvp.entity).ToDictionary(group => group.Key, group => new HashSet<AlnoTix.Entity>(group));

			foreach (var file in m_Files)
			{
				EFileRights fileRight = default(EFileRights);

				var status = vcPlugin.GetFileInfoFromCache(file);

				// With no cached info, a missing file gives NotAvailable and an existing one gives
				// ReadOnly; the warning is posted only when DisplayExtraInfo is set.
				if (status == null)
				{
					string message = string.Format("unknown status {0}", file);
					if (!BelraLor.IO.File.Exists(file.StringPath))
					{
						message = string.Format("{0} (file does not exist)", message);
						fileRight = EFileRights.NotAvailable;
					}
					else
					{
						fileRight = EFileRights.ReadOnly;
					}
					if (vcPlugin.DisplayExtraInfo)
						log.PostWarningMessage(string.Format("Refresh failed: {0}", message));
				}
				else if (status.Status == FileStatus.OutSync)
				{
					// When the file is out of sync, a read-only file on disk gives ReadOnly, while
					// a writable or missing file gives NotAvailable.
					BelraLor.IO.FileInfo info = new BelraLor.IO.FileInfo(file.StringPath);
					if (info.Exists && info.IsReadOnly)
						fileRight = EFileRights.ReadOnly;
					else
						fileRight = EFileRights.NotAvailable;
				}
				else
				{
					fileRight = EFileRights.ReadOnly;
				}

				HashSet<AlnoTix.EditableObject> pathObjects;
				HashSet<AlnoTix.Entity> pathEntities;
				if (pathObjectsMap.TryGetValue(file, out pathObjects))
				{
					foreach (var obj in pathObjects)
					{
						// Status comes only from main files, and rights are never overwritten once
						// ReadOnly, so ReadOnly from any file an object maps to wins regardless of
						// iteration order.
						obj.VersionControlStatus = (status == null) ? FileStatus.Unknown : status.Status;
						if (obj.FileRights != EFileRights.ReadOnly)
							obj.SetFileRights(fileRight);
					}
				}
				if (pathEntitiesMap.TryGetValue(file, out pathEntities))
				{
					foreach (var entity in pathEntities)
					{
						if (entity.FileRights != EFileRights.ReadOnly)
							entity.SetFileRights(fileRight);
					}
				}
			}

            Result = new List<AlnoTix.EditableObject>();
            foreach(var obj in validAffectedObjects)
            {
                // Only objects left NotAvailable are returned, and they are marked as writable
                // elsewhere, unless their file has no status at all (it is in no workspace).
                if (obj.FileRights == EFileRights.NotAvailable)
                {
                    if (obj.VersionControlStatus != FileStatus.Unknown)
                        obj.VersionControlStatus = FileStatus.OutSync;
                    Result.Add(obj);
                }
            }

            // Every controller that had a requested entity is notified, even when all its objects
            // were destroyed.
            foreach (var kvp in m_Controllers)
                kvp.Key.ThrowObjectsRefreshed();

            // ToDictionary throws if two live affected objects share a GUID.
            vcPlugin.ThrowEditableObjectsStatusRefreshedEvent(new EditableObjectsStatusRefreshedEventArgs(validAffectedObjects.ToDictionary(obj => obj.GUID)));

            var selectionPanel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<SelectionPanel>();
            if (selectionPanel != null)
                selectionPanel.OnObjectsRefreshed();
        }

        #endregion
    }
}
