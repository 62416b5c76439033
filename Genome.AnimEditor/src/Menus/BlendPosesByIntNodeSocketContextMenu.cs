/*
 * A socket context menu for the blend pose and blend time sockets of a BlendPosesByIntNode. On top
 * of the base delete-connections item it adds "Delete Blend Sockets", which removes only this
 * socket. It deletes every connection on the socket or its paired socket in the owning graph, then
 * runs RemoveBlendSocketCommand, all as one command. Sockets of other nodes or other roles get
 * only the base item.
 */
#region Using Directives

using System;
using System.Linq;
using Genome.AnimEditor.Commands;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using GraphLibrary.Commands;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using BelraLor.Graph;
using AlnoTix;
using System.Windows.Forms;

#endregion

namespace Genome.AnimEditor.Menus
{
    public sealed class BlendPosesByIntNodeSocketContextMenu : BaseSocketContextMenu
    {
        public BlendPosesByIntNodeSocketContextMenu(Documents.AnimationBlueprintDocument document, Socket socket, bool isDeleteConnectionsEnabled) : base(document, socket, isDeleteConnectionsEnabled)
        {
            // The base constructor does not call Initialize, so this call is what fills the menu.
            Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();

            BlendPosesByIntNode blendPosesByIntNode = socket.Owner as BlendPosesByIntNode;

            if (blendPosesByIntNode != null)
            {
                // Both prefixes end with a space, so a role equal to the bare name with nothing
                // after it does not match.
                if (socket.FullRole.StartsWith("BlendPosesByIntNodeBlendPoseSocket ") || socket.FullRole.StartsWith("BlendPosesByIntNodeBlendTimeSocket "))
                {
                    // The item is shown for every matching socket but is enabled only when the
                    // node reports that it can remove a socket.
                    ToolStripMenuItem deleteBlendSocketsItem = new ToolStripMenuItem("Delete Blend Sockets") { Enabled = blendPosesByIntNode.CanRemoveAnySockets() };
                    deleteBlendSocketsItem.Click += (object sender, EventArgs args) => DeleteBlendSockets();
                    Items.Add(deleteBlendSocketsItem);
                }
            }
        }


        #region Utility Methods

        private void DeleteBlendSockets()
        {
            try
            {
                BlendPosesByIntNode blendPosesByIntNode = (BlendPosesByIntNode)socket.Owner;
                Socket pairedSocket = blendPosesByIntNode.GetPairedSocket(socket);

                // Connection deletions are listed before the socket removal. The appended removal
                // means the array always has at least one element.
                Command[] commands = blendPosesByIntNode.Owner.Connections.Connections.Where(connection => connection.Begin == socket || connection.End == socket || connection.Begin == pairedSocket || connection.End == pairedSocket)
                                                        .Select(connection => new DeleteConnectionCommand(connection.Graph, connection))
                                                        .Concat(new Command[] { new RemoveBlendSocketCommand(socket) })
                                                        .ToArray();

                // The wrapping command takes the name of its last element, the
                // RemoveBlendSocketCommand.
                document.Commands.Do(new Command(commands.Last().Name, true, commands));
            }
            catch (Exception exception)
            {
                // A failed cast or command is posted here instead of thrown; nothing is shown if
                // MessageService is null.
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't remove blend sockets.\n\nDetailed error messaged:\n{exception.Message}\n\nStack trace:\n{exception.StackTrace}");
            }
        }

        #endregion
    }
}
