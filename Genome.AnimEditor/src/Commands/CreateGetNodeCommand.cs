/*
 * Creates a variable getter node as an undoable graph-item creation; the constructor links the
 * node to its variable and names it before any Do runs.
 */
using System;
using System.Windows.Forms;
using BelraLor;
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.Variables;
using GraphLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CreateGetNodeCommand : CreateGraphItemCommand
    {
        public CreateGetNodeCommand(Graph animGraph, GetNode getNode, Variable underlyingVariable)
            : base(animGraph, getNode, String.Format("Create 'Get {0}'", underlyingVariable.Name))
        {
            if (animGraph == null)
            {
                throw new ArgumentNullException("animGraph");
            }

            if (getNode == null)
            {
                throw new ArgumentNullException("getNode");
            }

            if (underlyingVariable == null)
            {
                throw new ArgumentNullException("underlyingVariable");
            }

            getNode.Variable = underlyingVariable;

            // The displayed name is the variable's name passed through SeparateBySpaces, set once
            // at construction.
            getNode.Name = underlyingVariable.Name.SeparateBySpaces();
        }
    }
}
