/*
 * Builds and configures the graphs of an animation blueprint: one root animation graph, plus
 * nested graphs owned by items for states, conduits and transition rules. Each factory sets Owner
 * and Type, then seeds the graph with its result node: a final pose node for pose graphs, or a
 * boolean result node for rule graphs. Only the root graph stores the blueprint. Every nested
 * graph finds it by walking up through its owner item to the enclosing graph. Unique names for new
 * state machine and cached pose nodes are produced here; cached pose names come from the
 * blueprint's cached pose registry.
 */
namespace Genome.DataModel.AnimGraph
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using BelraLor.Graph;
  using BelraLor.Helpers;
  using Nodes;
  using Nodes.CachedPoses;

  /// <inheritdoc />
  /// <summary>
  /// Анимационный граф 
  /// </summary>
  public sealed class AnimationGraph : GenomeGraph
  {
    /// <summary>
    /// Set only for the root graph. Nested graphs leave it unset and read the blueprint through
    /// their owner chain.
    /// </summary>
    AnimationBlueprint animationBlueprint;

    AnimationGraph()
    {
    }

    /// <summary>
    /// Copy constructor behind Clone. It carries the blueprint over so that a cloned root graph
    /// still resolves it.
    /// </summary>
    AnimationGraph(AnimationGraph animationGraph) : base(animationGraph)
    {
      animationBlueprint = animationGraph.animationBlueprint;
    }

    /// <inheritdoc />
    public override void SetDefaultName()
    {
      // The root graph gets a fixed name. Nested graphs take their owner's name plus a suffix, so
      // a state graph owned by an item named Idle becomes "Idle (state)". Any other graph type
      // throws.
      switch (Type)
      {
        case GraphTypes.AnimationGraph:
          Name = "AnimGraph";
          break;
        case GraphTypes.ConditionRule:
          Name = $"{Owner.Name} (rule)";
          break;
        case GraphTypes.Conduit:
          Name = $"{Owner.Name} (conduit rule)";
          break;
        case GraphTypes.State:
          Name = $"{Owner.Name} (state)";
          break;
        default:
          throw new NotImplementedException($"Unknown type of graph: {Type}");
      }
    }

    /// <inheritdoc cref="GenomeGraph.AnimationBlueprint"/>
    public override AnimationBlueprint AnimationBlueprint
    {
      get
      {
        // Only the root answers directly. For a nested graph, Owner is the holding item and
        // Owner.Owner is the graph that contains it; that graph's getter recurses until the root
        // is reached.
        if (Type == GraphTypes.AnimationGraph)
          return animationBlueprint;
        return ((GenomeGraph)Owner.Owner).AnimationBlueprint;
      }
    }

    /// <inheritdoc />
    public override Graph Clone()
    {
      return new AnimationGraph(this);
    }

    /// <summary>
    /// Создать новый корневой анимационный граф
    /// </summary>
    /// <param name="animationBlueprint">Blueprint, в котором будет объявлен граф.</param>
    /// <returns>Новый анимационный граф.</returns>
    public static AnimationGraph CreateAnimationRootGraph(AnimationBlueprint animationBlueprint)
    {
      if (animationBlueprint == null)
        throw new ArgumentNullException(nameof(animationBlueprint));

      var animationGraph = new AnimationGraph
      {
        Owner = null,
        Type = GraphTypes.AnimationGraph,
        animationBlueprint = animationBlueprint,
      };

      // Every root graph starts with a final pose node, tied to it through Owner.
      var resultNode = new FinalAnimationPoseNode { Owner = animationGraph };

      return animationGraph;
    }

    /// <summary>
    /// Создать новый иерархический граф для состояния.
    /// </summary>
    /// <param name="holder">Элемент, владеющий графом.</param>
    /// <returns>Новый анимационный граф.</returns>
    public static AnimationGraph CreateAnimationStateGraph(GraphItem holder)
    {
      if (holder == null)
        throw new ArgumentNullException(nameof(holder));

      var animationGraph = new AnimationGraph
      {
        Owner = holder,
        Type = GraphTypes.State,
      };

      // State graphs also produce a pose, so they are seeded with the same final pose node as the
      // root.
      var resultNode = new FinalAnimationPoseNode { Owner = animationGraph };

      return animationGraph;
    }

    /// <summary>
    /// Создать новый булевый граф для перехода.
    /// </summary>
    /// <param name="holder">Элемент, владеющий графом.</param>
    /// <returns>Новый анимационный граф.</returns>
    public static AnimationGraph CreateConduitGraph(GraphItem holder)
    {
      if (holder == null)
        throw new ArgumentNullException(nameof(holder));

      var animationGraph = new AnimationGraph
      {
        Owner = holder,
        Type = GraphTypes.Conduit,
      };

      // Conduit and transition rule graphs end in a boolean result node instead of a pose.
      var resultNode = new CommonGraph.Nodes.BooleanResultNode { Owner = animationGraph };

      return animationGraph;
    }

    /// <summary>
    /// Создать новый булевый граф для перехода.
    /// </summary>
    /// <param name="holder">Элемент, владеющий графом.</param>
    /// <returns>Новый анимационный граф.</returns>
    public static AnimationGraph CreateTransitionGraph(GraphItem holder)
    {
      var animationGraph = new AnimationGraph
      {
        Owner = holder,
        Type = GraphTypes.ConditionRule,
      };

      var resultNode = new CommonGraph.Nodes.BooleanResultNode { Owner = animationGraph };

      return animationGraph;
    }

    /// <summary>
    /// Only state machine nodes and new cached pose nodes get generated names; any other node type
    /// yields null.
    /// </summary>
    public override string GenerateUniqueName(Type nodeType, IEnumerable<string> excludedNames = null)
    {
      if (nodeType == typeof(StateMachineNode))
        return GetUniqueNameForStateMachine(excludedNames);

      if (nodeType == typeof(NewSaveCachedPoseNode))
        return AnimationBlueprint.CachedPoses.GetUniqueCachedPoseName(excludedNames);

      return null;
    }

    public string GetUniqueNameForStateMachine(IEnumerable<string> excludedNames = null)
    {
      string prefix = "New State Machine_";

      // This matches names that contain the prefix anywhere, not only at the start. It then adds
      // the excluded names so that the result avoids those as well.
      var names = Items.OfType<StateMachineNode>()
        .Where(node => node.Name.Contains(prefix))
        .Select(node => node.Name)
        .ToList();

      if (excludedNames != null)
      {
        names.AddRange(excludedNames);
      }

     return NextNameGeneratorHelper.CreateNextName(names, prefix);
    }
  }
}
