/*
 * Container view model for journal objectives. It builds one JournalObjective per data-model
 * entry, sorted by name, and holds them in an ordered observable list. It keeps at most one editor
 * page reference. List changes mark that page as changed. OpenEditor reuses or opens the page, and
 * CloseEditor drops it only when closing succeeds. SearchFields passes the search to each
 * objective.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Objective
{
	public sealed class JournalObjectiveContainer : AbstractContainerItemViewModel
	{
		public JournalProject Owner { get; }

		public new EoCPlugin.JournalDataModel.JournalObjectiveContainer Model { get; }

		public ObservableOrderedList<JournalObjective> Items { get; }
		public JournalObjectivePage Page { get; private set; }

		public JournalObjectiveContainer(JournalProject owner, EoCPlugin.JournalDataModel.JournalObjectiveContainer model) : base(model)
		{
			Owner = owner;
			Model = model;

			// Sorted by Name before the list is built; the list is also given the item comparer.
			IOrderedEnumerable<JournalObjective> vmObjectives = model.Items.Values.Select((dmObjective) => new JournalObjective(this, dmObjective))
																				  .OrderBy((vmObjective) => vmObjective.Name);
			Items = new ObservableOrderedList<JournalObjective>(vmObjectives, new AbstractJournalItemComparer<JournalObjective>());
			// Only an open page is flagged; with no page the change is not recorded.
			Items.CollectionChanged += (sender, e) =>
			{
				if (Page != null) Page.HasChanges = true;
			};
		}

		/// <summary>
		/// Selects an already open page instead of opening a second one for the same container.
		/// </summary>
		public override bool OpenEditor()
		{
			if (Page != null)
			{
				Page.IsSelected = true;
				return true;
			}

			// The as-cast yields null on failure or on another page type. That path posts an error
			// and leaves Page null.
			Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalObjectivePage;
			if (Page == null)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage($"[{nameof(JournalObjectiveContainer)}] Failed to open editor tab for {Name}");
				return false;
			}

			return true;
		}

		public override bool CloseEditor()
		{
			// Keeps Page when ClosePage declines, so the same page is selected again on the next
			// OpenEditor.
			if (Page != null && Page.Owner.ClosePage(Page))
			{
				Page = null;
				return true;
			}

			return false;
		}

		public void Reload()
		{
			// Clears first, then adds new JournalObjective objects in name order rather than
			// reusing the previous ones.
			Items.Clear();
			IOrderedEnumerable<JournalObjective> vmObjectives = Model.Items.Values.Select((dmObjective) => new JournalObjective(this, dmObjective))
																				  .OrderBy((vmObjective) => vmObjective.Name);
			foreach (JournalObjective objective in vmObjectives) Items.Add(objective);
		}

		public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
		{
			// Iterates a ToList copy, so the search runs over a fixed snapshot of the items.
			Items.ToList().ForEach((journalObjective) =>
			{
				journalObjective.SearchFields(searchParameters, searchResult);
			});
		}
	}
}
