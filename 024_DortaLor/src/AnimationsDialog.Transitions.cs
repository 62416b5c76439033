namespace DortaLor
{
    public partial class AnimationsDialog
    {
        public void SetTransitionType(string fromName, string toName, ETransitionType type)
        {
            m_VisualResource.Transitions.SetTransitionType(fromName, toName, type);
            RefreshTransitions(fromName, toName);
        }
    }
}
