/*
 * Keeps rotating numbered autosave folders under the editor data path and fills one of them on a
 * timer or when the game is unpaused. Start registers the object with the tick service, and each
 * Update checks the interval. When a save is due, GetSubPath picks and creates a slot and stores
 * it in m_SubPath. PluginService.AutoSave is then handed that slot, level files are copied into
 * it, and read-only flags are cleared. DoAutoSave points an entity controller at the slot last
 * chosen, so GetSubPath must run before it.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace AlnoTix
{
	/// <summary>
	/// Summary description for AutoSavePlugin.
	/// </summary>
    public class AutoSavePlugin : IPlugin, IUpdateable, IDisposable
	{
		/// <summary>
		/// Time of the last timed save, in the units Update receives; -1 means unset, so the first
		/// Update only seeds it.
		/// </summary>
		private double m_AutoSavePreviousTime;
		/// <summary>
		/// Index of the slot used last; -1 after ResetCounters, which makes GetSubPath scan the
		/// folders again.
		/// </summary>
		private int m_AutoSavePreviousNumber;
		/// <summary>
		/// Relative slot path from the latest GetSubPath call, which DoAutoSave uses to build its
		/// DataRoot.
		/// </summary>
		private string m_SubPath;
		/// <summary>
		/// Folder that MakeCopy copies from.
		/// </summary>
		private string m_LevelPath;
		/// <summary>
		/// Enables the level copy. SetLevelPath and OnGamePaused set it, and OnGameUnPaused always
		/// clears it.
		/// </summary>
		private bool m_AllowAutoSave;

		#region Initialize
		/// <summary>
		/// Init
		/// </summary>
		public override bool Init()
		{
			m_AllowAutoSave = false;
			ResetCounters();
			m_LevelPath	= "";

			return true;
		}
		#endregion

		#region Start
		/// <summary>
		/// Start
		/// </summary>
		public override bool Start()
		{
			m_AllowAutoSave = false;
			ResetCounters();
			m_LevelPath	= "";

			// Registering here is what makes Update run. If the framework or the tick service is
			// missing, timed saves never happen and nothing reports it.
			TickService ts = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(TickService) ) as TickService : null);
			if (ts != null)
			{
				ts.AddUpdateableObject( this );
			}

            return true;
        }
        #endregion

		#region Stop
		/// <summary>
		/// Stop
		/// </summary>
		public override bool Stop()
		{
			// Removing the registration stops Update calls; Dispose also reaches this through rp.
			TickService ts = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(TickService) ) as TickService : null);
			if (ts != null)
			{
				ts.RemoveUpdateableObject( this );
			}
			
			return true;
        }
        #endregion
        
        #region Release Plugin / Unregister Listeners
		/// <summary>
		/// Helper method for destructor (rp = release plugin).
		/// </summary>
		private void rp()
        {
           Stop();
        }
		#endregion

		#region AutoSave
		/// <summary>
		/// AutoSave
		/// </summary>
		public override bool AutoSave( string autoSavePath, AutoSavePlugin autoSavePlugin )
		{
			// Returns false without writing anything. This plugin does its own saving in Update
			// and AutoSaveInternal.
			return false;
		}
		#endregion		

		#region OnGamePaused
		/// <summary>
		/// OnGamePaused
		/// </summary>
		public override void OnGamePaused( object sender, System.EventArgs e )
		{
			m_AllowAutoSave = true;
		}
		#endregion
		
		#region OnGameUnPaused
		/// <summary>
		/// OnGameUnPaused
		/// </summary>
		public override void OnGameUnPaused( object sender, System.EventArgs e )
		{
			// Saves on unpause only when the editor-to-game setting is on and the flag was set by
			// a pause or a level path. Clearing the flag afterwards means a second unpause with no
			// pause in between does not save.
			if (GetAutoSaveEditorToGame() && m_AllowAutoSave)
			{
				PluginService pluginService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(PluginService) ) as PluginService : null);
				if (pluginService != null)
				{
					AutoSaveInternal(this, pluginService);
				}
			}

			m_AllowAutoSave = false;
		}
		#endregion
		
		#region Update
		/// <summary>
		/// Update
		/// </summary>
		public virtual void Update(double currentTime, float deltaTime)
		{
			// Seeding the time avoids a save on the very first tick.
			if (m_AutoSavePreviousTime < 0)
			{
				m_AutoSavePreviousTime = currentTime;
			}

			// With an interval of 300 and a previous time of 1000, the first save happens on a
			// tick later than 1300. The timer restarts even when the count below disables the
			// save.
			if (currentTime > (m_AutoSavePreviousTime + GetAutoSaveInterval()))
			{
				m_AutoSavePreviousTime = currentTime;

				// A count of zero or less turns off timed saves; AutoSaveInternal instead forces
				// it to 1.
				if (GetAutoSaveCount() > 0)
				{
					PluginService pluginService	= ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(PluginService) ) as PluginService : null);
					if (pluginService != null)
					{
						// Stays disabled for the save and is restored in the finally block even if
						// a step throws.
						P4Gateway.Instance.Enabled = false;
						try
						{
						string subPath = GetSubPath(GetAutoSaveCount());

						pluginService.AutoSave(subPath, this);

						// The level copy happens only while the flag is set.
						if (m_AllowAutoSave)
						{
							MakeCopy(subPath, this);
						}

						string path = GetFullPath(subPath);

						// Clears flags on everything in the slot, so a later save into the same
						// slot can overwrite it.
						ClearReadOnlyFlagOfAllFiles(path);
						}
						finally
						{
						// Restores the configured setting, not the value held before the save.
						P4Gateway.Instance.Enabled = ToolFramework.Instance.Configuration.UseP4;	
						}
					}

				}
			}
		}
		#endregion
		
		#region AutoSaveExternal
		/// <summary>
		/// AutoSaveExternal
		/// </summary>
		public static void AutoSaveExternal()
		{
			PluginService pluginService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(PluginService) ) as PluginService : null);
			AutoSavePlugin autoSavePlugin = (pluginService != null) ? (AutoSavePlugin)pluginService.GetPlugin( typeof(AutoSavePlugin) ) : null;
			// Does nothing if either the service or this plugin cannot be found.
			if((pluginService != null) && (autoSavePlugin != null))
				AutoSaveInternal(autoSavePlugin, pluginService);
		}
		#endregion
		
		#region DoAutoSave
		/// <summary>
		/// DoAutoSave ... notify entity controller that it should save its data
		/// </summary>
		public bool DoAutoSave(EntityController entityController, string pluginName)
		{
			CommandService commandService = ((ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService( typeof(CommandService) ) as CommandService : null);

			// Kept so that the finally block can point the controller back at its normal data.
			string originalPath	= entityController.DataRoot;			

			if (commandService != null)
			{
				// Commands are blocked while the controller points at the autosave folder and
				// unblocked in finally.
				commandService.BlockCommands();
			}

			bool res = false;
			try
			{
		    // Each DataRoot change is wrapped in IgnoreModifications true then false, both here
		    // and in finally.
		    entityController.IgnoreModifications = true;

			// With m_SubPath "AutoSave\2" and pluginName "Lights", the target is
			// "Editor\AutoSave\2\Lights\".
			entityController.DataRoot = @"Editor\" + m_SubPath + @"\" + pluginName + @"\";

		    entityController.IgnoreModifications = false;

			// If SaveAll throws, finally restores the controller and the exception propagates.
			res = entityController.SaveAll();
			}
			finally
			{
		    entityController.IgnoreModifications = true;

			entityController.DataRoot = originalPath;

		    entityController.IgnoreModifications = false;

			if (commandService != null)
			{
				commandService.UnBlockCommands();
			}
			}

			return res;
		}
		#endregion

		#region GetFullPath
		/// <summary>
		/// GetFullPath
		/// </summary>
		public string GetFullPath( string subPath )
		{
			string fullPath = null;
		
            // Path.Combine returns subPath unchanged when it is rooted; "AutoSave\1" under "D:\Ed"
            // gives "D:\Ed\AutoSave\1".
            fullPath = Path.Combine(ToolFramework.Instance.EditorDataPath, subPath);

            return fullPath;
		}
		#endregion

		#region SetLevelPath
		/// <summary>
		/// SetLevelPath
		/// </summary>
		public void SetLevelPath( string levelPath )
		{
			m_LevelPath = levelPath;

			// levelPath must not be null, since its Length is read.
			if (m_LevelPath.Length == 0)
			{
				m_AllowAutoSave = false;
			}
			else
			{
				m_AllowAutoSave = true;
			}
		}
		#endregion
		
		#region GetSubPath
		/// <summary>
		/// GetSubPath
		/// </summary>
		private string GetSubPath( int maxSaveCount )
		{
			string subPath		= null;
			string fullPath		= null;
			string returnValue	= null;

			// -1 means no slot has been chosen since the last reset. The loop then looks for the
			// first numbered folder that doesn't exist yet. If folders 0 and 1 exist but 2
			// doesn't, slot 2 is picked. If every folder up to the count exists, the one written
			// longest ago is picked.
			if (m_AutoSavePreviousNumber == -1)
			{
				m_AutoSavePreviousNumber++;
				
				while (m_AutoSavePreviousNumber < maxSaveCount)
				{
					subPath = Path.Combine( GetAutoSavePath(), "" + m_AutoSavePreviousNumber );
					fullPath = GetFullPath( subPath );
					
					if (Directory.Exists( fullPath ))
					{
						m_AutoSavePreviousNumber++;
					}
					else
					{
						break;
					}
				}

				if (m_AutoSavePreviousNumber == maxSaveCount)
				{
					DateTime oldest = DateTime.MaxValue;
					for (int i = 0; i < maxSaveCount; i++)
					{
						DateTime written = Directory.GetLastWriteTime(GetFullPath(Path.Combine(GetAutoSavePath(), "" + i)));
						if (written < oldest)
						{
							oldest = written;
							m_AutoSavePreviousNumber = i;
						}
					}
				}
			}
			else
			{
				// After the first pick, slots are used in turn without checking the disk.
				m_AutoSavePreviousNumber++;
			}

            // Wraps the index: with a count of 3, slot 2 is followed by slot 0. Callers pass a
            // count above zero, so the modulo never divides by zero.
            m_AutoSavePreviousNumber = m_AutoSavePreviousNumber % maxSaveCount;
			
			subPath		= Path.Combine(GetAutoSavePath(), "" + m_AutoSavePreviousNumber);
			fullPath	= GetFullPath(subPath);

			if (!Directory.Exists(fullPath))
			{
				Directory.CreateDirectory(fullPath);
			}
			// Writing into the folder later need not change its time, so it is marked as the
			// newest slot here.
			Directory.SetLastWriteTime(fullPath, DateTime.Now);

			m_SubPath = subPath;
			
			returnValue = subPath;

			return returnValue;
		}
		#endregion
		
		#region SetAutoSaveInterval
		/// <summary>
		/// SetAutoSaveInterval
		/// </summary>
		private bool SetAutoSaveInterval( double autoSaveInterval )
		{
			ToolFramework.Instance.AutoSaveInterval = autoSaveInterval;
			
			return true;
		}
		#endregion
		
		#region GetAutoSaveInterval
		/// <summary>
		/// GetAutoSaveInterval
		/// </summary>
		private double GetAutoSaveInterval()
		{
			return ToolFramework.Instance.AutoSaveInterval;
		}
		#endregion
		
		#region SetAutoSaveCount
		/// <summary>
		/// SetAutoSaveCount
		/// </summary>
		private bool SetAutoSaveCount( int autoSaveCount )
		{
			ToolFramework.Instance.AutoSaveCount = autoSaveCount;
			
			return true;
		}
		#endregion
		
		#region GetAutoSaveCount
		/// <summary>
		/// GetAutoSaveCount
		/// </summary>
		private int GetAutoSaveCount()
		{
			return ToolFramework.Instance.AutoSaveCount;
		}
		#endregion
		
		#region GetAutoSavePath
		/// <summary>
		/// GetAutoSavePath
		/// </summary>
		private string GetAutoSavePath()
		{
			string returnValue;
			
			// A null or empty setting both give an empty string, so slots are bare numbers
			// directly under the editor data path.
			if (string.IsNullOrEmpty(ToolFramework.Instance.AutoSaveDataPath))
			{
				returnValue = string.Empty;
			}
			else
			{
				returnValue = ToolFramework.Instance.AutoSaveDataPath;
			}
			
			return returnValue;
		}
		#endregion
		
		#region SetAutoSaveEditorToGame
		/// <summary>
		/// SetAutoSaveEditorToGame
		/// </summary>
		private bool SetAutoSaveEditorToGame( bool autoSaveEditorToGame )
		{
			ToolFramework.Instance.AutoSaveEditorToGame = autoSaveEditorToGame;
			
			return true;
		}
		#endregion
		
		#region GetAutoSaveEditorToGame
		/// <summary>
		/// GetAutoSaveEditorToGame
		/// </summary>
		private bool GetAutoSaveEditorToGame()
		{
			return ToolFramework.Instance.AutoSaveEditorToGame;
		}
		#endregion
		
		#region ResetCounters
		/// <summary>
		/// ResetCounters
		/// </summary>
		private void ResetCounters()
		{
			m_AutoSavePreviousTime	= -1;
			m_AutoSavePreviousNumber= -1;
			m_SubPath				= "";
		}
		#endregion
		
		#region AutoSave
		/// <summary>
		/// AutoSaveInternal
		/// </summary>
		private static void AutoSaveInternal(AutoSavePlugin autoSavePlugin, PluginService pluginService)
		{
			P4Gateway.Instance.Enabled = false;
			int autoSaveCount = autoSavePlugin.GetAutoSaveCount();

			// Forcing at least one slot lets an on-demand save work even when timed saves are off.
			if (autoSaveCount <= 0)
			{
				autoSaveCount = 1;
			}

			string subPath = autoSavePlugin.GetSubPath( autoSaveCount );

			try
			{
			// Level files are copied first, then the plugins save into the same slot.
			MakeCopy( subPath, autoSavePlugin );

			pluginService.AutoSave(subPath, autoSavePlugin);
			}
			finally
			{
			P4Gateway.Instance.Enabled = ToolFramework.Instance.Configuration.UseP4;
			}

			// After the reset, the next save rescans the slots and the timer is seeded again.
			autoSavePlugin.ResetCounters();
		}

		/// <summary>
		/// Copy all files of the level location, except terrain files, to the auto save location.
		/// </summary>

		private static void MakeCopy(string subPath, AutoSavePlugin autoSavePlugin)
		{
			string fullPath = autoSavePlugin.GetFullPath(subPath);

			// Skipped when the level folder does not exist, which includes an empty level path.
			if (!string.IsNullOrEmpty(fullPath) && Directory.Exists(autoSavePlugin.m_LevelPath))
			{
				string[] files = Directory.GetFiles(autoSavePlugin.m_LevelPath, "*.*", SearchOption.AllDirectories);

				for (int i = 0; i < files.Length; i++)
				{
					string file = files[i];

					// Any file whose full path contains "Terrain" is skipped, including files in
					// folders with that name; the match is case-sensitive.
					if (!file.Contains("Terrain"))
					{
						string fileTarget = file;
						// Swaps the level root for the slot root: "C:\L\a\b.x" becomes
						// "D:\Ed\AutoSave\1\a\b.x". Replace changes every occurrence of the root
						// string.
						fileTarget = fileTarget.Replace(autoSavePlugin.m_LevelPath, fullPath);

						string directory = Path.GetDirectoryName(fileTarget);

						if (!Directory.Exists(directory))
						{
							Directory.CreateDirectory(directory);
						}

						// Copies overwrite files from an earlier use of the slot, and Normal
						// attributes keep the copies writable.
						File.Copy(file, fileTarget, true);
						File.SetAttributes(fileTarget, FileAttributes.Normal);
					}
				}
			}
		}

		#endregion

		#region ClearReadOnlyFlagOfAllFiles

		/// <summary>
		/// Walks the tree depth-first. Any exception stops the whole walk and shows one message
		/// naming the path where it failed.
		/// </summary>
		private void ClearReadOnlyFlagOfAllFiles(string path)
		{
			try
			{
				if (!string.IsNullOrEmpty(path))
				{
					string[] files = Directory.GetFiles(path);

					foreach (string file in files)
					{
						FileAttributes att = File.GetAttributes(file);
						// Only the read-only bit is removed; all other attributes are kept.
						att &= ~FileAttributes.ReadOnly;

						File.SetAttributes(file, att);
					}

					string[] directories = Directory.GetDirectories(path);
					foreach( string directory in directories )
					{
						ClearReadOnlyFlagOfAllFiles(directory);
					}
				}
			}
			catch (System.Exception)
			{
				MessageBox.Show(string.Format("Trying to clear the read-only flags in the folder:{0}{1}This paths seems to be invalid. Correct this in the settings panel.", "\n", path));
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Dispose
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Only the disposing path does work.
			if (disposing)
			{
				rp();
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Suppresses finalization because the cleanup has already run.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
