using System.ComponentModel;

namespace DortaLor
{
    public abstract unsafe partial class MGameObjectTemplate
    {
        private MStringList m_Tags = new MStringList();

        [Category("Base"), Description("The tags of the object.")]
        public virtual MStringList Tags
        {
            get { return m_Tags; }
            set
            {
                MStringList old = m_Tags;
                m_Tags = value;
                NotifyPropertyChanged("Tags", old);
            }
        }

        /// <summary>
        /// The visual the preview shows for the object: its own visual.
        /// </summary>
        public virtual string GetPreviewVisualID()
        {
            return VisualResourceID;
        }

        /// <summary>
        /// Takes over what the root template changed; the base template has nothing of its own to
        /// take over beyond its visual.
        /// </summary>
        public virtual void UpdateFromRootTemplate(bool forceReset)
        {
            UpdateVisual();
        }

        /// <summary>
        /// Collects the references to the skill that the template holds; the base template holds
        /// no skills.
        /// </summary>
        public virtual void FindSkillsReferences(string input, ref System.Collections.Generic.List<AlnoTix.SkillReference> references)
        {
        }
    }
}
