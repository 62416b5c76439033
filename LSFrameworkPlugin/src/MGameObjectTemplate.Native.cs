using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Flags of a game object template.
    /// </summary>
    [Flags]
    public enum GameObjectTemplateFlags : uint
    {
        GO_FLAG_NONE = 0,
        GO_FLAG_MOD_REMOVED = 1,
    }

    /// <summary>
    /// The template's client and server halves and the reads and writes of its native values.
    /// </summary>
    public abstract unsafe partial class MGameObjectTemplate
    {
        private ls.GameObjectTemplate* m_ClientTemplate;
        private ls.GameObjectTemplate* m_ServerTemplate;

        /// <summary>
        /// The values are read from the client template, or from the server template when there
        /// is no client one.
        /// </summary>
        protected MGameObjectTemplate(EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller)
        {
            m_ClientTemplate = clientTemplate;
            m_ServerTemplate = serverTemplate;
            m_Template = clientTemplate != null ? clientTemplate : serverTemplate;
        }

        public ls.GameObjectTemplate* GetClientTemplate()
        {
            return m_ClientTemplate;
        }

        public ls.GameObjectTemplate* GetServerTemplate()
        {
            return m_ServerTemplate;
        }

        /// <summary>
        /// Asks the engine to rebuild the object's visual from the template's values.
        /// </summary>
        protected virtual void UpdateVisual()
        {
            UpdateTransform();
        }

        protected virtual void ReloadVisual()
        {
            UpdateVisual();
        }

        /// <summary>
        /// Hands the object's place to its game objects in the engine.
        /// </summary>
        public override void UpdateTransform()
        {
            base.UpdateTransform();
            ls.Vector3 translate = new ls.Vector3 { x = Position.X, y = Position.Y, z = Position.Z };
            ls.Globals.GameObject_SetTransform(GetClientGameObject(), translate, Scale);
            ls.Globals.GameObject_SetTransform(GetServerGameObject(), translate, Scale);
        }

        /// <summary>
        /// The size of the bounds of the object's game object; an object without one has none.
        /// </summary>
        public override BelraLor.Vector3 GetSize()
        {
            ls.IGameObject* gameObject = GetClientGameObject();
            if (gameObject == null)
                return base.GetSize();
            GameObjects.Bound bound = ls.Globals.GameObject_GetBound(gameObject);
            return new BelraLor.Vector3(bound.Max.x - bound.Min.x, bound.Max.y - bound.Min.y, bound.Max.z - bound.Min.z);
        }

        protected virtual void ShowSelectionBounds()
        {
            if (m_BoundLines == null)
            {
                m_BoundLines = (rf.Line*)Marshal.AllocHGlobal(40);
                *m_BoundLines = new rf.Line();
                LSFrameworkInstances.AddLine(LSFrameworkInstances.GetLineManager(), m_BoundLines);
            }
        }

        public virtual void ShowSelectionOverlay()
        {
            m_OverlayMaterialApplied = m_OverlayMaterial != null;
        }

        public virtual void HideSelectionOverlay()
        {
            m_OverlayMaterialApplied = false;
        }

        protected virtual void ShowSelectionPhysics()
        {
            ShowSelectionPhysics(false);
        }

        /// <summary>
        /// Shows the physics shapes over the object: while it is selected, or always with force
        /// (objects that show their physics in place of the overlay).
        /// </summary>
        public virtual void ShowSelectionPhysics(bool force)
        {
            m_PhysicsOverlayApplied = force || IsSelected;
        }

        protected virtual void HideSelectionPhysics()
        {
            m_PhysicsOverlayApplied = false;
        }

        private static void DeleteUniqueRegister(rf.LineMan* lineManager, rf.Line* lines)
        {
            LSFrameworkInstances.KillLine(lineManager, lines);
        }

        private static void delete_lines(rf.Line* lines)
        {
            LSFrameworkInstances.LineDestructor(lines);
        }

        private static void free_lines_memory(void* lines, uint size)
        {
            LSFrameworkInstances.Dealloc(lines, size);
        }

        /// <summary>
        /// Points the template at another file, one step to undo: a name without a full path is a
        /// file in the folder of the object's file, the level's, whose banks load with it (without
        /// an extension, a bank); an empty name changes nothing. Copies of a template keep the
        /// source's file. The old file is marked as ChangeLevel marks it, the new one by the change,
        /// so the save writes the object there and the old file without it.
        /// </summary>
        protected void SetFileName(string fileName)
        {
            string oldFile = FileName;
            if (string.IsNullOrEmpty(fileName))
                return;
            if (!string.IsNullOrEmpty(oldFile) && !System.IO.Path.IsPathRooted(fileName))
                fileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(oldFile), System.IO.Path.GetFileName(System.IO.Path.HasExtension(fileName) ? fileName : fileName + ".lsb"));
            m_Template->mFileName.mData = (sbyte*)Marshal.StringToHGlobalAnsi(fileName);
            if (Controller != null && !string.IsNullOrEmpty(oldFile))
                Controller.AddModifiedFile(oldFile);
            NotifyPropertyChanged("FileName", oldFile);
        }

        /// <summary>
        /// Moves the object into the named level of the active module: its engine templates take
        /// that level and its bank, so that saving the controller writes the object there and no
        /// longer into the file it was in, and it leaves the layers of the level it was in. False
        /// while no module is loaded or without a name.
        /// </summary>
        public override bool ChangeLevel(string levelName)
        {
            string bank = MGameObjectController.GetLevelTemplateBank(levelName);
            if (bank == null || m_Template == null)
                return false;
            string oldFile = FileName;
            foreach (IntPtr pointer in new[] { (IntPtr)m_ClientTemplate, (IntPtr)m_ServerTemplate })
            {
                ls.GameObjectTemplate* template = (ls.GameObjectTemplate*)pointer;
                if (template == null)
                    continue;
                template->mLevelName.Set(levelName);
                template->mFileName.Set(bank);
            }
            base.ChangeLevel(levelName);
            MLayerManager.Instance.RemoveTemplate(this);
            if (Controller != null)
            {
                if (!string.IsNullOrEmpty(oldFile))
                    Controller.AddModifiedFile(oldFile);
                Controller.AddModifiedFile(bank);
            }
            return true;
        }

        /// <summary>
        /// The id of the root template this template is made from; empty for a root template.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual Guid RootTemplateId
        {
            get
            {
                Guid id;
                return Guid.TryParse(ReadString(template_get_root_template_id(m_Template)), out id) ? id : Guid.Empty;
            }
            set
            {
                Guid old = RootTemplateId;
                m_Template->mRootTemplate.mData = value == Guid.Empty ? null : (sbyte*)Marshal.StringToHGlobalAnsi(value.ToString());
                NotifyPropertyChanged("RootTemplateId", old);
            }
        }

        /// <summary>
        /// Makes the template a copy of the root template of that name (registered so the name
        /// resolves); an empty name makes it a root template.
        /// </summary>
        protected void SetRootTemplateByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                RootTemplateId = Guid.Empty;
                return;
            }
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                MGameObjectTemplate root = entity as MGameObjectTemplate;
                if (root != null && root != this && root.IsRootTemplate() && root.Name == name)
                {
                    ls.GlobalTemplateManager.Register(LSFrameworkInstances.GetGlobalTemplateManager(), root.GUID.ToString(), root.GetTemplate());
                    RootTemplateId = root.GUID;
                    return;
                }
            }
        }

        [System.ComponentModel.Category("Rendering")]
        public virtual bool ShadowProxy
        {
            get { return m_Template->mShadowProxy; }
            set
            {
                bool old = m_Template->mShadowProxy;
                m_Template->mShadowProxy = value;
                UpdateVisual();
                NotifyPropertyChanged("ShadowProxy", old);
            }
        }

        [System.ComponentModel.Category("Rendering")]
        public virtual bool AllowReceiveDecalWhenAnimated
        {
            get { return m_Template->mAllowReceiveDecalWhenAnimated; }
            set
            {
                bool old = m_Template->mAllowReceiveDecalWhenAnimated;
                m_Template->mAllowReceiveDecalWhenAnimated = value;
                UpdateVisual();
                NotifyPropertyChanged("AllowReceiveDecalWhenAnimated", old);
            }
        }

        /// <summary>
        /// Whether the object's visual is shown; a hidden object is shown again only explicitly.
        /// </summary>
        protected bool m_ShowVisual = true;

        private bool m_PropegateChangesToLevelCache = true;
        private bool m_ShowInheritedOverlay;
        private bool m_ShowOverriddenOverlay;

        /// <summary>
        /// Whether changes of a root template are passed on to the copies in the level cache;
        /// switched off while a copy takes over many values at once.
        /// </summary>
        protected bool PropegateChangesToLevelCache
        {
            get { return m_PropegateChangesToLevelCache; }
            set { m_PropegateChangesToLevelCache = value; }
        }

        /// <summary>
        /// Adds this template to the references found for a resource search.
        /// </summary>
        protected void ReportResourceDependency(ref List<IReference> references)
        {
            ELocalityType locality = IsRootTemplate() ? ELocalityType.ELocalityType_ROOT : (Global ? ELocalityType.ELocalityType_GLOBAL : ELocalityType.ELocalityType_LOCAL);
            MModule module = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            references.Add(new TemplateReference(this, module != null ? module.Name : string.Empty, locality));
        }

        /// <summary>
        /// The file the object is saved to: its id in its controller's object folder.
        /// </summary>
        protected string GetObjectFileName()
        {
            EntityController controller = Controller;
            string folder = controller != null ? System.IO.Path.Combine(controller.DataRoot ?? string.Empty, controller.ObjectFolderName ?? string.Empty) : string.Empty;
            return System.IO.Path.Combine(folder, GUID.ToString() + ".lsx");
        }

        /// <summary>
        /// Snapping changed: the object is placed again with the new settings.
        /// </summary>
        protected void OnSnapChanged(object sender, EventArgs e)
        {
            UpdateTransform();
        }

        public bool ShowInheritedOverlay
        {
            get { return m_ShowInheritedOverlay; }
        }

        public bool ShowOverriddenOverlay
        {
            get { return m_ShowOverriddenOverlay; }
        }

        /// <summary>
        /// Tints the object while it takes values from its root template.
        /// </summary>
        public void SetShowInheritedOverlay(bool show)
        {
            m_ShowInheritedOverlay = show;
            UpdateVisual();
        }

        /// <summary>
        /// Tints the object while it overrides values of its root template.
        /// </summary>
        public void SetShowOverriddenOverlay(bool show)
        {
            m_ShowOverriddenOverlay = show;
            UpdateVisual();
        }

        private static string ReadString(ls.FixedString* value)
        {
            return value == null || value->mData == null ? string.Empty : new string(value->mData);
        }

        private static char[] template_get_name(ls.GameObjectTemplate* template)
        {
            return ReadString(&template->mName).ToCharArray();
        }

        private static char[] template_get_levelname(ls.GameObjectTemplate* template)
        {
            return ReadString(&template->mLevelName).ToCharArray();
        }

        private static char[] template_get_filename(ls.GameObjectTemplate* template)
        {
            return ReadString(&template->mFileName).ToCharArray();
        }

        private static char[] template_get_visual_id(ls.GameObjectTemplate* template)
        {
            return ReadString(&template->mVisualID).ToCharArray();
        }

        private static char[] template_get_physics_id(ls.GameObjectTemplate* template)
        {
            return ReadString(&template->mPhysicsID).ToCharArray();
        }

        private static ls.FixedString* template_get_root_template_id(ls.GameObjectTemplate* template)
        {
            return &template->mRootTemplate;
        }

        private static bool fixedstring_is_null(ls.FixedString* value)
        {
            return value == null || value->mData == null;
        }

        private static int fixedstring_get_length(ls.FixedString* value)
        {
            return ReadString(value).Length;
        }

        private static GameObjectTemplateFlags template_get_flags(ls.GameObjectTemplate* template)
        {
            return (GameObjectTemplateFlags)template->mFlags;
        }

        private static bool template_is_mod_removed(ls.GameObjectTemplate* template)
        {
            return (template_get_flags(template) & GameObjectTemplateFlags.GO_FLAG_MOD_REMOVED) != 0;
        }

        private static bool template_get_cast_shadow(ls.GameObjectTemplate* template)
        {
            return template->mCastShadow;
        }

        private static void template_set_cast_shadow(ls.GameObjectTemplate* template, bool value)
        {
            template->mCastShadow = value;
        }

        private static bool template_get_recieve_decal(ls.GameObjectTemplate* template)
        {
            return template->mReceiveDecal;
        }

        private static void template_set_recieve_decal(ls.GameObjectTemplate* template, bool value)
        {
            template->mReceiveDecal = value;
        }

        private static bool template_get_reflecting(ls.GameObjectTemplate* template)
        {
            return template->mReflecting;
        }

        private static void template_set_reflecting(ls.GameObjectTemplate* template, bool value)
        {
            template->mReflecting = value;
        }

        private static EAlphaChannel template_get_alpha_channels(ls.GameObjectTemplate* template)
        {
            return (EAlphaChannel)template->mAlphaChannels;
        }

        private static void template_set_alpha_channels(ls.GameObjectTemplate* template, EAlphaChannel value)
        {
            template->mAlphaChannels = (int)value;
        }

        private static uint template_get_group_id(ls.GameObjectTemplate* template)
        {
            return template->mGroupID;
        }

        private static void template_set_group_id(ls.GameObjectTemplate* template, uint value)
        {
            template->mGroupID = value;
        }
    }
}
