/*
 * Keeps at most one transition per ordered from/to pair of animation names, so A to B and B to A
 * are separate entries. Lookups go through GetTransition. SetTransitionType creates or removes an
 * entry, and the other setters only change an existing entry of the matching kind.
 * RebuildNativeTransitionGrid passes the list's current count to the engine's visual.
 */
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// The transitions between the animations of a visual, one per ordered pair of animation
    /// names; a pair without one plays the default transition.
    /// </summary>
    public class TransitionGrid
    {
        private readonly List<Transition> m_Transitions = new List<Transition>();

        public List<Transition> Transitions
        {
            // The live list is returned, so entries added through it bypass the one-per-pair rule
            // that SetTransitionType keeps.
            get { return m_Transitions; }
        }

        public Transition GetTransition(string fromName, string toName)
        {
            // Returns the first match or null; names compare ordinally and case-sensitively.
            return m_Transitions.Find(t => t.From == fromName && t.To == toName);
        }

        public ETransitionType GetTransitionType(string fromName, string toName)
        {
            Transition transition = GetTransition(fromName, toName);
            return transition != null ? transition.Type : ETransitionType.Default;
        }

        /// <summary>
        /// Replaces the pair's transition with a new one of the type; Default removes it.
        /// </summary>
        public void SetTransitionType(string fromName, string toName, ETransitionType type)
        {
            // Removing first keeps one entry per pair. The new entry starts fresh, so the old
            // entry's duration, offset, curve and chain data are lost.
            m_Transitions.RemoveAll(t => t.From == fromName && t.To == toName);
            Transition transition = null;
            switch (type)
            {
                case ETransitionType.Cross: transition = new TransitionCross(); break;
                case ETransitionType.Synched: transition = new TransitionSynched(); break;
                case ETransitionType.Chain: transition = new TransitionChain(); break;
            }
            // Default, or any type not handled above, leaves the pair with no entry, and
            // GetTransitionType then reports Default.
            if (transition == null)
                return;
            transition.From = fromName;
            transition.To = toName;
            transition.Type = type;
            m_Transitions.Add(transition);
        }

        public void SetTransitionDuration(string fromName, string toName, double duration)
        {
            // Applies to cross and synched transitions; for any other kind, or a pair with no
            // entry, nothing changes.
            TransitionCross cross = GetTransition(fromName, toName) as TransitionCross;
            if (cross != null)
                cross.Duration = duration;
            TransitionSynched synched = GetTransition(fromName, toName) as TransitionSynched;
            if (synched != null)
                synched.Duration = duration;
        }

        public void SetTransitionOffset(string fromName, string toName, double offset)
        {
            TransitionSynched synched = GetTransition(fromName, toName) as TransitionSynched;
            // Only synched transitions take an offset; for other kinds the call has no effect.
            if (synched != null)
                synched.Offset = offset;
        }

        public void SetTransitionCurve(string fromName, string toName, ETransitionCurve curve)
        {
            Transition transition = GetTransition(fromName, toName);
            if (transition != null)
                transition.Curve = curve;
        }

        /// <summary>
        /// Hands the transitions to the engine's animation player of the visual.
        /// </summary>
        public unsafe void RebuildNativeTransitionGrid(ls.Visual* visual)
        {
            // Only the number of transitions is handed to the engine here.
            ls.Globals.Visual_SetTransitions(visual, m_Transitions.Count);
        }

        public void SetTransitionChainData(string fromName, string toName, List<string> chainedAnimations)
        {
            TransitionChain chain = GetTransition(fromName, toName) as TransitionChain;
            if (chain != null)
                chain.ChainedAnimations = chainedAnimations;
        }
    }
}
