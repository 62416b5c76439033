using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms.Design;
using EditorFramework.TypeConverters;
using EditorFramework.XceedTypeEditors;

namespace EoCPlugin
{
    /// <summary>
    /// Music volume event.
    /// </summary>
    [DisplayName("Music Volume Music Event")]
    public class MusicVolumeMusicEvent
    {
        #region Private Members
        /// <summary>
        /// A new event fires on enter, repeats every time, is not a stinger, has no resources, and
        /// matches any origin.
        /// </summary>
        EMusicEventTrigger mEventTrigger = EMusicEventTrigger.OnEnter;
        bool mOneShot = false;
        bool mIsStinger = false;
        /// <summary>
        /// An empty string means no music resource is set. ToString then labels the event by its
        /// origin theme instead.
        /// </summary>
        string mMusicResource = "";
        string mBansuriResource = "";
        string mCelloResource = "";
        string mTamburaResource = "";
        string mUdResource = "";
        EMusicOriginTheme mOriginTheme = EMusicOriginTheme.None;
        EMusicOrigin mOrigin = EMusicOrigin.Any;
        bool mOriginAddInstrument = false;
        #endregion

        #region Properties
        /// <summary>
        /// When the event should be triggered.
        /// </summary>
        [Category("General"), DisplayName("Event Trigger"), Description("When the event should be triggered.")]
        public EMusicEventTrigger EventTrigger { get { return this.mEventTrigger; } set { this.mEventTrigger = value; } }

        /// <summary>
        /// If the event should only be triggered once. This is always true when the event triggers OnExit!
        /// </summary>
        [Category("General"), DisplayName("Trigger Once"), Description("If the event should only be triggered once. This is always true when the event triggers OnExit!")]
        public bool OneShot { get { return this.mOneShot; } set { this.mOneShot = value; } }

        /// <summary>
        /// If the event should only be played when the character physically enters the trigger, not when switching character.
        /// </summary>
        [Category("General"), DisplayName("Is Stinger"), Description("If the event should only be played when the character physically enters the trigger, not when switching character.")]
        public bool IsStinger { get { return this.mIsStinger; } set { this.mIsStinger = value; } }

        /// <summary>
        /// The sound resource that should be triggered.
        /// Resources can be managed in the Resource Manager.
        /// </summary>
        [Category("Event"), DisplayName("Music Resource ID"), Description("The sound resource that should be triggered.\nResources can be managed in the Resource Manager."), TypeConverter(typeof(StringToGuidConverter)), Editor(typeof(SoundResourceIdEditor), typeof(SoundResourceIdEditor))]
        public string MusicResource { get { return this.mMusicResource; } set { this.mMusicResource = value; } }

        /// <summary>
        /// The sound resource that should be triggered when the instrument is a bansuri.
        /// Resources can be managed in the Resource Manager.
        /// </summary>
        [Category("Instrument"), DisplayName("Bansuri Resource ID"), Description("The sound resource that should be triggered when the instrument is a bansuri.\nResources can be managed in the Resource Manager."), TypeConverter(typeof(StringToGuidConverter)), Editor(typeof(SoundResourceIdEditor), typeof(SoundResourceIdEditor))]
        public string BansuriResource { get { return this.mBansuriResource; } set { this.mBansuriResource = value; } }

        /// <summary>
        /// The sound resource that should be triggered when the instrument is a cello.
        /// Resources can be managed in the Resource Manager.
        /// </summary>
        [Category("Instrument"), DisplayName("Cello Resource ID"), Description("The sound resource that should be triggered when the instrument is a cello.\nResources can be managed in the Resource Manager."), TypeConverter(typeof(StringToGuidConverter)), Editor(typeof(SoundResourceIdEditor), typeof(SoundResourceIdEditor))]
        public string CelloResource { get { return this.mCelloResource; } set { this.mCelloResource = value; } }

        /// <summary>
        /// The sound resource that should be triggered when the instrument is a tambura.
        /// Resources can be managed in the Resource Manager.
        /// </summary>
        [Category("Instrument"), DisplayName("Tambura Resource ID"), Description("The sound resource that should be triggered when the instrument is a tambura.\nResources can be managed in the Resource Manager."), TypeConverter(typeof(StringToGuidConverter)), Editor(typeof(SoundResourceIdEditor), typeof(SoundResourceIdEditor))]
        public string TamburaResource { get { return this.mTamburaResource; } set { this.mTamburaResource = value; } }

        /// <summary>
        /// The sound resource that should be triggered when the instrument is a ud.
        /// Resources can be managed in the Resource Manager.
        /// </summary>
        [Category("Instrument"), DisplayName("Ud Resource ID"), Description("The sound resource that should be triggered when the instrument is a ud.\nResources can be managed in the Resource Manager."), TypeConverter(typeof(StringToGuidConverter)), Editor(typeof(SoundResourceIdEditor), typeof(SoundResourceIdEditor))]
        public string UdResource { get { return this.mUdResource; } set { this.mUdResource = value; } }

        /// <summary>
        /// The origin theme.
        /// </summary>
        [Category("Origin"), DisplayName("Origin Theme"), Description("The origin theme.")]
        public EMusicOriginTheme OriginTheme { get { return this.mOriginTheme; } set { this.mOriginTheme = value; } }

        /// <summary>
        /// The origin the music event will play for.
        /// </summary>
        [Category("Origin"), Description("The origin the music event will play for.")]
        public EMusicOrigin Origin { get { return this.mOrigin; } set { this.mOrigin = value; } }

