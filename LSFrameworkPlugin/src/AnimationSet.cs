using System;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The animations of an animation set resource, by subset id, and the set's type.
    /// </summary>
    public unsafe class AnimationSet
    {
        private readonly ls.AnimationSet* m_AnimationSet;
        private string m_Type = string.Empty;
        private readonly Dictionary<int, List<AnimationSetAnimationDesc>> m_Animations = new Dictionary<int, List<AnimationSetAnimationDesc>>();

        public AnimationSet(ls.AnimationSet* animationSet)
        {
            m_AnimationSet = animationSet;
        }

        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public Dictionary<int, List<AnimationSetAnimationDesc>> Animations
        {
            get { return m_Animations; }
        }

        /// <summary>
        /// Adds a line to the reference for every animation of the set that names the resource.
        /// </summary>
        public void FindResourceReferences(IResource resource, string info, ref ResourceReference reference)
        {
            string id = resource.GUID.ToString();
            foreach (List<AnimationSetAnimationDesc> animations in m_Animations.Values)
            {
                foreach (AnimationSetAnimationDesc animation in animations)
                {
                    if (string.Equals(animation.AnimationResourceID, id, StringComparison.OrdinalIgnoreCase))
                        reference.AdditionalInfo.Add(resource.Name + info);
                }
            }
        }
    }
}
