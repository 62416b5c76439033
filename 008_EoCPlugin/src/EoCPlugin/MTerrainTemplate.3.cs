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

		[System.ComponentModel.Browsable(false)]
		override public Vector3 Rotation
		{
			get
			{
				return new Vector3();
			}
			set
			{
			}

			
		}

		[System.ComponentModel.Browsable(false)]
		override public float Scale
		{
			get
			{
				return 1.0f;
			}
			set
			{
			}
		}


		//filenames
		[System.ComponentModel.Browsable(false)]
		public override ICollection<Path> ExtraFileNames
		{
			// An empty cache is refilled on each read, so a terrain whose expected list is empty
			// rebuilds it on every access.
			get
			{
				if (m_ExtraFileNames.Count == 0)
				{
					RefreshExtraFileNames();
				}   
				return m_ExtraFileNames;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override int ImageIndex
		{
			get
			{
				return 16;
			}
		}


		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Selecting always re-enables the overlay, even after HideSelectionOverlay turned it off.
		/// </summary>
		public override void SetSelected(bool selected)
		{
			m_ShowOverlay = true;
			base.SetSelected(selected);
		}

		unsafe public void SetLayerVisible(int layerIndex, bool value)
		{
			if (GetTerrain() != null)
			{
				MEoCPluginWrap.SetLayerVisibility(GetTerrain(), layerIndex, value);
			}
		}
		/// <summary>
		/// The editor data file sits next to the terrain file, named after the GUID, with the game
		/// data path swapped for the editor data path; the folder is created first so the save does
		/// not fail on a new level.
		/// </summary>
		unsafe public bool SaveEditorData()
		{
			string editorDataFile = GUID.ToString() + ".data";
			string absoluteFileName = BelraLor.IO.Directory.GetParent(FileName) + "\\" + editorDataFile;
			absoluteFileName = absoluteFileName.Replace(ToolFramework.Instance.GameDataPath, ToolFramework.Instance.EditorDataPath);

			// Make sure the directory exists!
			BelraLor.IO.Directory.CreateDirectory(BelraLor.IO.Directory.GetParent(absoluteFileName).FullName);

			return MEoCPluginWrap.SaveTerrainEditorData(GetTerrain(), new MWStringConverter(absoluteFileName, true).GetWChar());
		}
		
		/// <summary>
		/// Returns the index of the first layer whose material UUID matches, or -1 if none does.
		/// </summary>
		public int FindLayer(string matUUID)
		{
			int layerCount = m_LayerSettings.Count;
			for (int layerID = 0; layerID < layerCount; ++layerID)
			{
				if (m_LayerSettings[layerID].ToString() == matUUID)
				{
					return layerID;
				}
			}
			return -1;
		}


		public override void UpdateFromRootTemplate(bool forceReset)
		{
			base.UpdateFromRootTemplate(forceReset);
		}

		/// <summary>
		/// Change propagation to the level cache is off while layers are rebuilt and restored
		/// afterwards. Layers are removed from the end so the remaining indices stay valid.
		/// </summary>
		public override void CopyFrom(MGameObjectTemplate temp)
		{
			bool savePropegate = PropegateChangesToLevelCache;
			PropegateChangesToLevelCache = false;
			MTerrainTemplate tempTerrain = temp as MTerrainTemplate;
			if (tempTerrain != null)
			{
				for (int layerIndex = GetLayerSettings().Count-1; layerIndex >= 0; layerIndex--)
				{
					RemoveLayer(layerIndex);
				}


				foreach(LayerSetting currentLayer in tempTerrain.GetLayerSettings())
				{
					AddLayer(currentLayer.ToString());
				}
			}
			base.CopyFrom(temp);
			PropegateChangesToLevelCache = savePropegate;
		}

		//Completely ignore dependencies
		public override void ListDependencies(List<string> collectedDependencies) {}

		public override void FindResourceReferences(IResource resource, ref List<IReference> references)
		{
			// Material references count the terrain material and each layer material; the same
			// material can be reported more than once.
			if (resource.GetType() == typeof(MaterialResource))
			{
				
				Guid material;
				if(Guid.TryParse(TerrainMaterial, out material) == true)
				{
					if(material == ((EditableObject)resource).GUID)
					{
						ReportResourceDependency(ref references);
					}
				}
				//Add to each layer reference
				List<LayerSetting> layerList = GetLayerSettings();
				int numLayers = layerList.Count;
				for (int layer = 0; layer < numLayers; ++layer)
				{
					Guid layerMat;
					if(Guid.TryParse(layerList[layer].ToString(), out layerMat) == true)
					{
						if(layerMat == ((EditableObject)resource).GUID)
						{
							ReportResourceDependency(ref references);
						}
					}
				}
				
			}
			base.FindResourceReferences(resource, ref references);
		}
		/// <summary>
		/// If the overlay material is applied, the selection visual is rebuilt so it comes back
		/// without the overlay.
		/// </summary>
		public void HideSelectionOverlay()
		{
			m_ShowOverlay = false;
			if (m_OverlayMaterialApplied)
			{
				HideSelectionVisual();
				ShowSelectionVisual();
			}
		}
		public void ShowSelectionOverlay()
		{
			m_ShowOverlay = true;
			if (!m_OverlayMaterialApplied && m_ShowVisual)
			{				
				ShowSelectionVisual();
			}
		}

		public string GetPhysicsPatchFileName(int patchId)
		{
			return GetBaseFileName() + "_" + patchId + ".bullet";
		}

		/// <summary>
		/// Returns true only when the patch is already checked out or queued. When the terrain
		/// state is 0 it first asks version control to check out the whole terrain and returns
		/// false; otherwise the patch, editor and physics patch files are queued and it returns
		/// false.
		/// </summary>
		unsafe public bool CheckoutPatch(ls.TerrainPatch* patch)
		{
			if (MEoCPluginWrap.GetState(GetTerrain()) == 0)
			{
				// Try to check it out first!
				List<Entity> tempPatchList = new List<Entity>(1);
				tempPatchList.Add(this);
				ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>().CheckOutEntities(tempPatchList);
				return false;
			}

			if (IsPatchCheckedOut(patch))
			{
				return true;
			}
			if (IsPatchCheckingOut(patch))
			{
				return true;
			}
			int patchId = MEoCPluginWrap.GetPatchId(patch);
			List<Path> patchFileList = new List<Path>();
			Path patchFileName = GetPatchFileName(patchId);
			patchFileList.Add(patchFileName);
			Path editorPatchFileName = GetEditorPatchFileName(patchId);
			patchFileList.Add(editorPatchFileName);
			Path physicsPatchName = GetPhysicsPatchFileName(patchId);
			patchFileList.Add(physicsPatchName);

			m_PatchCheckoutList.Add(new PatchCheckoutWrapper(this, patchFileList, patch));
			return false;
		}

		unsafe public bool IsPatchCheckingOut(ls.TerrainPatch* patch)
		{
			foreach (PatchCheckoutWrapper checkOutWrapper in m_PatchCheckoutList)
			{
				if (checkOutWrapper.Patch == patch)
				{
					return true;
				}
			}
			return false;
		}

		unsafe public bool IsPatchCheckedOut(ls.TerrainPatch* patch)
		{
			return MEoCPluginWrap.IsCheckedOut(patch);
		}

		/// <summary>
		/// After a successful level change the old extra files are deleted; ExtraFileNames is read
		/// after the base call.
		/// </summary>
		public override bool ChangeLevel(string levelName)
		{
			bool status = base.ChangeLevel(levelName);
			if (status == true)
			{
				//fix filenames
				ICollection<Path> extraFileNames = ExtraFileNames;
				FileAccess.Instance.DeleteFiles(extraFileNames, true);
			}
			return status;
		}

		public override int GetShapeType()
		{
			return 5;
		}

		public List<PatchCheckoutWrapper> GetPatchCheckoutList()
		{
			return m_PatchCheckoutList;
		}

		protected override void HideSelectionVisual()
		{
			base.HideSelectionVisual();
			m_ShowVisual = false;
		}
		
		unsafe private eoc.TerrainTemplate* GetClientTerrainTemplate()
		{
			return (eoc.TerrainTemplate*)GetClientTemplate();
		}

		/// <summary>
		/// Root templates have no extra files. With no level terrain the cached list is kept as it
		/// is.
		/// </summary>
		unsafe private void RefreshExtraFileNames()
		{
			if (IsRootTemplate() == false)
			{
				ls.Terrain* levelTerrain = GetTerrain();
				if (levelTerrain != null)
				{
					m_ExtraFileNames = GetExpectedExtraFileNames((int)MEoCPluginWrap.GetState(levelTerrain));
				}
			}
			else
			{
				m_ExtraFileNames.Clear();
			}
		}
	}
}
