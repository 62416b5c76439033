/*
 * Hosts the editor for one translated-string field, exposing the field and a read-only switch as
 * dependency properties so the XAML can bind to them through the control itself.
 */
using System.Windows;
using System.Windows.Controls;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using TextBox = System.Windows.Controls.TextBox;

namespace Journal.JournalEditor.MVVM.Controls
{
    /// <summary>
    /// Interaktionslogik für JournalTranslatedStringEditor.xaml
    /// </summary>
    public partial class JournalTranslatedStringEditor : UserControl
    {
        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register(nameof(Field), typeof(JournalTranslatedStringField), typeof(JournalTranslatedStringEditor), new FrameworkPropertyMetadata(null));
        
        public JournalTranslatedStringField Field
        {
            get => (JournalTranslatedStringField) GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// Defaults to false, so the editor starts out editable.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(JournalTranslatedStringEditor), new FrameworkPropertyMetadata(false));
        public bool IsReadOnly
        {
            get => (bool) GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// DataContext is set before InitializeComponent, so bindings in the markup resolve against
        /// this control from the start.
        /// </summary>
        public JournalTranslatedStringEditor()
        {
            DataContext = this;
            InitializeComponent();
        }
        
    }
}
