/*
 * A node context menu for LayeredBlendPerBoneNode that adds a "Sockets Actions" category with add
 * and remove blend socket items. PopulateItems appends the category after the base items.
 * CategoryListOnClick dispatches on the clicked text before passing the click to the base handler.
 * Adding runs AddLayeredBlendSocketCommand. Removing keeps the first blend pose; for every later
 * pose it deletes the connections on that pose and its paired socket, then runs
 * RemoveLayredBlendSocketCommand, all as one command. Errors in either action are posted as
 * messages.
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
    public sealed class LayeredBlendPosePerBoneNodeContextMenu : BaseNodeContextMenu
    {
        /// <summary>
        /// These texts are both the item labels and the keys that CategoryListOnClick compares
        /// against.
        /// </summary>
        private const string addBlendSocketsNodeText = "Add Blend Sockets";
        private const string removeBlendSocketsNodeText = "Remove Blend Sockets";

        public LayeredBlendPosePerBoneNodeContextMenu(Documents.AnimationBlueprintDocument document, GraphItem graphItem) : base(document, graphItem)
        {
        }
        protected override void PopulateItems()
        {
            base.PopulateItems();

            // Nodes of any other type get only the base entries.
            LayeredBlendPerBoneNode layeredBlendPerBoneNode = GraphItem as LayeredBlendPerBoneNode;

            if (layeredBlendPerBoneNode != null)
            {
                VerticalCategoryListItem socketsCategory = new VerticalCategoryListItem(null, "Sockets Actions", categoryList, true, false, false, null, true);
                categoryList.Items.Add(socketsCategory);

                VerticalCategoryListItem addSocketAction = CreateCategoryListItem(addBlendSocketsNodeText, socketsCategory, true);
                categoryList.Items.Add(addSocketAction);

                // The remove item is always listed but is enabled only when the node reports that
                // it can remove a socket.
                VerticalCategoryListItem removeSocketAction = CreateCategoryListItem(removeBlendSocketsNodeText, socketsCategory, layeredBlendPerBoneNode.CanRemoveAnySockets());
                categoryList.Items.Add(removeSocketAction);

                // Items were added after the base population, so the layout is recomputed and the
                // list is repainted.
                categoryList.UpdateLayout();
                categoryList.Invalidate();
            }
        }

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
            // Runs after either action, and also for every item not matched above.
            base.CategoryListOnClick(sender, eventArgs);
        }

        private void AddNewBlendSockets()
        {
            try
            {
                document.Commands.Do(new AddLayeredBlendSocketCommand((LayeredBlendPerBoneNode)GraphItem));
            }
            catch (Exception exception)
            {
                // Nothing is shown if MessageService is null.
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't add new blend sockets. Detailed error messaged: {exception.Message}\nStack trace:\n{exception.StackTrace}");
            }
        }

        private void DeleteBlendSockets()
        {
            try
            {
                LayeredBlendPerBoneNode blendPosesByIntNode = (LayeredBlendPerBoneNode)GraphItem;

                List<Command> deleteCommands = new List<Command>();

                // With three poses, for example, the second and third are removed and the first
                // stays.
                foreach (AnimationPoseInputSocket socket in blendPosesByIntNode.BlendPoses.Skip(1)) //skip first input socket
                {
                    Socket pairedSocket = blendPosesByIntNode.GetPairedSocket(socket);

                    // Connections are searched in the node's owning graph on both ends. For each
                    // socket, its deletions are added before its removal command.
                    deleteCommands.AddRange(
                        blendPosesByIntNode.Owner.Connections.Connections.Where(connection => connection.Begin == socket || connection.End == socket || connection.Begin == pairedSocket || connection.End == pairedSocket)
                                           .Select(connection => new DeleteConnectionCommand(connection.Graph, connection))
                                           .Concat(new Command[] { new RemoveLayredBlendSocketCommand(socket) }));
                }

                // One command named "Remove blend sockets" carries every collected step to Do.
                Command deleteBlendSocketsCommand = new Command("Remove blend sockets", true, deleteCommands.ToArray());
                document.Commands.Do(deleteBlendSocketsCommand);
            }
            catch (Exception exception)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can't remove blend sockets. Detailed error messaged: {exception.Message}\nStack trace:\n{exception.StackTrace}");
            }
        }
    }
}
