/*
 * Lets the user move treasure table names between an available list and the tables assigned to a
 * bound JournalTreasureTableListField. ExistingTreasureTables is loaded in the constructor and
 * copied into AvailableTreasureTables. Each new Field rebuilds that copy without the tables the
 * field holds. AssignTable and UnassignTable move one name at a time and keep
 * AvailableTreasureTables, Field.Model.Strings and Field.TreasureTables in step, posting warnings
 * when they disagree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EoCPlugin;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Commands;
using AlnoTix;

namespace Journal.JournalEditor.MVVM.Controls
{
	public partial class JournalTreasureTableListEditor
	{
		/// <summary>
		/// Every table name known to the editor; CommitChangesCommand filters the requested tables
		/// against it.
		/// </summary>
		public List<string> ExistingTreasureTables { get; }
		/// <summary>
		/// Tables not assigned to Field, kept observable so a bound list refreshes as tables move.
		/// </summary>
		public ObservableCollection<string> AvailableTreasureTables { get; }

		/// <summary>
		/// The callback fires on each new value, and a null Field leaves every existing table
		/// available.
		/// </summary>
		public static readonly DependencyProperty FieldProperty = 
			DependencyProperty.Register(
				nameof(Field), typeof(JournalTreasureTableListField), typeof(JournalTreasureTableListEditor), 
				new FrameworkPropertyMetadata(null, OnFieldChanged)
			);
		public JournalTreasureTableListField Field
		{
			get => (JournalTreasureTableListField) GetValue(FieldProperty);
			set => SetValue(FieldProperty, value);
		}

		/// <summary>
		/// Runs whenever Field is set, so the tables the new field already holds leave the
		/// available list. The available list is rebuilt first, so tables held by an earlier field return to it.
		/// </summary>
		private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is JournalTreasureTableListEditor editor)) return;
			editor.ResetAvailableList();
			editor.RemoveAssignedTablesFromAvailable();
		}
		
		public ICommand AssignCommand
		{
			get
			{
				// The as-cast yields null for a parameter that is not a list, so the
				// null-conditional skips it. Cast still throws for an item that is not a string.
				// ToList copies the names before AssignTable changes AvailableTreasureTables.
				return new DelegateCommand(obj =>
				{
					(obj as IList)?.Cast<string>().ToList().ForEach(AssignTable);
				});
			}
		}
			
		public ICommand UnassignCommand
		{
			get
			{
				// Mirrors AssignCommand, passing each selected name to UnassignTable.
				return new DelegateCommand(obj =>
				{
					(obj as IList)?.Cast<string>().ToList().ForEach(UnassignTable);
				});
			}
		}
		
		public ICommand CommitChangesCommand
		{
			get
			{
				// The parameter is the full wanted set of tables. Model entries missing from it
				// are unassigned, and its entries missing from the model are assigned only if
				// ExistingTreasureTables holds them. Example: the model holds T1 and T2 and the
				// parameter is T2 and T3. T1 is removed, and T3 is added when it is an existing
				// table.
				return new DelegateCommand(obj =>
				{
					if (Field == null) return;
					
					if (!(obj is IEnumerable<string> availableTables)) return;
					
					// ToList materialises the result before unassigning, because Except reads
					// Field.Model.Strings lazily while UnassignTable removes from it.
					var tablesToUnassign = Field.Model.Strings.Except(availableTables).ToList();
					tablesToUnassign.ForEach(UnassignTable);
					
					var tablesToAssign = availableTables.Except(Field.Model.Strings).Intersect(ExistingTreasureTables).ToList();
					tablesToAssign.ForEach(AssignTable);
				});
			}
		}

		public JournalTreasureTableListEditor()
		{
			AvailableTreasureTables = new ObservableCollection<string>();
			ExistingTreasureTables = new List<string>();

			// Done before InitializeComponent so bindings see the full list on first read;
			// DataContext then becomes the control itself.
			FetchExistingTreasureTables();
			ResetAvailableList();

			InitializeComponent();

			DataContext = this;
		}
		
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Any other data context type posts an error and leaves the available list untouched.
			if (!(e.NewValue is JournalTreasureTableListField))
			{
				ToolFramework.Instance.MessageService.PostErrorMessage("[TreasureTableListEditor] Failed to load table list because DataContext is not the correct type");
				return;
			}

			RemoveAssignedTablesFromAvailable();
		}

		private void FetchExistingTreasureTables()
		{
			ExistingTreasureTables.Clear();
			// Cleared first so a second fetch does not duplicate names.
			MTreasureTableManager.FetchTreasureTables(ExistingTreasureTables);
		}

		private void ResetAvailableList()
		{
			AvailableTreasureTables.Clear();
			ExistingTreasureTables.ForEach(AvailableTreasureTables.Add);
		}

		private void RemoveAssignedTablesFromAvailable()
		{
			if (Field == null) return;
			// Uses the field's view-model list and enumerates a copy of it.
			Field.TreasureTables.ToList().ForEach(table => { AvailableTreasureTables.Remove(table); });
		}
		
		private void ToggleTable(string table)
		{
			if (Field == null) return;
			
			if (Field.Model.Strings.Contains(table)) UnassignTable(table);
			else AssignTable(table);
		}
		
		private void AssignTable(string table)
		{
			if (Field == null) return;
			
			// Removal fails for a table that is already assigned or was not fetched, which blocks
			// double assignment.
			if (AvailableTreasureTables.Remove(table))
			{
				Field.Model.Strings.Add(table);
				Field.TreasureTables.Add(table);
			}
			else
			{
				PrintWarning($"Could not assign table {table} because it is not available!");
			}
		}

		private void UnassignTable(string table)
		{
			if (Field == null) return;
			
			// The model decides whether the table is assigned. When the view-model list lacks it,
			// the table leaves the model but is not made available again.
			if (Field.Model.Strings.Remove(table))
			{
				if (Field.TreasureTables.Remove(table)) AvailableTreasureTables.Add(table);
				else PrintWarning($"Could not unassign table {table} because it is not assigned in the ViewModel! (VM out of sync!)");
			}
			else
			{
				PrintWarning($"Could not unassign table {table} because it is not assigned in the DataModel!");
			}
		}
		
		private void PrintWarning(string message)
		{
			ToolFramework.Instance.MessageService.PostWarningMessage(message);
		}
	}
}
