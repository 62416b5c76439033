using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A decal of the level.
    /// </summary>
    public class MDecal : MGameObjectTemplate
    {
        private EDecalType m_DecalType;
        private string m_DecalUUID = string.Empty;

        public unsafe MDecal(EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }

        /// <summary>
        /// The engine's game objects of the placed object.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), false);
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), true);
        }

        /// <summary>
        /// Standard, volumetric, or painted with the decal painter.
        /// </summary>
        [Category("Decal"), ReadOnly(true)]
        public virtual EDecalType DecalType
        {
            get { return m_DecalType; }
            set
            {
                EDecalType old = m_DecalType;
                m_DecalType = value;
                NotifyPropertyChanged("DecalType", old);
            }
        }

        /// <summary>
        /// The id of the painted decal the decal painter generated for this decal; empty for a
        /// decal that is not painted.
        /// </summary>
        [Browsable(false)]
        public virtual string DecalUUID
        {
            get { return m_DecalUUID; }
            set { m_DecalUUID = value ?? string.Empty; }
        }
    }
}
