/*
 * Shows the flag combinations that have no valid child node, lets the user tick the ones to
 * ignore, and writes those ticks back to the dialog. The grid is bound to a list of
 * MInvalidFlagCombination, with the Ignore column bound to its Ignore property and the Node column
 * bound to ParentNodeUUIDDescription. A mouse-down stores the selected rows, so that ticking one
 * box copies the tick to each stored row. When exactly one row or cell is selected, its
 * Description appears beside the grid. Save and Refresh both pass the bound list to
 * SetIgnoreInvalidFlagCombinations.
 */
using Container = System.ComponentModel.Container;
using DataGridView = System.Windows.Forms.DataGridView;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlreRio
{
	/// <summary>
	/// Carries the text of the clicked Node cell, which is the parent UUID or "Greeting node" when
	/// that UUID is empty.
	/// </summary>
	public class MIgnoreInvalidFlagCombinationsEventArgs : EventArgs
	{
		private string m_NodeUUID;

		public string NodeUUID
		{
			get
			{
				return m_NodeUUID;
			}
		}

		public MIgnoreInvalidFlagCombinationsEventArgs(string nodeUUID)
		{
			m_NodeUUID = nodeUUID;
		}
	}

	public partial class MIgnoreInvalidFlagCombinationsForm : Form
	{
		/// <summary>
		/// Raised with the dialog as sender and an MIgnoreInvalidFlagCombinationsEventArgs as the
		/// event data.
		/// </summary>
		public event EventHandler NodeDoubleClicked;

		private IDialog m_Dialog;

		/// <summary>
		/// Stays null until the first mouse-down on a cell, and OnCurrentCellDirtyChanged does
		/// nothing while it is null.
		/// </summary>
		private DataGridViewSelectedRowCollection m_SelectedRows;

		/// <summary>
		/// OnSelectionChanged looks rows up in this list by grid row index, so it must stay the
		/// same list as the grid's DataSource; a refresh replaces both together.
		/// </summary>
		private List<MInvalidFlagCombination> m_Combinations;

		protected void safe_NodeDoubleClicked(object sender, EventArgs e)
		{
			// Copying to a local first means a handler removed between the null check and the call
			// can't leave a null delegate to invoke.
			EventHandler handler = NodeDoubleClicked;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		public MIgnoreInvalidFlagCombinationsForm()
		{
			bool initialized = false;
			try
			{
				this.InitializeComponent();
				initialized = true;
			}
			finally
			{
				// If InitializeComponent throws, the partly built controls are released before the
				// exception propagates.
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// The call to this() runs InitializeComponent first, so the grid and its two designer
		/// columns exist before they are configured here.
		/// </summary>
		public MIgnoreInvalidFlagCombinationsForm(IDialog dialog, List<MInvalidFlagCombination> combinations)
			: this()
		{
			bool initialized = false;
			try
			{
				m_Dialog = dialog;
				// Without this, binding would add a column for each public property of
				// MInvalidFlagCombination next to the two designer columns.
				m_InvalidFlagCombinations.AutoGenerateColumns = false;
				m_InvalidFlagCombinations.Columns[0].DataPropertyName = "Ignore";
				m_InvalidFlagCombinations.Columns[1].DataPropertyName = "ParentNodeUUIDDescription";
				m_InvalidFlagCombinations.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
				m_Combinations = combinations;
				m_InvalidFlagCombinations.DataSource = combinations;
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					((IDisposable)this).Dispose();
				}
			}
		}

		private void OnInvalidFlagCombinationsCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Column 1 is the read-only Node column, so the value passed on is its display text.
			if (e.ColumnIndex == 1)
			{
				safe_NodeDoubleClicked(m_Dialog, new MIgnoreInvalidFlagCombinationsEventArgs(m_InvalidFlagCombinations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()));
			}
		}

		private void OnSaveDialog(object sender, EventArgs e)
		{
			// Binding writes the ticks straight into these objects, so this list already holds the
			// user's choices.
			List<MInvalidFlagCombination> list = (List<MInvalidFlagCombination>)m_InvalidFlagCombinations.DataSource;
			m_Dialog.SetIgnoreInvalidFlagCombinations(list);
			Close();
		}

		private void OnCancelClicked(object sender, EventArgs e)
		{
			Close();
		}

		private void OnRefreshList(object sender, EventArgs e)
		{
			// The current Ignore marks are stored on the dialog before it is asked again, so a
			// refresh keeps the user's choices. The new list is kept in m_Combinations and bound
			// to the grid.
			List<MInvalidFlagCombination> list = (List<MInvalidFlagCombination>)m_InvalidFlagCombinations.DataSource;
			m_Dialog.SetIgnoreInvalidFlagCombinations(list);
			m_Combinations = (List<MInvalidFlagCombination>)m_Dialog.GetInvalidFlagCombinations();
			m_InvalidFlagCombinations.DataSource = m_Combinations;
		}

		/// <summary>
		/// Runs as soon as a checkbox is clicked, before the edit is committed. For example, with
		/// three rows selected at mouse-down, ticking one box sets all three to true, and
		/// CommitEdit pushes the change into the bound Ignore values at once.
		/// </summary>
		private void OnCurrentCellDirtyChanged(object sender, EventArgs e)
		{
			if (m_SelectedRows != null)
			{
				DataGridViewCell currentCell = m_InvalidFlagCombinations.CurrentCell;
				if (currentCell.RowIndex >= 0 && currentCell.ColumnIndex == 0)
				{
					bool isChecked = false;
					// The uncommitted state is read here; any value other than a boxed true counts
					// as unchecked.
					if (m_InvalidFlagCombinations.Rows[currentCell.RowIndex].Cells[currentCell.ColumnIndex].EditedFormattedValue != null && m_InvalidFlagCombinations.Rows[currentCell.RowIndex].Cells[currentCell.ColumnIndex].EditedFormattedValue.Equals(true))
					{
						isChecked = true;
					}
					for (int i = 0; i < m_SelectedRows.Count; i++)
					{
						m_InvalidFlagCombinations.Rows[m_SelectedRows[i].Index].Cells[currentCell.ColumnIndex].Value = isChecked;
					}
				}
				m_InvalidFlagCombinations.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		private void OnInvalidFlagCombinationsCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			// The rows are stored at mouse-down so the later dirty-state handler knows which rows
			// to update.
			m_SelectedRows = m_InvalidFlagCombinations.SelectedRows;
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// -1 stands for "not exactly one row"; for example, if rows 2 and 5 are selected, the
			// count is 2 and the message is cleared.
			int rowIndex = -1;
			if (m_InvalidFlagCombinations.SelectedRows.Count == 1)
			{
				rowIndex = m_InvalidFlagCombinations.SelectedRows[0].Index;
			}
			else if (m_InvalidFlagCombinations.SelectedCells.Count == 1)
			{
				rowIndex = m_InvalidFlagCombinations.SelectedCells[0].RowIndex;
			}
			if (rowIndex != -1)
			{
				// The row index maps onto m_Combinations because the grid is bound to that list.
				m_Message.Text = m_Combinations[rowIndex].Description;
			}
			else
			{
				m_Message.Text = "";
			}
		}
	}
}
