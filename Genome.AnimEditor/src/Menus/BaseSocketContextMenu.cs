/*
 * A context menu for graph sockets whose one built-in item deletes every connection that starts or
 * ends at the socket. Derived menus call Initialize from their own constructors and add their own
 * items after base.Initialize. The constructor subscribes to the document's ModifiedStatusChanged.
 * The menu closes itself whenever that event fires and unsubscribes once it is closed, so a
 * document change dismisses it rather than leaving its captured connection list clickable.
 */
#region Using Directives

using System;
using System.Linq;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Documents;
using BelraLor.Graph;
using GraphLibrary.Commands;
using UiLibrary.Commands;
using UiLibrary.Documents;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace Genome.AnimEditor.Menus
{
    public abstract class BaseSocketContextMenu : ContextMenuStrip
    {
        protected readonly Socket socket;
        protected readonly AnimationBlueprintDocument document;
        /// <summary>
        /// Set by the caller, this flag only decides whether the delete item can be clicked; the
        /// item is added either way.
        /// </summary>
        private readonly bool isDeleteConnectionsEnabled;

        protected BaseSocketContextMenu(AnimationBlueprintDocument document, Socket socket, bool isDeleteConnectionsEnabled)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (socket == null)
            {
                throw new ArgumentNullException(nameof(socket));
            }

            this.document = document;
            this.isDeleteConnectionsEnabled = isDeleteConnectionsEnabled;
            this.socket = socket;

            document.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;
            Closed += OnClosed;
        }

        /// <summary>
        /// Removing the handler drops the document's reference to this menu, which would otherwise
        /// stay registered after the menu is gone.
        /// </summary>
        private void OnClosed(object sender, ToolStripDropDownClosedEventArgs toolStripDropDownClosedEventArgs)
        {
            document.ModifiedStatusChanged -= DocumentOnModifiedStatusChanged;
        }

        private void DocumentOnModifiedStatusChanged(object sender, ModifiedStatusEventArgs modifiedStatusEventArgs) => Close();


        #region Utility Methods

        /// <summary>
        /// The base constructor never calls this, so a derived menu that skips the call shows no
        /// items at all.
        /// </summary>
        protected virtual void Initialize()
        {
            Renderer = ContextMenuRenderer.Instance;

            // The list is captured once, when the menu is built, and the click handler uses it
            // unchanged. A count of exactly 1 gives "Delete Connection"; 0, 2 or more gives
            // "Delete Connections".
            List<Connection> connectionsToDelete = document.CurrentGraph.Connections.Connections.Where(con => con.Begin == socket || con.End == socket).ToList();
            string commandName = connectionsToDelete.Count == 1 ? "Delete Connection" : "Delete Connections";

            ToolStripMenuItem deleteConnectionItem = new ToolStripMenuItem(commandName) { Enabled = isDeleteConnectionsEnabled };
            deleteConnectionItem.Click += (object sender, EventArgs args) => DeleteConnections(connectionsToDelete, commandName);

            Items.Add(deleteConnectionItem);
        }

        private void DeleteConnections(List<Connection> connections, string commandName)
        {
            // With no matching connections the click does nothing, and no command reaches
            // Commands.Do.
            if (connections.Any())
            {
                // Each connection gets its own DeleteConnectionCommand for the graph it belongs
                // to, and all of them are wrapped in one command named after the menu item.
                Command[] commands = connections.Select(con => new DeleteConnectionCommand(con.Graph, con)).Cast<Command>().ToArray();
                document.Commands.Do(new Command(commandName, true, commands));
            }
        }

        #endregion
    }
}
