/*
 * Hosts an editor for a JournalStringField, supplied through the bindable Field dependency
 * property, with the control serving as its own data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Journal.JournalEditor.MVVM.Controls
{
	/// <summary>
	/// Interaction logic for JournalMultiLineStringEditor.xaml
	/// </summary>
	public partial class JournalMultiLineStringEditor : UserControl
	{
		public static readonly DependencyProperty FieldProperty = DependencyProperty.Register("Field", typeof(ViewModels.Fields.JournalStringField), typeof(JournalMultiLineStringEditor), new FrameworkPropertyMetadata(null));
		public ViewModels.Fields.JournalStringField Field
		{
			get { return (ViewModels.Fields.JournalStringField)GetValue(FieldProperty); }
			set { SetValue(FieldProperty, value); }
		}

		public JournalMultiLineStringEditor()
		{
            // Set before InitializeComponent so that bindings created from the XAML resolve
            // against this control and its Field.
            DataContext = this;
			InitializeComponent();
		}
	}
}
