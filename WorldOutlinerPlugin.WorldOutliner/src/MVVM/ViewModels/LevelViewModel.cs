#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelraLor.Commands;
using WorldOutlinerPlugin.WorldOutliner.MVVM.Controls;
using UiLibrary.Commands;
using UiLibrary.Documents;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.WorldOutliner.Commands;
using WorldOutlinerPlugin.WorldOutliner.Documents;

#endregion

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels
{
	/// <summary>
	/// Root of the outliner tree: the level of a level document. It re-reads the model after every
	/// change of the document's command stack, and turns the view's requests (filters, delete,
	/// move) into undoable commands of the document.
	/// </summary>
	public sealed class LevelViewModel : EntityViewModel
	{
		private bool isLayerStructureVisible = true;
		private string textFilter = string.Empty;

		public LevelDocument LevelDoc { get; }

		/// <summary>
		/// Bound to the tree's SelectionChangedCommand: the tree's selection becomes the
		/// model's, as one undoable step.
		/// </summary>
		public ICommand SelectionChangedCommand { get; }

		/// <summary>Switches the filter named by the parameter (e.g. "ItemsFilter").</summary>
		public ICommand ToggleFilterCommand { get; }

		/// <summary>Shows only the entity type given as parameter.</summary>
		public ICommand SetFilterExclusivelyCommand { get; }

		public ICommand OpenCloseAllCommand { get; }

		public LevelEntity LevelEntity => (LevelEntity)Item;

		/// <summary>
		/// True during the sync that follows a change of the layer-structure toggle, so every
		/// node rebuilds its displayed children.
		/// </summary>
		public bool LayerStructureVisibilityChanged { get; private set; }

		public bool IsLayerStructureVisible
		{
			get => isLayerStructureVisible;
			set
			{
				if (LevelEntity.IsLayerStructureVisible != value)
					LevelDoc.Commands.Do(new ModifyBooleanPropertyCommand(LevelEntity, nameof(LevelEntity.IsLayerStructureVisible), value));
			}
		}

		/// <summary>
		/// Whether the tree expands to and scrolls to the objects selected in the editor.
		/// </summary>
		public bool TrackSelectedEntities
		{
			get => LevelEntity.TrackSelectedEntities;
			set => LevelEntity.TrackSelectedEntities = value;
		}

		public string TextFilter
		{
			get => textFilter;
			set
			{
				if (LevelEntity.TextFilter != (value ?? string.Empty))
					LevelDoc.Commands.Do(new Command("Filter " + value, false, new SetTextFilterCommand(LevelEntity, value ?? string.Empty), new ExpandEntitiesMatchingSearchCriteriaCommand(LevelEntity, value ?? string.Empty)));
			}
		}

		/// <summary>
		/// Only a single selected sub-layer or game object of the level can be renamed.
		/// </summary>
		public bool CanRenameLayer
		{
			get
			{
				var selected = Descendants.Where(e => e.IsSelected).ToList();
				return selected.Count == 1 && (selected[0].Item is SubLayerEntity || selected[0].Item is GameEntity);
			}
		}

		//-------------------------------------------------------------
		public LevelViewModel(LevelDocument doc)
			: base(null, doc?.Level)
		{
			LevelDoc = doc;
			SelectionChangedCommand = new DelegateCommand(OnTreeSelectionChanged);
			ToggleFilterCommand = new DelegateCommand(p => SetFilter((string)p, !(bool)typeof(LevelEntity).GetProperty((string)p).GetValue(LevelEntity)));
			SetFilterExclusivelyCommand = new DelegateCommand(p => SetFilterExclusively((Type)p));
			OpenCloseAllCommand = new DelegateCommand(OpenCloseAll);
			LevelDoc.Commands.ModifiedStatusChanged += OnModifiedStatusChanged;
		}

		//-------------------------------------------------------------
		public void InitFromModel()
		{
			SyncToModel();
		}

		//-------------------------------------------------------------
		public override void SyncToModel()
		{
			LayerStructureVisibilityChanged = isLayerStructureVisible != LevelEntity.IsLayerStructureVisible;
			isLayerStructureVisible = LevelEntity.IsLayerStructureVisible;
			base.SyncToModel();
			if (LayerStructureVisibilityChanged)
			{
				LayerStructureVisibilityChanged = false;
				OnPropertyChanged(nameof(IsLayerStructureVisible));
			}

			if (textFilter != LevelEntity.TextFilter)
			{
				textFilter = LevelEntity.TextFilter;
				OnPropertyChanged(nameof(TextFilter));
			}
			// The filter toggles are bound to the level's own properties.
			OnPropertyChanged(nameof(LevelEntity));
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Switches one of the level's filters (a bool property of LevelEntity, e.g. "ItemsFilter").
		/// </summary>
		public void SetFilter(string filterName, bool value)
		{
			LevelDoc.Commands.Do(new ModifyBooleanPropertyCommand(LevelEntity, filterName, value));
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Shows only the given entity type.
		/// </summary>
		public void SetFilterExclusively(Type entityType)
		{
			var filters = LevelEntity.EntityFilters.Keys.ToDictionary(type => type, type => type == entityType);
			LevelDoc.Commands.Do(new SetEntityFilterExclusivelyCommand(LevelEntity, filters));
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Deletes the selected game objects and sub-layers (never the level or its level layers).
		/// </summary>
		public void DeleteSelection()
		{
			var entities = Descendants.Where(e => e.IsSelected && (e.Item is GameEntity || e.Item is SubLayerEntity)).Select(e => e.Item).Distinct().ToArray();
			if (entities.Length > 0)
				LevelDoc.Commands.Do(new DeleteEntitiesCommand(entities));
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Moves the dragged entities under the target, or under its parent when the target can't
		/// hold them (a drop on an object puts them beside it).
		/// </summary>
		public void MoveEntities(List<EntityViewModel> entities, EntityViewModel target)
		{
			var owner = entities.Any(target.CanContain) ? target : target.Parent;
			if (owner != null)
				LevelDoc.MoveEntities(entities.Select(e => e.Item).ToList(), owner.Item);
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Closes every entity below the level when one is open, else opens them all, as one step.
		/// </summary>
		private void OpenCloseAll(object parameter)
		{
			var open = !Descendants.Any(e => e.Item.IsExpanded);
			var commands = Descendants.Where(e => e.Item.IsExpanded != open).Select(e => (Command)new ChangeEntityExpandedFlagCommand(e.Item, open)).ToArray();
			if (commands.Length > 0)
				LevelDoc.Commands.Do(new Command(open ? "Open All" : "Close All", false, commands));
		}

		//-------------------------------------------------------------
		private void OnTreeSelectionChanged(object parameter)
		{
			var args = parameter as MultiSelectTreeViewSelectionArgs;
			if (args == null)
				return;

			var selected = args.SelectedItems.Select(item => item.DataContext as EntityViewModel).Where(e => e != null).ToList();
			var commands = args.DeselectedItems.Select(item => item.DataContext as EntityViewModel)
				.Where(e => e != null && !selected.Contains(e) && e.Item.IsSelected)
				.Select(e => (Command)new ChangeEntitySelectionCommand(e.Item, false))
				.Concat(selected.Where(e => !e.Item.IsSelected).Select(e => new ChangeEntitySelectionCommand(e.Item, true)))
				.ToList();
			if (commands.Count > 0)
				LevelDoc.Commands.Do(new Command("Select Entities", true, commands.ToArray()));
		}

		//-------------------------------------------------------------
		private void OnModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
		{
			SyncToModel();
		}
	}
}
