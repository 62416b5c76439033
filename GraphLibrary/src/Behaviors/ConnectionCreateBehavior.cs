/*
 * Drags a new connection out of a socket. StartDragging asks the start socket's model for a
 * connection, wraps it in a view model and adds it to the graph's Connections so it is drawn
 * during the drag. DragMouse hit-tests under the pointer for a socket, updates the view's hover
 * flags and moves the loose end. EndDragging commits the connection, hands it to the hosting graph
 * view when it is dropped on another graph entity, or removes it; CancelDragging removes it
 * outright. The view's IsDragging flag gates every step, so calls outside an active drag do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.Sockets;
using GraphLibrary.MVVM.Views;
using GraphLibrary.MVVM.Views.Sockets;
using BelraLor;
using BelraLor.Graph;

namespace GraphLibrary.Behaviors
{
    internal class ConnectionCreateBehavior : Behavior
    {
        /// <summary>
        /// Socket the drag began on, taken from the SocketView's DataContext; it is the fixed end
        /// and the reference for CanConnectTo checks.
        /// </summary>
        private readonly SocketViewModel startSocket;
        /// <summary>
        /// Pending connection view model; null until StartDragging, and reset to null only by
        /// CancelDragging.
        /// </summary>
        private ConnectionViewModel creatingConnection;

        public ConnectionCreateBehavior(GraphView view, SocketView socketView)
            : base(view)
        {
            if (socketView == null)
                throw new ArgumentNullException("socketView");

            // If the DataContext is not a SocketViewModel, this cast throws, so construction fails
            // before any drag starts.
            startSocket = (SocketViewModel)socketView.DataContext;
        }

        public override void StartDragging(MouseEventArgs e)
        {
            // Because of the IsDragging guard, a second StartDragging during an active drag does
            // nothing, so only one pending connection exists at a time.
            if (!view.IsDragging)
            {
                view.IsDragging = true;

                // The connection joins Connections at once so it renders while dragging; each
                // later exit path either commits it, releases it to the host, or removes it.
                Connection connection = startSocket.SocketModel.CreateConnection();
                creatingConnection = ConnectionViewModelFactory.CreateLinkViewModel((GraphViewModel)view.DataContext, connection);
                ((GraphViewModel)view.DataContext).Connections.Add(creatingConnection);

                Point mousePosition = e.GetPosition(view);
                // The first update passes the start socket itself; DragMouse later passes
                // whichever socket is under the pointer, or null.
                creatingConnection.UpdateCurrentPoint(mousePosition, startSocket);
            }
        }

        public override void DragMouse(MouseEventArgs e)
        {
            if (view.IsDragging)
            {
                Point mousePosition = e.GetPosition(view);
                // The hit test returns the topmost visual; walking up its parents finds the
                // enclosing SocketView, which is null over empty space or any non-socket element.
                HitTestResult result = VisualTreeHelper.HitTest(view, mousePosition);

                SocketView overSocket = (result == null) ? null : result.VisualHit.GetParentOfType<SocketView>();
                UpdateCursor(overSocket);

                creatingConnection.UpdateCurrentPoint(mousePosition, (SocketViewModel)overSocket?.DataContext);
            }
        }

        public override void EndDragging(MouseEventArgs e)
        {
            if (view.IsDragging)
            {
                // The hover flags are cleared before the final hit test, so no hover state is left
                // showing whatever the outcome.
                view.IsOverSocket = false;
                view.IsConnectingPossible = false;
                view.IsDragging = false;

                Point mousePosition = e.GetPosition(view);
                HitTestResult result = VisualTreeHelper.HitTest(view, mousePosition);

                SocketView overSocket = (result == null) ? null : result.VisualHit.GetParentOfType<SocketView>();
                // The final update uses the drop position and socket, so IsCreated is read only
                // after the end point is settled.
                creatingConnection.UpdateCurrentPoint(mousePosition, (SocketViewModel)overSocket?.DataContext);

                if (creatingConnection.IsCreated)
                {
                    creatingConnection.CommitChanges();
                }
                else
                {
                    object entity;
                    // Not a completed connection: check whether the pointer is over some other
                    // graph entity; with None, the pending connection is cleared and dropped.
                    GraphEntityTypes itemType = view.GetGraphEntityType((Vector2)mousePosition, out entity);
                    if (itemType == GraphEntityTypes.None)
                    {
                        GraphViewModel viewModel = (GraphViewModel)view.DataContext;
                        viewModel.Connections.Remove(creatingConnection.Clear());
                    }
                    else
                    {
                        // Dropped on an entity: find the Win32 window hosting the
                        // CompoundGraphView, then the Windows Forms control owning that handle and
                        // its parent GraphView, which decides through ReleaseConnection whether to
                        // take the model; a false result discards the connection.
                        IntPtr hWnd = ((HwndSource)PresentationSource.FromDependencyObject(view.GetParentOfType<CompoundGraphView>())).Handle;
                        GraphLibrary.Views.GraphView graphView = (GraphLibrary.Views.GraphView)System.Windows.Forms.Control.FromChildHandle(hWnd).Parent;
                        if (!graphView.ReleaseConnection(creatingConnection.Model))
                        {
                            GraphViewModel viewModel = (GraphViewModel)view.DataContext;
                            viewModel.Connections.Remove(creatingConnection.Clear());
                        }
                    }
                }
            }
        }

        public override void CancelDragging()
        {
            // Cancelling resets the flags and clears and removes the pending connection from the
            // graph's Connections.
            if (view.IsDragging)
            {
                view.IsOverSocket = false;
                view.IsConnectingPossible = false;
                view.IsDragging = false;

                if (creatingConnection != null)
                {
                    GraphViewModel viewModel = (GraphViewModel)view.DataContext;
                    viewModel.Connections.Remove(creatingConnection.Clear());
                    creatingConnection = null;
                }
            }
        }

        /// <summary>
        /// Both flags are false with no socket or the start socket, both are true for a socket that
        /// CanConnectTo accepts, and any other socket gives IsOverSocket true with
        /// IsConnectingPossible false.
        /// </summary>
        private void UpdateCursor(SocketView socket)
        {
            if (socket != null)
            {
                SocketViewModel overSocket = (SocketViewModel)socket.DataContext;

                // This is a reference comparison: hovering back over the origin socket counts as
                // not being over a socket.
                if (overSocket == startSocket)
                {
                    view.IsOverSocket = false;
                    view.IsConnectingPossible = false;
                    return;
                }

                if (startSocket.CanConnectTo(overSocket))
                {
                    view.IsOverSocket = true;
                    view.IsConnectingPossible = true;
                }
                else
                {
                    view.IsOverSocket = true;
                    view.IsConnectingPossible = false;
                }
            }
            else
            {
                view.IsOverSocket = false;
                view.IsConnectingPossible = false;
            }
        }
    }
}
