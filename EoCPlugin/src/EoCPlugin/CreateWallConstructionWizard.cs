namespace EoCPlugin
{
    using System;

    public partial class CreateWallConstructionWizard
    {
        private MWallConstruction m_Construction;

        /// <summary>
        /// The new root template is named after the construction it is made from.
        /// </summary>
        private void cbbType_SelectedWallConstructionChanged(object sender, EventArgs e)
        {
            if (m_Construction != null && string.IsNullOrEmpty(txtName.Text))
                txtName.Text = m_Construction.Name;
        }

        /// <summary>
        /// The construction becomes a root template of the loaded module under the typed name,
        /// with its walls.
        /// </summary>
        protected override bool CreateObject(string type, string name)
        {
            return m_Construction != null && DortaLor.FrameworkPlugin.TemplateManager.CreateRootTemplate(MWallManager.TemplateType, m_Construction, name) != null;
        }
    }
}
