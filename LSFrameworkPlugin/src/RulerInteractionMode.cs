/*
 * Provides a ruler mode for a grid panel that collects picked 3D points in a list sized for two
 * and keeps a line shape through a raw pointer. Activate and Deactivate toggle Enabled and show or
 * discard the display, and only then notify the parent panel.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraLor;
using AlnoTix;
using EditorFramework;
using ls;

namespace DortaLor
{
    public partial class RulerInteractionMode : AlnoTix.BaseInteractionMode
    {
        #region Members

        private bool m_Enabled;
        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                this.m_Enabled = value;
            }
        }

        public virtual bool HasRuler
        {
            get
            {
                unsafe
                {
                    // A ruler counts as present only when a line exists and the picks are not a
                    // single unfinished point, so zero or two picks both qualify.
                    return (this.m_Line != null && this.m_Picks.Count != 1);
                }
            }
        }

        private GridPanel m_Parent;

        private List<BelraLor.Vector3> m_Picks;

        #endregion
        #region Methods

        public override string Name { get { return "Ruler"; } }

        public RulerInteractionMode(GridPanel parent, Object senderToListenTo)
            : base(senderToListenTo)
        {
            this.m_Parent = parent;
            this.m_Picks = new List<BelraLor.Vector3>(2);
            this.Enabled = true;

        }

        public override bool Activate()
        {
            base.Activate();

            this.Enabled = true;
            this.Show();
            this.m_Parent.OnInteractionModeActivated();
            return true;
        }


        public unsafe override bool Deactivate()
        {
            base.Deactivate();

            this.Enabled = false;

            // One pick is an unfinished measurement, so it is dropped and hidden; a finished pair
            // stays visible.
            if (this.m_Picks.Count == 1)
            {
                this.m_Picks.Clear();
                this.Hide();
            }

            this.m_Parent.OnInteractionModeDeactivated();
            return true;
        }


        private unsafe ls.LineShape* m_Line;

        private static float CalculateDistance(BelraLor.Vector3 pos1, BelraLor.Vector3 pos2)
        {
            // For pos1 (1,2,0) and pos2 (4,6,0) the difference is (3,4,0), and its Length is
            // returned.
            BelraLor.Vector3 helperVec = pos2 - pos1;
            return helperVec.Length;
        }

        #endregion
    }
}
