/*
 * Adds Project menu entries to the tool's menu bar when the plugin starts, and handles their
 * clicks. One entry loads the active mod's settings and shows them in a form, offering the mod's
 * level folders as choices. An "Open Folder..." submenu opens one of four game data folders,
 * chosen by the enum value stored in the clicked item's Tag. A private helper copies a thumbnail
 * image to a file or folder, with size and checkout checks and warnings through the message
 * service. Disposal follows the standard pattern, with the finalizer taking the non-disposing
 * path.
 */
using EoCPluginCSharp;
using BelraLor;
using BelraLor.IO;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class ProjectPlugin : IEoCPlugin, IDisposable
    {
        // ==========================================
        //  Stuff

        MScriptList                 m_ScriptList = null;

        #region Constructors
        public ProjectPlugin()
        {

        }
        #endregion Constructors

        #region Overrides

        ~ProjectPlugin()
        {
            // Finalizer path: passing false skips ReleaseManagedResources, since other managed
            // objects may already be finalized.
            Dispose(false);
        }

        // IStandardPlugin OVERRIDES:
        public override bool Init()
        {
            // Clears the script list so each initialisation starts without one.
            m_ScriptList = null;

            return true;
        }
        public override bool Start()
        {
            MenuBarService service = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();

            // Without a menu bar service, no entries are added, yet Start still reports success.
            if ( service != null )
            {
                // A separator is inserted in the Project menu before the settings entry, and
                // another is appended before the folder submenu.
                service.InsertSeperator("Project");

                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Name = "Project Settings...";
                item.Text = "Project Settings...";
                item.ShortcutKeys = Keys.Control | Keys.P; // use 'P' to remain consistent with the Editor version...
                item.ShowShortcutKeys = true;
                item.Click += OpenSettings;
                service.InsertSubMenuItem("Project", item);

				ToolStripMenuItem openModsFolderItem = new ToolStripMenuItem();
				openModsFolderItem.Name = "OpenModsFolder";
				openModsFolderItem.Text = "Open game data folder (Data/Mods/)";
				// The Tag carries the folder choice that OnOpenFolderClick reads back, so all four
				// items share one handler.
				openModsFolderItem.Tag = EProjectFolder.Mods;
				openModsFolderItem.Click += OnOpenFolderClick;

				ToolStripMenuItem openPublicFolderItem = new ToolStripMenuItem();
				openPublicFolderItem.Name = "OpenPublicFolder";
				openPublicFolderItem.Text = "Open resource data folder (Data/Public/)";
				openPublicFolderItem.Tag = EProjectFolder.Public;
				openPublicFolderItem.Click += OnOpenFolderClick;

				ToolStripMenuItem openEditorFolderItem = new ToolStripMenuItem();
				openEditorFolderItem.Name = "OpenEditorFolder";
				openEditorFolderItem.Text = "Open editor data folder (Data/Editor/Mods/)";
				openEditorFolderItem.Tag = EProjectFolder.Editor;
				openEditorFolderItem.Click += OnOpenFolderClick;

				ToolStripMenuItem openProjectFolderItem = new ToolStripMenuItem();
				openProjectFolderItem.Name = "OpenProjectFolder";
				openProjectFolderItem.Text = "Open project data folder (Data/Projects/)";
				openProjectFolderItem.Tag = EProjectFolder.Projects;
				openProjectFolderItem.Click += OnOpenFolderClick;

				ToolStripMenuItem openFolderItem = new ToolStripMenuItem();
				openFolderItem.Name = "OpenFolder";
				openFolderItem.Text = "Open Folder...";
				openFolderItem.DropDownItems.Add(openModsFolderItem);
				openFolderItem.DropDownItems.Add(openPublicFolderItem);
				openFolderItem.DropDownItems.Add(openEditorFolderItem);
				openFolderItem.DropDownItems.Add(openProjectFolderItem);
				service.AddSeperator("Project");
				service.AddSubMenuItem("Project", openFolderItem);
			}

			// Returns true whether or not the menu entries were added.
			return true;
        }
        public override bool Stop()
        {
            return true;
        }
        #endregion Overrides

		#region Functions
		
		/// <summary>
		/// Only the folder menu items use these values; OnOpenFolderClick maps each one to a
		/// subfolder of the game data path.
		/// </summary>
		private enum EProjectFolder
		{
            Editor = 0,
            Mods = 1,
            Projects = 2,
            Public = 3
        }

        /// <summary>
        /// Shows the settings of the active mod, offering its levels as startup and menu level.
        /// </summary>
        private void OpenSettings(object sender, EventArgs e)
        {
            ModBackend backend = ModBackend.Instance;
            // If no current mod settings can be loaded, the user gets a message and no form opens.
            if (!backend.LoadCurrentModSettings())
            {
                MessageBox.Show("No project is loaded.", "Project Settings");
                return;
            }
            List<string> levels = new List<string>();
            string levelFolder = System.IO.Path.Combine(backend.GetModFolder(), "Levels");
            if (System.IO.Directory.Exists(levelFolder))
            {
                // Each subdirectory name under Levels becomes a choice; for example Levels/Arena
                // and Levels/Town give "Arena" and "Town". A missing Levels folder leaves the list
                // empty.
                foreach (string level in System.IO.Directory.GetDirectories(levelFolder))
                {
                    levels.Add(System.IO.Path.GetFileName(level));
                }
            }
            ModSettingsForm form = new ModSettingsForm();
            // The startup list gets its own copy, so the two lists given to the form are separate
            // instances.
            form.SetAvailableStartupLevels(new List<string>(levels));
            form.SetAvailableMenuLevels(levels);
            form.SetModSettings(backend.ActiveSettings);
            // Shown without blocking, with the main form as owner.
            form.Show(ToolFramework.Instance.MainForm);
        }

        /// <summary>
        /// Opens the chosen data folder (the menu item's Tag) in the file browser.
        /// </summary>
        private void OnOpenFolderClick(object sender, EventArgs e)
        {
            EProjectFolder folder = (EProjectFolder)((ToolStripItem)sender).Tag;
            // Mods, Public and Editor map to "Mods", "Public" and "Editor/Mods"; any other Tag
            // value, Projects included, falls through to "Projects".
            string subFolder = folder == EProjectFolder.Mods ? "Mods" : folder == EProjectFolder.Public ? "Public" : folder == EProjectFolder.Editor ? "Editor/Mods" : "Projects";
            string path = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, subFolder);
            // A folder that does not exist is ignored silently; an existing one is opened through
            // the shell.
            if (System.IO.Directory.Exists(path))
            {
                System.Diagnostics.Process.Start(path);
            }
        }

        private void MoveThumbnail(string from, string to)
        {
			Path path = from;
			if (File.Exists(path))
			{
			    BelraLor.IO.FileInfo source = new BelraLor.IO.FileInfo(path);
			    // The limit is in bytes, and the check is inclusive: a file of exactly 1,000,000
			    // bytes is rejected.
			    if (source.Length >= 1000000)
			    {
			        System.Windows.MessageBox.Show("Thumbnail must be smaller than 1 MB in size!");
			        return;
			    }

			    IMessageService ms = ToolFramework.Instance.MessageService;

			    try
			    {
			        BelraLor.IO.FileInfo target = new BelraLor.IO.FileInfo((Path)to);
			        if (target.Exists)
					{
						// The types count as the same when the target's extension starts with the
						// source's, ignoring case; for example ".PNG" and ".png" match.
						if (target.Extension.IndexOf(source.Extension, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// If both old and new thumbnail are of the same type, they can be replaced without any issues
							Path tpath = to;
							if (!FileAccess.Instance.PrepareForSave(tpath, false, true))
							{
								ms.PostWarningMessage(String.Format("Failed to replace thumbnail \"{0}\" with \"{1}\": checkout failed", to, from));
								return;
							}

							Path p = to;
							source.CopyTo(p, true);
						}
						else
						{
							// If they are different types (e.g. an already added PNG and a new JPG),
							// we have to delete the old one and add the new one
							string outFile = to.Remove(to.Length - target.Extension.Length) + source.Extension;

							Path p = to;
							// DeleteFile checks out the files, so we don't need to do that manually
							if (!FileAccess.Instance.DeleteFile(p, true))
							{
								ms.PostWarningMessage(String.Format("Failed to replace thumbnail \"{0}\" with \"{1}\": deleting old thumbnail failed", to, from));
								return;
							}

							Path outPath = outFile;
							// If this step fails, the old thumbnail is already gone and no new one
							// is written, as the warning tells the user.
							if (!FileAccess.Instance.PrepareForSave(outPath, false, true))
							{
								ms.PostWarningMessage(String.Format("Failed to replace thumbnail \"{0}\" with \"{1}\": adding new thumbnail failed (old thumbnail was already deleted!)", to, from));
								return;
							}

							Path tpath = outFile;
							source.CopyTo(tpath, true);
						}
			        }
			        else if (Directory.Exists((Path)to))
			        {
			            // No separator is inserted, so the folder path is expected to end with
			            // one; "Mods/X/" plus a ".png" source gives "Mods/X/thumbnail.png".
			            string outFile = to + "thumbnail" + source.Extension;

						Path outPath = outFile;
						if (!FileAccess.Instance.PrepareForSave(outPath, false, true))
			            {
							ms.PostWarningMessage(String.Format("Failed to move thumbnail \"{0}\" to folder \"{1}\": checkout failed", from, to));
							return;
			            }

						Path tpath = outFile;
						source.CopyTo(tpath, true);
			        }
			        else
			        {
						ms.PostWarningMessage(String.Format("Failed to move thumbnail \"{0}\" to \"{1}\": target path is invalid", from, to));
			            return;
			        }
			    }
			    catch (Exception e)
			    {
					// Any exception from the file steps above ends up here as a warning that
					// includes its message, so the caller sees no exception.
					ms.PostWarningMessage(String.Format("Failed to copy thumbnail image \"{0}\" to \"{1}\"\n\n{2}", from, to, e.Message));
			    }
			}
        }

        #endregion Functions

		#region IDisposable Support

		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseManagedResources();
			}
		}
		/// <summary>
		/// Sealed, so subclasses change cleanup through Dispose(bool) only; suppressing
		/// finalization afterwards keeps the finalizer from running again.
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
		private void ReleaseManagedResources()
		{

		}

	}
}
