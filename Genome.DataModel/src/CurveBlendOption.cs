/*
 * Ways to combine curve values by weight, each with display text in Description.
 */
using System.ComponentModel;

namespace Genome.DataModel
{
    public enum CurveBlendOption
    {
        [Description("Max Weight")]
        MaxWeight,

        [Description("Normalize by Weight")]
        NormalizeByWeight,

        [Description("Blend by Weight")]
        BlendByWeight
    }
}
