/*
 * A WPF control that edits a Windows Forms Keys value as a key name picked from a list plus
 * separate Shift, Ctrl and Alt flags. Setting Keys splits the value into those four parts.
 * Changing any part recombines them in ResolveKey and writes the result back to Keys. The
 * resulting feedback loop stops because each setter acts only on a real change, and a dependency
 * property only raises its callback when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace EditorFramework.Editors
{
    /// <summary>
    /// Interaction logic for InputKeyEditor.xaml
    /// </summary>
    public partial class InputKeyEditorControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to Keys.None.
        /// </summary>
        public static readonly DependencyProperty KeysProperty = DependencyProperty.Register("Keys", typeof(Keys),
            typeof(InputKeyEditorControl), new PropertyMetadata(Keys.None, OnKeysChanged));

        public Keys Keys
        {
            get { return (Keys)GetValue(KeysProperty); }
            set { SetValue(KeysProperty, value); }
        }

        private static void OnKeysChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var inputEditor = sender as InputKeyEditorControl;
            if (inputEditor == null) return;

            var keyCode = (Keys)args.NewValue;
            // The KeyCode mask keeps only the key part of the value. For example, Ctrl+Shift+A
            // yields "A" with Shift and Ctrl set and Alt cleared.
            var onlyKeys = keyCode & Keys.KeyCode;
            inputEditor.SelectedInputKey = Enum.GetName(typeof(Keys), onlyKeys);
            inputEditor.ShiftModifier = (keyCode & Keys.Shift) != 0;
            inputEditor.CtrlModifier = (keyCode & Keys.Control) != 0;
            inputEditor.AltModifier = (keyCode & Keys.Alt) != 0;
        }

        public List<string> InputKeys { get; }

        public InputKeyEditorControl()
        {
            // The control is its own DataContext, so the XAML binds directly to InputKeys,
            // SelectedInputKey and the modifier flags.
            DataContext = this;
            InputKeys = new List<string>();
            // Enum.GetValues repeats a value for every name that shares it, so duplicates are
            // dropped to list each value only once, under the name that Enum.GetName returns.
            var keys = new List<Keys>((Keys[])Enum.GetValues(typeof(Keys)));
            var uniqueKeys = new List<Keys>();

            foreach (var key in keys)
            {
                if (!uniqueKeys.Contains(key))
                {
                    uniqueKeys.Add(key);
                }
            }

            foreach (var key in uniqueKeys)
            {
                // Skips values that carry modifier bits, the NoName value and the KeyCode mask
                // itself. None has value zero, passes this test and is listed.
                if ((key & Keys.Modifiers) == 0 && key != Keys.NoName && key != Keys.KeyCode)
                {
                    InputKeys.Add(Enum.GetName(typeof(Keys), key));
                }
            }

            InitializeComponent();
        }

        private string m_SelectedInputKey;
        public string SelectedInputKey
        {
            get { return m_SelectedInputKey; }
            set
            {
                if (m_SelectedInputKey != value)
                {
                    m_SelectedInputKey = value;
                    NotifyPropertyChanged();

                    ResolveKey();
                }
            }
        }

        private bool m_ShiftModifier;

        public bool ShiftModifier
        {
            get { return m_ShiftModifier; }
            set
            {
                if (m_ShiftModifier != value)
                {
                    m_ShiftModifier = value;
                    NotifyPropertyChanged();

                    ResolveKey();
                }
            }
        }

        private bool m_CtrlModifier;

        public bool CtrlModifier
        {
            get { return m_CtrlModifier; }
            set
            {
                if (m_CtrlModifier != value)
                {
                    m_CtrlModifier = value;
                    NotifyPropertyChanged();

                    ResolveKey();
                }
            }
        }

        private bool m_AltModifier;

        public bool AltModifier
        {
            get { return m_AltModifier; }
            set
            {
                if (m_AltModifier != value)
                {
                    m_AltModifier = value;
                    NotifyPropertyChanged();

                    ResolveKey();
                }
            }
        }

        /// <summary>
        /// When no key name is selected, Keys is left untouched. Otherwise the name is parsed and
        /// the checked modifiers are OR-ed in, so "F5" with Ctrl checked gives F5 | Control.
        /// </summary>
        private void ResolveKey()
        {
            if (string.IsNullOrEmpty(SelectedInputKey)) return;

            var inputKey = (Keys)Enum.Parse(typeof(Keys), SelectedInputKey);

            if (ShiftModifier) inputKey |= Keys.Shift;
            if (CtrlModifier) inputKey |= Keys.Control;
            if (AltModifier) inputKey |= Keys.Alt;

            Keys = inputKey;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
