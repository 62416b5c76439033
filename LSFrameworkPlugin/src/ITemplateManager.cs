using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A kind of game object template; the game plugin names its types through it.
    /// </summary>
    public interface ITemplateType
    {
        string Name { get; }
    }

    /// <summary>
    /// Handler that opens the template chooser for a property and returns the chosen value.
    /// </summary>
    public delegate object TemplateIDHandlerDelegate(object context);

    /// <summary>
    /// Holds the root templates of the loaded module, keyed by their identifier, and what the
    /// resource editors read about them.
    /// </summary>
    public partial class ITemplateManager : EntityController, IAnimationSetResolver
    {
        /// <summary>
        /// Set by the plugin that owns the template chooser; returns null while none is set.
        /// </summary>
        public static TemplateIDHandlerDelegate TemplateIDHandler = context => null;

        private string[] m_WeaponTypes = new string[0];
        private List<string> m_AnimTypes = new List<string>();

        public string[] WeaponTypes
        {
            get { return m_WeaponTypes; }
            set { m_WeaponTypes = value; }
        }

        public List<string> AnimTypes
        {
            get { return m_AnimTypes; }
        }

        /// <summary>
        /// The animations that templates of the given type use on the visual.
        /// </summary>
        public virtual List<AnimationDescription> BuildAnimationListForType(string type, VisualResource visual)
        {
            return new List<AnimationDescription>();
        }

        public unsafe void* GetLocalTemplateManager()
        {
            return ls.Globals.GetLocalTemplateManager();
        }

        /// <summary>
        /// Removes the level-local template of that name from the manager.
        /// </summary>
        public void DestroyLocalTemplate(string templateName)
        {
            List<Guid> ids = new List<Guid>();
            foreach (KeyValuePair<Guid, Entity> pair in Objects)
            {
                // Placed objects take their root template's name; the root template stays.
                MGameObjectTemplate template = pair.Value as MGameObjectTemplate;
                if (pair.Value.Name == templateName && (template == null || !template.IsRootTemplate()))
                    ids.Add(pair.Key);
            }
            foreach (Guid id in ids)
            {
                Objects.Remove(id);
            }
        }

        /// <summary>
        /// The animation set types the templates use.
        /// </summary>
        public virtual IEnumerable<string> GetAnimationSetTypes()
        {
            return m_AnimTypes;
        }

        /// <summary>
        /// The animations of a subset of an animation set type; the base manager knows none.
        /// </summary>
        public virtual IEnumerable<AnimationDescription> GetAnimationSubSetAnimations(string animationSetType, string subSetName, int subSetId)
        {
            return new List<AnimationDescription>();
        }

        public virtual void FindReferences(IResource resource, List<string> references)
        {
        }

        /// <summary>
        /// The bank of a module's root templates, in its resource folder.
        /// </summary>
        public static string GetRootTemplateBank(MModule module)
        {
            return System.IO.Path.Combine(ToolFramework.Instance.GameDataPath ?? string.Empty, "Public", module.Folder, "RootTemplates", "RootTemplates.lsx");
        }

        /// <summary>
        /// The root templates of the loaded module and of the modules it depends on, as the engine
        /// keeps them from their banks; a later module's template replaces one with its id.
        /// </summary>
        public unsafe void LoadRootTemplates()
        {
            Clear();
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return;
            foreach (MModule module in mod.GetLoadOrderedModules())
            {
                foreach (IntPtr pointer in ls.Globals.TemplateBank_Get(GetRootTemplateBank(module)))
                {
                    MGameObjectController kind;
                    Entity template = MGameObjectController.Wrap(this, (ls.GameObjectTemplate*)pointer, out kind);
                    if (template == null)
                        continue;
                    Entity replaced = RetrieveObject(template.GUID);
                    if (replaced != null)
                        RemoveObject(replaced);
                    AddObject(template, false);
                }
            }
        }

        /// <summary>
        /// Places an object made from the root template in the loaded level.
        /// </summary>
        public override Entity CreateObjectAt(Guid templateId, Vector3 pos, bool bUpdateView, bool global)
        {
            return MGameObjectController.CreateLevelObject(RetrieveObject(templateId), pos, global);
        }

        /// <summary>
        /// A new root template of the loaded module, named as given: a copy of the source's
        /// values, or an empty template of the type when there is no source. It is kept in the
        /// module's bank and saved with it. Null while no module is loaded, without a name, or
        /// when no controller makes objects of the type.
        /// </summary>
        public unsafe Entity CreateRootTemplate(string type, Entity source, string name)
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            ls.GameObjectTemplate* sourceTemplate = source != null ? MGameObjectController.GetNativeTemplate(source) : null;
            if (mod == null || string.IsNullOrEmpty(name) || (source != null && sourceTemplate == null))
                return null;
            Guid id = Guid.NewGuid();
            if (source is MGameObjectTemplate)
                ((MGameObjectTemplate)source).StoreValues();
            ls.GameObjectTemplate* template = sourceTemplate != null ? ls.Globals.Template_Copy(sourceTemplate, id) : ls.Globals.Template_Create(type, id, name);
            template->mName.Set(name);
            template->mLevelName.Set(string.Empty);
            template->mRootTemplate.mData = null;
            template->mGlobal = false;
            template->mTranslate = new ls.Vector3();
            string bank = GetRootTemplateBank(mod);
            template->mFileName.Set(bank);
            MGameObjectController kind;
            Entity root = MGameObjectController.Wrap(this, template, out kind);
            if (root == null)
                return null;
            ls.GlobalTemplateManager.Register(LSFrameworkInstances.GetGlobalTemplateManager(), id.ToString(), template);
            AddObject(root, false);
            AddModifiedFile(bank);
            return root;
        }

        public override bool DoSave(BelraLor.Path fileName)
        {
            return MGameObjectController.SaveTemplateBank(fileName);
        }
    }
}
