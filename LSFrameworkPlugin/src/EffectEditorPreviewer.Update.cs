using System;

namespace DortaLor
{
    public partial class EffectEditorPreviewer
    {
        /// <summary>
        /// Each tick advances the effect this previewer plays (at the playing speed), moves the
        /// emitter along its circle when rotation is on, notes an effect that ended and tells the
        /// listeners that the effect advanced.
        /// </summary>
        public unsafe void Update(double currentTime, float deltaTime)
        {
            if (m_Effect != null)
            {
                fx.Globals.Effect_Update(m_Effect, deltaTime);
                if (IsPlaying && ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.Ended))
                    SetEffectState(eEffectState.Stopped);
            }

            if (m_AllowEmitterRotation && m_EmitterRotationRadius > 0.0f)
                m_EmitterPosition = (m_EmitterPosition + m_EmitterRotationVelocity * deltaTime) % (float)(2.0 * Math.PI);

            raise_EffectUpdate(this, EventArgs.Empty);
        }
    }
}
