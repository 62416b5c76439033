using System;
using ecs;
using ls;

namespace DortaLor
{
    public partial class AnimationBlueprintInstance
    {
        /// <summary>
        /// True when the visual is loaded and a blueprint (resource or source file) runs on it.
        /// </summary>
        public bool IsLoaded()
        {
            return IsVisualLoaded() && (m_LoadedBlueprintId != Guid.Empty || m_LoadedBlueprintPath != BelraLor.Path.Empty);
        }

        /// <summary>
        /// Shows or hides the skeleton entity in the scene; kept for the next skeleton entity.
        /// </summary>
        public void SetSkeletonVisibility(bool value)
        {
            if (m_SkeletonVisibility == value)
                return;
            m_SkeletonVisibility = value;

            unsafe
            {
                EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                if (m_Scene != null && m_SkeletonEntity != null && LSWorld.IsHandleValid(entityWorld, m_SkeletonEntity))
                {
                    VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);
                    if (value)
                        LSVisualSystem.Attach(visualSystem, m_SkeletonEntity, m_Scene);
                    else
                        LSVisualSystem.Detach(visualSystem, m_SkeletonEntity);
                }
            }
        }

        /// <summary>
        /// Turns the effects and sounds of the animation's text keys on or off.
        /// </summary>
        public void SetEffectsVisibility(bool value)
        {
            m_EffectsVisibility = value;
            InitializeTextKeyEventHandler();
        }
    }
}
