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

        /// <summary>
        /// Called when a property of the mode's options changes, so the mode can follow it.
        /// </summary>
        public virtual void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
        }
    }
}
