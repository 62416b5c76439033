/*
 * Holds one animation's settings, all fixed by the constructor except TabId and UserKeys, which
 * stay settable afterwards. A static lookup finds an animation in a list by its simple name. The
 * property grid hides TabId, ComplexName and UserKeys and shows the rest read-only.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
    public class Animation
    {
        /// <summary>
        /// Hidden from the property grid; set after construction, starting out empty.
        /// </summary>
        [PropertyHide]
		public string TabId
		{
			get{ return m_TabId; }
			set{ m_TabId = value; }
		}
		private string m_TabId;


        // Simple is the don_idle syntax
        /// <summary>
        /// The animation of that name in the list, or null.
        /// </summary>
        public static Animation GetAnimation(System.Collections.Generic.List<Animation> animations, string name)
        {
            // Find returns the first match, so with duplicate simple names the earliest entry in
            // the list wins; the == comparison is ordinal and case-sensitive.
            return animations.Find(a => a.Name == name);
        }

        /// <summary>
        /// Exposes the simple name, which is what GetAnimation matches on, not the complex name.
        /// </summary>
        public string Name
        {
            get { return m_SimpleName; }
        }

        // Complex is the 00_armor01|00_idle
        [PropertyHide]
        public string ComplexName
        {
            get { return m_ComplexName; }
        }

        private string m_SimpleName;
        private string m_ComplexName;
        
        public bool Looping
        {
            get { return m_Looping; }
        }
        private bool m_Looping;

        public bool Preload
        {
            get { return m_Preload; }
        }
        private bool m_Preload;

        public double Length
        {
            get { return m_Length; }
        }
        private double m_Length;

        public byte LayerId
        {
            get { return m_LayerId; }
        }
        private byte m_LayerId;

        [PropertyHide]
        public System.Collections.Generic.List<AnimationTextKey> UserKeys
        {
            get { return m_UserKeys; }
            // The setter swaps the whole list reference, so code still holding the old list no
            // longer sees changes made through this property.
            set { m_UserKeys = value; }
        }
        private System.Collections.Generic.List<AnimationTextKey> m_UserKeys;

        public Animation(bool looping, bool preload, string simpleName, string complexName, double length, byte layerId, System.Collections.Generic.List<AnimationTextKey> userKeys)
        {
            m_SimpleName = simpleName;
            m_ComplexName = complexName;
            m_Looping = looping;
            m_Preload = preload;
            m_Length = length;
            m_LayerId = layerId;
            // The list is stored as passed, not copied.
            m_UserKeys = userKeys;
            m_TabId = "";
        }        
    }
}
