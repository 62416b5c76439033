// Stand-in for the Cyotek ColorPicker library: the colour picking dialog, shown through the
// standard WinForms colour dialog. Written from the editor's callers.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    public class ColorPickerDialog : Component
    {
        /// <summary>The colour shown first, and the one picked after OK.</summary>
        public Color Color { get; set; } = Color.Black;

        /// <summary>The colour before editing; offered among the custom colours so it can be picked back.</summary>
        public Color OldColor { get; set; } = Color.Empty;

        /// <summary>When true the alpha of Color is kept; the standard dialog picks opaque colours.</summary>
        public bool ShowAlphaChannel { get; set; } = true;

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (ColorDialog dialog = new ColorDialog { FullOpen = true, AnyColor = true, Color = Color.FromArgb(255, Color) })
            {
                if (!OldColor.IsEmpty)
                    dialog.CustomColors = new[] { ColorTranslator.ToWin32(OldColor) };
                DialogResult result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    Color = Color.FromArgb(ShowAlphaChannel ? Color.A : 255, dialog.Color);
                return result;
            }
        }
    }
}
