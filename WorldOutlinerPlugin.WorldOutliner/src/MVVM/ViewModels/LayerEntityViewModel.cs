/*
 * Adds an active-layer flag and context-menu actions to the entity view model; the actions are
 * exposed as DelegateCommands. The IsActive setter sends one composite command to the level
 * document that clears the flag on each active layer found among the level's visible descendants
 * and then sets this layer's flag. The selection actions also run as single composite commands,
 * made of a deselection of this layer plus selection of its non-layer entities. SyncToModel and
 * CommitChanges extend the base sync with the active flag.
 */
#region Using Directives

using BelraLor;
using BelraLor.Commands;
using System.Linq;
using System.Windows.Input;
using UiLibrary.Commands;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.WorldOutliner.Commands;

#endregion

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels
{
	public abstract class LayerEntityViewModel : EntityViewModel
	{
		private bool isActive;

		public ICommand SetActiveLayerCommand { get; }
		public ICommand SelectChildrenCommand { get; }
		public ICommand SelectDescendantsCommand { get; }
		public ICommand AddNewLayerCommand { get; }
		public ICommand ChangeColorCommand { get; }

		// -------------------------------------------------------------
		protected LayerEntityViewModel(EntityViewModel parent, Entity item)
			: base(parent, item)
		{
			SetActiveLayerCommand = new DelegateCommand(SetActiveLayer);
			SelectChildrenCommand = new DelegateCommand(SelectChildren);
			SelectDescendantsCommand = new DelegateCommand(SelectDescendants);
			AddNewLayerCommand = new DelegateCommand(AddNewLayer);
			ChangeColorCommand = new DelegateCommand(ChangeColor);
		}
		
		// -------------------------------------------------------------
		public override bool IsModified => base.IsModified || (Item as LayerEntity)?.IsActive != isActive;

		// -------------------------------------------------------------
		public virtual bool CanSetActive => !isActive && !IsGlobal;

		// -------------------------------------------------------------
		public bool IsActive
		{
			get => isActive;
			set
			{
				if ((Item as LayerEntity)?.IsActive != value)
				{
					var commandList = new System.Collections.Generic.List<Command>();

					if (value == true)
					{
						// Descendants only reaches layers shown in the filtered Items, so active
						// layers hidden from Items are not cleared here.
						var activeItems = Level?.Descendants
											.OfType<LayerEntityViewModel>()
											.Where(e => e?.IsActive ?? false)
											.ToList();

						foreach (var item in activeItems)
							commandList.Add(new ChangeLayerEntityActiveFlagCommand(item.Item as LayerEntity, false));						
					}

					commandList.Add(new ChangeLayerEntityActiveFlagCommand(Item as LayerEntity, value));

					// Runs as one undoable step, so clearing the other layers and activating this
					// one are undone together.
					Level?.LevelDoc.Commands.Do(new Command("Change Active Flag", true, commandList.ToArray()));
				}
			}
		}

		// -------------------------------------------------------------
		public override void SyncToModel()
		{
			base.SyncToModel();

			if (isActive != (Item as LayerEntity).IsActive)
			{
				isActive = (Item as LayerEntity).IsActive;
				OnPropertyChanged(nameof(IsActive));
				// CanSetActive is computed from isActive, so it needs its own notification.
				OnPropertyChanged(nameof(CanSetActive));
			}
		}

		// -------------------------------------------------------------
		public override Command CommitChanges()
		{
			var entityCommand = base.CommitChanges();

			// The active-flag difference is returned only when the base reports no other
			// difference.
			if (entityCommand == null && (Item as LayerEntity).IsActive != isActive)
			{
				return new ChangeLayerEntityActiveFlagCommand(Item as LayerEntity, isActive);
			}

			return entityCommand;
		}

		// -------------------------------------------------------------
		public void SelectChildren(object obj)
		{
			var commandList = new System.Collections.Generic.List<Command>();

			// Deselect ourselves
			commandList.Add(new ChangeEntitySelectionCommand(Item, false));

			// Select direct children that are not layers or sublayers ( these are prefabs, scenarios and local entities )
			foreach (var child in Children.Values)
			{
				if (!(child is LayerEntityViewModel) && child.Item.IsVisible)
					commandList.Add(new ChangeEntitySelectionCommand(child.Item, true));
			}

			// A count of one means only the self-deselect was added; in that case nothing runs,
			// and this layer stays selected.
			if(commandList.Count > 1)
				Level?.LevelDoc.Commands.Do(new Command("Select Children", true, commandList.ToArray()));
		}

		// -------------------------------------------------------------
		public void SelectDescendants(object obj)
		{
			var commandList = new System.Collections.Generic.List<Command>();

			// Deselect ourselves
			commandList.Add(new ChangeEntitySelectionCommand(Item, false));

			// Select all descendants that are not layers or sublayers ( these are prefabs, scenarios and local entities )
			foreach (var child in Descendants)
			{
				if (!(child is LayerEntityViewModel) && child.Item.IsVisible)
					commandList.Add(new ChangeEntitySelectionCommand(child.Item, true));
			}

			if (commandList.Count > 1)
				Level?.LevelDoc.Commands.Do(new Command("Select Descendants", true, commandList.ToArray()));
		}

		// -------------------------------------------------------------
		private void SetActiveLayer(object obj)
		{
			IsActive = true;
		}

		// -------------------------------------------------------------
		private void ChangeColor(object obj)
		{
			var color = ((LayerEntity)Item).OverlayColor;
			// Converts the layer's WPF color to a WinForms color for the dialog, and converts the
			// result back afterwards; the color changes only when the user confirms with OK.
			using (var dialog = new System.Windows.Forms.ColorDialog { Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B), FullOpen = true })
			{
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					Level?.LevelDoc.Commands.Do(new ChangeLayerColorCommand((LayerEntity)Item, System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B)));
			}
		}

		// -------------------------------------------------------------
		private void AddNewLayer(object obj)
		{
			Level?.LevelDoc.AddNewLayer((LayerEntity)Item);
			// Goes through the IsExpanded setter, which sends its own expand command when the
			// layer is collapsed.
			IsExpanded = true;
		}
	}
}
