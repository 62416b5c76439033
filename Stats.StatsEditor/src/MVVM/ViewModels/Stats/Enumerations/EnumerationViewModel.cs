/*
 * View model for an enumeration document. It keeps one value view model per enumeration, reused
 * across syncs. It rebuilds the Index-ordered item list only when the set of enumerations changes,
 * and shows it sorted by name, optionally filtered by keywords. Each change in the document's
 * modified status triggers a full resync, which is how results of the add and remove commands
 * reach the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using BelraLor.Helpers;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using UiLibrary;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Enumerations {
	internal class EnumerationViewModel : AbstractViewModel {
		public EnumerationDocument Document { get; }

		public EnumerationModel Model => Document.EnumerationModel;

		public ICommand SaveAndExportCommand {
			// Save and export is enabled only while the document is modified.
			get { return new DelegateCommand(obj => Document.SaveAndExport(), obj => Document.IsModified); }
		}

		public ICommand AddEnumerationCommand {
			get { return new DelegateCommand(AddNewEnumeration); }
		}

		public ICommand RemoveEnumerationCommand {
			get { return new DelegateCommand(RemoveEnumeration, obj => obj is EnumerationValueViewModel); }
		}

		public ICommand OpenEnumerationCommand {
			get { return new DelegateCommand(obj => SelectedItem = obj as EnumerationValueViewModel); }
		}

		public List<EnumerationValueViewModel> Items {
			get {
				// An empty search shows every item, otherwise the filtered list. Either way a new
				// name-sorted list is built on each read, so bindings refresh only on
				// PropertyChanged.
				return (SearchString == string.Empty ? m_Items : m_FoundItems).OrderBy(x => x.Name).ToList();
			}
			set {
				if (value == m_Items) {
					return;
				}

				m_Items = value;
				OnPropertyChanged(nameof(Items));
			}
		}

		public EnumerationValueViewModel SelectedItem {
			get {
				return m_SelectedItem;
			}
			set {
				if (value == m_SelectedItem) {
					return;
				}

				m_SelectedItem = value;
				OnPropertyChanged(nameof(SelectedItem));
			}
		}

		public string SearchString {
			get {
				// Null is reported as empty, so the Items getter can test for the unfiltered case
				// with a plain comparison.
				return m_SearchString ?? string.Empty;
			}

			set {
				if (value == m_SearchString) {
					return;
				}

				m_SearchString = value;
				Search(m_SearchString);
				OnPropertyChanged(nameof(SearchString));
			}
		}

		/// <summary>
		/// Keyed by model, so an enumeration keeps its view model across syncs.
		/// </summary>
		private readonly Dictionary<Enumeration, EnumerationValueViewModel> m_Enumerations = new Dictionary<Enumeration, EnumerationValueViewModel>();
		private List<EnumerationValueViewModel> m_FoundItems;
		private List<EnumerationValueViewModel> m_Items;
		private EnumerationValueViewModel m_SelectedItem;
		private string m_SearchString;

		public EnumerationViewModel(EnumerationDocument document) {
			Document = document;
			Document.ModifiedStatusChanged += (sender, args) => SyncToModel();
			Items = new List<EnumerationValueViewModel>();
			m_FoundItems = new List<EnumerationValueViewModel>();
			SyncToModel();
		}

		public void SyncToModel() {
			var requiresReordering = false;
			var modelSet = new HashSet<Enumeration>(Model.Container.Enumerations.Values);
			foreach (var key in m_Enumerations.Keys.ToList()) {
				if (!modelSet.Contains(key)) {
					m_Enumerations.Remove(key);
					requiresReordering = true;
				}
			}

			foreach (var item in modelSet) {
				if (!m_Enumerations.ContainsKey(item)) {
					m_Enumerations.Add(item, new EnumerationValueViewModel(item, Document));
					requiresReordering = true;
				}
			}

			// Only a change in membership rebuilds the list, reapplies the filter and reselects.
			// The selection is the first item of the shown view, which is the first by name among
			// the matches.
			if (requiresReordering) {
				Items = new List<EnumerationValueViewModel>(m_Enumerations.Values.OrderBy(item => item.Model.Index));
				Search(SearchString);
				SelectedItem = Items.FirstOrDefault();
			}

			var forceUpdate = false;

			foreach (var enumerationViewModel in m_Items) {
				// A rename is detected before the item syncs. It forces a refresh because the
				// shown view is sorted by name.
				if (enumerationViewModel.Name != enumerationViewModel.Model.Name) {
					forceUpdate = true;
				}
				enumerationViewModel.SyncToModel();
			}

			if (forceUpdate) {
				OnPropertyChanged(nameof(Items));
			}
		}

		public void Search(string searchString) {
			m_FoundItems = new List<EnumerationValueViewModel>();

			// Splits on single spaces, and every keyword must appear in the name, ignoring case.
			// For example, "hp max" matches "Max_HP_Value". An empty search yields one empty
			// keyword, which every name contains.
			var keywords = searchString.Split(' ');
			foreach (var item in m_Items) {
				if (keywords.All(keyword => item.Name.ToLower().Contains(keyword.ToLower()))) {
					m_FoundItems.Add(item);
				}
			}

			OnPropertyChanged(nameof(Items));
		}

		public void AddNewEnumeration(object obj) {
			try {
				var newEnumerationModel = new Enumeration() {
					Id = Guid.NewGuid(),
					Name = NextNameGeneratorHelper.CreateNextName(Model.Container.Enumerations.Values.Select(enumObject => enumObject.Name).Where(name => name.StartsWith("New_enum_")).ToList(), "New_enum_"),
					Index = Document.EnumerationModel.Container.Enumerations.Count
				};
				var command = new AddEnumerationCommand(Document.EnumerationModel, newEnumerationModel);
				Document.Commands.Do(command);
				// The command's modified-status event has re-synced the list. The unfiltered list is
				// searched, so an active search does not hide the new entry.
				var defaultItemViewModel = m_Items.First(item => item.Model.Name == newEnumerationModel.Name);
				SelectedItem = defaultItemViewModel;
			}
			catch (Exception e) {
				MacrosHelper.GetMessageService().PostErrorMessage(string.Format("[Stats Editor]: Cannot add enumeration.\nDetailed message: {0}.\nStackTrace: {1}", e.Message, e.StackTrace));
			}
		}

		public void RemoveEnumeration(object obj) {
			var item = obj as EnumerationValueViewModel;
			if (item != null) {
				try {
					var command = new RemoveEnumerationCommand(Document.EnumerationModel, item.Model);
					Document.Commands.Do(command);
				}
				catch (Exception e) {
					MacrosHelper.GetMessageService().PostErrorMessage(string.Format("[Stats Editor]: Cannot remove enumeration.\nDetailed message: {0}.\nStackTrace: {1}", e.Message, e.StackTrace));
				}
			}
		}
	}
}
