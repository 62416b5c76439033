/*
 * A modal dialog that asks the user for text and binds its title, editable body and description to
 * itself through DataContext. Callers use the static Show, which builds the dialog with a default
 * body and blocks in ShowDialog. Show copies the edited Body to the out parameter only when the
 * dialog result is true. The submit and cancel handlers set Result and DialogResult together
 * before closing. Result starts as Cancel, so closing the window any other way reports Cancel with
 * an empty output.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BelraLor
{
    /// <summary>
    /// Interaction logic for TextInputDialog.xaml
    /// </summary>
    public partial class TextInputDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Only one layout exists, and IsVCSubmit exposes it as a bool.
        /// </summary>
        public enum ETextInputButtons
        {
            VCSubmit,
        };

        public enum ETextInputResult
        {
            Submit,
            Cancel,
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string WindowTitle
        { 
            get
            {
                return m_WindowTitle;
            }
            set
            {
                // Notifies only when the value actually changes; Body and Description follow the
                // same pattern.
                if (m_WindowTitle != value)
                {
                    m_WindowTitle = value;
                    NotifyPropertyChanged(nameof(WindowTitle));
                }
            }
        }
        private string m_WindowTitle = "Title";

        public string Body 
        { 
            get
            {
                return m_Body;
            }
            set
            {
                if (m_Body != value)
                {
                    m_Body = value;
                    NotifyPropertyChanged(nameof(Body));
                }
            }
        }
        private string m_Body = "Body";

        public string Description 
        { 
            get
            {
                return m_Description;
            }
            set
            {
                if (m_Description != value)
                {
                    m_Description = value;
                    NotifyPropertyChanged(nameof(Description));
                }
            }
        }
        private string m_Description = "Description";

        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private ETextInputButtons ButtonsType { get; set; }

        public ETextInputResult Result { get; private set; }

        public bool IsVCSubmit
        {
            get
            {
                return ButtonsType == ETextInputButtons.VCSubmit;
            }
        }

        /// <summary>
        /// Protected, so callers create instances through Show. The properties are assigned before
        /// DataContext and InitializeComponent.
        /// </summary>
        protected TextInputDialog(string title, string defaultBody, string description, ETextInputButtons buttons)
        {
            ButtonsType = buttons;
            Result = ETextInputResult.Cancel;

            WindowTitle = title;
            Body = defaultBody;
            Description = description;

            DataContext = this;
            InitializeComponent();
        }

        public static ETextInputResult Show(string title, string defaultBody, string description, ETextInputButtons buttons, out string output)
        {
            // Assigned first so the out value is defined on every path, including cancel.
            output = string.Empty;

            TextInputDialog dlg = new TextInputDialog(title, defaultBody, description, buttons);

            // ShowDialog returns a nullable bool, and true comes only from SubmitClick setting
            // DialogResult.
            if (dlg.ShowDialog() == true)
            {
                output = dlg.Body;
            }

            return dlg.Result;
        }

        private void SubmitClick(Object sender, RoutedEventArgs e)
        {
            Result = ETextInputResult.Submit;
            DialogResult = true;
            Close();
        }

        private void CancelClick(Object sender, RoutedEventArgs e)
        {
            Result = ETextInputResult.Cancel;
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The setters pass nameof explicitly, so the caller-member default is not relied on here.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
