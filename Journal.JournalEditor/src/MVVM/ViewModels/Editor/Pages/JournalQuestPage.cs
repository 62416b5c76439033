/*
 * Tree page for quests grouped by category, together with their quest states. Add and remove
 * commands change the data model first, then the view-model collections, and then update selection
 * and tree expansion. The page tracks the selected quest and quest state, and its setters deselect
 * the previous item. Save and reload go through the project model's quest definitions. Closing
 * first closes the overview page, which depends on this page being open.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
	#region Imports

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using AlnoTix;
	using BelraLor.Attributes;
	using BelraLor.Commands;
	using global::Journal.JournalEditor.MVVM.ViewModels;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
	using global::Journal.JournalEditor.MVVM.ViewModels.Project;
	#endregion

	[ModelType(typeof(JournalDummyQuestCategoryContainer))]
	public sealed class JournalQuestPage : JournalAbstractPage
	{
		#region Properties

		public JournalDummyQuestCategoryContainer Item { get; }

		public override JournalProject Project { get { return Item.Owner; } }

		#endregion

		#region Commands

		/// <summary>
		/// The quest is removed from its own container's model by key, then from that container's
		/// rows. If it was the selected quest, both selections are cleared so no state of the
		/// removed quest stays selected.
		/// </summary>
		public ICommand RemoveQuestCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalQuest) != null)
					{
						var item = obj as JournalQuest;
						if (item.Owner.Model.Items.Remove(item.Id.Key))
						{
							if (item.Owner.Items.Remove(item))
							{
								if (SelectedQuest == item)
								{
									SelectedQuest = null;
									SelectedQuestState = null;
								}
							}
							else
							{
								ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuestPage] Something went wrong while deleting quest {item.Id.Key}!");
							}
						}
						else
						{
							ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuestPage] Failed to delete quest {item.Id.Key}! It does not exist in the DataModel!");
						}
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] RemoveQuestCommand invoked with an invalid parameter!");
					}
				});
			}
		}

		/// <summary>
		/// Same two-step removal for a quest state; only the state selection is cleared, and the
		/// selected quest stays.
		/// </summary>
		public ICommand RemoveQuestStateCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalQuestState) != null)
					{
						var item = obj as JournalQuestState;
						if (item.Owner.Model.Items.Remove(item.StatusId.Key))
						{
							if (item.Owner.Items.Remove(item))
							{
								if (SelectedQuestState == item)
								{
									SelectedQuestState = null;
								}
							}
							else
							{
								ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuestPage] Something went wrong while deleting quest state {item.StatusId.Key}!");
							}
						}
						else
						{
							ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuestPage] Failed to delete quest state {item.StatusId.Key}! It does not exist in the DataModel!");
						}
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] RemoveQuestStateCommand invoked with an invalid parameter!");
					}
				});
			}
		}

		/// <summary>
		/// The parameter must be a quest container. The index comes from the model two levels up,
		/// and the placeholder ID is checked against quest IDs from every category there, so new
		/// quest IDs are unique across all categories and not just within this one.
		/// </summary>
		public ICommand AddQuestCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalQuestContainer) != null)
					{
						var item = obj as JournalQuestContainer;
						var newQuest = new EoCPlugin.JournalDataModel.JournalQuest(item.Owner.Owner.Model.NextQuestIndex, item.Model);
						var allQuestIds = new HashSet<string>();
						item.Owner.Owner.Items.ToList().ForEach(category =>
						{
							category.Container.Model.Items.Keys.ToList().ForEach(questId =>
							{
								allQuestIds.Add(questId);
							});
						});

						var candidateId = String.Empty;
						var placeholderIndex = 0U;
						do
						{
							// For example, if NewQuest_000 exists in any category, NewQuest_001 is
							// tried next; the scan stops after NewQuest_999.
							candidateId = String.Format("NewQuest_{0}", placeholderIndex.ToString("D3"));
							if (!allQuestIds.Contains(candidateId))
							{
								newQuest.Id.Value = candidateId;
								break;
							}

							placeholderIndex++;

						} while (placeholderIndex < 1000);

						// The quest takes the category ID of the category that owns the target
						// container.
						newQuest.CategoryId.Value = item.Owner.CategoryID.Value;

						if (!item.Model.AddQuest(newQuest))
						{
							ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] Failed to add a new quest! Are all placeholder keys in use?");
							return;
						}

						var newItem = new JournalQuest(item, newQuest);
						item.Items.Add(newItem);
						// Selects the new quest, expands its container and category so the node is
						// visible, then opens its editor.
						newItem.IsSelected = true;
						newItem.Owner.IsExpanded = newItem.Owner.Owner.IsExpanded = true;
						newItem.OpenEditor();
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] Failed to add a quest because AddQuestCommand parameter was invalid!");
					}
				});
			}
		}

		public ICommand AddQuestStateCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalQuestStateContainer) != null)
					{
						var item = obj as JournalQuestStateContainer;
						// Unlike quest IDs, state keys are checked only within this one state
						// container.
						var newQuestState = new EoCPlugin.JournalDataModel.JournalQuestState(item.Model.NextQuestStateIndex, item.Model);
						var candidateKey = String.Empty;
						var placeholderIndex = 0U;

						do
						{
							candidateKey = String.Format("NewQuestState_{0}", placeholderIndex.ToString("D3"));
							if (!item.Model.Items.ContainsKey(candidateKey))
							{
								newQuestState.StatusId.Value = candidateKey;
								break;
							}

							placeholderIndex++;

						} while (placeholderIndex < 1000);

						if (!item.Model.AddQuestState(newQuestState))
						{
							ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] Failed to add a new quest state! Are all placeholder keys in use?");
							return;
						}

						var newItem = new JournalQuestState(item, newQuestState);
						item.Items.Add(newItem);
						newItem.IsSelected = true;
						// Expands all three ancestor levels so the new state node is visible in
						// the tree.
						newItem.Owner.IsExpanded = newItem.Owner.Owner.IsExpanded = newItem.Owner.Owner.Owner.IsExpanded = true;
						newItem.OpenEditor();
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestPage] Failed to add a quest state because AddQuestStateCommand parameter was invalid!");
					}
				});
			}
		}

		public ICommand OpenOverviewCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					// The overview row is selected only if the overview editor opened; with no
					// quest selected, the overview selection becomes null.
					if (Project.OverviewQuestContainer.OpenEditor())
					{
						Project.OverviewQuestContainer.Page.SelectItem(SelectedQuest);
					}
				});
			}
		}

		#endregion

		#region Fields

		private JournalQuestState m_SelectedQuestState;
		public JournalQuestState SelectedQuestState
		{
			get { return m_SelectedQuestState; }
			set
			{
				// The previous item's IsSelected is cleared before it is replaced; setting
				// IsSelected on the new item is left to the caller.
				if (m_SelectedQuestState != value)
				{
					if (m_SelectedQuestState != null)
					{
						m_SelectedQuestState.IsSelected = false;
					}
					m_SelectedQuestState = value;
					OnPropertyChanged(nameof(SelectedQuestState));
				}
			}
		}

		private JournalQuest m_SelectedQuest;
		public JournalQuest SelectedQuest
		{
			get { return m_SelectedQuest; }
			set
			{
				if (m_SelectedQuest != value)
				{
					if (m_SelectedQuest != null)
					{
						m_SelectedQuest.IsSelected = false;
					}
					m_SelectedQuest = value;
					OnPropertyChanged(nameof(SelectedQuest));
				}
			}
		}

		#endregion

		public JournalQuestPage(JournalPageContainer owner, JournalDummyQuestCategoryContainer item) : base(owner, item)
		{
			Item = item;
			m_SelectedQuestState = null;
			m_SelectedQuest = null;
		}

		#region Overrides

		public override bool CloseDocument()
		{
			// An open overview page is closed first; if it refuses, the quest page stays open and
			// the save prompt is never shown.
			return (Project.OverviewQuestContainer.Page == null || Project.OverviewQuestContainer.CloseEditor()) && base.CloseDocument();
		}

		protected override bool DoReloadDocument()
		{
			var success = Item.Owner.Model.ReloadQuestDefinitions();
			Item.Reload();
			HasChanges = false;
			// Selections are cleared so the page holds no references to items from before the
			// reload.
			SelectedQuest = null;
			SelectedQuestState = null;
			return success;
		}

		public override bool SaveDocument()
		{
			// No write when unchanged; HasChanges is cleared only after SaveQuestDefinitions
			// succeeds.
			if (!HasChanges) { return true; }

			if (Item.Owner.Model.SaveQuestDefinitions())
			{
				HasChanges = false;
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
