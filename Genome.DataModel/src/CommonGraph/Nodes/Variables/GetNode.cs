/*
 * Provides the base for nodes that read a blueprint variable. A variable is stored on the node and
 * persisted by its Guid. On load the id is resolved against the owning graph's variable list.
 * Every assignment to Variable also resets the property container and ReferencedEntity.
 */
using System.Linq;
using System.Xml.Linq;

using Genome.DataModel.Attributes;
using Genome.DataModel.Resources;
using Genome.DataModel.Variables;

using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
    [Category("Variables")]
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	public abstract class GetNode : Node, IVariableNode
	{
		private static readonly string variableIdTag = "variable_id";
		private Variable variable;

		public Variable Variable
		{
			get { return variable; }
			// The setter runs even for null: Clear and the copy constructor both go through it, so
			// the property container is reset each time.
			set
			{
				variable = value;
				InitializeProperties();
			}
		}

		public sealed override string TextDescription
		{
			get
			{
				// Uses an empty name when no variable is bound.
				return string.Format(GraphItemsTextDescriptions.GetNodeDescription, Variable != null ? Variable.Name : "");
			}
		}

		protected GetNode()
		{
		}

		protected GetNode(GetNode getNode) : base(getNode)
		{
			// The clone refers to the same Variable object as the source node.
			Variable = getNode.Variable;
		}

		public override void Clear()
		{
			base.Clear();

			Variable = null;
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);

			// Throws when the variable_id attribute is missing or is not a Guid, when Owner is not
			// a GenomeGraph, or when no variable has that Id.
			var varId = new System.Guid(item.Attribute(variableIdTag).Value);

			// Load the variable
			Variable = ((GenomeGraph)Owner).AnimationBlueprint.Variables.Variables.First(v => v.Id == varId);

			return this;
		}

		public override XElement Save()
		{
			var element = base.Save();

			// Save the variable id
			element.Add(new XAttribute(variableIdTag, Variable.Id.ToString()));

			return element;
		}

		private void InitializeProperties()
		{
			// Clears the container before ReferencedEntity is reassigned, so any properties from
			// the previous variable are gone.
			propertyContainer.Clear();

			ReferencedEntity = Variable;
		}
	}
}
