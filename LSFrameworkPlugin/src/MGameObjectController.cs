using System;
using System.Collections.Generic;
using System.Linq;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the game objects of one kind in the level.
    /// </summary>
    public class MGameObjectController : AlnoTix.EntityController
    {
        private readonly Dictionary<Guid, Entity> m_LevelTemplateObjects = new Dictionary<Guid, Entity>();

        public MGameObjectController()
        {
            JoinGameObjects();
        }

        public MGameObjectController(string name)
            : base(name)
        {
            JoinGameObjects();
        }

        /// <summary>
        /// An object that comes into the level has the engine place its game objects where it
        /// stands; one that leaves it has the engine let them go.
        /// </summary>
        private unsafe void JoinGameObjects()
        {
            ObjectAdded += (sender, e) =>
            {
                Entity entity = RetrieveObject(e.AddedObjectUUID);
                ls.GameObjectTemplate* template = entity != null ? GetNativeTemplate(entity) : null;
                if (template != null)
                    ls.Globals.GameObject_Place(template, new ls.Vector3 { x = entity.Position.X, y = entity.Position.Y, z = entity.Position.Z }, entity.Scale);
            };
            ObjectRemoved += (sender, e) =>
            {
                Entity entity = e.RemovedObject as Entity;
                if (entity != null)
                    ls.Globals.GameObject_Remove(GetNativeTemplate(entity));
            };
        }

        private string m_DefaultXML = string.Empty;

        /// <summary>
        /// The start of the name of the files the kind's objects are saved in.
        /// </summary>
        protected string DefaultXML
        {
            get { return m_DefaultXML; }
            set { m_DefaultXML = value; }
        }

        /// <summary>
        /// The objects that belong to the level's templates rather than to the level itself.
        /// </summary>
        protected Dictionary<Guid, Entity> LevelTemplateObjects
        {
            get { return m_LevelTemplateObjects; }
        }

        /// <summary>
        /// Collects the references that the objects of this controller hold to the resource.
        /// </summary>
        public virtual void FindResourceReferences(IResource resource, ref List<IReference> outReferences)
        {
            foreach (Entity entity in Objects.Values)
                entity.FindResourceReferences(resource, ref outReferences);
        }

        /// <summary>
        /// Collects the objects of this controller that are made from the template.
        /// </summary>
        public virtual void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> outReferences)
        {
            foreach (Entity entity in Objects.Values)
                entity.FindTemplateReferences(templateEntity, ref outReferences);
        }

        /// <summary>
        /// The file the kind's objects are saved to by default.
        /// </summary>
        public Path DefaultFileName
        {
            get { return new Path(System.IO.Path.Combine(DataRoot ?? string.Empty, DefaultXML + ".lsx")); }
        }

        #region The engine's templates of the level's objects

        private static readonly Dictionary<string, MGameObjectController> s_TemplateTypes = new Dictionary<string, MGameObjectController>();
        private static List<IntPtr> s_LevelTemplates = new List<IntPtr>();
        private static readonly HashSet<Path> s_ShownBanks = new HashSet<Path>();

        /// <summary>
        /// Makes this controller the one that keeps the level's objects made from templates of
        /// the engine's type.
        /// </summary>
        protected void AddTemplateType(string type)
        {
            s_TemplateTypes[type] = this;
        }

        /// <summary>
        /// The object of this controller's kind over the engine's template, kept by owner (this
        /// controller for an object of the level, the template manager for a root template).
        /// </summary>
        protected virtual unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return null;
        }

        /// <summary>
        /// The controller that makes objects of the template's type; null when there is none.
        /// </summary>
        private static unsafe MGameObjectController GetKind(ls.GameObjectTemplate* template)
        {
            MGameObjectController kind;
            string type = template->mTypeId.mData != null ? new string(template->mTypeId.mData) : string.Empty;
            return s_TemplateTypes.TryGetValue(type, out kind) ? kind : null;
        }

        /// <summary>
        /// The object of the template's type over the engine's template, under the template's id
        /// and placed where the template is; null when no controller makes objects of its type,
        /// unless the invalid objects' manager is to keep it.
        /// </summary>
        internal static unsafe Entity Wrap(EntityController owner, ls.GameObjectTemplate* template, out MGameObjectController kind)
        {
            kind = GetKind(template) ?? owner as MInvalidObjectManager;
            if (kind == null)
                return null;
            Entity entity = kind.CreateObject(owner ?? kind, template);
            if (entity == null)
                return null;
            entity.GUID = ls.Globals.Template_GetId(template);
            entity.Global = template->mGlobal;
            entity.Position = new Vector3(template->mTranslate.x, template->mTranslate.y, template->mTranslate.z);
            entity.Rotation = new Vector3(template->mRotate.x, template->mRotate.y, template->mRotate.z);
            entity.Scale = template->mScale;
            return entity;
        }

        /// <summary>
        /// The engine's template of an object: its own, or the one the engine keeps under its id.
        /// </summary>
        internal static unsafe ls.GameObjectTemplate* GetNativeTemplate(Entity entity)
        {
            MGameObjectTemplate template = entity as MGameObjectTemplate;
            return template != null ? template.GetTemplate() : ls.Globals.Template_Find(entity.GUID);
        }

        /// <summary>
        /// The bank of the level's objects, in the level's folder of the active module; null while
        /// no module or no level is loaded.
        /// </summary>
        public static string GetLevelTemplateBank(string levelName)
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null || string.IsNullOrEmpty(levelName))
                return null;
            return System.IO.Path.Combine(ToolFramework.Instance.GameDataPath ?? string.Empty, "Mods", mod.Folder, "Levels", levelName, "Templates.lsx");
        }

        /// <summary>
        /// Has the engine read the objects of the level that loaded (its bank, and the banks next to
        /// it that objects were given as their file); each controller of a kind then
        /// takes the objects of its kinds (DoInit), and the invalid objects' manager the others;
        /// then the layer manager takes the level's layers.
        /// </summary>
        public static void LoadLevel(string levelName)
        {
            string bank = GetLevelTemplateBank(levelName);
            s_ShownBanks.Clear();
            if (bank != null)
                s_ShownBanks.Add(bank);
            s_LevelTemplates = bank != null ? ls.Globals.TemplateBank_Load(bank) : new List<IntPtr>();
            string folder = bank != null ? System.IO.Path.GetDirectoryName(bank) : null;
            foreach (string file in folder != null && System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder, "*.lsb") : new string[0])
                s_LevelTemplates.AddRange(ls.Globals.TemplateBank_Load(file));
            foreach (MGameObjectController controller in new HashSet<MGameObjectController>(s_TemplateTypes.Values))
                controller.DoInit();
            MInvalidObjectManager.Instance.DoInit();
            MLayerManager.Instance.LoadLevel(levelName);
        }

        public override void DoInit()
        {
            LoadLocals();
        }

        /// <summary>
        /// Takes the objects of this controller's kinds that the engine read with the level.
        /// </summary>
        protected unsafe void LoadLocals()
        {
            foreach (IntPtr pointer in s_LevelTemplates)
            {
                ls.GameObjectTemplate* template = (ls.GameObjectTemplate*)pointer;
                MGameObjectController kind;
                if (Objects.ContainsKey(ls.Globals.Template_GetId(template)) || (GetKind(template) ?? MInvalidObjectManager.Instance) != this)
                    continue;
                Entity entity = Wrap(this, template, out kind);
                if (entity != null)
                    AddObject(entity, false);
            }
        }

        /// <summary>
        /// Brings the objects of the level that a level template shows into the loaded level: each
        /// template the engine keeps in that level's bank (read from it on first use) that no
        /// object stands for yet is taken by the controller of its kind.
        /// </summary>
        protected static unsafe void LoadSubLevel(string levelName)
        {
            string bank = GetLevelTemplateBank(levelName);
            if (bank == null)
                return;
            s_ShownBanks.Add(bank);
            foreach (IntPtr pointer in ls.Globals.TemplateBank_Get(bank))
            {
                ls.GameObjectTemplate* template = (ls.GameObjectTemplate*)pointer;
                MGameObjectController kind;
                if (EntityRegistry.Instance.HasObject(ls.Globals.Template_GetId(template)))
                    continue;
                Entity entity = Wrap(null, template, out kind);
                if (entity != null)
                    kind.AddObject(entity, false);
            }
        }

        /// <summary>
        /// Makes an object of the loaded level from the template (a root template, or an object
        /// of the level to copy) at the position: the engine makes its template in the level's
        /// bank and the controller of its kind keeps it. Null while no level is loaded or when
        /// no controller makes objects of the template's type.
        /// </summary>
        internal static unsafe Entity CreateLevelObject(Entity source, Vector3 pos, bool global)
        {
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            string bank = GetLevelTemplateBank(level);
            ls.GameObjectTemplate* sourceTemplate = source != null ? GetNativeTemplate(source) : null;
            if (bank == null || sourceTemplate == null || GetKind(sourceTemplate) == null)
                return null;
            MGameObjectTemplate sourceObject = source as MGameObjectTemplate;
            if (sourceObject != null)
                sourceObject.StoreValues();
            ls.GameObjectTemplate* template = ls.Globals.Template_Copy(sourceTemplate, Guid.NewGuid());
            template->mLevelName.Set(level);
            // A copy of an object of this level stays in its file.
            if (sourceObject != null && !sourceObject.IsRootTemplate() && sourceObject.LevelName == level && !string.IsNullOrEmpty(sourceObject.FileName))
                bank = sourceObject.FileName;
            template->mFileName.Set(bank);
            template->mGlobal = global;
            if (sourceObject == null || sourceObject.IsRootTemplate())
                template->mRootTemplate.Set(source.GUID.ToString());
            template->mTranslate = new ls.Vector3 { x = pos.X, y = pos.Y, z = pos.Z };
            template->mRotate = new ls.Vector3 { x = source.Rotation.X, y = source.Rotation.Y, z = source.Rotation.Z };
            template->mScale = source.Scale;
            MGameObjectController kind;
            Entity entity = Wrap(null, template, out kind);
            if (entity == null)
                return null;
            // A copy of a painted decal is a decal of its own for the painter.
            MDecal decal = entity as MDecal;
            if (decal != null && sourceObject != null && !sourceObject.IsRootTemplate() && decal.DecalUUID.Length > 0)
            {
                decal.DecalUUID = Guid.NewGuid().ToString();
                template->mRootTemplate.Set(decal.DecalUUID);
            }
            kind.AddObject(entity, false);
            kind.AddModifiedFile(bank);
            return entity;
        }

        /// <summary>
        /// Copies the object (its id names an object or a root template) at the position.
        /// </summary>
        public override Entity CreateObjectAt(Guid templateId, Vector3 pos, bool bUpdateView, bool global)
        {
            return CreateLevelObject(EntityRegistry.Instance.GetObject(templateId), pos, global);
        }

        /// <summary>
        /// A bank of the engine's templates is written by the engine; other files are the
        /// controller's own.
        /// </summary>
        public override bool DoSave(Path fileName)
        {
            return ls.Globals.TemplateBank_Holds(fileName) ? SaveTemplateBank(fileName) : base.DoSave(fileName);
        }

        /// <summary>
        /// Has the engine write the bank: every object of the engine's that a controller keeps in
        /// that file, placed as the editor shows it. The bank of a level that isn't shown keeps
        /// the objects it holds: the ones moved into it join them.
        /// </summary>
        internal static unsafe bool SaveTemplateBank(Path fileName)
        {
            List<IntPtr> templates = new List<IntPtr>();
            bool shown = s_ShownBanks.Contains(fileName), otherLevel = false;
            foreach (EntityController controller in EntityController.AllControllers)
            {
                foreach (Entity entity in controller.Objects.Values)
                {
                    ls.GameObjectTemplate* template = GetNativeTemplate(entity);
                    if (template == null || ls.Globals.Template_GetId(template) == Guid.Empty || template->mFileName.mData == null || new Path(new string(template->mFileName.mData)) != fileName)
                        continue;
                    template->mTranslate = new ls.Vector3 { x = entity.Position.X, y = entity.Position.Y, z = entity.Position.Z };
                    template->mRotate = new ls.Vector3 { x = entity.Rotation.X, y = entity.Rotation.Y, z = entity.Rotation.Z };
                    template->mScale = entity.Scale;
                    template->mGroupID = entity.GroupID;
                    if (entity is MGameObjectTemplate)
                        ((MGameObjectTemplate)entity).StoreValues();
                    templates.Add((IntPtr)template);
                    otherLevel = otherLevel || (!shown && fileName == new Path(GetLevelTemplateBank(entity.LevelName)));
                }
            }
            if (otherLevel)
                templates.AddRange(ls.Globals.TemplateBank_Load(fileName).Except(templates).ToList());
            return ls.Globals.TemplateBank_Save(fileName, templates);
        }

        #endregion
    }
}
