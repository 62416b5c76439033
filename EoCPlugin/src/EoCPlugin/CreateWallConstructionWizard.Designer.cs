namespace EoCPlugin
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DortaLor;


    public partial class CreateWallConstructionWizard
        : CreateObjectWizard
    {
        private System.ComponentModel.Container components = null;

        public CreateWallConstructionWizard(MWallConstruction construction)
        {
            m_Construction = construction;
            InitializeComponent();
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

        private void InitializeComponent()
        {
            // 
            // CreateWallConstructionWizard
            // 
            this.Load += new System.EventHandler(this.CreateWallConstructionWizard_Load);

        }

        private void CreateWallConstructionWizard_Load(object sender, EventArgs e)
        {
            cbbType.Items.Clear();
            cbbType.Items.Add("wall construction");
            cbbType.SelectedIndexChanged += new System.EventHandler(this.cbbType_SelectedWallConstructionChanged);
            cbbType.SelectedIndex = 0;
        }
    }
}
