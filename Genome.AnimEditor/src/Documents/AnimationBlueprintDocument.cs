using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Views;
using Genome.DataModel;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.AnimGraph.Nodes.CachedPoses;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.EventGraph.Nodes.Variables;
using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
using Genome.DataModel.Variables;
using GraphLibrary.Commands;
using BelraLor;
using BelraLor.Graph;
using AlnoTix;
using UiLibrary.Documents;
using UiLibrary.Views;
using Command = UiLibrary.Commands.Command;

namespace Genome.AnimEditor.Documents
{
	/// <summary>
	/// Editable animation blueprint file (*.lsabp): nodes, variables and graphs change through
	/// undoable commands, and the blueprint is written back as XML.
	/// </summary>
	public sealed class AnimationBlueprintDocument : BaseAnimationBlueprintDocument
	{
		private AnimationBlueprintDocument(DocumentManager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// Compiling an unsaved blueprint reads this copy instead of the document's own file.
		/// </summary>
		public string TempFileName => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Genome", AnimationBlueprint.Id + "." + AnimationBlueprintFactory.FileExtension);

		public override bool Load(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException("filePath");

			Commands.Clear();
			Commands.MarkAsClean();
			fileName = filePath;

			try
			{
				using (var reader = new StreamReader(BelraLor.IO.File.Open(filePath, FileMode.Open, System.IO.FileAccess.Read), true))
				{
					AnimationBlueprint.Load(XDocument.Load(reader).Root);
				}

				if (AnimationBlueprint.AssociatedModelId != Guid.Empty)
					AnimationBlueprintInstance.LoadVisual(AnimationBlueprint.AssociatedModelId);
				AnimationBlueprintInstance.LoadFromSourceFile(filePath);
				return true;
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can not load document.\nDetailed error message: {e.Message}.\nStack trace:{e.StackTrace}");
			}
			return false;
		}

		public override bool Save()
		{
			try
			{
				WriteBlueprint(FileName);
				Commands.MarkAsClean();
				return true;
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can not save document.\nDetailed error message: {e.Message}\nStack trace:\n{e.StackTrace}");
			}
			return false;
		}

		public void SaveBlueprintToTempFile()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(TempFileName));
			WriteBlueprint(TempFileName);
		}

		private void WriteBlueprint(string path)
		{
			new XDocument(AnimationBlueprint.Save()).Save(path);
		}

		public override DocumentView CreateView()
		{
			return new AnimationBlueprintView(this);
		}

		/// <summary>
		/// The animation name of a sequence is the default value of its short name.
		/// </summary>
		public override string GetAnimationLongName(Genome.DataModel.AnimationSequences.AnimationSequence sequence)
		{
			return sequence.ShortName.FullName;
		}

		/// <summary>
		/// A blueprint names only short names; animations are assigned in blueprint resources.
		/// </summary>
		public override void SetAnimationLongName(Genome.DataModel.AnimationSequences.AnimationSequence sequence, Guid resourceId)
		{
		}

		#region Nodes

		/// <summary>
		/// Builds the command that creates the described node at a position of the graph view. Null
		/// when the node can't be placed in the current graph.
		/// </summary>
		public CreateGraphItemCommand GetAddNewNodeCommand(GraphItemDescriptor descriptor, Vector2 positionInView)
		{
			if (descriptor == null)
				throw new ArgumentNullException(nameof(descriptor));

			if (CurrentGraph.IsReadOnly ||
				!GraphItemDescriptorFactory.GetApplicableContextsForGraphItem(descriptor.GraphItemType).Contains(AnimationBlueprint.CurrentContext.Type))
			{
				return null;
			}

			var node = (GraphItem)Activator.CreateInstance(descriptor.GraphItemType);
			Vector2 position = GetBestFitGraphItemPosition(ConvertPositionInViewToDocument(positionInView), node, CurrentGraph);
			node.X = position.X;
			node.Y = position.Y;

			Variable variable = descriptor.UnderlyingVariableId == Guid.Empty
				? null
				: AnimationBlueprint.Variables.Variables.Concat(GlobalVariablesManager.Instance.Variables.Variables)
					.FirstOrDefault(item => item.Id == descriptor.UnderlyingVariableId);

			if (node is GetNode && variable != null)
				return new CreateGetNodeCommand(CurrentGraph, (GetNode)node, variable);
			if (node is SetNode && variable != null)
				return new CreateSetNodeCommand(CurrentGraph, (SetNode)node, variable);
			if (node is PlayAnimationNode)
				return new CreatePlayAnimationNodeCommand(CurrentGraph, (PlayAnimationNode)node, descriptor.AnimationNameId);
			if (node is NewSaveCachedPoseNode)
				return new CreateNewSaveCachedPoseNodeCommand(AnimationBlueprint, (NewSaveCachedPoseNode)node);
			if (node is UseCachedPoseNode)
				((UseCachedPoseNode)node).CachedPose = AnimationBlueprint.CachedPoses.Poses.Values.FirstOrDefault(pose => pose.Name == descriptor.UnderlyingCachedPoseName);
			if (node is DependentNode)
				((DependentNode)node).DependenceSourceId = descriptor.UnderlyingDependenceSourceId;
			if (node is CommentNode)
				return new CreateCommentCommand(CurrentGraph, (CommentNode)node);

			return new CreateGraphItemCommand(CurrentGraph, node, $"Create '{descriptor.DisplayName}'");
		}

