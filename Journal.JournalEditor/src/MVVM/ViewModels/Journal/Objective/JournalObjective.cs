/*
 * Wraps one objective data-model record in an editor view model. The constructor builds one field
 * view model per stored value (ID, description, priority, markers), and passes this item to each
 * field as its parent. Search reports whichever of those fields match. Page and project are not
 * stored here; they are resolved through the owning container.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Objective
{
    public sealed class JournalObjective : AbstractJournalItemViewModel
    {
        #region External API

        [System.ComponentModel.Browsable(false)]
        public JournalObjectiveContainer Owner { get; }

        [System.ComponentModel.Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalObjective Model { get; }

        /// <summary>
        /// Read on every access through the container, so the owner passed to the constructor must
        /// not be null.
        /// </summary>
        public override JournalAbstractPage AbstractPage => Owner.Page;

        /// <summary>
        /// The container's own owner is the project itself, so there is one hop fewer than for a
        /// quest state.
        /// </summary>
        public override JournalProject Project => Owner.Owner;

        #endregion

        #region Constructors

        public JournalObjective(JournalObjectiveContainer owner, EoCPlugin.JournalDataModel.JournalObjective model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            // Each field gets this item and the matching data-model value, so edits made through a
            // field apply to that model value.
            this.ObjectiveID = new JournalObjectiveKeyField(this, model.ObjectiveID);
            this.Description = new JournalTranslatedStringField(this, model.Description);
            this.Priority = new JournalIntegerField(this, model.Priority);
            this.Markers = new JournalMarkerListField(this, model.Markers);
        }

        #endregion

        /// <summary>
        /// Appends to the shared result without clearing it, so one result can collect matches from
        /// many items; the fields are tested in a fixed order.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (ObjectiveID.ContainedInSearch(searchParameters)) searchResult.Fields.Add(ObjectiveID);
            if (Description.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Description);
            if (Priority.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Priority);
            if (Markers.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Markers);
        }

        #region Journal fields

        public JournalObjectiveKeyField ObjectiveID { get; }

        public JournalTranslatedStringField Description { get; }

        public JournalIntegerField Priority { get; }

        public JournalMarkerListField Markers { get; }

        #endregion
    }
}
