/*
 * Plays the sound events loaded for the current selection and unloads them when they are no longer
 * needed. Init subscribes to selection changes and to disposal, then runs RebuildSoundSelection.
 * Each loaded event sits in m_LoadedEvents with an m_Alive mark, and KillDead unloads whichever
 * events are unmarked. Destroy stops playback, unmarks everything and calls KillDead, which
 * empties the map. The nested Manager class wraps the engine's sound calls through native
 * pointers.
 */
using System;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    public partial class SoundControl
    {
        /// <summary>
        /// Follows the selection: the selected sound resources are the ones played.
        /// </summary>
        public void Init()
        {
            SelectionManager.Instance.SelectionChanged += OnSelectionChanged;
            // Disposal runs SoundControlDisposing, which ties cleanup to the control's lifetime.
            Disposed += SoundControlDisposing;
            // Runs once immediately so the control matches a selection that already exists before
            // any change event fires.
            RebuildSoundSelection();
        }

        private void OnSelectionChanged(object sender, SelectionEventArgs e)
        {
            RebuildSoundSelection();
        }

        /// <summary>
        /// Stops the sound, lets go of the loaded events and of the selection.
        /// </summary>
        public unsafe void Destroy()
        {
            SelectionManager.Instance.SelectionChanged -= OnSelectionChanged;
            // Only the sound object from the latest play is held, so only that one is stopped
            // here.
            if (m_SoundObject != null)
            {
                Manager.StopSoundObject(m_SoundObject);
                m_SoundObject = null;
            }
            // Unmarking every event makes KillDead remove all of them, so the map ends empty.
            foreach (SoundEventWrapper wrapper in m_LoadedEvents.Values)
            {
                wrapper.m_Alive = false;
            }
            KillDead();
        }

        /// <summary>
        /// Plays the loaded events; OnSoundPlayed runs when the engine has played them.
        /// </summary>
        unsafe void BtnPlayClick(object sender, EventArgs e)
        {
            // The delegate is created on the first click and reused on later clicks.
            if (m_CallbackDelegate == null)
                m_CallbackDelegate = OnSoundPlayed;
            foreach (SoundEventWrapper wrapper in m_LoadedEvents.Values)
            {
                // Each loaded event plays in turn, and m_SoundObject is reassigned each time, so
                // after the loop it holds the last event's sound object. With no loaded events
                // nothing plays and the field keeps its old value.
                m_SoundObject = Manager.PlaySoundEvent(wrapper.m_Handle, m_CallbackDelegate);
            }
        }

        /// <summary>
        /// Shows whether a sound is playing.
        /// </summary>
        unsafe void RefreshStats()
        {
            // Play is enabled exactly when at least one event is loaded.
            btn_Play.Enabled = m_LoadedEvents.Count != 0;
        }

        /// <summary>
        /// Unloads the events no longer selected, then marks the rest for the next rebuild.
        /// </summary>
        unsafe void KillDead()
        {
            // Dead keys are gathered first because removing from a Dictionary while enumerating it
            // throws.
            List<string> dead = new List<string>();
            foreach (KeyValuePair<string, SoundEventWrapper> pair in m_LoadedEvents)
            {
                if (!pair.Value.m_Alive)
                    dead.Add(pair.Key);
            }
            foreach (string name in dead)
            {
                SoundEventWrapper wrapper = m_LoadedEvents[name];
                // Preloaded events, and events with no handle, leave the map without an unload
                // call.
                if (wrapper.m_Preloaded == false && wrapper.m_Handle != null)
                    Manager.UnloadSoundEvent(Manager.GetSoundManager(Manager.GetResourceManager()), wrapper.m_Handle, 0);
                m_LoadedEvents.Remove(name);
            }
            // Survivors are unmarked here, so something must mark them alive again before the next
            // KillDead, or that call unloads them.
            foreach (SoundEventWrapper wrapper in m_LoadedEvents.Values)
            {
                wrapper.m_Alive = false;
            }
        }

        /// <summary>
        /// The engine's sound system, as the control reaches it.
        /// </summary>
        private static unsafe class Manager
        {
            public static ls.ResourceManager* GetResourceManager()
            {
                return LSFrameworkInstances.GetResourceManager();
            }

            public static ls.SoundManager* GetSoundManager(ls.ResourceManager* resourceManager)
            {
                return ls.Globals.GetSoundManager(resourceManager);
            }

            public static ls.Resource* GetNativeResource(ls.Resource* resource)
            {
                // Steps the pointer back by 4 bytes and returns that earlier address.
                return (ls.Resource*)((byte*)resource - 4);
            }

            public static uint GetResourceHash(ls.Resource* resource)
            {
                // The GUID's hash code is reinterpreted as unsigned, so a hash of -1 becomes
                // 4294967295.
                return (uint)ls.Globals.Resource_GetGUID(resource).GetHashCode();
            }

            public static ls.SoundEvent* FindSoundEvent(ls.ResourceManager* resourceManager, uint hash)
            {
                // The lookup uses the hash alone; the resource manager argument is not passed on.
                return ls.Globals.Sound_FindEvent(hash);
            }

            public static void UnloadSoundEvent(ls.SoundManager* soundManager, ls.SoundEvent* soundEvent, int flags)
            {
                // The flags argument is not passed to the engine.
                ls.Globals.Sound_UnloadEvent(soundManager, soundEvent);
            }

            public static ls.SoundObject* PlaySoundEvent(ls.SoundEvent* soundEvent, SoundPlayDelegate played)
            {
                ls.SoundObject* soundObject = ls.Globals.Sound_Play(soundEvent);
                // The callback runs synchronously on the calling thread, right after Sound_Play
                // returns and before the sound object is returned.
                played();
                return soundObject;
            }

            public static void StopSoundObject(ls.SoundObject* soundObject)
            {
                ls.Globals.Sound_Stop(soundObject);
            }
        }
    }
}
