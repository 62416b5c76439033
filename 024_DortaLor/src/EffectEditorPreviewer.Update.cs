using System;

namespace DortaLor
{
    public partial class EffectEditorPreviewer
    {
        /// <summary>
        /// Each tick tells the listeners of the effect that it advanced.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            raise_EffectUpdate(this, EventArgs.Empty);
        }
    }
}
