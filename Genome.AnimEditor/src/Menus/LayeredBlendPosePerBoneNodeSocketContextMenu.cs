/*
 * A socket context menu for a LayeredBlendPerBoneNode socket. On top of the base
 * delete-connections item it adds "Delete Blend Sockets" when the node accepts removing this
 * socket. The click deletes every connection on the socket or its paired socket in the owning
 * graph, then runs RemoveLayredBlendSocketCommand, all as one command.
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
    public sealed class LayeredBlendPosePerBoneNodeSocketContextMenu : BaseSocketContextMenu
    {
        public LayeredBlendPosePerBoneNodeSocketContextMenu(Documents.AnimationBlueprintDocument document, Socket socket, bool isDeleteConnectionsEnabled) : base(document, socket, isDeleteConnectionsEnabled)
        {
            // The base constructor does not build items, so this call is what fills the menu.
            Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();

            LayeredBlendPerBoneNode layeredBlendPerBoneNode = socket.Owner as LayeredBlendPerBoneNode;

            // Whether the item appears depends on this socket; whether it can be clicked depends
            // on CanRemoveAnySockets.
            if (layeredBlendPerBoneNode != null && layeredBlendPerBoneNode.CanRemoveSocket(socket))
            {
                ToolStripMenuItem deleteBlendSocketsItem = new ToolStripMenuItem("Delete Blend Sockets") { Enabled = layeredBlendPerBoneNode.CanRemoveAnySockets() };
                deleteBlendSocketsItem.Click += (object sender, EventArgs args) => DeleteBlendSockets();
                Items.Add(deleteBlendSocketsItem);
            }
        }

        #region Utility Methods

        private void DeleteBlendSockets()
        {
            try
            {
                LayeredBlendPerBoneNode layeredBlendPerBoneNode = (LayeredBlendPerBoneNode)socket.Owner;
                Socket pairedSocket = layeredBlendPerBoneNode.GetPairedSocket(socket);

                // Deletions come first, and the appended removal means the array is never empty.
                Command[] commands = layeredBlendPerBoneNode.Owner.Connections.Connections.Where(connection => connection.Begin == socket || connection.End == socket || connection.Begin == pairedSocket || connection.End == pairedSocket)
                                                        .Select(connection => new DeleteConnectionCommand(connection.Graph, connection))
                                                        .Concat(new Command[] { new RemoveLayredBlendSocketCommand(socket) })
                                                        .ToArray();

                // The combined command takes the name of the RemoveLayredBlendSocketCommand at the
                // end of the array.
                document.Commands.Do(new Command(commands.Last().Name, true, commands));
            }
            catch (Exception exception)
            {
                // A failed cast or command is reported here instead of thrown; with no
                // MessageService nothing is shown.
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't remove blend sockets.\n\nDetailed error messaged:\n{exception.Message}\n\nStack trace:\n{exception.StackTrace}");
            }
        }

        #endregion
    }
}
