namespace DortaLor
{
    public partial class AnimationPreviewPanel
    {
        /// <summary>
        /// Each tick draws the preview scene.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            RenderScene();
        }
    }
}
