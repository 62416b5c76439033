/*
 * Creates a play-animation node whose sequence defaults to the short name with the given Id; the
 * command's description shows that name, or ShortName.None's name when the Id is not found. Do
 * also records the Id as last used, except for ShortName.None's Id.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.ShortNames;
using GraphLibrary.Commands;
using BelraLor.Graph;

namespace Genome.AnimEditor.Commands
{
    internal class CreatePlayAnimationNodeCommand : CreateGraphItemCommand
    {
        private Guid animationNameId { get; set; }

        public CreatePlayAnimationNodeCommand(Graph animGraph, PlayAnimationNode node, Guid animationNameId)
            : base(animGraph, node, String.Format("Create 'Play {0}'",
            (ShortNameListManager.Instance.Names.FirstOrDefault(item => item.Id == animationNameId) ?? ShortName.None).Name))
        {
            if (animGraph == null)
            {
                throw new ArgumentNullException("animGraph");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.animationNameId = animationNameId;
            // For the None Id the default is ShortName.None itself; for any other Id it is the
            // lookup's result, which is null when no name matches.
            node.Sequence.DefaultValue = animationNameId != ShortName.None.Id ? ShortNameListManager.Instance.Names.FirstOrDefault(item => item.Id == animationNameId) : ShortName.None;
        }

        public override void Do()
        {
            base.Do();

            if (animationNameId != ShortName.None.Id)
            {
                LastUsedShortNameListManager.Instance.AddName(animationNameId);
            }
        }
    }
}
