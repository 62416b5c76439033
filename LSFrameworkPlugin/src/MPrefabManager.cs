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
            AddTemplateType("prefab");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MPrefab(owner, template, null);
        }

        private MPrefab GetPrefab(string name)
        {
            foreach (Entity entity in Objects.Values)
            {
                MPrefab prefab = entity as MPrefab;
                if (prefab != null && prefab.Name == name)
                    return prefab;
            }
            return null;
        }

        /// <summary>
        /// The names of the level's prefabs.
        /// </summary>
        public ICollection<string> PrefabNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (Entity entity in Objects.Values)
                {
                    if (entity is MPrefab)
                        names.Add(entity.Name);
                }
                return names;
            }
        }

        public IList<Guid> GetPrefabObjects(string name)
        {
            MPrefab prefab = GetPrefab(name);
            return prefab != null ? prefab.GetObjects() : null;
        }

        /// <summary>
        /// Makes a prefab of the selected objects that are open for edit: they join one new group,
        /// and the prefab, a template of the loaded level in the middle of them, keeps them.
        /// Returns the objects, or null when none could join, the name is taken or no level is
        /// loaded.
        /// </summary>
        public unsafe IList<Guid> CreatePrefab(string name, SelectionSet selection)
        {
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            string bank = GetLevelTemplateBank(level);
            if (string.IsNullOrEmpty(name) || GetPrefab(name) != null || bank == null)
                return null;

            uint groupID = ToolFramework.Instance.GroupIDGetter.GetNextGroupID();
            List<Guid> objects = new List<Guid>();
            Vector3 center = Vector3.Zero;
            foreach (ISelectable selectable in selection)
            {
                Entity entity = selectable as Entity;
                if (entity != null && entity.CanEdit())
                {
                    entity.GroupID = groupID;
                    objects.Add(entity.GUID);
                    center = center + entity.Position;
                }
            }
            if (objects.Count == 0)
                return null;

            ls.GameObjectTemplate* template = ls.Globals.Template_Create("prefab", Guid.NewGuid(), name);
            template->mLevelName.Set(level);
            template->mFileName.Set(bank);
            template->mGroupID = groupID;
            ls.Globals.Template_SetChildren(template, objects.ToArray());
            MGameObjectController kind;
            Entity prefab = Wrap(this, template, out kind);
            prefab.Position = center * (1.0f / objects.Count);
            AddObject(prefab, true);
            return objects;
        }
    }
}
