/*
 * Grid page for marker definitions. It keeps the data model's keyed dictionary and the view-model
 * row collection in step as rows are added or removed. Saving and reloading go through the project
 * model's marker definition calls. Errors are posted to the message service rather than thrown.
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
	using global::Journal.JournalEditor.MVVM.ViewModels.Project;
	using global::Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal.Marker;
	#endregion

	[ModelType(typeof(JournalMarkerContainer))]
	public sealed class JournalMarkerPage : JournalAbstractDGPage
	{
		#region Properties

		public JournalMarkerContainer Item { get; }

		public override JournalProject Project { get { return Item.Owner; } }

		public override JournalDGFilterContainer FilterContainer { get; }

		#endregion

		#region Commands

		/// <summary>
		/// The getter builds a new command on each read. The marker is removed from the model by
		/// key first, and its row is removed only if that succeeded, so a key missing from the
		/// model leaves the grid unchanged.
		/// </summary>
		public ICommand RemoveRowCommand
		{
			get
			{
				return new DelegateCommand(obj =>
				{
					if ((obj as JournalMarker) != null)
					{
						var item = (obj as JournalMarker);
						if (Item.Model.Items.Remove(item.MarkerID.Key))
						{
							if (!Item.Items.Remove(item))
							{
								ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalMarkerPage] Something went wrong while deleting marker {item.MarkerID.Key}!");
							}
						}
						else
						{
							ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalMarkerPage] Failed to delete marker {item.MarkerID.Key}! It does not exist in the DataModel!");
						}
					}
					else
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalMarkerPage] RemoveRowCommand invoked with an invalid parameter!");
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
					var newMarker = new EoCPlugin.JournalDataModel.JournalMarker(Item.Model.NextMarkerIndex, Item.Model);
					var candidateKey = String.Empty;
					var placeholderIndex = 0U;

					// Tries NewMarker_000 up to NewMarker_999 and takes the first key not already
					// in the model; for example, with 000 and 001 taken it picks NewMarker_002. If
					// all 1000 keys are taken, the ID is left as constructed and the outcome is
					// left to AddMarker.
					do
					{
						candidateKey = String.Format("NewMarker_{0}", placeholderIndex.ToString("D3"));
						if (!Item.Model.Items.ContainsKey(candidateKey))
						{
							newMarker.MarkerID.Value = candidateKey;
							break;
						}

						placeholderIndex++;

					} while (placeholderIndex < 1000);

					if (!Item.Model.AddMarker(newMarker))
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("[JournalMarkerPage] Failed to add a new marker! Are all placeholder keys in use?");
						return;
					}

					// The view-model row is created only after the model has accepted the marker,
					// then selected so the grid moves to it.
					var newItem = new JournalMarker(Item, newMarker);

					Item.Items.Add(newItem);
					SelectedItem = newItem;
				});
			}
		}

		#endregion

		public JournalMarkerPage(JournalPageContainer owner, JournalMarkerContainer item) : base(owner, item)
		{
			Item = item;
			FilterContainer = new JournalDGFilterContainer(this, typeof(JournalMarker));
		}

		#region Overrides

		/// <summary>
		/// The view model is reloaded and HasChanges cleared even when the model reload reports
		/// failure; only the return value carries the failure.
		/// </summary>
		protected override bool DoReloadDocument()
		{
			var success = Item.Owner.Model.ReloadMarkerDefinitions();
			Item.Reload();
			HasChanges = false;

			return success;
		}

		public override bool SaveDocument()
		{
			// When nothing changed, no write happens. HasChanges is cleared only after a
			// successful save, so a failed save keeps the close/reload prompt active.
			if (!HasChanges) { return true; }

			if (Item.Owner.Model.SaveMarkerDefinitions())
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
