/*
 * Lets the user edit one VisualResource across three tabs: per-LOD materials, animation
 * assignments with an action template file, and bone attachments. The constructor fills the lists.
 * Setting the animation set then raises lstType_SelectedIndexChanged, which rebuilds the animation
 * grids and the per-type template lists in m_ActionSets together. While doing so it records in
 * m_AnimationForms where each grid's rows sit in those lists. The click, add-row and delete-row
 * handlers keep the lists aligned row for row and set the dirty flags, and OK and Apply call
 * CommitChanges and save through ResourceManager only when it returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public partial class EditVisualResourceDialog : Form
    {
        /// <summary>
        /// Locates the rows of one animation grid inside the shared per-type lists in m_ActionSets.
        /// Row r of m_Form maps to m_ActionSets[m_Type][m_StartIndex + r]. Peace, Skills and Custom
        /// all share the TYPE list, each with its own start offset. Weapon grids own their list and
        /// start at 0.
        /// </summary>
        public class AnimationFormInfo : IComparable<AnimationFormInfo>
        {
            /// <summary>
            /// The grid these rows belong to. Its Parent is the tab page holding it, which SortTabs
            /// and btRemoveWeaponType_Click use to move or drop the whole tab.
            /// </summary>
            public DataGridView m_Form;
            /// <summary>
            /// Key into m_ActionSets. It is the TYPE value for Peace, Skills and Custom, and a
            /// weapon-type index for weapon tabs.
            /// </summary>
            public int          m_Type;
            /// <summary>
            /// Unsigned offset into the list. Readers cast it to int before adding the grid row
            /// index.
            /// </summary>
            public uint         m_StartIndex;

            /// <summary>
            /// Sorts by action-set type, then by start index. SortTabs uses this order for the
            /// tabs, so the TYPE tabs stay in the order their rows were appended to the shared
            /// list.
            /// </summary>
            public virtual int CompareTo(AnimationFormInfo other)
            {
                // Comparing by type first keeps all TYPE tabs together and puts weapon tabs in
                // their numeric order relative to them.
                int result = m_Type.CompareTo(other.m_Type);
                if (result == 0)
                    result = m_StartIndex.CompareTo(other.m_StartIndex);
                // Zero means the same type and offset. Two grids with equal keys keep no
                // guaranteed order after List.Sort.
                return result;
            }
        }
        #region Class data

        /// <summary>
        /// Static, so it is shared by every dialog instance. The constructor resets it to one
        /// AnimationsDialog.LoadVisual handler, and buttonTransitions_Click invokes it.
        /// </summary>
        public static AnimationsDialogLoad animationsDialogLoad;
        /// <summary>
        /// The visual being edited. The constructor and fill methods read its name, animation bank,
        /// GUID, objects, LOD distances, attachments and source file.
        /// </summary>
        private VisualResource m_VisualResource;
        /// <summary>
        /// One editor per LOD distance. Position i holds the editor for LOD i, which lets
        /// FillMaterialList index it with an object's LOD number.
        /// </summary>
        private List<LODEditor> m_LODEditors;

        /// <summary>
        /// One entry per animation grid currently shown. Click and delete handlers find a grid's
        /// entry by reference comparison with the sender, and SortTabs orders the tabs from it.
        /// </summary>
        private readonly List<AnimationFormInfo> m_AnimationForms = new List<AnimationFormInfo>();
        /// <summary>
        /// Keyed by action-set type (TYPE or a weapon-type index). Each list holds one entry per
        /// grid row, or null where no animation is assigned. The lists must stay the same length as
        /// their rows, or click indices point at the wrong template.
        /// </summary>
        private readonly Dictionary<int, List<MCustomActionTemplate>> m_ActionSets = new Dictionary<int, List<MCustomActionTemplate>>();

        /// <summary>
        /// Set by almost any edit or click on materials, LOD distances or attachments. Cleared only
        /// after a successful commit or at the end of the constructor.
        /// </summary>
        private bool m_DirtyMaterialsAndAttachements;
        /// <summary>
        /// Set by animation grid clicks, row adds and deletes, weapon tab changes, template file
        /// picks and the Transitions button.
        /// </summary>
        private bool m_DirtyAnimations;
        private bool m_TypeNone;
        /// <summary>
        /// While true, dgwAnimationsCustom_RowsAdded does nothing. This stops rows added from code
        /// from appending extra null slots to the TYPE action set.
        /// </summary>
        private bool m_IgnoreCustomRowsAdded;
        /// <summary>
        /// Controls created and wired in InitializeComponent.
        /// </summary>
        private Button btnCancel;
        private Button btnOK;
        private Label label2;
        private TextBox txtVisualName;
        private AnimationsDialog animationsDialog;
        private TabPage tabPage3;
        private DataGridView dataGridViewAttachments;
        private DataGridViewTextBoxColumn boneNameCol;
        private DataGridViewTextBoxColumn visNameCol;
        private DataGridViewTextBoxColumn visUUIDCol;
        private DataGridViewButtonColumn attAssignCol;
        private DataGridViewButtonColumn attRemoveCol;
        private TabPage tabPage2;
        private GroupBox groupBoxAnimations;
        private Button btRemoveWeaponType;
        private Button btAddWeaponType;
        private ComboBox lstWeaponTypes;
        private Label label4;
        private TabControl tabAnimations;
        private TabPage tabPagePeace;
        private DataGridView dgwAnimations;
        private TabPage tabPageCustom;
        private DataGridView dgwAnimationsCustom;
        private Button buttonTransitions;
        private Label label1;
        private ComboBox lstType;
        private Label label3;
        private Button btnChooseActionFile;
        private TextBox txtActionTemplate;
        private TabPage tabPage4;
        private TabControl tabControl1;
        private Button btnApply;
        Container components;
		/// <summary>
		/// Column fields for the Peace grid (first seven) and the Custom grid (last seven). Both
		/// grids use the same column order: looping, preload, simple name, layer, complex name,
		/// assign, delete.
		/// </summary>
		private DataGridViewCheckBoxColumn LoopingCol;
		private DataGridViewCheckBoxColumn PreloadCol;
		private DataGridViewTextBoxColumn SimpleNameCol;
		private DataGridViewComboBoxColumn LayerIdCol;
		private DataGridViewTextBoxColumn ComplexNameCol;
		private DataGridViewButtonColumn AsignCol;
		private DataGridViewButtonColumn DeleteCol;
		private DataGridViewCheckBoxColumn LoopingColCustom;
		private DataGridViewCheckBoxColumn PreloadColCustom;
		private DataGridViewTextBoxColumn SimpleNameColCustom;
		private DataGridViewComboBoxColumn LayerIdCustom;
		private DataGridViewTextBoxColumn ComplexNameColCustom;
		private DataGridViewButtonColumn AsignColCustom;
		private DataGridViewButtonColumn DeleteColCustom;
		#endregion



        #region Constructors

        /// <summary>
        /// The order matters here. Controls must exist before the lists are filled, the TYPE list
        /// must exist before any grid is built, and the dirty flags are cleared last.
        /// </summary>
        public EditVisualResourceDialog(VisualResource visual)
        {
            InitializeComponent();

            // Rows the user adds to the Custom grid should append their null slot, so the flag
            // starts cleared.
            m_IgnoreCustomRowsAdded = false;
            m_LODEditors = new List<LODEditor>();
            animationsDialog = null;

            // add the common type ActionSet here so it is always the first in the list
            m_ActionSets.Add( (int)ActionTemplate.ACTION_SETS.TYPE, new List<MCustomActionTemplate>());


            m_VisualResource = visual;
            txtVisualName.Text = visual.Name;

            // The animation set names must be in lstType before its Text is set below. Otherwise
            // the set from the bank cannot select an item.
            foreach (string animType in FrameworkPlugin.TemplateManager.AnimTypes)
            {
                lstType.Items.Add(animType);
            }

            // Weapon types come from the template manager. With none, the weapon controls are
            // disabled, so the Add and Remove handlers cannot run without an index.
            string[] weaponTypes = FrameworkPlugin.TemplateManager.WeaponTypes;
            if (weaponTypes != null && weaponTypes.Length > 0)
            {
                foreach (string weaponType in FrameworkPlugin.TemplateManager.WeaponTypes)
                {
                    lstWeaponTypes.Items.Add(weaponType);
                }
                // Selecting the first weapon type gives btAddWeaponType_Click and
                // btRemoveWeaponType_Click a valid SelectedIndex from the start.
                lstWeaponTypes.SelectedIndex = 0;
            }
            else
            {
                label4.Enabled = false;
                lstWeaponTypes.Enabled = false;
                btAddWeaponType.Enabled = false;
                btRemoveWeaponType.Enabled = false;
            }

            // The animation bank supplies the set name. The bank's animations are read again when
            // the tabs are built.
            AnimationBank ab = visual.AnimBank;
            // Setting Text to an item of the list can change the selection and raise
            // lstType_SelectedIndexChanged, which builds the animation tabs from the bank's type.
            lstType.Text = ab.Type;

            if (lstType.Text == "<none>")
            {
                m_TypeNone = true;
            }
            else
            {
                m_TypeNone = false;
            }

            // The action map is looked up by the visual's GUID in string form. A null result
            // leaves the template box empty, and FillAnimationListForType may then put the type's
            // default path there.
            MActionMap map = ActionTemplateManager.GetActionMap(m_VisualResource.GUID.ToString());
            if (map != null)
            {
                // Only the part below the game data root is shown. For example, a root
                // "D:\Game\Data\" and a file "D:\Game\Data\Actions\a.lsb" show "Actions\a.lsb".
                // This assumes the map's path starts with that root.
                txtActionTemplate.Text = map.FilePath.Substring(ToolFramework.Instance.GameDataPath.Length);
            }

            
            // Materials first: this creates the LOD editors on the Materials tab and hands each
            // object to its editor.
            FillMaterialList();
            // Attachments come second. They are read from the visual's source file and its stored
            // attachment list.
            FillAttachmentList();

            // Assigning null first leaves exactly one handler, even though the field is static and
            // shared by every open dialog.
            animationsDialogLoad = null;
            // The delegate is only invoked from buttonTransitions_Click, so it must be set before
            // the user can press that button.
            animationsDialogLoad += new AnimationsDialogLoad(AnimationsDialog.LoadVisual);

            // Cleared last, because filling the lists above can set these flags.
            m_DirtyMaterialsAndAttachements = false;
            // Filling the lists and selecting the set above can mark the dialog dirty. Clearing
            // both flags here makes a freshly opened dialog count as unchanged.
            m_DirtyAnimations = false;
        }

        #endregion


        #region Designer

        /// <summary>
        /// Designer layout. It builds the Materials, Animation and Attachments tabs and the Peace
        /// and Custom grids with matching seven-column layouts, and wires the handlers. Both
        /// animation grids share dgwAnimations_CellContentClick. Only the Custom grid gets
        /// RowsAdded and UserDeletingRow, and only the Peace grid gets DataError and
        /// CurrentCellDirtyStateChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtVisualName = new System.Windows.Forms.TextBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.dataGridViewAttachments = new System.Windows.Forms.DataGridView();
            this.boneNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visUUIDCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attAssignCol = new System.Windows.Forms.DataGridViewButtonColumn();
            this.attRemoveCol = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBoxAnimations = new System.Windows.Forms.GroupBox();
            this.btRemoveWeaponType = new System.Windows.Forms.Button();
            this.btAddWeaponType = new System.Windows.Forms.Button();
            this.lstWeaponTypes = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabAnimations = new System.Windows.Forms.TabControl();
            this.tabPagePeace = new System.Windows.Forms.TabPage();
            this.dgwAnimations = new System.Windows.Forms.DataGridView();
            this.tabPageCustom = new System.Windows.Forms.TabPage();
            this.dgwAnimationsCustom = new System.Windows.Forms.DataGridView();
            this.buttonTransitions = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lstType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnChooseActionFile = new System.Windows.Forms.Button();
            this.txtActionTemplate = new System.Windows.Forms.TextBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.btnApply = new System.Windows.Forms.Button();
            this.LoopingCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreloadCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.SimpleNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LayerIdCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ComplexNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AsignCol = new System.Windows.Forms.DataGridViewButtonColumn();
            this.DeleteCol = new System.Windows.Forms.DataGridViewButtonColumn();
            this.LoopingColCustom = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreloadColCustom = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.SimpleNameColCustom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LayerIdCustom = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ComplexNameColCustom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AsignColCustom = new System.Windows.Forms.DataGridViewButtonColumn();
            this.DeleteColCustom = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAttachments)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.groupBoxAnimations.SuspendLayout();
            this.tabAnimations.SuspendLayout();
            this.tabPagePeace.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwAnimations)).BeginInit();
            this.tabPageCustom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwAnimationsCustom)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(494, 691);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(350, 691);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(66, 27);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.Control;
            this.label2.Location = new System.Drawing.Point(12, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Name:";
            // 
            // txtVisualName
            // 
            this.txtVisualName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVisualName.Location = new System.Drawing.Point(56, 12);
            this.txtVisualName.Name = "txtVisualName";
            this.txtVisualName.ReadOnly = true;
            this.txtVisualName.Size = new System.Drawing.Size(504, 20);
            this.txtVisualName.TabIndex = 6;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.dataGridViewAttachments);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(540, 621);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Attachments";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // dataGridViewAttachments
            // 
            this.dataGridViewAttachments.AllowUserToAddRows = false;
            this.dataGridViewAttachments.AllowUserToDeleteRows = false;
            this.dataGridViewAttachments.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewAttachments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAttachments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.boneNameCol,
            this.visNameCol,
            this.visUUIDCol,
            this.attAssignCol,
            this.attRemoveCol});
            this.dataGridViewAttachments.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewAttachments.Name = "dataGridViewAttachments";
            this.dataGridViewAttachments.Size = new System.Drawing.Size(534, 615);
            this.dataGridViewAttachments.TabIndex = 11;
            this.dataGridViewAttachments.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttachments_CellContentClick);
            // 
            // boneNameCol
            // 
            this.boneNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.boneNameCol.FillWeight = 71.42857F;
            this.boneNameCol.HeaderText = "Bone";
            this.boneNameCol.Name = "boneNameCol";
            this.boneNameCol.ReadOnly = true;
            // 
            // visNameCol
            // 
            this.visNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.visNameCol.FillWeight = 114.2857F;
            this.visNameCol.HeaderText = "Visual Name";
            this.visNameCol.Name = "visNameCol";
            this.visNameCol.ReadOnly = true;
            // 
            // visUUIDCol
            // 
            this.visUUIDCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.visUUIDCol.FillWeight = 114.2857F;
            this.visUUIDCol.HeaderText = "Visual UUID";
            this.visUUIDCol.Name = "visUUIDCol";
            this.visUUIDCol.ReadOnly = true;
            // 
            // attAssignCol
            // 
            this.attAssignCol.HeaderText = "<-";
            this.attAssignCol.Name = "attAssignCol";
            this.attAssignCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.attAssignCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.attAssignCol.Text = "";
            this.attAssignCol.Width = 25;
            // 
            // attRemoveCol
            // 
            this.attRemoveCol.HeaderText = "x";
            this.attRemoveCol.Name = "attRemoveCol";
            this.attRemoveCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.attRemoveCol.Text = "";
            this.attRemoveCol.Width = 25;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBoxAnimations);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.btnChooseActionFile);
            this.tabPage2.Controls.Add(this.txtActionTemplate);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(540, 621);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Animation";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBoxAnimations
            // 
            this.groupBoxAnimations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxAnimations.Controls.Add(this.btRemoveWeaponType);
            this.groupBoxAnimations.Controls.Add(this.btAddWeaponType);
            this.groupBoxAnimations.Controls.Add(this.lstWeaponTypes);
            this.groupBoxAnimations.Controls.Add(this.label4);
            this.groupBoxAnimations.Controls.Add(this.tabAnimations);
            this.groupBoxAnimations.Controls.Add(this.buttonTransitions);
            this.groupBoxAnimations.Controls.Add(this.label1);
            this.groupBoxAnimations.Controls.Add(this.lstType);
            this.groupBoxAnimations.Location = new System.Drawing.Point(9, 32);
            this.groupBoxAnimations.Name = "groupBoxAnimations";
            this.groupBoxAnimations.Size = new System.Drawing.Size(525, 583);
            this.groupBoxAnimations.TabIndex = 11;
            this.groupBoxAnimations.TabStop = false;
            this.groupBoxAnimations.Text = "Animations";
            // 
            // btRemoveWeaponType
            // 
            this.btRemoveWeaponType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btRemoveWeaponType.Location = new System.Drawing.Point(457, 46);
            this.btRemoveWeaponType.Name = "btRemoveWeaponType";
            this.btRemoveWeaponType.Size = new System.Drawing.Size(55, 23);
            this.btRemoveWeaponType.TabIndex = 11;
            this.btRemoveWeaponType.Text = "Remove";
            this.btRemoveWeaponType.UseVisualStyleBackColor = true;
            this.btRemoveWeaponType.Click += new System.EventHandler(this.btRemoveWeaponType_Click);
            // 
            // btAddWeaponType
            // 
            this.btAddWeaponType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAddWeaponType.Location = new System.Drawing.Point(417, 46);
            this.btAddWeaponType.Name = "btAddWeaponType";
            this.btAddWeaponType.Size = new System.Drawing.Size(37, 23);
            this.btAddWeaponType.TabIndex = 15;
            this.btAddWeaponType.Text = "Add";
            this.btAddWeaponType.UseVisualStyleBackColor = true;
            this.btAddWeaponType.Click += new System.EventHandler(this.btAddWeaponType_Click);
            // 
            // lstWeaponTypes
            // 
            this.lstWeaponTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lstWeaponTypes.FormattingEnabled = true;
            this.lstWeaponTypes.Location = new System.Drawing.Point(290, 46);
            this.lstWeaponTypes.Name = "lstWeaponTypes";
            this.lstWeaponTypes.Size = new System.Drawing.Size(121, 21);
            this.lstWeaponTypes.TabIndex = 14;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(210, 51);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Weapon type:";
            // 
            // tabAnimations
            // 
            this.tabAnimations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabAnimations.Controls.Add(this.tabPagePeace);
            this.tabAnimations.Controls.Add(this.tabPageCustom);
            this.tabAnimations.Location = new System.Drawing.Point(6, 75);
            this.tabAnimations.Name = "tabAnimations";
            this.tabAnimations.SelectedIndex = 0;
            this.tabAnimations.Size = new System.Drawing.Size(513, 474);
            this.tabAnimations.TabIndex = 12;
            // 
            // tabPagePeace
            // 
            this.tabPagePeace.Controls.Add(this.dgwAnimations);
            this.tabPagePeace.Location = new System.Drawing.Point(4, 22);
            this.tabPagePeace.Name = "tabPagePeace";
            this.tabPagePeace.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePeace.Size = new System.Drawing.Size(505, 448);
            this.tabPagePeace.TabIndex = 0;
            this.tabPagePeace.Text = "Peace";
            this.tabPagePeace.UseVisualStyleBackColor = true;
            // 
            // dgwAnimations
            // 
            this.dgwAnimations.AllowUserToAddRows = false;
            this.dgwAnimations.AllowUserToDeleteRows = false;
            this.dgwAnimations.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgwAnimations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwAnimations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LoopingCol,
            this.PreloadCol,
            this.SimpleNameCol,
            this.LayerIdCol,
            this.ComplexNameCol,
            this.AsignCol,
            this.DeleteCol});
            this.dgwAnimations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgwAnimations.Location = new System.Drawing.Point(3, 3);
            this.dgwAnimations.Name = "dgwAnimations";
            this.dgwAnimations.Size = new System.Drawing.Size(499, 442);
            this.dgwAnimations.TabIndex = 2;
            this.dgwAnimations.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgwAnimationsOnCurrentCellDirtyStateChanged);
            this.dgwAnimations.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvAnimationOnDataError);
            this.dgwAnimations.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgwAnimations_CellContentClick);
            // 
            // tabPageCustom
            // 
            this.tabPageCustom.Controls.Add(this.dgwAnimationsCustom);
            this.tabPageCustom.Location = new System.Drawing.Point(4, 22);
            this.tabPageCustom.Name = "tabPageCustom";
            this.tabPageCustom.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCustom.Size = new System.Drawing.Size(505, 448);
            this.tabPageCustom.TabIndex = 1;
            this.tabPageCustom.Text = "Custom";
            this.tabPageCustom.UseVisualStyleBackColor = true;
            // 
            // dgwAnimationsCustom
            // 
            this.dgwAnimationsCustom.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgwAnimationsCustom.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwAnimationsCustom.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LoopingColCustom,
            this.PreloadColCustom,
            this.SimpleNameColCustom,
            this.LayerIdCustom,
            this.ComplexNameColCustom,
            this.AsignColCustom,
            this.DeleteColCustom});
            this.dgwAnimationsCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgwAnimationsCustom.Location = new System.Drawing.Point(3, 3);
            this.dgwAnimationsCustom.Name = "dgwAnimationsCustom";
            this.dgwAnimationsCustom.Size = new System.Drawing.Size(499, 442);
            this.dgwAnimationsCustom.TabIndex = 2;
            this.dgwAnimationsCustom.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgwAnimationsCustom_RowsAdded);
            this.dgwAnimationsCustom.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgwAnimationsCustom_UserDeletingRow);
            this.dgwAnimationsCustom.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgwAnimations_CellContentClick);
            // 
            // buttonTransitions
            // 
            this.buttonTransitions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTransitions.Location = new System.Drawing.Point(6, 555);
            this.buttonTransitions.Name = "buttonTransitions";
            this.buttonTransitions.Size = new System.Drawing.Size(513, 23);
            this.buttonTransitions.TabIndex = 3;
            this.buttonTransitions.Text = "Transitions";
            this.buttonTransitions.UseVisualStyleBackColor = true;
            this.buttonTransitions.Click += new System.EventHandler(this.buttonTransitions_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(210, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Animation set:";
            // 
            // lstType
            // 
            this.lstType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lstType.FormattingEnabled = true;
            this.lstType.Location = new System.Drawing.Point(290, 19);
            this.lstType.Name = "lstType";
            this.lstType.Size = new System.Drawing.Size(121, 21);
            this.lstType.TabIndex = 1;
            this.lstType.SelectedIndexChanged += new System.EventHandler(this.lstType_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Action Template:";
            // 
            // btnChooseActionFile
            // 
            this.btnChooseActionFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseActionFile.Location = new System.Drawing.Point(509, 6);
            this.btnChooseActionFile.Name = "btnChooseActionFile";
            this.btnChooseActionFile.Size = new System.Drawing.Size(25, 20);
            this.btnChooseActionFile.TabIndex = 9;
            this.btnChooseActionFile.Text = "...";
            this.btnChooseActionFile.UseVisualStyleBackColor = true;
            this.btnChooseActionFile.Click += new System.EventHandler(this.btnChooseActionFile_Click);
            // 
            // txtActionTemplate
            // 
            this.txtActionTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtActionTemplate.Location = new System.Drawing.Point(99, 6);
            this.txtActionTemplate.Name = "txtActionTemplate";
            this.txtActionTemplate.ReadOnly = true;
            this.txtActionTemplate.Size = new System.Drawing.Size(404, 20);
            this.txtActionTemplate.TabIndex = 8;
            // 
            // tabPage4
            // 
            this.tabPage4.AutoScroll = true;
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(540, 621);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Materials";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(12, 38);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(548, 647);
            this.tabControl1.TabIndex = 15;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(422, 691);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(66, 27);
            this.btnApply.TabIndex = 16;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // LoopingCol
            // 
            this.LoopingCol.HeaderText = "Looping";
            this.LoopingCol.Name = "LoopingCol";
            this.LoopingCol.Width = 50;
            // 
            // PreloadCol
            // 
            this.PreloadCol.HeaderText = "Preload";
            this.PreloadCol.Name = "PreloadCol";
            this.PreloadCol.Width = 50;
            // 
            // SimpleNameCol
            // 
            this.SimpleNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SimpleNameCol.HeaderText = "Simple Name";
            this.SimpleNameCol.Name = "SimpleNameCol";
            this.SimpleNameCol.ReadOnly = true;
            // 
            // LayerIdCol
            // 
            this.LayerIdCol.HeaderText = "LayerId";
            this.LayerIdCol.Items.AddRange(new object[] {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"});
            this.LayerIdCol.Name = "LayerIdCol";
            this.LayerIdCol.Width = 50;
            // 
            // ComplexNameCol
            // 
            this.ComplexNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ComplexNameCol.HeaderText = "Complex Name";
            this.ComplexNameCol.Name = "ComplexNameCol";
            this.ComplexNameCol.ReadOnly = true;
            // 
            // AsignCol
            // 
            this.AsignCol.HeaderText = "<-";
            this.AsignCol.Name = "AsignCol";
            this.AsignCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.AsignCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AsignCol.Width = 25;
            // 
            // DeleteCol
            // 
            this.DeleteCol.HeaderText = "x";
            this.DeleteCol.Name = "DeleteCol";
            this.DeleteCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DeleteCol.Width = 25;
            // 
            // LoopingColCustom
            // 
            this.LoopingColCustom.HeaderText = "Looping";
            this.LoopingColCustom.Name = "LoopingColCustom";
            this.LoopingColCustom.Width = 50;
            // 
            // PreloadColCustom
            // 
            this.PreloadColCustom.HeaderText = "Preload";
            this.PreloadColCustom.Name = "PreloadColCustom";
            this.PreloadColCustom.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PreloadColCustom.Width = 50;
            // 
            // SimpleNameColCustom
            // 
            this.SimpleNameColCustom.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SimpleNameColCustom.HeaderText = "Simple Name";
            this.SimpleNameColCustom.Name = "SimpleNameColCustom";
            // 
            // LayerIdCustom
            // 
            this.LayerIdCustom.HeaderText = "LayerId";
            this.LayerIdCustom.Items.AddRange(new object[] {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"});
            this.LayerIdCustom.Name = "LayerIdCustom";
            this.LayerIdCustom.Width = 50;
            // 
            // ComplexNameColCustom
            // 
            this.ComplexNameColCustom.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ComplexNameColCustom.HeaderText = "ComplexName";
            this.ComplexNameColCustom.Name = "ComplexNameColCustom";
            this.ComplexNameColCustom.ReadOnly = true;
            // 
            // AsignColCustom
            // 
            this.AsignColCustom.HeaderText = "<-";
            this.AsignColCustom.Name = "AsignColCustom";
            this.AsignColCustom.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.AsignColCustom.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AsignColCustom.Width = 25;
            // 
            // DeleteColCustom
            // 
            this.DeleteColCustom.HeaderText = "x";
            this.DeleteColCustom.Name = "DeleteColCustom";
            this.DeleteColCustom.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DeleteColCustom.Width = 25;
            // 
            // EditVisualResourceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(572, 730);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtVisualName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.Name = "EditVisualResourceDialog";
            this.Text = "Edit Visual";
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAttachments)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBoxAnimations.ResumeLayout(false);
            this.groupBoxAnimations.PerformLayout();
            this.tabAnimations.ResumeLayout(false);
            this.tabPagePeace.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwAnimations)).EndInit();
            this.tabPageCustom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwAnimationsCustom)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Disposes the component container when called from Dispose, then lets the base Form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Public methods

        /// <summary>
        /// The dialog saves and closes only when CommitChanges succeeds. On failure it stays open
        /// with its edits, so the user can correct them.
        /// </summary>
        public void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is saved and the dialog stays open when CommitChanges returns false.
            if (CommitChanges())
            {
                // Saves through the shared ResourceManager after the commit has placed the edits
                // on the resource.
                ResourceManager.Instance.Save();
                Close();
                m_DirtyAnimations = false;
                m_DirtyMaterialsAndAttachements = false;
            }
        }

        /// <summary>
        /// Public hook so other code holding this form can mark materials or attachments as edited.
        /// It sets the flag and does nothing else.
        /// </summary>
        public void OnMaterialsAndAttachementsChanged()
        {
            m_DirtyMaterialsAndAttachements = true;
        }


        #endregion


        #region Private/Internal methods

        /// <summary>
        /// Builds a grid on a new tab page with the same seven columns, in the same order, as
        /// dgwAnimations. Callers index these grids with column positions taken from dgwAnimations,
        /// so the column order here must not change.
        /// </summary>
        private DataGridView CreateAnimationsForm(string name)
        {
            // The grid and its own tab page. The page becomes the grid's Parent, which the rest of
            // the class uses to reach the tab.
            DataGridView formular = new DataGridView();
            TabPage page = new TabPage(); 
            
            // Columns are created in the same order as the designer grid. Handlers read positions
            // from dgwAnimations and apply them to this grid.
            DataGridViewCheckBoxColumn _loopingCol = new DataGridViewCheckBoxColumn();
			DataGridViewCheckBoxColumn _preloadCol = new DataGridViewCheckBoxColumn();
			DataGridViewTextBoxColumn _simpleNameCol = new DataGridViewTextBoxColumn();
			DataGridViewComboBoxColumn _layerIdCol = new DataGridViewComboBoxColumn();
			DataGridViewTextBoxColumn _complexNameCol = new DataGridViewTextBoxColumn();
			DataGridViewButtonColumn _asignCol = new DataGridViewButtonColumn();
			DataGridViewButtonColumn _deleteCol = new DataGridViewButtonColumn();

            ((System.ComponentModel.ISupportInitialize)(formular)).BeginInit();
            page.SuspendLayout();

            // Users cannot add or delete rows here. Rows come only from code, which keeps the row
            // count equal to the length of the matching action-set list.
            formular.AllowUserToAddRows = false;
            formular.AllowUserToDeleteRows = false;
            formular.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            formular.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // The position of each column in this call is its index. These positions must match
            // dgwAnimations for the shared click handler.
            formular.Columns.AddRange(_loopingCol, _preloadCol, _simpleNameCol, _layerIdCol, _complexNameCol, _asignCol, _deleteCol);
			formular.Dock = System.Windows.Forms.DockStyle.Fill;
			formular.Location = new System.Drawing.Point(3, 3);
			formular.Size = new System.Drawing.Size(467, 559);
			formular.TabIndex = 2;
            // Shares the click handler with the designer grids. The handler finds this grid's
            // action set through m_AnimationForms, so the caller must register the grid there.
            formular.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgwAnimations_CellContentClick);
            
			// These columns get no Name. Lookups by name on this grid would find nothing, so code
			// reaches them by position.
			_loopingCol.HeaderText = "Looping";
			_loopingCol.Width = 50;

			_preloadCol.HeaderText = "Preload";
			_preloadCol.Width = 50;

			_simpleNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			_simpleNameCol.HeaderText = "Simple Name";
			_simpleNameCol.ReadOnly = true;
            
			// Layer choices are the strings "0" to "15". Rows supply the layer as a string built
			// with "" + value, so that it matches one of these items.
			_layerIdCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			_layerIdCol.HeaderText = "LayerId";
			_layerIdCol.Items.AddRange(new object[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"});
			_layerIdCol.Width = 50;
            _layerIdCol.ReadOnly = false;

			_complexNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			_complexNameCol.HeaderText = "Complex Name";
			_complexNameCol.ReadOnly = true;

			// The assign and delete columns show their text from the row values "<-" and "X"
			// supplied when each row is added.
			_asignCol.HeaderText = "<-";
			_asignCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			_asignCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			_asignCol.Width = 25;

			_deleteCol.HeaderText = "x";
			_deleteCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			_deleteCol.Width = 25;


            page.Controls.Add(formular);
			page.Location = new System.Drawing.Point(4, 22);
			page.Padding = new System.Windows.Forms.Padding(3);
            page.Size = new System.Drawing.Size(473, 565);
			page.TabIndex = 1;
            // The tab title is the caller's name, for example "Skills" or a weapon type name.
            page.Text = name;
            page.UseVisualStyleBackColor = true;

            // Adds the page to tabAnimations at once. SortTabs later rebuilds the order.
            tabAnimations.Controls.Add(page);
            page.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(formular)).EndInit();
			page.Controls.Add(formular);
            

            // The caller stores the grid in an AnimationFormInfo and reaches the new tab through
            // the grid's Parent.
            return formular;
        }


        /// <summary>
        /// Runs on any change of selection, including the one caused by setting lstType.Text in the
        /// constructor. SelectedItem must be non-null at that point.
        /// </summary>
        private void lstType_SelectedIndexChanged(object o, EventArgs e)
        {
            FillAnimationListForType(lstType.SelectedItem.ToString());
        }
        
        /// <summary>
        /// Rebuilds all animation tabs and m_ActionSets from scratch for the given animation set.
        /// Rows are appended to the TYPE list in this order: Peace, then Skills, then Custom. Each
        /// tab's m_StartIndex is the list Count taken just before its rows are added. Reordering
        /// these blocks would break the row-to-template mapping.
        /// </summary>
        private void FillAnimationListForType(string type)
        {
            // The common set's key. The Peace, Skills and Custom grids all map into this list.
            int typeIndex = (int)ActionTemplate.ACTION_SETS.TYPE;
            dgwAnimations.Rows.Clear();
            dgwAnimationsCustom.Rows.Clear();
            tabAnimations.Controls.Clear();
            // Dropping all keys also drops weapon lists added with the Add button. Below, weapon
            // tabs are rebuilt only for types the stored action map lists.
            m_ActionSets.Clear();

            // Re-adds the TYPE key that Clear removed, before any grid appends to it.
            m_ActionSets.Add(typeIndex, new List<MCustomActionTemplate>());
            m_AnimationForms.Clear();

            if (type == "<none>")
            {
                m_DirtyAnimations = true;
                m_DirtyMaterialsAndAttachements = true;
                m_TypeNone = true;
                return;
            }

            if (m_TypeNone)
            {
                m_TypeNone = false; ;
                m_DirtyAnimations = true;
                m_DirtyMaterialsAndAttachements = true;
            }

            // This column position is reused for the Skills, weapon and Custom grids, which share
            // the same column layout.
            int complexNameColumn = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["ComplexNameCol"]);
            
            if (type != null)
            {
                // Animations are looked up by name in this working list while the tabs are built.
                List<Animation> animationList = new List<Animation>();

                VisualResource visual = m_VisualResource;
                if (visual != null)
                {
                    AnimationBank ab = visual.AnimBank;
                    // A working copy of the bank's list. The TabId values set below still change
                    // the shared Animation objects.
                    animationList.AddRange(ab.Animations.GetRange(0, ab.Animations.Count));
                }

                // Registers the Peace grid first, so clicks on it resolve to the TYPE list at
                // offset 0.
                AnimationFormInfo defFormInfo = new AnimationFormInfo();
                defFormInfo.m_Form = dgwAnimations;
                defFormInfo.m_Type = typeIndex;
                // Peace rows are the first entries of the TYPE list, so the offset is 0.
                defFormInfo.m_StartIndex = 0;
                m_AnimationForms.Add(defFormInfo);

                // first the default tab
                foreach (AnimationDescription desc in FrameworkPlugin.TemplateManager.BuildAnimationListForType(type, m_VisualResource))
                {
                    object[] arrRow;
                    int rowIndex;

                    // A template row with no stored animation still gets a null slot. This keeps
                    // the action-set index equal to the row index.
                    Animation currentAnimation = CFind(animationList, desc.m_SimpleName);
                    string complexName = "";
                    AnimationResource aRes = null;
                    if (currentAnimation != null)
                    {
                        // ComplexName holds the animation resource GUID as a string. A value that
                        // is not a GUID throws here.
                        Guid id = new Guid(currentAnimation.ComplexName);
                        // GetResource with "as" gives null when the GUID is unknown or names a
                        // resource of another type. The row then shows an empty complex name, but
                        // the template still takes the slot.
                        aRes = ResourceManager.Instance.GetResource(id) as AnimationResource;
                        if (aRes == null)
                        {
                            ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("Type conversion has failed!");
                        }
                        complexName = aRes != null ? aRes.Name : "";
                        // TabId records which tab the stored animation is shown on.
                        currentAnimation.TabId = "Peace";
                        string simpleName = desc.m_SimpleName;
                        // On TYPE tabs the full name and the simple name are the same string.
                        m_ActionSets[typeIndex].Add(new MCustomActionTemplate(aRes, simpleName, simpleName));
                    }
                    else
                    {
                        m_ActionSets[typeIndex].Add(null);
                    }
                    // Values follow the column order. A stored animation's looping, preload and
                    // layer win over the template defaults.
                    arrRow = new object[]
                                    {
                                        currentAnimation != null ? currentAnimation.Looping : desc.m_Looping,
                                        currentAnimation != null ? currentAnimation.Preload : desc.m_Preload,
                                        desc.m_SimpleName,
                                        "" + (currentAnimation != null ? currentAnimation.LayerId : desc.m_LayerId),
                                        complexName,
                                        "<-",
                                        "X"
                                    };
                    // Rows.Add returns the new row's index, which the next lines use to set that
                    // row's flags and Tag.
                    rowIndex = dgwAnimations.Rows.Add(arrRow);
                    // Whether the Looping cell can be edited comes from the template description,
                    // per row.
                    byte bReadOnly = desc.m_CanEditLooping ? (byte)0 : (byte)1;
                    dgwAnimations.Rows[rowIndex].Cells[0].ReadOnly = (bReadOnly != 0);

                    // The Tag keeps the resolved resource next to the displayed name.
                    dgwAnimations.Rows[rowIndex].Cells[complexNameColumn].Tag = aRes;
                }

                // The Peace page was removed by Controls.Clear above, so it is added back here.
                tabAnimations.Controls.Add(tabPagePeace);

                // add tab skills
                if (type == "character" || type == "player" || type == "dragon")
                {
                    AnimationFormInfo skillsFormInfo = new AnimationFormInfo();
                    // CreateAnimationsForm has already put the Skills page into tabAnimations.
                    DataGridView skillsForm = CreateAnimationsForm("Skills");
                    skillsFormInfo.m_Form = skillsForm;
                    // Skills rows continue the TYPE list right after the Peace rows. For example,
                    // with 12 Peace rows, Skills row 0 is entry 12.
                    skillsFormInfo.m_StartIndex = (uint)m_ActionSets[typeIndex].Count;
                    skillsFormInfo.m_Type = typeIndex;
                    m_AnimationForms.Add(skillsFormInfo);

                    // Skills rows come from the "skill" template list, not from the selected set.
                    foreach (AnimationDescription desc in FrameworkPlugin.TemplateManager.BuildAnimationListForType("skill", m_VisualResource))
                    {
                        object[] arrRow;
                        int rowIndex;

                        
                        Animation currentAnimation = CFind(animationList, desc.m_SimpleName);
                        string complexName = "";
                        AnimationResource aRes = null;
                        if (currentAnimation != null)
                        {
                            Guid id = new Guid(currentAnimation.ComplexName);
                            aRes = ResourceManager.Instance.GetResource(id) as AnimationResource;
                            if (aRes == null)
                            {
                                ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("Type conversion has failed!");
                            }
                            complexName = aRes != null ? aRes.Name : "";
                            // Animations matched here are tagged "Skills", which overwrites any
                            // tag set on the same object earlier.
                            currentAnimation.TabId = "Skills";
                            string simpleName = desc.m_SimpleName;
                            m_ActionSets[typeIndex].Add(new MCustomActionTemplate(aRes, simpleName, simpleName));
                        }
                        else
                        {
                            m_ActionSets[typeIndex].Add(null);
                        }
                        arrRow = new object[]
                                    {
                                        currentAnimation != null ? currentAnimation.Looping : desc.m_Looping,
                                        currentAnimation != null ? currentAnimation.Preload : desc.m_Preload,
                                        desc.m_SimpleName,
                                        "" + (currentAnimation != null ? currentAnimation.LayerId : desc.m_LayerId),
                                        complexName,
                                        "<-",
                                        "X"
                                    };
                        // Skills rows get no per-row Looping lock, unlike Peace rows.
                        rowIndex = skillsForm.Rows.Add(arrRow);
                        skillsForm.Rows[rowIndex].Cells[complexNameColumn].Tag = aRes;
                    }
                }
                // Each weapon type already stored in the action map gets its own tab and list.
                // TYPE is skipped because its rows are built above.
                Guid g = m_VisualResource.GUID;
                // The map from the constructor is fetched again, so weapon tabs reflect what is
                // stored for this GUID.
                MActionMap map = ActionTemplateManager.GetActionMap(g.ToString());
                if (map != null)
                {
                    // GetTypes gives the keys stored in the map, which may include the TYPE key
                    // skipped below.
                    foreach (int weaponType in map.GetTypes())
                    {
                        if (weaponType != typeIndex)
                        {
                            // The weapon-type number is used as an index into WeaponTypes for the
                            // tab title.
                            string weaponName = FrameworkPlugin.TemplateManager.WeaponTypes[weaponType];
                            // One new grid and tab per stored weapon type, titled with the weapon
                            // name.
                            DataGridView foo = CreateAnimationsForm(weaponName);
                            AnimationFormInfo weaponFormInfo = new AnimationFormInfo();
                            weaponFormInfo.m_Form = foo;
                            weaponFormInfo.m_StartIndex = 0;
                            weaponFormInfo.m_Type = weaponType;
                            m_AnimationForms.Add(weaponFormInfo);

                            // Add throws if the key already exists. The map therefore must not
                            // list a weapon type twice.
                            m_ActionSets.Add(weaponType, new List<MCustomActionTemplate>());

                            // Weapon grids list the same templates as the Peace grid, so a weapon
                            // tab has one row per template of the selected set.
                            foreach (AnimationDescription desc in FrameworkPlugin.TemplateManager.BuildAnimationListForType(type, m_VisualResource))
                            {
                                object[] arrRow;
                                int rowIndex;
                                // Weapon animations are stored under "<type>_<simple name>". For
                                // example, weapon type 3 and "idle" give "3_idle". The grid still
                                // shows the plain simple name.
                                string simpleName = string.Format("{0}_{1}", weaponType, desc.m_SimpleName);
                                // The lookup uses the prefixed name, so a weapon animation does
                                // not match the plain Peace name.
                                Animation currentAnimation = CFind(animationList, simpleName);
                                string complexName = "";
                                AnimationResource aRes = null;
                                if (currentAnimation != null)
                                {
                                    Guid id = new Guid(currentAnimation.ComplexName);
                                    aRes = ResourceManager.Instance.GetResource(id) as AnimationResource;
                                    if (aRes == null)
                                    {
                                        ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("Type conversion has failed!");
                                    }
                                    complexName = aRes != null ? aRes.Name : "";
                                    currentAnimation.TabId = weaponName;
                                    string fullName = string.Format("{0}_{1}", weaponType, desc.m_SimpleName);
                                    // The full name carries the weapon prefix. The simple name
                                    // stays plain and matches the grid's Simple Name cell.
                                    m_ActionSets[weaponType].Add(new MCustomActionTemplate(aRes, fullName, desc.m_SimpleName));
                                }
                                else
                                {
                                    // A null slot for each unassigned row keeps weapon list entry
                                    // r equal to grid row r.
                                    m_ActionSets[weaponType].Add(null);
                                }
                                arrRow = new object[]
                                             {
                                                 currentAnimation != null ? currentAnimation.Looping : desc.m_Looping,
                                                 currentAnimation != null ? currentAnimation.Preload : desc.m_Preload,
                                                 desc.m_SimpleName,
                                                 "" + (currentAnimation != null ? currentAnimation.LayerId : desc.m_LayerId),
                                                 complexName,
                                                 "<-",
                                                 "X"
                                             };
                                rowIndex = foo.Rows.Add(arrRow);
                                foo.Rows[rowIndex].Cells[complexNameColumn].Tag = aRes;
                            }
                        }
                    }


                }

                // The Custom grid is registered last among the TYPE grids.
                AnimationFormInfo customFormInfo = new AnimationFormInfo();
                customFormInfo.m_Form = dgwAnimationsCustom;
                customFormInfo.m_Type = typeIndex;
                // Custom rows come after Peace and Skills in the TYPE list. This is why they are
                // built last.
                customFormInfo.m_StartIndex = (uint)m_ActionSets[typeIndex].Count;
                m_AnimationForms.Add(customFormInfo);

                // custom tab finally
                foreach (Animation currentAnimation in animationList)
                {
                    object[] arrRow;
                    int rowIndex;
                    // The Custom branch also parses ComplexName as a GUID, so a stored value that
                    // is not a GUID throws.
                    Guid guid = new Guid(currentAnimation.ComplexName);
                    AnimationResource aRes = ResourceManager.Instance.GetResource(guid) as AnimationResource;
                    if (aRes == null)
                    {
                        ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("Type conversion has failed!");
                    }
                    currentAnimation.TabId = "Custom";
                    string complexName = aRes != null ? aRes.Name : "";
                    // Unlike the template tabs, no null slots are added here. Each Custom row has
                    // a real template, even when its resource is null.
                    m_ActionSets[typeIndex].Add(new MCustomActionTemplate(aRes, currentAnimation.Name, currentAnimation.Name) );
                    arrRow = new object[]
                                    {
                                        currentAnimation.Looping,
                                        currentAnimation.Preload,
                                        currentAnimation.Name,
                                        "" + currentAnimation.LayerId,
                                        complexName,
                                        "<-",
                                        "X"
                                    };

                    // Set only around Rows.Add, so rows the user adds later still get their null
                    // slot from the RowsAdded handler.
                    m_IgnoreCustomRowsAdded = true;
                    rowIndex = dgwAnimationsCustom.Rows.Add(arrRow);
                    m_IgnoreCustomRowsAdded = false;

                    // The Tag holds the resolved resource, or null when lookup failed.
                    dgwAnimationsCustom.Rows[rowIndex].Cells[complexNameColumn].Tag = aRes;
                }

                // The designer Custom page was removed by Controls.Clear, so it is added back
                // here.
                tabAnimations.Controls.Add(tabPageCustom);
                // SortTabs, called right after, rebuilds the tab order from m_AnimationForms
                // anyway.
                tabAnimations.Controls.SetChildIndex(tabPageCustom, 1);

                // Sorting puts Peace (offset 0), Skills, and Custom in TYPE list order, then the
                // weapon tabs by type.
                SortTabs();


                // Fills in the default action template for the type only when none is set. An
                // existing choice is kept when the set changes.
                if (String.IsNullOrEmpty(txtActionTemplate.Text))
                {
                    // This assumes the default path starts with the game data root, as the
                    // constructor does for the map path.
                    txtActionTemplate.Text = ActionTemplateManager.DefaultActionTemplatePathForType(type).Substring(ToolFramework.Instance.GameDataPath.Length);
                }

            }
            
        }

        /// <summary>
        /// Creates one LODEditor per LOD distance and hands each object to the editor of its LOD.
        /// An object whose LOD is not below the number of distances would index past m_LODEditors.
        /// </summary>
        private void FillMaterialList()
        {
            // Objects and LOD distances come from the visual. The editors are built from the
            // distances, and the objects are then handed to them.
            List<VisualResource.ObjectDesc> list = m_VisualResource.Objects;
            List<float>                     lodDistances = m_VisualResource.LODDistances;


            // One editor per distance. For example, three distances give editors for LOD 0, 1 and
            // 2.
            for (int i = 0; i < lodDistances.Count; ++i)
            {
                LODEditor editor = new LODEditor();
                // Docked Top, so the editors stack vertically on the scrolling Materials page.
                editor.Dock = DockStyle.Top;

                // The LOD number is cast to byte, so the editors count on fewer than 256 LODs.
                editor.SetLOD((byte)i);
                editor.SetLODDistance(lodDistances[i]);

                // add this so we can validate all controls
                editor.GetNumericUpDownLODDistance().Validating += new CancelEventHandler(numericUpDownLODDistance_Validating);
                // Gives the editor a reference to this form.
                editor.SetParentForm(this);
                this.m_LODEditors.Add(editor);
            }

            // With no distances no editor exists, and nothing is added to the page.
            if (this.m_LODEditors.Count > 0)
            {
                // Controls docked Top stack so that the last one added ends up at the top. Adding
                // the editors in reverse puts LOD 0 first on the page.
                for (int i = this.m_LODEditors.Count - 1; i >= 0; --i)
                {
                    this.tabPage4.Controls.Add(this.m_LODEditors[i]);
                }
            }

            // Each object goes to the editor at its LOD number. For example, an object with LOD 1
            // goes to the second editor.
            for (int i = 0; i < list.Count; ++i)
            {
                this.m_LODEditors[list[i].LOD].AddObject(list[i]);
            }
        }

        /// <summary>
        /// Lists one row per bone found in the source file. A bone with no attachment gets empty
        /// name and UUID cells. Only the first attachment matching a bone is shown.
        /// </summary>
        private void FillAttachmentList()
        {
            // Clears old rows first, so calling this again does not duplicate bones.
            dataGridViewAttachments.Rows.Clear();
            if (m_VisualResource != null)
            {
                List<string>      boneList = new List<string>();
                List<string>      modelList = new List<string>();
                List<string>      animList = new List<string>();

                // Fills the three lists from the visual's source file. Only the bone list is used
                // here.
                ResourceManager.CollectModelsAndAnimations(m_VisualResource.SourceFile, modelList, animList, boneList);

                // Stored attachments are matched to bones by exact bone name.
                List<Attachment>  attachmentList = m_VisualResource.Attachments;

                // One row per bone, in the order they come from the source file.
                for (int i = 0; i < boneList.Count; ++i)
                {
                    string      visualName = "";
                    string      visualUUID = "";
                    int         index = 0;
                    bool        found = false;

                    // Stops at the first match. Later attachments for the same bone are not shown.
                    for (; index < attachmentList.Count && found == false; ++index)
                    {
                        if (attachmentList[index].BoneName == boneList[i])
                        {
                            found = true; 
                            
                            visualUUID = attachmentList[index].VisualUUID;
                            // The stored UUID must parse as a GUID. If the resource is not found
                            // or is not a visual, the name stays empty but the UUID is still
                            // shown.
                            Guid uuid = new Guid(visualUUID);
                            // A resource that is not a VisualResource gives null, which leaves the
                            // name cell empty.
                            VisualResource vRes = ResourceManager.Instance.GetResource(uuid) as VisualResource;
                            if (vRes != null)
                                visualName = vRes.Name;
                        }
                    }

                    // Five values for the five columns. "<-" and "X" become the assign and remove
                    // button text.
                    dataGridViewAttachments.Rows.Add(boneList[i], visualName, visualUUID, "<-", "X");
                }
            }
        }


        /// <summary>
        /// True only when the file opens with read-write rights. On failure, the error service
        /// reports the path relative to the game data root.
        /// </summary>
        private bool CanEditFile(string str)
        {
            // Opens the file with the second argument true. Any right other than Write counts as
            // failure.
            if (FileAccess.Instance.OpenFile(str, true) != EFileRights.Write)
            {
                IService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                // The message is shown only when an error service is registered. The method
                // returns false either way.
                if (service != null)
                    (service as ErrorService).Msg("Failed to open file " + str.Substring(ToolFramework.Instance.GameDataPath.Length) + "for edit. Check Message pane for details.");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Like OK, but keeps the dialog open. The dirty flags are cleared only after a successful
        /// commit.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Unlike OK, Apply keeps the form open after a successful save, so the user can go on
            // editing.
            if (CommitChanges())
            {
                ResourceManager.Instance.Save();
                m_DirtyAnimations = false;
                m_DirtyMaterialsAndAttachements = false;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without calling CommitChanges, so the commit step is skipped.
            Close();
        }



        /// <summary>
        /// Shared click handler for every animation grid. The clicked grid is matched through
        /// m_AnimationForms to find its action set and its offset into it. The assign column stores
        /// the single selected AnimationResource in both the row and the action set. The delete
        /// column clears both.
        /// </summary>
        private void dgwAnimations_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The sender may be the Peace, Custom, Skills or any weapon grid. They all share this
            // handler.
            DataGridView dataGridView = (DataGridView)sender;


            // Stays null when the sender is not registered in m_AnimationForms. The handler then
            // does nothing, not even set the dirty flag.
            List<MCustomActionTemplate> actionSet = null;

            // Column positions come from dgwAnimations by name and are applied to whichever grid
            // was clicked. A name that is not found gives -1, which no column index equals.
            int actionSetIndex = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["asignCol"]);
            int deleteColumnIndex = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["deleteCol"]);

            // The column is read from the clicked grid, using the same index the event reports.
            int columnIndex = e.ColumnIndex;
            DataGridViewColumn column = ((DataGridView) sender).Columns[columnIndex];
            int  rowIndex = e.RowIndex;
            // Defaults to the row index, and is replaced below by the offset into the shared list.
            int index = rowIndex;
            // Defaults to TYPE. It is replaced by the matched grid's key and decides whether the
            // weapon prefix is added.
            int type = (int)ActionTemplate.ACTION_SETS.TYPE;

            // look up action set first
            foreach (AnimationFormInfo formInfo in m_AnimationForms)
            {
                if (sender == formInfo.m_Form)
                {
                    actionSet = m_ActionSets[formInfo.m_Type];
                    // Converts the grid row into a position in the shared list. For example, row 2
                    // of a tab whose start index is 12 edits entry 14.
                    index = (int)formInfo.m_StartIndex + rowIndex;
                    type = formInfo.m_Type;
                    break;
                }
            }

            if (actionSet != null)
            {
                // A row whose slot is beyond the list's end is ignored. For example, a Custom grid
                // row not yet backed by an entry would fall here.
                if (index < actionSet.Count)
                {
                    // only allow clicks on assign button and remove button
                    if (rowIndex >= 0)
                    {
                        DataGridViewRow row = dataGridView.Rows[rowIndex];
                        if (column != null)
                        {
                            if (columnIndex == actionSetIndex)
                            {
                                // The assign button uses whatever is currently selected in the
                                // shared SelectionManager, not a file picker.
                                SelectionSet selSet = SelectionManager.Instance.CurrentSelection;
                                // Assigning needs exactly one selected item, and it must be an
                                // AnimationResource. Otherwise the click changes nothing, though
                                // the flag below is still set.
                                if (selSet.Count == 1)
                                {
                                    AnimationResource animResource = selSet[0] as AnimationResource;
                                    if (animResource != null)
                                    {
                                        // The complex name position is taken from dgwAnimations
                                        // and used on the clicked grid, whose layout matches.
                                        int columnNameIndex = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["ComplexNameCol"]);
                                        if (columnNameIndex >= 0)
                                        {
                                            row.Cells[columnNameIndex].Value = animResource.Name;
                                            // The Tag keeps the actual resource behind the name,
                                            // like the rows built when loading.
                                            row.Cells[columnNameIndex].Tag = animResource;
                                        }

                                        int columnIdIndex = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["SimpleNameCol"]);
                                        if (columnIdIndex >= 0)
                                        {
                                            // Convert.ToString turns a null cell value into an
                                            // empty string, so a blank Custom row gives an empty
                                            // simple name.
                                            string simpleName = Convert.ToString(row.Cells[columnIdIndex].Value);
                                            string fullName = simpleName;
                                            // Weapon tabs store the prefixed name, matching the
                                            // "<type>_<name>" form used when loading.
                                            if (type != (int)ActionTemplate.ACTION_SETS.TYPE)
                                            {
                                                // For example, type 2 and "run" give "2_run". TYPE
                                                // tabs keep the plain name.
                                                fullName = string.Format("{0}_{1}", type, simpleName);
                                            }
                                            // Replaces the slot for this row, whether it held null
                                            // or an earlier template.
                                            actionSet[index] = new MCustomActionTemplate(animResource, fullName, simpleName);
                                        }
                                    }
                                }
                            }
                            else if (columnIndex == deleteColumnIndex)
                            {
                                // Delete clears the shown name and sets the slot back to null,
                                // which is the same state as a row that was never assigned.
                                int columnNameIndex = dgwAnimations.Columns.IndexOf(dgwAnimations.Columns["ComplexNameCol"]);
                                if (columnNameIndex >= 0)
                                {
                                    row.Cells[columnNameIndex].Value = "";
                                    actionSet[index] = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A header click with no set chosen shows a hint. The method returns
                        // before the dirty flag is set.
                        if ( String.IsNullOrEmpty(lstType.Text) )
                        {
                            ErrorService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService)) as ErrorService;
                            if (service != null)
                            {
                                service.Msg("Please choose a type from the dropdown list.");
                            }
                        }
                        return;
                    }
                }
                // Set after any click on a known grid, whether or not a cell changed.
                m_DirtyAnimations = true;
            }
        }



		/// <summary>
		/// Accepts only .lsb files under the default action template folder. The text box keeps the
		/// path relative to the game data root.
		/// </summary>
		private void btnChooseActionFile_Click(object sender, System.EventArgs e)
		{
			// A new file dialog is created for each click.
			OpenFileDialog openFileDialog = new OpenFileDialog();
			
			// CheckFileExists is false, so a typed file name that does not exist yet is accepted.
			openFileDialog.CheckFileExists = false;
			openFileDialog.Filter = "lsb files (*.lsb)|*.lsb";

			// The starting folder is the game data root joined with the default template folder.
			openFileDialog.InitialDirectory = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, ActionTemplateManager.DefaultActionTemplateFolder());
			

			// When the dialog is cancelled, the text box keeps its old path.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				
				// A case-insensitive substring test on the full path keeps picks outside the
				// template folder from being accepted.
				if (!openFileDialog.FileName.ToLowerInvariant().Contains(openFileDialog.InitialDirectory.ToLowerInvariant()))
				{
					MessageBox.Show("You did not select a file in " + openFileDialog.InitialDirectory, "Wrong dir", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Cuts off the root's length. For example, a root "E:\Data\" and a file
				// "E:\Data\Templates\x.lsb" store "Templates\x.lsb".
				txtActionTemplate.Text = openFileDialog.FileName.Substring(ToolFramework.Instance.GameDataPath.Length);
			}

            // Set even when the dialog is cancelled or the pick is rejected.
            m_DirtyAnimations = true;

    	}

        /// <summary>
        /// The assign column links the single selected VisualResource to the bone's row. The remove
        /// column clears the name and UUID cells. The row cells are the only record changed here.
        /// </summary>
        private void dataGridViewAttachments_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give index -1. The checks below leave the column and row null then,
            // and no cell changes.
            int columnIndex = e.ColumnIndex; 
            DataGridViewColumn  colum = null;

            if (columnIndex >= 0)
                colum = dataGridViewAttachments.Columns[columnIndex];

            int  rowIndex = e.RowIndex;
            DataGridViewRow row = null;

            if (rowIndex >= 0)
                row = dataGridViewAttachments.Rows[rowIndex];

            if (colum != null && row != null)
            {
                // Columns are compared by reference with the designer columns found by name.
                if (colum == dataGridViewAttachments.Columns["attAssignCol"])
                {
                    SelectionSet selSet = SelectionManager.Instance.CurrentSelection;
                    // The assign button needs exactly one selected item, and it must be a
                    // VisualResource. Otherwise no cell changes.
                    if (selSet.Count == 1)
                    {
                        VisualResource visual = selSet[0] as VisualResource;
                        if (visual != null)
                        {
                            int index = dataGridViewAttachments.Columns.IndexOf(dataGridViewAttachments.Columns["visNameCol"]);
                            if (index >= 0)
                            {
                                // Name and UUID are set separately. Each is skipped if its column
                                // cannot be found.
                                row.Cells[index].Value = visual.Name;
                            }

                            index = dataGridViewAttachments.Columns.IndexOf(dataGridViewAttachments.Columns["visUUIDCol"]);
                            if (index >= 0)
                            {
                                Guid g = visual.GUID;
                                // The cell holds a Guid here, while loaded and cleared rows hold
                                // strings.
                                row.Cells[index].Value = g;
                            }
                        }
                    }
                }
                else if (colum == dataGridViewAttachments.Columns["attRemoveCol"])
                {
                    int index = dataGridViewAttachments.Columns.IndexOf(dataGridViewAttachments.Columns["visNameCol"]);
                    if (index >= 0)
                    {
                        // Remove clears both cells to empty strings, which matches the state of a
                        // bone loaded without an attachment.
                        row.Cells[index].Value = "";
                    }

                    index = dataGridViewAttachments.Columns.IndexOf(dataGridViewAttachments.Columns["visUUIDCol"]);
                    if (index >= 0)
                    {
                        row.Cells[index].Value = "";
                    }
                }
            }

            // Set on every click, including header clicks and clicks on read-only cells.
            m_DirtyMaterialsAndAttachements = true;
        }

        /// <summary>
        /// Runs the shared load delegate with this visual's GUID. The field is reset to null
        /// afterwards, so every click fetches the instance again.
        /// </summary>
        private void buttonTransitions_Click(object sender, EventArgs e)
        {
            // The field is cleared at the end of this method, so GetInstance is called on every
            // click.
            if (animationsDialog == null || animationsDialog.IsDisposed)
            {
                animationsDialog = AnimationsDialog.GetInstance();
            }
            Guid g = m_VisualResource.GUID;
            // Passes the visual's GUID, the dialog and this form to the shared delegate set in the
            // constructor.
            animationsDialogLoad(g, animationsDialog, this);
            animationsDialog = null;
            // Any visit to the transitions editor counts as an animation change.
            m_DirtyAnimations = true;
        }

        /// <summary>
        /// Runs when the user adds a row to the Custom grid. It fills default cell values and
        /// appends a null slot to the TYPE list, so that entries stay aligned with rows.
        /// </summary>
        private void dgwAnimationsCustom_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // The Custom grid keeps a new-row placeholder. When the user starts a row in it, the
            // grid appends a fresh placeholder after it, so the row being filled is rowIndex - 1.
            // Index 0 is the placeholder of an empty grid and is skipped.
            int rowIndex = e.RowIndex;
            if (rowIndex > 0)
            {
                // Rows added from code set this flag, so their template was already appended by
                // FillAnimationListForType.
                if (m_IgnoreCustomRowsAdded)
                    return;

                DataGridViewRow row = dgwAnimationsCustom.Rows[rowIndex - 1];
                
                // Column positions are looked up by name in the Custom grid itself.
                int looping = dgwAnimationsCustom.Columns.IndexOf(dgwAnimationsCustom.Columns["loopingColCustom"]);
                int preload = dgwAnimationsCustom.Columns.IndexOf(dgwAnimationsCustom.Columns["preloadColCustom"]);
                int asign = dgwAnimationsCustom.Columns.IndexOf(dgwAnimationsCustom.Columns["asignColCustom"]);
                int delete = dgwAnimationsCustom.Columns.IndexOf(dgwAnimationsCustom.Columns["deleteColCustom"]);


                // New rows start unlooped and not preloaded, with the button text that rows added
                // from code also get.
                row.Cells[looping].Value = false;
                row.Cells[preload].Value = false;
                row.Cells[asign].Value = "<-";
                row.Cells[delete].Value = "X";
                // The slot goes to the end of the TYPE list. This matches the Custom row, because
                // the Custom block is last in that list.
                m_ActionSets[(int)ActionTemplate.ACTION_SETS.TYPE].Add(null);
                m_DirtyAnimations = true; ;
            }
        }

        /// <summary>
        /// Removes the TYPE list entry of a Custom row the user deletes, so that entries stay
        /// aligned with rows.
        /// </summary>
        private void dgwAnimationsCustom_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Uses the Custom grid's registered offset to find the entry in the TYPE list.
            foreach (AnimationFormInfo formInfo in m_AnimationForms)
            {
                if (formInfo.m_Form == dgwAnimationsCustom)
                {
                    List<MCustomActionTemplate> actionSet = m_ActionSets[formInfo.m_Type];
                    // For example, with a start index of 20, deleting Custom row 3 removes entry
                    // 23, and later entries move down one, just as the rows do.
                    int index = (int)formInfo.m_StartIndex + e.Row.Index;
                    // The index check skips rows with no slot behind them.
                    if (index < actionSet.Count)
                        actionSet.RemoveAt(index);
                    m_DirtyAnimations = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The weapon-type index in the combo box is the action-set key. Each type gets at most one
        /// tab, so a second Add for the same type returns without change.
        /// </summary>
        private void btAddWeaponType_Click(object sender, EventArgs e)
        {
            // The combo index is the key into m_ActionSets. A weapon index equal to the TYPE key
            // also matches a TYPE grid and returns here.
            int type = lstWeaponTypes.SelectedIndex;
            foreach (AnimationFormInfo info in m_AnimationForms)
            {
                if (info.m_Type == type)
                    return;
            }

            // Add tab
            AnimationFormInfo weaponFormInfo = new AnimationFormInfo();
            weaponFormInfo.m_Type = type;
            // The new tab is titled with the weapon name shown in the combo box.
            weaponFormInfo.m_Form = CreateAnimationsForm(lstWeaponTypes.Text);
            weaponFormInfo.m_StartIndex = 0;
            m_AnimationForms.Add(weaponFormInfo);
            List<MCustomActionTemplate> weaponTemplateList = new List<MCustomActionTemplate>();
            // The new list is filled below with one null per template row, matching the rows
            // shown.
            m_ActionSets.Add(type, weaponTemplateList);


            // Fill tab
            foreach (AnimationDescription desc in FrameworkPlugin.TemplateManager.BuildAnimationListForType(lstType.SelectedItem.ToString(), m_VisualResource))
            {
                // Every new row starts unassigned. The user fills slots with the assign button,
                // which adds the weapon prefix.
                weaponTemplateList.Add(null);
                // Template defaults only, with an empty complex name and no Tag, because no
                // animation is stored yet.
                object[] arrRow = new object[]
                                      {
                                          desc.m_Looping,
                                          desc.m_Preload,
                                          desc.m_SimpleName,
                                          "" + desc.m_LayerId,
                                          "",
                                          "<-",
                                          "X"
                                      };
                weaponFormInfo.m_Form.Rows.Add(arrRow);
            }

            // Places the new tab after the TYPE tabs, in weapon-type order.
            SortTabs();

            m_DirtyAnimations = true;
        }

        /// <summary>
        /// Removes the tab and action set of the selected weapon type. The method returns right
        /// after changing m_AnimationForms, which ends the foreach before it would throw on the
        /// changed list.
        /// </summary>
        private void btRemoveWeaponType_Click(object sender, EventArgs e)
        {
            // Finds the grid registered for the selected weapon type. Nothing happens if no tab
            // exists for it.
            int type = lstWeaponTypes.SelectedIndex;
            foreach (AnimationFormInfo info in m_AnimationForms)
            {
                if (info.m_Type != type)
                    continue;

                // Remove tab
                Control tab = info.m_Form.Parent;
                tabAnimations.Controls.Remove(tab);
                m_AnimationForms.Remove(info);
                // Dropping the list drops any animations assigned on that tab.
                m_ActionSets.Remove(type);
                m_DirtyAnimations = true;
                return;
            }

        }

        /// <summary>
        /// Rebuilds tabAnimations in the AnimationFormInfo sort order: TYPE tabs first by start
        /// index, then weapon tabs by type. Each grid's parent is its tab page.
        /// </summary>
        private void SortTabs()
        {
            // Sort uses AnimationFormInfo.CompareTo, which orders by type and then start index.
            m_AnimationForms.Sort();
            // All pages are removed and added back in sorted order. A page whose grid is not
            // registered is not added back.
            tabAnimations.Controls.Clear();
            foreach (AnimationFormInfo info in m_AnimationForms)
            {
                // Each grid's Parent is its tab page.
                tabAnimations.Controls.Add(info.m_Form.Parent); 
            }
            
        }


        /// <summary>
        /// Shows a message for each context flag set on the error, so a single error can raise
        /// several message boxes.
        /// </summary>
        private void dgvAnimationOnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Wired only to dgwAnimations, so the row and column refer to that grid.
            if ((e.Context & DataGridViewDataErrorContexts.Formatting) == DataGridViewDataErrorContexts.Formatting)
            {
                // Debug.WriteLine runs only in builds where DEBUG is defined. The message box
                // still shows in any build.
                System.Diagnostics.Debug.WriteLine(dgwAnimations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                MessageBox.Show("Formatting error");
            }

            // The checks are independent, so an error with several context flags shows several
            // boxes in this order.
            if ((e.Context & DataGridViewDataErrorContexts.Display) == DataGridViewDataErrorContexts.Display)
            {
                MessageBox.Show("Display error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.PreferredSize) == DataGridViewDataErrorContexts.PreferredSize)
            {
                MessageBox.Show("PreferredSize error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.RowDeletion) == DataGridViewDataErrorContexts.RowDeletion)
            {
                MessageBox.Show("RowDeletion error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.Parsing) == DataGridViewDataErrorContexts.Parsing)
            {
                MessageBox.Show("parsing error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.Commit) == DataGridViewDataErrorContexts.Commit)
            {
                MessageBox.Show("Commit error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.InitialValueRestoration) == DataGridViewDataErrorContexts.InitialValueRestoration)
            {
                MessageBox.Show("InitialValueRestoration error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.LeaveControl) == DataGridViewDataErrorContexts.LeaveControl)
            {
                MessageBox.Show("LeaveControl error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.CurrentCellChange) == DataGridViewDataErrorContexts.CurrentCellChange)
            {
                MessageBox.Show("Cell change");
            }

            if ((e.Context & DataGridViewDataErrorContexts.Scroll) == DataGridViewDataErrorContexts.Scroll)
            {
                MessageBox.Show("Scroll control error");
            }

            if ((e.Context & DataGridViewDataErrorContexts.ClipboardContent) == DataGridViewDataErrorContexts.ClipboardContent)
            {
                MessageBox.Show("ClipboardContent control error");
            }
        }

        /// <summary>
        /// Commits check-box and combo-box edits as soon as the cell changes, rather than waiting
        /// until the cell loses focus.
        /// </summary>
        private void dgwAnimationsOnCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Wired only to dgwAnimations. Without the commit, a check box or layer choice would
            // stay pending until the cell lost focus.
            if (dgwAnimations.IsCurrentCellDirty)
            {
                dgwAnimations.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }


        #endregion

        /// <summary>
        /// Checks every LOD distance whenever any of the spinners is validated. Only the last LOD
        /// may be -1, and every other distance must be at least the one before it. For example, 10,
        /// 25, -1 passes, while 10, -1, 30 and 25, 10 are rejected. A -1 before a later value is
        /// not compared against it.
        /// </summary>
        private void numericUpDownLODDistance_Validating(object sender, CancelEventArgs e)
        {
            // The distances are read fresh from the editors on each validation, not from the
            // visual.
            List<float> lodDistances = new List<float>();

            for (int i = 0; i < m_LODEditors.Count; ++i)
            {
                lodDistances.Add(m_LODEditors[i].GetLODDistance());
            }

            // Both rules are checked for each LOD. A box is shown per failure, so one edit can
            // show more than one message.
            for (int i = 0; i < lodDistances.Count; ++i)
            {
                // Exact float comparison: only a value of exactly -1 counts as the marker.
                if ( lodDistances[i] == -1f && i != (lodDistances.Count -1) )
                {
                    e.Cancel = true;
                    MessageBox.Show("A value of -1 can only be set for the lowest LOD.");
                }

                // A -1 at the last LOD is exempt from the order check. For example, 10, -1 passes,
                // while 10, 5 is cancelled.
                if ( i > 0 && lodDistances[i] != -1f )
                {
                    double lodDistance = lodDistances[i];
                    // The current value is compared only with the one before it. For example, 5,
                    // 8, 7 fails at the third LOD.
                    if (lodDistance < lodDistances[i-1])
                    {
                        e.Cancel = true;
                        MessageBox.Show("Please enter a distance that is larger than the previous LOD.");
                    }
                }
            }
            // Marked dirty even when validation cancels.
            m_DirtyMaterialsAndAttachements = true;
        }


    }
}
