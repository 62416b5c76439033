/*
 * Creates a variable setter node as an undoable graph-item creation, linking the node to its
 * variable in the constructor.
 */
using System;
using BelraLor;
using BelraLor.Graph;
using Genome.DataModel.EventGraph.Nodes.Variables;
using Genome.DataModel.Variables;
using GraphLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CreateSetNodeCommand : CreateGraphItemCommand
    {
        public CreateSetNodeCommand(Graph animGraph, SetNode setNode, Variable underlyingVariable)
            : base(animGraph, setNode, String.Format("Create 'Set {0}'", underlyingVariable.Name))
        {
            if (animGraph == null)
            {
                throw new ArgumentNullException("animGraph");
            }

            if (setNode == null)
            {
                throw new ArgumentNullException("setNode");
            }

            if (underlyingVariable == null)
            {
                throw new ArgumentNullException("underlyingVariable");
            }

            // The link is made when the command is built, before Do, and no method here resets it,
            // so the node keeps the variable after Undo too.
            setNode.Variable = underlyingVariable;
        }
    }
}
