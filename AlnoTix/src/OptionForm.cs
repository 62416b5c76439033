/*
 * Shows a dialog with one tab per settings object, each edited in a PropertyGrid that writes
 * straight to that object. UpdateProperties fills the tabs and calls the opening hook of each
 * serializable object. OK saves through the option service and closes. On every close, OK or
 * Cancel, the closing hook runs for the same objects. Call UpdateProperties before showing the
 * form, since the tabs start empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// The preferences dialog: one tab per settings object, each edited in a property grid. OK
    /// saves all settings through the option service.
    /// </summary>
    public class OptionForm : Form
    {
        private readonly OptionService m_OptionService;
        private readonly TabControl m_Tabs;
        private readonly List<ISettingsObject> m_Settings = new List<ISettingsObject>();

        public OptionForm(OptionService optionService)
        {
            m_OptionService = optionService;

            Text = "Preferences";
            Width = 600;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;

            m_Tabs = new TabControl { Dock = DockStyle.Fill };

            // OK closes through its DialogResult and also runs OnOkClicked. Both buttons dock
            // right, and the one added last docks first, so Cancel sits at the far right with OK
            // to its left.
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            okButton.Click += OnOkClicked;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);

            // The tabs are added before the bottom panel because docking lays out the last-added
            // control first: the panel takes the bottom strip and the tabs fill what is left.
            Controls.Add(m_Tabs);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Handled on FormClosed so the closing hooks run on every way out of the dialog, not
            // only after OK.
            FormClosed += OnFormClosed;
        }

        public void UpdateProperties(List<ISettingsObject> settings)
        {
            // Tabs and list are emptied first, so a second call replaces the pages rather than
            // adding to them. The caller's list is copied, so later changes to it do not reach the
            // dialog.
            m_Tabs.TabPages.Clear();
            m_Settings.Clear();
            m_Settings.AddRange(settings);
            foreach (ISettingsObject setting in m_Settings)
            {
                (setting as ISerializableOptions)?.OptionsDialogOpening();
                TabPage page = new TabPage(setting.Name);
                page.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = setting });
                m_Tabs.TabPages.Add(page);
            }
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // Grid edits are already on the setting objects, so saving needs no copy step first.
            m_OptionService.SaveAll();
            Close();
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (ISettingsObject setting in m_Settings)
            {
                (setting as ISerializableOptions)?.OptionsDialogClosing();
            }
        }
    }
}
