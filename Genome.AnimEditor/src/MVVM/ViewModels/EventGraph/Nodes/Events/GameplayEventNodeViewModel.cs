/*
 * View-model for an event-graph node that names a GameplayEvent. InitializeFromModel and
 * SyncToModel both load the model's event into EventValue. The editor chooses from GameplayEvents.
 * CommitChanges runs a change command on the document's command stack when the choice differs from
 * the model. Changes therefore go through Document.Commands, not through a socket owner.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Events
{
    using System.Collections.Generic;
    using System.Linq;
    using Genome.AnimEditor.Commands;
    using Genome.DataModel;
    using Genome.DataModel.EventGraph.Nodes.Events;
    using Genome.DataModel.Events;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    [DataModelType(typeof(GameplayEventNode))]
    public sealed class GameplayEventNodeViewModel : GraphItemViewModel
    {
        #region Fields

        /// <summary>
        /// The selected event; it stays null until a non-null value is assigned.
        /// </summary>
        private GameplayEvent eventValue;

        #endregion Fields

        #region Constructors

        public GameplayEventNodeViewModel(GraphViewModel graphViewModel, GraphItem gameplayEventNode)
            : base(graphViewModel, gameplayEventNode)
        { }

        #endregion Constructors

        #region Properties

        public IEnumerable<GameplayEvent> GameplayEvents
        {
            get
            {
                yield return GameplayEvent.None;
                // Only GameplayEvent entries from the event manager are listed, sorted by Name,
                // after the GameplayEvent.None entry.
                foreach (GameplayEvent e in EventManager.Instance.Events.Events.OfType<GameplayEvent>().OrderBy(e => e.Name))
                {
                    yield return e;
                }
            }
        }

        /// <summary>
        /// Hides the base property with the concrete node type so callers get GameplayEventNode
        /// without casting.
        /// </summary>
        public new GameplayEventNode GraphItemModel
        {
            get { return (GameplayEventNode)base.GraphItemModel; }
        }

        public GameplayEvent EventValue
        {
            get{ return this.eventValue; }
            set
            {
                if (value != null && this.eventValue != value)
                {
                    this.eventValue = value;
                    OnPropertyChanged("EventValue");
                }
            }
        }

        #endregion Properties

        #region Methods

        public override void SyncToModel()
        {
            base.SyncToModel();
            // The explicit cast throws if the model's event is some other event type. A null
            // passes the cast, but the setter then keeps the old value.
            this.EventValue = (GameplayEvent)this.GraphItemModel.EventValue;
        }

        public override void CommitChanges()
        {
            if (this.GraphItemModel.EventValue != this.EventValue)
            {
                // Runs the change through the document's command stack so the edit is recorded
                // there.
                this.GraphViewModel.Document.Commands.Do(
                    new ChangeGameplayEventNodeEventValueCommand(this.GraphItemModel, this.EventValue));
            }
 	        base.CommitChanges();
        }

        protected override void InitializeFromModel()
        {
            // The base initialization runs first, then the event is loaded.
            base.InitializeFromModel();

            this.EventValue = (GameplayEvent)this.GraphItemModel.EventValue;
        }

        #endregion Methods
    }
}
