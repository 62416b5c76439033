/*
 * Changes the transition type between two animations on the loaded visual.
 */
namespace DortaLor
{
    public partial class AnimationsDialog
    {
        /// <summary>
        /// False while no visual is loaded.
        /// </summary>
        public bool SetTransitionType(string fromName, string toName, ETransitionType type)
        {
            if (m_VisualResource == null)
                return false;
            m_VisualResource.Transitions.SetTransitionType(fromName, toName, type);
            // The pair's display is refreshed only after the type is stored, so it shows the new
            // type.
            RefreshTransitions(fromName, toName);
            return true;
        }
    }
}
