/*
 * Edits the three float components of a Vector3 socket default. SyncToModel copies the model's X,
 * Y and Z into the local defaultValue, and the view binds to the X, Y and Z properties.
 * CommitChanges compares the whole value with the model and, when they differ, sends a change
 * command through the owning node before the base commit.
 */
using Genome.AnimEditor.Commands;
using Genome.DataModel.CommonGraph.Sockets;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{

    [DataModelType(typeof(Vector3InputSocket))]
    public sealed class Vector3InputSocketViewModel : InputSocketViewModel
    {

        /// <summary>
        /// Local working copy of the default. It starts at Vector3.Zero until SyncToModel fills it,
        /// and the setters write its X, Y and Z.
        /// </summary>
        private readonly Vector3 defaultValue = Vector3.Zero;



        public Vector3InputSocketViewModel(Vector3InputSocket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        { }



        private Vector3InputSocket SocketModel
        {
            get { return (Vector3InputSocket)base.SocketModel; }
        }

        public float X
        {
            get { return defaultValue.X; }
            set {
                // float.Equals compares exactly, so assigning the same value again raises no
                // notification. It treats NaN as equal to NaN.
                if (!defaultValue.X.Equals(value))
                {
                    defaultValue.X = value;
                    OnPropertyChanged("X");
                }
            }
        }

        public float Y
        {
            get { return defaultValue.Y; }
            set
            {
                if (!defaultValue.Y.Equals(value))
                {
                    defaultValue.Y = value;
                    OnPropertyChanged("Y");
                }
            }
        }

        public float Z
        {
            get { return defaultValue.Z; }
            set
            {
                if (!defaultValue.Z.Equals(value))
                {
                    defaultValue.Z = value;
                    OnPropertyChanged("Z");
                }
            }
        }



        public override void SyncToModel()
        {
            base.SyncToModel();

            // Assigning through the properties rather than the field raises a notification for
            // each component that differs from the current working value.
            X = SocketModel.DefaultValue.X;
            Y = SocketModel.DefaultValue.Y;
            Z = SocketModel.DefaultValue.Z;
        }

        public override void CommitChanges()
        {
            // Here a single != test on the whole Vector3 decides whether to issue the command,
            // while the setters compare one component at a time with float.Equals.
            if (defaultValue != SocketModel.DefaultValue)
                Owner.CommitSocketChanges(this, new ChangeVector3InputSocketDefaultValueCommand(SocketModel, defaultValue));

            base.CommitChanges();
        }

    }

}
