/*
 * Adds "New module..." and "Load module..." items to the host's File menu and handles them.
 * Loading reads the engine's module map through raw pointers into display strings and shows them
 * in WelcomeScreen. After the dialog it flushes pending saves, then either creates a module or
 * loads the chosen one by the identifier read back from the selected string. Creating gathers
 * available mods and data packs, asks for a name through NewModuleForm, and has the engine create
 * the module. It then adds the dependencies, copies the template files and loads the module.
 */
using AlnoTix;
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace DortaLor
{
	public partial class ModulePlugin : IPlugin
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Init()
		{
			return true;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Start()
		{
			MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
			menuBarService.InsertSeperator("File");
			//Create items under File menu
			ToolStripMenuItem newmodule_menuitem = new ToolStripMenuItem();
			newmodule_menuitem.Name = "New module...";
			newmodule_menuitem.Text = "New module...";
			// Ctrl+Shift+N runs NewModuleEvent; the load item below uses Ctrl+Shift+O.
			newmodule_menuitem.ShortcutKeys = Keys.N | Keys.Shift | Keys.Control;
			newmodule_menuitem.ShowShortcutKeys = true;
			newmodule_menuitem.Click += new System.EventHandler(NewModuleEvent);
			menuBarService.InsertSubMenuItem("File", newmodule_menuitem);

			ToolStripMenuItem loadmodule_menuitem = new ToolStripMenuItem();
			loadmodule_menuitem.Name = "Load module...";
			loadmodule_menuitem.Text = "Load module...";
			loadmodule_menuitem.ShortcutKeys = Keys.O | Keys.Shift | Keys.Control;
			loadmodule_menuitem.ShowShortcutKeys = true;
			loadmodule_menuitem.Click += new System.EventHandler(LoadModule);
			menuBarService.InsertSubMenuItem("File", loadmodule_menuitem);

			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Stop()
		{
			return true;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool AutoSave(String autoSavePath, AutoSavePlugin autoSavePlugin)
		{
			return false;
		}

		public unsafe void LoadModule(Object obj, EventArgs args)
		{
			//Refresh module list.
			Module1.ModuleManager_UpdateModMap(FrameworkPlugin.ModManager);

			List<string> moduleNames = new List<string>();

			// The map is read at fixed byte offsets: an int count at offset 12, and at offset 4
			// the address of the first entry.
			ls.ModuleManager* manager = Module1.ModuleManager_ModMap(FrameworkPlugin.ModManager);
			uint count = (uint)(*(int*)((byte*)manager + 12));
			// The do-while runs its body before testing, so an empty map has to be skipped here.
			if (count > 0)
			{
				int i = 0;
				uint remainingCount = count;
				do
				{
					//Directory name first
					string name = new String(Module1.String_CStr(Module1.ModuleSettings_Directory((ls.Module*)(i + *(int*)((byte*)manager + 4)))));
					//Visible name in parentheses
					name += " (";
					ls.Module* pModule = (ls.Module*)(i + *(int*)((byte*)manager + 4));
					name += new String(Module1.String_CStr(Module1.ModuleSettings_Name(pModule)));
					// The identifier closes the entry, where the selection is read back from.
					name += " " + new String(Module1.String_CStr(Module1.ModuleSettings_Guid(pModule)));
					name += ")";
					moduleNames.Add(name);

					// Entries sit 256 bytes apart and i is a byte offset, so the third entry
					// starts at base + 512.
					i += 256;
					--remainingCount;
				}
				while (remainingCount > 0);
			}

			WelcomeScreen welcomeScreen = new WelcomeScreen(moduleNames);

			if (welcomeScreen.ShowDialog() == DialogResult.OK)
			{
				SaveService saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
				// A null SaveService skips the flush, while a flush that returns false cancels the
				// action before anything is created or loaded.
				if ((saveService != null) && (!saveService.FlushSaveTasks()))
				{
					return;
				}

				if (welcomeScreen.CreateNew())
				{
					NewModule();
				}
				else
				{
					// This falls back to the identifier of the module reached through g_pGame.
					// With nothing selected, GetSelected returns an empty string, which fails the
					// length test below, so that module is loaded.
					string moduleGuid = new String(Module1.String_CStr(Module1.ModuleSettings_Guid(*(int*)Module1.g_pGame)));
					if (welcomeScreen.GetSelected().Length > 36)
					{
						// Takes the 36 characters just before the closing parenthesis; for "Dir
						// (Name Identifier)" ending in a 36-character identifier plus ")", that is
						// Length - 37 for 36 characters.
						moduleGuid = welcomeScreen.GetSelected().Substring(welcomeScreen.GetSelected().Length - 37, 36);
					}

					ToolFramework.Instance.Game.LoadModule(moduleGuid);
				}
			}
		}

		/// <summary>
		/// Recursively mirrors fromFolder into toFolder, creating folders as needed and overwriting
		/// files of the same name; a missing source does nothing.
		/// </summary>
		void CopyAllFiles(string fromFolder, string toFolder)
		{
			if (Directory.Exists(fromFolder))
			{
				if (!Directory.Exists(toFolder))
				{
					Directory.CreateDirectory(toFolder);
				}

				string[] files = Directory.GetFiles(fromFolder);
				for (int i = 0, len = files.Length; i < len; ++i)
				{
					string fullpath = files[i];
					string filename = Path.GetFileName(fullpath);

					string toFile = Path.Combine(toFolder, filename);
					File.Copy(fullpath, toFile, true);
				}

				string[] directories = Directory.GetDirectories(fromFolder);
				for (int i = 0, len = directories.Length; i < len; ++i)
				{
					var fullpath = directories[i];
					var subFolderName = Path.GetFileName(fullpath);
					CopyAllFiles(fullpath, Path.Combine(toFolder, subFolderName));
				}
			}
		}

		/// <summary>
		/// Asks for the name and dependencies of a new module, has the engine make it from the
		/// "Template" module's files, and loads it.
		/// </summary>
		public unsafe void NewModule()
		{
			// With no MModManager the mod list is empty. modNames keeps the order of mods, so the
			// indexes returned in SelectedMods point straight back into mods.
			List<MModule> mods = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.GetAvailableMods() : new List<MModule>();
			List<string> modNames = new List<string>();
			foreach (MModule mod in mods)
			{
				modNames.Add(mod.Name);
			}

			List<string> dataPacks = new List<string>();
			// Each subfolder of GameDataPath/Public counts as a data pack, listed by folder name,
			// and SelectedDataPacks indexes into this list.
			string publicPath = Path.Combine(ToolFramework.Instance.GameDataPath, "Public");
			if (Directory.Exists(publicPath))
			{
				foreach (string dir in Directory.GetDirectories(publicPath))
				{
					dataPacks.Add(Path.GetFileName(dir));
				}
			}

			NewModuleForm form = new NewModuleForm();
			form.AvailableMods = modNames;
			form.AvailableDataPacks = dataPacks;
			// Cancelling or leaving the name empty ends here, before any saves are flushed.
			if (form.ShowDialog() != DialogResult.OK || String.IsNullOrEmpty(form.ModName))
			{
				return;
			}
			SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
			if (saveService != null && !saveService.FlushSaveTasks())
			{
				return;
			}

			string guid = Guid.NewGuid().ToString();
			// The fresh identifier goes to the engine and is reused to load the module at the end.
			// A null result stops here, before any dependency is added or file copied.
			ls.Module* module = ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, form.ModName, String.Empty, guid);
			if (module == null)
			{
				MessageBox.Show("The module " + form.ModName + " could not be created.");
				return;
			}
			foreach (int index in form.SelectedMods)
			{
				ls.Globals.Module_AddDependency(module, mods[index].GetModule());
			}
			foreach (int index in form.SelectedDataPacks)
			{
				ls.Globals.Module_AddDataPack(module, dataPacks[index]);
			}

			// The new module starts with the files of the template module.
			string gameData = ToolFramework.Instance.GameDataPath;
			// A missing Template folder copies nothing. For a module named Foo,
			// GameDataPath/Mods/Template is copied to GameDataPath/Mods/Foo.
			CopyAllFiles(Path.Combine(gameData, "Mods", "Template"), Path.Combine(gameData, "Mods", form.ModName));
			CopyAllFiles(Path.Combine(gameData, "Public", "Template"), Path.Combine(gameData, "Public", form.ModName));

			ToolFramework.Instance.Game.LoadModule(guid);
		}

		//Command wrapper method
		private void NewModuleEvent(Object sender, EventArgs args)
		{
			NewModule();
		}
	}

}
