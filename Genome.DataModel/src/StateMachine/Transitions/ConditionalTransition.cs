/*
 * Implements a transition that carries a RuleState. The rule is created with the transition, kept
 * in the same graph, and cleared with it. On save it is written as a child element next to a
 * rule_id attribute, and on load it is read back from the node child.
 */
using System.Xml.Linq;
using Genome.DataModel.StateMachine.States;
using BelraLor.Graph;

namespace Genome.DataModel.StateMachine.Transitions
{
    public sealed class ConditionalTransition : Transition
    {
        #region Can and should be overwritten methods
        #endregion

        #region Ctors

        /// <summary>
        /// A constructor for ConditionalTransition
        /// </summary>
        /// <param name="graph">Parent graph</param>
        public ConditionalTransition(Graph graph)
            : base(graph)
        {
            Rule = new RuleState(this);
        }

        /// <summary>
        /// A copy constructor for ConditionalTransition
        /// </summary>
        /// <param name="transition">A source transition from which settings will be copied</param>
        public ConditionalTransition(ConditionalTransition transition)
            : base(transition)
        {
            Rule = (RuleState)transition.Rule.Clone();
            // Points the cloned rule back at this copy, since RuleState's copy constructor leaves
            // ParentTransition unset.
            Rule.ParentTransition = this;
        }

        #endregion

        #region Fields
        #endregion

        #region Properties

        public RuleState Rule { get; }

        public override Graph Graph
        {
            get { return base.Graph; }
            set
            {
                // Set first: BaseState throws for any owner that is not a StateMachineGraph or
                // null, so such a graph fails before base.Graph changes.
                Rule.Owner = value;
                base.Graph = value;
            }
        }

        #endregion

        #region PrivateMethods
        #endregion

        #region PublicMethods

        public override Connection Clone()
        {
            return new ConditionalTransition(this);
        }

        protected override void Clear()
        {
            base.Clear();
            Rule.Clear();
        }

        public override Connection Load(XElement item)
        {
            base.Load(item);

            // The rule gets its owner before Load, so it is in the transition's graph while
            // loading.
            Rule.Owner = Graph;
            Rule.Load(item.Element("node"));

            return this;
        }

        private const string ConditionIdTag = "rule_id";
        public override XElement Save()
        {
            XElement node = base.Save();

            node.Add(new XAttribute(ConditionIdTag, Rule.Id));

            node.Add(Rule.Save());

            return node;
        }

        #endregion
    }
}
