/*
 * Raises EditingCompleted or EditingCancelled at most once per edit, and only after the text
 * changed while the box had keyboard focus.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace GraphLibrary.MVVM.Controls
{
    /// <summary>
    /// Text box for values in graph items: Return or losing focus completes the edit, Escape
    /// cancels it; each raises its event.
    /// </summary>
    public class AcceptTextBox : TextBox
    {
        /// <summary>
        /// Set on each text change to whether the box has keyboard focus, so text set from code
        /// while unfocused never counts as an edit.
        /// </summary>
        private bool isEditing;

        public event EventHandler EditingCompleted;

        public event EventHandler EditingCancelled;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            isEditing = IsKeyboardFocused;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return and Escape are marked handled and are not passed to the base TextBox.
                e.Handled = true;
                EndEditing(false);
                return;
            }
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                EndEditing(true);
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EndEditing(false);
        }

        private void EndEditing(bool cancelled)
        {
            if (!isEditing)
            {
                return;
            }
            // Cleared before the event is raised, so the focus loss that often follows Return, or
            // one a handler causes, finds no edit and raises nothing more.
            isEditing = false;
            if (cancelled)
            {
                EditingCancelled?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                EditingCompleted?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
