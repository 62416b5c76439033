namespace DortaLor
{
    public partial class TextureAtlasIconSelectorUserControl
    {
        /// <summary>
        /// Shows the picked icon: its atlas image, when the atlas names one, in the preview box.
        /// </summary>
        private void UpdatePreviewIcon()
        {
            string atlas = cbAtlas.SelectedItem as string;
            string image = atlas != null ? System.IO.Path.ChangeExtension(atlas, ".png") : null;
            pictureBox1.ImageLocation = image != null && System.IO.File.Exists(image) ? image : null;
        }
    }
}
