/*
 * Exposes one graph socket model to the UI: its name, a tooltip built from its description,
 * connection state and highlight, plus the connection view models attached to it. SyncToModel
 * copies the name and description and drops connection view models whose link is no longer in the
 * model; LinkViewModel adds them. IsConnected follows the Connections count through a
 * collection-changed handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor;
using BelraLor.Graph;

namespace GraphLibrary.MVVM.ViewModels.Sockets
{
    public abstract class SocketViewModel : AbstractViewModel
    {
        private string name = string.Empty;
	    private string toolTip;
	    private bool nameVisibility = true;
        private bool toolTipVisibility;
        private bool isConnected;
        private bool isHighlighted;
        public ObservableCollection<ConnectionViewModel> Connections { get; } = new ObservableCollection<ConnectionViewModel>();

        protected SocketViewModel(Socket socketModel, GraphItemViewModel owner)
        {
            if(socketModel == null) throw new ArgumentNullException("socketModel");
            if (owner == null) throw new ArgumentNullException("owner");
            SocketModel = socketModel;
            Owner = owner;            
            // The sync runs before the handler is attached, while Connections is still empty. Its
            // removal step therefore has nothing to do, and IsConnected starts false.
            SyncToModel();
            Connections.CollectionChanged += (sender, args) => { IsConnected = Connections.Count != 0; };
        }

        public Socket SocketModel { get; }
        public GraphItemViewModel Owner { get; }

        public string Name
        {
            get { return name; }
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                    // A null, empty or whitespace name hides the label.
                    NameVisibility = !string.IsNullOrWhiteSpace(name);
                }
            }
        }

        public bool NameVisibility
        {
            get { return nameVisibility; }
            set
            {
                if (nameVisibility != value)
                {
                    nameVisibility = value;
                    OnPropertyChanged("NameVisibility");
                }
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                if (value != toolTip)
                {
                    toolTip = value;
                    OnPropertyChanged("ToolTip");
                    ToolTipVisibility = !string.IsNullOrWhiteSpace(toolTip);
                }
            }
        }

        public bool ToolTipVisibility
        {
            get { return toolTipVisibility; }
            set
            {
                if (toolTipVisibility != value)
                {
                    toolTipVisibility = value;
                    OnPropertyChanged("ToolTipVisibility");
                }
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                    OnPropertyChanged("IsConnected");
                    // IsNotConnected is computed from IsConnected, so its change is announced
                    // together with it.
                    OnPropertyChanged("IsNotConnected");
                }
            }
        }

        public bool IsHighlighted
        {
            get { return isHighlighted; }
            set
            {
                if (isHighlighted == value) return;
                isHighlighted = value;
                OnPropertyChanged("IsHighlighted");
            }
        }

        public bool IsNotConnected
        {
            get { return !IsConnected; }
        }

        /// <summary>
        /// Write-only. A non-null value replaces the tooltip with the model description, a line
        /// break and "Current Value = " followed by the value. Null leaves the tooltip unchanged,
        /// and the next SyncToModel restores the plain description.
        /// </summary>
        public string CurrentValue
        {
            set
            {
                if (value != null)
                {
                    ToolTip = string.Format("{0}{1}Current Value = {2}", SocketModel.Description, Environment.NewLine, value);
                }
            }
        }

        public void UpdateHighlight()
        {
            // True when at least one attached connection is highlighted, and false for a socket
            // with no connections.
            IsHighlighted = Connections.Any(connectionViewModel => connectionViewModel.IsHighlighted);
        }

        /// <summary>
        /// Removes connection view models whose Model is missing from the socket model's
        /// Connections. The ToList snapshot is needed because removing from Connections while
        /// enumerating it would throw. New connections are not added here.
        /// </summary>
        public virtual void SyncToModel()
        {
            Name = SocketModel.Name;
            ToolTip = SocketModel.Description;
            // removed connections
            Connections.Where(con => !SocketModel.Connections.Contains(con.Model)).ToList().ForEach(con => Connections.Remove(con));
        }

        public virtual void CommitChanges()
        {
        }

        public bool CanConnectTo(SocketViewModel otherSocketViewModel)
        {
            // Delegates to the model sockets. The ?? false covers a null SocketModel, and a null
            // other view model passes null to the model's check.
            return SocketModel?.CanConnectTo(otherSocketViewModel?.SocketModel) ?? false;
        }
    }
}
