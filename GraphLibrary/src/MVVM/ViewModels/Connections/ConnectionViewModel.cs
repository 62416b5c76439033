using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using BelraLor;
using BelraLor.Graph;
using AlnoTix;

using GraphLibrary.Commands;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace GraphLibrary.MVVM.ViewModels.Connections
{
    /// <summary>
    /// View-model for one connection between two sockets; while being dragged out, one of its
    /// sockets is still null and only one point follows the mouse.
    /// </summary>
    public class ConnectionViewModel : AbstractViewModel
    {
        #region Properties

        // The GraphViewModel containing this ConnectionViewModel.
        public GraphViewModel GraphViewModel { get; }
        // The Connection associated with this ConnectionViewModel.
        public Connection Model { get; }
        // Indicates if the connection is finished:
        // false means it is still being created by the user.
        public bool IsCreated => beginSocket != null && endSocket != null;

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value) return;
                isActive = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this also asks both attached sockets to refresh their own highlight, so a socket
        /// can reflect the state of its connections.
        /// </summary>
        public bool IsHighlighted
        {
            get { return isHighlighted; }
            set
            {
                if (isHighlighted == value) return;
                isHighlighted = value;
                beginSocket?.UpdateHighlight();
                endSocket?.UpdateHighlight();
                OnPropertyChanged();
            }
        }

        public Point BeginPoint
        {
            get { return beginPoint; }
            set { if (beginPoint != value) { beginPoint = value; OnPropertyChanged(); } }
        }

        public Point EndPoint
        {
            get { return endPoint; }
            set { if (endPoint != value) { endPoint = value; OnPropertyChanged(); } }
        }

        #region Backing fields

        Point beginPoint;
        Point endPoint;

        bool isActive;
        bool isHighlighted;

        protected SocketViewModel beginSocket;
        protected SocketViewModel endSocket;

        #endregion

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Protected so instances come from subclasses, normally through
        /// ConnectionViewModelFactory; both arguments are required and throw if null.
        /// </summary>
        protected ConnectionViewModel(GraphViewModel owner, Connection model)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            if (model == null) throw new ArgumentNullException("model");

            GraphViewModel = owner;

            Model = model;
        }

        #endregion

        #region Methods

        // Update the properties, if needed, so they match the actual underlying DataModel.
        // Called at initialization and after editing actions that change the ViewModel,
        //  e.g. removing/moving links in a Rerouting command.
        // This method should not be used as an extra layer of abstraction allowing one to
        //  indirectly edit the DataModel directly
        public virtual ConnectionViewModel SyncToModel() => this;

        /// <summary>
        /// Detaches this view-model from both sockets' connection lists; the Contains checks make
        /// repeated calls harmless. The socket fields themselves stay set.
        /// </summary>
        public virtual ConnectionViewModel Clear()
        {
            if (beginSocket != null && beginSocket.Connections.Contains(this)) beginSocket.Connections.Remove(this);
            if (endSocket != null && endSocket.Connections.Contains(this)) endSocket.Connections.Remove(this);

            return this;
        }

        // Commit the properties changed during interactive editing into the underlying DataModel.
        // This method will submit commands to edit the graph
        public virtual void CommitChanges()
        {
            // Link creation.
            // If the methods to create the link (e.g. MouseEvents from the hovered SocketView) fail to create the endPoint, it is not set.
            // Hence, this is only to be done when the link was indeed artificially said to be finished, and not when it was "cancelled"
            // by e.g. moving the start point around.
            if (beginSocket != null && endSocket != null)
            {
                // Limit rule, worked: with MaxConnections 1 and one existing connection, 1 - 1 + 1
                // = 1 old connection is deleted to make room; Math.Max keeps the count at zero
                // when there is spare capacity.
                Graph graph = GraphViewModel.Document.CurrentGraph;

                // The sockets are written into the model before the command is built, so the
                // counts below read the sockets that will actually be joined.
                Model.Begin = beginSocket.SocketModel;
                Model.End = endSocket.SocketModel;
                CreateConnectionCommand addCommand = new CreateConnectionCommand(graph, Model);

                // Removal after addition so the addition contains the reference to the model that will be sent
                // to the application layer via the ConnectionPartyChangedEvent
                addCommand.Commands.AddRange(Model.Begin.Connections.Take(Math.Max(Model.Begin.Connections.Count - Model.Begin.MaxConnections + 1, 0)).Select(con => new DeleteConnectionCommand(con.Graph, con)));
                // Take removes the oldest-listed connections first, on each end independently, all
                // inside the one command so a single undo restores them.
                addCommand.Commands.AddRange(Model.End.Connections.Take(Math.Max(Model.End.Connections.Count - Model.End.MaxConnections + 1, 0)).Select(con => new DeleteConnectionCommand(con.Graph, con)));

                // Runs through the document's command stack so the whole creation, including
                // deletions, is undoable.
                GraphViewModel.Document.Commands.Do(addCommand);
            }
        }

        // Event callback; called when a socket is moved (independently of this link being connected to it or not).
        public virtual void OnSocketMoved(SocketViewModel socket, Point newAnchorPoint)
        {
            // Only the point tied to the moved socket is updated; a socket that belongs to neither
            // end is reported, not thrown.
            if (beginSocket == socket)
            {
                BeginPoint = newAnchorPoint;
            }
            else if (endSocket == socket)
            {
                EndPoint = newAnchorPoint;
            }
            else
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[GraphLibrary] Connection can not find it's socket: {socket.Name}");
            }
        }

        // Given some point, either move the freely-moving point to it or attach one
        // of the socket points to the socket
        public void UpdateCurrentPoint(Point point, SocketViewModel currentSocket)
        {
            // Whichever model end is still unset is the free end that follows the cursor; the
            // socket is only kept if the fixed end accepts it, otherwise the drag stays unfinished
            // and CommitChanges does nothing.
            if (Model.Begin == null)
            {
                BeginPoint = point;
                beginSocket = null;

                // currentSocket may be null when nothing is hovered; that is passed on to
                // CanConnectTo.
                if (Model.End.CanConnectTo(currentSocket?.SocketModel))
                {
                    beginSocket = currentSocket;
                }
            }
            else if (Model.End == null)
            {
                EndPoint = point;
                endSocket = null;

                if (Model.Begin.CanConnectTo(currentSocket?.SocketModel))
                {
                    endSocket = currentSocket;
                }
            }
        }

        #endregion
    }
}
