/*
 * Carries a native visual pointer, an animation resource and an animation name to handlers; the
 * pointer is stored as given, so it must stay valid while handlers use it.
 */
namespace DortaLor
{
    using System;
    
    
    public class NewAnimationSetEventArgs : EventArgs
    {
        
        public readonly unsafe ls.Visual* m_ActiveVisual;
        
        public readonly AnimationResource m_AnimationResource;
        
        public readonly TAnimationName m_AnimationName;
        
        public unsafe NewAnimationSetEventArgs(ls.Visual* activeVisual, AnimationResource animResource, TAnimationName animationName)
        {
            this.m_ActiveVisual = activeVisual;
            this.m_AnimationResource = animResource;
            this.m_AnimationName = animationName;
        }
    }
}
