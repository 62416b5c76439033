/*
 * Wraps an AnimationData instance as an element that the property grid and the synchronisation
 * view can work with. Timing properties such as Start, End, Offset, Length, SynchLine and Snapped
 * read and write straight through to the wrapped object. The name, original start, offsets, parent
 * link, native animation pointer and textkey list are held on this object. The attributes on each
 * property set how the SmartPropertyGrid shows and validates it, and XmlIgnore keeps those values
 * out of XML serialisation. GetSynchPoints reports this element's start to other elements, and
 * Clone makes a shallow copy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using VisualHint.SmartPropertyGrid;
using System.ComponentModel;
using System.Drawing;
using AlnoTix;
using Synchronization.Controls;

namespace DortaLor
{
    public unsafe partial class AnimationPreviewControl : IElementData
    {
        #region Members
        private AnimationData m_WrappedControl = null;
        private List<float> m_SynchPoints = null;
        public AnimationPreviewControl()
        {
            // The wrapped data and both lists are created here, so no member reads a null list.
            // The native pointer and the parent start as null until the owner assigns them.
            m_WrappedControl = new AnimationData();
            m_SynchPoints = new List<float>();
            m_Keys = new List<AnimationPreviewTextkeyControl>();
            m_Offset1 = 0.0f;
            m_Offset2 = 0.0f;
            m_Offset3 = 0.0f;

            m_OriginalStart = 0.0f;

            m_Animation = null;
            m_Parent = null;
            m_UsedForTransition = false;
        }
        public virtual float Length
        {
            get
            {
                return m_WrappedControl.Length;
            }
            set
            {
                m_WrappedControl.Length = value;
            }
        }
        /// <summary>
        /// Backs the lowercase screenRectangle property. It is a separate store from
        /// ScreenRectangle, which goes to the wrapped data, so setting one does not change the
        /// other.
        /// </summary>
        private Rectangle m_ScreenRect;
        private float m_OriginalStart;

        /// <summary>
        /// A min/max validator of 0 to 100 and a trackbar editor are attached here. The value
        /// itself lives in the wrapped AnimationData, so any holder of that same instance sees
        /// writes to it.
        /// </summary>
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [SortedCategory("Timing", 10), DefaultValue(0)]
        [Description("Animatable start position"), XmlIgnore]
        [PropertyFeel("trackbaredit")]
        public virtual float Start
        {
            get
            {
                return m_WrappedControl.Start;
            }
            set
            {
                m_WrappedControl.Start = value;
            }
        }
        /// <summary>
        /// Kept on this object rather than in the wrapped data, and hidden from the grid. Nothing
        /// in this class changes it, so it holds whatever the owner last assigned.
        /// </summary>
        [PropertyHide, XmlIgnore]
        public virtual float OriginalStart
        {
            get
            {
                return m_OriginalStart;
            }
            set
            {
                m_OriginalStart = value;
            }
        }
        [PropertyFeel("trackbaredit")]
        [Description("Animatable end position"), DefaultValue(0)]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f}), TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [SortedCategory("Timing", 10), XmlIgnore]
        public virtual float End
        {
            get
            {
                return m_WrappedControl.End;
            }
            set
            {
                m_WrappedControl.End = value;
            }
        }
        [Description("Animatable play offset position")]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [SortedCategory("Timing", 10), XmlIgnore]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [PropertyFeel("trackbaredit"), DefaultValue(0)]
        public virtual float Offset
        {
            get
            {
                return m_WrappedControl.Offset;
            }
            set
            {
                m_WrappedControl.Offset = value;
            }
        }
        [TrackBarSettings(1, 1, 1)]
        [Description("Line position")]
        [PropertyHide]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 5.0f}), PropertyFeel("trackbaredit")]
        [DefaultValue(0), XmlIgnore]
        public virtual int SynchLine
        {
            get
            {
                return m_WrappedControl.SynchLine;
            }
            set
            {
                m_WrappedControl.SynchLine = value;
            }
        }
        [XmlIgnore]
        public Rectangle screenRectangle
        {
            get
            {
                return this.m_ScreenRect;
            }
            set
            {
                this.m_ScreenRect = value;
            }
        }
        /// <summary>
        /// Always reads false and ignores assignments, so this element never reports itself as
        /// expanded.
        /// </summary>
        [XmlIgnore]
        [PropertyHide]
        public virtual bool Expanded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
        [PropertyHide, XmlIgnore]
        public virtual bool Snapped
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_WrappedControl.Snapped;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_WrappedControl.Snapped = value;
            }
        }
        [PropertyHide]
        [XmlIgnore]
        public string m_Name;
        public float m_Offset1;
        public float m_Offset2;
        public float m_Offset3;
        /// <summary>
        /// Raw pointer to native animation data, which is why the class is declared unsafe. It
        /// starts null and is not dereferenced in this class.
        /// </summary>
        public unsafe ls.Animation* m_Animation;
        public AnimationPreviewControl m_Parent;
        /// <summary>
        /// When true, GetSynchPoints returns an empty list to every caller.
        /// </summary>
        public bool m_UsedForTransition;
        public List<AnimationPreviewTextkeyControl> m_Keys;
        #endregion
        #region Public API Functions
        #region IElementData Members
        public virtual string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        public virtual Rectangle ScreenRectangle
        {
            get
            {
                return m_WrappedControl.ScreenRectangle;
            }
            set
            {
                m_WrappedControl.ScreenRectangle = value;
            }
        }
        [PropertyHide]
        [XmlIgnore]
        public virtual int BlockHeight
        {
            get
            {
                return m_WrappedControl.BlockHeight;
            }
        }    
        public virtual void MouseClicked(Point point)
        {
            m_WrappedControl.MouseClicked(point);
        }
        public virtual void RenameReference(string oldReference, string newReference)
        {
            m_WrappedControl.RenameReference(oldReference, newReference);
        }
        /// <summary>
        /// MemberwiseClone copies reference fields as references. The clone therefore shares the
        /// wrapped AnimationData, the synch-point list and the key list with the original. Only
        /// value fields such as the offsets and the transition flag become independent.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Reuses one list that is cleared on each call, so a list returned earlier changes when
        /// this is called again. Example: with Start 2.5 and the transition flag off, a call from
        /// another element returns {2.5}; a call passing this element returns an empty list.
        /// </summary>
        public virtual List<float> GetSynchPoints(IElementData animationData)
        {
            m_SynchPoints.Clear();
            if (animationData != this && !m_UsedForTransition)
            {
                m_SynchPoints.Add(Start);
            }

            return m_SynchPoints;
        }
        #endregion
        #endregion
    }
}
