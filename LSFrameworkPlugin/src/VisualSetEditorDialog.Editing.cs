/*
 * Edits one visual set in a dialog: each visual slot and colour slot has a context holding its
 * buttons, its list or grid, and a working copy of its entries read from the edited set. Handlers
 * find their slot from the control's Tag and change that copy. They then write it back with
 * StoreVisualList or StoreColorList, redraw it, and mark the dialog dirty. Most handlers then call
 * ResetVisualSet before ApplyVisualSet so the preview visual takes the change. InitContexts must
 * run before any handler, because the handlers index VisualContexts and ColorContexts, which it
 * assigns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public partial class VisualSetEditorDialog
    {
        /// <summary>
        /// The number of visual slots and colour slots of a set; a button tagged with the count
        /// acts on all slots.
        /// </summary>
        public const uint VisualSetTypeMax = (uint)MVisualSetIndices.VisualSlotCount;
        public const uint VisualSetColorMax = (uint)MVisualSetIndices.ColorSlotCount;

        /// <summary>
        /// The colour lists of a set: colour slots 4 and 5 use the third list.
        /// </summary>
        private const int ColorListCount = ls.VisualSet.ColorListCount;

        /// <summary>
        /// Per visual slot and colour slot, the buttons that edit its list (add, use selected,
        /// replace, remove), enabled by the list's selection.
        /// </summary>
        private readonly Dictionary<uint, List<Control>> m_TypeEditButtons = new Dictionary<uint, List<Control>>();
        /// <summary>
        /// Keys are colour slot numbers, and only InitContexts adds entries, so
        /// UpdateColorEditButtons does nothing for a slot before InitContexts has run.
        /// </summary>
        private readonly Dictionary<uint, List<Control>> m_ColorEditButtons = new Dictionary<uint, List<Control>>();

        #region Contexts

        /// <summary>
        /// Binds the controls of each slot (in the order add, use selected, replace, remove, clear
        /// random, previous, next, random, list, selected output) to its context, tags them with
        /// the slot and fills the lists from the edited set.
        /// </summary>
        private unsafe void InitContexts(Func<uint, List<Control>> getTypeControls, Func<uint, List<Control>> getColorControls)
        {
            // The contexts are built in local arrays and published only after both loops. The Fill
            // and Refresh calls below read VisualContexts and ColorContexts, so they must come
            // after that assignment.
            VisualSetTypeContext[] typeContexts = new VisualSetTypeContext[VisualSetTypeMax];
            for (uint i = 0; i < VisualSetTypeMax; i++)
            {
                List<Control> controls = getTypeControls(i);
                TagControls(controls, i);
                VisualSetTypeContext context = new VisualSetTypeContext();
                // Indices 4 to 9 follow the control order in the summary. Indices 0 to 3 are not
                // stored in the context but kept as the slot's edit buttons below.
                context.m_ClearRandomButton = (Button)controls[4];
                context.m_PrevIndexButton = (Button)controls[5];
                context.m_NextIndexButton = (Button)controls[6];
                context.m_RandIndexButton = (Button)controls[7];
                context.m_ListBox = (ListBox)controls[8];
                context.m_RandomIndexText = (TextBox)controls[9];
                // The working list is loaded from the edited set once, here. Later edits change
                // this copy first and then write it back.
                context.m_List.AddRange(ls.Globals.VisualSet_GetVisuals(m_Data.InternalVisualSet, (int)i));
                m_TypeEditButtons[i] = controls.GetRange(0, 4);
                typeContexts[i] = context;
            }

            VisualSetColorContext[] colorContexts = new VisualSetColorContext[VisualSetColorMax];
            for (uint i = 0; i < VisualSetColorMax; i++)
            {
                List<Control> controls = getColorControls(i);
                TagControls(controls, i);
                VisualSetColorContext context = new VisualSetColorContext();
                context.m_ClearRandomButton = (Button)controls[4];
                context.m_PrevIndexButton = (Button)controls[5];
                context.m_NextIndexButton = (Button)controls[6];
                context.m_RandIndexButton = (Button)controls[7];
                context.m_DataGrid = (DataGridView)controls[8];
                context.m_SelectedColorText = (TextBox)controls[9];
                // Each slot loads the list it maps to through ColorList, so slots that share a
                // list start with equal copies.
                foreach (uint argb in ls.Globals.VisualSet_GetColors(m_Data.InternalVisualSet, ColorList(i)))
                    context.m_List.Add(Color.FromArgb((int)argb));
                m_ColorEditButtons[i] = controls.GetRange(0, 4);
                colorContexts[i] = context;
            }

            VisualContexts = typeContexts;
            ColorContexts = colorContexts;

            for (uint i = 0; i < VisualSetTypeMax; i++)
            {
                FillVisualList(i);
                RefreshSetNavButtons(i);
            }
            // Grids are filled once per list, each in the grid of the slot whose number equals the
            // list number. The nav buttons are refreshed for every colour slot.
            for (uint i = 0; i < ColorListCount; i++)
                FillColorGrid(i);
            for (uint i = 0; i < VisualSetColorMax; i++)
                RefreshColorNavButtons(i);
            UpdateRandomString();
        }

        /// <summary>
        /// Null entries are skipped, so a slot may leave out some of its controls.
        /// </summary>
        private static void TagControls(List<Control> controls, uint index)
        {
            foreach (Control control in controls)
            {
                if (control != null)
                    control.Tag = index;
            }
        }

        /// <summary>
        /// Maps a colour slot to its colour list, capping at the last list. With three lists, slot
        /// 1 maps to list 1, while slots 2, 4 and 5 all map to list 2.
        /// </summary>
        private static int ColorList(uint colorIndex)
        {
            return (int)Math.Min(colorIndex, (uint)(ColorListCount - 1));
        }

        /// <summary>
        /// Shows the visuals of the slot by resource name (the id when the resource is unknown).
        /// </summary>
        private void FillVisualList(uint setIndex)
        {
            VisualSetTypeContext context = VisualContexts[setIndex];
            // BeginUpdate and EndUpdate keep the list box from redrawing for each added item.
            // Clearing the items also drops the selection, so the edit buttons are updated
            // afterwards.
            context.m_ListBox.BeginUpdate();
            context.m_ListBox.Items.Clear();
            foreach (string id in context.m_List)
                context.m_ListBox.Items.Add(VisualName(id));
            context.m_ListBox.EndUpdate();
            UpdateTypeEditButtons(setIndex);
        }

        /// <summary>
        /// Text that does not parse as a GUID is shown as is, as is a GUID with no known resource.
        /// </summary>
        private static string VisualName(string id)
        {
            Guid guid;
            if (Guid.TryParse(id, out guid))
            {
                Resource resource = ResourceManager.Instance.GetResource(guid);
                if (resource != null)
                    return resource.Name;
            }
            return id;
        }

        /// <summary>
        /// Shows the colours of the list, one row each, as text on its own colour.
        /// </summary>
        private void FillColorGrid(uint colorIndex)
        {
            VisualSetColorContext context = ColorContexts[colorIndex];
            DataGridView grid = context.m_DataGrid;
            grid.Rows.Clear();
            foreach (Color color in context.m_List)
            {
                int row = grid.Rows.Add(ColorText(color));
                // The cell background takes only the red, green and blue of the colour, so it is
                // drawn opaque whatever the alpha.
                grid.Rows[row].Cells[0].Style.BackColor = Color.FromArgb(color.R, color.G, color.B);
            }
            UpdateColorEditButtons(colorIndex);
        }

        /// <summary>
        /// Channels are shown in the order red, green, blue, alpha; for example, opaque red shows
        /// as "255, 0, 0, 255".
        /// </summary>
        private static string ColorText(Color color)
        {
            return string.Format("{0}, {1}, {2}, {3}", color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Writes the slot's list back into the edited set.
        /// </summary>
        private unsafe void StoreVisualList(uint setIndex)
        {
            ls.Globals.VisualSet_SetVisuals(m_Data.InternalVisualSet, (int)setIndex, VisualContexts[setIndex].m_List.ToArray());
        }

        /// <summary>
        /// Writes the colour list back into the edited set; the slots sharing the list see it too.
        /// </summary>
        private unsafe void StoreColorList(uint colorIndex)
        {
            List<Color> colors = ColorContexts[colorIndex].m_List;
            uint[] argb = new uint[colors.Count];
            for (int i = 0; i < colors.Count; i++)
                argb[i] = (uint)colors[i].ToArgb();
            int list = ColorList(colorIndex);
            ls.Globals.VisualSet_SetColors(m_Data.InternalVisualSet, list, argb);
            // Every other slot mapped to the same list gets a fresh copy of the new colours. The
            // reference check skips the list just stored, which Clear would otherwise empty before
            // AddRange could copy from it.
            for (uint i = 0; i < VisualSetColorMax; i++)
            {
                if (ColorList(i) == list && ColorContexts[i].m_List != colors)
                {
                    ColorContexts[i].m_List.Clear();
                    ColorContexts[i].m_List.AddRange(colors);
                }
            }
        }

        #endregion

        #region Indices

        /// <summary>
        /// The set is applied to the preview again on the next ApplyVisualSet.
        /// </summary>
        private void ResetVisualSet()
        {
            m_VisualSetApplied = false;
        }

        /// <summary>
        /// Copies the slot's chosen entry into the indices the engine uses and shows it.
        /// </summary>
        private unsafe void UpdateVisualIndex(uint setIndex)
        {
            // Writes into the structure behind the pointer. The managed lists in
            // m_Data.VisualSetIndices are the source, and the unassigned flag is stored as a byte,
            // 1 or 0.
            ls.VisualSetIndices* indices = m_Data.InternalVisualSetIndices;
            indices->mVisualIndex[setIndex] = (uint)m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex];
            indices->mVisualUnassigned[setIndex] = (byte)(m_Data.VisualSetIndices.VisualSetUnassignedList[(int)setIndex] ? 1 : 0);
            RefreshSetNavButtons(setIndex);
            UpdateRandomString();
        }

        private unsafe void UpdateColorIndex(uint colorIndex)
        {
            ls.VisualSetIndices* indices = m_Data.InternalVisualSetIndices;
            indices->mColorIndex[colorIndex] = (uint)m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex];
            indices->mColorUnassigned[colorIndex] = (byte)(m_Data.VisualSetIndices.ColorUnassignedList[(int)colorIndex] ? 1 : 0);
            RefreshColorNavButtons(colorIndex);
            UpdateRandomString();
        }

        /// <summary>
        /// A visual index still inside the shortened list; an emptied list unassigns the slot.
        /// </summary>
        private void ClampVisualIndex(uint setIndex)
        {
            // Example: the list shrinks to 3 entries while the slot's index is 5, so the index is
            // set to 2. With index 1 it stays 1 and is only copied again through
            // UpdateVisualIndex.
            int count = VisualContexts[setIndex].m_List.Count;
            if (count == 0)
                SetVisualUnassigned(setIndex, true);
            else if (m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex] >= (ulong)count)
                SetVisual(setIndex, (ulong)(count - 1));
            else
                UpdateVisualIndex(setIndex);
        }

        /// <summary>
        /// Works like ClampVisualIndex on the slot's colour list. An empty list unassigns the slot,
        /// and an index at or past the count moves to the last row.
        /// </summary>
        private void ClampColorIndex(uint colorIndex)
        {
            int count = ColorContexts[colorIndex].m_List.Count;
            if (count == 0)
                SetColorUnassigned(colorIndex, true);
            else if (m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex] >= (ulong)count)
                SetColor(colorIndex, (ulong)(count - 1));
            else
                UpdateColorIndex(colorIndex);
        }

        #endregion

        #region Preview

        /// <summary>
        /// Shows the set on a visual of the resource (none when null) and lists its animations.
        /// </summary>
        private unsafe void SetVisual(VisualResource visualResource)
        {
            // The old visual is freed, and its animation names are cleared, before anything new is
            // made. A null resource therefore leaves the preview empty with no stale animation
            // names.
            DestroyVisual();
            if (m_AnimationDropDown != null)
                m_AnimationDropDown.Items.Clear();
            if (visualResource == null)
                return;

            m_Visual = ls.Globals.Visual_Create(visualResource.GUID.ToString());
            if (m_AnimationDropDown != null && visualResource.AnimBank != null)
            {
                foreach (Animation animation in visualResource.AnimBank.Animations)
                    m_AnimationDropDown.Items.Add(animation.Name);
            }
            // ResetVisualSet comes first so that ApplyVisualSet applies the set to the newly
            // created visual.
            ResetVisualSet();
            ApplyVisualSet();
        }

        private unsafe void DestroyVisual()
        {
            if (m_Visual != null)
            {
                // The animation is forgotten before the visual is destroyed. Setting the field to
                // null makes repeated calls, such as SetVisual followed by Destroy, do nothing.
                ls.Globals.Visual_ForgetAnimation(m_Visual);
                ls.Globals.Visual_Destroy(m_Visual);
                m_Visual = null;
            }
        }

        /// <summary>
        /// Stops the preview's ticks and frees the previewed visual.
        /// </summary>
        private void Destroy()
        {
            if (m_PreviewPanel != null)
            {
                // The tick service is only contacted when a preview panel exists, and a missing
                // service is tolerated.
                TickService ticks = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
                if (ticks != null)
                    ticks.RemoveUpdateableObject(this);
            }
            DestroyVisual();
        }

        private unsafe void PlayAnimation_Click(object sender, EventArgs e)
        {
            // The drop-down's text names the animation to play. Nothing happens with no visual, no
            // drop-down or an empty name.
            if (m_Visual == null || m_AnimationDropDown == null || string.IsNullOrEmpty(m_AnimationDropDown.Text))
                return;
            ls.Globals.Visual_PlayAnimation(m_Visual, m_AnimationDropDown.Text);
        }

        /// <summary>
        /// Takes the selected visual resource as the preview's visual.
        /// </summary>
        private void btnResources_Click(object sender, EventArgs e)
        {
            VisualResource visual = SelectedVisualResource();
            if (visual != null && m_PreviewResourceTextBox != null)
            {
                // Setting the text raises TextChanged, which sets m_NeedsValidation only if the id
                // differs from the current one. Picking the resource already shown therefore
                // changes nothing.
                m_PreviewResourceTextBox.Text = visual.GUID.ToString();
                ApplyPreviewResourceText();
            }
        }

        private void previewResourceTextBox_TextChanged(object sender, EventArgs e)
        {
            // The flag tells ApplyPreviewResourceText whether the box holds text not yet applied.
            // Typing back the original id clears it again.
            m_NeedsValidation = m_PreviewResourceTextBox.Text != m_PreviewResourceOriginalText;
        }

        private void previewResourceTextBox_Validated(object sender, EventArgs e)
        {
            ApplyPreviewResourceText();
        }

        private void previewResourceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                ApplyPreviewResourceText();
            else if (e.KeyCode == Keys.Escape)
                m_PreviewResourceTextBox.Text = m_PreviewResourceOriginalText;
        }

        /// <summary>
        /// A valid visual resource id typed into the box becomes the preview's visual; anything
        /// else puts the previous id back.
        /// </summary>
        private void ApplyPreviewResourceText()
        {
            if (!m_NeedsValidation)
                return;
            // The flag is cleared before any work, so Validated and Enter together apply one edit
            // only once.
            m_NeedsValidation = false;
            string text = m_PreviewResourceTextBox.Text.Trim();
            // new Guid(text) below runs only for text that IsValidVisualResourceID accepted. The
            // trimmed text becomes the new original id.
            if (IsValidVisualResourceID(text))
            {
                m_PreviewResourceOriginalText = text;
                m_Dirty = true;
                // If the id names a resource that is not a VisualResource, the cast yields null
                // and SetVisual leaves the preview empty.
                SetVisual(ResourceManager.Instance.GetResource(new Guid(text)) as VisualResource);
            }
            else
            {
                m_PreviewResourceTextBox.Text = m_PreviewResourceOriginalText;
                m_NeedsValidation = false;
            }
        }

        #endregion

        #region Visual list handlers

        /// <summary>
        /// Senders without a uint tag give uint.MaxValue, which fails every slot range check below,
        /// so such events change nothing.
        /// </summary>
        private static uint SlotOf(object sender)
        {
            Control control = sender as Control;
            return control != null && control.Tag is uint ? (uint)control.Tag : uint.MaxValue;
        }

        /// <summary>
        /// The single selected visual resource (effects excluded), or null.
        /// </summary>
        private static VisualResource SelectedVisualResource()
        {
            List<Resource> selected = ResourceManager.Instance.SelectedResources;
            // No selection or a multiple selection gives null, as does a selected effect resource.
            if (selected == null || selected.Count != 1)
                return null;
            VisualResource visual = selected[0] as VisualResource;
            return visual is EffectResource ? null : visual;
        }

        private bool CanEditLists
        {
            // False when no data is loaded, which disables every list edit.
            get { return m_Data != null && m_Data.VisualSet.CanEditResource; }
        }

        private void UpdateTypeEditButtons(uint setIndex)
        {
            List<Control> buttons;
            if (!m_TypeEditButtons.TryGetValue(setIndex, out buttons))
                return;
            // Add needs only edit rights, and "use selected" needs only a selection because it
            // changes the index, not the list. Replace and remove need both.
            bool selected = VisualContexts[setIndex].m_ListBox.SelectedIndex >= 0;
            EnableButton(buttons[0], CanEditLists);
            EnableButton(buttons[1], selected);
            EnableButton(buttons[2], selected && CanEditLists);
            EnableButton(buttons[3], selected && CanEditLists);
        }

        private static void EnableButton(Control button, bool enabled)
        {
            if (button != null)
                button.Enabled = enabled;
        }

        private void SelectedIndex_Changed(object sender, EventArgs e)
        {
            uint setIndex = SlotOf(sender);
            // The null check covers selection events raised before InitContexts has set the
            // contexts.
            if (setIndex < VisualSetTypeMax && VisualContexts != null)
                UpdateTypeEditButtons(setIndex);
        }

        /// <summary>
        /// Adds the selected visual resource to the slot's list.
        /// </summary>
        private void AddResource_Click(object sender, EventArgs e)
        {
            uint setIndex = SlotOf(sender);
            VisualResource visual = SelectedVisualResource();
            if (setIndex >= VisualSetTypeMax || visual == null || !CanEditLists)
                return;
            // Appending leaves the slot's index pointing at the same entry, so no clamp is needed.
            // Only the nav buttons are refreshed for the longer list.
            VisualContexts[setIndex].m_List.Add(visual.GUID.ToString());
            StoreVisualList(setIndex);
            FillVisualList(setIndex);
            m_Dirty = true;
            ResetVisualSet();
            RefreshSetNavButtons(setIndex);
            ApplyVisualSet();
        }

        /// <summary>
        /// The slot shows the visual selected in its list.
        /// </summary>
        private void SelectResource_Click(object sender, EventArgs e)
        {
            uint setIndex = SlotOf(sender);
            if (setIndex >= VisualSetTypeMax)
                return;
            int selected = VisualContexts[setIndex].m_ListBox.SelectedIndex;
            if (selected < 0)
                return;
            ResetVisualSet();
            // The previous index is read before SetVisual overwrites it. The dialog becomes dirty
            // only when the index really changes, for example not when row 2 is chosen while the
            // index is already 2, and the |= keeps any earlier dirtiness.
            ulong previous = m_Data.VisualSetIndices.VisualSetIndexList[(int)setIndex];
            SetVisual(setIndex, (ulong)selected);
            m_Dirty |= previous != (ulong)selected;
            ApplyVisualSet();
        }

        /// <summary>
        /// Puts the selected visual resource in place of the visual selected in the list.
        /// </summary>
        private void ReplaceResource_Click(object sender, EventArgs e)
        {
            uint setIndex = SlotOf(sender);
            VisualResource visual = SelectedVisualResource();
            if (setIndex >= VisualSetTypeMax || visual == null || !CanEditLists)
                return;
            VisualSetTypeContext context = VisualContexts[setIndex];
            int selected = context.m_ListBox.SelectedIndex;
            if (selected < 0)
                return;
            // The list keeps its length, so the slot's index stays valid and is only copied again
            // through UpdateVisualIndex.
            context.m_List[selected] = visual.GUID.ToString();
            StoreVisualList(setIndex);
            FillVisualList(setIndex);
            // FillVisualList cleared the selection, so it is restored to keep the replaced row
            // selected.
            context.m_ListBox.SelectedIndex = selected;
            m_Dirty = true;
            ResetVisualSet();
            UpdateVisualIndex(setIndex);
            ApplyVisualSet();
        }

        /// <summary>
        /// Removes the visual selected in the list; the slot's choice stays inside the list.
        /// </summary>
        private void RemoveResource_Click(object sender, EventArgs e)
        {
            uint setIndex = SlotOf(sender);
            if (setIndex >= VisualSetTypeMax || !CanEditLists)
                return;
            VisualSetTypeContext context = VisualContexts[setIndex];
            int selected = context.m_ListBox.SelectedIndex;
            if (selected < 0)
                return;
            // Example: with three entries and index 2, removing row 0 leaves two entries, and
            // ClampVisualIndex moves the index to 1, the last row.
            context.m_List.RemoveAt(selected);
            StoreVisualList(setIndex);
            FillVisualList(setIndex);
            m_Dirty = true;
            ResetVisualSet();
            ClampVisualIndex(setIndex);
            RefreshSetNavButtons(setIndex);
            ApplyVisualSet();
        }

        /// <summary>
        /// Each of these handlers passes the slot from the Tag, possibly uint.MaxValue, with its
        /// operation to ChangeVisualSetType.
        /// </summary>
        private void NextIndex_Click(object sender, EventArgs e)
        {
            ChangeVisualSetType(SlotOf(sender), EVisualSetOperation.Next);
        }

        private void PrevIndex_Click(object sender, EventArgs e)
        {
            ChangeVisualSetType(SlotOf(sender), EVisualSetOperation.Prev);
        }

        private void RandomIndex_Click(object sender, EventArgs e)
        {
            ChangeVisualSetType(SlotOf(sender), EVisualSetOperation.Random);
        }

        private void ClearRandom_Click(object sender, EventArgs e)
        {
            ChangeVisualSetType(SlotOf(sender), EVisualSetOperation.Clear);
        }

        #endregion

        #region Colour list handlers

        private void UpdateColorEditButtons(uint colorIndex)
        {
            List<Control> buttons;
            if (!m_ColorEditButtons.TryGetValue(colorIndex, out buttons))
                return;
            // A row counts as selected when any row is selected or the grid has a current row, the
            // same test SelectedColorRow uses.
            bool selected = ColorContexts[colorIndex].m_DataGrid.SelectedRows.Count > 0 || ColorContexts[colorIndex].m_DataGrid.CurrentRow != null;
            EnableButton(buttons[0], CanEditLists);
            EnableButton(buttons[1], selected);
            EnableButton(buttons[2], selected && CanEditLists);
            EnableButton(buttons[3], selected && CanEditLists);
        }

        /// <summary>
        /// Prefers the first selected row and falls back to the current cell's row. It returns -1
        /// when there is neither.
        /// </summary>
        private int SelectedColorRow(uint colorIndex)
        {
            DataGridView grid = ColorContexts[colorIndex].m_DataGrid;
            if (grid.SelectedRows.Count > 0)
                return grid.SelectedRows[0].Index;
            return grid.CurrentRow != null ? grid.CurrentRow.Index : -1;
        }

        private void SelectedColorIndex_Changed(object sender, EventArgs e)
        {
            uint colorIndex = SlotOf(sender);
            if (colorIndex < VisualSetColorMax && ColorContexts != null)
                UpdateColorEditButtons(colorIndex);
        }

        private static bool PickColor(Color start, out Color color)
        {
            // The dialog is disposed after use. FullOpen shows the custom colour part straight
            // away.
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = start;
                dialog.FullOpen = true;
                bool picked = dialog.ShowDialog() == DialogResult.OK;
                // The chosen colour is always written to the out value, even on cancel; only the
                // result reports an OK.
                color = dialog.Color;
                return picked;
            }
        }

        /// <summary>
        /// Adds a colour chosen in the colour dialog to the list.
        /// </summary>
        private void AddColor_Click(object sender, EventArgs e)
        {
            uint colorIndex = SlotOf(sender);
            Color color;
            // Short-circuiting means the colour dialog only opens for a valid, editable slot. It
            // starts at white, and cancelling adds nothing.
            if (colorIndex >= VisualSetColorMax || !CanEditLists || !PickColor(Color.White, out color))
                return;
            ColorContexts[colorIndex].m_List.Add(color);
            ColorListChanged(colorIndex);
        }

        /// <summary>
        /// Replaces the selected colour by one chosen in the colour dialog.
        /// </summary>
        private void ReplaceColor_Click(object sender, EventArgs e)
        {
            uint colorIndex = SlotOf(sender);
            if (colorIndex >= VisualSetColorMax || !CanEditLists)
                return;
            int row = SelectedColorRow(colorIndex);
            List<Color> colors = ColorContexts[colorIndex].m_List;
            Color color;
            // The row is checked against the list, since the grid can report a row the list lacks.
            // The dialog starts at the colour being replaced.
            if (row < 0 || row >= colors.Count || !PickColor(colors[row], out color))
                return;
            colors[row] = color;
            ColorListChanged(colorIndex);
        }

        private void RemoveColor_Click(object sender, EventArgs e)
        {
            uint colorIndex = SlotOf(sender);
            if (colorIndex >= VisualSetColorMax || !CanEditLists)
                return;
            int row = SelectedColorRow(colorIndex);
            List<Color> colors = ColorContexts[colorIndex].m_List;
            if (row < 0 || row >= colors.Count)
                return;
            colors.RemoveAt(row);
            ColorListChanged(colorIndex);
        }

        /// <summary>
        /// Stores the changed list, shows it and keeps every slot using it inside the list.
        /// </summary>
        private void ColorListChanged(uint colorIndex)
        {
            // Storing first refreshes the copies of every slot sharing the list. Only after that
            // can their counts be trusted by ClampColorIndex below.
            StoreColorList(colorIndex);
            int list = ColorList(colorIndex);
            FillColorGrid((uint)list);
            m_Dirty = true;
            ResetVisualSet();
            // Every slot sharing the list is clamped. Example: with slots 4 and 5 on one list and
            // slot 5 at index 3, removing a colour to leave three moves slot 5 to index 2.
            for (uint i = 0; i < VisualSetColorMax; i++)
            {
                if (ColorList(i) == list)
                    ClampColorIndex(i);
            }
            ApplyVisualSet();
        }

        /// <summary>
        /// The slot shows the colour selected in the grid.
        /// </summary>
        private void SelectColor_Click(object sender, EventArgs e)
        {
            uint colorIndex = SlotOf(sender);
            if (colorIndex >= VisualSetColorMax)
                return;
            int row = SelectedColorRow(colorIndex);
            if (row < 0)
                return;
            ResetVisualSet();
            // As with visuals, the index is read before SetColor, so an unchanged row does not
            // mark the dialog dirty.
            ulong previous = m_Data.VisualSetIndices.ColorIndexList[(int)colorIndex];
            SetColor(colorIndex, (ulong)row);
            m_Dirty |= previous != (ulong)row;
            ApplyVisualSet();
        }

        /// <summary>
        /// These pass the slot from the Tag, possibly uint.MaxValue, with their operation to
        /// ChangeVisualSetColor.
        /// </summary>
        private void NextIndexColor_Click(object sender, EventArgs e)
        {
            ChangeVisualSetColor(SlotOf(sender), EVisualSetOperation.Next);
        }

        private void PrevIndexColor_Click(object sender, EventArgs e)
        {
            ChangeVisualSetColor(SlotOf(sender), EVisualSetOperation.Prev);
        }

        private void RandomIndexColor_Click(object sender, EventArgs e)
        {
            ChangeVisualSetColor(SlotOf(sender), EVisualSetOperation.Random);
        }

        private void ClearRandomColor_Click(object sender, EventArgs e)
        {
            ChangeVisualSetColor(SlotOf(sender), EVisualSetOperation.Clear);
        }

        #endregion

        #region Whole set

        private void RandomAll_Click(object sender, EventArgs e)
        {
            Random();
        }

        /// <summary>
        /// Unassigns every visual and colour slot.
        /// </summary>
        private void ClearRandomAll_Click(object sender, EventArgs e)
        {
            // The set is reset once and applied once after every slot is unassigned, rather than
            // once for each slot.
            ResetVisualSet();
            for (uint i = 0; i < VisualSetTypeMax; i++)
                SetVisualUnassigned(i, true);
            for (uint i = 0; i < VisualSetColorMax; i++)
                SetColorUnassigned(i, true);
            ApplyVisualSet();
        }

        /// <summary>
        /// Takes the indices typed as a code (see Set).
        /// </summary>
        private void m_BtnSet_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are removed before the code is handed to Set.
            Set(m_Random.Text.Trim());
        }

        private void OnSaveButtonClick(object sender, EventArgs e)
        {
            Save();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            OnClose();
        }

        #endregion
    }
}
