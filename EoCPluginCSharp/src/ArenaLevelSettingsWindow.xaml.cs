using System.Collections.ObjectModel;
using System.Windows;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Edits a copy of a level's arena modes; the mode name column checks names against the
    /// window that is open (Instance).
    /// </summary>
    public partial class ArenaLevelSettingsWindow : Window
    {
        public static ArenaLevelSettingsWindow Instance { get; private set; }

        public ObservableCollection<ArenaLevelSetting> ArenaSettings { get; private set; }

        public ArenaLevelSettingsWindow(ArenaLevelSettingList settings)
        {
            Instance = this;
            ArenaSettings = new ObservableCollection<ArenaLevelSetting>();
            if (settings != null)
            {
                foreach (ArenaLevelSetting setting in settings)
                {
                    ArenaSettings.Add(new ArenaLevelSetting(setting));
                }
            }
            DataContext = this;
            InitializeComponent();
            Closed += (sender, e) => { if (Instance == this) Instance = null; };
        }

        /// <summary>
        /// The edited modes; modes without a name are left out.
        /// </summary>
        public ArenaLevelSettingList GetData()
        {
            ArenaLevelSettingList list = new ArenaLevelSettingList();
            foreach (ArenaLevelSetting setting in ArenaSettings)
            {
                if (!string.IsNullOrWhiteSpace(setting.ModeName))
                {
                    list.Add(setting);
                }
            }
            return list;
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
