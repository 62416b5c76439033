/*
 * View model for a tool button that exposes the help action as a command. The location key is
 * fixed at construction, the help icon is set as the image source, and running the command opens
 * the URL loaded for that key.
 */
using System;
using EditorFramework.MVVM.ViewModels;
using BelraLor.Commands;

namespace WikiHelpPlugin.Controls.Wpf
{
    public class WikiHelpButtonViewModel : ToolButtonViewModel
    {
        #region Constructors

        public WikiHelpButtonViewModel(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                throw new NullReferenceException(string.Format("Cannot create {0} with empty location", nameof(WikiHelpButtonViewModel)));
            }

            m_Location = location;
            
            // The command parameter is ignored; every run performs the same lookup against the
            // current container contents.
            Command = new DelegateCommand((a) =>
            {
                OpenHelp();
            });

            SetImageSource(Properties.Resources.HelpIcon);
        }

        #endregion

        #region Private Members
        
        private void OpenHelp()
        {
            // Nothing happens when the key has no entry, for example before HelpManager.Load has
            // run.
            if (HelpManager.Instance.Container.Items.ContainsKey(m_Location))
            {
                System.Diagnostics.Process.Start(HelpManager.Instance.Container.Items[m_Location].Url);
            }
        }

        private readonly string m_Location;

        #endregion
    }
}
