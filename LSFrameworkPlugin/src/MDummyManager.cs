/*
 * Keeps the level's dummies, made from "dummy" templates, and two display switches. Each toggle
 * flips its own flag and then sends both flags together to the engine, so the engine always gets
 * the current pair.
 */
using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the dummies of the level, and whether the engine shows them and their names.
    /// </summary>
    public class MDummyManager : MGameObjectController
    {
        private static MDummyManager s_Instance;
        /// <summary>
        /// Both flags are local copies that reach the engine only when one of them is toggled, so
        /// nothing is sent at construction.
        /// </summary>
        private bool m_ShowDummies = true;
        private bool m_ShowOverhead = false;

        public static MDummyManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MDummyManager();
                return s_Instance;
            }
        }

        public MDummyManager()
            : base("Dummies")
        {
            AddTemplateType("dummy");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MDummy(owner, template, null);
        }

        public bool DummiesVisible
        {
            get { return m_ShowDummies; }
        }

        public bool OverheadVisible
        {
            get { return m_ShowOverhead; }
        }

        public void ToggleDummies()
        {
            m_ShowDummies = !m_ShowDummies;
            // Passing both flags means toggling one never resets the other in the engine.
            ls.Globals.Dummies_SetVisible(m_ShowDummies, m_ShowOverhead);
        }

        public void ToggleDummiesOverhead()
        {
            m_ShowOverhead = !m_ShowOverhead;
            ls.Globals.Dummies_SetVisible(m_ShowDummies, m_ShowOverhead);
        }
    }
}
