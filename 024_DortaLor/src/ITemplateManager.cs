using System;
using System.Collections.Generic;
using AlnoTix;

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
                if (pair.Value.Name == templateName)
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
    }
}
