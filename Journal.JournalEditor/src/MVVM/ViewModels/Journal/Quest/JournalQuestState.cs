/*
 * Wraps one quest-state data-model record in an editor view model with one field view model per
 * stored value. Properties are grouped and ordered for a property grid by their category and order
 * attributes. One rule links the fields: the value of MysteryAction decides whether Description,
 * MysteryDescription or both can be edited. That rule is applied once during construction, and
 * again on each later change to MysteryAction.Value, which arrives through a weak PropertyChanged
 * subscription. Because the subscription is weak, the field does not keep this state alive.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Editors;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using AlnoTix;
using System;
using System.ComponentModel;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest
{
    /// <summary>
    /// These group names must match the Category strings on the properties exactly; a property
    /// whose category is not listed here is not placed by this ordering.
    /// </summary>
    [CategoryOrder("Quest State", 0)]
    [CategoryOrder("Mysteries", 1)]
    [CategoryOrder("Rewards", 2)]
    [CategoryOrder("Meta", 3)]
    [CategoryOrder("DEPRECATED", 4)]
    public sealed class JournalQuestState : AbstractExplodableItemViewModel, IWeakEventListener
    {
        #region External API

        [Browsable(false)]
        public JournalQuestStateContainer Owner { get; }

        [Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalQuestState Model { get; }

        public override JournalAbstractPage AbstractPage => Owner.Page;

        /// <summary>
        /// The container's owner is the quest, and the project comes from that quest.
        /// </summary>
        public override JournalProject Project => Owner.Owner.Project;

        #endregion

        #region Constructors

        public JournalQuestState(JournalQuestStateContainer owner, EoCPlugin.JournalDataModel.JournalQuestState model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            this.StatusId = new JournalQuestStateKeyField(this, model.StatusId);
            this.Achievement = new JournalStringField(this, model.Achievement);
            this.Description = new JournalTranslatedStringField(this, model.Description);
            this.MysteryDescription = new JournalTranslatedStringField(this, model.MysteryDescription);
            this.Act = new JournalIntegerField(this, model.Act);
            this.Gain = new JournalIntegerField(this, model.Gain);
            this.ReputationGain = new JournalIntegerField(this, model.ReputationGain);
            this.RewardTreasureTables = new JournalTreasureTableListField(this, model.RewardTreasureTables);
            this.RewardOptionalTreasureTables = new JournalTreasureTableListField(this, model.RewardOptionalTreasureTables);
            this.RewardTreasureLevel = new JournalIntegerField(this, model.RewardTreasureLevel);
            this.RewardTreasureOptionalCount = new JournalIntegerField(this, model.RewardTreasureOptionalCount);
            this.ActivateMarkers = new JournalMarkerListField(this, model.ActivateMarkers);
            this.RemoveMarkers = new JournalMarkerListField(this, model.RemoveMarkers);
            this.MysteryID = new JournalMysteryIdField(this, model.MysteryID);
            this.MysteryAction = new JournalEnumerationField(this, model.MysteryAction);
            this.SubQuests = new JournalQuestListField(this, model.SubQuests);
            this.ObjectiveID = new JournalObjectiveIdField(this, model.ObjectiveID);
            this.StatsTriggerGUID = new JournalStatTriggerGuidField(this, model.StatsTriggerGUID);
            this.Comment = new JournalStringField(this, model.Comment);

            // Runs after all fields exist, because it writes to Description and
            // MysteryDescription. It also runs before the subscription, because the listener only
            // sees later changes and the enabled flags would otherwise start out unset.
            HandleMysteryActionChanged(MysteryAction.Value);

            // Registers only for the Value property; the listener check below compares against the
            // same name as a literal string.
            PropertyChangedEventManager.AddListener(MysteryAction, this, nameof(JournalEnumerationField.Value));
        }

        #endregion

        /// <summary>
        /// Hands the request to the owning quest, and returns whatever that quest reports.
        /// </summary>
        public override bool OpenEditor()
        {
            return this.Owner.Owner.OpenInEditor(this);
        }

        /// <summary>
        /// Tests every field, including the deprecated marker lists, in a fixed order, and appends
        /// each match to the shared result.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (StatusId.ContainedInSearch(searchParameters)) searchResult.Fields.Add(StatusId);
            if (Achievement.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Achievement);
            if (Description.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Description);
            if (MysteryDescription.ContainedInSearch(searchParameters)) searchResult.Fields.Add(MysteryDescription);
            if (ActivateMarkers.ContainedInSearch(searchParameters)) searchResult.Fields.Add(ActivateMarkers);
            if (RemoveMarkers.ContainedInSearch(searchParameters)) searchResult.Fields.Add(RemoveMarkers);
            if (Act.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Act);
            if (Gain.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Gain);
            if (ReputationGain.ContainedInSearch(searchParameters)) searchResult.Fields.Add(ReputationGain);
            if (RewardTreasureTables.ContainedInSearch(searchParameters)) searchResult.Fields.Add(RewardTreasureTables);
            if (RewardOptionalTreasureTables.ContainedInSearch(searchParameters)) searchResult.Fields.Add(RewardOptionalTreasureTables);
            if (RewardTreasureLevel.ContainedInSearch(searchParameters)) searchResult.Fields.Add(RewardTreasureLevel);
            if (RewardTreasureOptionalCount.ContainedInSearch(searchParameters)) searchResult.Fields.Add(RewardTreasureOptionalCount);
            if (MysteryID.ContainedInSearch(searchParameters)) searchResult.Fields.Add(MysteryID);
            if (MysteryAction.ContainedInSearch(searchParameters)) searchResult.Fields.Add(MysteryAction);
            if (SubQuests.ContainedInSearch(searchParameters)) searchResult.Fields.Add(SubQuests);
            if (ObjectiveID.ContainedInSearch(searchParameters)) searchResult.Fields.Add(ObjectiveID);
            if (StatsTriggerGUID.ContainedInSearch(searchParameters)) searchResult.Fields.Add(StatsTriggerGUID);
            if (Comment.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Comment);
        }

        #region IWeakEventListener

        /// <summary>
        /// Returns true only for a Value change raised by this state's own MysteryAction field. A
        /// different manager, sender, argument type or property name returns false and changes
        /// nothing.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(PropertyChangedEventManager))
            {
                return false;
            }

            // A Value change from any other enumeration field is refused here, even if it is
            // routed to this listener.
            if (!(sender is JournalEnumerationField field) || !ReferenceEquals(field, MysteryAction))
            {
                return false;
            }

            if (!(e is System.ComponentModel.PropertyChangedEventArgs pceArgs))
            {
                return false;
            }

            if (pceArgs.PropertyName != "Value")
            {
                return false;
            }

            // Reads the field's current value rather than anything in the event arguments.
            HandleMysteryActionChanged(field.Value);
            return true;
        }

        #endregion

        /// <summary>
        /// Maps the action value to which text can be edited. Values 0, 1 and 2 enable only
        /// Description, 3 and 4 enable only MysteryDescription, and 5 enables both. For example, a
        /// change from 0 to 3 disables Description and enables MysteryDescription.
        /// </summary>
        private void HandleMysteryActionChanged(uint mysteryActionValue)
        {
            switch (mysteryActionValue)
            {
                case 0:
                    Description.IsEnabled = true;
                    MysteryDescription.IsEnabled = false;
                    break;

                case 1:
                    Description.IsEnabled = true;
                    MysteryDescription.IsEnabled = false;
                    break;

                case 2:
                    Description.IsEnabled = true;
                    MysteryDescription.IsEnabled = false;

                    break;

                case 3:
                    Description.IsEnabled = false;
                    MysteryDescription.IsEnabled = true;
                    break;

                case 4:
                    Description.IsEnabled = false;
                    MysteryDescription.IsEnabled = true;
                    break;

                case 5:
                    Description.IsEnabled = true;
                    MysteryDescription.IsEnabled = true;
                    break;

                // Any other value posts an error and leaves both flags as they were; a change from
                // 3 to 7 keeps Description disabled.
                default:
                    // The message is tagged with ReceiveWeakEvent's name, whether it was reached
                    // from there or from the constructor.
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"[{nameof(JournalQuestState)}.{nameof(ReceiveWeakEvent)}] Unhandled enumeration value {mysteryActionValue}"
                    );
                    break;
            }
        }

        #region Quest State

        /// <summary>
        /// PropertyOrder values run from 0 to 18 across all categories; the grid orders properties
        /// within a group by these numbers.
        /// </summary>
        [PropertyOrder(0)]
        [Category("Quest State")]
        [ExplodeProperty]
        public JournalQuestStateKeyField StatusId { get; }

        [PropertyOrder(1)]
        [Category("Quest State")]
        [ExplodeProperty]
        public JournalStringField Achievement { get; }

        [PropertyOrder(2)]
        [Category("Quest State")]
        [Editor(typeof(JournalTranslatedStringFieldTypeEditor), typeof(JournalTranslatedStringFieldTypeEditor))]
        public JournalTranslatedStringField Description { get; }

        [PropertyOrder(3)]
        [Category("Quest State")]
        [Editor(typeof(JournalMultiLineStringFieldTypeEditor), typeof(JournalMultiLineStringFieldTypeEditor))]
        public JournalStringField Comment { get; }

        /// <summary>
        /// Listed under the DEPRECATED group, but still built from the model and still included in
        /// search.
        /// </summary>
        [PropertyOrder(4)]
        [Category("DEPRECATED")]
        [Editor(typeof(JournalMarkerListFieldTypeEditor), typeof(JournalMarkerListFieldTypeEditor))]
        public JournalMarkerListField ActivateMarkers { get; }

        [PropertyOrder(5)]
        [Category("DEPRECATED")]
        [Editor(typeof(JournalMarkerListFieldTypeEditor), typeof(JournalMarkerListFieldTypeEditor))]
        public JournalMarkerListField RemoveMarkers { get; }

        [PropertyOrder(6)]
        [Category("Quest State")]
        [ExplodeProperty]
        public JournalIntegerField Act { get; }

        [PropertyOrder(7)]
        [Category("Quest State")]
        [ExplodeProperty]
        public JournalIntegerField Gain { get; }

        [PropertyOrder(8)]
        [Category("Quest State")]
        [ExplodeProperty]
        public JournalIntegerField ReputationGain { get; }

        [PropertyOrder(9)]
        [Category("Quest State")]
        [Editor(typeof(JournalQuestListFieldTypeEditor), typeof(JournalQuestListFieldTypeEditor))]
        public JournalQuestListField SubQuests { get; }

        [PropertyOrder(10)]
        [Category("Quest State")]
        [Editor(typeof(JournalObjectiveIdFieldTypeEditor), typeof(JournalObjectiveIdFieldTypeEditor))]
        public JournalObjectiveIdField ObjectiveID { get; }

        [PropertyOrder(11)]
        [Category("Quest State")]
        [Editor(typeof(JournalStatTriggerGuidFieldTypeEditor), typeof(JournalStatTriggerGuidFieldTypeEditor))]
        public JournalStatTriggerGuidField StatsTriggerGUID { get; }

        #endregion

        #region Mysteries

        [PropertyOrder(12)]
        [Category("Mysteries")]
        [Editor(typeof(JournalMysteryIdFieldTypeEditor), typeof(JournalMysteryIdFieldTypeEditor))]
        public JournalMysteryIdField MysteryID { get; }

        /// <summary>
        /// Its Value changes are what drive the enabled state of Description and
        /// MysteryDescription.
        /// </summary>
        [PropertyOrder(13)]
        [Category("Mysteries")]
        [ExplodeProperty]
        public JournalEnumerationField MysteryAction { get; }

        /// <summary>
        /// Editable only when MysteryAction is 3, 4 or 5; otherwise it is disabled, but it is still
        /// shown and searched.
        /// </summary>
        [PropertyOrder(14)]
        [Category("Mysteries")]
        [Editor(typeof(JournalTranslatedStringFieldTypeEditor), typeof(JournalTranslatedStringFieldTypeEditor))]
        public JournalTranslatedStringField MysteryDescription { get; }

        #endregion

        #region Rewards

        [PropertyOrder(15)]
        [Category("Rewards")]
        [Editor(typeof(JournalTreasureTableListFieldTypeEditor), typeof(JournalTreasureTableListFieldTypeEditor))]
        public JournalTreasureTableListField RewardTreasureTables { get; }

        [PropertyOrder(16)]
        [Category("Rewards")]
        [Editor(typeof(JournalTreasureTableListFieldTypeEditor), typeof(JournalTreasureTableListFieldTypeEditor))]
        public JournalTreasureTableListField RewardOptionalTreasureTables { get; }

        [PropertyOrder(17)]
        [Category("Rewards")]
        [ExplodeProperty]
        public JournalIntegerField RewardTreasureLevel { get; }

        [PropertyOrder(18)]
        [Category("Rewards")]
        [ExplodeProperty]
        public JournalIntegerField RewardTreasureOptionalCount { get; }

        #endregion
    }
}
