/*
 * Adds active state, an overlay color and overlay visibility to entities that group other layers
 * and game entities. The color is stored as a packed int and sent to MLayerManager. Turning the
 * overlay on or changing the color repaints the game entities below the layer.
 */
using System.Linq;
using BelraLor;
using DortaLor;

namespace WorldOutlinerPlugin.AlnoTixDataModel
{
    public abstract class LayerEntity : Entity
    {
        public bool CanSetActive => !IsActive && !IsGlobal;
        public virtual bool IsActive { get; set; } = false;

        /// <summary>
        /// Kept as the layer manager keeps it (0xAARRGGBB), so a layer holds no WPF value and
        /// loads where WPF does not (Mono).
        /// </summary>
        private int m_OverlayArgb;
        public System.Windows.Media.Color OverlayColor
        {
            get
            {
                byte[] bytes = System.BitConverter.GetBytes(m_OverlayArgb);
                // On a little-endian machine the bytes come low byte first, so 0x80FF0000 gives 00
                // 00 FF 80 and the color A=0x80, R=0xFF, G=0, B=0; the setter packs B, G, R, A in
                // the same order.
                return System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
            }
            set
            {
                OverlayArgb = System.BitConverter.ToInt32(new[] { value.B, value.G, value.R, value.A }, 0);
            }
        }

        public int OverlayArgb
        {
            get => m_OverlayArgb;
            set
            {
                m_OverlayArgb = value;
                // The layer manager gets every change, but game entities are recolored only while
                // the overlay is shown.
                MLayerManager.Instance.SetLayerColor(Id, m_OverlayArgb);

                if (IsOverlayVisible)
                {
                    SetLayerOverlayEnabled(true);
                }
            }
        }

        public void SetLayerOverlayEnabled(bool enabled)
        {
            foreach (Entity entity in Descendants)
            {
                if (entity is GameEntity)
                {
                    var objectEntity = entity as GameEntity;

                    // A game entity directly inside a nested layer takes that layer's color, so
                    // nested layers keep their own color while following this layer's enabled
                    // state.
                    var color = entity.OwnerEntity is LayerEntity layerEntity
                        ? layerEntity.OverlayColor
                        : OverlayColor;

                    objectEntity.ReferencedEntity.SetLayerColor(color);
                    objectEntity.ReferencedEntity.SetLayerOverlayEnabled(enabled);
                }
            }
        }

        private bool m_IsOverlayVisible;
        public bool IsOverlayVisible {
            get => m_IsOverlayVisible;
            set {
                if (m_IsOverlayVisible != value)
                {
                    m_IsOverlayVisible = value;
                    SetLayerOverlayEnabled(m_IsOverlayVisible);
                }
            }
        }

        public override bool IsUsedInScripts
            => base.IsUsedInScripts || Container.Entities.Values.Any(e => e.IsUsedInScripts);

        /// <summary>
        /// Accepts only a layer or game entity from the same level whose subtree does not include
        /// this layer, which blocks moving a layer into itself or its own descendants.
        /// </summary>
        public override bool CanContain(Entity other)
            => (other is LayerEntity || other is GameEntity)
            && !other.ThisAndDescendants.Any(e => e == this)
            && other.LevelName == LevelName;
    }
}
