/*
 * Puts the parameter's texture UUID string into the row's text box, unchanged.
 */
namespace DortaLor
{
    public partial class MaterialTextureParameterItem
    {
        public override void RefreshEditor()
        {
            m_TextBox.Text = ((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID;
        }
    }
}
