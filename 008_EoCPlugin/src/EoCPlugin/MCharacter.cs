using System.ComponentModel;
using System.Drawing.Design;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// A character placed in a level or a character root template.
    /// </summary>
    public unsafe class MCharacter : MEoCGameObjectTemplate
    {
        private MCharacterVisualSet m_VisualSet;
        private MCharacterVisualSetRandom m_VisualSetRandom = new MCharacterVisualSetRandom();

        public MCharacter(EntityController controller, eoc.CharacterTemplate* clientTemplate, eoc.CharacterTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        public override string TypeId
        {
            get { return "character"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 4; }
        }

        /// <summary>
        /// The visual set of a root template: the visuals and colors to choose from.
        /// </summary>
        [Category("Visual")]
        public MCharacterVisualSet VisualSet
        {
            get { return m_VisualSet; }
            set
            {
                MCharacterVisualSet old = m_VisualSet;
                m_VisualSet = value;
                NotifyPropertyChanged("VisualSet", old);
            }
        }

        /// <summary>
        /// The visuals and colors picked from the root template's visual set.
        /// </summary>
        [Category("Visual")]
        public MCharacterVisualSetRandom VisualSetRandom
        {
            get { return m_VisualSetRandom; }
            set
            {
                MCharacterVisualSetRandom old = m_VisualSetRandom;
                m_VisualSetRandom = value ?? new MCharacterVisualSetRandom();
                NotifyPropertyChanged("VisualSetRandom", old);
            }
        }

        public eoc.CharacterTemplate* GetCharacterTemplate()
        {
            return (eoc.CharacterTemplate*)GetTemplate();
        }
    }
}
