/*
 * Handles the events of a dialog that edits a character's visual set, made of four resource lists
 * and three color lists, with one index per slot held in m_VisualSetRandom. Prev and Next buttons
 * step a slot's index with wrap-around, Random buttons pick new ones, and Use buttons take the row
 * selected in the list. Each of these changes runs between ResetVisualSet and ApplyVisualSet.
 * Color add, replace and remove edit m_VisualSet's lists and the matching grid rows together, then
 * rewrap the indices against the new count. Save copies the edited state to m_Character, and
 * Cancel closes without writing anything.
 */
namespace EoCPlugin 
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using DortaLor;
	using AlnoTix;

	using VisualResource = DortaLor.VisualResource;

	public partial class CharacterVisualSetDialog : Form, IUpdateable
	{
		public void Save_Click(object sender, EventArgs e)
		{
			// The visual set itself is written back only when the character has no root template.
			// The random selection is always written, whether or not the template is set.
			if (string.IsNullOrEmpty(m_Character.RootTemplate))
			{
				m_Character.VisualSet = m_VisualSet;
			}
			m_Character.VisualSetRandom = m_VisualSetRandom;
			Close();
		}

		private void PrevIndex_Click(object sender, EventArgs e)
		{
			ResetVisualSet();
			if (sender == m_BtnPrevVisual1)
			{
				// Visual1 wraps inline with a floored modulo, so stepping back from 0 lands on the
				// last item. For example, with 3 items: wrapped = -1, Floor(-1/3) = -1, and -1 -
				// (-1*3) = 2. An empty list gives 0.
				var sz = (uint)(m_ListBoxVisual1List.Items.Count);
				var wrapped = (int)m_VisualSetRandom.Visual1Index - 1;
				var wrapped2 = sz == 0 ? 0 : (wrapped - (int)Math.Floor((float)wrapped / sz) * (int)sz);
				SetVisual1((uint)wrapped2);
			}
			else if (sender == m_BtnPrevVisual2)
			{
				// The other slots pass the current index, a delta of -1 and the current item count
				// to WrapIndex.
				SetVisual2(Module1.WrapIndex(m_VisualSetRandom.Visual2Index, -1, (uint)m_ListBoxVisual2List.Items.Count));
			}
			else if (sender == m_BtnPrevVisual3)
			{
				SetVisual3(Module1.WrapIndex(m_VisualSetRandom.Visual3Index, -1, (uint)m_ListBoxVisual3List.Items.Count));
			}
			else if (sender == m_BtnPrevVisual4)
			{
				SetVisual4(Module1.WrapIndex(m_VisualSetRandom.Visual4Index, -1, (uint)m_ListBoxVisual4List.Items.Count));
			}
			else if (sender == m_BtnPrevColor1)
			{
				SetColor1(Module1.WrapIndex(m_VisualSetRandom.Color1Index, -1, (uint)m_DataGridViewColor1List.RowCount));
			}
			else if (sender == m_BtnPrevColor2)
			{
				SetColor2(Module1.WrapIndex(m_VisualSetRandom.Color2Index, -1, (uint)m_DataGridViewColor2List.RowCount));
			}
			else if (sender == m_BtnPrevColor3)
			{
				SetColor3(Module1.WrapIndex(m_VisualSetRandom.Color3Index, -1, (uint)m_DataGridViewColor3List.RowCount));
			}
			else if (sender == m_BtnPrevColor4)
			{
				// Colors 4 and 5 draw from the third color list, so they wrap against that grid's
				// row count. Stepping them elsewhere would have to match the other places that
				// treat slots 4 and 5 as sharing list 3.
				SetColor4(Module1.WrapIndex(m_VisualSetRandom.Color4Index, -1, (uint)m_DataGridViewColor3List.RowCount));
			}
			else if (sender == m_BtnPrevColor5)
			{
				SetColor5(Module1.WrapIndex(m_VisualSetRandom.Color5Index, -1, (uint)m_DataGridViewColor3List.RowCount));
			}
			ApplyVisualSet();
		}

		private void NextIndex_Click(object sender, EventArgs e)
		{
			ResetVisualSet();
			if (sender == m_BtnNextVisual1)
			{
				var sz = (uint)(m_ListBoxVisual1List.Items.Count);
				var wrapped = (int)m_VisualSetRandom.Visual1Index + 1;
				// With 3 items, stepping forward from index 2 gives wrapped = 3, Floor(3/3) = 1,
				// and 3 - 3 = 0, so the index returns to the first item.
				var wrapped2 = sz == 0 ? 0 : (wrapped - (int)Math.Floor((float)wrapped / sz) * (int)sz);
				SetVisual1((uint)wrapped2);
			}
			else if (sender == m_BtnNextVisual2)
			{
				SetVisual2(Module1.WrapIndex(m_VisualSetRandom.Visual2Index, 1, (uint)m_ListBoxVisual2List.Items.Count));
			}
			else if (sender == m_BtnNextVisual3)
			{
				SetVisual3(Module1.WrapIndex(m_VisualSetRandom.Visual3Index, 1, (uint)m_ListBoxVisual3List.Items.Count));
			}
			else if (sender == m_BtnNextVisual4)
			{
				SetVisual4(Module1.WrapIndex(m_VisualSetRandom.Visual4Index, 1, (uint)m_ListBoxVisual4List.Items.Count));
			}
			else if (sender == m_BtnNextColor1)
			{
				SetColor1(Module1.WrapIndex(m_VisualSetRandom.Color1Index, 1, (uint)m_DataGridViewColor1List.RowCount));
			}
			else if (sender == m_BtnNextColor2)
			{
				SetColor2(Module1.WrapIndex(m_VisualSetRandom.Color2Index, 1, (uint)m_DataGridViewColor2List.RowCount));
			}
			else if (sender == m_BtnNextColor3)
			{
				SetColor3(Module1.WrapIndex(m_VisualSetRandom.Color3Index, 1, (uint)m_DataGridViewColor3List.RowCount));
			}
			else if (sender == m_BtnNextColor4)
			{
				SetColor4(Module1.WrapIndex(m_VisualSetRandom.Color4Index, 1, (uint)m_DataGridViewColor3List.RowCount));
			}
			else if (sender == m_BtnNextColor5)
			{
				SetColor5(Module1.WrapIndex(m_VisualSetRandom.Color5Index, 1, (uint)m_DataGridViewColor3List.RowCount));
			}
			ApplyVisualSet();
		}

		private void RandomIndex_Click(object sender, EventArgs e)
		{
			ResetVisualSet();
			if (sender == m_BtnRandomVisual1)
			{
				RandomVisual1();
			}
			else if (sender == m_BtnRandomVisual2)
			{
				RandomVisual2();
			}
			else if (sender == m_BtnRandomVisual3)
			{
				RandomVisual3();
			}
			else if (sender == m_BtnRandomVisual4)
			{
				RandomVisual4();
			}
			else if (sender == m_BtnRandomColor1)
			{
				RandomColor1();
			}
			else if (sender == m_BtnRandomColor2)
			{
				RandomColor2();
			}
			else if (sender == m_BtnRandomColor3)
			{
				RandomColor3();
			}
			else if (sender == m_BtnRandomColor4)
			{
				RandomColor4();
			}
			else if (sender == m_BtnRandomColor5)
			{
				RandomColor5();
			}
			else if (sender == m_BtnRandom)
			{
				// Any sender other than the nine per-slot buttons must be m_BtnRandom for anything
				// to change. An unknown sender still runs ResetVisualSet and ApplyVisualSet.
				Random();
			}
			ApplyVisualSet();
		}

		private void RemoveResource_Click(object sender, EventArgs e)
		{
			List<VisualResource> resourceList;
			var buttonContext = sender as Button;
			// The button's Tag must hold an ECharacterVisualSetType. A sender that is not a
			// Button, or a Tag of another type, makes this line throw.
			var type = (ECharacterVisualSetType)buttonContext.Tag;
			var context = GetTypeContext(type);
			resourceList = context.m_List;
			var index = context.m_ListBox.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected, and in that case nothing is removed.
			if (index >= 0)
			{
				resourceList.RemoveAt(index);
				int newIndex;
				if (resourceList.Count == 0)
				{
					newIndex = -1;
				}
				else
				{
					// Removing from the List does not notify the ListBox, so SelectedIndex still
					// refers to the removed row. Subtracting one moves the selection up, and gives
					// -1 when the first row was removed.
					newIndex = context.m_ListBox.SelectedIndex - 1;
				}
				context.m_ListBox.SelectedIndex = newIndex;
				// Clearing DataSource and assigning the list again makes the ListBox rebuild its
				// items from the shortened list. When the list is empty it is left unbound.
				context.m_ListBox.DataSource = null;
				if (resourceList.Count > 0)
				{
					context.m_ListBox.DataSource = resourceList;
				}

				if (type == ECharacterVisualSetType.Visual1List)
				{
					if (!m_VisualSetRandom.Visual1Unassigned)
					{
						// A delta of 0 only pulls the slot's index back into range of the new
						// count, such as when the last item was the one in use. Unassigned slots
						// keep their state untouched.
						SetVisual1(Module1.WrapIndex(m_VisualSetRandom.Visual1Index, 0, (uint)resourceList.Count));
					}
				}
				else if (type == ECharacterVisualSetType.Visual2List)
				{
					if (!m_VisualSetRandom.Visual2Unassigned)
					{
						SetVisual2(Module1.WrapIndex(m_VisualSetRandom.Visual2Index, 0, (uint)resourceList.Count));
					}
				}
				else if (type == ECharacterVisualSetType.Visual3List)
				{
					if (!m_VisualSetRandom.Visual3Unassigned)
					{
						SetVisual3(Module1.WrapIndex(m_VisualSetRandom.Visual3Index, 0, (uint)resourceList.Count));
					}
				}
				else if (type == ECharacterVisualSetType.Visual4List)
				{
					if (!m_VisualSetRandom.Visual4Unassigned)
					{
						SetVisual4(Module1.WrapIndex(m_VisualSetRandom.Visual4Index, 0, (uint)resourceList.Count));
					}
				}
			}
		}

		private void SelectResource_Click(object sender, EventArgs e)
		{
			ResetVisualSet();
			var buttonContext = sender as Button;
			var type = (ECharacterVisualSetType)buttonContext.Tag;
			var context = GetTypeContext(type);
			if (context.m_ListBox.SelectedIndex != -1)
			{
				var index = context.m_ListBox.SelectedIndex;
				SetIndex(type, (uint)index);
			}
			ApplyVisualSet();
		}

		private void SelectedIndex_Changed(object sender, EventArgs e)
		{
			var listBox = (ListBox)sender;
			var context = GetTypeContext((ECharacterVisualSetType)listBox.Tag);
			// The Use button follows the selection. For a read-only set the Replace button is
			// never touched here, so it stays in whatever state it already had.
			context.m_UseButton.Enabled = context.m_ListBox.SelectedIndex >= 0;
			if (!m_VisualSet.ReadOnly)
			{
				context.m_ReplaceButton.Enabled = context.m_ListBox.SelectedIndex >= 0;
			}
		}

		private unsafe void AddColor_Click(object sender, EventArgs e)
		{
			List<Color> colorList;
			Color color;
			DataGridView dataGridView;
			var button = sender as Button;

			// Only the three color lists have add buttons. Any other sender returns without doing
			// anything.
			if (button == m_BtnAddColor1)
			{
				dataGridView = m_DataGridViewColor1List;
				colorList = m_VisualSet.Color1List;
			}
			else if (button == m_BtnAddColor2)
			{
				dataGridView = m_DataGridViewColor2List;
				colorList = m_VisualSet.Color2List;
			}
			else if (button == m_BtnAddColor3)
			{
				dataGridView = m_DataGridViewColor3List;
				colorList = m_VisualSet.Color3List;
			}
			else
			{
				return;
			}

			// Each color list holds at most seven entries, and once that limit is reached the
			// dialog is not shown.
			if (colorList.Count < 7)
			{
				var colorDialog = new ColorDialog();
				if (colorDialog.ShowDialog() == DialogResult.OK)
				{
					color = colorDialog.Color;
					// A color already in the list is ignored, so the list keeps distinct entries.
					// A cancelled dialog or a duplicate color leaves the visual set unchanged.
					if (!colorList.Contains(color))
					{
						ResetVisualSet();
						colorList.Add(color);
						// The grid row holds the color as its value and also paints the cell with
						// it, in both normal and selected states, so the row shows the color
						// itself.
						var index = dataGridView.Rows.Add(new object[] { color });
						var cell = dataGridView.Rows[index].Cells[0];
						cell.Style.BackColor = color;
						cell.Style.SelectionBackColor = color;

						// The edited m_VisualSet is copied into m_InternalVisualSet before
						// ApplyVisualSet runs.
						m_VisualSet.FillInTo(m_InternalVisualSet);
						ApplyVisualSet();
					}
				}
			}
		}

		private void RemoveColor_Click(object sender, EventArgs e)
		{
			List<Color> colorList;
			DataGridView dataGridView;
			var button = sender as Button;

			if (button == m_BtnRemoveColor1)
			{
				dataGridView = m_DataGridViewColor1List;
				colorList = m_VisualSet.Color1List;
			}
			else if (button == m_BtnRemoveColor2)
			{
				dataGridView = m_DataGridViewColor2List;
				colorList = m_VisualSet.Color2List;
			}
			else if (button == m_BtnRemoveColor3)
			{
				dataGridView = m_DataGridViewColor3List;
				colorList = m_VisualSet.Color3List;
			}
			else
			{
				return;
			}

			if (dataGridView.SelectedCells.Count > 0)
			{
				// Only the first selected cell counts. Its row index is the same in the grid and
				// in the list, because rows and list entries are added and removed in step.
				var index = dataGridView.SelectedCells[0].RowIndex;
				if (index >= 0)
				{
					// The entry is removed from the list and from the grid at the same index,
					// which keeps the two parallel for later lookups by row.
					colorList.RemoveAt(index);
					dataGridView.Rows.RemoveAt(index);

					if (dataGridView == m_DataGridViewColor1List)
					{
						if (!m_VisualSetRandom.Color1Unassigned)
						{
							SetColor1(Module1.WrapIndex(m_VisualSetRandom.Color1Index, 0, (uint)colorList.Count));
						}
					}
					else if (dataGridView == m_DataGridViewColor2List)
					{
						if (!m_VisualSetRandom.Color2Unassigned)
						{
							SetColor2(Module1.WrapIndex(m_VisualSetRandom.Color2Index, 0, (uint)colorList.Count));
						}
					}
					else if (dataGridView == m_DataGridViewColor3List)
					{
						if (!m_VisualSetRandom.Color3Unassigned)
						{
							SetColor3(Module1.WrapIndex(m_VisualSetRandom.Color3Index, 0, (uint)colorList.Count));
						}

						// Colors 4 and 5 index into the third list as well, so removing from it
						// must rewrap all three of these slots.
						if (!m_VisualSetRandom.Color4Unassigned)
						{
							SetColor4(Module1.WrapIndex(m_VisualSetRandom.Color4Index, 0, (uint)colorList.Count));
						}

						if (!m_VisualSetRandom.Color5Unassigned)
						{
							SetColor5(Module1.WrapIndex(m_VisualSetRandom.Color5Index, 0, (uint)colorList.Count));
						}
					}
				}
			}
		}

		private void SelectColor_Click(object sender, EventArgs e)
		{
			int index;
			var button = sender as Button;

			if (button == m_BtnUseSelectedColor1)
			{
				if (m_DataGridViewColor1List.SelectedCells.Count > 0)
				{
					index = m_DataGridViewColor1List.SelectedCells[0].RowIndex;
					if (index >= 0)
					{
						ResetVisualSet();
						SetColor1((uint)index);
						ApplyVisualSet();
					}
				}
			}
			else if (button == m_BtnUseSelectedColor2)
			{
				if (m_DataGridViewColor2List.SelectedCells.Count > 0)
				{
					index = m_DataGridViewColor2List.SelectedCells[0].RowIndex;
					if (index >= 0)
					{
						ResetVisualSet();
						SetColor2((uint)index);
						ApplyVisualSet();
					}
				}
			}
			else if (button == m_BtnUseSelectedColor3)
			{
				if (m_DataGridViewColor3List.SelectedCells.Count > 0)
				{
					index = m_DataGridViewColor3List.SelectedCells[0].RowIndex;
					if (index >= 0)
					{
						// The third color list feeds slots 3, 4 and 5, so using a row from it
						// assigns the same index to all three slots.
						ResetVisualSet();
						SetColor3((uint)index);
						SetColor4((uint)index);
						SetColor5((uint)index);
						ApplyVisualSet();
					}
				}
			}
		}

		private unsafe void ReplaceColor_Click(object sender, EventArgs e)
		{
			List<Color> colorList;
			DataGridView dataGridView;
			var button = sender as Button;

			if (button == m_BtnReplaceColor1)
			{
				dataGridView = m_DataGridViewColor1List;
				colorList = m_VisualSet.Color1List;
			}
			else if (button == m_BtnReplaceColor2)
			{
				dataGridView = m_DataGridViewColor2List;
				colorList = m_VisualSet.Color2List;
			}
			else if (button == m_BtnReplaceColor3)
			{
				dataGridView = m_DataGridViewColor3List;
				colorList = m_VisualSet.Color3List;
			}
			else
			{
				return;
			}

			if (dataGridView.SelectedCells.Count > 0)
			{
				var cell = dataGridView.SelectedCells[0];
				var index = cell.RowIndex;
				if (index >= 0)
				{
					var oldColor = colorList[index];
					// The picker opens on the current color, so confirming without a change gives
					// a color already in the list, which the duplicate check then ignores.
					var colorDialog = new ColorDialog()
					{
						Color = oldColor
					};

					if (colorDialog.ShowDialog() == DialogResult.OK)
					{
						var color = colorDialog.Color;
						if (!colorList.Contains(color))
						{
							ResetVisualSet();
							// The list entry, the cell value and the cell colors are all updated
							// together, so the grid keeps showing the stored color.
							colorList[index] = color;
							cell.Value = color;
							cell.Style.BackColor = color;
							cell.Style.SelectionBackColor = color;

							m_VisualSet.FillInTo(m_InternalVisualSet);
							ApplyVisualSet();
						}
					}
				}
			}
		}

		private void SelectedColorIndex_Changed(object sender, EventArgs e)
		{
			DataGridView dataGridView = (DataGridView)sender;
			Button replaceButton;
			Button useButton;
			if (dataGridView == m_DataGridViewColor1List)
			{
				useButton = m_BtnUseSelectedColor1;
				replaceButton = m_BtnReplaceColor1;
			}
			else if (dataGridView == m_DataGridViewColor2List)
			{
				useButton = m_BtnUseSelectedColor2;
				replaceButton = m_BtnReplaceColor2;
			}
			else if (dataGridView == m_DataGridViewColor3List)
			{
				useButton = m_BtnUseSelectedColor3;
				replaceButton = m_BtnReplaceColor3;
			}
			else
			{
				return;
			}

			// When no cell is selected, both buttons are disabled. The Replace button is left
			// alone for a read-only set, as in SelectedIndex_Changed.
			if (dataGridView.SelectedCells.Count > 0)
			{
				var index = dataGridView.SelectedCells[0].RowIndex;
				useButton.Enabled = index >= 0;
				if (!m_VisualSet.ReadOnly)
				{
					replaceButton.Enabled = index >= 0;
				}
			}
			else
			{
				useButton.Enabled = false;
				if (!m_VisualSet.ReadOnly)
				{
					replaceButton.Enabled = false;
				}
			}
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ClearRandom_Click(object sender, EventArgs e)
		{
			// Each clear button marks only its own slot as unassigned.
			if (sender == m_BtnClearVisual1Random)
			{
				SetVisual1Unassigned(true);
			}
			else if (sender == m_BtnClearVisual2Random)
			{
				SetVisual2Unassigned(true);
			}
			else if (sender == m_BtnClearVisual3Random)
			{
				SetVisual3Unassigned(true);
			}
			else if (sender == m_BtnClearVisual4Random)
			{
				SetVisual4Unassigned(true);
			}
			else if (sender == m_BtnClearColor1Random)
			{
				SetColor1Unassigned(true);
			}
			else if (sender == m_BtnClearColor2Random)
			{
				SetColor2Unassigned(true);
			}
			else if (sender == m_BtnClearColor3Random)
			{
				SetColor3Unassigned(true);
			}
			else if (sender == m_BtnClearColor4Random)
			{
				SetColor4Unassigned(true);
			}
			else if (sender == m_BtnClearColor5Random)
			{
				SetColor5Unassigned(true);
			}
			else
			{
				// Any sender that is not one of the nine per-slot buttons clears every slot.
				SetVisual1Unassigned(true);
				SetVisual2Unassigned(true);
				SetVisual3Unassigned(true);
				SetVisual4Unassigned(true);
				SetColor1Unassigned(true);
				SetColor2Unassigned(true);
				SetColor3Unassigned(true);
				SetColor4Unassigned(true);
				SetColor5Unassigned(true);
			}
		}

		private void m_BtnSet_Click(object sender, EventArgs e)
		{
			var inputBox = new TextInputBox();
			if (inputBox.ShowDialog() == DialogResult.OK)
			{
				// The text is passed to Set only when the input box closes with OK.
				Set(inputBox.Input);
			}
		}

		#region Dispose
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// On explicit disposal DisposeCore runs first, and the finally block ensures the base form
				// is disposed even if DisposeCore throws.
				try
				{
					this.DisposeCore();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			// Only reached when disposing is false, since the try block returns and the finally
			// block already disposes the base.
			base.Dispose(false);
		}
		#endregion

		/// <summary>
		/// Groups the controls of one resource slot with the list it shows. GetTypeContext returns
		/// this for the ECharacterVisualSetType found in a control's Tag, which lets one handler
		/// serve all four slots.
		/// </summary>
		protected class CharacterVisualSetTypeContext
		{
			public Button m_AddButton;
			public Button m_UseButton;
			public Button m_ReplaceButton;
			public Button m_RemoveButton;
			public Button m_ClearRandomButton;
			public Button m_PrevIndexButton;
			public Button m_NextIndexButton;
			public ListBox m_ListBox;
			public TextBox m_RandomIndexText;
			/// <summary>
			/// This is the list bound as the ListBox's DataSource. RemoveResource edits it
			/// directly, so its positions match the ListBox rows.
			/// </summary>
			public List<VisualResource> m_List;
		}

		/// <summary>
		/// Names the four resource slots, which are stored in control Tags and passed to
		/// GetTypeContext and SetIndex.
		/// </summary>
		private enum ECharacterVisualSetType
		{
			Visual1List,
			Visual2List,
			Visual3List,
			Visual4List,
			/// <summary>
			/// MAX follows the four slot values, so it equals their count, 4.
			/// </summary>
			MAX
		}
	}
}
