/*
 * Records which variables, graphs, event nodes and global variables are selected when the command
 * is built, then clears exactly that set on Do and Redo and sets it again on Undo. The constructor
 * finds everything to change. It reads the blueprint's variables, walks the graph tree from
 * Graphs.First, checks the event graph and its event nodes, and reads the shared
 * GlobalVariablesManager singleton. Because the lists are a snapshot, anything selected after
 * construction is left alone, and Undo restores only what was selected before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Genome.DataModel;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class DeselectAllBlueprintComponentsCommand : InsignificantCommand
    {
        /// <summary>
        /// Each of the four lists holds only items whose selection flag was true at construction,
        /// so Undo sets exactly those back to true and nothing else.
        /// </summary>
        private readonly List<Variable> selectedVariables = new List<Variable>();

        private readonly List<GenomeGraph> selectedGraphs = new List<GenomeGraph>();

        private readonly List<EventNode> selectedEventNodes = new List<EventNode>();

        private readonly List<Variable> selectedGlobalVariables = new List<Variable>();

        public DeselectAllBlueprintComponentsCommand(AnimationBlueprint blueprint)
            : base("Deselect all blueprint components")
        {
            if (ReferenceEquals(blueprint, null))
            {
                throw new ArgumentNullException("blueprint");
            }

            this.selectedVariables.AddRange(
                blueprint.Variables.Variables.Where(variable => variable.IsSelected));
            // Graphs.First is the root of the recursive walk, and the event graph gets its own
            // separate check just below.
            this.selectedGraphs.AddRange(GetSelectedGraphs(blueprint.Graphs.First));
            if (blueprint.Graphs.EventGraph.IsSelected)
            {
                this.selectedGraphs.Add(blueprint.Graphs.EventGraph);
            }

            // Event nodes are kept when IsBlueprintComponentSelected is true, and that is the flag
            // Do and Undo toggle for them, not IsSelected.
            this.selectedEventNodes.AddRange(GetSelectedEventNodes(blueprint.Graphs.EventGraph as DataModel.EventGraph.EventGraph));
            // Global variables come from a shared singleton, so this command also changes
            // selection outside the given blueprint.
            this.selectedGlobalVariables.AddRange(
                GlobalVariablesManager.Instance.Variables.Variables.Where(variable => variable.IsSelected));
        }

        public override void Do()
        {
            this.selectedVariables.ForEach(variable => variable.IsSelected = false);
            this.selectedGraphs.ForEach(graph => graph.IsSelected = false);
            this.selectedEventNodes.ForEach(node => node.IsBlueprintComponentSelected = false);
            this.selectedGlobalVariables.ForEach(variable => variable.IsSelected = false);

            base.Do();
        }

        public override void Undo()
        {
            this.selectedVariables.ForEach(variable => variable.IsSelected = true);
            this.selectedGraphs.ForEach(graph => graph.IsSelected = true);
            this.selectedEventNodes.ForEach(node => node.IsBlueprintComponentSelected = true);
            this.selectedGlobalVariables.ForEach(variable => variable.IsSelected = true);

            base.Undo();
        }

        public override void Redo()
        {
            this.selectedVariables.ForEach(variable => variable.IsSelected = false);
            this.selectedGraphs.ForEach(graph => graph.IsSelected = false);
            this.selectedEventNodes.ForEach(node => node.IsBlueprintComponentSelected = false);
            this.selectedGlobalVariables.ForEach(variable => variable.IsSelected = false);

            base.Redo();
        }

        /// <summary>
        /// The walk is depth-first with the root first. The root is added if selected, then each
        /// item's non-null ChildGraph is walked the same way. For a graph A whose item holds child
        /// B, which holds C, with A and C selected, the result is [A, C].
        /// </summary>
        private List<GenomeGraph> GetSelectedGraphs(GenomeGraph rootGraph)
        {
            var selectedGraphsList = new List<GenomeGraph>();
            if (rootGraph.IsSelected)
            {
                selectedGraphsList.Add(rootGraph);
            }

            selectedGraphsList.AddRange(
                rootGraph.Items.Where(item => item.ChildGraph != null).Select(item => item.ChildGraph).SelectMany(
                    childGraph => GetSelectedGraphs(childGraph as GenomeGraph)));

            return selectedGraphsList;
        }

        private List<EventNode> GetSelectedEventNodes(DataModel.EventGraph.EventGraph eventGraph)
        {
            return eventGraph.Items.OfType<EventNode>().Where(node => node.IsBlueprintComponentSelected).ToList();
        }
    }
}
