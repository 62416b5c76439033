namespace DortaLor
{
    /// <summary>
    /// The transition between two animations of a visual, as the animation editor shows it.
    /// </summary>
    public abstract class Transition
    {
        public string From { get; set; }
        public string To { get; set; }
        public ETransitionType Type { get; set; }
        public ETransitionCurve Curve { get; set; }
    }
}
