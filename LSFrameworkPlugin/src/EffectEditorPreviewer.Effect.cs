using System;

namespace DortaLor
{
    public partial class EffectEditorPreviewer
    {
        /// <summary>
        /// Whether the effect shown was made by this previewer (LoadPreviewEffect) and is freed by
        /// it, or attached from an Effect that owns it.
        /// </summary>
        private bool m_OwnsEffect;

        /// <summary>
        /// The effect resource being edited; the preview itself plays the file given to
        /// LoadPreviewEffect.
        /// </summary>
        public EffectResource EffectResource
        {
            get { return m_EffectResource; }
            set { m_EffectResource = value; }
        }

        /// <summary>
        /// Whether an effect is loaded into the preview.
        /// </summary>
        public bool EffectLoaded
        {
            get { return m_IsEffectLoaded; }
        }

        /// <summary>
        /// Replaces the previewed effect by the one read from the effect file (the editor's
        /// unsaved effect), stopped; nothing is loaded when the file cannot be read.
        /// </summary>
        public unsafe void LoadPreviewEffect(string effectFile)
        {
            UnloadEffect();

            m_TempResource = ls.Globals.EffectResource_CreateFromFile(effectFile);
            if (m_TempResource == null)
                return;

            m_Effect = ls.Globals.Effect_create(LSFrameworkInstances.GameComponentClient, m_TempResource);
            fx.Globals.Effect_load(m_Effect, m_TempResource);
            fx.Globals.Effect_SetTimeScale(m_Effect, m_PlayingSpeed);
            m_OwnsEffect = true;
            m_IsEffectLoaded = true;
        }

        /// <summary>
        /// Shows the effect instance of the Effect (which keeps owning it); the preview's state
        /// follows the effect's.
        /// </summary>
        public unsafe void Attach(Effect effect)
        {
            UnloadEffect();
            if (effect == null)
                return;

            m_Effect = effect.GetFxEffect();
            m_EffectResource = effect.EffectResource;
            m_OwnsEffect = false;
            m_IsEffectLoaded = m_Effect != null;
        }

        /// <summary>
        /// Frees the effect made by LoadPreviewEffect and its resource; an attached effect is
        /// only let go.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            if (m_Effect != null && m_OwnsEffect)
            {
                fx.Globals.Effect_clearComponents(m_Effect);
                fx.Globals.Effect_Destroy(m_Effect);
            }
            m_Effect = null;
            m_OwnsEffect = false;

            if (m_TempResource != null)
            {
                ls.Globals.EffectResource_Destroy(m_TempResource);
                m_TempResource = null;
            }
            m_IsEffectLoaded = false;
        }
    }
}
