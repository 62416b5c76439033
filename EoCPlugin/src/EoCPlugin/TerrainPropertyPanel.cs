/*
 * Lists the layers of the selected terrain template in a checked list, topmost first, and edits
 * them through a strip of buttons and the check boxes. Selection manager events set
 * SelectedObject, whose setter rebuilds the list. Every editing handler converts the list row to a
 * layer index, calls the template, then rebuilds the list, which clears the row selection. Row r
 * maps to layer Count-1-r, so the last layer the template returns appears at the top.
 * UpdateLayerButtons works out again which buttons are usable after each rebuild or selection
 * change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using System.ComponentModel;

namespace EoCPlugin
{
    public partial class TerrainPropertyPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Only registers with the container; this path adds no child controls to the layout and
        /// subscribes to no selection events.
        /// </summary>
        public TerrainPropertyPanel(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        public TerrainPropertyPanel()
        {
            m_LayerSettings = null;

            InitializeComponent();

            Dock = DockStyle.Fill;

            AddComponents();

            // From here on, these handlers assign SelectedObject whenever the shared selection
            // changes.
            SelectionManager.Instance.ObjectsSelected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsSelected);
            SelectionManager.Instance.ObjectsDeselected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsDeselected);
        }

        /// <summary>
        /// Every assignment, null included, rebuilds the list; null leaves it empty with every
        /// button disabled.
        /// </summary>
        public MTerrainTemplate SelectedObject
        {
            get
            {
                return m_SelectedObject;
            }
            set
            {
                m_SelectedObject = value;
                UpdateListBox();
            }
        }

        public MTerrainManager TerrainController
        {
            get
            {
                return MTerrainManager.Instance;
            }
        }

        public void UpdateListBox()
        {
            listBox1.Items.Clear();

            if (m_SelectedObject != null)
            {
                List<LayerSetting> layers = m_SelectedObject.GetLayerSettings();
                m_LayerSettings = layers;
                for (int i = 0; i < layers.Count; ++i)
                {
                    // Rows run in reverse of the settings list: with three layers, row 0 shows
                    // layer 2 and row 2 shows layer 0. Each setting's text is parsed as a GUID, so
                    // text not in a GUID format makes the Guid constructor throw.
                    Guid materialGUID = new Guid(m_LayerSettings[(layers.Count-i)-1].ToString());
                    MaterialResource res = ResourceManager.Instance.ResourceBank.GetResource(materialGUID) as MaterialResource;
                    // Labels are numbered from 1 counting from the top, independent of the layer
                    // index.
                    string itemString = (i+1).ToString() + " - ";
                    if (res != null)
                    {
                        itemString += res.MaterialName;
                    }
                    else
                    {
                        itemString += "ERROR GETTING MATERIAL RESOURCE";
                    }

                    if (i == 0)
                    {
                        itemString += " ::TOP::";
                    }
                    // A single layer is both the first and the last row, so it gets both markers.
                    if (i == (m_LayerSettings.Count-1))
                    {
                        itemString += " ::BOTTOM::";
                    }

                    listBox1.Items.Add(itemString);
                    // Rows are checked after Clear has reset SelectedIndex to -1, so the ItemCheck
                    // handler skips them and no layer visibility changes during a rebuild.
                    listBox1.SetItemChecked(i, true);
                }
            }

            UpdateLayerButtons();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null) components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Docking lays out controls from the end of the collection backwards, so the bottom strip,
        /// added second, takes its height first and the list fills the rest.
        /// </summary>
        private void AddComponents()
        {
            listBox1.Dock = DockStyle.Fill;
            Controls.Add(listBox1);

            pnlLayerButtons.Dock = DockStyle.Bottom;
            Controls.Add(pnlLayerButtons);

            pnlLayerButtons.Controls.Add(this.btnAddLayer);
            pnlLayerButtons.Controls.Add(this.btnRemoveLayer);
            pnlLayerButtons.Controls.Add(this.btnMoveLayerUp);
            pnlLayerButtons.Controls.Add(this.btnMoveLayerDown);
            pnlLayerButtons.Controls.Add(this.btnReplaceMaterial);

            UpdateLayerButtons();
        }

        private void OnListBox1SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TerrainController != null)
           {
                // Row to layer index: with four rows, selecting row 0 makes layer 3 active.
                TerrainController.ActiveLayerIndex = (listBox1.Items.Count-(listBox1.SelectedIndex+1));
            }
            // Picking a layer also switches the editor into the interaction mode named here, when
            // the service is available.
            InteractionModeService imService = (InteractionModeService) ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if(imService != null)
                imService.Activate("Paint terrain");

            UpdateLayerButtons();
        }

        /// <summary>
        /// Starts with all buttons off and enables only what the state allows. Add needs just a
        /// selected terrain; remove and replace need a selected row; up needs a row below the top
        /// and down a row above the bottom. With three rows and row 2 selected, only down stays
        /// off.
        /// </summary>
        private void UpdateLayerButtons()
        {
            btnRemoveLayer.Enabled = false;
            btnMoveLayerUp.Enabled = false;
            btnMoveLayerDown.Enabled = false;
            btnReplaceMaterial.Enabled = false;
            btnAddLayer.Enabled = false;
            if (m_SelectedObject != null)
            {
                btnAddLayer.Enabled = true;
                if (listBox1.SelectedIndex >= 0 && listBox1.SelectedIndex < listBox1.Items.Count)
                {
                    btnRemoveLayer.Enabled = true;
                    btnReplaceMaterial.Enabled = true;
                    if (listBox1.SelectedIndex > 0)
                    {
                        btnMoveLayerUp.Enabled = true;
                    }

                    int lastIndex = listBox1.Items.Count-1;
                    if (listBox1.SelectedIndex < lastIndex)
                    {
                        btnMoveLayerDown.Enabled = true;
                    }
                }
            }
        }

        private void OnBtnAddLayerClick(object sender, EventArgs e)
        {
            // Twenty layers is the limit; at or past it the error service reports it and no form
            // opens.
            if (listBox1.Items.Count >= 20)
            {
                ErrorService service = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                service.Msg("You have reached the limit of " + 20 + " layers per terrain patch.");
            }
            else
            {
                if (m_SelectedObject != null)
                {
                    // The form is modeless, owned by the main form, and receives this panel; the
                    // list is not rebuilt here.
                    AddLayerForm form = new AddLayerForm(this);
                    form.Show(AlnoTix.ToolFramework.Instance.MainForm);
                }
            }
        }

        private void OnBtnRemoveLayerClick(object sender, EventArgs e)
        {
            // Uses the same reversed mapping as the list. The rebuild afterwards clears the
            // selection, so remove, replace and move are disabled again.
            m_SelectedObject.RemoveLayer((listBox1.Items.Count - (listBox1.SelectedIndex + 1)));
            UpdateListBox();
        }

        private void OnBtnMoveLayerUpClick(object sender, EventArgs e)
        {
            int selectionIndex = listBox1.SelectedIndex;
            if (selectionIndex > 0)
		    {
                // Swaps the selected row's layer with the one shown above it: with three rows and
                // row 1 selected, layers 1 and 2 are swapped.
                m_SelectedObject.SwapLayers((listBox1.Items.Count - (listBox1.SelectedIndex + 1)), (listBox1.Items.Count - (listBox1.SelectedIndex)));
		    }
            UpdateListBox();
            // Reselecting the row the layer moved to restores the selection lost in the rebuild.
            // Through SelectedIndexChanged it also makes that layer active.
            if(selectionIndex > 0)
                listBox1.SelectedIndex = selectionIndex-1;
        }

        private void OnBtnMoveLayerDownClick(object sender, EventArgs e)
        {
            int selectionIndex = listBox1.SelectedIndex;
            if (selectionIndex < (listBox1.Items.Count - 1))
            {
                // Swaps with the layer shown below: with three rows and row 0 selected, layers 2
                // and 1 are swapped.
                m_SelectedObject.SwapLayers((listBox1.Items.Count - (listBox1.SelectedIndex + 1)), (listBox1.Items.Count - (listBox1.SelectedIndex + 2)));
            }
            UpdateListBox();
            // The swap leaves the row count unchanged, so this repeats the earlier bound test.
            if (selectionIndex < (listBox1.Items.Count - 1))
                listBox1.SelectedIndex = selectionIndex + 1;
        }

        private void OnBtnReplaceMaterialClick(object sender, EventArgs e)
        {
            ResourceManager resourceManager = ResourceManager.Instance;
            List<Resource> selectedResources = resourceManager.SelectedResources;

            // Acts only when exactly one resource is selected in the resource manager, and only if
            // it is a material; other cases do nothing.
            if (selectedResources != null && selectedResources.Count == 1)
            {
                int lastIndex = listBox1.Items.Count - 1;
                foreach (Resource resource in selectedResources)
                {
                    MaterialResource material = resource as MaterialResource;
                    if (material != null)
                    {
                        Guid materialGuid = material.GUID;
                        // The material is stored as its GUID text, the same form UpdateListBox
                        // parses back.
                        m_SelectedObject.ReplaceLayerMaterial(lastIndex - listBox1.SelectedIndex, materialGuid.ToString());
                        UpdateListBox();
                    }
                }
            }
        }

        private void OnListBox1ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check state changes, so the new state comes from
            // NewValue. The layer is taken from the selected row, and nothing happens while no row
            // is selected.
            if (listBox1.SelectedIndex >= 0)
            {
                int lastIndex = listBox1.Items.Count - 1;

                if (e.NewValue == CheckState.Checked)
                {
                    m_SelectedObject.SetLayerVisible(lastIndex - listBox1.SelectedIndex, true);
                }
                else
                {
                    m_SelectedObject.SetLayerVisible(lastIndex - listBox1.SelectedIndex, false);                }
            }
        }

        private void OnListBox1MouseClick(object sender, MouseEventArgs e)
        {
            if (listBox1.SelectedIndex >= 0)
            {
                // Left clicks further right than 13 pixels invert the selected row's check, which
                // raises ItemCheck and so sets layer visibility.
                if (e.Button == MouseButtons.Left && e.X > 13)
                {
                    bool state = listBox1.GetItemChecked(listBox1.SelectedIndex) == false;
                    listBox1.SetItemChecked(listBox1.SelectedIndex, state);
                }
            }
        }

        private void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
        {
            // Restores the overlay that was hidden while this panel showed the terrain, then
            // clears the selection and the manager's active terrain and layer.
            if (m_SelectedObject != null)
            {
                SelectedObject.ShowSelectionOverlay();
            }
            SelectedObject = null;
            if (TerrainController != null)
            {
                TerrainController.ActiveTerrain = SelectedObject;
                TerrainController.ActiveLayerIndex = 0;
            }
        }

        private void SelectManager_ObjectsSelected(object sender, SelectionEventArgs e)
        {
            // Anything other than a single terrain template is ignored, leaving the previous
            // selection in place.
            if (e.Selection.Count == 1 && e.Selection[0] is MTerrainTemplate)
            {
                SelectedObject = (MTerrainTemplate)(e.Selection[0]);

                // Mirrors TerrainPanel.OnVisibleChanged: the overlay is hidden only while the
                // panel is on screen.
                if (this.Visible)
                {
                    SelectedObject.HideSelectionOverlay();
                }
                if (TerrainController != null)
                {
                    TerrainController.ActiveTerrain = SelectedObject;
                }

                // Editing stays disabled for locked terrains and for files that cannot be saved.
                this.Enabled = !SelectedObject.Locked && FileAccess.Instance.CanSave(SelectedObject.FileName);
            }
        }
        #region Windows Form Designer generated code

        /// <summary>
        ///This method is required for Windows Forms designer support.
        ///Do not change the method contents inside the source code editor. The Forms designer might
        ///not be able to load this method if it was changed manually.
        ///</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerrainPropertyPanel));
            this.pnlLayerButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnMoveLayerUp = new System.Windows.Forms.Button();
            this.btnAddLayer = new System.Windows.Forms.Button();
            this.btnRemoveLayer = new System.Windows.Forms.Button();
            this.btnMoveLayerDown = new System.Windows.Forms.Button();
            this.btnReplaceMaterial = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // pnlLayerButtons
            // 
            this.pnlLayerButtons.Location = new System.Drawing.Point(0, 0);
            this.pnlLayerButtons.Name = "pnlLayerButtons";
            this.pnlLayerButtons.Size = new System.Drawing.Size(200, 32);
            this.pnlLayerButtons.TabIndex = 0;
            // 
            // btnMoveLayerUp
            // 
            this.btnMoveLayerUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveLayerUp.ForeColor = System.Drawing.SystemColors.Window;
            this.btnMoveLayerUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveLayerUp.Image")));
            this.btnMoveLayerUp.Location = new System.Drawing.Point(0, 0);
            this.btnMoveLayerUp.Name = "btnMoveLayerUp";
            this.btnMoveLayerUp.Size = new System.Drawing.Size(23, 23);
            this.btnMoveLayerUp.TabIndex = 0;
            this.btnMoveLayerUp.UseVisualStyleBackColor = true;
            this.btnMoveLayerUp.Click += new System.EventHandler(this.OnBtnMoveLayerUpClick);
            // 
            // btnAddLayer
            // 
            this.btnAddLayer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddLayer.ForeColor = System.Drawing.SystemColors.Window;
            this.btnAddLayer.Image = ((System.Drawing.Image)(resources.GetObject("btnAddLayer.Image")));
            this.btnAddLayer.Location = new System.Drawing.Point(0, 0);
            this.btnAddLayer.Name = "btnAddLayer";
            this.btnAddLayer.Size = new System.Drawing.Size(23, 23);
            this.btnAddLayer.TabIndex = 0;
            this.btnAddLayer.UseVisualStyleBackColor = true;
            this.btnAddLayer.Click += new System.EventHandler(this.OnBtnAddLayerClick);
            // 
            // btnRemoveLayer
            // 
            this.btnRemoveLayer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveLayer.ForeColor = System.Drawing.SystemColors.Window;
            this.btnRemoveLayer.Image = ((System.Drawing.Image)(resources.GetObject("btnRemoveLayer.Image")));
            this.btnRemoveLayer.Location = new System.Drawing.Point(0, 0);
            this.btnRemoveLayer.Name = "btnRemoveLayer";
            this.btnRemoveLayer.Size = new System.Drawing.Size(23, 23);
            this.btnRemoveLayer.TabIndex = 0;
            this.btnRemoveLayer.UseVisualStyleBackColor = true;
            this.btnRemoveLayer.Click += new System.EventHandler(this.OnBtnRemoveLayerClick);
            // 
            // btnMoveLayerDown
            // 
            this.btnMoveLayerDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveLayerDown.ForeColor = System.Drawing.SystemColors.Window;
            this.btnMoveLayerDown.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveLayerDown.Image")));
            this.btnMoveLayerDown.Location = new System.Drawing.Point(0, 0);
            this.btnMoveLayerDown.Name = "btnMoveLayerDown";
            this.btnMoveLayerDown.Size = new System.Drawing.Size(23, 23);
            this.btnMoveLayerDown.TabIndex = 0;
            this.btnMoveLayerDown.UseVisualStyleBackColor = true;
            this.btnMoveLayerDown.Click += new System.EventHandler(this.OnBtnMoveLayerDownClick);
            // 
            // btnReplaceMaterial
            // 
            this.btnReplaceMaterial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReplaceMaterial.ForeColor = System.Drawing.SystemColors.Window;
            this.btnReplaceMaterial.Image = ((System.Drawing.Image)(resources.GetObject("btnReplaceMaterial.Image")));
            this.btnReplaceMaterial.Location = new System.Drawing.Point(0, 0);
            this.btnReplaceMaterial.Name = "btnReplaceMaterial";
            this.btnReplaceMaterial.Size = new System.Drawing.Size(23, 23);
            this.btnReplaceMaterial.TabIndex = 0;
            this.btnReplaceMaterial.UseVisualStyleBackColor = true;
            this.btnReplaceMaterial.Click += new System.EventHandler(this.OnBtnReplaceMaterialClick);
            // 
            // listBox1
            // 
            this.listBox1.CheckOnClick = true;
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(120, 94);
            this.listBox1.TabIndex = 0;
            this.listBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnListBox1MouseClick);
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.OnListBox1SelectedIndexChanged);
            this.listBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnListBox1ItemCheck);
            // 
            // TerrainPropertyPanel
            // 
            this.ResumeLayout(false);
        }
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        #endregion

    /// <summary>
    /// Settings from the last rebuild, in the template's order, which is the reverse of the rows.
    /// </summary>
    private List<LayerSetting> m_LayerSettings;
    private System.Windows.Forms.Button btnAddLayer;
    private System.Windows.Forms.Button btnRemoveLayer;
    private System.Windows.Forms.FlowLayoutPanel pnlLayerButtons;
    private System.Windows.Forms.Button btnMoveLayerUp;
    private System.Windows.Forms.Button btnMoveLayerDown;
    private System.Windows.Forms.Button btnReplaceMaterial;
    private System.Windows.Forms.CheckedListBox listBox1;
    }
}
