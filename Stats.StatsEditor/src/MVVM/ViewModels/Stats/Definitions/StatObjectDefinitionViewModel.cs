/*
 * View model for one stat object definition. It mirrors the definition's scalar properties into
 * cached fields and keeps a dictionary of field view models keyed by field model. SyncToModel
 * reconciles that dictionary and the ordered Items list with the model's non-internal fields.
 * Property edits and preset changes are sent as commands through the document's command stack, and
 * failures are posted to the message service. The document constructor also wires layout presets
 * from the LayoutManager singleton: it adds a default preset, loads the preset list, picks the
 * active or Default preset, and subscribes to preset changes until the document disposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using Stats.StatsDataModel.Preset;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields;
using UiLibrary.Commands;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions {
	public sealed class StatObjectDefinitionViewModel : AbstractViewModel {
		public BaseStatsDocument Document { get; }

		public StatObjectDefinition Model { get; }

		/// <summary>
		/// Replaced as a whole by ReloadPresets, so bindings learn of new presets through
		/// PropertyChanged for Presets, not through collection events.
		/// </summary>
		public ObservableCollection<StatObjectDefinitionPreset> Presets { get; private set; }
		/// <summary>
		/// Keyed by field model, so a field keeps the same view model across syncs. SyncToModel
		/// adds and removes the entries.
		/// </summary>
		private Dictionary<StatObjectFieldDefinition, StatObjectFieldDefinitionViewModel> FieldsDefintitions { get; } = new Dictionary<StatObjectFieldDefinition, StatObjectFieldDefinitionViewModel>();

		private StatObjectDefinitionPreset selectedPreset;
		public StatObjectDefinitionPreset SelectedPreset {
			get {
				return selectedPreset;
			}

			set {
				if (value != selectedPreset) {
					selectedPreset = value;
					OnPropertyChanged(nameof(SelectedPreset));
				}
			}
		}

		public bool CanHaveSubStats {
			get { return Model.CanHaveSubStats; }
		}

		/// <summary>
		/// Field view models in display order. SyncToModel keeps it aligned with the model's
		/// non-internal fields sorted by Index.
		/// </summary>
		public ObservableCollection<StatObjectFieldDefinitionViewModel> Items { get; } = new ObservableCollection<StatObjectFieldDefinitionViewModel>();

		/// <summary>
		/// A new command is built on every read. Its parameter is the name of the preset to save
		/// under.
		/// </summary>
		public ICommand SaveLayoutCommand {
			get { return new DelegateCommand(SaveLayout, CanSaveLayout); }
		}

		/// <summary>
		/// The parameter is the preset to apply; anything else disables the command.
		/// </summary>
		public ICommand ApplyLayoutCommand {
			get { return new DelegateCommand(ApplyPreset, CanApplyPreset); }
		}

		public string Name {
			get {
				return m_Name;
			}

			// The setter never writes m_Name. It issues a command, and the cached value only
			// changes when SyncToModel next reads the model.
			set {
				if (value != m_Name) {
					try {
						var command = new ChangeStatObjectDefintitionStringPropertyCommand(Model, nameof(Name), value);
						Document.Commands.Do(command);
					}
					catch (Exception e) {
						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0}.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
					}
				}
			}
		}

		public string Category {
			get {
				return m_Category;
			}

			set {
				if (value != m_Category) {
					try {
						var command = new ChangeStatObjectDefintitionStringPropertyCommand(Model, nameof(Category), value);
						Document.Commands.Do(command);
					}
					catch (Exception e) {
						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0} category.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
					}
				}
			}
		}

		public string ExportType {
			get {
				return m_ExportType;
			}

			set {
				// Compares with the model rather than the cache, unlike Name and Category.
				if (value != Model.ExportType) {
					try {
						var command = new ChangeStatObjectDefintitionStringPropertyCommand(Model, nameof(ExportType), value);
						Document.Commands.Do(command);
					}
					catch (Exception e) {
						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0} export type.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
					}
				}
			}
		}

		public string CompilationType {
			get {
				return m_CompilationType;
			}

			set {
				if (value != Model.CompilationType) {
					try {
						var command = new ChangeStatObjectDefintitionStringPropertyCommand(Model, nameof(CompilationType), value);
						Document.Commands.Do(command);
					}
					catch (Exception e) {
						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0} compilation type.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
					}
				}
			}
		}

		public bool ShouldBeCompiled {
			get {
				return m_ShouldBeCompiled;
			}

			set {
				if (value != Model.ShouldBeCompiled) {
					try {
						var command = new ChangeStatObjectDefintitionBooleanPropertyCommand(Model, nameof(ShouldBeCompiled), value);
						Document.Commands.Do(command);
					}
					catch (Exception e) {
						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0} export type.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
					}
				}
			}
		}

		public bool CanBeOverriden {
			get { return Model.CanBeOverriden; }
		}

		public StatObjectFieldDefinitionViewModel SelectedField {
			get {
				return m_SelectedField;
			}

			// Clears IsSelected on every field model in the container, internal ones included,
			// then flags only the new selection.
			set {
				if (value != m_SelectedField) {
					m_SelectedField = value;
					Model.Container.Items.Values.ToList().ForEach(item => item.IsSelected = false);
					if (m_SelectedField != null) {
						m_SelectedField.Model.IsSelected = true;
					}
					OnPropertyChanged(nameof(SelectedField));
				}
			}
		}

		private string m_Name;
		private string m_Category;
		private string m_ExportType;
		private string m_CompilationType;
		private bool m_ShouldBeCompiled;

		private StatObjectFieldDefinitionViewModel m_SelectedField;

		public StatObjectDefinitionViewModel(StatsDocument document) {
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}

			Document = document;
			Model = document.Stats.StatObjectDefinition;

			// Added before presets are read, because the selection below falls back to this
			// model's preset named Default.
			LayoutManager.Instance.AddDefaultPreset(Model);

			SyncToModel();
			ReloadPresets();
			// Prefers the preset the manager marks active for this model; otherwise it uses the
			// Default one.
			SelectedPreset = LayoutManager.Instance.ActivePresets.ContainsKey(Model) ? LayoutManager.Instance.ActivePresets[Model] : LayoutManager.Instance.Presets[Model]["Default"];
			LayoutManager.Instance.ActivePresetsChanged += OnActivePresetsChanged;
			// The handler removes the manager subscription when the document goes away.
			Document.Disposing += DocumentOnDisposing;
		}

		/// <summary>
		/// Only stores the model and document. Nothing is synced, loaded or subscribed, so Items
		/// and the cached properties stay empty until SyncToModel is called.
		/// </summary>
		public StatObjectDefinitionViewModel(StatObjectDefinition model, StatsDefinitionDocument document) {
			if (model == null) {
				throw new ArgumentNullException("model");
			}

			Model = model;

			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}

			Document = document;
		}

		/// <summary>
		/// Scalar properties are copied one by one, and each raises PropertyChanged only when it
		/// differs. The field list is then reconciled in three steps: drop view models whose field
		/// is gone, create view models for new fields, and reorder Items.
		/// </summary>
		public void SyncToModel() {
			if (m_Name != Model.Name) {
				m_Name = Model.Name;
				OnPropertyChanged(nameof(Name));
			}

			if (m_Category != Model.Category) {
				m_Category = Model.Category;
				OnPropertyChanged(nameof(Category));
			}

			if (m_ExportType != Model.ExportType) {
				m_ExportType = Model.ExportType;
				OnPropertyChanged(nameof(ExportType));
			}

			if (m_CompilationType != Model.CompilationType) {
				m_CompilationType = Model.CompilationType;
				OnPropertyChanged(nameof(CompilationType));
			}

			if (m_ShouldBeCompiled != Model.ShouldBeCompiled) {
				m_ShouldBeCompiled = Model.ShouldBeCompiled;
				OnPropertyChanged(nameof(ShouldBeCompiled));
			}

			// Internal fields are left out, so they never get a view model or appear in Items.
			var modelSet = new HashSet<StatObjectFieldDefinition>(Model.Container.Items.Values.Where(e => !e.IsInternal));

			var removedModels = new HashSet<StatObjectFieldDefinition>();
			// Iterates over a copy because entries are removed from the dictionary inside the
			// loop.
			var abstractViewModels = FieldsDefintitions.Values.ToList();
			foreach (var item in abstractViewModels) {
				if (!modelSet.Contains(item.Model)) {
					FieldsDefintitions.Remove(item.Model);
					if (SelectedField == item) {
						SelectedField = null;
					}
					// Remembered so the ordering pass can drop the stale entries for these fields
					// from Items.
					removedModels.Add(item.Model);
				}
			}

			foreach (var item in modelSet) {
				if (!FieldsDefintitions.ContainsKey(item)) {
					FieldsDefintitions.Add(item, StatObjectFieldDefinitionViewModelFactory.Create(this, item));
				}
			}

			// Fields are placed in Index order with gaps closed up. For Indexes 0, 2 and 5: 0 has
			// displacement 1 and stays at 0; 2 has displacement 2 and becomes 1; 5 has
			// displacement 4 and becomes 2.
			var previousIndex = -1;

			modelSet.OrderBy(x => x.Index).ToList().ForEach(
				field => {
					var localIndex = Convert.ToInt32(field.Index);
					var displacement = localIndex - previousIndex;
					if (displacement > 1) {
						localIndex -= (displacement - 1);
					}
					if (Items.Count <= localIndex) {
						Items.Add(FieldsDefintitions[field]);
					}
					else {
						// Drops entries of removed fields at this slot before comparing, so the
						// slot shows a live field or the list end.
						while (Items.Count > localIndex && removedModels.Contains(Items[localIndex].Model)) {
							Items.RemoveAt(localIndex);
						}

						if (Items.Count <= localIndex) {
							Items.Add(FieldsDefintitions[field]);
						}
						else if (Items[localIndex].Model != field) {
							Items.Insert(localIndex, FieldsDefintitions[field]);
						}
					}

					// Each field view model is resynced in the same pass that places it.
					Items[localIndex].SyncToModel();
					previousIndex = localIndex;
				}
			);

			// Trims leftover entries at the end, so Items is never longer than the field set.
			while (modelSet.Count < Items.Count) {
				Items.RemoveAt(modelSet.Count);
			}

			// Reselects from the models' IsSelected flags when nothing is selected, or when the
			// current field is no longer flagged or no longer present.
			if (SelectedField == null || !SelectedField.Model.IsSelected || !modelSet.Contains(SelectedField.Model)) {
				SelectedField = Items.FirstOrDefault(item => item.Model.IsSelected);
			}
		}

		private bool CanSaveLayout(object obj) {
			var name = obj as string;
			// Default is reserved, so the built-in layout cannot be overwritten from here.
			return !string.IsNullOrEmpty(name) && name != "Default";
		}

		private void SaveLayout(object obj) {
			var name = obj as string;
			// Reuses this model's preset of that name if there is one, otherwise creates it. The
			// list is reloaded afterwards so a new name shows up.
			var preset = LayoutManager.Instance.FindPreset(Model, name) ?? new StatObjectDefinitionPreset(Model) {
				Name = name
			};
			FillPreset(preset);
			LayoutManager.Instance.SavePreset(preset);
			ReloadPresets();
		}

		private void ApplyPreset(object obj) {
			var preset = obj as StatObjectDefinitionPreset;
			if (preset != null) {
				try {
					var command = new ChangeCurrenPresetCommand(Model, preset);
					Document.Commands.Do(command);
				}
				catch (Exception e) {
					ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[Stats Editor]: Cannot modify {0} layout.\nDetailed message: {1}\nStack trace: {2}", Model.Name, e.Message, e.StackTrace));
				}
			}
		}

		private bool CanApplyPreset(object obj) {
			return obj is StatObjectDefinitionPreset;
		}

		private void FillPreset(StatObjectDefinitionPreset preset) {
			// Cleared first, so the preset holds exactly the current Items in their current order.
			preset.Container.Clear();

			foreach (var fieldDefinition in Items) {
				var fieldDefinitionPreset = new FieldDefinitionPreset {
					FieldDefinitionName = fieldDefinition.Name,
					Width = Convert.ToInt32(fieldDefinition.Width.Value),
					VisibleIndex = fieldDefinition.VisibleIndex,
					IsVisible = fieldDefinition.IsVisible
				};
				preset.Container.Items.Add(fieldDefinitionPreset.FieldDefinitionName, fieldDefinitionPreset);
			}
		}

		private void ReloadPresets() {
			// Does nothing when the manager has no entry for this model. A null entry gives an
			// empty list, and entries are ordered by name.
			if (LayoutManager.Instance.Presets.ContainsKey(Model)) {
				var presets = LayoutManager.Instance.Presets[Model];
				Presets = presets != null ? new ObservableCollection<StatObjectDefinitionPreset>(presets.Values.OrderBy(preset => preset.Name)) : new ObservableCollection<StatObjectDefinitionPreset>();
				OnPropertyChanged(nameof(Presets));
			}
		}

		private void OnActivePresetsChanged(object sender, ActivePresetsChangedEventArgs args) {
			// Events for other definitions are ignored. For this one, it resyncs and follows the
			// manager's new active preset.
			if (args.Definition == Model) {
				SyncToModel();
				SelectedPreset = args.Preset;
			}
		}

		private void DocumentOnDisposing(object sender, EventArgs eventArgs) {
			// Detaches both handlers so the singleton manager stops holding this view model after
			// the document is gone.
			LayoutManager.Instance.ActivePresetsChanged -= OnActivePresetsChanged;
			Document.Disposing -= DocumentOnDisposing;
		}
	}
}
