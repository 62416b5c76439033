/*
 * Holds a list of text key presets, exposed to callers only as an enumerable. It also keeps a
 * static table that maps each text key event type to the text key class that handles it.
 */
namespace DortaLor
{
    using System;
    using System.Collections.Generic;

    public class TextKeyPresetCollection
    {
        private List<TextKeyBase> presets;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each event type can appear only once in this
        /// table.
        /// </summary>
        static TextKeyPresetCollection()
        {
            EventTypeToTextKeyTypeMap = new Dictionary<MAnimationTextkeyEventType, Type>();
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Attach, typeof(AttachTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Attack, typeof(AttackTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Effect, typeof(EffectTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.FootStep, typeof(FootStepTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.WeaponEffect, typeof(WeaponEffectTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Ragdoll, typeof(RagdollTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Sound, typeof(SoundTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.VisualCullFlag, typeof(VisualCullFlagTextKey));
            EventTypeToTextKeyTypeMap.Add(MAnimationTextkeyEventType.Default, typeof(DefaultTextKey));
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this null
        /// assignment happens first and the table ends up filled.
        /// </summary>
        private static Dictionary<MAnimationTextkeyEventType, Type> EventTypeToTextKeyTypeMap = null;

        public TextKeyPresetCollection()
        {
            // The collection starts empty, so a menu built from it shows no items until presets
            // are added.
            presets = new List<TextKeyBase>();
        }

        public virtual IEnumerable<TextKeyBase> Presets
        {
            get { return presets; }
        }
    }
}