		public void AddNewNode(GraphItemDescriptor descriptor, Vector2 positionInView)
		{
			try
			{
				CreateGraphItemCommand command = GetAddNewNodeCommand(descriptor, positionInView);
				if (command != null)
				{
					Commands.Do(command);
				}
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"Can't add new node to animation blueprint.\nNode type - {descriptor?.GraphItemType?.FullName}\nDetailed message:\n{e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}

		/// <summary>
		/// Pastes a copy of the clipboard at a document position. The pasted nodes become the
		/// selection, and connections are kept only between pasted nodes.
		/// </summary>
		public void Paste(Vector2 position)
		{
			if (!CanPaste)
				return;

			try
			{
				GraphSelection selection = Clipboard.GraphSelection.Clone();
				List<GraphItem> items = selection.Items
					.Where(item => item.CanBeCreated &&
						GraphItemDescriptorFactory.GetApplicableContextsForGraphItem(item.GetType()).Contains(AnimationBlueprint.CurrentContext.Type))
					.ToList();
				if (!items.Any())
					return;

				Vector2 origin = GetAlignedToGridPosition(position);
				var commands = new List<Command>();
				Command deselect = GetDeselectAllCommand();
				if (deselect != null)
					commands.Add(deselect);
				foreach (GraphItem item in items)
				{
					item.X += origin.X;
					item.Y += origin.Y;
					commands.Add(new CreateGraphItemCommand(CurrentGraph, item));
					commands.Add(new SelectGraphItemCommand(item));
				}
				commands.AddRange(selection.Connections
					.Where(connection => items.Contains(connection.Begin?.Owner) && items.Contains(connection.End?.Owner))
					.Select(connection => new CreateConnectionCommand(CurrentGraph, connection)));

				Commands.Do(new Command(items.Count == 1 ? "Paste Node" : "Paste Nodes", true, commands.ToArray()));
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't paste nodes.\nDetailed message:\n{e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}

		/// <summary>
		/// Deletes one node from the components panel, as the graph's own delete does.
		/// </summary>
		public void DeleteGraphItem(GraphItem graphItem)
		{
			DeleteItems(new[] { graphItem });
		}

		#endregion

		#region Variables

		public void AddNewVariable(Type variableType)
		{
			try
			{
				Variable variable = AnimationBlueprint.Variables.CreateNewVariable(variableType);
				Commands.Do(new AddVariableCommand(AnimationBlueprint, variable));
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't add variable.\nDetailed message:\n{e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}

		/// <summary>
		/// A blank name or one that another variable holds is refused with a warning.
		/// </summary>
		public void RenameVariable(Variable variable, string newName)
		{
			if (!AnimationBlueprint.Variables.IsNameValid(variable, newName))
			{
				ToolFramework.Instance.MessageService?.PostWarningMessage($"[Genome] Variable can't be renamed to \"{newName}\".");
				return;
			}

			if (variable.Name != newName)
			{
				Commands.Do(new RenameVariableCommand(variable, newName));
			}
		}

		public void DeleteVariable(Variable variable)
		{
			try
			{
				Commands.Do(new DeleteVariableCommand(AnimationBlueprint, variable));
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage(
					$"[Genome] Can't delete variable.\nDetailed message:\n{e.Message}\nStack trace:\n{e.StackTrace}");
			}
		}

		public void MoveVariable(Variable variable, int newIndex)
		{
			Commands.Do(new MoveVariableCommand(AnimationBlueprint, variable, newIndex));
		}

		#endregion

		#region Graphs

		/// <summary>
		/// A graph is named after the node that opens it, so the node is renamed, and its graph with
		/// it. A name the node refuses is refused with a warning.
		/// </summary>
		public void RenameGraph(GenomeGraph graph, string newName)
		{
			GraphItem owner = graph.Owner;
			if (!graph.CanBeRenamed || owner == null || !owner.IsNameValid(newName))
			{
				ToolFramework.Instance.MessageService?.PostWarningMessage($"[Genome] Graph can't be renamed to \"{newName}\".");
				return;
			}

			if (owner.Name != newName)
			{
				Commands.Do(new RenameGraphItemCommand(owner, newName));
			}
		}

		/// <summary>
		/// A graph belongs to the node that opens it, so the graph goes with that node. The current
		/// graph moves to the owner's graph first when it is inside the deleted one.
		/// </summary>
		public void DeleteGraph(GenomeGraph graph)
		{
			GraphItem owner = graph.Owner;
			if (owner == null || !owner.CanBeDeleted)
			{
				ToolFramework.Instance.MessageService?.PostWarningMessage($"[Genome] Graph {graph.Name} can't be deleted.");
				return;
			}

			if (graph.ThisAndDescendants.Contains(CurrentGraph))
			{
				ChangeCurrentGraph(owner.Owner);
			}
			DeleteItems(new[] { owner });
		}

		#endregion

		public class AnimationBlueprintFactory : Factory
		{
			public static readonly string FileExtension = "lsabp";

			public override string Extension => FileExtension;
			public override string FileDescription => "Animation Blueprint Files(*.lsabp)";
			public override string DefaultName => "Untitled AnimationBlueprint";
			public override string Name => "AnimationBlueprint";

			public override Document CreateDocument(DocumentManager manager)
			{
				return new AnimationBlueprintDocument(manager);
			}
		}
	}
}
