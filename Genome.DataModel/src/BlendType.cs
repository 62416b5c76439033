/*
 * Easing curves a blend can follow, each with a Description attribute holding its display text.
 * Members take implicit values from 0 to 16 in declaration order, so inserting or reordering
 * members changes the numbers behind existing ones.
 */
using System.ComponentModel;

namespace Genome.DataModel
{
    public enum BlendType
    {
        /// <summary>
        /// Linear is 0, which is the value of any BlendType that has not been assigned.
        /// </summary>
        [Description("Linear")]
        Linear,

        [Description("Cubic In")]
        CubicIn,

        [Description("Cubic Out")]
        CubicOut,

        [Description("Cubic In Out")]
        CubicInOut,

        [Description("Quadratic In")]
        QuadraticIn,

        [Description("Quadratic Out")]
        QuadraticOut,

        [Description("Quadratic In Out")]
        QuadraticInOut,

        [Description("Quintic In")]
        QuinticIn,

        [Description("Quintic Out")]
        QuinticOut,

        [Description("Quintic In Out")]
        QuinticInOut,

        [Description("Octic In")]
        OcticIn,

        [Description("Octic Out")]
        OcticOut,

        [Description("Octic In Out")]
        OcticInOut,

        [Description("Spherical In")]
        SphericalIn,

        [Description("Spherical Out")]
        SphericalOut,

        [Description("Spherical In Out")]
        SphericalInOut,

        [Description("Sinusodial")]
        Sinusodial
    }
}
