/*
 * WPF help button whose location comes from a dependency property. The location can be set in XAML
 * or by binding after construction, instead of being fixed by a constructor argument.
 */
using System.Windows;
using System.Windows.Controls;

namespace WikiHelpPlugin.Controls.Wpf
{
    public class WikiHelpButton : Button
    {
        #region Constructors

        public WikiHelpButton()
        {
            Click += (sender, args) =>
            {
                // Location defaults to an empty string and may change at any time, so it is
                // checked on every click rather than once; empty or unknown keys do nothing.
                if (!string.IsNullOrEmpty(Location) && HelpManager.Instance.Container.Items.ContainsKey(Location))
                {
                    System.Diagnostics.Process.Start(HelpManager.Instance.Container.Items[Location].Url);    
                }
            };
        }

        #endregion

        #region Public Functions

        public string Location
        {
            get { return (string) GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Registered under the name "Location" to match the CLR wrapper, which reads and writes
        /// through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", 
            typeof(string), typeof(WikiHelpButton), new PropertyMetadata(string.Empty));

        #endregion
    }
}
