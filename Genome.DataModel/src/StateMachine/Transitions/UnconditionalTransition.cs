/*
 * Defines a transition with no rule, only the base connection data; Clone copies it through the
 * copy constructor.
 */
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Transitions
{
    public sealed class UnconditionalTransition : Transition
    {
        public UnconditionalTransition(Graph graph)
            : base(graph)
        {
        }

        public UnconditionalTransition(Connection link)
            : base(link)
        {
        }

        public override Connection Clone()
        {
            return new UnconditionalTransition(this);
        }
    }
}
