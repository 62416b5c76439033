/*
 * Grid page for quest category definitions. It keeps the model's keyed dictionary and the
 * view-model rows in step when categories are added or removed. Saving and reloading go through
 * the project model's quest category calls. Failures are reported through the message service
 * rather than thrown.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
	#region Imports

	using System;
	using System.Windows;
	using System.Windows.Input;
	using AlnoTix;
	using BelraLor.Attributes;
	using BelraLor.Commands;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory;
	using global::Journal.JournalEditor.MVVM.ViewModels.Project;
	using global::Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;

	#endregion

	[ModelType(typeof(JournalQuestCategoryContainer))]
	public sealed class JournalQuestCategoryPage : JournalAbstractDGPage
	{
		#region Properties

		public JournalQuestCategoryContainer Item { get; }

		public override JournalProject Project { get { return Item.Owner; } }

		public override JournalDGFilterContainer FilterContainer { get; }
		#endregion

		#region Commands

		/// <summary>
		/// A new command is built on each read. The category is removed from the model by its key
		/// first; the grid row is removed only if that succeeded, and a mismatch in either step is
		/// posted as an error.
		/// </summary>
		public ICommand RemoveRowCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalQuestCategory) != null)
					{
						var item = (obj as JournalQuestCategory);
						if (Item.Model.Items.Remove(item.CategoryID.Key))
						{
							if (!Item.Items.Remove(item))
							{
								ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalRecipePage] Something went wrong while deleting quest category {item.CategoryID.Key}!");
							}
						}
						else
						{
							ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalRecipePage] Failed to delete quest category {item.CategoryID.Key}! It does not exist in the DataModel!");
						}
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalRecipePage] RemoveRowCommand invoked with an invalid parameter!");
					}
				});
			}
		}

		public ICommand AddRowCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					var newQuestCategory = new EoCPlugin.JournalDataModel.JournalQuestCategory(Item.Model.NextQuestCategoryIndex, Item.Model);
					var candidateKey = String.Empty;
					var placeholderIndex = 0U;

					// Scans NewCategory_000 to NewCategory_999 for the first key absent from the
					// model; for example, if NewCategory_000 exists, NewCategory_001 is used. When
					// every key is taken, the ID is left unset and AddCategory decides.
					do
					{
						candidateKey = String.Format("NewCategory_{0}", placeholderIndex.ToString("D3"));
						if (!Item.Model.Items.ContainsKey(candidateKey))
						{
							newQuestCategory.CategoryID.Value = candidateKey;
							break;
						}

						placeholderIndex++;

					} while (placeholderIndex < 1000);

					if (!Item.Model.AddCategory(newQuestCategory))
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalQuestCategoryPage] Failed to add a new category! Are all placeholder keys in use?");
						return;
					}

					// The row is built only after the model accepted the category, then selected
					// so the grid shows it.
					var newItem = new JournalQuestCategory(Item, newQuestCategory);

					Item.Items.Add(newItem);
					SelectedItem = newItem;
				});
			}
		}

		#endregion

		public JournalQuestCategoryPage(JournalPageContainer owner, JournalQuestCategoryContainer item) : base(owner, item)
		{
			Item = item;
			FilterContainer = new JournalDGFilterContainer(this, typeof(JournalQuestCategory));
		}

		#region Overrides

		/// <summary>
		/// The view model and HasChanges are reset even if the model reload fails; the failure
		/// shows only in the returned value.
		/// </summary>
		protected override bool DoReloadDocument()
		{
			var success = Item.Owner.Model.ReloadQuestCategoryDefinitions();
			Item.Reload();
			HasChanges = false;

			return success;
		}

		public override bool SaveDocument()
		{
			// Skips the write when unchanged; HasChanges stays set after a failed save so the user
			// is prompted again.
			if (!HasChanges) { return true; }

			if (Item.Owner.Model.SaveQuestCategoryDefinitions())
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
