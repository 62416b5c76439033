/*
 * Keeps the editor's gizmos in two separate schemes and switches their visibility. Five fixed
 * groups, chosen by EGizmoType, each have a list and a show flag. String types, added at run time
 * through RegisterGizmoType, keep a list in m_RegisteredGizmos and a flag in
 * m_RegisteredGizmosVisibility under the same key. One instance, made lazily by Instance, installs
 * itself as the framework's gizmo ray caster and box picker and binds Ctrl+L to ToggleAllGizmos.
 * BoxPick tests only the five fixed groups. Only the EGizmoType overloads of Toggle, Show and Hide
 * call OnGizmoVisibilityChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoTix;

namespace DortaLor
{
    public partial class MGizmoManager : IRayCaster, IBoxPicker, IDisposable
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance and returned unchanged
        /// after that.
        /// </summary>
        private static MGizmoManager s_Instance;

        /// <summary>
        /// Per-group show flags for the EGizmoType groups. The constructor sets light, decal and
        /// trigger to true and leaves wall construction and particle at their default false, so
        /// GizmosVisible reports false for those two until they are shown or toggled.
        /// </summary>
        private bool m_ShowLightGizmos;
        private bool m_ShowDecalGizmos;
        private bool m_ShowWallConstructionGizmos;
        private bool m_ShowTriggerGizmos;
        private bool m_ShowParticleGizmos;
        /// <summary>
        /// Read only by ToggleAllGizmos to pick a direction. Per-group calls never update it, so
        /// after HideGizmos(eGizmoType_Light) alone it is still true, and the next Ctrl+L hides
        /// every group.
        /// </summary>
        private bool m_ShowAllGizmos;

        /// <summary>
        /// One list per fixed group. Add and Remove keep each gizmo at most once per list, but the
        /// same gizmo may sit in several lists.
        /// </summary>
        private IList<MEntityGizmo> m_LightGizmos;
        private IList<MEntityGizmo> m_DecalGizmos;
        private IList<MEntityGizmo> m_WallConstructionGizmos;
        private IList<MEntityGizmo> m_TriggerGizmos;
        private IList<MEntityGizmo> m_ParticleGizmos;

        /// <summary>
        /// A key is present here exactly when RegisterGizmoType has added it and neither
        /// UnregisterGizmoType nor Clear has removed it. m_RegisteredGizmosVisibility holds a flag
        /// under each of the same keys, and the string overloads rely on that pairing when they
        /// index it directly.
        /// </summary>
        private IDictionary<string, IList<MEntityGizmo>> m_RegisteredGizmos;
        private IDictionary<string, bool> m_RegisteredGizmosVisibility;

        /// <summary>
        /// The first read also runs the private constructor, which hooks the new object into
        /// ToolFramework and registers the Ctrl+L shortcut, so the framework and its
        /// ShortcutService must exist by then.
        /// </summary>
        public static MGizmoManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new MGizmoManager();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Tests the rectangle against each gizmo of the five fixed groups in the order light,
        /// decal, wall construction, trigger, particle, and returns the hits in that order. An
        /// empty list means nothing was hit. Gizmos of string-registered types are never tested
        /// here. A gizmo stored in two groups can appear twice in the result.
        /// </summary>
        public virtual List<PickResult> BoxPick(float x, float y, float width, float height, int types)
        {
            List<PickResult> pickResults = new List<PickResult>();
            // Read once so every gizmo in this pick is tested against the same camera.
            AlnoTix.Camera pActiveCamera = ToolFramework.Instance.CurrentCamera;

            foreach (MEntityGizmo lightGizmo in m_LightGizmos)
            {
                PickResult box = lightGizmo.BoxPick(x, y, width, height, pActiveCamera);
                if (box.Hit)
                {
                    pickResults.Add(box);
                }
            }

            foreach (MEntityGizmo decalGizmo in m_DecalGizmos)
            {
                PickResult box = decalGizmo.BoxPick(x, y, width, height, pActiveCamera);
                if (box.Hit)
                {
                    pickResults.Add(box);
                }
            }

            foreach (MEntityGizmo wallConstructionGizmo in m_WallConstructionGizmos)
            {
                PickResult box = wallConstructionGizmo.BoxPick(x, y, width, height, pActiveCamera);
                if (box.Hit)
                {
                    pickResults.Add(box);
                }
            }

            foreach (MEntityGizmo triggerGizmo in m_TriggerGizmos)
            {
                PickResult box = triggerGizmo.BoxPick(x, y, width, height, pActiveCamera);
                if (box.Hit)
                {
                    pickResults.Add(box);
                }
            }

            foreach (MEntityGizmo particleGizmo in m_ParticleGizmos)
            {
                PickResult box = particleGizmo.BoxPick(x, y, width, height, pActiveCamera);
                if (box.Hit)
                {
                    pickResults.Add(box);
                }
            }

            return pickResults;
        }
        #region Gizmo Management Operations

        /// <summary>
        /// Returns false and adds nothing when the type was never registered or the gizmo is
        /// already in its list. The gizmo's shown or hidden state is left as it is, even when the
        /// type is currently flagged hidden, so a caller must show or hide it to match.
        /// </summary>
        public bool AddGizmo(MEntityGizmo gizmo, string type)
        {
            if (m_RegisteredGizmos.ContainsKey(type) && !m_RegisteredGizmos[type].Contains(gizmo))
            {
                m_RegisteredGizmos[type].Add(gizmo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same duplicate rule for the fixed groups. An EGizmoType value outside the five cases
        /// adds nothing and returns false. As with the string overload, the gizmo's visibility is
        /// not changed to match the group's flag.
        /// </summary>
        public bool AddGizmo(MEntityGizmo gizmo, EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light:
                    if (!m_LightGizmos.Contains(gizmo))
                    {
                        m_LightGizmos.Add(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Decal:
                    if (!m_DecalGizmos.Contains(gizmo))
                    {
                        m_DecalGizmos.Add(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_WallConstruction:
                    if (!m_WallConstructionGizmos.Contains(gizmo))
                    {
                        m_WallConstructionGizmos.Add(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Trigger:
                    if (!m_TriggerGizmos.Contains(gizmo))
                    {
                        m_TriggerGizmos.Add(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Particle:
                    if (!m_ParticleGizmos.Contains(gizmo))
                    {
                        m_ParticleGizmos.Add(gizmo);
                        return true;
                    }
                    return false;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only if the type is registered and the gizmo was in its list. The removed
        /// gizmo keeps whatever shown or hidden state it had.
        /// </summary>
        public bool RemoveGizmo(MEntityGizmo gizmo, string type)
        {
            if (m_RegisteredGizmos.ContainsKey(type) && m_RegisteredGizmos[type].Contains(gizmo))
            {
                m_RegisteredGizmos[type].Remove(gizmo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the string overload for the fixed groups. Values outside the five cases return
        /// false.
        /// </summary>
        public bool RemoveGizmo(MEntityGizmo gizmo, EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light:
                    if (m_LightGizmos.Contains(gizmo))
                    {
                        m_LightGizmos.Remove(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Decal:
                    if (m_DecalGizmos.Contains(gizmo))
                    {
                        m_DecalGizmos.Remove(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_WallConstruction:
                    if (m_WallConstructionGizmos.Contains(gizmo))
                    {
                        m_WallConstructionGizmos.Remove(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Trigger:
                    if (m_TriggerGizmos.Contains(gizmo))
                    {
                        m_TriggerGizmos.Remove(gizmo);
                        return true;
                    }
                    return false;
                case EGizmoType.eGizmoType_Particle:
                    if (m_ParticleGizmos.Contains(gizmo))
                    {
                        m_ParticleGizmos.Remove(gizmo);
                        return true;
                    }
                    return false;
                default: return false;
            }
        }

        /// <summary>
        /// Does nothing for an unregistered type, unlike ShowGizmos(string) and HideGizmos(string),
        /// which index the dictionary directly. The stored flag picks the direction, so a type
        /// still at its registered default of true is hidden on the first call.
        /// </summary>
        public void ToggleGizmos(string type)
        {
            if (m_RegisteredGizmos.ContainsKey(type))
            {
                if (m_RegisteredGizmosVisibility[type])
                {
                    HideGizmos(type);
                }
                else
                {
                    ShowGizmos(type);
                }
            }
        }

        /// <summary>
        /// Flips the group's flag first and then applies the new value to every gizmo in that
        /// group. Gizmos that were shown or hidden one by one are brought back in line with the
        /// flag. A value outside the five cases changes nothing but still sends the notification,
        /// with GizmosVisible giving false.
        /// </summary>
        public void ToggleGizmos(EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light:
                    m_ShowLightGizmos = !m_ShowLightGizmos;
                    foreach (MEntityGizmo lightGizmo in m_LightGizmos)
                    {
                        if (m_ShowLightGizmos)
                        {
                            lightGizmo.Show();
                        }
                        else
                        {
                            lightGizmo.Hide();
                        }
                    }
                    break;
                case EGizmoType.eGizmoType_Decal:
                    m_ShowDecalGizmos = !m_ShowDecalGizmos;
                    foreach (MEntityGizmo decalGizmo in m_DecalGizmos)
                    {
                        if (m_ShowDecalGizmos)
                        {
                            decalGizmo.Show();
                        }
                        else
                        {
                            decalGizmo.Hide();
                        }
                    }
                    break;
                case EGizmoType.eGizmoType_WallConstruction:
                    m_ShowWallConstructionGizmos = !m_ShowWallConstructionGizmos;
                    foreach (MEntityGizmo wallConstructionGizmo in m_WallConstructionGizmos)
                    {
                        if (m_ShowWallConstructionGizmos)
                        {
                            wallConstructionGizmo.Show();
                        }
                        else
                        {
                            wallConstructionGizmo.Hide();
                        }
                    }
                    break;
                case EGizmoType.eGizmoType_Trigger:
                    m_ShowTriggerGizmos = !m_ShowTriggerGizmos;
                    foreach (MEntityGizmo triggerGizmo in m_TriggerGizmos)
                    {
                        if (m_ShowTriggerGizmos)
                        {
                            triggerGizmo.Show();
                        }
                        else
                        {
                            triggerGizmo.Hide();
                        }
                    }
                    break;
                case EGizmoType.eGizmoType_Particle:
                    m_ShowParticleGizmos = !m_ShowParticleGizmos;
                    foreach (MEntityGizmo particleGizmo in m_ParticleGizmos)
                    {
                        if (m_ShowParticleGizmos)
                        {
                            particleGizmo.Show();
                        }
                        else
                        {
                            particleGizmo.Hide();
                        }
                    }
                    break;
            }
            // Sends the state after the flip, read back through GizmosVisible rather than kept in
            // a local.
            OnGizmoVisibilityChanged(gizmoType, GizmosVisible(gizmoType));
        }

        /// <summary>
        /// Null means every registered type. Any other value must already be registered, because
        /// m_RegisteredGizmos[type] throws KeyNotFoundException for an unknown key.
        /// </summary>
        public void ShowGizmos(string type)
        {
            // If type is null show all gizmos
            if (type == null)
            {
                // The explicit List<MEntityGizmo> in the foreach casts each stored IList.
                // RegisterGizmoType stores List instances, so the cast succeeds for types added
                // through it.
                foreach (List<MEntityGizmo> gizmosOfType in m_RegisteredGizmos.Values)
                {
                    foreach (MEntityGizmo gizmo in gizmosOfType)
                    {
                        gizmo.Show();
                    }
                }

                // Sets the flags in the second dictionary while enumerating the keys of the first,
                // so the collection being enumerated is never written to.
                foreach (string regType in m_RegisteredGizmos.Keys)
                {
                    m_RegisteredGizmosVisibility[regType] = true;
                }
            }
            // Else show specific type
            else
            {
               foreach (MEntityGizmo gizmo in m_RegisteredGizmos[type])
               {
                   gizmo.Show();
               }
               m_RegisteredGizmosVisibility[type] = true;
            }
        }

        /// <summary>
        /// Sets the flag, then shows each gizmo of the group. The notification is sent with true
        /// even for a value that matched no case, although no flag changed.
        /// </summary>
        public void ShowGizmos(EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light:
                    m_ShowLightGizmos = true;
                    foreach (MEntityGizmo lightGizmo in m_LightGizmos)
                    {
                        lightGizmo.Show();
                    }
                    break;
                case EGizmoType.eGizmoType_Decal:
                    m_ShowDecalGizmos = true;
                    foreach (MEntityGizmo decalGizmo in m_DecalGizmos)
                    {
                        decalGizmo.Show();
                    }
                    break;
                case EGizmoType.eGizmoType_WallConstruction:
                    m_ShowWallConstructionGizmos = true;
                    foreach (MEntityGizmo wallConstructionGizmo in m_WallConstructionGizmos)
                    {
                        wallConstructionGizmo.Show();
                    }
                    break;
                case EGizmoType.eGizmoType_Trigger:
                    m_ShowTriggerGizmos = true;
                    foreach (MEntityGizmo triggerGizmo in m_TriggerGizmos)
                    {
                        triggerGizmo.Show();
                    }
                    break;
                case EGizmoType.eGizmoType_Particle:
                    m_ShowParticleGizmos = true;
                    foreach (MEntityGizmo particleGizmo in m_ParticleGizmos)
                    {
                        particleGizmo.Show();
                    }
                    break;
            }
            OnGizmoVisibilityChanged(gizmoType, true);
        }

        /// <summary>
        /// Mirror of ShowGizmos(string). Null hides every registered type and marks each one
        /// hidden. A non-null type that was never registered throws KeyNotFoundException.
        /// </summary>
        public void HideGizmos(string type)
        {
            // If type is null hide all gizmos
            if (type == null)
            {
                foreach (List<MEntityGizmo> gizmosOfType in m_RegisteredGizmos.Values)
                {
                    foreach (MEntityGizmo gizmo in gizmosOfType)
                    {
                        gizmo.Hide();
                    }
                }

                foreach (string regType in m_RegisteredGizmos.Keys)
                {
                    m_RegisteredGizmosVisibility[regType] = false;
                }
            }
            // Else hide a specific type
            else
            {
               foreach (MEntityGizmo gizmo in m_RegisteredGizmos[type])
               {
                   gizmo.Hide();
               }
               m_RegisteredGizmosVisibility[type] = false;
            }
        }
 
        /// <summary>
        /// Clears the group's flag, hides each of its gizmos, and then notifies with false, again
        /// including values that matched no case.
        /// </summary>
        public void HideGizmos(EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light:
                    m_ShowLightGizmos = false;
                    foreach (MEntityGizmo lightGizmo in m_LightGizmos)
                    {
                        lightGizmo.Hide();
                    }
                    break;
                case EGizmoType.eGizmoType_Decal:
                    m_ShowDecalGizmos = false;
                    foreach (MEntityGizmo decalGizmo in m_DecalGizmos)
                    {
                        decalGizmo.Hide();
                    }
                    break;
                case EGizmoType.eGizmoType_WallConstruction:
                    m_ShowWallConstructionGizmos = false;
                    foreach (MEntityGizmo wallConstructionGizmo in m_WallConstructionGizmos)
                    {
                        wallConstructionGizmo.Hide();
                    }
                    break;
                case EGizmoType.eGizmoType_Trigger:
                    m_ShowTriggerGizmos = false;
                    foreach (MEntityGizmo triggerGizmo in m_TriggerGizmos)
                    {
                        triggerGizmo.Hide();
                    }
                    break;
                case EGizmoType.eGizmoType_Particle:
                    m_ShowParticleGizmos = false;
                    foreach (MEntityGizmo particleGizmo in m_ParticleGizmos)
                    {
                        particleGizmo.Hide();
                    }
                    break;
            }
            OnGizmoVisibilityChanged(gizmoType, false);
        }

        /// <summary>
        /// An unregistered type, or one removed by Clear or UnregisterGizmoType, reports false
        /// rather than throwing.
        /// </summary>
        public bool GizmosVisible(string type)
        {
            if (m_RegisteredGizmos.ContainsKey(type))
            {
                return m_RegisteredGizmosVisibility[type];
            }
            return false;
        }

        /// <summary>
        /// Returns the stored flag without looking at the gizmos. After individual Show or Hide
        /// calls on gizmos, the flag and the gizmos can disagree.
        /// </summary>
        public bool GizmosVisible(EGizmoType gizmoType)
        {
            switch (gizmoType)
            {
                case EGizmoType.eGizmoType_Light: return m_ShowLightGizmos;
                case EGizmoType.eGizmoType_Decal: return m_ShowDecalGizmos;
                case EGizmoType.eGizmoType_WallConstruction: return m_ShowWallConstructionGizmos;
                case EGizmoType.eGizmoType_Trigger: return m_ShowTriggerGizmos;
                case EGizmoType.eGizmoType_Particle: return m_ShowParticleGizmos;
                default: return false;
            }
        }
        #endregion

        /// <summary>
        /// Empties the five fixed lists and unregisters every string type. All show flags are kept,
        /// including m_ShowAllGizmos, so gizmos added afterwards join groups whose flags still hold
        /// the earlier state.
        /// </summary>
        public void Clear()
        {
            m_LightGizmos.Clear();
            m_DecalGizmos.Clear();
            m_WallConstructionGizmos.Clear();
            m_TriggerGizmos.Clear();
            m_ParticleGizmos.Clear();
            m_RegisteredGizmos.Clear();
            m_RegisteredGizmosVisibility.Clear();
        }

         //! Create a new gizmo type
        public void RegisterGizmoType(string type)
        {
            // Registering a type that already exists does nothing, so its gizmos and flag are
            // kept. A new type starts flagged visible, with an empty list.
            if (!m_RegisteredGizmos.ContainsKey(type))
            {
                m_RegisteredGizmos.Add(type, new List<MEntityGizmo>());
                m_RegisteredGizmosVisibility.Add(type, true);
            }
        }

        //! Remove a gizmo type
        public void UnregisterGizmoType(string type)
        {
            // Drops the type's list and flag together. The gizmos in that list are not hidden, so
            // any that were shown stay shown and can no longer be reached through this manager.
            if (m_RegisteredGizmos.ContainsKey(type))
            {
                m_RegisteredGizmos.Remove(type);
                m_RegisteredGizmosVisibility.Remove(type);
            }
        }

        /// <summary>
        /// Shows the five fixed groups, each sending its own notification, then every registered
        /// type through the null case. Finally it records the all-shown state that ToggleAllGizmos
        /// reads.
        /// </summary>
        public void ShowAllGizmos()
        {
            ShowGizmos(EGizmoType.eGizmoType_Light);
            ShowGizmos(EGizmoType.eGizmoType_Decal);
            ShowGizmos(EGizmoType.eGizmoType_WallConstruction);
            ShowGizmos(EGizmoType.eGizmoType_Trigger);
            ShowGizmos(EGizmoType.eGizmoType_Particle);
            ShowGizmos(null);
            m_ShowAllGizmos = true;
        }

        /// <summary>
        /// Hides the five fixed groups and every registered type, then records the all-hidden
        /// state.
        /// </summary>
        public void HideAllGizmos()
        {
            HideGizmos(EGizmoType.eGizmoType_Light);
            HideGizmos(EGizmoType.eGizmoType_Decal);
            HideGizmos(EGizmoType.eGizmoType_WallConstruction);
            HideGizmos(EGizmoType.eGizmoType_Trigger);
            HideGizmos(EGizmoType.eGizmoType_Particle);
            HideGizmos(null);
            m_ShowAllGizmos = false;
        }

        /// <summary>
        /// Bound to Ctrl+L by the constructor. It chooses the direction from m_ShowAllGizmos alone,
        /// not from the per-group flags, and then takes the same steps as HideAllGizmos or
        /// ShowAllGizmos.
        /// </summary>
        public void ToggleAllGizmos()
        {
            if (m_ShowAllGizmos)
            {
                HideGizmos(EGizmoType.eGizmoType_Light);
                HideGizmos(EGizmoType.eGizmoType_Decal);
                HideGizmos(EGizmoType.eGizmoType_WallConstruction);
                HideGizmos(EGizmoType.eGizmoType_Trigger);
                HideGizmos(EGizmoType.eGizmoType_Particle);
                HideGizmos(null);
                m_ShowAllGizmos = false;
            }
            else
            {
                ShowGizmos(EGizmoType.eGizmoType_Light);
                ShowGizmos(EGizmoType.eGizmoType_Decal);
                ShowGizmos(EGizmoType.eGizmoType_WallConstruction);
                ShowGizmos(EGizmoType.eGizmoType_Trigger);
                ShowGizmos(EGizmoType.eGizmoType_Particle);
                ShowGizmos(null);
                m_ShowAllGizmos = true;
            }
        }
        #region Constructors/Destructors

        private MGizmoManager()
        {
            m_ShowLightGizmos = true;
            m_ShowDecalGizmos = true;
            m_ShowTriggerGizmos = true;
            m_ShowAllGizmos = true;
            // Hands this object to ToolFramework as both gizmo ray caster and gizmo box picker, so
            // the framework's box picks reach BoxPick. The collections are created a few steps
            // later in this same constructor.
            ToolFramework.Instance.GizmoRayCaster = this;
            ToolFramework.Instance.GizmoBoxPicker = this;
            m_LightGizmos = new List<MEntityGizmo>();
            m_DecalGizmos = new List<MEntityGizmo>();
            m_WallConstructionGizmos = new List<MEntityGizmo>();
            m_TriggerGizmos = new List<MEntityGizmo>();
            m_ParticleGizmos = new List<MEntityGizmo>();
            m_RegisteredGizmos = new Dictionary<string, IList<MEntityGizmo>>();
            m_RegisteredGizmosVisibility = new Dictionary<string,bool>();

            // The service is cast directly, and Ctrl+L is then bound to ToggleAllGizmos on this
            // instance.
            ShortcutService pSS = (ShortcutService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ShortcutService));
            pSS.RegisterShortcut(Keys.L | Keys.Control, new ShortcutService.ShortcutHandler(ToggleAllGizmos));
        }

        protected virtual void Dispose(bool b)
        {
        }

        /// <summary>
        /// Runs Dispose(true), which does nothing at this level, and tells the runtime not to
        /// finalize this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
