using System.Windows.Forms;

namespace QuaroDex.EngineLayer.EffectEditor
{
    public static class WinFormsHelper
    {
        /// <summary>
        /// The innermost focused control inside the given one, or null when none has focus.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            if (control == null)
                return null;

            if (control.Focused)
                return control;

            foreach (Control child in control.Controls)
            {
                if (child.ContainsFocus)
                    return FindFocusedControl(child);
            }

            return null;
        }
    }
}
