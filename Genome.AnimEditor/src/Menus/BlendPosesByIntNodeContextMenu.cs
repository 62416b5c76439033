/*
 * A node context menu for BlendPosesByIntNode that adds a "Sockets Actions" category with items to
 * add blend sockets and to remove the extra ones. PopulateItems builds the category after the base
 * items. CategoryListOnClick dispatches by the clicked item's text, then hands the click to the
 * base handler. Adding runs one AddBlendSocketCommand. Removing builds one command that first
 * deletes the connections of each removable pose socket and its paired socket, then removes that
 * socket. Failures in either action are caught and posted as error messages rather than thrown.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Genome.AnimEditor.Commands;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using GraphLibrary.Commands;
using BelraLor.Graph;
using AlnoTix;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using UiLibrary.Controls;

#endregion

namespace Genome.AnimEditor.Menus
{
    public sealed class BlendPosesByIntNodeContextMenu : BaseNodeContextMenu
    {
        /// <summary>
        /// Both texts are item labels and also the keys matched in CategoryListOnClick, so changing
        /// one string changes both uses.
        /// </summary>
        private const string addBlendSocketsNodeText = "Add Blend Sockets";
        private const string removeBlendSocketsNodeText = "Remove Blend Sockets";

        public BlendPosesByIntNodeContextMenu(Documents.AnimationBlueprintDocument document, GraphItem graphItem) : base(document, graphItem)
        {
        }

        #region Utility Methods

        protected override void PopulateItems()
        {
            base.PopulateItems();

            // Items of any other type get only the base entries.
            BlendPosesByIntNode blendPosesByIntNode = GraphItem as BlendPosesByIntNode;

            if (blendPosesByIntNode != null)
            {
                VerticalCategoryListItem socketsCategory = new VerticalCategoryListItem(null, "Sockets Actions", categoryList, true, false, false, null, true);
                categoryList.Items.Add(socketsCategory);

                VerticalCategoryListItem addSocketAction = CreateCategoryListItem(addBlendSocketsNodeText, socketsCategory, true);
                categoryList.Items.Add(addSocketAction);

                // The remove item is always listed but is enabled only when the node reports that
                // it can remove a socket.
                VerticalCategoryListItem removeSocketAction = CreateCategoryListItem(removeBlendSocketsNodeText, socketsCategory, blendPosesByIntNode.CanRemoveAnySockets());
                categoryList.Items.Add(removeSocketAction);

                // Items were added after the base population, so the layout is recomputed and the
                // list is repainted.
                categoryList.UpdateLayout();
                categoryList.Invalidate();
            }
        }

        #endregion

        #region Event Handlers

        protected override void CategoryListOnClick(object sender, VerticalCategoryList.ItemClickedEventArgs eventArgs)
        {
            if (eventArgs.ClickedItem.Text == addBlendSocketsNodeText)
            {
                AddNewBlendSockets();
            }
            else if (eventArgs.ClickedItem.Text == removeBlendSocketsNodeText)
            {
                DeleteBlendSockets();
            }
            // The base handler runs after either action, and also for every item not matched
            // above.
            base.CategoryListOnClick(sender, eventArgs);
        }

        private void AddNewBlendSockets()
        {
            try
            {
                document.Commands.Do(new AddBlendSocketCommand((BlendPosesByIntNode)GraphItem));
            }
            catch (Exception exception)
            {
                // When MessageService is null the error is dropped without any message.
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't add new blend sockets. Detailed error messaged: {exception.Message}\nStack trace:\n{exception.StackTrace}");
            }
        }

        private void DeleteBlendSockets()
        {
            try
            {
                BlendPosesByIntNode blendPosesByIntNode = (BlendPosesByIntNode)GraphItem;

                List<Command> deleteCommands = new List<Command>();

                // The first two blend poses are kept. With four poses, for example, poses three
                // and four are removed, each after the connections on it and on its paired socket
                // are deleted.
                foreach (AnimationPoseInputSocket socket in blendPosesByIntNode.BlendPoses.Skip(2))
                {
                    Socket pairedSocket = blendPosesByIntNode.GetPairedSocket(socket);

                    // Connections are searched in the node's owning graph on both ends. For each
                    // socket, its connection deletions are placed before its
                    // RemoveBlendSocketCommand.
                    deleteCommands.AddRange(
                        blendPosesByIntNode.Owner.Connections.Connections.Where(connection => connection.Begin == socket || connection.End == socket || connection.Begin == pairedSocket || connection.End == pairedSocket)
                                           .Select(connection => new DeleteConnectionCommand(connection.Graph, connection))
                                           .Concat(new Command[] { new RemoveBlendSocketCommand(socket) }));
                }

                // All collected steps go to Do as one command named "Remove blend sockets".
                Command deleteBlendSocketsCommand = new Command("Remove blend sockets", true, deleteCommands.ToArray());
                document.Commands.Do(deleteBlendSocketsCommand);
            }
            catch (Exception exception)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't remove blend sockets. Detailed error messaged: {exception.Message}\nStack trace:\n{exception.StackTrace}");
            }
        }

        #endregion
    }
}
