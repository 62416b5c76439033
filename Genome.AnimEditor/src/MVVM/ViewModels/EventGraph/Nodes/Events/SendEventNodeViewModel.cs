/*
 * View-model for an event-graph node that names a SendEvent. The model's event is loaded into
 * EventValue during InitializeFromModel and SyncToModel. The editor chooses from SendEvents.
 * CommitChanges pushes a change command through the document's command stack when the choice
 * differs from the model.
 */
using System.Collections.Generic;
using System.Linq;
using Genome.AnimEditor.Commands;
using Genome.DataModel;
using Genome.DataModel.EventGraph.Links;
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.Events;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;
using UiLibrary.Commands;
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Events
{
    [DataModelType(typeof(SendEventNode))]
    public sealed class SendEventNodeViewModel : GraphItemViewModel
    {


        #region Fields

        /// <summary>
        /// The selected send event; it stays null until a non-null value is assigned.
        /// </summary>
        private SendEvent eventValue;

        #endregion Fields

        #region Constructors

        public SendEventNodeViewModel(GraphViewModel graphViewModel, GraphItem sendEventNode)
            : base(graphViewModel, sendEventNode)
        {
        }

        #endregion Constructors

        #region Properties

        public SendEvent EventValue
        {
            get { return this.eventValue; }
            set
            {
                // Null is ignored, so loading a null model value keeps the current selection.
                if (value != null && this.eventValue != value)
                {
                    this.eventValue = value;
                    OnPropertyChanged("EventValue");
                }
            }
        }

        public IEnumerable<SendEvent> SendEvents
        {
            get
            {
                yield return SendEvent.None;
                // Lists only SendEvent entries from the event manager, sorted by Name, after
                // SendEvent.None. The list is rebuilt on every enumeration.
                foreach (SendEvent e in EventManager.Instance.Events.Events.OfType<SendEvent>().OrderBy(e => e.Name))
                {
                    yield return e;
                }
            }
        }

        /// <summary>
        /// Hides the base property so callers get the concrete SendEventNode.
        /// </summary>
        public new SendEventNode GraphItemModel
        {
            get { return (SendEventNode)base.GraphItemModel; }
        }

        #endregion Properties

        #region Methods

        public override void SyncToModel()
        {
            base.SyncToModel();
            EventValue = (SendEvent)GraphItemModel.EventValue;
        }

        protected override void InitializeFromModel()
        {
            // EventValue is set before base.InitializeFromModel runs, the reverse of the
            // gameplay-event node's order. Any base code that reads EventValue during
            // initialization would therefore see the model's event. The cast throws if the model
            // holds another event type.
            EventValue = (SendEvent)GraphItemModel.EventValue;
            base.InitializeFromModel();
        }

        public override void CommitChanges()
        {
            // Only a changed choice produces a command, so an unedited node adds nothing to the
            // document's command stack.
            if (GraphItemModel.EventValue != EventValue)
            {
                GraphViewModel.Document.Commands.Do(
                    new ChangeSendEventNodeEventValueCommand(GraphItemModel, EventValue));
            }

            base.CommitChanges();
        }
        #endregion Methods
    }

}
