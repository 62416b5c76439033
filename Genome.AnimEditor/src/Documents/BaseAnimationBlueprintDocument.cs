/*
 * Keeps the editor's document for one animation blueprint and keeps the blueprint's lists of
 * cached poses, variables and events in step with the nodes placed in its graphs. Calling Update
 * with a significant change raises the modified notification, and the override of
 * OnModifiedStatusChanged then rebuilds those lists from every descendant graph. The selection,
 * centering and expand/collapse methods each build a command, often a composite one, and hand it
 * to Commands.Do. Exceptions in those methods are caught and reported through the tool's message
 * service instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GraphLibrary.Commands;
using GraphLibrary.Documents;
using Genome.AnimEditor.Commands;
using Genome.DataModel;
using Genome.DataModel.AnimationSequences;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.Events;
using Genome.DataModel.FindReferences;
using Genome.DataModel.Variables;
using BelraLor.Graph;
using DortaLor;
using AlnoTix;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using UiLibrary.Documents;

namespace Genome.AnimEditor.Documents
{
	/// <summary>
	/// Subclasses supply how an animation sequence's long name is read and written. Everything else
	/// here works on the AnimationBlueprint instance this class creates.
	/// </summary>
	public abstract class BaseAnimationBlueprintDocument : GraphDocument
	{
		public override bool AllowMultipleInstances => false;

		/// <summary>
		/// UpdateCachedPoses walks this container's Descendants. Since it is the blueprint's own
		/// Graphs, it covers the same graphs that the variable and event updates walk.
		/// </summary>
		public override GraphContainer RootGraphContainer => AnimationBlueprint.Graphs;

		public AnimationBlueprint AnimationBlueprint { get; } = new AnimationBlueprint();

		public AnimationBlueprintInstance AnimationBlueprintInstance { get; } = new AnimationBlueprintInstance();

		public BaseAnimationBlueprintDocument(DocumentManager manager) : base(manager)
		{

		}

		public override Graph CurrentGraph
		{
			get => AnimationBlueprint.CurrentContext;
			// The cast means assigning a Graph that is not a GenomeGraph throws
			// InvalidCastException.
			set => AnimationBlueprint.CurrentContext = (GenomeGraph)value;
		}

		public override void Dispose()
		{
			// The instance is disposed before the base document.
			AnimationBlueprintInstance.Dispose();

			base.Dispose();
		}

		/// <summary>
		/// Only a call with significantChange true leads to UpdateModel. With false, listeners are
		/// notified but the blueprint's lists stay as they are.
		/// </summary>
		public void Update(bool significantChange = false)
		{
			NotifyModifiedStatusChanged(
				new ModifiedStatusEventArgs
				{
					SignificantChange = significantChange
				}
				);
		}

		protected override void OnModifiedStatusChanged(object sender, ModifiedStatusEventArgs args)
		{
			base.OnModifiedStatusChanged(sender, args);

			// Returns after the base handling, so minor edits skip rescanning every graph.
			if (!args.SignificantChange)
			{
				return;
			}

			UpdateModel();
		}
		
		/// <summary>
		/// Each step rescans all descendant graphs and adds or removes entries so the stored lists
		/// match what the nodes use.
		/// </summary>
		private void UpdateModel()
		{
			UpdateCachedPoses();
			UpdateBlueprintVariables();
			UpdateBlueprintEvents();
		}

		private void UpdateBlueprintEvents()
		{
			// This is the same list object that is changed below. For that reason both set
			// differences are copied with ToList before Add or Remove runs, so the list is not
			// modified while it is being enumerated.
			List<Event> events = AnimationBlueprint.Events.Events;
			IEnumerable<Event> incomingEvents = AnimationBlueprint.Graphs.Descendants.SelectMany(graph => graph.Items).OfType<IncomingEventNode>().Select(node => node.EventValue).Distinct();
			IEnumerable<Event> outgoingEvents = AnimationBlueprint.Graphs.Descendants.SelectMany(graph => graph.Items).OfType<OutgoingEventNode>().Select(node => node.EventValue).Distinct();
			// Duplicates are removed separately for incoming and outgoing nodes, and IsNone events
			// are dropped. Example: stored {A, B} and nodes using {B, C} add C and remove A,
			// leaving {B, C}.
			IEnumerable<Event> usedEvents = incomingEvents.Concat(outgoingEvents).Where(e => !e.IsNone);
			usedEvents.Except(events).ToList().ForEach(e => AnimationBlueprint.Events.Events.Add(e));
			events.Except(usedEvents).ToList().ForEach(e => AnimationBlueprint.Events.Events.Remove(e));
		}

		private void UpdateBlueprintVariables()
		{
			List<Variable> blueprintVariables = AnimationBlueprint.Variables.GlobalVariables;
			// Keeps only variables read by GetNode nodes whose Id also exists in
			// GlobalVariablesManager's list. The query is lazy, so it is evaluated again by each
			// loop below.
			IEnumerable<Variable> usedVariables = AnimationBlueprint.Graphs.Descendants.SelectMany(graph => graph.Items).OfType<Genome.DataModel.CommonGraph.Nodes.Variables.GetNode>().Select(node => node.Variable).Distinct().Where(@var => GlobalVariablesManager.Instance.Variables.Variables.Any(globalVar => globalVar.Id == @var.Id));
			// The difference is taken against the GlobalVariables list, and the results are added
			// to or removed from Variables.Variables.
			foreach (Variable variable in usedVariables.Except(blueprintVariables).ToList())
			{
				AnimationBlueprint.Variables.Variables.Add(variable);
			}

			foreach (Variable variable in blueprintVariables.Except(usedVariables).ToList())
			{
				AnimationBlueprint.Variables.Variables.Remove(variable);
			}
		}

		private void UpdateCachedPoses()
		{
			// The poses are keyed by Id. Two distinct CachedPose objects with the same Id would
			// make ToDictionary throw ArgumentException.
			Dictionary<Guid, CachedPose> blueprintCachedPoses = RootGraphContainer.Descendants.SelectMany(item => item.Items).OfType<Genome.DataModel.AnimGraph.Nodes.CachedPoses.NewSaveCachedPoseNode>().Select(item => item.CachedPose).Distinct().ToDictionary(item => item.Id, item => item);

			// Except compares whole key/value pairs, so an entry counts as present only when both
			// the Id and the pose match.
			foreach (KeyValuePair<Guid, CachedPose> cachedPose in blueprintCachedPoses.Except(AnimationBlueprint.CachedPoses.Poses))
			{
				AnimationBlueprint.CachedPoses.Poses.Add(cachedPose.Key, cachedPose.Value);
			}

			// ToList copies the stale entries first, because Remove changes the dictionary being
			// enumerated.
			foreach (KeyValuePair<Guid, CachedPose> cachedPose in AnimationBlueprint.CachedPoses.Poses.Except(blueprintCachedPoses).ToList())
			{
				AnimationBlueprint.CachedPoses.Poses.Remove(cachedPose.Key);
			}
		}

		/**
		 * Select and center event node
		 *
		 * @param eventNode Event node, that should be selected and centered 
		 */
		public void SelectAndCenterEventNode(AnimationBlueprint animationBlueprint, EventNode eventNode)
		{
			try
			{
				var deselectBlueprintNodesCommand = new DeselectAllBlueprintComponentsCommand(animationBlueprint);
				var selectEventCommand = new SelectEventCommand(eventNode);
				var selectEventNodeCommand = new SelectGraphItemCommand(eventNode);
				// Centers on the node's middle. Example: X = 100 and Width = 40 give 100 + 20 =
				// 120.
				var moveGraphCommand = new MoveGraphCommand(this, eventNode.X + eventNode.Width / 2f, eventNode.Y + eventNode.Height / 2f);
				// The children run in this order: clear blueprint-panel selection, select the
				// event, select the node on the canvas, then move the view.
				Commands.Do(new Command($"Select and center graph item", false, deselectBlueprintNodesCommand, selectEventCommand, selectEventNodeCommand, moveGraphCommand));
			}
			catch (Exception e)
			{
				// If no message service is set, the error is dropped silently.
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't select and center node.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Select variable in Blueprint Components panel
		 * 
		 * @param variable Variable, that should be selected
		 */
		public void SelectVariable(AnimationBlueprint animationBlueprint, Variable variable)
		{
			try
			{
				// Does nothing when the variable is already selected.
				if (variable.IsSelected == false)
				{
					// Builds one deselect command for each selected item in the current graph. If
					// nothing is selected, the array is empty.
					var deselectGraphItemsCommand = new Command(
						"Deselect graph items",
						false,
						CurrentGraph.Items.Where
						(
							graphItem => graphItem.Selected
						)
						.Select
						(
							graphItem => new DeselectGraphItemCommand(graphItem)
						)
						.Cast<Command>()
						.ToArray()
					);
					var deselectBlueprintNodesCommand = new DeselectAllBlueprintComponentsCommand(animationBlueprint);
					var selectVariableCommand = new SelectVariableCommand(variable);
					// The composite takes the select command's name. It clears the canvas
					// selection first, then the panel selection, then selects the variable.
					Commands.Do(
						new Command(
							selectVariableCommand.Name,
							false,
							deselectGraphItemsCommand,
							deselectBlueprintNodesCommand,
							selectVariableCommand
						)
					);
				}
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't select variable in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Change graphs category in Blueprint Components panel (expand/collapse)
		 */
		public void ChangeGraphsCategoryCollapsedState(AnimationBlueprint animationBlueprint)
		{
			try
			{
				// Toggles the state: a collapsed category is expanded, otherwise it is collapsed.
				Commands.Do(
					animationBlueprint.Graphs.IsCollapsed
						? (Command)new ExpandGraphsCategoryCommand(animationBlueprint)
						: new CollapseGraphsCategoryCommand(animationBlueprint)
				);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't expand/collapse graph category in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		* Creates command for deselect all items. Override this if you want to add something to the base command.
		*/
		public override Command GetDeselectAllCommand()
		{
			// May be null, which is handled by the combination below.
			Command baseCommand = base.GetDeselectAllCommand();

			Command blueprintComponentsDeselectCommand = null;
			// A panel deselect is added only if some blueprint variable, graph, event node's panel
			// entry or global variable is selected.
			if (AnimationBlueprint.Variables.Variables.Any(variable => variable.IsSelected) ||
				AnimationBlueprint.Graphs.Descendants.OfType<GenomeGraph>().Any(graph => graph.IsSelected) ||
				AnimationBlueprint.Graphs.EventGraph.Items.OfType<EventNode>().Any(eventNode => eventNode.IsBlueprintComponentSelected) ||
				GlobalVariablesManager.Instance.Variables.Variables.Any(variable => variable.IsSelected)
			)
			{
				blueprintComponentsDeselectCommand = new DeselectAllBlueprintComponentsCommand(AnimationBlueprint);
			}

			if (baseCommand != null && blueprintComponentsDeselectCommand != null)
			{
				// When both exist, they are wrapped under the base command's name so they run as
				// one command.
				return new Command(baseCommand.Name, false, baseCommand, blueprintComponentsDeselectCommand);
			}

			// Returns whichever one exists, or null when there is nothing to deselect.
			return baseCommand ?? blueprintComponentsDeselectCommand;
		}

		/**
		 * Select event in Blueprint Components panel
		 * 
		 * @param eventNode Event that should be selected
		 */
		public void SelectEvent(AnimationBlueprint animationBlueprint, EventNode eventNode)
		{
			try
			{
				// Uses the same pattern as SelectVariable but checks IsBlueprintComponentSelected,
				// which is the event node's selection in the panel, not on the canvas.
				if (eventNode.IsBlueprintComponentSelected == false)
				{
					var deselectGraphItemsCommand = new Command(
						"Deselect graph items",
						false,
						CurrentGraph.Items.Where
						(
							graphItem => graphItem.Selected
						)
						.Select
						(
							graphItem => new DeselectGraphItemCommand(graphItem)
						)
						.Cast<Command>()
						.ToArray()
					);
					var deselectBlueprintNodesCommand = new DeselectAllBlueprintComponentsCommand(animationBlueprint);
					var selectEventCommand = new SelectEventCommand(eventNode);
					Commands.Do(
						new Command(
							selectEventCommand.Name,
							false,
							deselectGraphItemsCommand,
							deselectBlueprintNodesCommand,
							selectEventCommand
						)
					);
				}
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't select node in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Select graph in Blueprint Components panel
		 * 
		 * @param graph Graph that should be selected
		 */
		public void SelectGraph(AnimationBlueprint animationBlueprint, GenomeGraph graph)
		{
			try
			{
				// Skipped when the graph is already selected.
				if (graph.IsSelected == false)
				{
					var deselectGraphItemsCommand = new Command(
						"Deselect graph items",
						false,
						CurrentGraph.Items.Where
						(
							graphItem => graphItem.Selected
						)
						.Select
						(
							graphItem => new DeselectGraphItemCommand(graphItem)
						)
						.Cast<Command>()
						.ToArray()
					);
					var deselectBlueprintNodesCommand = new DeselectAllBlueprintComponentsCommand(animationBlueprint);
					var selectGraphCommand = new SelectGraphCommand(graph);
					Commands.Do(
						new Command(
							selectGraphCommand.Name,
							false,
							deselectGraphItemsCommand,
							deselectBlueprintNodesCommand,
							selectGraphCommand
						)
					);
				}
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't select graph in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Change graph in Blueprint Components panel (expand/collapse)
		 * 
		 * @param graph Graph to collapse/expand
		 */
		public void ChangeGraphCollapsedState(GenomeGraph graph)
		{
			try
			{
				// Toggles the graph's own collapsed state.
				Commands.Do(
					graph.IsCollapsed
						? (Command)new ExpandGraphCommand(graph)
						: new CollapseGraphCommand(graph)
				);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't expand/collapse graph in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Change variables category in Blueprint Components panel (expand/collapse)
		 *
		 * @param variableContainer Variable Container to collapse/expand
		 */
		public void ChangeVariablesCategoryCollapsedState(VariableContainer variableContainer)
		{
			try
			{
				// Expands a collapsed container, otherwise collapses it.
				Commands.Do(
					variableContainer.IsCollapsed
						? (Command)new ExpandVariablesCategoryCommand(variableContainer)
						: new CollapseVariablesCategoryCommand(variableContainer)
				);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't expand/collapse variables category in Blueprint Components panel.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		 * Select and center graph item
		 *
		 * @param graphItem Graph item, that should be selected and centered 
		 */
		public void SelectAndCenterGraphItem(GraphItem graphItem)
		{
			try
			{
				// Unlike SelectAndCenterEventNode, this reuses the full deselect-all, which can be
				// null. That is why it is added only when present.
				var deselectAllCommand = GetDeselectAllCommand();
				var selectGraphItemCommand = new SelectGraphItemCommand(graphItem);
				// Uses the same midpoint arithmetic as SelectAndCenterEventNode, applied to the
				// graph item.
				var moveGraphCommand = new MoveGraphCommand(this, graphItem.X + graphItem.Width / 2f, graphItem.Y + graphItem.Height / 2f);
				Command command = new Command(
					"Select and center graph item",
					false
				);
				if (deselectAllCommand != null)
				{
					command.Commands.Add(deselectAllCommand);
				}
				command.Commands.Add(selectGraphItemCommand);
				command.Commands.Add(moveGraphCommand);
				Commands.Do(command);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't select and center node.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		* Change reference category in Blueprint Components panel (expand/collapse)
		* 
		* @param graphReference Reference category to collapse/expand
		*/
		public void ChangeReferenceCategoryCollapsedState(GraphReference graphReference)
		{
			try
			{
				// Tests IsExpanded rather than IsCollapsed, so the condition is inverted compared
				// with the other toggles.
				Commands.Do(
					graphReference.IsExpanded == false
						? (Command)new ExpandReferenceCategoryCommand(graphReference)
						: new CollapseReferenceCategoryCommand(graphReference)
				);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't expand/collapse reference category.\nDetailed error message:\n{e.Message}\nStackTrace:\n{e.StackTrace}"
				);
			}
		}

		/**
		* Select reference in Blueprint Components panel
		*
		* @param reference Reference, that should be selected
		*/
		public void SelectReference(Reference reference)
		{
			try
			{

				var selectReferenceCommand = new SelectReferenceCommand(reference);
				// If FindReferencesResults is null, oldSelected is null and no deselect is added.
				Reference oldSelected = AnimationBlueprint.FindReferencesResults?.ReferenceContainer.AllReferences
					.FirstOrDefault(x => x.IsSelected);
				
				if (oldSelected != null)
				{
					// The deselect becomes a child of the select command, so both run in a single
					// Do.
					selectReferenceCommand.Commands.Add(new DeselectReferenceCommand(oldSelected));
				}

				Commands.Do(selectReferenceCommand);
			}
			catch (Exception e)
			{
				// Unlike the other handlers, this call has no null-conditional operator on
				// MessageService.
				ToolFramework.Instance.MessageService.PostErrorMessage($"[Genome] Can't select reference.\nDetailed error message: {e.Message}\nStack trace: {e.StackTrace}");
			}
		}

		/// <summary>
		/// Implementations decide how a sequence's long name is produced.
		/// </summary>
		public abstract string GetAnimationLongName(AnimationSequence sequence);

		/// <summary>
		/// Implementations decide how a resource id maps to the sequence's long name.
		/// </summary>
		public abstract void SetAnimationLongName(AnimationSequence sequence, Guid resourceId);
	}
}
