/*
 * When disabled, this button hides its text from the base rendering and paints the saved text
 * itself in a separate colour. OnEnabledChanged moves Text into _text and blanks Text on disable,
 * then puts it back on enable. The Paint handler draws _text centred, only while disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UiLibrary.Controls
{
    [ToolboxItem(false)]
    public sealed class Button : System.Windows.Forms.Button
    {
        string _text = string.Empty;

        public Button()
        {
            // Copies ForeColor once at construction, so later ForeColor changes do not carry over.
            DisabledForeColor = ForeColor;
            Paint += OnPaint;
        }

        public Color DisabledForeColor { get; set; }

        #region Overrides

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Enabled)
            {
                Text = _text;
            }
            else
            {
                _text = Text;
                // Blanking Text stops the base class from drawing its own greyed text under the
                // custom paint.
                Text = string.Empty;
            }
            base.OnEnabledChanged(e);
        }

        void OnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            if (!Enabled)
            {
                using (Brush brush = new SolidBrush(DisabledForeColor))
                {
                    using (StringFormat stringFormat = new StringFormat()
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    })
                    {
                        paintEventArgs.Graphics.DrawString(_text, Font, brush, paintEventArgs.ClipRectangle, stringFormat);
                    }
                }
            }
        }

        #endregion
    }
}
