/*
 * Text box for inline value editing that turns one focus session into a completed or cancelled
 * event. Gaining keyboard focus selects all text and captures the mouse. While the mouse is
 * captured, a click outside the box commits the edit and the cursor switches between arrow and
 * I-beam. Enter, losing focus or an outside click raise EditingCompleted, and Escape raises
 * EditingCancelled. Both paths release capture and clear the cursor override.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Genome.AnimEditor.MVVM.Controls;

public sealed class TextEventTextBox : System.Windows.Controls.TextBox
{
    protected override void OnPreviewKeyDown(KeyEventArgs keyEventArgs)
    {
        // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt+Enter
        // still commits.
        var key = keyEventArgs.Key == Key.System ? keyEventArgs.SystemKey : keyEventArgs.Key;

        switch (key)
        {
            case Key.Return:
                StopEditing();
                Keyboard.ClearFocus();
                break;
            case Key.Escape:
                CancelEditing();
                Keyboard.ClearFocus();
                break;
        }

        // The event is never marked handled here, so the base box still receives Enter and Escape.
        base.OnPreviewKeyDown(keyEventArgs);
    }

    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseDown(e);
        if (this.IsMouseCaptured)
        {
            var mousePositionInTextBox = e.GetPosition(this);
            // While captured, the box gets clicks from anywhere, so a null hit test means the
            // click landed outside it.
            var elementUnderMouse = InputHitTest(mousePositionInTextBox);
            if (elementUnderMouse == null)
            {
                // StopEditing returns false unless an EditingCompleted handler sets ValueAccepted
                // to true.
                if(StopEditing() == false)
                {
                    //Stopping value editing failed probably because value is incorrect.
                    //So Let's prevent this event for stealing focus from text box.
                    e.Handled = true;
                }
            }
        }
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        // While captured, mouse-up is not passed on to the base text box.
        if (this.IsMouseCaptured)
        {
        }
        else
        {
            base.OnMouseUp(e);
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (this.IsMouseCaptured)
        {
            var mousePositionInTextBox = e.GetPosition(this);
            var elementUnderMouse = InputHitTest(mousePositionInTextBox);
            if(elementUnderMouse == null) //Being outside the text box - set default editing mouse cursor over all
            {
                Mouse.OverrideCursor = GetCursorOfElementUnderMouse();
            }
            else //Being inside the text box - set default text cursor
            {
                Mouse.OverrideCursor = Cursors.IBeam;
            }
        }
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Returns the arrow cursor for every position.
    /// </summary>
    private Cursor GetCursorOfElementUnderMouse()
    {
        return Cursors.Arrow;
    }

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        //Select all text after double click
        this.SelectAll();
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        StopEditing();
    }

    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnGotKeyboardFocus(e);

        this.SelectAll();
        // Capture routes outside clicks and moves to this box until StopEditing or CancelEditing
        // releases it.
        StartEditing();
    }

    private void StartEditing()
    {
        this.CaptureMouse();
    }

    private bool StopEditing()
    {
        if(this.IsMouseCaptured)
            this.ReleaseMouseCapture();

        var editingCompletedEventArgs = new EditingCompletedEventArgs();
        EditingCompleted?.Invoke(this, editingCompletedEventArgs);

        // Clears the override set in OnMouseMove so the rest of the window shows normal cursors
        // again.
        Mouse.OverrideCursor = null;

        return editingCompletedEventArgs.ValueAccepted;
    }

    private void CancelEditing()
    {
        if(this.IsMouseCaptured)
            this.ReleaseMouseCapture();

        EditingCancelled?.Invoke(this, EventArgs.Empty);

        Mouse.OverrideCursor = null;
    }

    public event EventHandler<EditingCompletedEventArgs> EditingCompleted;
    public event EventHandler EditingCancelled;

    public class EditingCompletedEventArgs : EventArgs
    {
        public bool ValueAccepted { get; set; }
    }
}
