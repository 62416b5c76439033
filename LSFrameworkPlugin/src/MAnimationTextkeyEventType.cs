namespace DortaLor
{
    /// <summary>
    /// The kinds of animation text key events the animation editor shows.
    /// </summary>
    public enum MAnimationTextkeyEventType
    {
        Default,
        Sound,
        Effect,
        FootStep,
        Attach,
        Attack,
        WeaponEffect,
        HandSound,
        Genome,
        Ragdoll,
        VisualCullFlag,
    }
}
