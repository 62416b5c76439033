/*
 * Tool strip version of the Windows Forms help button. It has the same constructor check, the same
 * icon and the same click lookup of the location key in HelpManager's container. The URL is
 * started only when the key is present.
 */
using System;
using System.Windows.Forms;

namespace WikiHelpPlugin.Controls.WinForms
{
    public class WikiHelpToolStripButton : ToolStripButton
    {
        #region Constructors

        public WikiHelpToolStripButton(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                throw new NullReferenceException(string.Format("Cannot create {0} with empty location", nameof(WikiHelpToolStripButton)));
            }

            this.location = location;
            
            Click += OnClick;
            Image = Properties.Resources.HelpIcon;
        }

        #endregion

        #region Private Members

        private void OnClick(object sender, EventArgs e)
        {
            // Missing keys are ignored silently, so a button whose location is absent from the
            // loaded file has no effect.
            if (HelpManager.Instance.Container.Items.ContainsKey(location))
            {
                System.Diagnostics.Process.Start(HelpManager.Instance.Container.Items[location].Url);
            }
        }

        private readonly string location;

        #endregion
    }
}
