using System;
using System.Collections.Generic;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Owns the entities of one kind, keyed by GUID, keeps them in the EntityRegistry, and saves the
    /// files that were modified through its save task.
    /// </summary>
    public class EntityController : SaveTaskHandler
    {
        private static readonly List<EntityController> s_AllControllers = new List<EntityController>();

        private Dictionary<Guid, Entity> m_Objects;
        private List<Path> m_ModifiedFiles;
        private string m_ObjectFolderName;
        private string m_DataRoot;

        public event EventHandler<AddObjectEventArgs> ObjectAdded;
        public event EventHandler<RemovedObjectEventArgs> ObjectRemoved;
        public event EventHandler ObjectsRefreshed;

        public EntityController(string name)
            : base(name)
        {
            m_Objects = new Dictionary<Guid, Entity>();
            m_ModifiedFiles = new List<Path>();
            m_ObjectFolderName = string.Empty;
            m_DataRoot = string.Empty;
            s_AllControllers.Add(this);
        }

        public EntityController()
            : this(string.Empty)
        {
        }

        public static IEnumerable<EntityController> AllControllers
        {
            get { return s_AllControllers; }
        }

        public Dictionary<Guid, Entity> Objects
        {
            get { return m_Objects; }
        }

        public string ObjectFolderName
        {
            get { return m_ObjectFolderName; }
            set { m_ObjectFolderName = value; }
        }

        /// <summary>
        /// Folder, below the game data folder, that the controller saves to.
        /// </summary>
        public virtual string DataRoot
        {
            get { return m_DataRoot; }
            set { m_DataRoot = value; }
        }

        public virtual bool HasLocals
        {
            get { return false; }
        }

        public virtual bool HasGlobals
        {
            get { return false; }
        }

        public virtual void DoInit()
        {
        }

        public virtual void DoLoad()
        {
        }

        /// <summary>
        /// Writes one modified file.
        /// </summary>
        public virtual bool DoSave(Path fileName)
        {
            return true;
        }

        public override bool DoSave()
        {
            return SaveAll();
        }

        /// <summary>
        /// Saves the given files; eSaveMode and refreshStatus are for controllers that save
        /// through other tools.
        /// </summary>
        public virtual bool Save(List<Path> filesToSave, eSaveMode saveMode, bool refreshStatus)
        {
            bool result = true;
            foreach (Path file in filesToSave)
            {
                if (DoSave(file))
                    m_ModifiedFiles.Remove(file);
                else
                    result = false;
            }
            if (m_ModifiedFiles.Count == 0)
                RemoveSaveTask();
            return result;
        }

        /// <summary>
        /// Saves every modified file; the ones that fail stay modified.
        /// </summary>
        public bool SaveAll()
        {
            bool result = true;
            foreach (Path file in new List<Path>(m_ModifiedFiles))
            {
                if (DoSave(file))
                    m_ModifiedFiles.Remove(file);
                else
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Marks a file as modified and asks the save service to save this controller.
        /// </summary>
        public void AddModifiedFile(Path file)
        {
            if (IgnoreModifications)
                return;
            if (!m_ModifiedFiles.Contains(file))
                m_ModifiedFiles.Add(file);
            AddSaveTask();
        }

        public IList<Path> ModifiedFiles
        {
            get { return m_ModifiedFiles; }
        }

        public virtual Guid GetRootFromEntity(Guid guid)
        {
            return guid;
        }

        /// <summary>
        /// Takes the entity into this controller and the registry. bModified marks its file for
        /// saving.
        /// </summary>
        public void AddObject(Entity entity, bool bModified)
        {
            m_Objects[entity.GUID] = entity;
            entity.Controller = this;
            entity.IsEditableObjectDestroyed = false;
            if (!EntityRegistry.Instance.HasObject(entity.GUID))
                EntityRegistry.Instance.RegisterObject(entity);
            entity.PropertyChanged -= OnObjectPropertyChanged;
            entity.PropertyChanged += OnObjectPropertyChanged;
            if (bModified && !string.IsNullOrEmpty(entity.FileName))
                AddModifiedFile(entity.FileName);
            if (ObjectAdded != null)
                ObjectAdded(this, new AddObjectEventArgs(entity.GUID));
        }

        /// <summary>
        /// Takes the entity out of this controller and the registry without destroying it.
        /// </summary>
        public void RemoveObject(Entity entity)
        {
            if (m_Objects.Remove(entity.GUID))
            {
                entity.PropertyChanged -= OnObjectPropertyChanged;
                if (EntityRegistry.Instance.GetObject(entity.GUID) == entity)
                    EntityRegistry.Instance.UnregisterObject(entity);
                if (ObjectRemoved != null)
                    ObjectRemoved(this, new RemovedObjectEventArgs(entity.GUID, entity));
            }
        }

        /// <summary>
        /// An edit of a held object (a property set, a move, their undo or redo) marks its file.
        /// </summary>
        private void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Entity entity = (Entity)sender;
            if (!string.IsNullOrEmpty(entity.FileName))
                AddModifiedFile(entity.FileName);
        }

        public virtual Entity RetrieveObject(Guid id)
        {
            Entity entity;
            m_Objects.TryGetValue(id, out entity);
            return entity;
        }

        /// <summary>
        /// Creates a new object from the template with the given id. The engine-side controllers
        /// build it; this one has nothing to build from.
        /// </summary>
        public virtual Entity CreateObjectAt(Guid templateId, Vector3 pos, bool bUpdateView, bool global)
        {
            return null;
        }

        /// <summary>
        /// Creates the object again under the given id and name (e.g. to undo its deletion).
        /// </summary>
        public virtual Entity CreateObjectAt(Guid templateId, Vector3 pos, bool bUpdateView, Guid guid, string name, bool global)
        {
            Entity entity = CreateObjectAt(templateId, pos, bUpdateView, global);
            if (entity != null && guid != Guid.Empty && entity.GUID != guid)
            {
                RemoveObject(entity);
                entity.GUID = guid;
                AddObject(entity, true);
            }
            if (entity != null)
                entity.Name = name;
            return entity;
        }

        /// <summary>
        /// Deselects, destroys and removes the object; false when it is unknown or refuses.
        /// </summary>
        public virtual bool Delete(Guid id)
        {
            Entity entity = RetrieveObject(id);
            if (entity == null || !entity.CanBeDeleted())
                return false;
            if (entity.IsSelected)
            {
                SelectionSet set = new SelectionSet();
                set.Add(entity);
                SelectionManager.Instance.DoDeselect(this, set, true);
            }
            if (!entity.Destroy())
                return false;
            RemoveObject(entity);
            if (!string.IsNullOrEmpty(entity.FileName))
                AddModifiedFile(entity.FileName);
            return true;
        }

        public virtual void Clear()
        {
            foreach (Entity entity in new List<Entity>(m_Objects.Values))
                RemoveObject(entity);
        }

        public virtual void Clear(bool andLevelTemplateObjects)
        {
            Clear();
        }

        /// <summary>
        /// Reads the version-control state of the objects saved in the given file again.
        /// </summary>
        public void UpdateP4Status(string fileName)
        {
            PluginService pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService)) as PluginService;
            IVersionControlPlugin versionControl = pluginService != null ? pluginService.GetPlugin(typeof(IVersionControlPlugin)) as IVersionControlPlugin : null;
            if (versionControl == null)
                return;
            foreach (Entity entity in m_Objects.Values)
            {
                if (string.Equals(entity.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                    versionControl.RefreshEntityStatusFromCache(entity);
            }
        }

        /// <summary>
        /// Tells the panels that the state of the objects changed.
        /// </summary>
        public void ThrowObjectsRefreshed()
        {
            if (ObjectsRefreshed != null)
                ObjectsRefreshed(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                s_AllControllers.Remove(this);
            base.Dispose(disposing);
        }
    }
}
