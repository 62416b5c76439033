using System;
using System.Drawing;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Image button drawn at the right end of an ExpandableListItem.
    /// </summary>
    public class ExtraButton
    {
        public ExtraButton(Image image)
        {
            Image = image;
        }

        public event EventHandler ButtonClicked;

        public Image Image { get; }

        internal Rectangle Bounds { get; set; }

        internal void OnButtonClicked(object sender)
        {
            ButtonClicked?.Invoke(sender, EventArgs.Empty);
        }
    }
}
