using System.ComponentModel;
using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// Tool strip that, with ClickThrough set, acts on the first click even while its window is not
    /// active, instead of spending that click on activating the window.
    /// </summary>
    public class GuiToolStrip : ToolStrip
    {
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        [DefaultValue(false)]
        public bool ClickThrough { get; set; }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (ClickThrough && m.Msg == WM_MOUSEACTIVATE && m.Result == (System.IntPtr)MA_ACTIVATEANDEAT)
            {
                m.Result = (System.IntPtr)MA_ACTIVATE;
            }
        }
    }
}
