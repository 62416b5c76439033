/*
 * Base for the game's placeable templates. Each property maps to one named game value, read
 * through GetBool, GetString, GetInt, GetFloat or GetVector with a default and written through
 * SetGameValue. The visible properties remember the old value and call NotifyPropertyChanged after
 * writing, while the hidden AI bound properties write without any notification. Bounds wraps those
 * AI bound values in an AIBoundData that is built on demand and rebuilt after each assignment.
 */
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
    public abstract unsafe partial class MEoCGameObjectTemplate : MGameObjectTemplate
    {
        /// <summary>
        /// Cached view of the AI bound values; null means a new one is built on the next read of
        /// Bounds.
        /// </summary>
        private AIBoundData m_Bounds;

        protected MEoCGameObjectTemplate(EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }

        /// <summary>
        /// The server template arrives as a raw address held in a long and is cast back to a
        /// pointer.
        /// </summary>
        protected MEoCGameObjectTemplate(EntityController controller, ls.GameObjectTemplate* clientTemplate, long serverTemplate)
            : base(controller, clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        public override ls.IGameObject* GetClientGameObject()
        {
            // The boolean passed to GameObject_Get picks the client object (false) or the server
            // object (true) from the same template.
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
            // Defaults to TypeId; subclasses may override it.
            get { return TypeId; }
        }

        #region Fade

        [Category("Fade")]
        public virtual bool Fadeable
        {
            get { return GetBool("Fadeable", false); }
            // The old value is read before writing so the notification can carry it.
            set { bool old = Fadeable; SetGameValue("Fadeable", value); NotifyPropertyChanged("Fadeable", old); }
        }

        [Category("Fade")]
        public virtual string FadeGroup
        {
            get { return GetString("FadeGroup"); }
            // A null string is stored as an empty one.
            set { string old = FadeGroup; SetGameValue("FadeGroup", value ?? string.Empty); NotifyPropertyChanged("FadeGroup", old); }
        }

        [Category("Fade")]
        public virtual bool FadeIn
        {
            get { return GetBool("FadeIn", false); }
            set { bool old = FadeIn; SetGameValue("FadeIn", value); NotifyPropertyChanged("FadeIn", old); }
        }

        [Category("Fade")]
        public virtual float Opacity
        {
            get { return GetFloat("Opacity", 1.0f); }
            // Opacity defaults to 1.0 when no value is stored, while the AI bound floats default
            // to 0.
            set { float old = Opacity; SetGameValue("Opacity", value); NotifyPropertyChanged("Opacity", old); }
        }

        [Category("Fade")]
        public virtual bool SeeThrough
        {
            get { return GetBool("SeeThrough", false); }
            set { bool old = SeeThrough; SetGameValue("SeeThrough", value); NotifyPropertyChanged("SeeThrough", old); }
        }

        #endregion

        #region Physics and sound

        [Category("Physics")]
        public virtual bool CanSeeThrough
        {
            get { return GetBool("CanSeeThrough", false); }
            // The four Can...Through flags are independent game values, and each reads as false
            // when unset.
            set { bool old = CanSeeThrough; SetGameValue("CanSeeThrough", value); NotifyPropertyChanged("CanSeeThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanShootThrough
        {
            get { return GetBool("CanShootThrough", false); }
            set { bool old = CanShootThrough; SetGameValue("CanShootThrough", value); NotifyPropertyChanged("CanShootThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanClickThrough
        {
            get { return GetBool("CanClickThrough", false); }
            set { bool old = CanClickThrough; SetGameValue("CanClickThrough", value); NotifyPropertyChanged("CanClickThrough", old); }
        }

        [Category("Physics")]
        public virtual bool CanWalkThrough
        {
            get { return GetBool("CanWalkThrough", false); }
            set { bool old = CanWalkThrough; SetGameValue("CanWalkThrough", value); NotifyPropertyChanged("CanWalkThrough", old); }
        }

        [Category("Physics")]
        public virtual bool WalkOn
        {
            get { return GetBool("WalkOn", false); }
            set { bool old = WalkOn; SetGameValue("WalkOn", value); NotifyPropertyChanged("WalkOn", old); }
        }

        [Category("Physics")]
        public virtual bool Wadable
        {
            get { return GetBool("Wadable", false); }
            set { bool old = Wadable; SetGameValue("Wadable", value); NotifyPropertyChanged("Wadable", old); }
        }

        [Category("Sound")]
        public virtual short SoundAttenuation
        {
            // The stored value is read as an int and cast to short, so for example 40000 reads
            // back as -25536.
            get { return (short)GetInt("SoundAttenuation", 0); }
            set { short old = SoundAttenuation; SetGameValue("SoundAttenuation", value); NotifyPropertyChanged("SoundAttenuation", old); }
        }

        [Category("Sound")]
        public virtual string LoopSound
        {
            get { return GetString("LoopSound"); }
            set { string old = LoopSound; SetGameValue("LoopSound", value ?? string.Empty); NotifyPropertyChanged("LoopSound", old); }
        }

        [Category("Sound")]
        public virtual string SoundInitEvent
        {
            get { return GetString("SoundInitEvent"); }
            set { string old = SoundInitEvent; SetGameValue("SoundInitEvent", value ?? string.Empty); NotifyPropertyChanged("SoundInitEvent", old); }
        }

        [Category("Physics")]
        public virtual bool IsBlocker
        {
            get { return GetBool("IsBlocker", false); }
            set { bool old = IsBlocker; SetGameValue("IsBlocker", value); NotifyPropertyChanged("IsBlocker", old); }
        }

        [Category("Physics")]
        public virtual bool IsPointerBlocker
        {
            get { return GetBool("IsPointerBlocker", false); }
            set { bool old = IsPointerBlocker; SetGameValue("IsPointerBlocker", value); NotifyPropertyChanged("IsPointerBlocker", old); }
        }

        #endregion

        #region AI bound

        /// <summary>
        /// The AI bound values are hidden from the grid and meant to be edited through Bounds;
        /// setting them directly raises no property notification.
        /// </summary>
        [Browsable(false)]
        public byte AIBoundType
        {
            // The bound type is read as an int game value and cast to byte.
            get { return (byte)GetInt("AIBoundType", 0); }
            set { SetGameValue("AIBoundType", value); }
        }

        [Browsable(false)]
        public Vector3 AIBoundMin
        {
            // The AIBoundMin and AIBoundMax reads pass no default to GetVector.
            get { return GetVector("AIBoundMin"); }
            set { SetGameValue("AIBoundMin", value); }
        }

        [Browsable(false)]
        public Vector3 AIBoundMax
        {
            get { return GetVector("AIBoundMax"); }
            set { SetGameValue("AIBoundMax", value); }
        }

        [Browsable(false)]
        public float AIBoundRadius
        {
            get { return GetFloat("AIBoundRadius", 0.0f); }
            set { SetGameValue("AIBoundRadius", value); }
        }

        [Browsable(false)]
        public float AIBoundHeight
        {
            get { return GetFloat("AIBoundHeight", 0.0f); }
            set { SetGameValue("AIBoundHeight", value); }
        }

        [Category("AI")]
        [TypeConverter(typeof(AIBoundDataConverter))]
        public AIBoundData Bounds
        {
            get
            {
                // The AIBoundData is created with a flag telling it whether this template is an
                // MCharacter.
                if (m_Bounds == null)
                    m_Bounds = new AIBoundData(this, this is MCharacter);
                return m_Bounds;
            }
            set
            {
                // Reading Bounds here may create the cached object, which then becomes the old
                // value passed to the notification.
                AIBoundData old = Bounds;
                // The new value is applied to this template, then the cache is dropped so the next
                // read builds a fresh AIBoundData rather than returning the assigned object.
                value.Apply(this);
                m_Bounds = null;
                NotifyPropertyChanged("Bounds", old);
            }
        }

        #endregion
    }
}
