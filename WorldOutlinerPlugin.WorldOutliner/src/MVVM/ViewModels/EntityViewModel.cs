/*
 * Keeps a tree of view models in step with a tree of model entities for an outliner view. Each
 * node caches its entity's flags, name, version-control status and visibility in private fields.
 * SyncToModel copies them from the model and raises change notifications only for values that
 * differ. SyncEntities rebuilds the Children dictionary, keyed by entity id, from the entity's
 * container and creates the matching subclass through a reflection-built type map. The expanded,
 * hidden and locked setters do not touch the fields: they push commands to the level document, and
 * the fields follow on the next SyncToModel. CommitChanges goes the other way and turns differing
 * fields into commands.
 */
#region Using Directives

using BelraLor;
using BelraLor.Attributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using UiLibrary.Commands;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.WorldOutliner.Commands;

#endregion

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels
{
	public abstract class EntityViewModel : AbstractViewModel
	{
		private bool isExpanded = true;
		private bool isSelected;
		private bool isHiddenInScene;
		private bool isLocked;
		private string name = string.Empty;
		private bool isVisible = true;
		private FileStatus versionControlStatus = FileStatus.Unknown;
		private ObservableCollection<EntityViewModel> items;
		/// <summary>
		/// Maps an exact model type to its view model subclass; it is filled once in the static
		/// constructor, and lookups do not consider base types.
		/// </summary>
		private static readonly Dictionary<Type, Type> ModelTypeToViewModelTypeMap;

		public Dictionary<Guid,EntityViewModel> Children { get; } = new Dictionary<Guid,EntityViewModel>();

		public Entity Item { get; }

		public string Name => name;
		
		public string TypeName => Item?.GetType().Name ?? string.Empty;

		public bool IsLocal => !IsGlobal;

		public bool IsGlobal => Item?.IsGlobal ?? false;

		public string UserFriendlyTypeName => Item?.UserFriendlyTypeName ?? string.Empty;

		public EntityViewModel Parent { get; }
		
		/// <summary>
		/// Follows Parent links up to the root node, which is this node when Parent is null.
		/// </summary>
		public EntityViewModel TopMostParent
		{
			get
			{
				var current = this;

				while (current != null)
				{
					if (current.Parent == null)
						break;

					current = current.Parent;
				}

				return current;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the root node is not a LevelViewModel.
		/// </summary>
		public LevelViewModel Level => (LevelViewModel)TopMostParent;

		/// <summary>
		/// Exposed as an int, presumably for binding, but stored as a FileStatus; the setter casts
		/// the int back without range checking.
		/// </summary>
		public int VersionControlStatus
		{
			get => (int)versionControlStatus;
			set
			{
				if ((int)versionControlStatus != value)
				{
					versionControlStatus = (FileStatus)value;
					OnPropertyChanged(nameof(VersionControlStatus));
				}
			}
		}

		/// <summary>
		/// Walks the filtered Items, not Children, in depth-first pre-order, so entities hidden by
		/// IsVisible are left out; for A with children B (holding C) and D, the result is [B, C,
		/// D]. Each call builds a new list.
		/// </summary>
		public List<EntityViewModel> Descendants
		{
			get
			{
				var newList = new List<EntityViewModel>();

				Items.ToList().ForEach(e =>
				{ 
					newList.Add(e);
					newList.InsertRange(newList.Count, e.Descendants);
				});

				return newList;
			}
		}

		public List<EntityViewModel> ThisAndDescendants
		{
			get
			{
				// Descendants returns a fresh list, so inserting this node at the front changes no
				// shared state.
				var newList = Descendants;
				newList.Insert(0, this);

				return newList;
			}
		}

		public bool IsExpanded
		{
			get => isExpanded;
			set
			{
				// Compares against the model rather than the cached field; the field changes only
				// when the command runs and SyncToModel follows.
				if (Item?.IsExpanded != value)
					Level?.LevelDoc.Commands.Do(new ChangeEntityExpandedFlagCommand(Item, value));
			}
		}

		public bool IsSelected
		{
			// Unlike the other flags, selection changes only the local field; it reaches the model
			// only through CommitChanges.
			get => isSelected;
			set
			{
				if (isSelected != value)
				{
					isSelected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			}
		}

		public bool IsHiddenInScene
		{
			get => isHiddenInScene;
			set
			{
				if (Item?.IsHiddenInScene != value)
				{
					Level?.LevelDoc.Commands.Do(new ChangeEntityHiddenInSceneFlagCommand(Item, value));
				}
			}
		}

		public bool IsLocked
		{
			get => isLocked;
			set
			{
				if (Item?.IsLocked != value)
				{
					Level?.LevelDoc.Commands.Do(new ChangeEntityLockedFlagCommand(Item, value));
				}
			}
		}

		public EntityViewModel FirstSelectedEntity
		{
			get
			{
				// Searches this node and then the visible Items in pre-order, and returns null
				// when nothing is selected.
				if (IsSelected) return this;

				return Items.Select(entityViewModel => entityViewModel.FirstSelectedEntity).FirstOrDefault(entity => entity != null);

			}
		}

		public virtual bool IsModified => Item.IsSelected != isSelected || Item.IsHiddenInScene != isHiddenInScene || Item.IsLocked != IsLocked || Item.IsExpanded != isExpanded || Item.Name != name;
		
		public Visibility Visibility => isVisible ? Visibility.Visible : Visibility.Collapsed;

		public ObservableCollection<EntityViewModel> Items
		{
			get
			{
				// Built lazily; SyncEntities sets items to null to force a rebuild on the next
				// read.
				if (items == null) UpdateItems();
				return items;
			}
		}

		public bool IsUsedInScripts => Item?.IsUsedInScripts ?? false;


		//-------------------------------------------------------------
		static EntityViewModel()
		{
			// Scans the executing assembly for EntityViewModel subclasses that carry
			// ModelTypeAttribute, including inherited ones. Only the first attribute's ModelType
			// is used; if two subclasses name the same model type, the one enumerated later wins.
			ModelTypeToViewModelTypeMap = new Dictionary<Type, Type>();
			var result = new List<Type>();
			result.AddRange(Assembly.GetExecutingAssembly().GetTypes());

			foreach (var viewModelType in result.Where(type => type.IsSubclassOf(typeof(EntityViewModel))).Where(type => type.GetCustomAttributes(typeof(ModelTypeAttribute), true).Any()).ToList())
			{
				var modelType = viewModelType.GetCustomAttributes(typeof(ModelTypeAttribute), true).Cast<ModelTypeAttribute>().First().ModelType;
				ModelTypeToViewModelTypeMap[modelType] = viewModelType;
			}
		}

		//-------------------------------------------------------------
		public EntityViewModel(EntityViewModel parent, Entity item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			Parent = parent;
			Item = item;
		}
		
		//-------------------------------------------------------------
		private EntityViewModel CreateViewModel(Entity item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var type = item.GetType();

			if (ModelTypeToViewModelTypeMap.ContainsKey(type))
			{
				// Each mapped subclass must have a constructor taking (EntityViewModel parent,
				// Entity item); this node is passed as the parent.
				var viewModel = (EntityViewModel)Activator.CreateInstance(ModelTypeToViewModelTypeMap[type], this, item);

				// Syncing straight away builds the new node's whole subtree recursively.
				viewModel.SyncToModel();

				return viewModel;
			}
			else
			{
				throw new ApplicationException("Entity item has undefined type");
			}
		}

		//-------------------------------------------------------------
		public EntityViewModel FindById(Guid id)
		{
			// Checks itself first, then the direct Children, then recurses depth-first. It uses
			// Children, so entities hidden from Items can still be found.
			if (id == Item?.Id)
				return this;
			
			EntityViewModel result;
			if (Children.TryGetValue(id, out result))
				return result;

			foreach (var item in Children)
			{
				result = item.Value.FindById(id);

				if (result != null) return result;
			}

			return null;
		}

		//-------------------------------------------------------------
		public virtual void SyncToModel()
		{
			// Children are synced first, so Items is notified only after the subtree is current.
			bool needsUpdate = SyncEntities();

			if (isExpanded != Item.IsExpanded)
			{
				isExpanded = Item.IsExpanded;
				OnPropertyChanged(nameof(IsExpanded));
			}

			if (isHiddenInScene != Item.IsHiddenInScene)
			{
				isHiddenInScene = Item.IsHiddenInScene;
				OnPropertyChanged(nameof(IsHiddenInScene));
			}

			if (isLocked != Item.IsLocked)
			{
				isLocked = Item.IsLocked;
				OnPropertyChanged(nameof(IsLocked));
			}

			if (isSelected != Item.IsSelected)
			{
				isSelected = Item.IsSelected;
				OnPropertyChanged(nameof(IsSelected));
			}

			if (name != Item.Name)
			{
				name = Item.Name;
				OnPropertyChanged(nameof(Name));
			}

			if (versionControlStatus != Item.VersionControlStatus)
			{
				// Goes through the property setter, which raises its own change notification.
				VersionControlStatus = (int)Item.VersionControlStatus;
			}

			if (isVisible != Item.IsVisible)
			{
				isVisible = Item.IsVisible;
				OnPropertyChanged(nameof(Visibility));
			}

			if (needsUpdate || Level.LayerStructureVisibilityChanged)
			{
				OnPropertyChanged(nameof(Items));
			}
		}

		//-------------------------------------------------------------
		public virtual Command CommitChanges()
		{
			// Adds commands in a fixed order: selection, expanded, hidden, locked, name.
			var commandList = new List<Command>();

			if (Item.IsSelected != isSelected)
				commandList.Add(new ChangeEntitySelectionCommand(Item, isSelected));

			if (Item.IsExpanded != isExpanded)
				commandList.Add(new ChangeEntityExpandedFlagCommand(Item, isExpanded));

			if (Item.IsHiddenInScene != isHiddenInScene)
				commandList.Add(new ChangeEntityHiddenInSceneFlagCommand(Item, isHiddenInScene));

			if (Item.IsLocked != isLocked)
				commandList.Add(new ChangeEntityLockedFlagCommand(Item, isLocked));
			
			if (Item.Name != name)
				commandList.Add(new ChangeEntityNameCommand(Item, name));

			// Two or more differences are wrapped in one composite command named after the first;
			// if locked and name both differ, it takes the locked command's name. With no
			// differences the method returns null.
			if (commandList.Count > 1)
				return new Command(commandList.First().Name, true, commandList.ToArray());

			return commandList.FirstOrDefault();
		}

		//-------------------------------------------------------------
		private bool SyncEntities()
		{
			bool needsUpdate = false;
			
			// Skips all work when both the old children and the container are empty.
			if (Children.Count != 0 || Item.Container.Entities.Count != 0) 
			{
				// entities that are in the container are updated
				// entities that are not in the container are deleted

				// compare all old view models to the new (entities can be removed in undo steps etc.)
				var wasRemoved = Children.Values.Where(item => !Item.Container.Entities.ContainsKey(item.Item.Id)).ToList();


				// determine which ones were added, or changed
				// changed is meant to include entities whose references changed 
				// (because of undo redo operations)
				var wasAdded = new List<EntityViewModel>();
				foreach (var entityItem in Item.Container.Entities)
				{
					EntityViewModel other = null;
					if (!Children.TryGetValue(entityItem.Key, out other))
					{
						// its completely new because it does not exist in the old
						wasAdded.Add(CreateViewModel(entityItem.Value));
					}
					else if (other.Item != entityItem.Value)
					{
						// other is the old vm of an entity that was now replaced
						wasRemoved.Add(other);
						// this is the new vm that replaced it
						wasAdded.Add(CreateViewModel(entityItem.Value));
					}
				}

				// Removals run before additions, so a replaced entity's id is free again and
				// Children.Add does not throw on a duplicate key.
				wasRemoved.ForEach(e => Children.Remove(e.Item.Id));
				wasAdded.ForEach(e => Children.Add(e.Item.Id, e));

				// if no changes were made to the data structure and no changes are made to the items we don't need to update the items property
				if (wasRemoved.Count > 0 
					|| wasAdded.Count > 0 ||
					Level.LayerStructureVisibilityChanged ||
					Children.Values.Any(viewModel => viewModel.Visibility == Visibility.Visible != viewModel.Item.IsVisible || !viewModel.Name.Equals(viewModel.Item.Name))
					)
				{
					items = null;
					needsUpdate = true;
				}

				// Iterates over a copy; new children created above are synced a second time here.
				Children.Values.ToList().ForEach(e => e.SyncToModel());
			}

			return needsUpdate;
		}

		//-------------------------------------------------------------
		public virtual bool CanContain(EntityViewModel other)
		{
			// Returns false when this node's entity is null; a null other passes null to the
			// model.
			return Item?.CanContain(other?.Item) ?? false;
		}

		//-------------------------------------------------------------
		public bool CanContain(List<EntityViewModel> othersList)
		{
			// Returns false for a null list and true for an empty one.
			return othersList?.TrueForAll(CanContain) ?? false;
		}

		//-------------------------------------------------------------
		private void UpdateItems()
		{
			// Keeps visible entities only, puts sublayers first, and sorts the rest by lower-cased
			// name; sublayer "A" with others "b" and "a" gives A, a, b.
			items = new ObservableCollection<EntityViewModel>(GetChildrenItems().Where(item => item.Item.IsVisible).SortBy((item1, item2) =>
			{
				if (item1 is SubLayerEntityViewModel && !(item2 is SubLayerEntityViewModel))
					return -1;

				if (!(item1 is SubLayerEntityViewModel) && item2 is SubLayerEntityViewModel)
					return 1;

				return item1.Name.ToLower().CompareTo(item2.Name.ToLower());

			}));
		}

		protected IEnumerable<EntityViewModel> GetChildrenItems()
		{
			// When there is no level document, the layer structure counts as visible.
			if (Level.LevelDoc?.Level.IsLayerStructureVisible ?? true)
			{
				return Children.Values;
			}
			else
			{
				// With the layer structure hidden, the children of each sublayer are lifted into
				// this level recursively, and the sublayers themselves are dropped. Their contents
				// come first, followed by the remaining children.
				var newList = new List<EntityViewModel>();
				var subLayers = Children.Values.OfType<SubLayerEntityViewModel>();

				foreach (var item in subLayers)
					newList.AddRange(item.GetChildrenItems());

				newList.AddRange(Children.Values.Except(subLayers));

				return newList;
			}
		}
	}
}
