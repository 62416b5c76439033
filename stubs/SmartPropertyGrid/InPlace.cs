// Stand-in for VisualHint SmartPropertyGrid: the interfaces of in-place editing controls.
// Written from the callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    public enum ScrollValueOnDoubleClickSource
    {
        GRID,
        EXTERNAL,
        DoubleClick
    }

    /// <summary>A control that edits a property's value inside the grid.</summary>
    public interface IInPlaceControl
    {
        bool RealtimeChange { get; set; }
        PropertyEnumerator OwnerPropertyEnumerator { get; set; }
        TextBox TextBox { get; }
        void OnF4();
        bool OnParentKeyDown(KeyEventArgs e);
        void RepositionChildren();
        bool GoToNextPropertyOnTab(bool forward);
        bool ScrollValueOnDoubleClick(bool forward, ScrollValueOnDoubleClickSource source);
        Control GetDropDownContainer();
    }

    /// <summary>The content of a drop-down editor (a list, a calendar, ...).</summary>
    public interface IDropDownContent
    {
        void InitializeContent(PropertyEnumerator propEnum, string currentValue, object valueKey);
        int GetSelectedIndex();
        object GetValue();
        bool HasToBeClosedOnClick();
    }

    /// <summary>Why a drop-down closed: whether its value is to be taken, and who takes focus.</summary>
    public class DropDownContentClosedEventArgs : EventArgs
    {
        public DropDownContentClosedEventArgs(bool toBeValidated, Control wndTakingFocus)
        {
            ToBeValidated = toBeValidated;
            WndTakingFocus = wndTakingFocus;
        }

        public bool ToBeValidated { get; }
        public Control WndTakingFocus { get; }
    }

    /// <summary>Told about mouse clicks anywhere while a drop-down is open.</summary>
    public interface IMouseHookListener
    {
        bool OnListenMouseHook(Control control, uint message, Point pt, uint hitTest);
    }
}

namespace VisualHint.SmartPropertyGrid.InplaceCtrls
{
    /// <summary>In-place control that edits through a UITypeEditor.</summary>
    public class PropInPlaceUITypeEditor : Control
    {
        /// <summary>The form that holds a drop-down editor.</summary>
        public class DropDownForm : Form
        {
            public DropDownForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
            }
        }
    }
}
