/*
 * Wraps a native animation resource for the tools and keeps its user text keys in a managed list.
 * Each key is an event at a time on a track, with its event properties. The list starts null, a
 * copy gets a new list holding the same key objects, and disposing drops the list before the base
 * is disposed. The animation name is read through the native pointer that lies 4 bytes before the
 * resource part the base holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using AlnoTix;
using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
    /// <summary>
    /// One user event on an animation. Two keys are equal when their name and track match and their
    /// timestamps differ by less than a tiny tolerance, so length and properties play no part in
    /// equality.
    /// </summary>
    public class AnimationTextKey : IEquatable<AnimationTextKey>
    {
        public string Name { get { return m_Name; } }

        public float TimeStamp { get { return m_TimeStamp; } }

        public float Length { get { return m_Length; } }

        public byte Track { get { return m_Track; } }

        public MAnimationEventProperties Properties
        {
            get { return m_Properties; }
            set { m_Properties = value; }
        }

        private MAnimationEventProperties m_Properties;
        public string m_Name;
        public float m_TimeStamp;
        public float m_Length;
        public byte m_Track;

        public override bool Equals(Object obj)
        {
            if (obj == null) return false;
            AnimationTextKey item = obj as AnimationTextKey;
            if (item == null)
                return false;
            return Equals(item);
        }

        public virtual bool Equals(AnimationTextKey other)
        {
            if (other == null)
                return false;

            // Timestamps are compared with a tolerance rather than ==, so float values that differ
            // only by rounding still count as the same key.
            if ((this.m_Name == other.m_Name) &&
                (Math.Abs(this.m_TimeStamp - other.m_TimeStamp) < 1.1920929e-07f) &&
                (this.m_Track == other.m_Track))
                return true;
            return false;
        }
    }

    public partial class AnimationResource : Resource
    {
        public List<AnimationTextKey> m_TextKeys = null;

        public AnimationResource(AnimationResource other)
            : base(other)
        {
            // Only the list is new: the AnimationTextKey objects are shared with the source, so
            // editing a key through one resource changes it in the other as well.
            if (other.m_TextKeys != null)
                m_TextKeys = new List<AnimationTextKey>(other.m_TextKeys);
        }

        /// <summary>
        /// Passes the resource part of the native animation to the base; the text keys stay null
        /// until SetTextKeys is called.
        /// </summary>
        public unsafe AnimationResource(ResourceManager resourceManager, ls.AnimationResource* resource)
            : base(resource != null ? &resource->Resource : null)
        {
        }

        private void CleanTextKeys()
        {
            m_TextKeys = null;
        }

        public string AnimationName
        {
            get
            {
                unsafe
                {
                    // Steps back 4 bytes from the resource part to the native animation, which
                    // undoes the constructor's &resource->Resource; a null resource stays null.
                    ls.AnimationResource* returnValue = ((ls.AnimationResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.AnimationResourceManaged.GetUKeyname(returnValue));
                }

            }
        }
        
        public List<AnimationTextKey> GetTextKeys()
        {
            return m_TextKeys;
        }

        public void SetTextKeys(List<AnimationTextKey> textKeys)
        {
            m_TextKeys = textKeys;
        }

        [FileDialogFilter("Animations (*.gr2)|*.gr2")]
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override String SourceFile
        {
            get
            {
                return base.SourceFile;
            }
        }
        public override String TypeId
        {
            get 
            {
                return "AnimationResource";
            }
        }
        public override ISelectable Clone(bool bUpdateView)
        {
            // The copy constructor makes a new native resource, so the resource manager is told
            // that its set of resources changed.
            AnimationResource newAnimResource = new AnimationResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newAnimResource;
        }
        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return Valid ? 1 : 0;
            }
        }

        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                    // The finally makes base disposal run even if clearing the keys throws.
                    CleanTextKeys();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
