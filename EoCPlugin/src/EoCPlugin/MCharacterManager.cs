/*
 * A single, lazily created controller for character templates. It registers the "character"
 * template type, uses "characters-" as its default file prefix and wraps each native template as
 * an MCharacter. It can also gather skill references from both its level objects and its level
 * template objects.
 */
using System.Collections.Generic;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The controller of the level's characters (saved as "characters-&lt;level&gt;").
    /// </summary>
    public class MCharacterManager : MGameObjectController
    {
        private static MCharacterManager s_Instance;

        public static MCharacterManager Instance
        {
            get
            {
                // The instance is built by the first caller of Instance, and there is no locking
                // around its creation.
                if (s_Instance == null)
                    s_Instance = new MCharacterManager();
                return s_Instance;
            }
        }

        private MCharacterManager()
        {
            DefaultXML = "characters-";
            AddTemplateType("character");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MCharacter(owner, (eoc.CharacterTemplate*)template, null);
        }

        public override string Name
        {
            get { return "Characters"; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }

        public override bool HasGlobals
        {
            get { return true; }
        }
    

        /// <summary>
        /// Adds the references to the skills named in input made by the characters this
        /// controller holds (level characters and its level template's).
        /// </summary>
        public void FindSkillsReferences(string input, ref List<SkillReference> references)
        {
            // A null list is replaced by a new one, which the caller receives through the ref
            // parameter.
            if (references == null)
                references = new List<SkillReference>();
            // An entity present in both collections is searched only once, because the seen set
            // rejects the second Add.
            HashSet<Entity> seen = new HashSet<Entity>();
            List<Entity> entities = new List<Entity>(Objects.Values);
            entities.AddRange(LevelTemplateObjects.Values);
            foreach (Entity entity in entities)
            {
                MGameObjectTemplate template = entity as MGameObjectTemplate;
                if (template != null && seen.Add(entity))
                    template.FindSkillsReferences(input, ref references);
            }
        }
    }
}
