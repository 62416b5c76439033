/*
 * Saves the terrain's editor-only data to a file named after the template's GUID plus ".data". The
 * file sits in the template file's folder, moved from the game data path to the editor data path,
 * and that folder is created before saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BelraLor;
using DortaLor;
using AlnoTix;
using VisualHint.SmartPropertyGrid;

namespace EoCPlugin
{
	public partial class MTerrainTemplate : MGameObjectTemplate
	{
		//remove properties from property grid	



		unsafe public bool SaveEditorData()
		{
			string editorDataFile = GUID.ToString() + ".data";
			string absoluteFileName = BelraLor.IO.Directory.GetParent(FileName) + "\\" + editorDataFile;
			// If the path doesn't contain the game data path, it is left unchanged and the file is
			// written beside the template.
			absoluteFileName = absoluteFileName.Replace(ToolFramework.Instance.GameDataPath, ToolFramework.Instance.EditorDataPath);

			// Make sure the directory exists!
			BelraLor.IO.Directory.CreateDirectory(BelraLor.IO.Directory.GetParent(absoluteFileName).FullName);

			// Returns the wrapper's success result unchanged.
			return MEoCPluginWrap.SaveTerrainEditorData(GetTerrain(), new MWStringConverter(absoluteFileName, true).GetWChar());
		}
		

	}
}
