using System;
using System.Runtime.InteropServices;

// Stand-in for the effect framework's free functions (namespace-level functions of fx): effects
// are made from effect resources and keep their play state and clock; nothing is drawn. Their
// components, modules and exposed attributes are read from the compiled effect file (see
// fx.Globals.EffectFile.cs); an effect without a duration lasts one second.
namespace fx
{
    public static unsafe partial class Globals
    {
        public const float DefaultDuration = 1.0f;

        /// <summary>
        /// A new effect of the resource, not loaded yet (flag Unloaded).
        /// </summary>
        public static Effect* Effect_Create(ls.EffectResource* resource)
        {
            Effect* effect = (Effect*)Marshal.AllocHGlobal(sizeof(Effect));
            *effect = new Effect();
            effect->mResource = resource;
            effect->mFlags = Effect.InstanceComponentFlags.Unloaded;
            effect->mTimeScale = 1.0f;
            return effect;
        }

        public static void Effect_Destroy(Effect* effect)
        {
            if (effect != null)
            {
                FreeEffectMemory(effect);
                Marshal.FreeHGlobal((IntPtr)effect);
            }
        }

        public static bool Effect_Check(Effect* effect, Effect.InstanceComponentFlags flag)
        {
            return effect != null && (effect->mFlags & flag) == flag;
        }

        /// <summary>
        /// Reads the effect's settings and components from the resource.
        /// </summary>
        public static void Effect_load(Effect* effect, ls.EffectResource* resource)
        {
            Effect_clearComponents(effect);
            effect->mResource = resource;
            effect->mDuration = DefaultDuration;
            effect->mFlags &= ~Effect.InstanceComponentFlags.Unloaded;
            LoadEffectFile(effect, resource);
        }

        /// <summary>
        /// Reloads the settings from the resource while the effect keeps playing.
        /// </summary>
        public static void Effect_InternalLoading(Effect* effect, ls.EffectResource* resource)
        {
            if (effect != null)
                Effect_load(effect, resource);
        }

        /// <summary>
        /// Writes the values of the effect's exposed attributes into the resource's file.
        /// </summary>
        public static void Effect_save(Effect* effect, ls.EffectResource* resource)
        {
            SaveEffectFile(effect, resource);
        }

        public static int Effect_GetComponentCount(Effect* effect)
        {
            return effect->mComponentCount;
        }

        public static lsfx.Component* Effect_GetComponent(Effect* effect, int index)
        {
            if (index < 0 || index >= effect->mComponentCount)
                throw new ArgumentOutOfRangeException("index");
            return effect->mComponents + index;
        }

        public static int Component_GetModuleCount(lsfx.Component* component)
        {
            return component->ModuleCount;
        }

        public static lsfx.Module* Component_GetModule(lsfx.Component* component, int index)
        {
            if (index < 0 || index >= component->ModuleCount)
                throw new ArgumentOutOfRangeException("index");
            return component->Modules + index;
        }

        /// <summary>
        /// Frees the effect's components, their modules and attributes.
        /// </summary>
        public static void Effect_clearComponents(Effect* effect)
        {
            if (effect == null)
                return;
            FreeEffectMemory(effect);
            effect->mComponentCount = 0;
            effect->mComponents = null;
        }

        public static void Effect_start(ls.Timer* timer, Effect* effect, ls.Scene* scene)
        {
            effect->mScene = scene;
            effect->mFlags = (effect->mFlags | Effect.InstanceComponentFlags.PlayingFxEffect)
                & ~(Effect.InstanceComponentFlags.Ended | Effect.InstanceComponentFlags.Paused);
        }

        public static void Effect_stop(ls.Timer* timer, Effect* effect)
        {
            effect->mFlags = (effect->mFlags | Effect.InstanceComponentFlags.Ended)
                & ~(Effect.InstanceComponentFlags.PlayingFxEffect | Effect.InstanceComponentFlags.Paused);
            effect->mCurrentTime = 0.0f;
        }

        public static void Effect_pause(ls.Timer* timer, Effect* effect)
        {
            effect->mFlags |= Effect.InstanceComponentFlags.Paused;
        }

        public static void Effect_Unpause(ls.Timer* timer, Effect* effect)
        {
            effect->mFlags &= ~Effect.InstanceComponentFlags.Paused;
        }

        public static bool Effect_IsPaused(Effect* effect)
        {
            return Effect_Check(effect, Effect.InstanceComponentFlags.Paused);
        }

        /// <summary>
        /// Back to the start, not ended any more.
        /// </summary>
        public static void Effect_restart(Effect* effect)
        {
            effect->mCurrentTime = 0.0f;
            effect->mPhase = 0;
            effect->mFlags &= ~Effect.InstanceComponentFlags.Ended;
        }

        public static void Effect_AdvancePhase(Effect* effect, byte force)
        {
            effect->mPhase++;
        }

        public static float Effect_GetDuration(Effect* effect)
        {
            return effect->mDuration;
        }

        public static float Effect_GetCurrentPlayingTime(Effect* effect, byte includePhases)
        {
            return effect->mCurrentTime;
        }

        public static void Effect_SetCurrentPlayingTime(Effect* effect, float time)
        {
            effect->mCurrentTime = time;
        }

        public static void Effect_SetTimeScale(Effect* effect, float scale)
        {
            effect->mTimeScale = scale;
        }

        /// <summary>
        /// Advances a playing, unpaused effect by the scaled time; at its duration it ends.
        /// </summary>
        public static void Effect_Update(Effect* effect, float deltaTime)
        {
            if (effect == null || !Effect_Check(effect, Effect.InstanceComponentFlags.PlayingFxEffect) || Effect_IsPaused(effect))
                return;
            effect->mCurrentTime += deltaTime * effect->mTimeScale;
            if (effect->mDuration > 0.0f && effect->mCurrentTime >= effect->mDuration)
            {
                effect->mCurrentTime = effect->mDuration;
                effect->mFlags = (effect->mFlags | Effect.InstanceComponentFlags.Ended) & ~Effect.InstanceComponentFlags.PlayingFxEffect;
            }
        }
    }
}
