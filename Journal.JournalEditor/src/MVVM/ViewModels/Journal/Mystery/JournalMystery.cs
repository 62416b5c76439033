/*
 * Holds the view models for journal mysteries. JournalMysteryContainer builds one JournalMystery
 * per data-model entry, sorted by name. It keeps them in an ordered observable list and holds the
 * single editor page reference. Each JournalMystery reaches that page and the project back through
 * its container. Changes to the list mark an open page as changed. OpenEditor and CloseEditor
 * manage the page reference, and SearchFields runs from the container into each mystery's four
 * fields. Reload discards the current view models and rebuilds them from the model.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery
{
	/// <summary>
	/// Wraps one mystery. Its four fields are created in the constructor from the matching model
	/// parts, with this as owner, so their page and project come from the container.
	/// </summary>
	public sealed class JournalMystery : AbstractJournalItemViewModel
	{
		[Browsable(false)]
		public JournalMysteryContainer Owner { get; }

		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalMystery Model { get; }

		/// <summary>
		/// Null while the container has no editor page open; field edits then skip the page flag.
		/// </summary>
		public override JournalAbstractPage AbstractPage => Owner.Page;

		public override JournalProject Project => Owner.Owner;

		public JournalMystery(JournalMysteryContainer owner, EoCPlugin.JournalDataModel.JournalMystery model) : base(model)
		{
			Owner = owner;
			Model = model;

			MysteryID = new Fields.Mystery.JournalMysteryKeyField(this, model.MysteryID);
			Title = new Fields.JournalTranslatedStringField(this, model.Title);
			ClosedDescription = new Fields.JournalTranslatedStringField(this, model.ClosedDescription);
			OpeningQuestion = new Fields.JournalTranslatedStringField(this, model.OpeningQuestion);
		}

		/// <summary>
		/// Checks the four fields in a fixed order and appends each match, so results run ID,
		/// title, closed description, then opening question.
		/// </summary>
		public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
		{
			if (MysteryID.ContainedInSearch(searchParameters)) searchResult.Fields.Add(MysteryID);
			if (Title.ContainedInSearch(searchParameters)) searchResult.Fields.Add(Title);
			if (ClosedDescription.ContainedInSearch(searchParameters)) searchResult.Fields.Add(ClosedDescription);
			if (OpeningQuestion.ContainedInSearch(searchParameters)) searchResult.Fields.Add(OpeningQuestion);
		}

		public Fields.Mystery.JournalMysteryKeyField MysteryID { get; }

		public Fields.JournalTranslatedStringField Title { get; }
		public Fields.JournalTranslatedStringField ClosedDescription { get; }
		public Fields.JournalTranslatedStringField OpeningQuestion { get; }
	}

	public sealed class JournalMysteryContainer : AbstractContainerItemViewModel
	{
		public JournalProject Owner { get; }

		public new EoCPlugin.JournalDataModel.JournalMysteryContainer Model { get; }

		public ObservableOrderedList<JournalMystery> Items { get; }
		public JournalMysteryPage Page { get; private set; }

		public JournalMysteryContainer(JournalProject owner, EoCPlugin.JournalDataModel.JournalMysteryContainer model) : base(model)
		{
			Owner = owner;
			Model = model;

			// Sorted by Name before the list is built; the list is also given the item comparer.
			IOrderedEnumerable<JournalMystery> vmMysteries = model.Items.Values.Select((dmMystery) => new JournalMystery(this, dmMystery))
																			   .OrderBy((vmMystery) => vmMystery.Name);
			Items = new ObservableOrderedList<JournalMystery>(vmMysteries, new AbstractJournalItemComparer<JournalMystery>());
			// Any list change marks the page as changed, but only while an editor page is open.
			Items.CollectionChanged += (sender, e) =>
			{
				if (Page != null) Page.HasChanges = true;
			};
		}

		/// <summary>
		/// An open page is reused by selecting it. Otherwise the page collection reached through
		/// the project's owner chain is asked to open one. The as-cast yields null on failure or on
		/// another page type. In that case an error is posted, Page stays null and false is
		/// returned.
		/// </summary>
		public override bool OpenEditor()
		{
			if (Page != null)
			{
				Page.IsSelected = true;
				return true;
			}

			Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalMysteryPage;
			if (Page == null)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage($"[{nameof(JournalMysteryContainer)}] Failed to open editor tab for {Name}");
				return false;
			}

			return true;
		}

		public override bool CloseEditor()
		{
			// Page is cleared only when its owner agrees to close it. If ClosePage returns false
			// the reference is kept, so a later OpenEditor selects the same page again.
			if (Page != null && Page.Owner.ClosePage(Page))
			{
				Page = null;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Creates new JournalMystery objects from Model.Items in name order instead of reusing the
		/// old ones, so references to earlier items no longer belong to the list.
		/// </summary>
		public void Reload()
		{
			Items.Clear();
			IOrderedEnumerable<JournalMystery> vmMysteries = Model.Items.Values.Select((dmMystery) => new JournalMystery(this, dmMystery))
																			   .OrderBy((vmMystery) => vmMystery.Name);
			foreach (JournalMystery mystery in vmMysteries) Items.Add(mystery);
		}

		public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
		{
			// Iterates a ToList copy, so the search runs over a fixed snapshot of the items.
			Items.ToList().ForEach((journalMystery) =>
			{
				journalMystery.SearchFields(searchParameters, searchResult);
			});
		}
	}
}
