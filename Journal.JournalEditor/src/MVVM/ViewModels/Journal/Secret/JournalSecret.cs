/*
 * View model for one secret, held by a JournalSecretContainer, from which it takes its page and
 * project. The constructor wraps the data model's ID, marker ID, title, description and broadcast
 * level in field view models. The field search checks all five and appends each match once to the
 * shared result.
 */
using System.ComponentModel;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Secret;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;


namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Secret
{
    public sealed class JournalSecret : AbstractJournalItemViewModel
    {
        [Browsable(false)]
        public JournalSecretContainer Owner { get; }

        [Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalSecret Model { get; }

        /// <summary>
        /// Null whenever the owning container has no editor page open.
        /// </summary>
        public override JournalAbstractPage AbstractPage { get => Owner.Page; }

        public override JournalProject Project => Owner.Owner;

        public JournalSecret(JournalSecretContainer owner, EoCPlugin.JournalDataModel.JournalSecret model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            SecretID = new JournalSecretKeyField(this, model.SecretID);
            SecretMarkerID = new JournalMarkerIdField(this, model.SecretMarkerID);
            SecretTitle = new JournalTranslatedStringField(this, model.SecretTitle);
            Description = new JournalTranslatedStringField(this, model.Description);
            // The broadcast level is edited through a general enumeration field.
            BroadcastLevel = new JournalEnumerationField(this, model.BroadcastLevel);
        }

        /// <summary>
        /// Matches are appended in this order: ID, title, description, marker ID, broadcast level.
        /// That differs from the order in which the fields are constructed.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (SecretID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(SecretID);
            }

            if (SecretTitle.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(SecretTitle);
            }

            if (Description.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(Description);
            }

            if (SecretMarkerID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(SecretMarkerID);
            }

            if (BroadcastLevel.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(BroadcastLevel);
            }
        }

        public JournalSecretKeyField SecretID { get; }

        public JournalTranslatedStringField SecretTitle { get; }

        public JournalTranslatedStringField Description { get; }

        public JournalMarkerIdField SecretMarkerID { get; }

        public JournalEnumerationField BroadcastLevel { get; }
    }
}
