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
        /// The engine places no game object for it; the editor shows it through its template.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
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