        /// <summary>
        /// If the instrument should be added to the event.
        /// </summary>
        [Category("Origin"), DisplayName("Origin Add Instrument"), Description("If the instrument should be added to the event.")]
        public bool OriginAddInstrument { get { return this.mOriginAddInstrument; } set { this.mOriginAddInstrument = value; } }
        #endregion
        #region Overridden Methods
        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            DortaLor.ResourceManager resourceManager = DortaLor.ResourceManager.Instance;
            string toString = "";

            // The label starts from the raw MusicResource text when it is set. Otherwise it uses
            // the origin theme name, or "Instrument Stringer" when the theme is None.
            if (!String.IsNullOrEmpty(this.mMusicResource))
            {
                toString = this.mMusicResource;
            }
            else
            {
                EMusicOriginTheme originTheme = this.mOriginTheme;
                toString = originTheme == EMusicOriginTheme.None ? "Instrument Stringer" : originTheme.ToString();
            }
            
                Guid resourceId;
                // Only text that parses as a GUID is looked up. If the resource manager knows that
                // GUID, its name replaces the raw ID; an unknown GUID keeps the ID string.
                if (Guid.TryParse(this.mMusicResource, out resourceId))
                {
                    DortaLor.Resource resource = resourceManager.GetResource(resourceId);
                    if (resource != null)
                    {
                        toString = resource.Name;
                    }
                }

            // A repeating event is labelled "always" and a one-shot event "once". The label
            // reflects only the stored flag.
            string mIsOneShot = "always";
            if (this.mOneShot)
            {
                mIsOneShot = "once";
            }

            // The trailing space separates the prefix from the resource name inside the quotes.
            string mIsStinger = "";
            if (this.mIsStinger)
            {
                mIsStinger = "stinger ";
            }
            // For example, an OnEnter stinger that plays once, with a resource named "Battle",
            // gives "OnEnter play 'stinger Battle' once". Every trigger other than OnEnter is
            // labelled OnExit.
            return this.mEventTrigger == EMusicEventTrigger.OnEnter ? ("OnEnter play '" + mIsStinger + toString + "' " + mIsOneShot) : ("OnExit play '" + mIsStinger + toString + "' " + mIsOneShot);
        }
        #endregion
        #region Operator Overrides
        /// <summary>
        /// Determines whether the specified System.Object is equal to the current music event.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current music event.</param>
        /// <returns>True if the specified System.Object is equal to the current music event; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            MusicVolumeMusicEvent eventFire = obj as MusicVolumeMusicEvent;
            // Two events are equal only if all eleven fields match, and strings are compared by
            // value. Any new field must be added here as well as to the private members.
            return eventFire != null && this.mIsStinger == eventFire.mIsStinger && this.mOneShot == eventFire.mOneShot && this.mEventTrigger == eventFire.mEventTrigger && this.mMusicResource == eventFire.mMusicResource && this.mBansuriResource == eventFire.mBansuriResource && this.mCelloResource == eventFire.mCelloResource && this.mTamburaResource == eventFire.mTamburaResource && this.mUdResource == eventFire.mUdResource && this.mOriginTheme == eventFire.mOriginTheme && this.mOrigin == eventFire.mOrigin && this.mOriginAddInstrument == eventFire.mOriginAddInstrument;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Creates a deep copy of this music event.
        /// </summary>
        /// <returns>A deep copy of the music event.</returns>
        public MusicVolumeMusicEvent Clone()
        {
            // MemberwiseClone gives an independent copy only because every field is an enum, a
            // bool or an immutable string. A mutable reference field added later would be shared
            // between the copies.
            return (MusicVolumeMusicEvent)this.MemberwiseClone();
        }
        #endregion
    }

    /// <summary>
    /// A list of MMusicVolumeMusicEvent.
    /// </summary>
    [DefaultMember("Item")]
    public class MMusicVolumeMusicEventList : List<MusicVolumeMusicEvent>, ICloneable
    {
        #region Methods
        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns></returns>
        private MMusicVolumeMusicEventList Clone_Internal()
        {
            MMusicVolumeMusicEventList musicEventList = new MMusicVolumeMusicEventList();
            // Each event is cloned, so changes made to the copy, such as in the collection editor,
            // leave the original events untouched.
            foreach (MusicVolumeMusicEvent _event in (List<MusicVolumeMusicEvent>)this)
            {
                musicEventList.Add(_event.Clone());
            }
            return musicEventList;
        }
        #endregion
        #region Operator Overrides
        /// <summary>
        /// Determines whether the specified System.Object is equal to the current list.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>True if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            MMusicVolumeMusicEventList volumeMusicEventList = obj as MMusicVolumeMusicEventList;
            // A null, a different type or a different count fails fast. After that the lists are
            // compared element by element, in order.
            if (volumeMusicEventList == null || volumeMusicEventList.Count != this.Count)
                return false;
            for (int index = 0; index < this.Count; ++index)
            {
                // This calls the field-by-field MusicVolumeMusicEvent.Equals. The same events in a
                // different order make the lists unequal.
                if (!((object)this[index]).Equals((object)volumeMusicEventList[index]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            // The list is mutable and Equals depends on its contents, so a constant hash keeps
            // equal lists hashing alike. It also puts every list in the same hash bucket.
            return 0;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, three events give "Triggering 3 events" and an empty list gives
            // "Triggering 0 events".
            return "Triggering " + this.Count + " events";
        }
        #endregion
        #region ICloneable Members
        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // ICloneable requires an object result. The copy is deep because Clone_Internal clones
            // each event.
            return this.Clone_Internal();
        }
        #endregion
    }

    /// <summary>
    /// Editor for music volume music events.
    /// </summary>
    public class MusicVolumeMusicEventListEditor : CommonCollectionEditor<MMusicVolumeMusicEventList>
    {

    }
}
