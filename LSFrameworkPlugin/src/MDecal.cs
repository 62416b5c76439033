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
            get { return (EDecalType)GetInt("DecalType", 0); }
            set
            {
                EDecalType old = DecalType;
                SetGameValue("DecalType", (int)value);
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
            get { return GetString("DecalUUID"); }
            set { SetGameValue("DecalUUID", value ?? string.Empty); }
        }

        /// <summary>
        /// The material a painted decal is drawn with (its resource's GUID).
        /// </summary>
        [Category("Decal")]
        public virtual string Material
        {
            get { return GetString("Material"); }
            set
            {
                string old = Material;
                SetGameValue("Material", value ?? string.Empty);
                NotifyPropertyChanged("Material", old);
            }
        }

        /// <summary>
        /// How far a painted decal reaches across, and how deep it is projected.
        /// </summary>
        [Category("Decal"), ReadOnly(true)]
        public virtual float DecalSize
        {
            get { return GetFloat("DecalSize", 1.0f); }
            set { SetGameValue("DecalSize", value); }
        }

        [Category("Decal"), ReadOnly(true)]
        public virtual float DecalDepth
        {
            get { return GetFloat("DecalDepth", 1.0f); }
            set { SetGameValue("DecalDepth", value); }
        }
    }
}
