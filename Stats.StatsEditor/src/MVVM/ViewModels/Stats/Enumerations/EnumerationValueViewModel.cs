/*
 * Presents one value list for editing and routes every change through the document's command stack
 * instead of writing the model. The Name setter and the add and remove commands only issue
 * commands. The shown name and item list change when SyncToModel copies them back from the model,
 * which the constructor also does once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Enumerations {
	/// <summary>
	/// One named value list of the enumerations document: its name and items, changed through the
	/// document's undoable commands.
	/// </summary>
	internal class EnumerationValueViewModel : AbstractViewModel {
		public Enumeration Model { get; }

		public EnumerationDocument Document { get; }

		public string Name {
			get { return m_Name; }
			set {
				if (value != Model.Name) {
					// m_Name is not touched here, so Name keeps its old text until SyncToModel
					// runs after the command.
					Document.Commands.Do(new ChangeEnumerationNamePropertyCommand(Model, value));
				}
			}
		}

		public List<EnumerationItem> Items { get; private set; } = new List<EnumerationItem>();

		public ICommand AddItemCommand {
			get { return new DelegateCommand(AddItem); }
		}

		public ICommand RemoveItemCommand {
			get { return new DelegateCommand(obj => Document.Commands.Do(new RemoveEnumerationItemCommand(Model, (EnumerationItem)obj)), obj => obj is EnumerationItem); }
		}

		private string m_Name;

		public EnumerationValueViewModel(Enumeration model, EnumerationDocument document) {
			Model = model ?? throw new ArgumentNullException(nameof(model));
			Document = document ?? throw new ArgumentNullException(nameof(document));
			SyncToModel();
		}

		public void SyncToModel() {
			if (m_Name != Model.Name) {
				m_Name = Model.Name;
				OnPropertyChanged(nameof(Name));
			}

			// SequenceEqual compares the item objects in order, and the list is replaced rather
			// than changed so that bindings receive a new collection.
			if (!Items.SequenceEqual(Model.Items.Items)) {
				Items = Model.Items.Items.ToList();
				OnPropertyChanged(nameof(Items));
			}
		}

		private void AddItem(object obj) {
			// The new item goes at the end: with three items, its Index is 3. A parameter that is
			// not a string gives an empty value.
			var item = new EnumerationItem {
				Value = obj as string ?? string.Empty,
				Index = Model.Items.Items.Count
			};
			Document.Commands.Do(new AddEnumerationItemCommand(Model, item));
		}
	}
}
