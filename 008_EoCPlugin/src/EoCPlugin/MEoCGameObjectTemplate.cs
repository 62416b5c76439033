using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The game's placeable templates (scenery, items, characters, projectiles): the game object
    /// template with the game's fade, passability, sound, blocker and AI bound settings.
    /// </summary>
    public abstract unsafe class MEoCGameObjectTemplate : MGameObjectTemplate
    {
        private bool m_Fadeable;
        private string m_FadeGroup = string.Empty;
        private bool m_FadeIn;
        private float m_Opacity = 1.0f;
        private bool m_SeeThrough;
        private bool m_CanSeeThrough;
        private bool m_CanShootThrough;
        private bool m_CanClickThrough;
        private bool m_CanWalkThrough;
        private bool m_WalkOn;
        private bool m_Wadable;
        private short m_SoundAttenuation;
        private string m_LoopSound = string.Empty;
        private string m_SoundInitEvent = string.Empty;
        private bool m_IsBlocker;
        private bool m_IsPointerBlocker;
        private AIBoundData m_Bounds;

        protected MEoCGameObjectTemplate(EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }

        protected MEoCGameObjectTemplate(EntityController controller, ls.GameObjectTemplate* clientTemplate, long serverTemplate)
            : base(controller, clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        public override ls.IGameObject* GetClientGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), false);
        }

        public override ls.IGameObject* GetServerGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), true);
        }

        /// <summary>
        /// The type name the game uses for this kind of template ("scenery", "item", ...).
        /// </summary>
        [Browsable(false)]
        public virtual string ActualTypeId
        {
            get { return TypeId; }
        }

        #region Fade

        [Category("Fade")]
        public virtual bool Fadeable
        {
            get { return m_Fadeable; }
            set { bool old = m_Fadeable; m_Fadeable = value; NotifyPropertyChanged("Fadeable", old); }
        }

        [Category("Fade")]
        public virtual string FadeGroup
        {
            get { return m_FadeGroup; }
            set { string old = m_FadeGroup; m_FadeGroup = value ?? string.Empty; NotifyPropertyChanged("FadeGroup", old); }
        }

        [Category("Fade")]
        public virtual bool FadeIn
        {
            get { return m_FadeIn; }
            set { bool old = m_FadeIn; m_FadeIn = value; NotifyPropertyChanged("FadeIn", old); }
        }

        [Category("Fade")]
        public virtual float Opacity
        {
            get { return m_Opacity; }
            set { float old = m_Opacity; m_Opacity = value; NotifyPropertyChanged("Opacity", old); }
        }

        [Category("Fade")]
        public virtual bool SeeThrough
        {
            get { return m_SeeThrough; }
            set { bool old = m_SeeThrough; m_SeeThrough = value; NotifyPropertyChanged("SeeThrough", old); }
        }

        #endregion

        #region Physics and sound

        [Category("Physics")]
        public virtual bool CanSeeThrough
        {
            get { return m_CanSeeThrough; }
            set { bool old = m_CanSeeThrough; m_CanSeeThrough = value; NotifyPropertyChanged("CanSeeThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanShootThrough
        {
            get { return m_CanShootThrough; }
            set { bool old = m_CanShootThrough; m_CanShootThrough = value; NotifyPropertyChanged("CanShootThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanClickThrough
        {
            get { return m_CanClickThrough; }
            set { bool old = m_CanClickThrough; m_CanClickThrough = value; NotifyPropertyChanged("CanClickThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanWalkThrough
        {
            get { return m_CanWalkThrough; }
            set { bool old = m_CanWalkThrough; m_CanWalkThrough = value; NotifyPropertyChanged("CanWalkThrough", old); }
        }

        [Category("Physics")]
        public virtual bool WalkOn
        {
            get { return m_WalkOn; }
            set { bool old = m_WalkOn; m_WalkOn = value; NotifyPropertyChanged("WalkOn", old); }
        }

        [Category("Physics")]
        public virtual bool Wadable
        {
            get { return m_Wadable; }
            set { bool old = m_Wadable; m_Wadable = value; NotifyPropertyChanged("Wadable", old); }
        }

        [Category("Sound")]
        public virtual short SoundAttenuation
        {
            get { return m_SoundAttenuation; }
            set { short old = m_SoundAttenuation; m_SoundAttenuation = value; NotifyPropertyChanged("SoundAttenuation", old); }
        }

        [Category("Sound")]
        public virtual string LoopSound
        {
            get { return m_LoopSound; }
            set { string old = m_LoopSound; m_LoopSound = value ?? string.Empty; NotifyPropertyChanged("LoopSound", old); }
        }

        [Category("Sound")]
        public virtual string SoundInitEvent
        {
            get { return m_SoundInitEvent; }
            set { string old = m_SoundInitEvent; m_SoundInitEvent = value ?? string.Empty; NotifyPropertyChanged("SoundInitEvent", old); }
        }

        [Category("Physics")]
        public virtual bool IsBlocker
        {
            get { return m_IsBlocker; }
            set { bool old = m_IsBlocker; m_IsBlocker = value; NotifyPropertyChanged("IsBlocker", old); }
        }

        [Category("Physics")]
        public virtual bool IsPointerBlocker
        {
            get { return m_IsPointerBlocker; }
            set { bool old = m_IsPointerBlocker; m_IsPointerBlocker = value; NotifyPropertyChanged("IsPointerBlocker", old); }
        }

        #endregion

        #region AI bound

        [Browsable(false)]
        public byte AIBoundType { get; set; }

        [Browsable(false)]
        public Vector3 AIBoundMin { get; set; }

        [Browsable(false)]
        public Vector3 AIBoundMax { get; set; }

        [Browsable(false)]
        public float AIBoundRadius { get; set; }

        [Browsable(false)]
        public float AIBoundHeight { get; set; }

        [Category("AI")]
        [TypeConverter(typeof(AIBoundDataConverter))]
        public AIBoundData Bounds
        {
            get
            {
                if (m_Bounds == null)
                    m_Bounds = new AIBoundData(this, this is MCharacter);
                return m_Bounds;
            }
        }

        #endregion
    }
}
