/*
 * Wraps an AnimationData instance as a textkey element that can be linked to a parent
 * AnimationPreviewControl. Its timing, line, snap and event properties pass straight through to
 * the wrapped object. EventType and TypeProperties work as a pair: choosing an event type installs
 * a matching event-properties object, which PropertiesTypeConverter shows as an expandable entry
 * in the grid. The constructor sets the Default event type and a 0.1 length. Clone builds a
 * separate copy with its own properties object, and GetSynchPoints offers this key's start to
 * other elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using VisualHint.SmartPropertyGrid;
using AlnoTix;
using System.ComponentModel;
using System.Drawing;
using Synchronization.Controls;

namespace DortaLor
{
    public partial class AnimationPreviewTextkeyControl : IElementData
    {
        #region Members
        private AnimationData m_WrappedControl = null;
        private List<float> m_SynchPoints = null;
        /// <summary>
        /// The parent may be null, as Clone passes it. Assigning EventType goes through its setter,
        /// so a Default properties object is installed whenever the wrapped data has none yet.
        /// </summary>
        public AnimationPreviewTextkeyControl(AnimationPreviewControl parent)
        {
            m_Parent = parent;
            m_WrappedControl = new AnimationData();
            m_SynchPoints = new List<float>();
            m_OriginalStart = 0.0f;
            EventType = MAnimationTextkeyEventType.Default;
            Length = 0.1f;
        }
        /// <summary>
        /// Kept on this object, not in the wrapped data, and only changed by whoever assigns
        /// OriginalStart.
        /// </summary>
        private float m_OriginalStart;
        /// <summary>
        /// This DefaultValue of 0.1 equals the length the constructor sets, so a fresh key's length
        /// matches its declared default.
        /// </summary>
        [DefaultValue(0.1f)]
        [PropertyFeel("trackbaredit")]
        [SortedCategory("Timing", 10)]
        [Description("Animatable length")]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [XmlIgnore]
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
        [PropertyFeel("trackbaredit")]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [DefaultValue(0)]
        [Description("Animatable start position")]
        [SortedCategory("Timing", 10)]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [XmlIgnore]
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
        [PropertyHide]
        [XmlIgnore]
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
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [SortedCategory("Timing", 10)]
        [Description("Animatable end position")]
        [XmlIgnore]
        [PropertyFeel("trackbaredit")]
        [DefaultValue(0)]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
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
        [DefaultValue(0)]
        [TrackBarSettings(0.001f, 0.001f, 0.1f)]
        [PropertyFeel("trackbaredit")]
        [SortedCategory("Timing", 10)]
        [PropertyValidator(typeof(PropertyValidatorMinMax), new object[] {0.0f, 100.0f})]
        [XmlIgnore]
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
        /// <summary>
        /// RefreshProperties.All makes the grid reread every property after a change. That matters
        /// here because changing the type can replace TypeProperties.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), SortedCategory("Type", 10)]
        [Description("Textkey event type"), DefaultValue(MAnimationTextkeyEventType.Default)]
        [XmlIgnore]
        public virtual MAnimationTextkeyEventType EventType
        {
            get
            {
                return m_WrappedControl.EventType;
            }
            set
            {
                // A new properties object is built only when the requested type differs from the
                // wrapped one or no properties exist yet. Re-selecting the current type keeps the
                // existing settings. Example: assigning Sound while the type is already Sound and
                // properties exist leaves them untouched; assigning Effect installs a fresh
                // AnimationEffectEventProperties.
                if (value != m_WrappedControl.EventType || TypeProperties == null)
                {
                    // A value outside these four cases leaves TypeProperties as it was.
                    switch (value)
                    {
                        case MAnimationTextkeyEventType.Default:
                            TypeProperties = new AnimationDefaultEventProperties();
                            break;
                        case MAnimationTextkeyEventType.Sound:
                            TypeProperties = new AnimationSoundEventProperties();
                            break;
                        case MAnimationTextkeyEventType.Effect:
                            TypeProperties = new AnimationEffectEventProperties();
                            break;
                        case MAnimationTextkeyEventType.FootStep:
                            TypeProperties = new AnimationFootStepEventProperties();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// PropertiesTypeConverter gives the grid a caption built from the event type and lets the
        /// entry expand into the properties object's own fields.
        /// </summary>
        [TypeConverter(typeof(PropertiesTypeConverter))]
        [Description("Textkey event properties")]
        [XmlIgnore]
        [SortedCategory("Type", 10)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual MAnimationEventProperties TypeProperties
        {
            get
            {
                return m_WrappedControl.EventTypeProperties;
            }
            set
            {
                m_WrappedControl.EventTypeProperties = value;
            }
        }
        [Description("Line position")]
        [PropertyHide]
        [TrackBarSettings(1, 1, 1), DefaultValue(0), PropertyFeel("trackbaredit")]
        [XmlIgnore]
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
        /// <summary>
        /// Always reads false and ignores assignments.
        /// </summary>
        [PropertyHide]
        [XmlIgnore]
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
        /// <summary>
        /// Set only by the constructor; clones receive null.
        /// </summary>
        public AnimationPreviewControl m_Parent;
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
        [PropertyHide, XmlIgnore]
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
        /// Copies each property into a new instance instead of sharing the wrapped data, so edits
        /// to the clone do not reach this key. The parent link is not carried over, and the clone
        /// gets its own synch-point list.
        /// </summary>
        public virtual object Clone()
        {
            AnimationPreviewTextkeyControl test = new AnimationPreviewTextkeyControl(null);
            test.End = End;
            test.EventType = EventType;
            test.Expanded = Expanded;
            test.Length = Length;
            test.Name = Name;
            test.Offset = Offset;
            test.OriginalStart = OriginalStart;
            test.ScreenRectangle = ScreenRectangle;
            test.Snapped = Snapped;
            test.Start = Start;
            test.SynchLine = SynchLine;
            // TypeProperties is assigned after EventType. The object the EventType setter created
            // is therefore replaced by a Copy() of this key's properties, which keeps the edited
            // values without sharing the object.
            test.TypeProperties = TypeProperties.Copy();
            return test;
        }
        /// <summary>
        /// Uses the same reuse-and-clear list pattern as the parent element and adds Start only
        /// when a different element asks. This type has no transition flag to suppress the point.
        /// </summary>
        public virtual List<float> GetSynchPoints(IElementData animationData)
        {
            m_SynchPoints.Clear();

            if (animationData != this)
            {
                m_SynchPoints.Add(Start);
            }

            return m_SynchPoints;
        }
        #endregion
        #endregion
    }
}
