/*
 * Defines six sealed GameEntity subclasses, each a thin wrapper whose only member is a constructor
 * that passes one specific reference type to the GameEntity base constructor. None adds state or
 * behaviour, so the classes differ only by type, and each can be built only from its matching
 * reference type.
 */
using DortaLor;
using AlnoTix;

using WorldOutlinerPlugin.AlnoTixDataModel;


namespace WorldOutlinerPlugin.LSFrameworkPluginDataModel
{
    public sealed class LightProbeEntity : GameEntity
    {
        #region Constructors

        /// <summary>
        /// Because the parameter is typed MLightProbe, this class can hand the base only that kind
        /// of reference; it is passed on unchanged.
        /// </summary>
        public LightProbeEntity( MLightProbe reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }

    public sealed class DecalEntity : GameEntity
    {
        #region Constructors

        public DecalEntity( MDecal reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }

    public sealed class Text3DEntity : GameEntity
    {
        #region Constructors

        public Text3DEntity( MText3D reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }

    public sealed class PointLightEntity : GameEntity
    {
        #region Constructors

        public PointLightEntity( MPointLight reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }

    public sealed class DummyEntity : GameEntity
    {
        #region Constructors

        public DummyEntity( MDummy reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }

    public sealed class ReferenceEntity : GameEntity
    {
        #region Constructors

        /// <summary>
        /// Like its siblings, the MReference argument goes straight to the base, with no extra
        /// checks here.
        /// </summary>
        public ReferenceEntity( MReference reference )
            : base( reference )
        {
        }

        #endregion // Constructors
    }
}
