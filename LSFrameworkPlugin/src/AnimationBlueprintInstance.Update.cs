namespace DortaLor
{
    public partial class AnimationBlueprintInstance
    {
        /// <summary>
        /// Each tick rereads the variables the blueprint changed.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            UpdateVariables();
            UpdateDebug();
        }
    }
}
