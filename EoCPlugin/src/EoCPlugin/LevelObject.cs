using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Level data model.
    /// </summary>
    public class LevelObject
    {
        #region Private members
        /// <summary>
        /// Module name of the level.
        /// </summary>
        private string m_ModuleName;

        /// <summary>
        /// Level name of the level.
        /// </summary>
        private string m_LevelName;

        /// <summary>
        /// Replaces the episode/module/level folder name, fixing up the resulting path.
        /// </summary>
        /// <param name="origPath">Original folder path.</param>
        /// <param name="oldFolderName">Module folder name to replace. Also matches the level name.</param>
        /// <param name="newFolderName">New folder name.</param>
        /// <returns>New folder path.</returns>
        private string ReplaceFolder(string origPath, string oldFolderName, string newFolderName)
        {
            int indexOld;

            string backslash = "\\";
            // Wrapping the name in backslashes matches a whole folder only, so replacing "Lvl"
            // cannot hit "Lvl2" inside another folder name.
            string findString = backslash + oldFolderName + backslash;

            // Try to find the backslashes on either side.
            indexOld = origPath.IndexOf(findString);
            // No interior match: accept the folder only as the last path segment, e.g.
            // "Mods\A\Levels\Lvl" ending with "\Lvl".
            if (indexOld < 0)
            {
                // Find whether it's the end of a string.
                if (origPath.EndsWith(backslash + oldFolderName))
                    indexOld = origPath.LastIndexOf(backslash + oldFolderName);

                // Not found.
                if (indexOld < 0)
                    return null;
            }

            // [BackSlash] is going to be 1 char in length, but the index doesn't include the previous backslash so index + 1.
            int index = indexOld + 1;

            // Remove the old folder string, replace it with the new one.
            return origPath.Remove(index, oldFolderName.Length).Insert(index, newFolderName);
        }
        #endregion
        #region Public members
        /// <summary>
        /// Path to the and the level in Mods intermediate files.
        /// </summary>
        public static string s_ModIntermediatePath = "Mods\\";

        /// <summary>
        /// Path to the the and level, in Editor/Mods intermediate files.
        /// </summary>
        public static string s_EditorModIntermediatePath = "Editor\\Mods\\";

        /// <summary>
        /// Folder to level in either mod or editor/mod root.
        /// </summary>
        public static string s_LevelIntermediatePath = "\\Levels\\";
        #endregion
        #region Public properties
        /// <summary>
        /// Module name of the level.
        /// </summary>
        public string ModuleName
        {
            get
            {
                return m_ModuleName;
            }
        }
        /// <summary>
        /// Level name of this level.
        /// </summary>
        public string LevelName
        {
            get
            {
                return m_LevelName;
            }
        }
        /// <summary>
        /// Get the project path of this mod/level game project.
        /// </summary>
        public String ProjectPath
        {
            get
            {
                string LevelName = m_LevelName;
                string ModuleName = m_ModuleName;

                // Assumes GameDataPath ends with a separator; the result always ends with a
                // backslash, e.g. "<data>Mods\Mod\Levels\Lvl\".
                string pathBuild = AlnoTix.ToolFramework.Instance.GameDataPath + LevelObject.s_ModIntermediatePath + ModuleName + LevelObject.s_LevelIntermediatePath  + LevelName  + "\\";

                return pathBuild;
            }
        }
        /// <summary>
        /// Get the editor project path of this mod/level editor project.
        /// </summary>
        public String ProjectEditorPath
        {
            get
            {
                string LevelName = m_LevelName;
                string ModuleName = m_ModuleName;

                // Same layout as ProjectPath but under "Editor\Mods\".
                string pathBuild = AlnoTix.ToolFramework.Instance.GameDataPath + LevelObject.s_EditorModIntermediatePath + ModuleName + LevelObject.s_LevelIntermediatePath + LevelName + "\\";

                return pathBuild;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Creates the level data model.
        /// </summary>
        /// <param name="modName">Module name of the level.</param>
        /// <param name="levelName">Folder/level name.</param>
        public LevelObject(string modName, string levelName)
        {
            m_ModuleName = modName;

            m_LevelName = levelName;
        }
        #endregion
    }
}
