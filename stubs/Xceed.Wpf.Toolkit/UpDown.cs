// Stand-in for the Xceed WPF Toolkit up/down boxes (UpDownBase, IntegerUpDown, DoubleUpDown), built on the WPF TextBox.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// A text box holding a typed Value: typed text is parsed into Value when Enter is pressed or
    /// focus leaves, Up and Down step the value, and Value changes rewrite the text.
    /// </summary>
    public abstract class UpDownBase<T> : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool m_SyncingText;

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (UpDownBase<T>)d;
            box.m_SyncingText = true;
            box.Text = box.ConvertValueToText((T)e.NewValue);
            box.m_SyncingText = false;
        }

        protected abstract T ConvertTextToValue(string text);

        protected abstract string ConvertValueToText(T value);

        protected abstract T Step(T value, int direction);

        private void CommitText()
        {
            if (!m_SyncingText)
                Value = ConvertTextToValue(Text);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                CommitText();
                Value = Step(Value, e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                CommitText();
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            CommitText();
            base.OnLostKeyboardFocus(e);
        }
    }
}

namespace Xceed.Wpf.Toolkit
{
    using Xceed.Wpf.Toolkit.Primitives;

    public class IntegerUpDown : UpDownBase<int?>
    {
        protected override int? ConvertTextToValue(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value) ? value : (string.IsNullOrWhiteSpace(text) ? (int?)null : Value);
        }

        protected override string ConvertValueToText(int? value)
        {
            return value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// Steps by exactly one with no Increment, Minimum or Maximum, unlike the toolkit's up/down
        /// controls. From null the result is 1 or -1, and at int.MaxValue the sum wraps to
        /// int.MinValue instead of stopping at a maximum.
        /// </summary>
        protected override int? Step(int? value, int direction)
        {
            return (value ?? 0) + direction;
        }
    }

    public class DoubleUpDown : UpDownBase<double?>
    {
        protected override double? ConvertTextToValue(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : (string.IsNullOrWhiteSpace(text) ? (double?)null : Value);
        }

        protected override string ConvertValueToText(double? value)
        {
            return value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// A null value steps to 1.0 or -1.0 here, with no Increment or range clamping.
        /// </summary>
        protected override double? Step(double? value, int direction)
        {
            return (value ?? 0d) + direction;
        }
    }
}
