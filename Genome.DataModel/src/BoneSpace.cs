/*
 * Coordinate spaces a bone transform can be expressed in, each with display text.
 */
using System.ComponentModel;

namespace Genome.DataModel
{
    public enum BoneSpace
    {
        [Description("World Space")]
        WorldSpace,

        [Description("Component Space")]
        ComponentSpace,

        [Description("Parent Bone Space")]
        ParentBoneSpace,

        [Description("Bone Space")]
        BoneSpace
    }
}
