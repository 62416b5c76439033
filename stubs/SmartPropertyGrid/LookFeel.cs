// Stand-in for VisualHint SmartPropertyGrid: looks (how a value is drawn), feels (how it is
// edited), the draw manager and the text helpers. Written from the callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Draws a property value. Set on a PropertyValue by PropertyLookAttribute.</summary>
    public class PropertyLook
    {
        /// <summary>When true, a read-only property gets no in-place control.</summary>
        protected bool mNoFeelForReadOnly;

        public PropertyLook()
        {
        }

        public PropertyValue Value { get; set; }

        /// <summary>Lets the look set the row's HeightMultiplier; one line by default.</summary>
        public virtual void ControlHeightMultiplier()
        {
        }
    }

    public class PropertyCheckboxLook : PropertyLook { }
    public class PropertyBooleanLook : PropertyLook { }
    public class PropertyFilterLook : PropertyLook { }
    public class PropertyDateTimeLook : PropertyLook { }
    public class PropertyHashtableLook : PropertyLook { }
    public class PropertyComboLook : PropertyLook { }
    public class PropertyEditBoxLook : PropertyLook { }
    public class PropertyFlagsLook : PropertyLook { }
    public class PropertyHyperLinkLook : PropertyLook { }
    public class PropertyImageLook : PropertyLook { }
    public class PropertyMultiColumnLook : PropertyLook { }
    public class PropertyMultiLineLook : PropertyLook { }
    public class PropertyNumericLook : PropertyLook { }
    public class PropertySpinBoxLook : PropertyLook { }

    /// <summary>
    /// Edits a property value with an in-place control. Feels are registered on the grid by name
    /// (RegisterFeel) and picked by PropertyFeelAttribute.
    /// </summary>
    public class PropertyFeel
    {
        internal const string FeelButton = "button";

        /// <summary>The one in-place control of this feel, created on first use.</summary>
        protected Control mInPlaceCtrl;

        /// <summary>The window the in-place control lives in.</summary>
        protected object mParentWnd;

        readonly PropertyGrid _grid;

        public PropertyFeel(PropertyGrid grid)
        {
            _grid = grid;
            mParentWnd = grid?.InPlaceHost;
        }

        /// <summary>Shows the in-place control over valueRect for propEnum and returns it.</summary>
        public virtual Control ShowControl(Rectangle valueRect, PropertyEnumerator propEnum)
        {
            if (mInPlaceCtrl == null)
                return null;
            if (mInPlaceCtrl is IInPlaceControl ipc && ipc.OwnerPropertyEnumerator != propEnum)
                ipc.OwnerPropertyEnumerator = propEnum;
            MoveControl(valueRect, propEnum);
            if (!mInPlaceCtrl.Visible)
            {
                mInPlaceCtrl.Visible = true;
                _grid.RaiseInPlaceCtrlVisible(new InPlaceCtrlVisibleEventArgs(propEnum, mInPlaceCtrl));
            }
            return mInPlaceCtrl;
        }

        public virtual void MoveControl(Rectangle valueRect, PropertyEnumerator propEnum)
        {
            if (mInPlaceCtrl != null && mInPlaceCtrl.Bounds != valueRect)
                mInPlaceCtrl.Bounds = valueRect;
        }

        internal void HideControl()
        {
            if (mInPlaceCtrl != null && mInPlaceCtrl.Visible)
            {
                PropertyEnumerator pe = (mInPlaceCtrl as IInPlaceControl)?.OwnerPropertyEnumerator;
                mInPlaceCtrl.Visible = false;
                _grid.RaiseInPlaceCtrlHidden(new InPlaceCtrlVisibleEventArgs(pe, mInPlaceCtrl));
            }
        }

        /// <summary>Called by feels after they created their control, before showing it.</summary>
        protected void NotifyInPlaceControlCreated(PropertyEnumerator propEnum)
        {
            if (mInPlaceCtrl is IInPlaceControl ipc)
                ipc.RealtimeChange = true;
        }
    }

    /// <summary>Draws the parts of the grid; subclasses change single parts.</summary>
    public class CustomDrawManager
    {
        public virtual void DrawGridNonClientArea(Graphics graphics, Rectangle rect)
        {
        }

        public virtual void DrawPropertyValueBackground(Graphics graphics, Rectangle rect, PropertyEnumerator propEnum, PropertyValue.DrawValueIn drawIn)
        {
            PropertyValue v = propEnum.Property.Value;
            Color back = v != null && !v.BackColor.IsEmpty ? v.BackColor : propEnum.Property.ParentGrid.PropertyValueBackColor;
            using (SolidBrush b = new SolidBrush(back))
                graphics.FillRectangle(b, rect);
        }

        public virtual void DrawButton(Graphics graphics, Control control, Rectangle rect, bool pressed, bool mouseOver, PropertyValue.DrawValueIn drawIn)
        {
            ButtonRenderer.DrawButton(graphics, rect, pressed ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed
                : mouseOver ? System.Windows.Forms.VisualStyles.PushButtonState.Hot : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
        }

        public virtual Color GetButtonTextColor() => SystemColors.ControlText;

        public virtual void DrawDropDownButton(Graphics graphics, Control control, bool enabled, Rectangle rect, bool pressed, bool mouseOver, PropertyValue.DrawValueIn drawIn)
        {
            if (enabled)
                ComboBoxRenderer.DrawDropDownButton(graphics, rect, pressed ? System.Windows.Forms.VisualStyles.ComboBoxState.Pressed
                    : mouseOver ? System.Windows.Forms.VisualStyles.ComboBoxState.Hot : System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
            else
                ComboBoxRenderer.DrawDropDownButton(graphics, rect, System.Windows.Forms.VisualStyles.ComboBoxState.Disabled);
        }
    }

    public class DotnetDrawManager : CustomDrawManager { }

    /// <summary>
    /// Text measuring and drawing helpers, and managed versions of the few window messages the
    /// in-place controls send (this grid runs where no user32 exists).
    /// </summary>
    public static class Win32Calls
    {
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct TEXTMETRIC
        {
            public int tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth, tmMaxCharWidth;
        }

        const int WM_CHAR = 0x102, EM_GETMARGINS = 0xD4, EM_SETMARGINS = 0xD3, GWL_HWNDPARENT = -8, SW_HIDE = 0;

        /// <summary>
        /// Unlike GDI's GetTextMetrics, which reports the font's own metrics, this stub works
        /// ascent and descent out from the font family's design units and fills tmMaxCharWidth with
        /// the width of "W" rather than the widest glyph. It never sets tmInternalLeading, so that
        /// field keeps whatever the caller passed in.
        /// </summary>
        public static void GetTextMetrics(Graphics graphics, Font font, ref TEXTMETRIC tm)
        {
            FontFamily ff = font.FontFamily;
            float scale = font.Size / ff.GetEmHeight(font.Style) * graphics.DpiY / 72f;
            if (font.Unit == GraphicsUnit.Pixel)
                scale = font.Size / ff.GetEmHeight(font.Style);
            tm.tmAscent = (int)Math.Round(ff.GetCellAscent(font.Style) * scale);
            tm.tmDescent = (int)Math.Round(ff.GetCellDescent(font.Style) * scale);
            tm.tmHeight = tm.tmAscent + tm.tmDescent;
            tm.tmExternalLeading = Math.Max(0, font.Height - tm.tmHeight);
            Size x = GetTextExtent(graphics, "x", font);
            Size w = GetTextExtent(graphics, "W", font);
            tm.tmAveCharWidth = x.Width;
            tm.tmMaxCharWidth = w.Width;
        }

        public static int LoWord(int value) => value & 0xFFFF;
        public static int LoWord(IntPtr value) => LoWord(unchecked((int)value.ToInt64()));
        public static int HiWord(int value) => (value >> 16) & 0xFFFF;
        public static int HiWord(IntPtr value) => HiWord(unchecked((int)value.ToInt64()));
        public static int MakeLong(int low, int high) => (high << 16) | (low & 0xFFFF);

        /// <summary>Handles the edit box margins message; other messages return zero.</summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control c = Control.FromHandle(hWnd);
            if (c is TextBoxBase tb)
            {
                if (msg == EM_GETMARGINS)
                    return (IntPtr)MakeLong(tb.Margin.Left, tb.Margin.Right);
                // Win32 uses the EC_LEFTMARGIN and EC_RIGHTMARGIN bits of wParam to choose which
                // margins change, and sets the space between the text and the edit border. This
                // stub ignores wParam, always sets both sides from lParam, and writes them to
                // Control.Margin, which is layout space outside the control and does not move the
                // text.
                if (msg == EM_SETMARGINS)
                {
                    int v = unchecked((int)lParam.ToInt64());
                    tb.Margin = new Padding(LoWord(v), tb.Margin.Top, HiWord(v), tb.Margin.Bottom);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>Delivers a typed character to a text box.</summary>
        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control c = Control.FromHandle(hWnd);
            if (msg == WM_CHAR && c is TextBoxBase tb)
            {
                char ch = (char)wParam.ToInt64();
                tb.BeginInvoke(new Action(() =>
                {
                    if (ch == '\b')
                    {
                        if (tb.SelectionLength == 0 && tb.SelectionStart > 0)
                        {
                            tb.SelectionStart--;
                            tb.SelectionLength = 1;
                        }
                        tb.SelectedText = "";
                    }
                    else if (!char.IsControl(ch) && !tb.ReadOnly)
                    {
                        tb.SelectedText = ch.ToString();
                    }
                }));
                return true;
            }
            return c != null;
        }

        /// <summary>Only the owner (GWL_HWNDPARENT) of a form can be set.</summary>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr value)
        {
            if (index == GWL_HWNDPARENT && Control.FromHandle(hWnd) is Form f)
            {
                Form old = f.Owner;
                Form owner = Control.FromHandle(value)?.FindForm();
                if (owner != f)
                    f.Owner = owner;
                return old?.Handle ?? IntPtr.Zero;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Win32 has many SW_ commands, such as minimize, maximize and restore. Here every value
        /// other than SW_HIDE only sets Visible to true. The result is the previous visibility,
        /// which matches Win32.
        /// </summary>
        public static bool ShowWindow(System.Runtime.InteropServices.HandleRef hWnd, int cmdShow)
        {
            Control c = Control.FromHandle(hWnd.Handle);
            if (c == null)
                return false;
            bool was = c.Visible;
            c.Visible = cmdShow != SW_HIDE;
            return was;
        }

        /// <summary>The area to repaint; here the whole client area.</summary>
        public static bool GetUpdateRect(IntPtr hWnd, out RECT rect, bool erase)
        {
            Control c = Control.FromHandle(hWnd);
            Rectangle r = c?.ClientRectangle ?? Rectangle.Empty;
            rect = new RECT { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
            return !r.IsEmpty;
        }

        const int DT_CENTER = 0x1, DT_RIGHT = 0x2, DT_VCENTER = 0x4, DT_SINGLELINE = 0x20, DT_NOPREFIX = 0x800, DT_END_ELLIPSIS = 0x8000, DT_RTLREADING = 0x20000;

        public static Size GetTextExtent(Graphics graphics, string text, Font font)
        {
            return TextRenderer.MeasureText(graphics, text ?? "", font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }

        /// <summary>Draws text with DrawText-style DT_ flags.</summary>
        public static void DrawText(Graphics graphics, string text, ref Rectangle rect, Font font, Color color, int flags)
        {
            TextFormatFlags f = TextFormatFlags.Default;
            if ((flags & DT_CENTER) != 0) f |= TextFormatFlags.HorizontalCenter;
            if ((flags & DT_RIGHT) != 0) f |= TextFormatFlags.Right;
            if ((flags & DT_VCENTER) != 0) f |= TextFormatFlags.VerticalCenter;
            if ((flags & DT_SINGLELINE) != 0) f |= TextFormatFlags.SingleLine;
            if ((flags & DT_NOPREFIX) != 0) f |= TextFormatFlags.NoPrefix;
            if ((flags & DT_END_ELLIPSIS) != 0) f |= TextFormatFlags.EndEllipsis;
            if ((flags & DT_RTLREADING) != 0) f |= TextFormatFlags.RightToLeft;
            TextRenderer.DrawText(graphics, text ?? "", font, rect, color, f);
        }
    }
}
