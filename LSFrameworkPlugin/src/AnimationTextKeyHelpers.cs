/*
 * Translates animation event data between the managed property objects the editor edits and native
 * text-key events. FillInNativeProperties reads the managed event type and writes the matching
 * type and properties onto a native key. GenerateManagedProperties goes the other way: it reads
 * the native type, then reads the type-specific property block behind the key to build the
 * matching managed object. The private per-type helpers hold the detail for effect and footstep
 * keys. Every string read from native memory becomes a managed string.
 */
using System;

namespace DortaLor
{
    /// This controls the helper functions that converts between managed animation eventkeys. and unmanaged animation eventkeys
    /// Everything regarding this should be controlled from here.
    public partial class AnimationTextKeyHelpers
    {
        /// <summary>
        /// Fills eventdata properties into a native textkey
        /// </summary>
        static unsafe public void FillInNativeProperties(MAnimationEventProperties managedProperties, ls.TextKeyEvent* nativeKey)
        {
            // An event type with no case here leaves the native key untouched.
            switch (managedProperties.GetEventType())
            {
                case MAnimationTextkeyEventType.Default:
                    {
                        // For a default key only the type is set and no property values are
                        // written.
                        Module1.TextKey_SetType(nativeKey, ls.TextKeyType.TEXTKEYTYPE_DEFAULT);
                    }
                    break;
                case MAnimationTextkeyEventType.Sound:
                    {
                        AnimationTextKeyHelpers.FillInNativePropertiesSound(managedProperties, nativeKey);
                    }
                    break;
                case MAnimationTextkeyEventType.Effect:
                    {
                        AnimationTextKeyHelpers.FillInNativePropertiesEffect(managedProperties, nativeKey);
                    }
                    break;
                case MAnimationTextkeyEventType.FootStep:
                    {
                        AnimationTextKeyHelpers.FillInNativePropertiesFootStep(managedProperties, nativeKey);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Generates managed properties from a native key
        /// </summary>
        static unsafe public MAnimationEventProperties GenerateManagedProperties(ls.TextKeyEvent* nativeKey)
        {
            // The native type decides which properties struct the block from TextKey_GetProperties
            // is read as, so each cast below is valid only inside its own case.
            switch (Module1.TextKey_GetType(nativeKey))
            {
                case ls.TextKeyType.TEXTKEYTYPE_DEFAULT:
                    {
                        return new AnimationDefaultEventProperties();
                    }
                case ls.TextKeyType.TEXTKEYTYPE_SOUND:
                    {
                        // Sound keys are built inline here, and only the Event string is read,
                        // into SoundResource.
                        ls.TextKeySoundTypeProperties* specialKey = (ls.TextKeySoundTypeProperties*)Module1.TextKey_GetProperties(nativeKey);

                        AnimationSoundEventProperties eventData = new AnimationSoundEventProperties();
                        // new string builds a managed copy of the native characters, so the
                        // managed object does not depend on the native key staying alive.
                        eventData.SoundResource = new string(Module1.String_CStr(&specialKey->Event));
                        return eventData;                        
                    }
                case ls.TextKeyType.TEXTKEYTYPE_EFFECT:
                    {
                        return GenerateManagedPropertiesEffect(nativeKey);
                    }
                case ls.TextKeyType.TEXTKEYTYPE_FOOTSTEP:
                    {
                        return GenerateManagedPropertiesFootStep(nativeKey);                        
                    }
                default:
                    break;
            }

            // A native type without a case yields null, so callers must cope with a missing
            // properties object.
            return null;
        }

        static unsafe private void FillInNativePropertiesDefault(MAnimationEventProperties managedProperties, ls.TextKeyEvent* nativeKey)
        {
            Module1.TextKey_SetType(nativeKey, ls.TextKeyType.TEXTKEYTYPE_DEFAULT);
        }

        static unsafe private MAnimationEventProperties GenerateManagedPropertiesDefault(ls.TextKeyEvent* nativeKey)
        {
            AnimationDefaultEventProperties eventData = new AnimationDefaultEventProperties();
            return eventData;
        }


        static unsafe private MAnimationEventProperties GenerateManagedPropertiesSound(ls.TextKeyEvent* nativeKey)
        {
            ls.TextKeySoundTypeProperties* specialKey = (ls.TextKeySoundTypeProperties*)Module1.TextKey_GetProperties(nativeKey);

            AnimationSoundEventProperties eventData = new AnimationSoundEventProperties();
            eventData.SoundResource = new string(Module1.String_CStr(&specialKey->Event));
            return eventData;            
        }

        static unsafe private MAnimationEventProperties GenerateManagedPropertiesEffect(ls.TextKeyEvent* nativeKey)
        {
            // The effect block supplies the resource and the bone as strings. The hard-attach flag
            // is fetched through TextKeyEffect_GetHardAttach rather than read as a field, and
            // Convert.ToBoolean turns it into a bool.
            ls.TextKeyEffectTypeProperties* specialKey = (ls.TextKeyEffectTypeProperties*)Module1.TextKey_GetProperties(nativeKey);

            AnimationEffectEventProperties eventData = new AnimationEffectEventProperties();
            eventData.Effect = new string(Module1.String_CStr(&specialKey->EffectResource));
            eventData.Bone = new string(Module1.String_CStr(&specialKey->Bone));
            eventData.HardAttach = Convert.ToBoolean(Module1.TextKeyEffect_GetHardAttach(specialKey));
            return eventData;
        }

        static unsafe private MAnimationEventProperties GenerateManagedPropertiesFootStep(ls.TextKeyEvent* nativeKey)
        {
            // A footstep block carries a bone, a sound event, a flag and two effect strings.
            ls.TextKeyFootStepTypeProperties* specialKey = (ls.TextKeyFootStepTypeProperties*)Module1.TextKey_GetProperties(nativeKey);

            AnimationFootStepEventProperties eventData = new AnimationFootStepEventProperties();
            eventData.Bone = new string(Module1.String_CStr(&specialKey->Bone));
            // IsFootSlide is filled from the native MajorFootStep field.
            eventData.IsFootSlide = Convert.ToBoolean(specialKey->MajorFootStep);
            eventData.SoundResource = new string(Module1.String_CStr(&specialKey->Event));
            // The two effect fields are read with String_CStrOrEmpty, while Bone and Event use
            // String_CStr.
            eventData.Effect = new string(Module1.String_CStrOrEmpty(&specialKey->EffectSpec));
            eventData.HearingEffect = new string(Module1.String_CStrOrEmpty(&specialKey->EffectSpecHeard));
            return eventData;                                  
        }
    }
}
