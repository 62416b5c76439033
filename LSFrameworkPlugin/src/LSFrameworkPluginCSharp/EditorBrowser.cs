/*
 * Shows a project browser with three tabs (load, create, save games) and records what the user
 * picked rather than acting on it. OK, a double-click or the settings button sets one of the
 * Requested flags and then DialogResult, and the caller reads these once the dialog closes.
 * Callers fill the browser by making EditorBrowserContentItem objects on RootFolder or
 * SaveGameFolder and then calling PostInitialize, which copies them into the list boxes. Deleting
 * and importing are carried out from here, through IBrowserInteractionInterface or the save-game
 * delete handler. A deleted item is dropped from both its folder and its list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LSFrameworkPluginCSharp
{
    public enum EBrowserType
    {
        EBROWSER_PROJECTS,
    }

    public enum EContentItemType
    {
        EBROWSER_CONTENT_ITEM_DEFAULT,
        EBROWSER_CONTENT_ITEM_ADDON,
        EBROWSER_CONTENT_ITEM_ADVENTURE,
    }

    /// <summary>
    /// What the browser asks of the plugin that shows it (renaming, deleting and importing).
    /// </summary>
    public interface IBrowserInteractionInterface
    {
        bool RenameLevel(string oldLevelName, string newLevelName);
        /// <summary>
        /// Returning true makes the browser drop the project from RootFolder and from the project
        /// list; false leaves both as they were.
        /// </summary>
        bool DeleteLevel(string levelName);
        /// <summary>
        /// Receives the project's folder name and the data folder two levels above it, as worked
        /// out by EditorBrowser.ImportProject.
        /// </summary>
        bool ImportProject(string projectName, string dataFolderRootPath);
    }

    /// <summary>
    /// A folder of the browser; content items add themselves to the folder they are made in.
    /// </summary>
    public class EditorBrowserFolder
    {
        /// <summary>
        /// Readonly, so the list itself is never replaced; the browser removes deleted items from
        /// it directly.
        /// </summary>
        private readonly List<EditorBrowserContentItem> m_Items = new List<EditorBrowserContentItem>();

        public List<EditorBrowserContentItem> Items
        {
            get { return m_Items; }
        }
    }

    /// <summary>
    /// One entry of the browser: a project or a save game.
    /// </summary>
    public class EditorBrowserContentItem
    {
        /// <summary>
        /// Because items register themselves here, one shows up in the browser only if it was made
        /// with one of the browser's folders before PostInitialize runs; a null folder leaves it
        /// unlisted.
        /// </summary>
        public EditorBrowserContentItem(EditorBrowserFolder folder)
        {
            if (folder != null)
                folder.Items.Add(this);
        }

        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public string ProjectType { get; set; }
        public bool IsStandardProject { get; set; }
        public EContentItemType ContentItemType { get; set; }
        public string ThumbnailPath { get; set; }
        public bool CanRename { get; set; }
        public bool CanDelete { get; set; }

        /// <summary>
        /// The list boxes display items through this: ItemName "Keep" with ProjectType "Adventure"
        /// shows as "Keep (Adventure)", and with no type just "Keep".
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(ProjectType) ? ItemName : ItemName + " (" + ProjectType + ")";
        }
    }

    /// <summary>
    /// The project browser: open an existing project or save game, or create a project from a
    /// type. The caller reads what was asked for once the dialog closes.
    /// </summary>
    public class EditorBrowser : Form
    {
        /// <summary>
        /// These values are used as tab indices, so their order must match the order in which the
        /// constructor adds the pages: load, create, save games.
        /// </summary>
        public enum EBrowserTabType
        {
            EBROWSER_LOAD,
            EBROWSER_CREATE,
            EBROWSER_SAVEGAMES,
        }

        private readonly EditorBrowserFolder m_RootFolder = new EditorBrowserFolder();
        private readonly EditorBrowserFolder m_SaveGameFolder = new EditorBrowserFolder();
        /// <summary>
        /// Optional; while it is null, the Delete key does nothing on the save-games list.
        /// </summary>
        private Action<string> m_SaveGameDeleteHandler;

        private TabControl m_Tabs;
        private ListBox m_Projects;
        private ListBox m_SaveGames;
        private TextBox m_CreateName;
        private ComboBox m_CreateTemplate;
        private Button m_BtnSettings;

        /// <summary>
        /// An empty or null title falls back to "Projects"; showSettings only decides whether the
        /// settings button is visible.
        /// </summary>
        public EditorBrowser(EBrowserType type, bool showSettings, string title)
        {
            Text = string.IsNullOrEmpty(title) ? "Projects" : title;
            ClientSize = new Size(520, 360);
            StartPosition = FormStartPosition.CenterScreen;
            // The mode lists start empty rather than null, so callers can add to them straight
            // away.
            ProjectLoadModes = new List<string>();
            ProjectTargetModes = new List<string>();

            m_Projects = new ListBox { Dock = DockStyle.Fill };
            // Double-clicks go straight to the request methods, which ignore the click when
            // nothing is selected.
            m_Projects.DoubleClick += (s, e) => RequestOpen();
            m_Projects.KeyDown += OnProjectsKeyDown;
            m_SaveGames = new ListBox { Dock = DockStyle.Fill };
            m_SaveGames.DoubleClick += (s, e) => RequestOpenSaveGame();
            m_SaveGames.KeyDown += OnSaveGamesKeyDown;
            m_CreateName = new TextBox { Dock = DockStyle.Top };
            m_CreateTemplate = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

            m_Tabs = new TabControl { Dock = DockStyle.Fill };
            TabPage load = new TabPage("Load");
            load.Controls.Add(m_Projects);
            TabPage create = new TabPage("Create");
            // Top-docked controls are laid out last-added first, so adding them in reverse order
            // puts the Name label at the top, then the name box, the Type label and the type list.
            create.Controls.Add(m_CreateTemplate);
            create.Controls.Add(new Label { Text = "Type", Dock = DockStyle.Top });
            create.Controls.Add(m_CreateName);
            create.Controls.Add(new Label { Text = "Name", Dock = DockStyle.Top });
            TabPage saveGames = new TabPage("Save games");
            saveGames.Controls.Add(m_SaveGames);
            m_Tabs.TabPages.AddRange(new TabPage[] { load, create, saveGames });

            // Right-to-left flow puts the first button added, Cancel, at the far right, followed
            // by OK, Settings and Import.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so the dialog stays open unless
            // RequestSelectedTab finds something to act on.
            Button ok = new Button { Text = "OK" };
            ok.Click += (s, e) => RequestSelectedTab();
            m_BtnSettings = new Button { Text = "Settings...", Visible = showSettings };
            // Setting DialogResult closes the dialog; the caller then sees SettingsRequested with
            // the other request flags left false.
            m_BtnSettings.Click += (s, e) => { SettingsRequested = true; DialogResult = DialogResult.OK; };
            Button import = new Button { Text = "Import..." };
            import.Click += OnImportClick;
            buttons.Controls.AddRange(new Control[] { cancel, ok, m_BtnSettings, import });
            // Escape triggers Cancel, which closes the dialog with DialogResult.Cancel and no
            // request flag set.
            CancelButton = cancel;

            // The fill-docked tabs are added before the bottom button strip, so the strip is laid
            // out first and the tabs take only the space that is left.
            Controls.Add(m_Tabs);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Needed for deleting and importing projects; while it is null, both are skipped.
        /// </summary>
        public IBrowserInteractionInterface InteractionInterface { get; set; }

        public EditorBrowserFolder RootFolder
        {
            get { return m_RootFolder; }
        }

        /// <summary>
        /// Save game items are made in this folder.
        /// </summary>
        public EditorBrowserFolder SaveGameFolder
        {
            get { return m_SaveGameFolder; }
        }

        /// <summary>
        /// Each request path sets only its own flag and then DialogResult, so after a single
        /// ShowDialog the caller can tell which action closed the dialog.
        /// </summary>
        public bool CreateRequested { get; private set; }
        public bool OpenRequested { get; private set; }
        public bool OpenSaveGameRequested { get; private set; }
        public bool SettingsRequested { get; private set; }

        /// <summary>
        /// Set only by RequestCreate; CreateTemplate is null when the type list was empty.
        /// </summary>
        public string CreateName { get; private set; }
        public string CreateTemplate { get; private set; }
        public List<string> ProjectLoadModes { get; private set; }
        public List<string> ProjectTargetModes { get; private set; }

        /// <summary>
        /// Null when nothing is selected, because of the as cast.
        /// </summary>
        public EditorBrowserContentItem SelectedContentItem
        {
            get { return m_Projects.SelectedItem as EditorBrowserContentItem; }
        }

        public EditorBrowserContentItem SelectedSaveGame
        {
            get { return m_SaveGames.SelectedItem as EditorBrowserContentItem; }
        }

        /// <summary>
        /// The handler receives the ItemName of the save game being deleted.
        /// </summary>
        public void SetSaveGameDeleteHandler(Action<string> handler)
        {
            m_SaveGameDeleteHandler = handler;
        }

        /// <summary>
        /// The project types offered on the create tab, by category.
        /// </summary>
        public void SetCreateItems(List<string> frameworkTypes, List<string> singleplayerTypes, List<string> multiplayerTypes, List<string> uncategorizedTypes)
        {
            // Each call replaces the offered types, listed in the order framework, singleplayer,
            // multiplayer, uncategorized; none of the four lists may be null, since each one is
            // enumerated.
            m_CreateTemplate.Items.Clear();
            foreach (List<string> types in new List<string>[] { frameworkTypes, singleplayerTypes, multiplayerTypes, uncategorizedTypes })
            {
                foreach (string type in types)
                    m_CreateTemplate.Items.Add(type);
            }
            // Preselects the first type, so RequestCreate gets a template even if the user never
            // touches the list.
            if (m_CreateTemplate.Items.Count > 0)
                m_CreateTemplate.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the lists from the items added to the folders.
        /// </summary>
        public void PostInitialize()
        {
            // Clearing before copying means a second call, made after more items exist, refreshes
            // the lists without duplicates.
            m_Projects.Items.Clear();
            foreach (EditorBrowserContentItem item in m_RootFolder.Items)
                m_Projects.Items.Add(item);
            m_SaveGames.Items.Clear();
            foreach (EditorBrowserContentItem item in m_SaveGameFolder.Items)
                m_SaveGames.Items.Add(item);
        }

        public void SetSelectedBrowserTab(EBrowserTabType tab)
        {
            // Relies on the enum values matching tab indices; for example, EBROWSER_SAVEGAMES is
            // 2, the third page.
            m_Tabs.SelectedIndex = (int)tab;
        }

        private void RequestSelectedTab()
        {
            // The load tab, and any other index, falls through to RequestOpen.
            if (m_Tabs.SelectedIndex == (int)EBrowserTabType.EBROWSER_CREATE)
                RequestCreate();
            else if (m_Tabs.SelectedIndex == (int)EBrowserTabType.EBROWSER_SAVEGAMES)
                RequestOpenSaveGame();
            else
                RequestOpen();
        }

        private void RequestOpen()
        {
            // With no selection, nothing is set and the dialog stays open.
            if (SelectedContentItem == null)
                return;
            OpenRequested = true;
            DialogResult = DialogResult.OK;
        }

        private void RequestOpenSaveGame()
        {
            if (SelectedSaveGame == null)
                return;
            OpenSaveGameRequested = true;
            DialogResult = DialogResult.OK;
        }

        private void RequestCreate()
        {
            // An empty name keeps the dialog open; otherwise the name is taken exactly as typed.
            if (string.IsNullOrEmpty(m_CreateName.Text))
                return;
            CreateName = m_CreateName.Text;
            CreateTemplate = m_CreateTemplate.SelectedItem as string;
            CreateRequested = true;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Asks for the folder of the project to import (its folder in the Mods folder of another
        /// data folder).
        /// </summary>
        private void OnImportClick(object sender, EventArgs e)
        {
            // Only an OK from the folder dialog leads to an import.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = "The project's folder in the Mods folder of its data folder" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ImportProject(dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Has the interaction interface import the project of the folder (Mods\Name in its data
        /// folder); false when there is no interface or the import did not happen.
        /// </summary>
        public bool ImportProject(string projectFolder)
        {
            // Returns before touching the path when either the interface or the path is missing.
            if (InteractionInterface == null || string.IsNullOrEmpty(projectFolder))
                return false;
            // Trailing separators are removed first, because with one left GetFileName would
            // return an empty name and GetDirectoryName would return the project folder itself.
            projectFolder = projectFolder.TrimEnd('\\', '/');
            // Goes two levels up from the project folder: for X\Data\Mods\Proj the data folder is
            // X\Data, and the project name passed on is Proj.
            string dataFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(projectFolder));
            return InteractionInterface.ImportProject(System.IO.Path.GetFileName(projectFolder), dataFolder);
        }

        /// <summary>
        /// Delete removes a project that may be deleted once the interaction interface has
        /// deleted it.
        /// </summary>
        private void OnProjectsKeyDown(object sender, KeyEventArgs e)
        {
            // Every condition must hold, and DeleteLevel is evaluated last, so the interface is
            // asked only about deletable, non-standard projects.
            EditorBrowserContentItem item = SelectedContentItem;
            if (e.KeyCode == Keys.Delete && item != null && item.CanDelete && !item.IsStandardProject && InteractionInterface != null && InteractionInterface.DeleteLevel(item.ItemName))
            {
                // Removing the project from the folder as well as the list keeps a later
                // PostInitialize from listing it again.
                m_RootFolder.Items.Remove(item);
                m_Projects.Items.Remove(item);
            }
        }

        private void OnSaveGamesKeyDown(object sender, KeyEventArgs e)
        {
            EditorBrowserContentItem item = SelectedSaveGame;
            // Unlike projects, no standard-project check applies and the handler returns nothing,
            // so the entry is removed once the handler has been called.
            if (e.KeyCode == Keys.Delete && item != null && item.CanDelete && m_SaveGameDeleteHandler != null)
            {
                m_SaveGameDeleteHandler(item.ItemName);
                // Dropped from the folder too, so a later PostInitialize does not list it again.
                m_SaveGameFolder.Items.Remove(item);
                m_SaveGames.Items.Remove(item);
            }
        }
    }
}
