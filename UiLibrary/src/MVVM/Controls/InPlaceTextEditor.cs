/*
 * Makes a WPF TextBox look like a label that switches to editing after a delayed request and back
 * again on Return, Escape or loss of focus. SetInEditModeWithDelay starts a timer one system
 * double-click time long; a double click inside that window stops the timer, otherwise the tick
 * enters edit mode, saves the text, and focuses and selects it. EndEditing either restores the
 * saved text or pushes it to the binding source, restores the read-only look, then raises the
 * matching event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace UiLibrary.MVVM.Controls
{
    /// <summary>
    /// Text that reads like a label and becomes editable on request. Return or losing focus
    /// completes the edit, Escape restores the text from before the edit; each raises its event.
    /// </summary>
    public class InPlaceTextEditor : TextBox
    {
        /// <summary>
        /// One-shot: the tick stops the timer before entering edit mode.
        /// </summary>
        private readonly DispatcherTimer editModeTimer;
        /// <summary>
        /// Text as it was when edit mode began; Escape writes it back.
        /// </summary>
        private string textBeforeEditing;

        public InPlaceTextEditor()
        {
            // The interval is the Windows Forms double-click time in milliseconds.
            editModeTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(System.Windows.Forms.SystemInformation.DoubleClickTime) };
            editModeTimer.Tick += (sender, args) =>
            {
                editModeTimer.Stop();
                SetInEditMode();
            };
            System.Drawing.Color textColor = UiLibrary.Styles.StyleManager.CurrentStyle.TextForeColor;
            // Alpha is dropped, so the brush is opaque; the color is read once at construction, so
            // later style changes do not reach existing editors.
            Foreground = new SolidColorBrush(Color.FromRgb(textColor.R, textColor.G, textColor.B));
            SetReadOnlyLook();
        }

        public event EventHandler EditingCompleted;

        public event EventHandler EditingCancelled;

        public bool IsInEditMode { get; private set; }

        /// <summary>
        /// Enters edit mode after a double-click time, so that a double click can still cancel it.
        /// </summary>
        public void SetInEditModeWithDelay()
        {
            editModeTimer.Stop();
            // Stopping and then starting restarts the full interval when a request is already
            // pending.
            editModeTimer.Start();
        }

        public void CancelSetInEditMode()
        {
            editModeTimer.Stop();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsInEditMode && e.Key == Key.Return)
            {
                // Marked handled so that Return and Escape go no further once they end editing.
                e.Handled = true;
                EndEditing(false);
                return;
            }
            if (IsInEditMode && e.Key == Key.Escape)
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
            // Clicking elsewhere commits the edit, the same as Return.
            if (IsInEditMode)
            {
                EndEditing(false);
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            CancelSetInEditMode();
            base.OnMouseDoubleClick(e);
        }

        private void SetInEditMode()
        {
            if (IsInEditMode)
            {
                return;
            }
            IsInEditMode = true;
            textBeforeEditing = Text;
            IsReadOnly = false;
            Focusable = true;
            BorderThickness = new Thickness(1);
            Cursor = Cursors.IBeam;
            Focus();
            Keyboard.Focus(this);
            SelectAll();
        }

        private void EndEditing(bool cancelled)
        {
            // Cleared first, so the focus loss that follows when SetReadOnlyLook turns Focusable
            // off does not end editing a second time.
            IsInEditMode = false;
            if (cancelled)
            {
                Text = textBeforeEditing;
            }
            else
            {
                // Commits the text now, since a binding with the TextBox's default LostFocus
                // trigger would not have updated yet; without a binding nothing is pushed.
                GetBindingExpression(TextProperty)?.UpdateSource();
            }
            SetReadOnlyLook();
            if (cancelled)
            {
                EditingCancelled?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                EditingCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        private void SetReadOnlyLook()
        {
            IsReadOnly = true;
            Focusable = false;
            BorderThickness = new Thickness(0);
            Background = Brushes.Transparent;
            Cursor = Cursors.Arrow;
            // Clears any selection so that no highlight stays on the label.
            Select(0, 0);
        }
    }
}
