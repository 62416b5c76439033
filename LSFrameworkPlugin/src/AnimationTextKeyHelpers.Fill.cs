/*
 * Three helpers copy a managed animation event's data into a native text key. Sound keys get their
 * sound resource; effect keys get their effect, bone and hard-attach flag; footstep keys get bone,
 * slide flag, sound and two effect specs. Each helper sets the key's type before fetching its
 * properties block and casting it to that type's layout.
 */
namespace DortaLor
{
    public partial class AnimationTextKeyHelpers
    {
        // The Fill* helpers are the reverse of the GenerateManagedProperties* ones: the key gets
        // the managed event's type and its values.

        static unsafe private void FillInNativePropertiesSound(MAnimationEventProperties managedProperties, ls.TextKeyEvent* nativeKey)
        {
            // The cast throws InvalidCastException if the caller passes properties of another
            // event type.
            AnimationSoundEventProperties eventData = (AnimationSoundEventProperties)managedProperties;
            Module1.TextKey_SetType(nativeKey, ls.TextKeyType.TEXTKEYTYPE_SOUND);
            ls.TextKeySoundTypeProperties* specialKey = (ls.TextKeySoundTypeProperties*)Module1.TextKey_GetProperties(nativeKey);
            specialKey->Event.assign(eventData.SoundResource);
        }

        static unsafe private void FillInNativePropertiesEffect(MAnimationEventProperties managedProperties, ls.TextKeyEvent* nativeKey)
        {
            AnimationEffectEventProperties eventData = (AnimationEffectEventProperties)managedProperties;
            Module1.TextKey_SetType(nativeKey, ls.TextKeyType.TEXTKEYTYPE_EFFECT);
            ls.TextKeyEffectTypeProperties* specialKey = (ls.TextKeyEffectTypeProperties*)Module1.TextKey_GetProperties(nativeKey);
            specialKey->EffectResource.assign(eventData.Effect);
            specialKey->Bone.assign(eventData.Bone);
            // The native flag is a byte, with true stored as 1 and false as 0.
            specialKey->HardAttach = (byte)(eventData.HardAttach ? 1 : 0);
        }

        static unsafe private void FillInNativePropertiesFootStep(MAnimationEventProperties managedProperties, ls.TextKeyEvent* nativeKey)
        {
            AnimationFootStepEventProperties eventData = (AnimationFootStepEventProperties)managedProperties;
            Module1.TextKey_SetType(nativeKey, ls.TextKeyType.TEXTKEYTYPE_FOOTSTEP);
            ls.TextKeyFootStepTypeProperties* specialKey = (ls.TextKeyFootStepTypeProperties*)Module1.TextKey_GetProperties(nativeKey);
            specialKey->Bone.assign(eventData.Bone);
            // IsFootSlide is stored in MajorFootStep as 1 or 0.
            specialKey->MajorFootStep = (byte)(eventData.IsFootSlide ? 1 : 0);
            specialKey->Event.assign(eventData.SoundResource);
            specialKey->EffectSpec.Set(eventData.Effect);
            specialKey->EffectSpecHeard.Set(eventData.HearingEffect);
        }
    }
}
