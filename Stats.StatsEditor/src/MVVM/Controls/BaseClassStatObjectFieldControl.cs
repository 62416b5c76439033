/*
 * A WPF field control that shows a text value and, on a Ctrl+left click, runs a bound command.
 * Setting Text triggers a callback that recomputes the read-only IsEmpty dependency property, so
 * templates can react to the empty state, while the IsEmpty CLR getter reads Text directly rather
 * than that stored value. Mouse handling is a press-then-release sequence: a qualifying mouse-down
 * arms the mousePressed flag, the next mouse-up disarms it and executes the command, and leaving
 * the control disarms it without running anything.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class BaseClassStatObjectFieldControl : Control
    {
        /// <summary>
        /// Defaults to an empty string, so IsEmpty starts out true, matching its own registered
        /// default.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string),
                typeof(BaseClassStatObjectFieldControl), new UIPropertyMetadata(string.Empty, OnTextPropertyChanged));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty SelectBaseStatObjectCommandProperty =
            DependencyProperty.Register(nameof(SelectBaseStatObjectCommand), typeof(ICommand),
                typeof(BaseClassStatObjectFieldControl), new PropertyMetadata(null));

        public ICommand SelectBaseStatObjectCommand
        {
            get => (ICommand)GetValue(SelectBaseStatObjectCommandProperty);
            set => SetValue(SelectBaseStatObjectCommandProperty, value);
        }

        /// <summary>
        /// Registered read-only so that only code holding this key can write it; outside code reads
        /// it through IsEmptyProperty.
        /// </summary>
        private static readonly DependencyPropertyKey IsEmptyPropertyKey =
               DependencyProperty.RegisterReadOnly("IsEmpty", typeof(bool),
               typeof(BaseClassStatObjectFieldControl), new UIPropertyMetadata(true));
        public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

        public bool IsEmpty => string.IsNullOrEmpty((string)GetValue(TextProperty));

        /// <summary>
        /// For example, setting Text to "abc" stores false, and setting it back to null or ""
        /// stores true.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BaseClassStatObjectFieldControl)?.SetValue(IsEmptyPropertyKey, string.IsNullOrEmpty((string)e.NewValue));
        }

        private bool mousePressed = false;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The press counts only when a Ctrl key is held and the command exists and reports
                // it can run; marking the event handled then stops it from bubbling further.
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (SelectBaseStatObjectCommand?.CanExecute(null) ?? false))
                {
                    mousePressed = true;
                    e.Handled = true;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (mousePressed)
            {
                mousePressed = false;
                SelectBaseStatObjectCommand.Execute(null);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Dragging off the control between press and release cancels the click, so a later
            // mouse-up does not run the command.
            mousePressed = false;
            base.OnMouseLeave(e);
        }
    }
}
