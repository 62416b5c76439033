using System.ComponentModel;

namespace AlnoTix
{
    /// <summary>
    /// Options of the create mode: random yaw and scale for each new object, and whether a click
    /// that hits nothing still creates at the origin.
    /// </summary>
    public class CreateOptions
    {
        [Category("Create"), Description("Give each new object a random rotation about the Y axis.")]
        public bool RandomRotation { get; set; }

        [Category("Create"), Description("Give each new object a random scale between the minimum and the maximum.")]
        public bool RandomScale { get; set; }

        [Category("Create"), Description("Smallest random scale.")]
        public float RandomScaleMin { get; set; }

        [Category("Create"), Description("Largest random scale.")]
        public float RandomScaleMax { get; set; }

        [Category("Create"), Description("Create the object even when the click hits nothing.")]
        public bool ForceCreate { get; set; }
    }
}
