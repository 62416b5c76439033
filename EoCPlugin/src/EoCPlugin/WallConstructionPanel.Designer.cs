namespace EoCPlugin
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using AlnoTix;
    using DortaLor;


    public partial class WallConstructionPanel
        : EntityPanel
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public WallConstructionPanel(EntityController controller, Image buttonImage)
            : base(controller, buttonImage)
        {
            this.Hide();

            InitializeComponent();
            this.Name = "WallConstructionPanel";

            this.HideOnClose = true;
            this.DisplayPalettes = false;

            SelectionManager.Instance.ObjectsSelected += new EventHandler<SelectionEventArgs>(OnSelectedWallConstructionChange);

            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
                ToolStripButton btnToggleWallConstructionGizmo = new ToolStripButton();
                btnToggleWallConstructionGizmo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                btnToggleWallConstructionGizmo.Image = (Image)rm.GetObject("ToggleWallConstructionGizmo");
                btnToggleWallConstructionGizmo.ImageTransparentColor = System.Drawing.Color.Magenta;
                btnToggleWallConstructionGizmo.Size = new System.Drawing.Size(23, 22);
                btnToggleWallConstructionGizmo.Click += new System.EventHandler(this.btn_ToggleGizmos_Click);
                this.toolStripActions.Items.Add(btnToggleWallConstructionGizmo);
            }

            // Add entry to right click menu
            {
                ToolStripMenuItem createRootTemplate = new ToolStripMenuItem();
                createRootTemplate.Name = "createRootTemplate";
                createRootTemplate.Text = "Create Root Template";

                createRootTemplate.Click += new System.EventHandler(this.CreateRootTemplateClick);

                AddRightClickMenuSeperator();
                AddRightClickMenuItem(createRootTemplate);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }


        public void btn_ToggleGizmos_Click(object sender, EventArgs e)
        {
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_WallConstruction);
        }

        #region Component Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "WallConstructions";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        #region EntityPanel override

        public override System.EventHandler EditorStartedHandler
        {
            get { return OnEditorModeActivated; }
        }

        public override System.EventHandler EditorStoppedHandler
        {
            get { return OnEditorModeDeactivated; }
        }

        public void OnEditorModeActivated(object sender, System.EventArgs e)
        {
            this.Enabled = true;
        }

        public void OnEditorModeDeactivated(object sender, System.EventArgs e)
        {
        }

        private void CreateRootTemplateClick(object sender, EventArgs e)
        {
            if (m_lstPalettes.SelectedIndices.Count == 0)
            {
                return;
            }

            ListViewItem selectedItem = m_lstPalettes.Items[m_lstPalettes.SelectedIndices[0]];
            CreateWallConstructionWizard wiz = new CreateWallConstructionWizard(Controller.Objects[(Guid)selectedItem.Tag] as MWallConstruction);
            wiz.Show(ToolFramework.Instance.MainForm);
        }

        public void OnSelectedWallConstructionChange(object sender, SelectionEventArgs e)
        {
            if (Selected.Count == 1)
            {
                MWallManager.Instance.SetSelectedConstruction(Selected[0]);
            }
        }

        #endregion
    }
}
