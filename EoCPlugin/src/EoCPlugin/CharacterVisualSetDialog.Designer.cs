namespace EoCPlugin
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using DortaLor;
	using AlnoTix;

	using VisualResource = DortaLor.VisualResource;

	/// <summary>
	/// The window half of the character visual set dialog: its controls, the state it edits and
	/// the index helpers its handlers call. A character's visual set holds four lists of visual
	/// resources and three colour lists; the random part picks one entry of each visual list and
	/// five colours (colour 1 from list 1, colour 2 from list 2, colours 3-5 from list 3).
	/// </summary>
	public unsafe partial class CharacterVisualSetDialog
	{
		private readonly MCharacter m_Character;
		private readonly MCharacterVisualSet m_VisualSet;
		private readonly MCharacterVisualSetRandom m_VisualSetRandom;
		private readonly bool m_LivePreview;
		private ls.VisualSet* m_InternalVisualSet;
		private ls.VisualSetIndices* m_InternalVisualSetIndices;
		private readonly Random m_Random = new Random();
		private readonly CharacterVisualSetTypeContext[] m_Contexts = new CharacterVisualSetTypeContext[(int)ECharacterVisualSetType.MAX];
		private System.ComponentModel.IContainer components;

		private ListBox m_ListBoxVisual1List, m_ListBoxVisual2List, m_ListBoxVisual3List, m_ListBoxVisual4List;
		private Button m_BtnPrevVisual1, m_BtnPrevVisual2, m_BtnPrevVisual3, m_BtnPrevVisual4;
		private Button m_BtnNextVisual1, m_BtnNextVisual2, m_BtnNextVisual3, m_BtnNextVisual4;
		private Button m_BtnRandomVisual1, m_BtnRandomVisual2, m_BtnRandomVisual3, m_BtnRandomVisual4;
		private Button m_BtnClearVisual1Random, m_BtnClearVisual2Random, m_BtnClearVisual3Random, m_BtnClearVisual4Random;

		private DataGridView m_DataGridViewColor1List, m_DataGridViewColor2List, m_DataGridViewColor3List;
		private Button m_BtnAddColor1, m_BtnAddColor2, m_BtnAddColor3;
		private Button m_BtnRemoveColor1, m_BtnRemoveColor2, m_BtnRemoveColor3;
		private Button m_BtnUseSelectedColor1, m_BtnUseSelectedColor2, m_BtnUseSelectedColor3;
		private Button m_BtnReplaceColor1, m_BtnReplaceColor2, m_BtnReplaceColor3;
		private Button m_BtnPrevColor1, m_BtnPrevColor2, m_BtnPrevColor3, m_BtnPrevColor4, m_BtnPrevColor5;
		private Button m_BtnNextColor1, m_BtnNextColor2, m_BtnNextColor3, m_BtnNextColor4, m_BtnNextColor5;
		private Button m_BtnRandomColor1, m_BtnRandomColor2, m_BtnRandomColor3, m_BtnRandomColor4, m_BtnRandomColor5;
		private Button m_BtnClearColor1Random, m_BtnClearColor2Random, m_BtnClearColor3Random, m_BtnClearColor4Random, m_BtnClearColor5Random;
		private TextBox[] m_ColorIndexTexts = new TextBox[5];

		private Button m_BtnRandom, m_BtnClearAllRandom, m_BtnSet, m_BtnSave, m_BtnCancel;

		/// <summary>
		/// Opens the visual set of the character. A character made from a root template only
		/// chooses from the root's set (the lists are read-only); a root template edits its lists.
		/// With livePreview the character shows every change at once.
		/// </summary>
		public CharacterVisualSetDialog(MCharacter character, bool livePreview)
		{
			if (character == null)
				throw new ArgumentNullException("character");

			m_Character = character;
			m_LivePreview = livePreview;
			bool readOnly = !string.IsNullOrEmpty(character.RootTemplate);
			m_VisualSet = character.VisualSet != null ? new MCharacterVisualSet(character.VisualSet) : new MCharacterVisualSet(readOnly);
			m_VisualSet.ReadOnly = readOnly;
			m_VisualSetRandom = (character.VisualSetRandom ?? new MCharacterVisualSetRandom()).Clone();

			m_InternalVisualSet = ls.Globals.VisualSet_Create();
			m_InternalVisualSetIndices = ls.Globals.VisualSetIndices_Create();
			m_VisualSet.FillInTo(m_InternalVisualSet);

			InitializeComponent();
			FillLists();
			RefreshIndexTexts();
		}

		/// <summary>
		/// The visual set as edited so far (tests and callers read it before saving).
		/// </summary>
		public MCharacterVisualSet EditedVisualSet
		{
			get { return m_VisualSet; }
		}

		/// <summary>
		/// The random picks as edited so far.
		/// </summary>
		public MCharacterVisualSetRandom EditedVisualSetRandom
		{
			get { return m_VisualSetRandom; }
		}

		public void Update(double time, float deltaTime)
		{
		}

		#region Layout

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			SuspendLayout();

			Text = "Character Visual Set - " + m_Character.Name;
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(900, 720);
			MinimumSize = new Size(700, 500);

			TableLayoutPanel root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
			root.RowStyles.Add(new RowStyle(SizeType.Percent, 55));
			root.RowStyles.Add(new RowStyle(SizeType.Percent, 45));
			root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

			TableLayoutPanel visuals = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1 };
			for (int i = 0; i < 4; i++)
				visuals.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));

			ListBox[] listBoxes = new ListBox[4];
			Button[] prev = new Button[4], next = new Button[4], random = new Button[4], clear = new Button[4];
			for (int i = 0; i < 4; i++)
			{
				ECharacterVisualSetType type = (ECharacterVisualSetType)i;
				CharacterVisualSetTypeContext context = new CharacterVisualSetTypeContext();
				GroupBox group = new GroupBox { Text = "Visual " + (i + 1), Dock = DockStyle.Fill };

				context.m_ListBox = new ListBox { Dock = DockStyle.Fill, Tag = type, IntegralHeight = false };
				context.m_ListBox.SelectedIndexChanged += SelectedIndex_Changed;

				context.m_AddButton = MakeButton("Add", type, AddResource_Click);
				context.m_UseButton = MakeButton("Use", type, SelectResource_Click);
				context.m_ReplaceButton = MakeButton("Replace", type, ReplaceResource_Click);
				context.m_RemoveButton = MakeButton("Remove", type, RemoveResource_Click);
				context.m_PrevIndexButton = MakeButton("<", null, PrevIndex_Click);
				context.m_NextIndexButton = MakeButton(">", null, NextIndex_Click);
				context.m_ClearRandomButton = MakeButton("Clear", null, ClearRandom_Click);
				context.m_RandomIndexText = new TextBox { ReadOnly = true, Width = 40 };
				Button randomButton = MakeButton("Random", null, RandomIndex_Click);

				context.m_UseButton.Enabled = false;
				context.m_ReplaceButton.Enabled = false;
				context.m_AddButton.Enabled = !m_VisualSet.ReadOnly;
				context.m_RemoveButton.Enabled = !m_VisualSet.ReadOnly;

				FlowLayoutPanel editRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
				editRow.Controls.AddRange(new Control[] { context.m_AddButton, context.m_UseButton, context.m_ReplaceButton, context.m_RemoveButton });
				FlowLayoutPanel indexRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
				indexRow.Controls.AddRange(new Control[] { context.m_PrevIndexButton, context.m_RandomIndexText, context.m_NextIndexButton, randomButton, context.m_ClearRandomButton });

				group.Controls.Add(context.m_ListBox);
				group.Controls.Add(editRow);
				group.Controls.Add(indexRow);
				visuals.Controls.Add(group, i, 0);

				m_Contexts[i] = context;
				listBoxes[i] = context.m_ListBox;
				prev[i] = context.m_PrevIndexButton;
				next[i] = context.m_NextIndexButton;
				random[i] = randomButton;
				clear[i] = context.m_ClearRandomButton;
			}
			m_ListBoxVisual1List = listBoxes[0]; m_ListBoxVisual2List = listBoxes[1]; m_ListBoxVisual3List = listBoxes[2]; m_ListBoxVisual4List = listBoxes[3];
			m_BtnPrevVisual1 = prev[0]; m_BtnPrevVisual2 = prev[1]; m_BtnPrevVisual3 = prev[2]; m_BtnPrevVisual4 = prev[3];
			m_BtnNextVisual1 = next[0]; m_BtnNextVisual2 = next[1]; m_BtnNextVisual3 = next[2]; m_BtnNextVisual4 = next[3];
			m_BtnRandomVisual1 = random[0]; m_BtnRandomVisual2 = random[1]; m_BtnRandomVisual3 = random[2]; m_BtnRandomVisual4 = random[3];
			m_BtnClearVisual1Random = clear[0]; m_BtnClearVisual2Random = clear[1]; m_BtnClearVisual3Random = clear[2]; m_BtnClearVisual4Random = clear[3];

			TableLayoutPanel colors = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1 };
			for (int i = 0; i < 3; i++)
				colors.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22));
			colors.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34));

			DataGridView[] grids = new DataGridView[3];
			Button[] add = new Button[3], remove = new Button[3], use = new Button[3], replace = new Button[3];
			for (int i = 0; i < 3; i++)
			{
				GroupBox group = new GroupBox { Text = "Colours " + (i + 1), Dock = DockStyle.Fill };
				DataGridView grid = new DataGridView
				{
					Dock = DockStyle.Fill,
					AllowUserToAddRows = false,
					AllowUserToDeleteRows = false,
					AllowUserToResizeRows = false,
					ReadOnly = true,
					RowHeadersVisible = false,
					ColumnHeadersVisible = false,
					MultiSelect = false,
					SelectionMode = DataGridViewSelectionMode.CellSelect,
					AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
				};
				grid.Columns.Add("Color", "Color");
				grid.SelectionChanged += SelectedColorIndex_Changed;
				grids[i] = grid;

				add[i] = MakeButton("Add", null, AddColor_Click);
				use[i] = MakeButton("Use", null, SelectColor_Click);
				replace[i] = MakeButton("Replace", null, ReplaceColor_Click);
				remove[i] = MakeButton("Remove", null, RemoveColor_Click);
				use[i].Enabled = false;
				replace[i].Enabled = false;
				add[i].Enabled = !m_VisualSet.ReadOnly;
				remove[i].Enabled = !m_VisualSet.ReadOnly;

				FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
				row.Controls.AddRange(new Control[] { add[i], use[i], replace[i], remove[i] });
				group.Controls.Add(grid);
				group.Controls.Add(row);
				colors.Controls.Add(group, i, 0);
			}
			m_DataGridViewColor1List = grids[0]; m_DataGridViewColor2List = grids[1]; m_DataGridViewColor3List = grids[2];
			m_BtnAddColor1 = add[0]; m_BtnAddColor2 = add[1]; m_BtnAddColor3 = add[2];
			m_BtnRemoveColor1 = remove[0]; m_BtnRemoveColor2 = remove[1]; m_BtnRemoveColor3 = remove[2];
			m_BtnUseSelectedColor1 = use[0]; m_BtnUseSelectedColor2 = use[1]; m_BtnUseSelectedColor3 = use[2];
			m_BtnReplaceColor1 = replace[0]; m_BtnReplaceColor2 = replace[1]; m_BtnReplaceColor3 = replace[2];

			GroupBox slots = new GroupBox { Text = "Chosen colours", Dock = DockStyle.Fill };
			TableLayoutPanel slotTable = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 6, RowCount = 5, AutoScroll = true };
			Button[] cPrev = new Button[5], cNext = new Button[5], cRandom = new Button[5], cClear = new Button[5];
			for (int i = 0; i < 5; i++)
			{
				cPrev[i] = MakeButton("<", null, PrevIndex_Click);
				cNext[i] = MakeButton(">", null, NextIndex_Click);
				cRandom[i] = MakeButton("Random", null, RandomIndex_Click);
				cClear[i] = MakeButton("Clear", null, ClearRandom_Click);
				m_ColorIndexTexts[i] = new TextBox { ReadOnly = true, Width = 40 };
				slotTable.Controls.Add(new Label { Text = "Colour " + (i + 1), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
				slotTable.Controls.Add(cPrev[i], 1, i);
				slotTable.Controls.Add(m_ColorIndexTexts[i], 2, i);
				slotTable.Controls.Add(cNext[i], 3, i);
				slotTable.Controls.Add(cRandom[i], 4, i);
				slotTable.Controls.Add(cClear[i], 5, i);
			}
			slots.Controls.Add(slotTable);
			colors.Controls.Add(slots, 3, 0);
			m_BtnPrevColor1 = cPrev[0]; m_BtnPrevColor2 = cPrev[1]; m_BtnPrevColor3 = cPrev[2]; m_BtnPrevColor4 = cPrev[3]; m_BtnPrevColor5 = cPrev[4];
			m_BtnNextColor1 = cNext[0]; m_BtnNextColor2 = cNext[1]; m_BtnNextColor3 = cNext[2]; m_BtnNextColor4 = cNext[3]; m_BtnNextColor5 = cNext[4];
			m_BtnRandomColor1 = cRandom[0]; m_BtnRandomColor2 = cRandom[1]; m_BtnRandomColor3 = cRandom[2]; m_BtnRandomColor4 = cRandom[3]; m_BtnRandomColor5 = cRandom[4];
			m_BtnClearColor1Random = cClear[0]; m_BtnClearColor2Random = cClear[1]; m_BtnClearColor3Random = cClear[2]; m_BtnClearColor4Random = cClear[3]; m_BtnClearColor5Random = cClear[4];

			FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
			m_BtnCancel = MakeButton("Cancel", null, Cancel_Click);
			m_BtnSave = MakeButton("Save", null, Save_Click);
			m_BtnSet = MakeButton("Set...", null, m_BtnSet_Click);
			m_BtnClearAllRandom = MakeButton("Clear all", null, ClearRandom_Click);
			m_BtnRandom = MakeButton("Random all", null, RandomIndex_Click);
			bottom.Controls.AddRange(new Control[] { m_BtnCancel, m_BtnSave, m_BtnSet, m_BtnClearAllRandom, m_BtnRandom });
			AcceptButton = m_BtnSave;
			CancelButton = m_BtnCancel;

			root.Controls.Add(visuals, 0, 0);
			root.Controls.Add(colors, 0, 1);
			root.Controls.Add(bottom, 0, 2);
			Controls.Add(root);
			ResumeLayout(false);
		}

		private static Button MakeButton(string text, object tag, EventHandler click)
		{
			Button button = new Button { Text = text, Tag = tag, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			button.Click += click;
			return button;
		}

		/// <summary>
		/// Shows the set's lists in the list boxes and colour grids.
		/// </summary>
		private void FillLists()
		{
			for (int i = 0; i < (int)ECharacterVisualSetType.MAX; i++)
			{
				CharacterVisualSetTypeContext context = m_Contexts[i];
				context.m_List = GetVisualList((ECharacterVisualSetType)i);
				context.m_ListBox.DataSource = null;
				if (context.m_List.Count > 0)
					context.m_ListBox.DataSource = context.m_List;
			}
			FillColorGrid(m_DataGridViewColor1List, m_VisualSet.Color1List);
			FillColorGrid(m_DataGridViewColor2List, m_VisualSet.Color2List);
			FillColorGrid(m_DataGridViewColor3List, m_VisualSet.Color3List);
		}

		private static void FillColorGrid(DataGridView grid, List<Color> colors)
		{
			grid.Rows.Clear();
			foreach (Color color in colors)
			{
				int index = grid.Rows.Add(new object[] { color });
				DataGridViewCell cell = grid.Rows[index].Cells[0];
				cell.Style.BackColor = color;
				cell.Style.SelectionBackColor = color;
			}
		}

		private List<VisualResource> GetVisualList(ECharacterVisualSetType type)
		{
			switch (type)
			{
				case ECharacterVisualSetType.Visual1List: return m_VisualSet.Visual1List;
				case ECharacterVisualSetType.Visual2List: return m_VisualSet.Visual2List;
				case ECharacterVisualSetType.Visual3List: return m_VisualSet.Visual3List;
				default: return m_VisualSet.Visual4List;
			}
		}

		private CharacterVisualSetTypeContext GetTypeContext(ECharacterVisualSetType type)
		{
			return m_Contexts[(int)type];
		}

		#endregion

		#region Resources

		/// <summary>
		/// Asks for the GUID of a visual resource and adds it to the list of the button's slot
		/// (a resource already in the set is not added twice).
		/// </summary>
		private void AddResource_Click(object sender, EventArgs e)
		{
			ECharacterVisualSetType type = (ECharacterVisualSetType)((Button)sender).Tag;
			VisualResource resource = AskVisualResource();
			if (resource == null || m_VisualSet.ContainsVisualResource(resource))
				return;
			ResetVisualSet();
			CharacterVisualSetTypeContext context = GetTypeContext(type);
			context.m_List.Add(resource);
			context.m_ListBox.DataSource = null;
			context.m_ListBox.DataSource = context.m_List;
			context.m_ListBox.SelectedIndex = context.m_List.Count - 1;
			m_VisualSet.FillInTo(m_InternalVisualSet);
			ApplyVisualSet();
		}

		/// <summary>
		/// Replaces the selected resource of the button's slot with another one.
		/// </summary>
		private void ReplaceResource_Click(object sender, EventArgs e)
		{
			ECharacterVisualSetType type = (ECharacterVisualSetType)((Button)sender).Tag;
			CharacterVisualSetTypeContext context = GetTypeContext(type);
			int index = context.m_ListBox.SelectedIndex;
			if (index < 0)
				return;
			VisualResource resource = AskVisualResource();
			if (resource == null || m_VisualSet.ContainsVisualResource(resource))
				return;
			ResetVisualSet();
			context.m_List[index] = resource;
			context.m_ListBox.DataSource = null;
			context.m_ListBox.DataSource = context.m_List;
			context.m_ListBox.SelectedIndex = index;
			m_VisualSet.FillInTo(m_InternalVisualSet);
			ApplyVisualSet();
		}

		private static VisualResource AskVisualResource()
		{
			TextInputBox input = new TextInputBox("Visual resource", "GUID of the visual resource:");
			if (input.ShowDialog() != DialogResult.OK)
				return null;
			Guid id;
			if (!Guid.TryParse(input.Input.Trim(), out id))
			{
				MessageBox.Show("'" + input.Input + "' is not a resource GUID.");
				return null;
			}
			VisualResource resource = ResourceManager.Instance.GetResource(id) as VisualResource;
			if (resource == null)
				MessageBox.Show("No visual resource " + id + ".");
			return resource;
		}

		#endregion

		#region Indices

		private void SetIndex(ECharacterVisualSetType type, uint index)
		{
			switch (type)
			{
				case ECharacterVisualSetType.Visual1List: SetVisual1(index); break;
				case ECharacterVisualSetType.Visual2List: SetVisual2(index); break;
				case ECharacterVisualSetType.Visual3List: SetVisual3(index); break;
				case ECharacterVisualSetType.Visual4List: SetVisual4(index); break;
			}
		}

		private void SetVisual1(uint index) { m_VisualSetRandom.Visual1Index = index; m_VisualSetRandom.Visual1Unassigned = false; RefreshIndexTexts(); }
		private void SetVisual2(uint index) { m_VisualSetRandom.Visual2Index = index; m_VisualSetRandom.Visual2Unassigned = false; RefreshIndexTexts(); }
		private void SetVisual3(uint index) { m_VisualSetRandom.Visual3Index = index; m_VisualSetRandom.Visual3Unassigned = false; RefreshIndexTexts(); }
		private void SetVisual4(uint index) { m_VisualSetRandom.Visual4Index = index; m_VisualSetRandom.Visual4Unassigned = false; RefreshIndexTexts(); }
		private void SetColor1(uint index) { m_VisualSetRandom.Color1Index = index; m_VisualSetRandom.Color1Unassigned = false; RefreshIndexTexts(); }
		private void SetColor2(uint index) { m_VisualSetRandom.Color2Index = index; m_VisualSetRandom.Color2Unassigned = false; RefreshIndexTexts(); }
		private void SetColor3(uint index) { m_VisualSetRandom.Color3Index = index; m_VisualSetRandom.Color3Unassigned = false; RefreshIndexTexts(); }
		private void SetColor4(uint index) { m_VisualSetRandom.Color4Index = index; m_VisualSetRandom.Color4Unassigned = false; RefreshIndexTexts(); }
		private void SetColor5(uint index) { m_VisualSetRandom.Color5Index = index; m_VisualSetRandom.Color5Unassigned = false; RefreshIndexTexts(); }

		private void SetVisual1Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Visual1Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetVisual2Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Visual2Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetVisual3Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Visual3Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetVisual4Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Visual4Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetColor1Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Color1Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetColor2Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Color2Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetColor3Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Color3Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetColor4Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Color4Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }
		private void SetColor5Unassigned(bool value) { ResetVisualSet(); m_VisualSetRandom.Color5Unassigned = value; RefreshIndexTexts(); ApplyVisualSet(); }

		/// <summary>
		/// A random entry of a list of count entries, or unassigned (null) for an empty list.
		/// </summary>
		private uint? RandomIndex(int count)
		{
			return count > 0 ? (uint?)(uint)m_Random.Next(count) : null;
		}

		private void RandomVisual1() { uint? i = RandomIndex(m_VisualSet.Visual1List.Count); if (i.HasValue) SetVisual1(i.Value); else m_VisualSetRandom.Visual1Unassigned = true; RefreshIndexTexts(); }
		private void RandomVisual2() { uint? i = RandomIndex(m_VisualSet.Visual2List.Count); if (i.HasValue) SetVisual2(i.Value); else m_VisualSetRandom.Visual2Unassigned = true; RefreshIndexTexts(); }
		private void RandomVisual3() { uint? i = RandomIndex(m_VisualSet.Visual3List.Count); if (i.HasValue) SetVisual3(i.Value); else m_VisualSetRandom.Visual3Unassigned = true; RefreshIndexTexts(); }
		private void RandomVisual4() { uint? i = RandomIndex(m_VisualSet.Visual4List.Count); if (i.HasValue) SetVisual4(i.Value); else m_VisualSetRandom.Visual4Unassigned = true; RefreshIndexTexts(); }
		private void RandomColor1() { uint? i = RandomIndex(m_VisualSet.Color1List.Count); if (i.HasValue) SetColor1(i.Value); else m_VisualSetRandom.Color1Unassigned = true; RefreshIndexTexts(); }
		private void RandomColor2() { uint? i = RandomIndex(m_VisualSet.Color2List.Count); if (i.HasValue) SetColor2(i.Value); else m_VisualSetRandom.Color2Unassigned = true; RefreshIndexTexts(); }
		private void RandomColor3() { uint? i = RandomIndex(m_VisualSet.Color3List.Count); if (i.HasValue) SetColor3(i.Value); else m_VisualSetRandom.Color3Unassigned = true; RefreshIndexTexts(); }
		private void RandomColor4() { uint? i = RandomIndex(m_VisualSet.Color3List.Count); if (i.HasValue) SetColor4(i.Value); else m_VisualSetRandom.Color4Unassigned = true; RefreshIndexTexts(); }
		private void RandomColor5() { uint? i = RandomIndex(m_VisualSet.Color3List.Count); if (i.HasValue) SetColor5(i.Value); else m_VisualSetRandom.Color5Unassigned = true; RefreshIndexTexts(); }

		private void Random()
		{
			RandomVisual1(); RandomVisual2(); RandomVisual3(); RandomVisual4();
			RandomColor1(); RandomColor2(); RandomColor3(); RandomColor4(); RandomColor5();
		}

		/// <summary>
		/// Sets all nine picks from text in the property grid's form, e.g. "3-*-*-*-*-0-*-*-*"
		/// (visuals 1-4, then colours 1-5; "*" = unassigned). Text with another number of parts
		/// or a part that is not a number or "*" changes nothing.
		/// </summary>
		private void Set(string text)
		{
			if (text == null)
				return;
			string[] parts = text.Trim().Split('-');
			if (parts.Length != 9)
			{
				MessageBox.Show("Expected nine values separated by '-', e.g. 3-*-*-*-*-0-*-*-*.");
				return;
			}
			uint?[] values = new uint?[9];
			for (int i = 0; i < 9; i++)
			{
				string part = parts[i].Trim();
				uint value;
				if (part == "*")
					values[i] = null;
				else if (uint.TryParse(part, out value))
					values[i] = value;
				else
				{
					MessageBox.Show("'" + part + "' is not an index or '*'.");
					return;
				}
			}

			ResetVisualSet();
			Action<uint>[] setters = { SetVisual1, SetVisual2, SetVisual3, SetVisual4, SetColor1, SetColor2, SetColor3, SetColor4, SetColor5 };
			for (int i = 0; i < 9; i++)
			{
				if (values[i].HasValue)
					setters[i](values[i].Value);
			}
			m_VisualSetRandom.Visual1Unassigned = !values[0].HasValue;
			m_VisualSetRandom.Visual2Unassigned = !values[1].HasValue;
			m_VisualSetRandom.Visual3Unassigned = !values[2].HasValue;
			m_VisualSetRandom.Visual4Unassigned = !values[3].HasValue;
			m_VisualSetRandom.Color1Unassigned = !values[4].HasValue;
			m_VisualSetRandom.Color2Unassigned = !values[5].HasValue;
			m_VisualSetRandom.Color3Unassigned = !values[6].HasValue;
			m_VisualSetRandom.Color4Unassigned = !values[7].HasValue;
			m_VisualSetRandom.Color5Unassigned = !values[8].HasValue;
			RefreshIndexTexts();
			ApplyVisualSet();
		}

		private void RefreshIndexTexts()
		{
			if (m_Contexts[0] == null)
				return;
			m_Contexts[0].m_RandomIndexText.Text = IndexText(m_VisualSetRandom.Visual1Unassigned, m_VisualSetRandom.Visual1Index);
			m_Contexts[1].m_RandomIndexText.Text = IndexText(m_VisualSetRandom.Visual2Unassigned, m_VisualSetRandom.Visual2Index);
			m_Contexts[2].m_RandomIndexText.Text = IndexText(m_VisualSetRandom.Visual3Unassigned, m_VisualSetRandom.Visual3Index);
			m_Contexts[3].m_RandomIndexText.Text = IndexText(m_VisualSetRandom.Visual4Unassigned, m_VisualSetRandom.Visual4Index);
			m_ColorIndexTexts[0].Text = IndexText(m_VisualSetRandom.Color1Unassigned, m_VisualSetRandom.Color1Index);
			m_ColorIndexTexts[1].Text = IndexText(m_VisualSetRandom.Color2Unassigned, m_VisualSetRandom.Color2Index);
			m_ColorIndexTexts[2].Text = IndexText(m_VisualSetRandom.Color3Unassigned, m_VisualSetRandom.Color3Index);
			m_ColorIndexTexts[3].Text = IndexText(m_VisualSetRandom.Color4Unassigned, m_VisualSetRandom.Color4Index);
			m_ColorIndexTexts[4].Text = IndexText(m_VisualSetRandom.Color5Unassigned, m_VisualSetRandom.Color5Index);
		}

		private static string IndexText(bool unassigned, uint index)
		{
			return unassigned ? "*" : index.ToString();
		}

		#endregion

		#region Preview

		/// <summary>
		/// Takes the preview back to the set as it is before a change (the next ApplyVisualSet
		/// shows the change).
		/// </summary>
		private void ResetVisualSet()
		{
			if (m_InternalVisualSet != null)
				m_VisualSet.FillInTo(m_InternalVisualSet);
		}

		/// <summary>
		/// Shows the current picks on the character (with the live preview on).
		/// </summary>
		private void ApplyVisualSet()
		{
			if (m_InternalVisualSetIndices == null)
				return;
			ls.VisualSetIndices* indices = m_InternalVisualSetIndices;
			WriteIndex(indices->mVisualIndex, indices->mVisualUnassigned, 0, m_VisualSetRandom.Visual1Unassigned, m_VisualSetRandom.Visual1Index);
			WriteIndex(indices->mVisualIndex, indices->mVisualUnassigned, 1, m_VisualSetRandom.Visual2Unassigned, m_VisualSetRandom.Visual2Index);
			WriteIndex(indices->mVisualIndex, indices->mVisualUnassigned, 2, m_VisualSetRandom.Visual3Unassigned, m_VisualSetRandom.Visual3Index);
			WriteIndex(indices->mVisualIndex, indices->mVisualUnassigned, 3, m_VisualSetRandom.Visual4Unassigned, m_VisualSetRandom.Visual4Index);
			WriteIndex(indices->mColorIndex, indices->mColorUnassigned, 0, m_VisualSetRandom.Color1Unassigned, m_VisualSetRandom.Color1Index);
			WriteIndex(indices->mColorIndex, indices->mColorUnassigned, 1, m_VisualSetRandom.Color2Unassigned, m_VisualSetRandom.Color2Index);
			WriteIndex(indices->mColorIndex, indices->mColorUnassigned, 2, m_VisualSetRandom.Color3Unassigned, m_VisualSetRandom.Color3Index);
			WriteIndex(indices->mColorIndex, indices->mColorUnassigned, 3, m_VisualSetRandom.Color4Unassigned, m_VisualSetRandom.Color4Index);
			WriteIndex(indices->mColorIndex, indices->mColorUnassigned, 4, m_VisualSetRandom.Color5Unassigned, m_VisualSetRandom.Color5Index);
			if (m_LivePreview)
				ls.Globals.VisualSet_Apply(m_InternalVisualSet, null, indices, m_Character.Name, true);
		}

		private static void WriteIndex(uint* index, byte* unassigned, int slot, bool isUnassigned, uint value)
		{
			index[slot] = value;
			unassigned[slot] = (byte)(isUnassigned ? 1 : 0);
		}

		/// <summary>
		/// Frees the engine copies when the window goes.
		/// </summary>
		private void DisposeCore()
		{
			if (components != null)
			{
				components.Dispose();
				components = null;
			}
			if (m_InternalVisualSet != null)
			{
				ls.Globals.VisualSet_Destroy(m_InternalVisualSet);
				m_InternalVisualSet = null;
			}
			if (m_InternalVisualSetIndices != null)
			{
				ls.Globals.VisualSetIndices_Destroy(m_InternalVisualSetIndices);
				m_InternalVisualSetIndices = null;
			}
		}

		#endregion
	}

	/// <summary>
	/// A small modal window asking for one line of text.
	/// </summary>
	public class TextInputBox : Form
	{
		private readonly TextBox m_TextBox;

		public TextInputBox()
			: this("Input", "Value:")
		{
		}

		public TextInputBox(string title, string prompt)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(360, 96);

			Label label = new Label { Text = prompt, Location = new Point(8, 8), AutoSize = true };
			m_TextBox = new TextBox { Location = new Point(8, 30), Width = 344 };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(196, 62) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(277, 62) };
			Controls.AddRange(new Control[] { label, m_TextBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The text typed in.
		/// </summary>
		public string Input
		{
			get { return m_TextBox.Text; }
			set { m_TextBox.Text = value; }
		}
	}
}
