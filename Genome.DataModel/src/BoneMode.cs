/*
 * Ways to apply a bone value: skip it, replace the current value, or add to it.
 */
using System.ComponentModel;

namespace Genome.DataModel
{
    public enum BoneMode
    {
        [Description("Ignore")]
        Ignore,

        [Description("Replace Existing")]
        ReplaceExisting,

        [Description("Add to Existing")]
        AddToExisting
    }
}
