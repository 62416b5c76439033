// Stand-in for the Xceed WPF Toolkit text boxes (WatermarkTextBox, AutoSelectTextBox), built on the WPF TextBox.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A text box that selects its whole text when it gets keyboard focus.</summary>
    public class AutoSelectTextBox : TextBox
    {
        public static readonly DependencyProperty AutoSelectBehaviorProperty = DependencyProperty.Register(
            "AutoSelectBehavior", typeof(AutoSelectBehavior), typeof(AutoSelectTextBox), new PropertyMetadata(AutoSelectBehavior.OnFocus));

        public AutoSelectBehavior AutoSelectBehavior
        {
            get { return (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty); }
            set { SetValue(AutoSelectBehaviorProperty, value); }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus)
                SelectAll();
        }
    }

    public enum AutoSelectBehavior
    {
        Never,
        OnFocus
    }

    /// <summary>A text box that carries a watermark for its empty state; it keeps the plain TextBox look.</summary>
    public class WatermarkTextBox : AutoSelectTextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null));

        public WatermarkTextBox()
        {
            AutoSelectBehavior = AutoSelectBehavior.Never;
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
