using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Transitions
{
    /// <summary>
    /// Common base for all connections between states on a state machine graph.
    /// </summary>
    public abstract class Transition : Connection
    {
        #region Can and should be overwritten methods
        #endregion

        #region Ctors

        /// <summary>
        /// A constructor for Transition
        /// </summary>
        /// <param name="graph">Parent graph</param>
        protected Transition(Graph graph) : base(graph)
        {
        }

        /// <summary>
        /// A copy constructor for Transition
        /// </summary>
        /// <param name="link">A source transition from which settings will be copied</param>
        protected Transition(Connection link)
            : base(link)
        {
        }

        #endregion

        #region Fields
        #endregion

        #region Properties
        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods
        #endregion
    }
}
