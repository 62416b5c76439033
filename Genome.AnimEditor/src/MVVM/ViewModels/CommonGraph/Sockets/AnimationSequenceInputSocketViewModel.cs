/*
 * View-model for a graph input socket whose default value is a ShortName picked from a list.
 * SyncToModel copies the model's default into the DefaultValue property, and the editor changes
 * that property. CommitChanges compares it with the model again and, only if they differ, hands a
 * change command to the owning graph item. The model is changed only through that command.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using System.Collections.Generic;
    using System.Linq;
    using Genome.AnimEditor.Commands;
    using Genome.DataModel.CommonGraph.Sockets;
    using Genome.DataModel.ShortNames;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    [DataModelType(typeof(AnimationSequenceInputSocket))]
    public sealed class AnimationSequenceInputSocketViewModel : InputSocketViewModel
    {
        #region Fields

        /// <summary>
        /// The edited default value, which can differ from the model's value until CommitChanges
        /// runs; it stays null until a non-null value is assigned.
        /// </summary>
        private ShortName defaultValue;

        #endregion Fields

        #region Constructors

        public AnimationSequenceInputSocketViewModel(
            AnimationSequenceInputSocket socketModel, GraphItemViewModel owner) : base(socketModel, owner)
        { }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds the choices again on each enumeration: ShortName.None first, then every name from
        /// the shared ShortNameListManager, sorted by FullName.
        /// </summary>
        public IEnumerable<ShortName> AnimationPoseNames
        {
            get
            {
                yield return ShortName.None;
                IEnumerable<ShortName> items = ShortNameListManager.Instance.Names.OrderBy(item => item.FullName);
                foreach (ShortName item in items)
                {
                    yield return item;
                }
            }
        }

        private AnimationSequenceInputSocket SocketModel
        {
            get { return (AnimationSequenceInputSocket)base.SocketModel; }
        }

        public ShortName DefaultValue
        {
            get { return this.defaultValue; }
            set
            {
                // Null is ignored, so a null default from the model leaves the previous value in
                // place. An equal value raises no change notification.
                if (value != null && this.defaultValue != value)
                {
                    this.defaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        #endregion Properties

        #region Methods

        public override void SyncToModel()
        {
            base.SyncToModel();
            this.DefaultValue = this.SocketModel.DefaultValue;
        }

        public override void CommitChanges()
        {
            // Only a changed value produces a command, so committing an unedited socket adds
            // nothing to the owner's changes.
            if (this.SocketModel.DefaultValue != this.defaultValue)
            {
                Owner.CommitSocketChanges(
                    this,
                    new ChangeAnimationSequenceInputSocketDefaultValue(
                    this.SocketModel,
                    this.DefaultValue));
            }
            base.CommitChanges();
        }
        #endregion Methods
    }
}
