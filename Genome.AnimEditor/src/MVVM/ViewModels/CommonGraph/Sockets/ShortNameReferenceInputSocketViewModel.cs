/*
 * View-model for an input socket whose default is a ShortNameReference. SyncToModel copies the
 * model's default into DefaultValue, which the editor binds to and picks from the
 * ShortNameReferences list. CommitChanges sends a change command to the owning graph item only
 * when the edited reference differs from the model's, then runs the base commit.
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

    /// <summary>
    /// This class is for graphs made for ShortNameReferences.
    /// </summary>

    [DataModelType(typeof(ShortNameReferenceInputSocket))]
    public sealed class ShortNameReferenceInputSocketViewModel : InputSocketViewModel
    {
        #region Fields

        /// <summary>
        /// The edited reference; it stays null until a non-null value is assigned.
        /// </summary>
        private ShortNameReference defaultValue;

        #endregion Fields

        #region Constructors

        public ShortNameReferenceInputSocketViewModel(
            ShortNameReferenceInputSocket socketModel, GraphItemViewModel owner) : base(socketModel, owner)
        { }

        #endregion Constructors

        #region Properties

        public IEnumerable<ShortNameReference> ShortNameReferences
        {
            get
            {
                // ShortNameReference.None is always offered first, followed by the manager's
                // uncategorized names sorted by Name. The list is rebuilt on every enumeration, so
                // later additions to the manager appear.
                yield return ShortNameReference.None;
                IEnumerable<ShortNameReference> items = ShortNameListManager.Instance.UncategorizedNames.OrderBy(item => item.Name);
                foreach (ShortNameReference item in items)
                {
                    yield return item;
                }
            }
        }

        private ShortNameReferenceInputSocket SocketModel
        {
            get { return (ShortNameReferenceInputSocket)base.SocketModel; }
        }

        public ShortNameReference DefaultValue
        {
            get { return this.defaultValue; }
            set
            {
                // Null is rejected, so a null model default leaves the previous selection in
                // place. An equal value raises no notification.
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
            // Without this check an unchanged socket would still produce a command on every
            // commit.
            if (this.SocketModel.DefaultValue != this.defaultValue)
            {
                Owner.CommitSocketChanges(
                    this,
                    new ChangeShortNameReferenceInputSocketDefaultValue(
                    this.SocketModel,
                    this.DefaultValue));
            }

            base.CommitChanges();
        }
        #endregion Methods
    }

}
