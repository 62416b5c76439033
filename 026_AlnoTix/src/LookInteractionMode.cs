namespace AlnoTix
{
    /// <summary>
    /// Base of the editing modes: the viewport camera keeps looking and moving under the engine's
    /// own camera control while one of them is active, and the modes add their tools on top.
    /// </summary>
    public abstract class LookInteractionMode : BaseInteractionMode
    {
        protected LookInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
        }
    }
}
