/*
 * Wraps one marker from the data model as an editable item, with one field wrapper for each value
 * the marker holds. Each wrapper is built with this item as its owner and with the matching model
 * value. The editor page and the project are not stored here; they are read through the owning
 * container. A field search checks the seven fields in a fixed order and appends each one that
 * matches to the shared result.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Marker;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using System.ComponentModel;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Marker
{
    public sealed class JournalMarker : AbstractJournalItemViewModel
    {
        #region Variables

        /// <summary>
        /// Browsable(false) keeps these back-references out of property grids, so only the field
        /// wrappers below show up for editing.
        /// </summary>
        [Browsable(false)]
        public JournalMarkerContainer Owner { get; }
        [Browsable(false)]
        public JournalDataModel.JournalMarker Model { get; }

        #endregion

        #region Fields

        public JournalMarkerKeyField MarkerID { get; }
        public JournalStringField MarkerLevel { get; }
        public JournalStringField MarkerTargetObjectUUID { get; }
        public JournalTranslatedStringField DisplayText { get; }
        public JournalEnumerationField MarkerTargetObjectType { get; }
        public JournalEnumerationField MarkerBroadcast { get; }
        public JournalEnumerationField MarkerIcon { get; }

        #endregion

        /// <summary>
        /// A marker has no page of its own. It reports its container's page, which is null while
        /// the container's editor is closed.
        /// </summary>
        public override JournalAbstractPage AbstractPage => Owner.Page;
        public override JournalProject Project => Owner.Owner;

        #region Construction

        /// <summary>
        /// The model goes to the base class and is also stored in Model. Every field wrapper
        /// receives this instance, so edits can find their way back to the item, its page and its
        /// project.
        /// </summary>
        public JournalMarker(JournalMarkerContainer owner, JournalDataModel.JournalMarker model) : base(model)
        {
            Owner = owner;
            Model = model;

            MarkerID = new JournalMarkerKeyField(this, model.MarkerID);
            MarkerLevel = new JournalStringField(this, model.MarkerLevel);
            MarkerTargetObjectUUID = new JournalStringField(this, model.MarkerTargetObjectUUID);
            DisplayText = new JournalTranslatedStringField(this, model.DisplayText);
            MarkerTargetObjectType = new JournalEnumerationField(this, model.MarkerTargetObjectType);
            MarkerBroadcast = new JournalEnumerationField(this, model.MarkerBroadcast);
            MarkerIcon = new JournalEnumerationField(this, model.MarkerIcon);
        }

        #endregion

        #region Fields

        /// <summary>
        /// The result is shared with the searches of other items, so this method only appends to
        /// it. The order of the checks decides where a marker's matching fields appear among the
        /// results.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (MarkerID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerID);
            }
            if (MarkerLevel.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerLevel);
            }
            if (MarkerTargetObjectUUID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerTargetObjectUUID);
            }
            if (DisplayText.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(DisplayText);
            }
            if (MarkerTargetObjectType.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerTargetObjectType);
            }
            if (MarkerBroadcast.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerBroadcast);
            }
            if (MarkerIcon.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(MarkerIcon);
            }
        }

        #endregion
    }
}
