/*
 * Creates one controller on first use that holds every reference object of the level. It registers
 * the "reference" template type, so each entity built from a template is an MReference. A single
 * flag records whether reference gizmos are shown, and ToggleReferences applies that flag to all
 * held objects at once.
 */
using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the references of the level.
    /// </summary>
    public class MReferenceManager : MGameObjectController
    {
        private static MReferenceManager s_Instance;

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static MReferenceManager Instance
        {
            get
            {
                // The instance is created on the first read of Instance, not when the type loads.
                if (s_Instance == null)
                    s_Instance = new MReferenceManager();
                return s_Instance;
            }
        }

        public MReferenceManager()
            : base("References")
        {
            ObjectFolderName = "References";
            AddTemplateType("reference");
        }

        /// <summary>
        /// Every template passed in becomes an MReference, always with null as its third argument.
        /// </summary>
        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MReference(owner, template, null);
        }

        /// <summary>
        /// Starts true, so the first ToggleReferences call hides the gizmos.
        /// </summary>
        private bool m_ShowReferences = true;

        public bool ReferencesVisible
        {
            get { return m_ShowReferences; }
        }

        /// <summary>
        /// Shows or hides the gizmos of every reference of the level.
        /// </summary>
        public void ToggleReferences()
        {
            // The flag flips even when no object has a gizmo, so ReferencesVisible can change with
            // nothing on screen changing.
            m_ShowReferences = !m_ShowReferences;
            foreach (Entity entity in Objects.Values)
            {
                // Objects that are not MGameObjectTemplate, or that have no gizmo, are skipped.
                MGameObjectTemplate reference = entity as MGameObjectTemplate;
                MEntityGizmo gizmo = reference != null ? reference.GetGizmo() : null;
                if (gizmo == null)
                    continue;
                if (m_ShowReferences)
                    gizmo.Show();
                else
                    gizmo.Hide();
            }
        }
    }
}
