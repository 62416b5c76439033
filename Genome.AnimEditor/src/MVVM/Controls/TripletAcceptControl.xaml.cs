/*
 * Edits a three-component float value through three TextEventTextBox fields and reports one accept
 * or cancel for the whole group. X, Y and Z are dependency properties, and a change to any one
 * rewrites all three box texts through Update. GlobalizationHelper.NumberFormatInfo is used for
 * both formatting and parsing. When any box completes an edit, all three texts are parsed, changed
 * values are written back with SetCurrentValue and EditingCompleted fires once. A cancel in any
 * box restores the texts and fires EditingCancelled.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GraphLibrary.MVVM.Controls;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.Controls
{
    /// <summary>
    /// Interaction logic for TripletAcceptControl.xaml
    /// </summary>
    public partial class TripletAcceptControl : UserControl
    {
        public event EventHandler EditingCompleted;
        public event EventHandler EditingCancelled;

        /// <summary>
        /// Defaults to 0. X, Y and Z share one change callback, so every change refreshes all three
        /// texts.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(Single), typeof(TripletAcceptControl),
                                        new PropertyMetadata(0f, ValuePropertyChangedCallback));
        
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(Single), typeof(TripletAcceptControl),
                                        new PropertyMetadata(0f, ValuePropertyChangedCallback));

        public static readonly DependencyProperty ZProperty =
            DependencyProperty.Register("Z", typeof(Single), typeof(TripletAcceptControl),
                                        new PropertyMetadata(0f, ValuePropertyChangedCallback));

        private static void ValuePropertyChangedCallback(DependencyObject dependencyObject,
                                                         DependencyPropertyChangedEventArgs
                                                             dependencyPropertyChangedEventArgs)
        {
            var instance = (TripletAcceptControl)dependencyObject;
            instance.Update();
        }

        private void Update()
        {
            FirstTextBox.Text = X.ToString(GlobalizationHelper.NumberFormatInfo);
            SecondTextBox.Text = Y.ToString(GlobalizationHelper.NumberFormatInfo);
            ThirdTextBox.Text = Z.ToString(GlobalizationHelper.NumberFormatInfo);
        }

        public float X
        {
            get { return (float)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public float Y
        {
            get { return (float)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public float Z
        {
            get { return (float)GetValue(ZProperty); }
            set { SetValue(ZProperty, value); }
        }

        /// <summary>
        /// Update runs right after InitializeComponent because the boxes exist only from then on,
        /// and default values never fire the change callback.
        /// </summary>
        public TripletAcceptControl()
        {
            InitializeComponent();
            Update();

            //Subscribe on text boxes editing complete (single accept control event is fired)
            FirstTextBox.EditingCompleted += TextBoxOnEditingCompleted;
            SecondTextBox.EditingCompleted += TextBoxOnEditingCompleted;
            ThirdTextBox.EditingCompleted += TextBoxOnEditingCompleted;

            //Subscribe on text boxes editing cancel (single accept control event is fired)
            FirstTextBox.EditingCancelled += TextBoxOnEditingCancelled;
            SecondTextBox.EditingCancelled += TextBoxOnEditingCancelled;
            ThirdTextBox.EditingCancelled += TextBoxOnEditingCancelled;
        }

        private void TextBoxOnEditingCompleted(object sender, EventArgs eventArgs)
        {
            // Each box is parsed on its own, so one bad text does not reject the other two.
            Single firstValue;
            // Text that does not parse keeps the stored value of that component.
            if (!Single.TryParse(FirstTextBox.Text, NumberStyles.Any, GlobalizationHelper.NumberFormatInfo, out firstValue)) firstValue = X;

            Single secondValue;
            if (!Single.TryParse(SecondTextBox.Text, NumberStyles.Any, GlobalizationHelper.NumberFormatInfo, out secondValue)) secondValue = Y;

            Single thirdValue;
            if (!Single.TryParse(ThirdTextBox.Text, NumberStyles.Any, GlobalizationHelper.NumberFormatInfo, out thirdValue)) thirdValue = Z;

            // Example: X is 1 and the first box holds "1.5", so firstValue is 1.5, the test passes
            // and all three are set; if every box parses back to its stored value, no event fires.
            if(X.Equals(firstValue) == false || Y.Equals(secondValue) == false || Z.Equals(thirdValue) == false) //something changed
            {
                // All three texts are parsed above before any set, because each SetCurrentValue
                // fires the callback and Update overwrites every box. SetCurrentValue leaves any
                // binding on the property in place.
                SetCurrentValue(XProperty, firstValue);
                SetCurrentValue(YProperty, secondValue);
                SetCurrentValue(ZProperty, thirdValue);
                EditingCompleted?.Invoke(this, EventArgs.Empty);
            }

            // Runs even when nothing changed, so unparsable or differently written text is reset
            // to the formatted stored value.
            Update();
        }

        private void TextBoxOnEditingCancelled(object sender, EventArgs eventArgs)
        {
            // Restores the box text from the stored values, then forwards the cancel.
            Update();
            EditingCancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
