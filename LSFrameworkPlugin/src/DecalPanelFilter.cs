/*
 * Passes decal entities through only when the flag for their decal type (painted, standard or
 * volumetric) is set, and returns null otherwise. Editable objects that are not entities are
 * returned unchanged.
 */
using System.Windows.Forms;

namespace DortaLor
{
    using AlnoTix;
    using System.Runtime.InteropServices;

    public class DecalPanelFilter : EntityFilter
    {
        public override Entity Filter(Entity obj)
        {
            // The direct cast throws for any entity that is not an MDecal, so callers must pass
            // only decals here.
            var decal = (MDecal)(obj);
            if ((decal.DecalType == EDecalType.EDecalType_DecalPainted) && this.PaintedDecals)
            {
                return obj;
            }
            if ((decal.DecalType == EDecalType.EDecalType_DecalStandard) && this.StandardDecal)
            {
                return obj;
            }

            if ((decal.DecalType == EDecalType.EDecalType_DecalVolumetric) && this.VolumetricDecal)
            {
                return obj;
            }

            // A decal is rejected if its type flag is cleared or its type is none of the three.
            return null;
        }

        public override EditableObject Filter(EditableObject obj)
        {
            var entity = (obj) as Entity;
            return (entity!=null)?
                this.Filter(entity):
                obj;
        }

        public bool PaintedDecals { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        public bool StandardDecal { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        public bool VolumetricDecal { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
    }
}
