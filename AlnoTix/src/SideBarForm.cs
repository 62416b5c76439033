/*
 * Dockable tool window that shows the selected objects in a property grid and lets the user reset
 * values, select by a property, and check out the selection. The constructor builds the controls
 * through InitializeComponent. That method wires the grid's PropertyCreated and PropertyChanged
 * events to handlers that restyle each row through CheckDefaultValue and expand it. The context
 * menu and toolbar act on the grid's selected row or selected objects. The lock button sets
 * SelectedObjectLocked, which SideBarService reads to stop pushing new selections into the grid
 * while it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using WeifenLuo.WinFormsUI.Docking;
using VisualHint.SmartPropertyGrid;
using System.Resources;

namespace AlnoTix
{
    public class SideBarForm : DockContent
    {
        /// <summary>
        /// Set only from the lock button's checked state; SideBarService's selection handlers
        /// return early while it is true.
        /// </summary>
        private bool m_SelectedObjectLocked = false;

        private VisualHint.SmartPropertyGrid.PropertyGrid MainPropGrid;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem resetValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllEntitiesWithThisPropertyToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsbCheckoutCurrentItem;
        private System.Windows.Forms.ToolStripButton btn_Lock;
        private System.ComponentModel.IContainer components;
        
        public SideBarForm()
        {
            //this needs to be hidden initially so it doesnt take up screenspace, it will only be docked when needed.

            try
            {
                // The form is hidden before its controls are built, so it takes no screen space
                // until it is docked.
                Hide();
                InitializeComponent();
                // Closing the dock window then hides it instead of disposing it, so the same
                // instance can be shown again.
                HideOnClose = true;
            }
            catch (System.Exception)
            {
                // If building the controls throws, whatever was already created is disposed before
                // the exception is passed on, so no half-built form is left behind.
                Dispose(true);
                throw;
            }
        }

        public VisualHint.SmartPropertyGrid.PropertyGrid MainPropertyGrid
        {
            get { return MainPropGrid; }
        }

        public bool SelectedObjectLocked
        {
            get { return m_SelectedObjectLocked; }
            set { m_SelectedObjectLocked = value; }
        }

        /// <summary>
        /// Disposes the designer container, which owns the context menu, and then the base form.
        /// The finally makes the base disposal run even if the container's disposal throws. On the
        /// finalizer path only the base form is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// The event wiring here is what connects the grid, menu items and buttons to the handlers
        /// below, so renaming a handler means updating these lines too.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SideBarForm));
            this.MainPropGrid = new VisualHint.SmartPropertyGrid.PropertyGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.resetValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btn_Lock = new System.Windows.Forms.ToolStripButton();
            this.tsbCheckoutCurrentItem = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.MainPropGrid)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPropGrid
            // 
            this.MainPropGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.MainPropGrid.CommentsHeight = 42;
            this.MainPropGrid.CommentsVisibility = true;
            this.MainPropGrid.ContextMenuStrip = this.contextMenuStrip1;
            this.MainPropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPropGrid.Location = new System.Drawing.Point(0, 0);
            this.MainPropGrid.Name = "MainPropGrid";
            this.MainPropGrid.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            this.MainPropGrid.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            this.MainPropGrid.Size = new System.Drawing.Size(393, 538);
            this.MainPropGrid.TabIndex = 1;
            this.MainPropGrid.Text = "MainPropGrid";
            this.MainPropGrid.ToolbarVisibility = true;
            this.MainPropGrid.PropertyCreated += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyCreatedEventHandler(this.OnPropertyCreated);
            this.MainPropGrid.PropertyChanged += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyChangedEventHandler(this.OnPropertyChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetValueToolStripMenuItem,
            this.resetAllToolStripMenuItem,
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(258, 70);
            // 
            // resetValueToolStripMenuItem
            // 
            this.resetValueToolStripMenuItem.Name = "resetValueToolStripMenuItem";
            this.resetValueToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.resetValueToolStripMenuItem.Text = "Reset";
            this.resetValueToolStripMenuItem.Click += new System.EventHandler(this.resetValueToolStripMenuItem_Click);
            // 
            // resetAllToolStripMenuItem
            // 
            this.resetAllToolStripMenuItem.Name = "resetAllToolStripMenuItem";
            this.resetAllToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.resetAllToolStripMenuItem.Text = "Reset all...";
            this.resetAllToolStripMenuItem.Click += new System.EventHandler(this.resetAllToolStripMenuItem_Click);
            // 
            // selectAllEntitiesWithThisPropertyToolStripMenuItem
            // 
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem.Name = "selectAllEntitiesWithThisPropertyToolStripMenuItem";
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem.Text = "Select all entities with this property";
            this.selectAllEntitiesWithThisPropertyToolStripMenuItem.Click += new System.EventHandler(this.selectAllEntitiesWithThisPropertyToolStripMenuItem_Click);
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.MainPropGrid);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(393, 538);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(393, 563);
            this.toolStripContainer1.TabIndex = 2;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_Lock,
            this.tsbCheckoutCurrentItem});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(89, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // btn_Lock
            // 
            this.btn_Lock.CheckOnClick = true;
            this.btn_Lock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Lock.Image = ((System.Drawing.Image)(resources.GetObject("btn_Lock.Image")));
            this.btn_Lock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Lock.Name = "btn_Lock";
            this.btn_Lock.Size = new System.Drawing.Size(23, 22);
            this.btn_Lock.Text = "Lock the currently selected object";
            this.btn_Lock.CheckedChanged += new System.EventHandler(this.btn_Lock_CheckedChanged);
            // 
            // tsbCheckoutCurrentItem
            // 
            this.tsbCheckoutCurrentItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCheckoutCurrentItem.Image = ((System.Drawing.Image)(resources.GetObject("tsbCheckoutCurrentItem.Image")));
            this.tsbCheckoutCurrentItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCheckoutCurrentItem.Name = "tsbCheckoutCurrentItem";
            this.tsbCheckoutCurrentItem.Size = new System.Drawing.Size(23, 22);
            this.tsbCheckoutCurrentItem.ToolTipText = "Checkout Current Item";
            this.tsbCheckoutCurrentItem.Click += new System.EventHandler(this.OnTsbCheckoutClicked);
            // 
            // SideBarForm
            // 
            this.ClientSize = new System.Drawing.Size(393, 563);
            this.Controls.Add(this.toolStripContainer1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SideBarForm";
            this.Text = "SideBar";
            ((System.ComponentModel.ISupportInitialize)(this.MainPropGrid)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        #region Implementation

        /// <summary>
        /// Styles a value row by comparing it with its DefaultValueAttribute. A value equal to the
        /// default, or a null on either side, gets a white background and the form's regular font;
        /// anything else gets light green and bold. For example, with default 0 and current value 5
        /// the row turns green and bold, and setting it back to 0 restores white and regular. Rows
        /// without the attribute keep whatever styling they had.
        /// </summary>
        protected void CheckDefaultValue(VisualHint.SmartPropertyGrid.PropertyEnumerator propEnum)
        {
            System.ComponentModel.DefaultValueAttribute defaultAttrib=null;
            object currentValue;
            object defaultValue=null;
            currentValue=null;
            // Category rows carry no value and are left untouched.
            if (propEnum.Property.Value==null)
                return;
            defaultAttrib = (DefaultValueAttribute)propEnum.Property.Value.GetAttribute(typeof(DefaultValueAttribute));
            if (defaultAttrib != null)
            {//there is a default value
                defaultValue = defaultAttrib.Value;
                currentValue = propEnum.Property.Value.GetValue();

                if(	//there is no default
                    defaultValue == null ||
                    //current value is null
                    currentValue == null ||
                    //default value matches current value
                    (defaultAttrib != null&& defaultValue.Equals( currentValue)))
                {
                    // Taking the form's font here also clears any bold left from an earlier edited
                    // state.
                    propEnum.Property.Value.Font = this.Font;
                    Color DefaultColorInput = Color.White;
                    propEnum.Property.Value.BackColor = DefaultColorInput;
                }
                else
                {//changed value from default
                    Color EditedColorInput = Color.LightGreen;
                    propEnum.Property.Value.BackColor = EditedColorInput;
                    // Bold is derived from the row's current font so that its family and size are
                    // kept.
                    propEnum.Property.Value.Font = new Font(propEnum.Property.Value.Font,
                        FontStyle.Bold);

                }
            }
        }


        /// <summary>
        /// Swaps the button image between the locked and unlocked icons, then copies the checked
        /// state into SelectedObjectLocked.
        /// </summary>
        protected void btn_Lock_CheckedChanged(object sender, EventArgs e)
        {
            System.Resources.ResourceManager resources=null;
            System.Reflection.Assembly thisExe=null;
            resources=null;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // The lock icons are read from the "AlnoTix.Icons" resources of this assembly on each
            // toggle, not from the form's own resources.
            resources = new System.Resources.ResourceManager("AlnoTix.Icons", thisExe);

            if (btn_Lock.Checked == true)
                btn_Lock.Image = ((Image)(resources.GetObject("Locked")));
            else
                btn_Lock.Image = ((Image)(resources.GetObject("Unlocked")));

            SelectedObjectLocked = btn_Lock.Checked;
        }

        /// <summary>
        /// Runs as the grid creates each row, so rows that already differ from their defaults are
        /// highlighted as soon as an object is shown.
        /// </summary>
        protected void OnPropertyCreated(object sender, VisualHint.SmartPropertyGrid.PropertyCreatedEventArgs e)
        {
            CheckDefaultValue(e.PropertyEnum);
            MainPropertyGrid.ExpandProperty(e.PropertyEnum, true);
        }

        /// <summary>
        /// Restyles a row after an edit, so it turns green once it differs from its default and
        /// white again once it matches.
        /// </summary>
        protected void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            CheckDefaultValue(e.PropertyEnum);
            MainPropertyGrid.ExpandProperty(e.PropertyEnum, true);
        }

        /// <summary>
        /// Puts the single selected row back to its DefaultValueAttribute value. Rows without the
        /// attribute, category rows and an empty row selection are ignored.
        /// </summary>
        private void resetValueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PropertyEnumerator propEnum=null;
            object defaultValue;
            DefaultValueAttribute defaultAttrib=null;
            defaultValue=null;
            object currentValue = null;

            propEnum = MainPropGrid.SelectedPropertyEnumerator;
            if (propEnum != null && propEnum.Property.Value != null)
            {//can only handle one property at a time right now.
                defaultAttrib = (DefaultValueAttribute)propEnum.Property.Value.GetAttribute(typeof(DefaultValueAttribute));
                if (defaultAttrib != null)
                {//there is a default value
                    defaultValue = defaultAttrib.Value;
                    currentValue = propEnum.Property.Value.GetValue();

                    // object.Equals also copes with a null default or current value; nothing is
                    // written when the two already match.
                    if (object.Equals(defaultValue, currentValue) == false)
                    {//changed so set it
                        propEnum.Property.Value.SetValue(defaultValue);
                        // The row is restyled directly after the write so that it shows as
                        // unchanged.
                        CheckDefaultValue(propEnum);
                    }
                }
            }
        }

		/// <summary>
		/// Only a Yes answer resets; No and Cancel leave everything as it is. Each selected object
		/// that is an Entity resets its own properties, and other objects are skipped.
		/// </summary>
		private void resetAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
            System.Windows.Forms.DialogResult bResetAll = System.Windows.Forms.MessageBox.Show
              ("Are you sure you want to reset all properties?  This will revert all settings to the settings set in the root template!",
              "WARNING!", System.Windows.Forms.MessageBoxButtons.YesNoCancel);

            if (bResetAll == System.Windows.Forms.DialogResult.Yes && MainPropGrid.SelectedObjects != null)
            {
                foreach (object selectedObject in MainPropGrid.SelectedObjects)
                {
                    AlnoTix.Entity selectedEntity = selectedObject as Entity;
                    if (selectedEntity != null)
                    {
                        selectedEntity.ResetProperties();
                    }
                }
            }
        }

        private void selectAllEntitiesWithThisPropertyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SideBarEntityWithPropertySelectForm propertySelectForm = null;
            // A category row has no value to select by.
            if (MainPropGrid.SelectedPropertyEnumerator != null && MainPropGrid.SelectedPropertyEnumerator.Property.Value == null)
                return;
            // The dialog is modal and owned by this form; it receives the selected row to search
            // by.
            propertySelectForm = new SideBarEntityWithPropertySelectForm(MainPropGrid.SelectedPropertyEnumerator);
            propertySelectForm.ShowDialog(this);
        }

        /// <summary>
        /// Checks out each selected Entity on its own, so a failure on one does not stop the rest.
        /// </summary>
        private void OnTsbCheckoutClicked(object sender, EventArgs e)
        {
            Entity selectedEntity = null;
            if (MainPropGrid.SelectedObjects == null)
                return;
            foreach (object selectedObject in MainPropGrid.SelectedObjects)
            {
                selectedEntity = selectedObject as Entity;
                if (selectedEntity != null)
                {
                    // The controller is updated only once version control has checked the file out;
                    // any other result shows an error and goes on to the next entity.
                    if (new SelectionSet(new List<ISelectable> { selectedEntity }).OpenForEdit())
                    {
                        // After a successful checkout, the controller updates its status for the
                        // file and raises its refresh event. The sidebar service then re-reads the
                        // current selection so the grid shows the new state.
                        EntityController controller = selectedEntity.Controller;
                        controller.UpdateP4Status(selectedEntity.FileName);
                        controller.ThrowObjectsRefreshed();

                        SideBarService sideBar;
                        if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                        {
                            sideBar = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService)) as SideBarService;
                        }
                        else
                        {
                            sideBar = null;
                        }
                        if (sideBar != null)
                        {
                            sideBar.RefreshSelection();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Could not open " + selectedEntity.FileName + " for edit. See the messages panel for more details.", "Checkout failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        #endregion
    }
}
