namespace DortaLor
{
    public partial class AnimationRenderFrame
    {
        /// <summary>
        /// Each tick draws the frame's scene.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            RenderScene();
        }
    }
}
