/*
 * Wraps a native animation set resource and builds a managed AnimationSet from it once in the
 * constructor, then hands that object out through GetAnimationSet. When asked for references to an
 * animation or sound resource, it searches that set and reports itself only if the search added
 * information. The extra-data class carries an animation set to copy along with import data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;

namespace DortaLor
{
    public class AnimationSetResourceExtraData : ImportResourceExtraData
    {
        private AnimationSet m_CopySet;

        public AnimationSet CopySet
        {
            get { return m_CopySet; }
            set { m_CopySet = value; }
        }
    }

    public class AnimationSetResource : Resource
    {
        private AnimationSet m_AnimationSet;

        unsafe public AnimationSetResource(ResourceManager resourceManager, ls.AnimationSetResource* resource)
            : base((ls.Resource*)resource)
        {
            try
            {
                // The set is built once here; if that fails, the base is disposed and the
                // exception rethrown.
                m_AnimationSet = new AnimationSet(NativeMethods.GetAnimationSet(resource));
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        [Description("the name of the animation set resource.")]
        [DisplayName("Animation Set Name")]
        unsafe public string AnimationSetName
        {
            get { return new string(NativeMethods.GetChars(NativeMethods.GetResourceName(m_Resource))); }
        }

        public override string GetActionMapID()
        {
            return GUID.ToString();
        }

        [DisplayName("Resource File")]
        [ReadOnly(true)]
        [Description("The resource file path.")]
        public override string SourceFile
        {
            get { return base.SourceFile; }
            // The setter is empty, so assignments to this read-only path are ignored.
            set { }
        }

        public override void ListDependencies(List<string> dependencies)
        {
        }

        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
            ResourceReference reference = new ResourceReference(this, PackageName);
            // These are exact type checks, so subclasses of AnimationResource or SoundResource are
            // not searched. Example: Name Walk in package Shared yields the info text ', is
            // referenced in the animation set resource with name "Walk" in package "Shared"'.
            if (resource.GetType() == typeof(AnimationResource) || resource.GetType() == typeof(SoundResource))
            {
                string info = ", is referenced in the animation set resource with name \"" + Name + "\" in package \"" + PackageName + "\"";
                GetAnimationSet().FindResourceReferences(resource, info, ref reference);
            }
            // The reference is added only when the search filled in additional info, so resources
            // of other types never produce an entry.
            if (reference.AdditionalInfo.Count > 0)
            {
                references.Add(reference);
            }
        }

        [DisplayName("Type ID")]
        [Description("The resource type ID.")]
        public override string TypeId
        {
            get { return "AnimationSetResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            // Icon 2 is used when valid and 0 otherwise.
            get { return Valid ? 2 : 0; }
        }

        public override void CleanupModding()
        {
        }

        public AnimationSet GetAnimationSet()
        {
            return m_AnimationSet;
        }
    }
}
