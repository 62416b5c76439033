using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace MaterialGenerator
{
    /// <summary>
    /// Edits an opaque colour of a node in the property grid with the colour dialog.
    /// </summary>
    public class ColorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Color color = value is Color ? (Color)value : Color.White;
            Color picked;
            return PickColor(color, out picked) ? (object)picked : value;
        }

        protected virtual bool PickColor(Color color, out Color picked)
        {
            using (ColorDialog dialog = new ColorDialog { Color = color, FullOpen = true })
            {
                picked = dialog.ShowDialog() == DialogResult.OK ? Color.FromArgb(255, dialog.Color) : color;
                return picked != color;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is Color)
            {
                using (SolidBrush brush = new SolidBrush((Color)e.Value))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
    }

    /// <summary>
    /// Edits a colour with its alpha channel.
    /// </summary>
    public class ColorEditorAlpha : ColorEditor
    {
        protected override bool PickColor(Color color, out Color picked)
        {
            using (Cyotek.Windows.Forms.ColorPickerDialog dialog = new Cyotek.Windows.Forms.ColorPickerDialog { Color = color, ShowAlphaChannel = true })
            {
                picked = dialog.ShowDialog() == DialogResult.OK ? dialog.Color : color;
                return picked != color;
            }
        }
    }
}
