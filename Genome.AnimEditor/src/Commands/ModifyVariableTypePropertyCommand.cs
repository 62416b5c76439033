/*
 * Replaces a variable with a newly created one of another type. The new variable keeps the old
 * one's name, Editable flag, list position and selection, and each graph node that refers to the
 * old variable gets a matching replacement node. The constructor does the planning. It creates the
 * new variable, finds every node across all descendant graphs that points at the old one, and
 * builds a child command list: one delete, one create per replacement node, and select commands
 * where the originals were selected. Do and Redo insert the new variable at the old one's index
 * before the base call, while Undo calls the base first and then removes the new variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.EventGraph.Nodes.Variables;
using Genome.DataModel.Property;
using Genome.DataModel.Variables;
using GraphLibrary.Commands;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyVariableTypePropertyCommand : Command
    {
        private readonly AnimationBlueprint blueprint;

        private readonly Variable newVariable;

        private readonly Variable variableToDelete;

        public ModifyVariableTypePropertyCommand(AnimationBlueprint blueprint, VariableTypeProperty property, Type value)
            : base("Modify Variable Type property")
        {
            if (ReferenceEquals(blueprint, null))
            {
                throw new ArgumentNullException("blueprint");
            }

            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.blueprint = blueprint;
            // The property's owner must be a Variable, and any other owner makes this cast throw
            // InvalidCastException.
            this.variableToDelete = (Variable)property.Owner;
            this.newVariable = blueprint.Variables.CreateNewVariable(value);
            // A null result from CreateNewVariable stops construction with an exception, so no
            // command is built for that type.
            if (ReferenceEquals(this.newVariable, null))
            {
                throw new NullReferenceException("newVariable");
            }

            // Only Name and Editable are copied across to the new variable here.
            this.newVariable.Name = this.variableToDelete.Name;
            this.newVariable.Editable = this.variableToDelete.Editable;
            // Scans every item of every graph in Descendants and keeps the IVariableNode items
            // bound to the old variable. ToList fixes this set at construction, so nodes added
            // later are not replaced.
            var variableNodes =
                blueprint.Graphs.Descendants.SelectMany(graph => graph.Items).Where(
                    item => item is IVariableNode && ((IVariableNode)item).Variable == this.variableToDelete).ToList();
            // The delete command comes first in the list, ahead of all node creations and
            // selections.
            var commandList = new List<Command>
                              {
                                  new DeleteVariableCommand(blueprint, this.variableToDelete)
                              };
            if (variableNodes.Any())
            {
                foreach (GraphItem variableNode in variableNodes)
                {
                    GraphItem newVariableNode;
                    IVariableNode newVariableNodeVariableNode;
                    // A SetNode gets the descriptor type chosen with true, and any other node the
                    // type chosen with false, so the two kinds map to their own replacement types.
                    if (variableNode is SetNode)
                    {
                        newVariableNode =
                            (GraphItem)
                            Activator.CreateInstance(
                                GraphItemDescriptorFactory.GetDescriptorForVariable(this.newVariable, true).
                                    GraphItemType);
                        newVariableNodeVariableNode = (IVariableNode)newVariableNode;
                    }
                    else
                    {
                        newVariableNode =
                            (GraphItem)
                            Activator.CreateInstance(
                                GraphItemDescriptorFactory.GetDescriptorForVariable(this.newVariable, false).
                                    GraphItemType);
                        newVariableNodeVariableNode = (IVariableNode)newVariableNode;
                    }

                    // Name and X, Y are copied so the replacement appears where the old node was,
                    // and it is bound to the new variable before its create command is queued.
                    newVariableNode.Name = variableNode.Name;
                    newVariableNode.X = variableNode.X;
                    newVariableNode.Y = variableNode.Y;
                    newVariableNodeVariableNode.Variable = this.newVariable;
                    // Each replacement is created in the same owner graph as the node it replaces,
                    // and is selected only if that node was selected.
                    commandList.Add(new CreateGraphItemCommand(variableNode.Owner, newVariableNode));
                    if (variableNode.Selected)
                    {
                        commandList.Add(new SelectGraphItemCommand(newVariableNode));
                    }
                }
            }

            // Selection of the variable itself carries over through a SelectVariableCommand at the
            // end of the list.
            if (this.variableToDelete.IsSelected)
            {
                commandList.Add(new SelectVariableCommand(this.newVariable));
            }

            // The list is handed to the base class through Commands. Do inserts the new variable
            // before base.Do, so it is already in the collection when base.Do runs.
            this.Commands = commandList;
        }

        public override void Do()
        {
            CreateNewVariable();
            base.Do();
        }

        /// <summary>
        /// The base undo runs before the removal, the reverse of Do, so the new variable is still
        /// present while base.Undo runs.
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            this.blueprint.Variables.Variables.Remove(this.newVariable);
        }

        public override void Redo()
        {
            CreateNewVariable();
            base.Redo();
        }

        /// <summary>
        /// Inserting at the old variable's index pushes the old one down one slot. With [A, B, C]
        /// and B being replaced by N, the list becomes [A, N, B, C], and N stays at index 1 once B
        /// is taken out.
        /// </summary>
        private void CreateNewVariable()
        {
            int oldVariableIndex = this.blueprint.Variables.Variables.IndexOf(this.variableToDelete);
            this.blueprint.Variables.Variables.Insert(oldVariableIndex, this.newVariable);
        }
    }
}
