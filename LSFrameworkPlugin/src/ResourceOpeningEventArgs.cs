/*
 * Event arguments that pass the effect resource or animation blueprint resource being opened to
 * handlers. Each class stores what its constructor receives, and handlers can replace it through
 * the setter.
 */
using System;

namespace DortaLor
{
    public class EffectResourceOpeningEventArgs : EventArgs
    {
        private EffectResource m_EffectResource;

        public EffectResource EffectResource
        {
            get { return m_EffectResource; }
            set { m_EffectResource = value; }
        }

        public EffectResourceOpeningEventArgs(EffectResource resource)
        {
            this.EffectResource = resource;
        }
    }

    public class AnimationBlueprintResourceOpeningEventArgs : EventArgs
    {
        private AnimationBlueprintResource m_AnimationBlueprintResource;

        public AnimationBlueprintResource AnimationBlueprintResource
        {
            get { return m_AnimationBlueprintResource; }
            set { m_AnimationBlueprintResource = value; }
        }

        public AnimationBlueprintResourceOpeningEventArgs(AnimationBlueprintResource resource)
        {
            this.AnimationBlueprintResource = resource;
        }
    }
}
