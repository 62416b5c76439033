namespace EoCPlugin
{
	/// <summary>
	/// Locates the script files of the active mod.
	/// </summary>
	public class ScriptFileHelper
	{
		#region Methods

		public ScriptFileHelper()
		{
			
		}

		/// <summary>
		/// The Scripts folder of the active mod, with forward slashes like the script panel keys
		/// (empty while no mod is active).
		/// </summary>
		public static string ScriptsFolderPath
		{
			get
			{
				DortaLor.MModule mod = DortaLor.FrameworkPlugin.MModManager != null ? DortaLor.FrameworkPlugin.MModManager.ActiveMod : null;
				if (mod == null)
					return string.Empty;
				return System.IO.Path.Combine(AlnoTix.ToolFramework.Instance.GameDataPath, LevelObject.s_ModIntermediatePath, mod.Folder, "Scripts").Replace("\\", "/");
			}
		}

		#endregion
	}
}
