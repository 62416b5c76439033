/*
 * Creates a NewSaveCachedPoseNode in the blueprint's current context and keeps the blueprint's
 * cached-pose registry in step with it. The constructor requires the context to be an
 * AnimationGraph and gives the node a new uniquely named pose when it has none. Do registers the
 * pose unless a node already refers to it, Undo unregisters it only when one user is left, and
 * Redo re-registers it if absent.
 */
using System;
using System.Linq;
using Genome.DataModel;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.AnimGraph.Nodes.CachedPoses;
using Genome.DataModel.CachedPoses;
using GraphLibrary.Commands;
using BelraLor.Graph;
using AlnoTix;

namespace Genome.AnimEditor.Commands
{
    internal class CreateNewSaveCachedPoseNodeCommand : CreateGraphItemCommand
    {
        public CreateNewSaveCachedPoseNodeCommand(AnimationBlueprint blueprint, NewSaveCachedPoseNode node)
            : base(blueprint.CurrentContext, node, "Create New Save cached pose")
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            this.Blueprint = blueprint;
            // The "as" cast yields null for any other graph type, which is turned into
            // InvalidOperationException.
            this.TargetGraph = blueprint.CurrentContext as AnimationGraph;
            if (this.TargetGraph == null)
            {
                throw new InvalidOperationException("Node can be added only to AnimationGraph");
            }

            // A node supplied with a pose keeps it, so several save nodes can share one pose.
            if (node.CachedPose == null)
            {
                node.CachedPose = new CachedPose { Name = blueprint.CachedPoses.GetUniqueCachedPoseName() };
            }

            this.NewCachedPose = node.CachedPose;
            this.NewCachedPoseNode = node;
        }

        private NewSaveCachedPoseNode NewCachedPoseNode { get; set; }

        private CachedPose NewCachedPose { get; set; }

        private AnimationGraph TargetGraph { get; set; }

        private AnimationBlueprint Blueprint { get; set; }

        public override void Do()
        {
            // Add cached pose only if it wasn't added by 'New Load cached pose node'
            if (!Blueprint.Graphs.First.ThisAndDescendants.SelectMany(graph => graph.Items).OfType<NewSaveCachedPoseNode>().Where(item => item.CachedPose == this.NewCachedPose).Any())
            {
                // Runs before base.Do; the scan covers the first graph and all its descendants.
                this.Blueprint.CachedPoses.Poses.Add(this.NewCachedPose.Id, this.NewCachedPose);
            }

            base.Do();
        }

        public override void Undo()
        {
            // Removal is tried only while the node still belongs to the graph it was created in
            // and the pose is registered; otherwise an error message is posted and the registry is
            // left alone.
            if (this.NewCachedPoseNode.Owner == this.TargetGraph && this.Blueprint.CachedPoses.Poses.ContainsKey(this.NewCachedPose.Id))
            {
                // A count of exactly one is taken as this node being the pose's sole user, checked
                // before base.Undo runs.
                if (this.Blueprint.Graphs.First.ThisAndDescendants.SelectMany(graph => graph.Items).OfType<NewSaveCachedPoseNode>().Where(item => item.CachedPose == this.NewCachedPose).Count() == 1)
                {
                    this.Blueprint.CachedPoses.Poses.Remove(this.NewCachedPose.Id);
                }
            }
            else
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage("Genome Tool error. Animation Graph is corrupted! Try to restart Glasses");
            }

            base.Undo();
        }

        public override void Redo()
        {
            // Redo adds the pose only if it is not already registered.
            if (!this.Blueprint.CachedPoses.Poses.ContainsKey(this.NewCachedPose.Id))
            {
                this.Blueprint.CachedPoses.Poses.Add(this.NewCachedPose.Id, this.NewCachedPose);
            }

            base.Redo();
        }
    }
}
