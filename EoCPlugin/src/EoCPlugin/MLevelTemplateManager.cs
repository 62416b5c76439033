using System;
using System.Collections.Generic;
using System.Linq;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The controller of the level's level templates (sub-levels placed in the level). It knows
    /// which objects of the loaded level came in with each level template (its children: the
    /// objects whose level is the template's sub-level).
    /// </summary>
    public class MLevelTemplateManager : MGameObjectController
    {
        private static MLevelTemplateManager s_Instance;

        private readonly Dictionary<Guid, List<Entity>> m_Children = new Dictionary<Guid, List<Entity>>();

        public static MLevelTemplateManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MLevelTemplateManager();
                return s_Instance;
            }
        }

        private MLevelTemplateManager()
        {
            DefaultXML = "leveltemplates-";
            AddTemplateType(MLevelTemplateType.s_Name);
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MLevelTemplate(owner, (ls.LevelTemplate*)template, null);
        }

        public override string Name
        {
            get { return "LevelTemplates"; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }

        public override bool HasGlobals
        {
            get { return false; }
        }

        /// <summary>
        /// The objects of the other controllers that belong to the level template.
        /// </summary>
        public List<Entity> GetChildren(MLevelTemplate levelTemplate)
        {
            List<Entity> children;
            return m_Children.TryGetValue(levelTemplate.GUID, out children) ? children : new List<Entity>();
        }

        /// <summary>
        /// Takes the level's level templates, each with the objects of its sub-level.
        /// </summary>
        public override void DoInit()
        {
            base.DoInit();
            foreach (MLevelTemplate levelTemplate in Objects.Values.OfType<MLevelTemplate>().ToList())
                InitLevelTemplate(levelTemplate);
        }

        /// <summary>
        /// Brings the template's sub-level into the level and collects its children: every object
        /// of another controller whose level is the template's sub-level.
        /// </summary>
        public void InitLevelTemplate(MLevelTemplate levelTemplate)
        {
            string subLevel = levelTemplate.SubLevelName;
            List<Entity> children = new List<Entity>();
            if (!string.IsNullOrEmpty(subLevel))
            {
                LoadSubLevel(subLevel);
                foreach (EntityController controller in EntityController.AllControllers)
                {
                    if (controller == this)
                        continue;
                    children.AddRange(controller.Objects.Values.Where(entity => entity.LevelName == subLevel));
                }
            }
            m_Children[levelTemplate.GUID] = children;
        }

        /// <summary>
        /// Removes the template's children from the level.
        /// </summary>
        public void DeleteChildrenOfLevelTemplate(MLevelTemplate levelTemplate)
        {
            foreach (Entity child in GetChildren(levelTemplate))
            {
                if (child.Controller != null)
                    child.Controller.RemoveObject(child);
            }
            m_Children.Remove(levelTemplate.GUID);
        }

        public override void Clear()
        {
            m_Children.Clear();
            base.Clear();
        }
    }
}
