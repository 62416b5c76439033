/*
 * Drives the selection side of a visual set editor: it builds the preview toolbar, steps,
 * randomizes, clears and parses the per-slot visual and color indices, and tears the panel down.
 * Edits enter through ChangeVisualSetType, ChangeVisualSetColor, Random and Set. Each of these
 * calls ResetVisualSet first, changes indices through SetVisual or SetColor and their Unassigned
 * counterparts, then calls ApplyVisualSet. Indices and unassigned flags are kept in
 * m_Data.VisualSetIndices, while clearing a slot is also pushed to the native indices object
 * through Module1, and the nav refresh reads indices back from that native object. m_Dirty records
 * any change so that DoCancelClose can ask the user before discarding edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EditorFramework;
using BelraLor.Controls;
using LSFrameworkPluginCSharp;
using AlnoTix;
using ls;
using WeifenLuo.WinFormsUI.Docking;
using MessageBox = BelraLor.Controls.MessageBox;

namespace DortaLor
{
	public unsafe partial class VisualSetEditorDialog : DockContentControl, IUpdateable
	{
		/// <summary>
		/// Builds the preview toolbar only when withPreview is true, and adds the resource text box
		/// and button only when both flags are true. The dialog registers with the TickService for
		/// updates only in the preview case. The module-unload subscription is made in every case,
		/// so a dialog without a preview still closes when the module unloads.
		/// </summary>
		private void InitializeWinformContent([MarshalAs(UnmanagedType.U1)] bool withPreview, [MarshalAs(UnmanagedType.U1)] bool withVisualResourceSelector)
		{
			if (withPreview)
			{
				// The adapter is stored in m_PreviewPanel and kept in a local in the same
				// expression. Layout on both panels is suspended until all toolbar items are
				// added, and it is resumed near the end of this block.
				PreviewPanelToDockContentAdapter<PreviewPanel> previewPanel = (m_PreviewPanel = new PreviewPanelToDockContentAdapter<PreviewPanel>());
				((Control)previewPanel).SuspendLayout();
				((Control)m_PreviewPanelPanel).SuspendLayout();
				m_PreviewPanel.DockPanel = m_PreviewPanelPanel;
				m_PreviewPanel.DockState = DockState.Document;
				m_PreviewPanel.TopMost = false;
				m_PreviewPanel.Show();
				m_AnimationDropDown = new ToolStripComboBox();
				m_PreviewPanel.ActualPanel.ToolStrip.Items.Add(m_AnimationDropDown);
				m_AnimationDropDown.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				m_AnimationDropDown.AutoCompleteSource = AutoCompleteSource.ListItems;
				m_AnimationDropDown.Width = 350;
				ToolStripButton playAnimationButton = new ToolStripButton("Play Animation");
				m_PreviewPanel.ActualPanel.ToolStrip.Items.Add(playAnimationButton);
				playAnimationButton.Click += PlayAnimation_Click;
				m_PreviewPanel.ActualPanel.ToolStrip.Items.Add(new ToolStripSeparator());
				if (withVisualResourceSelector)
				{
					m_PreviewResourceTextBox = new ToolStripTextBox();
					m_PreviewResourceTextBox.AutoSize = false;
					m_PreviewResourceTextBox.Width = 260;
					((ToolStripControlHost)m_PreviewResourceTextBox).Text = string.Empty;
					m_PreviewPanel.ActualPanel.ToolStrip.Items.Add(m_PreviewResourceTextBox);
					ToolStripButton resourcesButton = new ToolStripButton();
					resourcesButton.Image = (Image)new ComponentResourceManager(typeof(VisualSetEditorDialog)).GetObject("btnResources.Image");
					resourcesButton.Size = new Size(29, 26);
					resourcesButton.Click += btnResources_Click;
					m_PreviewPanel.ActualPanel.ToolStrip.Items.Add(resourcesButton);
				}
				((Control)m_PreviewPanelPanel).ResumeLayout(true);
				((Control)m_PreviewPanel).ResumeLayout(true);
				ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>().AddUpdateableObject((IUpdateable)this);
			}
			ToolFramework.Instance.Game.ModuleUnloaded += OnModuleUnLoaded;
		}

		/// <summary>
		/// Calls Destroy before removing the panel. A whitespace or empty Id means the panel was
		/// registered as a unique panel; otherwise it is removed as a non-unique one. If no
		/// PanelService is available, only Destroy runs.
		/// </summary>
		private void Close()
		{
			Destroy();
			PanelService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
			if (service != null)
			{
				if (string.IsNullOrWhiteSpace(base.Id))
				{
					service.RemovePanel((Control)this);
				}
				else
				{
					service.RemoveNonUniquePanel((DockContentControl)this);
				}
			}
		}

		private void OnModuleUnLoaded(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The type argument is unboxed as uint, so it must be a boxed uint, or an enum whose
		/// underlying type is uint; any other boxed type throws. Out-of-range slots skip the edit
		/// but still reach ApplyVisualSet. Prev and Next pass the current index, a step of -1 or
		/// +1, and the list box item count to WrapIndex.
		/// </summary>
		private void ChangeVisualSetType(object type, EVisualSetOperation operation)
		{
			ResetVisualSet();
			uint setIndex = (uint)type;
			if (setIndex < VisualSetTypeMax)
			{
				VisualSetTypeContext visualSetTypeContext = VisualContexts[(int)setIndex];
				ulong previousIndex = m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex];
				switch (operation)
				{
				case EVisualSetOperation.Prev:
					SetVisual(setIndex, Module1.WrapIndex(previousIndex, -1L, (uint)visualSetTypeContext.m_ListBox.Items.Count));
					break;
				case EVisualSetOperation.Next:
					SetVisual(setIndex, Module1.WrapIndex(previousIndex, 1L, (uint)visualSetTypeContext.m_ListBox.Items.Count));
					break;
				case EVisualSetOperation.Random:
					RandomVisual(setIndex);
					break;
				case EVisualSetOperation.Clear:
					SetVisualUnassigned(setIndex, true);
					break;
				}
				// The flag is ORed, so an operation that leaves the index unchanged keeps the
				// previous dirty state. For example, Clear on an already unassigned slot leaves it
				// as it was. SetVisualUnassigned may already have set the flag.
				m_Dirty |= m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex] != previousIndex;
			}
			ApplyVisualSet();
		}

		/// <summary>
		/// Mirrors ChangeVisualSetType for color slots. Here the step count is the data grid's
		/// RowCount rather than a list box item count.
		/// </summary>
		private void ChangeVisualSetColor(object color, EVisualSetOperation operation)
		{
			ResetVisualSet();
			uint colorIndex = (uint)color;
			if (colorIndex < VisualSetColorMax)
			{
				VisualSetColorContext visualSetColorContext = ColorContexts[(int)colorIndex];
				ulong previousColor = m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex];
				switch (operation)
				{
				case EVisualSetOperation.Prev:
					SetColor(colorIndex, Module1.WrapIndex(previousColor, -1L, (uint)visualSetColorContext.m_DataGrid.RowCount));
					break;
				case EVisualSetOperation.Next:
					SetColor(colorIndex, Module1.WrapIndex(previousColor, 1L, (uint)visualSetColorContext.m_DataGrid.RowCount));
					break;
				case EVisualSetOperation.Random:
					RandomColor(colorIndex);
					break;
				case EVisualSetOperation.Clear:
					SetColorUnassigned(colorIndex, true);
					break;
				}
				m_Dirty |= m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex] != previousColor;
			}
			ApplyVisualSet();
		}

		/// <summary>
		/// Clears the unassigned flag before storing the index, so that a previously cleared slot
		/// becomes assigned again.
		/// </summary>
		private void SetVisual(uint setIndex, ulong visualIndex)
		{
			SetVisualUnassigned(setIndex, false);
			m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex] = visualIndex;
			UpdateVisualIndex(setIndex);
		}

		/// <summary>
		/// Does nothing when the flag already has the requested value. That early return also ends
		/// the nested call: RandomVisual calls SetVisual, which calls back here with false after
		/// the flag has already been written.
		/// </summary>
		private void SetVisualUnassigned(uint setIndex, [MarshalAs(UnmanagedType.U1)] bool unassigned)
		{
			if (m_Data.VisualSetIndices.VisualSetUnassignedList[(int)setIndex] != unassigned)
			{
				m_Dirty = true;
				ResetVisualSet();
				m_Data.VisualSetIndices.VisualSetUnassignedList[(int)setIndex] = unassigned;
				// Clearing a slot updates the displayed index and tells the native indices object.
				// Un-clearing instead picks a random visual, so the slot gets a real index.
				if (unassigned)
				{
					UpdateVisualIndex(setIndex);
					Module1.VisualSetIndices_SetVisualUnassigned(m_Data.InternalVisualSetIndices, (EVisualSetVisualIndex)(byte)setIndex);
				}
				else
				{
					RandomVisual(setIndex);
				}
				RefreshSetNavButtons(setIndex);
				ApplyVisualSet();
			}
		}

		/// <summary>
		/// With an empty list, nothing is set, and the slot keeps whatever index it had. For
		/// example, rand() returning 17 with 5 entries selects index 2.
		/// </summary>
		private void RandomVisual(uint setIndex)
		{
			VisualSetTypeContext visualSetTypeContext = VisualContexts[(int)setIndex];
			if (visualSetTypeContext.m_List.Count > 0)
			{
				int index = Module1.rand() % visualSetTypeContext.m_List.Count;
				SetVisual(setIndex, (ulong)index);
			}
		}

		private void SetColor(uint colorIndex, ulong color)
		{
			SetColorUnassigned(colorIndex, false);
			m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex] = color;
			UpdateColorIndex(colorIndex);
		}

		/// <summary>
		/// Unlike RandomVisual, an empty grid still assigns index 0, so the slot becomes assigned
		/// even with no colors to show.
		/// </summary>
		private void RandomColor(uint colorIndex)
		{
			VisualSetColorContext visualSetColorContext = ColorContexts[(int)colorIndex];
			if (visualSetColorContext.m_DataGrid.RowCount > 0)
			{
				int index = Module1.rand() % visualSetColorContext.m_DataGrid.RowCount;
				SetColor(colorIndex, (ulong)index);
			}
			else
			{
				SetColor(colorIndex, 0uL);
			}
		}

		/// <summary>
		/// Follows the same pattern as SetVisualUnassigned, and relies on the flag being written
		/// before RandomColor re-enters through SetColor. Unlike the visual version, it calls
		/// neither ResetVisualSet nor ApplyVisualSet.
		/// </summary>
		private void SetColorUnassigned(uint colorIndex, [MarshalAs(UnmanagedType.U1)] bool unassigned)
		{
			if (m_Data.VisualSetIndices.ColorUnassignedList[(int)colorIndex] != unassigned)
			{
				m_Dirty = true;
				m_Data.VisualSetIndices.ColorUnassignedList[(int)colorIndex] = unassigned;
				if (unassigned)
				{
					UpdateColorIndex(colorIndex);
					Module1.VisualSetIndices_SetColorUnassigned(m_Data.InternalVisualSetIndices, (EVisualSetColorIndex)(byte)colorIndex);
				}
				else
				{
					RandomColor(colorIndex);
				}
				RefreshColorNavButtons(colorIndex);
			}
		}

		/// <summary>
		/// Re-rolls only slots that are currently assigned; unassigned visual and color slots stay
		/// cleared. ApplyVisualSet runs once, after every slot is processed.
		/// </summary>
		private void Random()
		{
			ResetVisualSet();
			uint setIndex = 0u;
			if (0u < VisualSetTypeMax)
			{
				do
				{
					if (!m_Data.VisualSetIndices.VisualSetUnassignedList[(int)setIndex])
					{
						RandomVisual(setIndex);
					}
					setIndex++;
				}
				while (setIndex < VisualSetTypeMax);
			}
			uint colorIndex = 0u;
			if (colorIndex < VisualSetColorMax)
			{
				do
				{
					if (!m_Data.VisualSetIndices.ColorUnassignedList[(int)colorIndex])
					{
						RandomColor(colorIndex);
					}
					colorIndex++;
				}
				while (colorIndex < VisualSetColorMax);
			}
			ApplyVisualSet();
		}

		/// <summary>
		/// Parses the dash-separated form written by UpdateRandomString: first one part per visual
		/// type slot, then one part per color slot. For example, with 2 type slots and 1 color
		/// slot, "3-*-0" sets type 0 to index 3, clears type 1 and sets color 0 to index 0.
		/// </summary>
		private void Set(string random)
		{
			string[] parts = random.Split(new char[1]
			{
				'-'
			});
			uint expectedCount = VisualSetColorMax + VisualSetTypeMax;
			// The whole string is validated before any slot changes, so a bad part leaves every
			// slot untouched. Wrong part counts and non-numeric parts only produce an error
			// message.
			if (parts.Length == expectedCount && Array.TrueForAll(parts, p => p == "*" || int.TryParse(p, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _)))
			{
				ResetVisualSet();
				uint setIndex = 0u;
				if (0u < VisualSetTypeMax)
				{
					do
					{
						string visualPart = parts[setIndex];
						if (visualPart == "*")
						{
							SetVisualUnassigned(setIndex, true);
						}
						else
						{
							// Every part was checked above to be "*" or a whole number that fits
							// in an int, so Convert.ToInt32 does not throw here.
							int visualIndex = Convert.ToInt32(visualPart, 10);
							VisualSetTypeContext visualSetTypeContext = VisualContexts[setIndex];
							// Numbers at or above the list size fall back to index 0 instead of
							// being rejected.
							if (visualIndex < visualSetTypeContext.m_List.Count)
							{
								SetVisual(setIndex, (ulong)visualIndex);
							}
							else
							{
								SetVisual(setIndex, 0uL);
							}
						}
						setIndex++;
					}
					while (setIndex < VisualSetTypeMax);
				}
				uint colorIndex = 0u;
				if (colorIndex < VisualSetColorMax)
				{
					do
					{
						// Color parts follow all the visual type parts in the string.
						uint partIndex = VisualSetTypeMax + colorIndex;
						string colorPart = parts[partIndex];
						if (colorPart == "*")
						{
							SetColorUnassigned(colorIndex, true);
						}
						else
						{
							int color = Convert.ToInt32(colorPart, 10);
							VisualSetColorContext visualSetColorContext = ColorContexts[(int)colorIndex];
							// Compared against the grid's row count; numbers at or above it fall
							// back to 0.
							if (color < visualSetColorContext.m_DataGrid.RowCount)
							{
								SetColor(colorIndex, (ulong)color);
							}
							else
							{
								SetColor(colorIndex, 0uL);
							}
						}
						colorIndex++;
					}
					while (colorIndex < VisualSetColorMax);
				}
				ApplyVisualSet();
			}
			else
			{
				// Without an ErrorService the bad string is ignored silently.
				ErrorService service = ToolFramework.Instance.ServiceManagerInstance.GetService<ErrorService>();
				if (service != null)
				{
					service.Msg("The string " + random + " is not of a valid format.  Expected: *-*-*-*-*-*-*-*-*-*-*-*-*-*-* ");
				}
			}
		}

		/// <summary>
		/// Produces the string that Set parses and writes it to m_Random. Slot 0 is written before
		/// the loops, so every later part is preceded by a dash. This reads slot 0 unconditionally,
		/// so it expects at least one visual type slot.
		/// </summary>
		private void UpdateRandomString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (m_Data.VisualSetIndices.VisualSetUnassignedList[0])
			{
				stringBuilder.Append("*");
			}
			else
			{
				stringBuilder.Append(m_Data.VisualSetIndices.VisualSetIndexList[0]);
			}
			uint setIndex = 1u;
			if (1u < VisualSetTypeMax)
			{
				do
				{
					stringBuilder.Append("-");
					if (m_Data.VisualSetIndices.VisualSetUnassignedList[(int)setIndex])
					{
						stringBuilder.Append("*");
					}
					else
					{
						stringBuilder.Append(m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex]);
					}
					setIndex++;
				}
				while (setIndex < VisualSetTypeMax);
			}
			uint colorIndex = 0u;
			if (0u < VisualSetColorMax)
			{
				do
				{
					stringBuilder.Append("-");
					if (m_Data.VisualSetIndices.ColorUnassignedList[(int)colorIndex])
					{
						stringBuilder.Append("*");
					}
					else
					{
						stringBuilder.Append(m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex]);
					}
					colorIndex++;
				}
				while (colorIndex < VisualSetColorMax);
			}
			m_Random.Text = stringBuilder.ToString();
		}

		/// <summary>
		/// m_VisualSetApplied makes this a one-shot call: once it is set, later calls do nothing
		/// until something else clears the flag. Nothing is applied while there is no m_Visual.
		/// </summary>
		private unsafe void ApplyVisualSet()
		{
			if (!m_VisualSetApplied && m_Visual != null)
			{
				m_VisualSetApplied = true;
				Module1.VisualSet_Apply(m_Data.InternalVisualSet, m_Visual, m_Data.InternalVisualSetIndices, m_Data.DebugName, true);
			}
		}

		/// <summary>
		/// The enabled state and label are driven by whether the slot has any entries, then by its
		/// unassigned flag. The displayed name comes from the index held by the native indices
		/// object, looked up in the list box.
		/// </summary>
		private void RefreshSetNavButtons(uint visualSet)
		{
			bool unassigned = m_Data.VisualSetIndices.VisualSetUnassignedList[(int)visualSet];
			VisualSetTypeContext visualSetTypeContext = VisualContexts[(int)visualSet];
			if (visualSetTypeContext.m_List.Count > 0)
			{
				visualSetTypeContext.m_NextIndexButton.Enabled = true;
				visualSetTypeContext.m_PrevIndexButton.Enabled = true;
				visualSetTypeContext.m_RandIndexButton.Enabled = true;
				if (!unassigned)
				{
					visualSetTypeContext.m_ClearRandomButton.Enabled = true;
					uint index = Module1.VisualSetIndices_GetVisualIndex(m_Data.InternalVisualSetIndices, (EVisualSetVisualIndex)(byte)visualSet);
					// If the native index is at or past the list box count, the label shows "Out
					// of bounds" instead of throwing.
					if (index < (uint)visualSetTypeContext.m_ListBox.Items.Count)
					{
						visualSetTypeContext.m_RandomIndexText.Text = visualSetTypeContext.m_ListBox.Items[(int)index].ToString();
					}
					else
					{
						visualSetTypeContext.m_RandomIndexText.Text = "Out of bounds";
					}
				}
				else
				{
					visualSetTypeContext.m_ClearRandomButton.Enabled = false;
					visualSetTypeContext.m_RandomIndexText.Text = "Unassigned";
				}
			}
			else
			{
				visualSetTypeContext.m_NextIndexButton.Enabled = false;
				visualSetTypeContext.m_PrevIndexButton.Enabled = false;
				visualSetTypeContext.m_ClearRandomButton.Enabled = false;
				visualSetTypeContext.m_RandIndexButton.Enabled = false;
				visualSetTypeContext.m_RandomIndexText.Text = "None";
			}
		}

		/// <summary>
		/// The whole refresh is wrapped so that any exception is posted as an error message with
		/// its stack trace rather than propagating.
		/// </summary>
		private void RefreshColorNavButtons(uint color)
		{
			try
			{
				bool unassigned = m_Data.VisualSetIndices.ColorUnassignedList[(int)color];
				VisualSetColorContext visualSetColorContext = ColorContexts[(int)color];
				if (visualSetColorContext.m_List.Count > 0)
				{
					visualSetColorContext.m_NextIndexButton.Enabled = true;
					visualSetColorContext.m_PrevIndexButton.Enabled = true;
					visualSetColorContext.m_RandIndexButton.Enabled = true;
					if (!unassigned)
					{
						visualSetColorContext.m_ClearRandomButton.Enabled = true;
						uint index = Module1.VisualSetIndices_GetColorIndex(m_Data.InternalVisualSetIndices, (EVisualSetColorIndex)(byte)color);
						uint count = (uint)visualSetColorContext.m_DataGrid.Rows.Count;
						if (index < count)
						{
							// The label text comes from the first cell of the matching grid row.
							visualSetColorContext.m_SelectedColorText.Text = visualSetColorContext.m_DataGrid.Rows[(int)index].Cells[0].Value.ToString();
							Color storedColor = visualSetColorContext.m_List[(int)index];
							// The color is rebuilt from R, G and B only, which makes the
							// background fully opaque whatever the stored alpha was. Magenta marks
							// the unassigned, empty and out-of-bounds cases.
							visualSetColorContext.m_SelectedColorText.BackColor = Color.FromArgb(storedColor.R, storedColor.G, storedColor.B);
						}
						else
						{
							visualSetColorContext.m_SelectedColorText.Text = "Out of bounds";
							visualSetColorContext.m_SelectedColorText.BackColor = Color.Magenta;
						}
					}
					else
					{
						visualSetColorContext.m_ClearRandomButton.Enabled = false;
						visualSetColorContext.m_SelectedColorText.Text = "Unassigned";
						visualSetColorContext.m_SelectedColorText.BackColor = Color.Magenta;
					}
				}
				else
				{
					visualSetColorContext.m_NextIndexButton.Enabled = false;
					visualSetColorContext.m_PrevIndexButton.Enabled = false;
					visualSetColorContext.m_ClearRandomButton.Enabled = false;
					visualSetColorContext.m_RandIndexButton.Enabled = false;
					visualSetColorContext.m_SelectedColorText.Text = "None";
					visualSetColorContext.m_SelectedColorText.BackColor = Color.Magenta;
				}
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage($"Error in VisualSetEditorDialog::RefreshColorNavButtons:\n{ex.Message}\n{ex.StackTrace}");
			}
		}

		/// <summary>
		/// Returns true when closing should be cancelled. A clean dialog returns false without
		/// asking; a dirty one asks, and answering No keeps the dialog open.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool DoCancelClose()
		{
			if (!m_Dirty)
			{
				return false;
			}
			return MessageBox.Show(EditorFramework.FrameworkClass.Application.EditorWindow.Handle, "This will cancel any changes you made. Are you sure you want to cancel?", "Cancel visual set changes", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No;
		}

		/// <summary>
		/// The length check of 36 matches the hyphenated "D" format (32 hex digits plus 4 hyphens)
		/// before parsing. The ID is valid only when it resolves to a VisualResource that is not an
		/// EffectResource.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsValidVisualResourceID(string resourceID)
		{
			if (resourceID.Length != 36)
			{
				return false;
			}
			Guid result = default(Guid);
			if (!Guid.TryParseExact(resourceID, "D", out result))
			{
				return false;
			}
			VisualResource resource = ResourceManager.Instance.GetResource(result) as VisualResource;
			return resource != null && !(resource is EffectResource);
		}

		private VisualSetTypeContext[] VisualContexts
		{
			get
			{
				return m_TypeContexts;
			}
			set
			{
				m_TypeContexts = value;
			}
		}

		private VisualSetColorContext[] ColorContexts
		{
			get
			{
				return m_ColorContexts;
			}
			set
			{
				m_ColorContexts = value;
			}
		}
	}
}
