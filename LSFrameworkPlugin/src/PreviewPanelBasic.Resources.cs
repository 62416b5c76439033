namespace DortaLor
{
    public unsafe partial class PreviewPanelBasic
    {
        /// <summary>
        /// Releases the engine visuals of what the preview shows; the panel itself stays.
        /// </summary>
        public virtual void DestroyResources()
        {
            RemoveActiveVisual();
            RemoveActivePhysics();
        }
    }
}
