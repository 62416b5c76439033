using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the prefabs of the level.
    /// </summary>
    public class MPrefabManager : MGameObjectController
    {
        private static MPrefabManager s_Instance;

        private readonly Dictionary<string, List<Guid>> m_Prefabs = new Dictionary<string, List<Guid>>();

        public static MPrefabManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MPrefabManager();
                return s_Instance;
            }
        }

        public MPrefabManager()
            : base("Prefabs")
        {
            ObjectFolderName = "Prefabs";
        }

        /// <summary>
        /// The names of the prefabs made in this session.
        /// </summary>
        public ICollection<string> PrefabNames
        {
            get { return m_Prefabs.Keys; }
        }

        public IList<Guid> GetPrefabObjects(string name)
        {
            List<Guid> objects;
            return m_Prefabs.TryGetValue(name, out objects) ? objects : null;
        }

        /// <summary>
        /// Makes a prefab of the selected objects that are open for edit: they join one new group,
        /// kept under the prefab's name. Returns the objects, or null when none could join or the
        /// name is taken.
        /// </summary>
        public IList<Guid> CreatePrefab(string name, SelectionSet selection)
        {
            if (string.IsNullOrEmpty(name) || m_Prefabs.ContainsKey(name))
                return null;

            uint groupID = ToolFramework.Instance.GroupIDGetter.GetNextGroupID();
            List<Guid> objects = new List<Guid>();
            foreach (ISelectable selectable in selection)
            {
                Entity entity = selectable as Entity;
                if (entity != null && entity.CanEdit())
                {
                    entity.GroupID = groupID;
                    objects.Add(entity.GUID);
                }
            }
            if (objects.Count == 0)
                return null;
            m_Prefabs.Add(name, objects);
            return objects;
        }

        public override void Clear(bool andLevelTemplateObjects)
        {
            m_Prefabs.Clear();
            base.Clear(andLevelTemplateObjects);
        }
    }
}
