/*
 * Grid overview of quests and quest states that mirrors the quest page of the same project. Its
 * HasChanges follows that page, and save and reload are handed to it. Closing never prompts,
 * because the data is saved with the quest page. GetOverviewItem maps a quest or quest-state view
 * model to its overview row, which is used for selection and for resolving field owners.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
	#region Imports

	using System;
	using System.Linq;
	using BelraLor.Attributes;
	using global::Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
	using global::Journal.JournalEditor.MVVM.ViewModels.Fields;
	using global::Journal.JournalEditor.MVVM.ViewModels.Project;

	#endregion

	[ModelType(typeof(JournalOverviewQuestContainer))]
	public sealed class JournalOverviewQuestPage : JournalAbstractDGPage
	{
		#region Properties

		/// <summary>
		/// Looked up again on every access among the container's open pages. Single throws unless
		/// exactly one quest page of this project is open, so this page depends on that quest page
		/// staying open.
		/// </summary>
		private JournalQuestPage QuestPage
		{
			get
			{
				return Owner.Items.Where(page => page.Project == Project)
					.Single(page => page is JournalQuestPage) as JournalQuestPage;
			}
		}

		public JournalOverviewQuestContainer Item { get; }

		public override JournalProject Project { get { 
			return Item.Owner; 
				}
		}

		public override JournalDGFilterContainer FilterContainer { get; }

		public override double MinRowHeight { get { return 40; } }

		public override bool ShowAddRow { get { return false; } }

		public override bool ShowHeaderColumn { get { return false; } }

		public override bool IsOverviewPage { get { return true; } }
		#endregion

		public JournalOverviewQuestPage(JournalPageContainer owner, JournalOverviewQuestContainer abstractItem) : base(owner, abstractItem)
		{
			Item = abstractItem;
			FilterContainer = new JournalDGFilterContainer(this, typeof(JournalOverviewQuest));
			// Copies the current state first, then subscribes so later changes on the quest page
			// flow into this page; the handler is never unsubscribed.
			HasChanges = QuestPage.HasChanges;
			QuestPage.PropertyChanged += (sender, e) => { if (e.PropertyName == "HasChanges") { HasChanges = (sender as JournalQuestPage).HasChanges; } };
		}

		public void SelectItem(AbstractJournalItemViewModel item)
		{
			SelectedItem = GetOverviewItem(item);
		}

		#region Overrides
		public override bool SaveDocument()
		{
			return QuestPage.SaveDocument();
		}

		// don't actually close the document because we only own a reference, which is saved with the corresponding quest
		public override bool CloseDocument()
		{
			return true;
		}

		public override bool ReloadDocument()
		{
			return QuestPage.ReloadDocument();
		}

		/// <summary>
		/// Reloads only the overview rows and takes HasChanges from the quest page instead of
		/// clearing it.
		/// </summary>
		protected override bool DoReloadDocument()
		{
			Item.Reload();
			HasChanges = QuestPage.HasChanges;
			return true;
		}

		/// <summary>
		/// Redirects a field's owner to the matching overview row; a null field yields null.
		/// </summary>
		protected override AbstractJournalItemViewModel GetFieldOwner(AbstractFieldViewModel field)
		{
			return GetOverviewItem(field?.AbstractOwner);
		}

		#endregion

		/// <summary>
		/// Matches by reference against each row's Quest or QuestState and returns the first hit;
		/// any other type, or null, yields null.
		/// </summary>
		private AbstractJournalItemViewModel GetOverviewItem(AbstractJournalItemViewModel item)
		{
			if (item is JournalQuest)
			{
				return Item.Items.FirstOrDefault(journalOverviewQuest => journalOverviewQuest.Quest == item);
			}
			if (item is JournalQuestState)
			{
				return Item.Items.FirstOrDefault(journalOverviewQuest => journalOverviewQuest.QuestState == item);
			}
			return null;
		}
	}

}
