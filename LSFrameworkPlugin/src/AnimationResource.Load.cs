namespace DortaLor
{
    public partial class AnimationResource
    {
        /// <summary>
        /// Has the engine load the animation, so the preview can play it.
        /// </summary>
        public unsafe void Load(ls.ResourceManager* resourceManager)
        {
            NativeMethods.Load((ls.DeferredLoadableResource*)((byte*)m_Resource - 4), resourceManager);
        }
    }
}
