/*
 * Collects combat groups into per-level buckets and shows a small confirmation dialog whose answer
 * comes back through DialogResult. The constructor fills LevelSortedGroups, makes the window its
 * own data context, then sizes and centres it before loading the markup. The OK button sets the
 * result to true, while the No button and the Escape key set it to false, and each of them closes
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Interaction logic for CombatGroupExportConfirmation.xaml
    /// </summary>
    public partial class CombatGroupExportConfirmation : Window
    {
        /// <summary>
        /// Maps each level name to its groups, in input order; groups that have no level name and
        /// no default are in no bucket.
        /// </summary>
        public Dictionary<string, List<CombatGroup>> LevelSortedGroups { get; private set; }

        public CombatGroupExportConfirmation(List<CombatGroup> groups, string defaultLevelName)
        {
            LevelSortedGroups = new Dictionary<string, List<CombatGroup>>();
            foreach (CombatGroup group in groups)
            {
                // A group's own level wins and the default fills gaps: an empty LevelName with
                // default "Town" goes under "Town", and when both are empty the group is skipped.
                string levelName = string.IsNullOrEmpty(group.Metadata.LevelName) ? defaultLevelName : group.Metadata.LevelName;
                if(string.IsNullOrEmpty(levelName))
                {
                    continue;
                }

                List<CombatGroup> groupsInLevel = null;
                // The first group seen for a level creates its list, and later groups for the same
                // level append to that same list.
                if(!LevelSortedGroups.TryGetValue(levelName, out groupsInLevel))
                {
                    groupsInLevel = new List<CombatGroup>();
                    LevelSortedGroups.Add(levelName, groupsInLevel);
                }

                groupsInLevel.Add(group);
            }

            // Bindings in the markup resolve against this window's own properties.
            this.DataContext = this;

            this.Width = 300;
            this.Height = 200;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            InitializeComponent();
            // PreviewKeyDown is a tunnelling event, so Escape cancels even when a child control
            // has focus.
            this.PreviewKeyDown += HandleEscape;
        }
        private void OkClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void NoClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void HandleEscape(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                this.DialogResult = false;
                this.Close();
            }
        }
    }
}
